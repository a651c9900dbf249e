/*
 * Reads one document entry of a DTM function XML element into a label, help text, path, optional
 * icon and MIME type, and the program names listed under OpenWith. SetData then hands the path
 * over as the application id.
 */
using System.Collections;
using System.Xml;

namespace OEMFDTContainer.Controls
{
	internal class DtmDocumentHelper : DtmAbstractHelper
	{
		private ArrayList m_openWith = null;
		private string m_label = string.Empty;
		private string m_path = string.Empty;
		private string m_iconPath = string.Empty;
		private string m_mimeType = string.Empty;

		internal DtmDocumentHelper( XmlElement xmlFunc, XmlNamespaceManager namespaceManager ) : base( xmlFunc, namespaceManager )
		{
			m_type = DTMFunctionType.Document;

			// The label, help and path attributes are read without a null check, so the element
			// must carry all three. If one is missing, reading Value throws
			// NullReferenceException.
			XmlAttribute attr = xmlFunc.GetAttributeNode("label");
			m_label = attr.Value;

			attr = xmlFunc.GetAttributeNode("help");
			Help = attr.Value;

			attr = xmlFunc.GetAttributeNode("path");
			m_path = attr.Value;

			// The attribute name is matched case-sensitively as "Icon". When it is absent the icon
			// path stays empty.
			attr = xmlFunc.GetAttributeNode("Icon");
			if( attr != null )
			{
				m_iconPath = attr.Value;
			}

			// The "ns" prefix must be declared in namespaceManager or the XPath query throws. Only
			// the first MimeType child is read.
			XmlElement mtEl = (XmlElement)xmlFunc.SelectSingleNode( "ns:MimeType", namespaceManager );
			if( mtEl != null )
			{
				attr = mtEl.GetAttributeNode("mime-type");
				if( attr != null )
				{
					m_mimeType = attr.Value;
				}
			}

			XmlNodeList openWithes = xmlFunc.SelectNodes( "ns:OpenWith", namespaceManager );
			if( openWithes == null || openWithes.Count == 0 )
			{
				return;
			}

			foreach( XmlNode node in openWithes )
			{
				if( typeof(XmlElement) == node.GetType() )
				{
					XmlElement el = (XmlElement)node;
					attr = el.GetAttributeNode( "programName" );
					if(attr != null)
					{
						// The list is created only on first use, so OpenWith returns null, not an
						// empty list, unless some OpenWith element has a programName.
						if( m_openWith == null )
						{
							m_openWith = new ArrayList();
						}
						m_openWith.Add(attr.Value);
					}
				}
			}
		}

		internal string Label
		{
			get
			{
				return m_label;
			}
		}

		internal string Path
		{
			get
			{
				return m_path;
			}
		}

		internal string IconPath
		{
			get
			{
				return m_iconPath;
			}
		}

		internal string MimeType
		{
			get
			{
				return m_mimeType;
			}
		}

		internal ArrayList OpenWith
		{
			get
			{
				return m_openWith;
			}
		}

		/// <summary>
		/// Documents have no function id, so functionId is left as the caller passed it.
		/// </summary>
		protected override void SetData( ref string applId, ref string functionId, ref string help )
		{
			applId = m_path;
			help = m_help;
		}
	}
}
