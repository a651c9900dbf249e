/*
 * Describes a web page by an absolute URI that is read from and written to the URI attribute and
 * copied between descriptions.
 */
using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
    /// <summary>
    /// A web page shown in the window (element <c>HostedURIDescription</c>, attribute URI,
    /// an absolute URI).
    /// </summary>
    public class HostedURIDescription : HostedControlDescription
    {
        #region Member Fields

        /// <summary>
        /// Null means no page is set; then no URI attribute is written.
        /// </summary>
        protected Uri uri;

        #endregion

        #region Constructors

        protected internal HostedURIDescription()
        {
        }

        #endregion

        #region Properties

        public Uri URI
        {
            get { return uri; }
            set { uri = value; }
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// The destination must be a HostedURIDescription or the cast throws; the Uri reference
        /// itself is shared with the copy.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            ((HostedURIDescription)destination).uri = uri;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            string text = _xmlHelper.ReadStringAttribute("URI", reader, null);
            // A missing or empty attribute keeps the current URI; other text must be absolute,
            // since new Uri(text) throws UriFormatException for relative text such as "page.html".
            if (!string.IsNullOrEmpty(text))
                URI = new Uri(text);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            // OriginalString writes back the text the Uri was built from, so a read and a later
            // write give the same attribute value.
            if (uri != null)
                _xmlHelper.WriteAttribute("URI", xmlWriter, uri.OriginalString);
        }

        protected internal override string GetXmlElement()
        {
            return "HostedURIDescription";
        }

        #endregion
    }
}
