// Stand-in for Syncfusion.Windows.Forms.Tools.TabPageAdv (Syncfusion Essential Tools, not available here):
// one page of an MDITabPanel, a plain WinForms Panel that holds the page's control.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// A tab page. In a tabbed MDI group its Tag is the MDI child form the page shows.
    /// </summary>
    public class TabPageAdv : Panel
    {
        private string _toolTipText = string.Empty;

        public TabPageAdv()
        {
            Dock = DockStyle.Fill;
        }

        public TabPageAdv(string text)
            : this()
        {
            Text = text;
        }

        /// <summary>Tooltip shown over the page's tab.</summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value ?? string.Empty; }
        }

        /// <summary>The panel whose tab strip shows this page.</summary>
        public MDITabPanel TabControl
        {
            get { return Parent as MDITabPanel; }
        }
    }
}
