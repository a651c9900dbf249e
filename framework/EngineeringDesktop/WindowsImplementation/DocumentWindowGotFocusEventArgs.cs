namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the DocumentWindowGotFocus event of the window manager.
    /// </summary>
    public class DocumentWindowGotFocusEventArgs : EventArgs
    {
    }
}
