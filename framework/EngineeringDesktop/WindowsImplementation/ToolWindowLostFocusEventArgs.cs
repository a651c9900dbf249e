namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the ToolWindowLostFocus event of the window manager.
    /// </summary>
    public class ToolWindowLostFocusEventArgs : EventArgs
    {
    }
}
