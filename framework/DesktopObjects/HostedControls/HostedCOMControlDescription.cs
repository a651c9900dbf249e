/*
 * Describes an ActiveX control by its ProgID and carries that one string through copying, XML
 * reading and XML writing, next to the base description's own data.
 */
using System.Xml;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
    /// <summary>
    /// An ActiveX control given by its ProgID (element <c>HostedCOMControlDescription</c>,
    /// attribute ProgID).
    /// </summary>
    public class HostedCOMControlDescription : HostedControlDescription
    {
        #region Member Fields

        /// <summary>
        /// Kept non-null: it starts empty and the setter turns null into an empty string.
        /// </summary>
        protected string progID = string.Empty;

        #endregion

        #region Constructors

        protected internal HostedCOMControlDescription()
        {
        }

        #endregion

        #region Properties

        public string ProgID
        {
            get { return progID; }
            set { progID = value ?? string.Empty; }
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// The destination must be a HostedCOMControlDescription, otherwise the cast throws
        /// InvalidCastException; the ProgID is copied before the base copies its part.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            ((HostedCOMControlDescription)destination).progID = progID;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // The current value serves as the default, so a missing attribute leaves ProgID as it
            // was, and the setter keeps it non-null.
            ProgID = _xmlHelper.ReadStringAttribute("ProgID", reader, progID);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("ProgID", xmlWriter, progID, string.Empty);
        }

        protected internal override string GetXmlElement()
        {
            return "HostedCOMControlDescription";
        }

        #endregion
    }
}
