namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Delegate for Tool Window Lost Focus Event
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="args">ToolWindowLostFocusEventArgs</param>
    public delegate void ToolWindowLostFocusEventHandler(object sender, ToolWindowLostFocusEventArgs args);
}
