using System;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
    /// <summary>
    /// The frame of one desktop: its window, its kind and its life-cycle events.
    /// </summary>
    public interface IDesktopFrameManager
    {
        /// <summary>The handle of the frame window.</summary>
        IntPtr Hwnd { get; }

        /// <summary>Which desktop this is (id, short name, configuration).</summary>
        IDesktopImplementation DesktopImplementation { get; }

        /// <summary>The events of the frame.</summary>
        DesktopFrameManagerEvents Events { get; }

        /// <summary>Reports an exception nobody caught; fatal ends the desktop.</summary>
        void HandleUnhandledException(Exception exception, bool fatal);

        /// <summary>Shows or hides the facade window that covers the frame while dialogs change it.</summary>
        void ShowFacadeWindow(bool show);
    }
}
