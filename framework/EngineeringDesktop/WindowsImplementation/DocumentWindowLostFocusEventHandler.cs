namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Delegate for Document Window Lost Focus Event
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="args">DocumentWindowLostFocusEventArgs</param>
    public delegate void DocumentWindowLostFocusEventHandler(object sender, DocumentWindowLostFocusEventArgs args);
}
