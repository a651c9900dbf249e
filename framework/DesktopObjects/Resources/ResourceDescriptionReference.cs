using Callalor.DDP.DesktopObjects.References;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// The reference of a resource item to its AssemblyResourceDescription
    /// (element <c>ResourceDescriptionReference</c>, named "ResourceDescription").
    /// </summary>
    public class ResourceDescriptionReference : DesktopObjectReference
    {
        #region Constructors

        protected internal ResourceDescriptionReference()
        {
        }

        protected internal ResourceDescriptionReference(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The referenced description, or null.
        /// </summary>
        [NotSerializable]
        public AssemblyResourceDescription Reference
        {
            get { return ReferencedObject as AssemblyResourceDescription; }
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "ResourceDescriptionReference";
        }

        #endregion
    }
}
