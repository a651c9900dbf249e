using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Contexts
{
    /// <summary>
    /// The bindings of an object's properties to the context (<see cref="DesktopObject.BoundProperties"/>,
    /// element <c>PropertyToContextBinderCollection</c>, named "BoundProperties").
    /// </summary>
    public class PropertyToContextBinderCollection : DesktopObjectCollection
    {
        #region Constructors

        protected internal PropertyToContextBinderCollection()
        {
        }

        protected internal PropertyToContextBinderCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "PropertyToContextBinderCollection";
        }

        /// <summary>
        /// An empty list is not written.
        /// </summary>
        protected internal override bool HasPropertiesToWrite()
        {
            return Count > 0;
        }

        #endregion
    }
}
