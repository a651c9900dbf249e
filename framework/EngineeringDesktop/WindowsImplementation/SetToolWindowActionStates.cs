namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    /// <summary>
    /// Delegate for Set Tool Window Action States
    /// </summary>
    internal delegate void SetToolWindowActionStates();

}
