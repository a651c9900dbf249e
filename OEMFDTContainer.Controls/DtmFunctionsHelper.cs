/*
 * Represents one Functions element as a node of the menu tree. The constructor reads label,
 * fdt:name and help, then fills DataList with one helper per Function, StandardFunction, Document,
 * Functions or StandardFunctions child element. Nested Functions elements recurse through this
 * same constructor, so a failure anywhere below propagates up.
 */
using System.Collections;
using System.Xml;

namespace OEMFDTContainer.Controls {
	internal class DtmFunctionsHelper : DtmAbstractHelper {

		#region members

		/// <summary>
		/// Nothing in this class assigns it, so it stays empty. FindStandardFunction then matches
		/// nothing, and each Functions group gets a new menu item.
		/// </summary>
		private string m_applId = string.Empty;
		private string m_fdtName = string.Empty;
		private string m_label = string.Empty;
		private ArrayList m_dataList;

		#endregion

		#region constructor

		internal DtmFunctionsHelper(XmlElement xmlFunction, XmlNamespaceManager namespaceManager) : base ( xmlFunction, namespaceManager ) {
			m_type = DTMFunctionType.Functions;
			XmlAttribute xmlAttribute;

			// All three attributes must be present. GetAttributeNode returns null for a missing
			// one, and reading Value then throws, which DtmFunctionsBuilder reports as
			// DTMFunctionMenuCtrl003. "fdt:name" is matched by qualified name, so the attribute
			// must carry that prefix.
			xmlAttribute = xmlFunction.GetAttributeNode( "label" );
			m_label = xmlAttribute.Value;

			xmlAttribute = xmlFunction.GetAttributeNode( "fdt:name" );
			m_fdtName = xmlAttribute.Value;

			xmlAttribute = xmlFunction.GetAttributeNode( "help" );
			Help = xmlAttribute.Value;

			GenerateListData( xmlFunction, namespaceManager );
		}

		#endregion

		#region internal Properties

		internal string ApplId {
			get { return m_applId; }
		}

		internal string FdtName {
			get { return m_fdtName; }
		}

		internal string Label {
			get { return m_label; }
		}

		/// <summary>
		/// Null when the element has no element children; InsertFunctions checks for this.
		/// </summary>
		internal ArrayList DataList {
			get { return m_dataList; }
		}

		#endregion

		#region protected methods | properties

		/// <summary>
		/// Supplies ApplId and help, and leaves functionId as passed in.
		/// </summary>
		protected override void SetData(ref string applId, ref string functionId, ref string help) {
			applId = ApplId;
			help = m_help;
		}

		#endregion

		#region private methods

		private void GenerateListData( XmlElement xmlData, XmlNamespaceManager namespaceManager ) {
			foreach ( XmlNode node in xmlData.ChildNodes ) {
				if ( node.GetType() != typeof ( XmlElement ) ) {
					continue;
				}

				XmlElement element = (XmlElement)node;

				if ( m_dataList == null ) {
					m_dataList = new ArrayList();
				}

				// Compares Name, which includes any prefix, so prefixed or unknown elements are
				// skipped.
				switch ( element.Name ) {
					case "Function"			:	DtmFunctionHelper dtmFunc = new DtmFunctionHelper( element, namespaceManager );
																m_dataList.Add( dtmFunc );
																break;

					case "StandardFunction"	:	DtmStandardFunctionHelper dtmStdFunc = new DtmStandardFunctionHelper( element, namespaceManager );
																m_dataList.Add( dtmStdFunc );
																break;

					case "Document"			:	DtmDocumentHelper dtmDoc = new DtmDocumentHelper( element, namespaceManager );
																m_dataList.Add( dtmDoc );
																break;

					case "Functions"		:	DtmFunctionsHelper dtmFuncs = new DtmFunctionsHelper( element, namespaceManager );
																m_dataList.Add( dtmFuncs );
																break;

					case "StandardFunctions":	DtmStandardFunctionsHelper dtmStdFuncs = new DtmStandardFunctionsHelper( element, namespaceManager );
																m_dataList.Add( dtmStdFuncs );
																break;
				}
			}
		}

		#endregion
	}
}
