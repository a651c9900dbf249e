namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Delegate for Tool Window Got Focus Event
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="args">ToolWindowGotFocusEventArgs</param>
    public delegate void ToolWindowGotFocusEventHandler(object sender, ToolWindowGotFocusEventArgs args);
}
