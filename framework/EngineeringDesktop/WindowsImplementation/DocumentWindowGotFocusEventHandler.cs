namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Delegate for Document Window Got Focus Event
    /// </summary>
    /// <param name="sender">Sender Object</param>
    /// <param name="args">DocumentWindowGotFocusEventArgs</param>
    public delegate void DocumentWindowGotFocusEventHandler(object sender, DocumentWindowGotFocusEventArgs args);
}
