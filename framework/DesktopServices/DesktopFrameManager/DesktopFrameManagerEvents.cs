using System;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
    /// <summary>
    /// The life-cycle events of the desktop frame.
    /// </summary>
    public class DesktopFrameManagerEvents
    {
        /// <summary>The desktop has started (all windows and applications are loaded).</summary>
        public event EventHandler DesktopStarted;

        /// <summary>Raises DesktopStarted.</summary>
        public void OnDesktopStarted(object sender)
        {
            EventHandler handler = DesktopStarted;
            if (handler != null)
                handler(sender, EventArgs.Empty);
        }
    }
}
