using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Core service of the progress bars: loading it registers the progress bar manager under
    /// ProgressBarService.guid.
    /// </summary>
    public class ProgressBarCoreService
    {
        /// <summary>
        /// The GUID of the core service (config/DDP.CoreServices.xml).
        /// </summary>
        public static readonly string GUID = "{8F2C6D31-0B7A-4C59-B3E8-5A91D27C4F60}";

        private readonly ProgressBarManager _manager = new ProgressBarManager();

        /// <summary>
        /// Initializes a new instance of the ProgressBarCoreService class and registers its
        /// manager.
        /// </summary>
        public ProgressBarCoreService()
        {
            ServiceManager.GetInstance().RegisterService(ProgressBarService.guid, _manager);
        }
    }
}
