using System.Collections.Generic;

using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.FoundationObjects.Services
{
    /// <summary>
    /// Registry of the desktop services, one per desktop: a service registers itself under the GUID
    /// of its service info class and is found by it. <see cref="GetInstance"/> returns the registry
    /// of the calling thread's desktop.
    /// </summary>
    public class ServiceManager
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        private ServiceManager()
        {
        }

        /// <summary>
        /// Returns the service registry of the calling thread's desktop.
        /// </summary>
        public static ServiceManager GetInstance()
        {
            return MultiDesktopServiceInstancesManager.GetManager(() => new ServiceManager());
        }

        /// <summary>
        /// Registers a service; a service registered before under the same GUID is replaced.
        /// </summary>
        /// <param name="guid">The GUID of the service.</param>
        /// <param name="service">The service object.</param>
        public void RegisterService(string guid, object service)
        {
            lock (_lock)
            {
                _services[GuidHelper.NormalizeGUID(guid)] = service;
            }
        }

        /// <summary>
        /// Returns the service registered under a GUID.
        /// </summary>
        /// <param name="guid">The GUID of the service.</param>
        /// <returns>The service, or null when none is registered.</returns>
        public object QueryService(string guid)
        {
            if (guid == null)
            {
                return null;
            }
            lock (_lock)
            {
                object service;
                _services.TryGetValue(GuidHelper.NormalizeGUID(guid), out service);
                return service;
            }
        }
    }
}
