/*
 * Carries one clicked function menu entry: its type, application id, function id, help text and
 * XML data. All values are fixed in the constructor and exposed read-only. DTMChannelDisplayDialog
 * passes FunctionId to the current channel's ExecuteFunction.
 */
using System;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Event args containing details of the function menu clicked event.
	/// </summary>
	public class DTMFunctionMenuClickedEventArgs : EventArgs
	{
		private DTMFunctionType m_type;
		private string m_applID = null;
		private string m_functionID = null;
		private string m_help;
		private string m_xmlData;

		public DTMFunctionMenuClickedEventArgs( DTMFunctionType type, string applId, string funcId, string help, string xmlData )
		{
			m_type = type;
			m_applID = applId;
			m_functionID = funcId;
			m_help = help;
			m_xmlData = xmlData;
		}

		public DTMFunctionType Type
		{
			get
			{
				return m_type;
			}
		}

		public string ApplId
		{
			get
			{
				return m_applID;
			}
		}
		
		public string FunctionId
		{
			get
			{
				return m_functionID;
			}
		}

		public string Help
		{
			get
			{
				return m_help;
			}
		}

		public string XmlData
		{
			get
			{
				return m_xmlData;
			}
		}
	}
}
