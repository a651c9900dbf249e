using System.Xml;

namespace OEMFDTContainer.Controls
{
	/// <summary>This internal helper class decapsulates the DtmStatus.</summary>
	internal class DtmStatusHelper
	{
		/// <summary>Checked.</summary>
		private bool m_checked;

		/// <summary>Enabled.</summary>
		private bool m_enabled = true;

		/// <summary>Hidden.</summary>
		private bool m_hidden;

		/// <summary>Separator.</summary>
		private bool m_separator;


		/// <summary>Returns if the this is Checked or not.</summary>
		/// <value>True if Checked, False if not.</value>
		internal bool Checked
		{
			get
			{
				return m_checked;
			}
		}


		/// <summary>Returns if the this is Enabled or not.</summary>
		/// <value>True if Enabled, False if not.</value>
		internal bool Enabled
		{
			get
			{
				return m_enabled;
			}
		}


		/// <summary>Returns if the this is hidden or not.</summary>
		/// <value>True if hidden, False if not.</value>
		internal bool Hidden
		{
			get
			{
				return m_hidden;
			}
		}


		/// <summary>Returns if the this is a separator or not.</summary>
		/// <value>True if is a separator, False if not.</value>
		internal bool Separator
		{
			get
			{
				return m_separator;
			}
		}

		#region Public Process Functions

		/// <summary>Read the status flags from the Status element of the DTM XML.</summary>
		/// <param name="xmlData">The XML element from the DTM XML.</param>
		/// <param name="namespaceManager">A namespace manager for the XML data.</param>
		/// <returns>True on success, False on failure.</returns>
		internal bool GenerateStatusData (XmlElement xmlData, XmlNamespaceManager namespaceManager)
		{
			// Verify that we have a valid Status element.
			XmlElement xmlNode = (XmlElement) xmlData.SelectSingleNode( "ns:Status", namespaceManager );
			// Without a Status element the flags keep their current values: Enabled true, and the
			// others false, until a successful read. The ns prefix must be registered in
			// namespaceManager.
			if ( xmlNode == null )
			{
				return false;
			}

			// Process the "checked" attribute
			XmlAttribute xmlAttribute = xmlNode.GetAttributeNode( "checked" );
			if ( xmlAttribute != null )
			{
				// checked is optional and defaults to false. XmlConvert.ToBoolean accepts "true",
				// "false", "1" and "0", and throws FormatException on any other value.
				m_checked = XmlConvert.ToBoolean( xmlAttribute.Value );
			}
			else
			{
				m_checked = false;
			}

			// Process the "enabled" attribute
			xmlAttribute = xmlNode.GetAttributeNode( "enabled" );
			// Unlike checked, enabled, hidden and separator are read without a null check, so the
			// Status element is expected to carry all three.
			m_enabled = XmlConvert.ToBoolean( xmlAttribute.Value );

			// Process the "hidden" attribute
			xmlAttribute = xmlNode.GetAttributeNode( "hidden" );
			m_hidden = XmlConvert.ToBoolean( xmlAttribute.Value );

			// Process the "separator" attribute
			xmlAttribute = xmlNode.GetAttributeNode( "separator" );
			m_separator = XmlConvert.ToBoolean( xmlAttribute.Value );

			return true;
		}//-------------------------------------------------internal bool GenerateStatusData

		#endregion

	}
}
