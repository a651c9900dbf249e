using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Implements the StandardFunctions class.
	/// 
	/// This is a collection of standard functions that will appear in a submenu of the same name.
	/// The entries in this collection could include the following:
	/// 	o Function
	/// 	o Functions
	/// </summary>
	/// <remarks>
	/// To serialise the data the following call is required:
	/// xmlDoc.AppendChild( dtmFunctionData.GenerateDtmData( xmlDoc ) ).
	/// To deserialise the data the following call is required:
	/// dtmFunctionData.GenerateDtmDataStructure( xmlDoc.DocumentElement ).
	/// </remarks>
	internal class DtmStandardFunctionsHelper : DtmAbstractHelper
	{
		/// <summary>
		/// The list of specific DTM function types this element is caontaining. This is a collection
		/// of DtmFunction and/or DtmFunctions.
		/// </summary>
		private ArrayList m_functionList;

		/// <summary>
		/// The FDT specific name of this function.
		/// </summary>
		private string m_fdtName = string.Empty;

		private string m_applId = string.Empty;


		#region DTM Function Properties

		/// <summary>
		/// Returns the FDT specific name of this function.
		/// </summary>
		internal string FdtName
		{
			get
			{
				return m_fdtName;
			}
		}


		/// <summary>
		/// Returns the application identifier.
		/// </summary>
		internal string ApplId
		{
			get
			{
				return m_applId;
			}
		}


		/// <summary>
		/// Returns the list of specific DTM function types this element is caontaining. This is a collection
		/// of DtmFunction and/or DtmFunctions.
		/// </summary>
		internal ArrayList FunctionList
		{
			get
			{
				return m_functionList;
			}
		}

		#endregion


		internal DtmStandardFunctionsHelper (XmlElement xmlFunction, XmlNamespaceManager namespaceManager)
			 : base( xmlFunction, namespaceManager )
		{
			// Setup the data type variable.
			m_type = DTMFunctionType.StandardFunctions;

			// Process the "name" attribute in the XML Element, set it as the fdtName.
			XmlAttribute attribute = xmlFunction.GetAttributeNode( "fdt:name" );
			// The name and help attributes are read without a null check, and the fdt prefix must
			// match exactly.
			m_fdtName = attribute.Value;

			// Process the "help" attribute in the XML Element and set the Help string.
			attribute = xmlFunction.GetAttributeNode( "help" );
			this.Help = attribute.Value;

			// Get the application Id.
			XmlElement applidElement = (XmlElement) xmlFunction.SelectSingleNode( "appId:ApplicationId", namespaceManager );
			// The appId prefix must be registered in namespaceManager.
			attribute = applidElement.GetAttributeNode( "applicationId" );
			m_applId = attribute.Value;

			// Generate a collection of the list of new function types that this element contains.
			GenerateListFunction( xmlFunction, namespaceManager );
		}


		/// <summary>Get the appId, functionId and help string for this data type.</summary>
		/// <param name="applId">The application identifier.</param>
		/// <param name="functionId">The function identifier.</param>
		/// <param name="help">The data type file specific help text for this function.</param>
		protected override void SetData (ref string applId, ref string functionId, ref string help)
		{
			applId = this.ApplId;
			// functionId is left unchanged, because a collection of functions has no function
			// identifier of its own.
			help = m_help;
		}


		/// <summary>Generate the function list from the xml element.</summary>
		/// <param name="xmlData">The XML element that specifies this collection of functions.</param>
		/// <param name="namespaceManager">A namespace manager for the XML data.</param>
		private void GenerateListFunction (XmlElement xmlData, XmlNamespaceManager namespaceManager)
		{
			foreach ( XmlNode xmlChildNode in xmlData.ChildNodes )
			{
				// Only element children count; text, comment and whitespace nodes are skipped.
				if ( xmlChildNode.GetType() == typeof( XmlElement ) )
				{
					XmlElement xmlGroup = (XmlElement) xmlChildNode;
					// The list is created on the first element child. It stays null when there is
					// none, and it stays empty when no child is Function or Functions.
					if ( m_functionList == null )
					{
						m_functionList = new ArrayList();
					}
					// Name is the qualified name, so a prefixed element such as x:Function falls
					// to default and is ignored. Entries keep document order.
					switch ( xmlGroup.Name )
					{
						case "Function":
							DtmFunctionHelper func = new DtmFunctionHelper( xmlGroup, namespaceManager );
							m_functionList.Add( func );
							break;

						case "Functions":
							DtmFunctionsHelper funcs = new DtmFunctionsHelper( xmlGroup, namespaceManager );
							m_functionList.Add( funcs );
							break;

						default:
							break;
					}
				}
			}
		}//------------------------------------------private void GenerateListFunction(XmlElement xmlData)
	}
}
