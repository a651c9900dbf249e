// Stand-in for Syncfusion.Windows.Forms.Tools.XPMenus.ParentBarItem (Syncfusion Essential Tools, not available here):
// a bar item holding sub items, shown as a plain WinForms ContextMenu.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// A bar item with sub items (a popup menu).
    /// </summary>
    public class ParentBarItem : BarItem
    {
        private readonly BarItems _items = new BarItems();

        public ParentBarItem()
        {
        }

        public ParentBarItem(string text)
            : base(text)
        {
        }

        /// <summary>The sub items in display order.</summary>
        public BarItems Items
        {
            get { return _items; }
        }

        /// <summary>Shows the visible sub items as a context menu at the given client point.</summary>
        internal void ShowPopup(Control control, Point position)
        {
            ContextMenu contextMenu = new ContextMenu();
            foreach (BarItem item in _items)
            {
                if (!item.Visible)
                {
                    continue;
                }
                if (item.BeginGroup && contextMenu.MenuItems.Count > 0)
                {
                    contextMenu.MenuItems.Add("-");
                }
                contextMenu.MenuItems.Add(item.CreateMenuItem());
            }
            if (contextMenu.MenuItems.Count > 0)
            {
                contextMenu.Show(control, position);
            }
        }
    }

    /// <summary>
    /// Ordered list of bar items.
    /// </summary>
    public class BarItems : IEnumerable
    {
        private readonly ArrayList _list = new ArrayList();

        public int Count
        {
            get { return _list.Count; }
        }

        public BarItem this[int index]
        {
            get { return (BarItem)_list[index]; }
        }

        public int Add(BarItem item)
        {
            return _list.Add(item);
        }

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
