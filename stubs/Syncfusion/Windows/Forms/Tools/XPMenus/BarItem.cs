// Stand-in for Syncfusion.Windows.Forms.Tools.XPMenus.BarItem (Syncfusion Essential Tools, not available here):
// a menu entry with a text, a visibility and a Click event, shown through a plain WinForms ContextMenu.
using System;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// One entry of a bar or popup menu.
    /// </summary>
    public class BarItem
    {
        private string _text = string.Empty;
        private bool _visible = true;

        public BarItem()
        {
        }

        public BarItem(string text)
        {
            _text = text;
        }

        /// <summary>Caption of the item.</summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>Only visible items are put into the popup.</summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>A separator line is drawn above the item.</summary>
        public bool BeginGroup { get; set; }

        public event EventHandler Click;

        /// <summary>Raises Click as if the user chose the item.</summary>
        public void PerformClick()
        {
            EventHandler handler = Click;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Builds the WinForms menu entry for this item.</summary>
        internal MenuItem CreateMenuItem()
        {
            MenuItem menuItem = new MenuItem(_text);
            menuItem.Click += delegate { PerformClick(); };
            return menuItem;
        }
    }
}
