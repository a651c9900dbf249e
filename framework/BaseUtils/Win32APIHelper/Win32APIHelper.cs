using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Callalor.DDP.BaseUtils.Win32APIHelper
{
    /// <summary>
    /// Window and system helpers of the desktop.
    /// </summary>
    public class Win32APIHelper
    {
        private Win32APIHelper()
        {
        }

        /// <summary>
        /// Returns the milliseconds since the system started (wraps after about 49.7 days).
        /// </summary>
        public static uint GetTickCount()
        {
            return unchecked((uint)Environment.TickCount);
        }

        /// <summary>
        /// Brings the visible windows of the calling thread up to date on the screen at once, e.g.
        /// after the facade window that covered them during a layout change is gone.
        /// </summary>
        public static void ShowAllWindows()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
            {
                if (form.Visible && form.IsHandleCreated && !form.IsDisposed && !form.InvokeRequired)
                {
                    forms.Add(form);
                }
            }
            foreach (Form form in forms)
            {
                form.Refresh();
            }
        }
    }
}
