using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// <para>Represents a Standard Function.</para>
	/// <para>Standard Functions are implemented by the FDT Framework and accessed by the user
	/// via the menu in a device's visual.</para>
	/// <para>This type is a DTM Data type that must be serialised or deserialised
	///  when the DeviceTypeDataProvider.SecureToWrite function is called. </para>
	/// </summary>
	/// <remarks>
	/// To serialise the data the following call is required:
	/// xmlDoc.AppendChild( dtmFunctionData.GenerateDtmData( xmlDoc ) ).
	/// To deserialise the data the following call is required:
	/// dtmFunctionData.GenerateDtmDataStructure( xmlDoc.DocumentElement ).
	/// </remarks>
	internal class DtmStandardFunctionHelper : DtmAbstractHelper
	{
		/// <summary>
		/// The name of this standard function.
		/// </summary>
		private string m_fdtName = string.Empty;


		/// <summary>
		/// The identifier that distinguishes between different standard functions.
		/// </summary>
		private string m_functionDefinitionId = string.Empty;


		/// <summary>
		/// Path to an icon associated with this function.
		/// </summary>
		private string m_iconPath = string.Empty;


		private string m_applId = string.Empty;


		#region DTM Function Properties

		/// <summary>
		/// Returns the name of this standard function.
		/// </summary>
		internal string FdtName
		{
			get
			{
				return m_fdtName;
			}
		}


		/// <summary>
		/// Returns the identifier that distinguishes between different standard functions.
		/// </summary>
		internal string FunctionDefinitionId
		{
			get
			{
				return m_functionDefinitionId;
			}
		}


		/// <summary>
		/// Returns Path to an icon associated with this function.
		/// </summary>
		internal string IconPath
		{
			get
			{
				return m_iconPath;
			}
		}//----------------------------internal string IconPath{get}


		/// <summary>
		/// Returns the applId.
		/// </summary>
		internal string ApplId
		{
			get
			{
				return m_applId;
			}
		}

		#endregion


		/// <summary>Constructor for the Standard Function data type.</summary>
		/// <param name="xmlFunc">The XML Element that contains the Standard Function data.</param>
		/// <param name="namespaceManager">A namespace manager for the XML data.</param>
		internal DtmStandardFunctionHelper (XmlElement xmlFunc, System.Xml.XmlNamespaceManager namespaceManager)
			  : base( xmlFunc, namespaceManager )
		{
			// Setup the data type variable.
			m_type = DTMFunctionType.StandardFunction;

			// Generate the Standard Function specific data.

			// Process the "name" attribute in the XML Element, set it as FdtName
			XmlAttribute attribute = xmlFunc.GetAttributeNode( "fdt:name" );
			// The attribute is matched by its qualified name as written, so it must carry exactly
			// the fdt prefix. The name, help and functionId attributes are read without a null
			// check, so the element is expected to carry all three.
			m_fdtName = attribute.Value;

			// Process the "help" attribute in the XML Element and set the Help string..
			attribute = xmlFunc.GetAttributeNode( "help" );
			this.Help = attribute.Value;

			// Process the "functionId" attribute in the XML Element and set the FunctionDefinitionId.
			attribute = xmlFunc.GetAttributeNode( "functionId" );
			m_functionDefinitionId = attribute.Value;

			// Process the optional "Icon" attribute, set it as the iconPath.
			attribute = xmlFunc.GetAttributeNode( "Icon" );
			// Icon is optional. When it is absent, IconPath stays empty.
			if ( attribute != null )
			{
				m_iconPath = attribute.Value;
			}

			// Retrieve our applId.
			XmlElement applIdNode = (XmlElement) xmlFunc.SelectSingleNode( "appId:ApplicationId", namespaceManager );
			// The appId prefix must be registered in namespaceManager, and an ApplicationId child
			// element is expected.
			attribute = applIdNode.GetAttributeNode( "applicationId" );
			m_applId = attribute.Value;
		}


		/// <summary>Get the appId, functionId and help string for this data type. We don't update the status for this function.</summary>
		/// <param name="applId">The application identifier.</param>
		/// <param name="functionId">The function identifier.</param>
		/// <param name="help">The data type file specific help text for this function.</param>
		protected override void SetData (ref string applId, ref string functionId, ref string help)
		{
			applId = this.ApplId;
			// This type fills in functionId, whereas DtmStandardFunctionsHelper leaves it as the
			// caller passed it.
			functionId = this.FunctionDefinitionId;
			help = m_help;
		}

	}
}
