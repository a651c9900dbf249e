// Stand-in for Syncfusion.Windows.Forms.Tools.TabHost (Syncfusion Essential Tools, not available here):
// the plain WinForms panel of one tab group of a TabbedMDIManager.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// One tab group: a panel that holds the group's MDITabPanel.
    /// </summary>
    public class TabHost : Panel
    {
        private readonly MDITabPanel _mdiTabPanel;

        public TabHost()
        {
            _mdiTabPanel = new MDITabPanel();
            Controls.Add(_mdiTabPanel);
        }

        /// <summary>The tab control of the group.</summary>
        public MDITabPanel MDITabPanel
        {
            get { return _mdiTabPanel; }
        }
    }
}
