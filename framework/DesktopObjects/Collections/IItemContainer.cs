using System;

namespace Callalor.DDP.DesktopObjects.Collections
{
    /// <summary>
    /// A desktop object with a variable list of children read from XML
    /// (see DesktopObjectCollection.DeserializeItems).
    /// </summary>
    internal interface IItemContainer
    {
        /// <summary>The child (fixed or item) with this name, or null.</summary>
        DesktopObject FindItem(string name);

        /// <summary>The type to create for this element name, or null to pass it over.</summary>
        Type GetItemType(string elementName);

        /// <summary>Adds a new item (created at once when the container is created).</summary>
        void AddItem(DesktopObject item);
    }
}
