/*
 * Reads one function entry of a DTM function XML element into its label, fdt:name, help text,
 * functionId, optional icon and three optional flags: hasGUI, printable and resizable. SetData
 * hands the fdt:name on as the application id and the functionId as the function id.
 */
using System.Collections;
using System.Xml;

namespace OEMFDTContainer.Controls
{
	internal class DtmFunctionHelper : DtmAbstractHelper
	{
		private string m_label = string.Empty;
		private string m_fdtName = string.Empty;
		private bool m_hasGUI;
		private bool m_printable;
		private bool m_resizable;
		private string m_functionDefinitionID = string.Empty;
		private string m_iconPath = string.Empty;
		private ArrayList m_applicationIds = null;

		internal DtmFunctionHelper( XmlElement xmlFunc, XmlNamespaceManager namespaceManager ) : base( xmlFunc, namespaceManager )
		{
			m_type = DTMFunctionType.Function;

			XmlAttribute attr = xmlFunc.GetAttributeNode("label");
			m_label = attr.Value;

			// GetAttributeNode matches the qualified name as written, so the attribute must use
			// exactly the "fdt" prefix. Like label, help and functionId, it is read without a null
			// check and must be present.
			attr = xmlFunc.GetAttributeNode("fdt:name");
			m_fdtName = attr.Value;

			attr = xmlFunc.GetAttributeNode("help");
			Help = attr.Value;

			// An absent flag stays false. XmlConvert.ToBoolean accepts only "true", "false", "1"
			// or "0" (surrounding whitespace allowed) and throws FormatException on any other
			// text.
			attr = xmlFunc.GetAttributeNode("hasGUI");
			if( attr != null )
			{
				m_hasGUI = XmlConvert.ToBoolean(attr.Value);
			}

			attr = xmlFunc.GetAttributeNode("printable");
			if( attr != null )
			{
				m_printable = XmlConvert.ToBoolean(attr.Value);
			}

			attr = xmlFunc.GetAttributeNode("resizable");
			if( attr != null )
			{
				m_resizable = XmlConvert.ToBoolean(attr.Value);
			}
			
			attr = xmlFunc.GetAttributeNode("functionId");
			m_functionDefinitionID = attr.Value;

			attr = xmlFunc.GetAttributeNode("Icon");
			if( attr != null )
			{
				m_iconPath = attr.Value;
			}
		}

		internal string Label
		{
			get
			{
				return m_label;
			}
		}  

		internal string FdtName
		{
			get
			{
				return m_fdtName;
			}
		}

		internal bool HasGUI
		{
			get
			{
				return m_hasGUI;
			}
		}  

		internal bool Printable
		{
			get
			{
				return m_printable;
			}
		}

		internal bool Resizable
		{
			get
			{
				return m_resizable;
			}
		}

		internal string FunctionDefinitionID
		{
			get
			{
				return m_functionDefinitionID;
			}
		} 

		internal string IconPath
		{
			get
			{
				return m_iconPath;
			}
		}

		internal ArrayList ApplicationIds
		{
			get
			{
				return m_applicationIds;
			}
		}

		/// <summary>
		/// The help passed out is the base class's m_help field.
		/// </summary>
		protected override void SetData( ref string applId, ref string functionId, ref string help )
		{
			applId = FdtName;
			functionId = FunctionDefinitionID;
			help = m_help;
		}
	}
}
