namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Service key of the progress bar manager (IProgressBarManager) in the ServiceManager.
    /// </summary>
    public class ProgressBarService
    {
        /// <summary>
        /// The GUID under which the progress bar manager is registered.
        /// </summary>
        public static readonly string guid = "{C3E1A7B2-6D04-4E8F-9A15-72B0D4F3E8A6}";
    }
}
