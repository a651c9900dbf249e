using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// The free list of desktop objects that users attach to any desktop object
    /// (<see cref="DesktopObject.UserObjects"/>, element <c>UserObjectCollection</c>).
    /// </summary>
    public class UserObjectCollection : DesktopObjectCollection
    {
        #region Constructors

        protected internal UserObjectCollection()
        {
        }

        protected internal UserObjectCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "UserObjectCollection";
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
