// Stand-in for Syncfusion.Windows.Forms.Tools.MDITabPanel (Syncfusion Essential Tools, not available here):
// a tab strip drawn with GDI+ above the area that shows the selected TabPageAdv.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Arguments of a click on a tab of an MDITabPanel.
    /// </summary>
    public class TabClickEventArgs : EventArgs
    {
        public TabClickEventArgs(TabPageAdv page, MouseButtons button, Point location)
        {
            Page = page;
            Button = button;
            Location = location;
        }

        public TabPageAdv Page { get; private set; }
        public MouseButtons Button { get; private set; }
        public Point Location { get; private set; }
    }

    /// <summary>
    /// The tab control of one tab group: a strip of tabs and the selected page below it.
    /// </summary>
    public class MDITabPanel : Panel
    {
        internal const int StripHeight = 22;

        private readonly TabPageAdvCollection _tabPages;
        private TabPageAdv _selectedTab;
        private bool _isActiveGroup;
        private readonly ToolTip _toolTip = new ToolTip();
        private TabPageAdv _toolTipPage;

        public MDITabPanel()
        {
            _tabPages = new TabPageAdvCollection(this);
            Dock = DockStyle.Fill;
            Padding = new Padding(0, StripHeight, 0, 0);
            BackColor = SystemColors.AppWorkspace;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        /// <summary>The pages in tab order.</summary>
        public TabPageAdvCollection TabPages
        {
            get { return _tabPages; }
        }

        /// <summary>The page shown; null when the panel has no pages.</summary>
        public TabPageAdv SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (value == _selectedTab || (value != null && !_tabPages.Contains(value)))
                {
                    return;
                }
                _selectedTab = value;
                foreach (TabPageAdv page in _tabPages)
                {
                    page.Visible = page == _selectedTab;
                }
                if (_selectedTab != null)
                {
                    _selectedTab.BringToFront();
                }
                Invalidate();
                EventHandler handler = SelectedIndexChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public int SelectedIndex
        {
            get { return _selectedTab == null ? -1 : _tabPages.IndexOf(_selectedTab); }
            set { SelectedTab = (value >= 0 && value < _tabPages.Count) ? _tabPages[value] : null; }
        }

        /// <summary>Raised when another page was selected.</summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>Raised when the user clicks a tab.</summary>
        public event EventHandler<TabClickEventArgs> TabClicked;

        /// <summary>The group holding the active MDI child draws its selected tab in bold.</summary>
        internal bool IsActiveGroup
        {
            get { return _isActiveGroup; }
            set
            {
                _isActiveGroup = value;
                Invalidate();
            }
        }

        internal void OnPageAdded(TabPageAdv page)
        {
            page.Visible = false;
            Controls.Add(page);
            page.TextChanged += Page_TextChanged;
            if (_selectedTab == null)
            {
                SelectedTab = page;
            }
            Invalidate();
        }

        internal void OnPageRemoved(TabPageAdv page, int oldIndex)
        {
            page.TextChanged -= Page_TextChanged;
            Controls.Remove(page);
            if (page == _selectedTab)
            {
                _selectedTab = null;
                if (_tabPages.Count > 0)
                {
                    SelectedTab = _tabPages[Math.Min(oldIndex, _tabPages.Count - 1)];
                }
            }
            Invalidate();
        }

        private void Page_TextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private int TabWidth(Graphics graphics, TabPageAdv page)
        {
            Font font = page == _selectedTab ? BoldFont : Font;
            return (int)graphics.MeasureString(page.Text ?? string.Empty, font).Width + 16;
        }

        private Font _boldFont;

        private Font BoldFont
        {
            get
            {
                if (_boldFont == null)
                {
                    _boldFont = new Font(Font, FontStyle.Bold);
                }
                return _boldFont;
            }
        }

        private TabPageAdv PageAt(Point point)
        {
            if (point.Y >= StripHeight)
            {
                return null;
            }
            using (Graphics graphics = CreateGraphics())
            {
                int x = 2;
                foreach (TabPageAdv page in _tabPages)
                {
                    int width = TabWidth(graphics, page);
                    if (point.X >= x && point.X < x + width)
                    {
                        return page;
                    }
                    x += width;
                }
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            Rectangle strip = new Rectangle(0, 0, Width, StripHeight);
            graphics.FillRectangle(SystemBrushes.Control, strip);
            graphics.DrawLine(SystemPens.ControlDark, 0, StripHeight - 1, Width, StripHeight - 1);
            int x = 2;
            foreach (TabPageAdv page in _tabPages)
            {
                bool selected = page == _selectedTab;
                int width = TabWidth(graphics, page);
                Rectangle tab = new Rectangle(x, 2, width - 1, StripHeight - 3);
                graphics.FillRectangle(selected ? SystemBrushes.Window : SystemBrushes.Control, tab);
                graphics.DrawRectangle(SystemPens.ControlDark, tab);
                Font font = (selected && _isActiveGroup) ? BoldFont : Font;
                graphics.DrawString(page.Text ?? string.Empty, font, SystemBrushes.ControlText, x + 6, 5);
                x += width;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TabPageAdv page = PageAt(e.Location);
            if (page == null)
            {
                return;
            }
            SelectedTab = page;
            EventHandler<TabClickEventArgs> handler = TabClicked;
            if (handler != null)
            {
                handler(this, new TabClickEventArgs(page, e.Button, e.Location));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TabPageAdv page = PageAt(e.Location);
            if (page != _toolTipPage)
            {
                _toolTipPage = page;
                _toolTip.SetToolTip(this, page == null ? string.Empty : page.ToolTipText);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
                if (_boldFont != null)
                {
                    _boldFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The pages of an MDITabPanel in tab order.
    /// </summary>
    public class TabPageAdvCollection : IEnumerable
    {
        private readonly ArrayList _pages = new ArrayList();
        private readonly MDITabPanel _owner;

        internal TabPageAdvCollection(MDITabPanel owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _pages.Count; }
        }

        public TabPageAdv this[int index]
        {
            get { return (TabPageAdv)_pages[index]; }
        }

        public void Add(TabPageAdv page)
        {
            Insert(_pages.Count, page);
        }

        public void Insert(int index, TabPageAdv page)
        {
            _pages.Insert(index, page);
            _owner.OnPageAdded(page);
        }

        public void Remove(TabPageAdv page)
        {
            int index = _pages.IndexOf(page);
            if (index >= 0)
            {
                _pages.RemoveAt(index);
                _owner.OnPageRemoved(page, index);
            }
        }

        public bool Contains(TabPageAdv page)
        {
            return _pages.Contains(page);
        }

        public int IndexOf(TabPageAdv page)
        {
            return _pages.IndexOf(page);
        }

        public IEnumerator GetEnumerator()
        {
            // A copy, so pages may be moved while the caller iterates.
            return ((ArrayList)_pages.Clone()).GetEnumerator();
        }
    }
}
