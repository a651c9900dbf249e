/*
 * Gives a pool one list of resource descriptions that resource items can look up by GUID. Add
 * passes each description to the base AddObject. When XML is read, GetChildType maps every child
 * element to AssemblyResourceDescription.
 */
using System;

using Callalor.DDP.DesktopObjects.Collections;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// The resource descriptions of a pool (element <c>AssemblyResourceDescriptionCollection</c>,
    /// named "ResourceDescriptions").
    /// </summary>
    public class AssemblyResourceDescriptionCollection : DesktopObjectCollection
    {
        #region Constructors

        protected internal AssemblyResourceDescriptionCollection()
        {
        }

        protected internal AssemblyResourceDescriptionCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Indexer and operations

        public void Add(AssemblyResourceDescription description)
        {
            AddObject(description);
        }

        #endregion

        #region XMLSerializer

        protected internal override Type GetChildType(string elementName)
        {
            // The element name is ignored, so any child element is read as an
            // AssemblyResourceDescription.
            return typeof(AssemblyResourceDescription);
        }

        protected internal override string GetXmlElement()
        {
            return "AssemblyResourceDescriptionCollection";
        }

        #endregion
    }
}
