namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the DocumentWindowLostFocus event of the window manager.
    /// </summary>
    public class DocumentWindowLostFocusEventArgs : EventArgs
    {
    }
}
