using System;
using System.Windows.Forms;

namespace OEMFDTContainer.Controls.Misc
{
    //The ListView control has an issue on Windows XP where horizontal scrollbars can appear but 
    //issue a GDI operation to occur that is never picked up by the higher level framework. 
    //This intermediate class sits between the main application and the ListView control 
    //and is used to trap scrolling events to execute the invalidate code.
    public class EnhancedListView : ListView
    {
        private const int WM_HSCROLL = 0x114;
        private const int WM_VSCROLL = 0x115;
        private bool isRunningXP;

        public EnhancedListView()
        {
            OperatingSystem osInfo = Environment.OSVersion;
            // True only for Windows NT version 5 with a minor version other than 0, so 5.1 and 5.2
            // match and 5.0 does not.
            this.isRunningXP = (osInfo.Platform == PlatformID.Win32NT) && 
                               (osInfo.Version.Major == 5) && 
                               (osInfo.Version.Minor != 0);
        }

        protected override void WndProc(ref Message msg)
        {
            if ((msg.Msg == WM_HSCROLL) || (msg.Msg == WM_VSCROLL))
            {
                if (this.isRunningXP)
                {
                    // Repaints the whole control before the base class handles the scroll.
                    this.Invalidate();
                }
            }
            base.WndProc(ref msg);
        }
    }
}
