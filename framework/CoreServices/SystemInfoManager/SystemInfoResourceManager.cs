using System.Resources;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
    /// <summary>
    /// Localized strings of the system info service.
    /// </summary>
    public static class SystemInfoResourceManager
    {
        private static readonly ResourceManager _resources = new ResourceManager(typeof(SystemInfoResourceManager));

        /// <summary>
        /// Returns the localized string for a key.
        /// </summary>
        public static string LoadString(string key)
        {
            return _resources.GetString(key);
        }
    }
}
