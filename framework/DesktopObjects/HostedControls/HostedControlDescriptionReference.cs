using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
    /// <summary>
    /// The reference of a window to the description of the control it hosts (element
    /// <c>HostedControlDescriptionReference</c>, named "WindowHostedControl", attribute Reference).
    /// </summary>
    public class HostedControlDescriptionReference : DesktopObjectReference
    {
        #region Constructors

        protected internal HostedControlDescriptionReference()
        {
        }

        protected internal HostedControlDescriptionReference(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The referenced description, or null.
        /// </summary>
        [NotSerializable]
        public HostedControlDescription Reference
        {
            get { return ReferencedObject as HostedControlDescription; }
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "HostedControlDescriptionReference";
        }

        #endregion
    }
}
