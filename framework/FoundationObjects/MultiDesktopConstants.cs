namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// Constants of the multi desktop support (several desktop frame windows in one process, each
    /// on its own UI thread).
    /// </summary>
    public static class MultiDesktopConstants
    {
        /// <summary>
        /// The id of the desktop that the main thread starts. Desktop ids are numbers as text; new
        /// desktops get the lowest free number.
        /// </summary>
        public const string DefaultDesktopId = "0";
    }
}
