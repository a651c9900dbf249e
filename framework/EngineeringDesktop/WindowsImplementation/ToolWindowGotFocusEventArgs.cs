namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the ToolWindowGotFocus event of the window manager.
    /// </summary>
    public class ToolWindowGotFocusEventArgs : EventArgs
    {
    }
}
