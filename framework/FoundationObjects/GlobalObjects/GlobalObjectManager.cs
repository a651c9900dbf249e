using System.Collections.Generic;

namespace Callalor.DDP.FoundationObjects.GlobalObjects
{
    /// <summary>
    /// Registry of the objects that have a GUID (the created desktop objects), one per desktop, so
    /// that every GUID names one object. <see cref="GetInstance"/> returns the registry of the
    /// calling thread's desktop.
    /// </summary>
    public class GlobalObjectManager
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        private GlobalObjectManager()
        {
        }

        /// <summary>
        /// Returns the registry of the calling thread's desktop.
        /// </summary>
        public static GlobalObjectManager GetInstance()
        {
            return MultiDesktopServiceInstancesManager.GetManager(() => new GlobalObjectManager());
        }

        /// <summary>
        /// Returns the object registered under a GUID.
        /// </summary>
        /// <param name="guid">The GUID; null or empty finds nothing.</param>
        /// <returns>The object, or null.</returns>
        public object Get(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            lock (_lock)
            {
                object value;
                _objects.TryGetValue(guid, out value);
                return value;
            }
        }

        /// <summary>
        /// Registers an object under a GUID, replacing an object registered before.
        /// </summary>
        public void Add(string guid, object value)
        {
            lock (_lock)
            {
                _objects[guid] = value;
            }
        }

        /// <summary>
        /// Removes the object registered under a GUID; an unknown GUID does nothing.
        /// </summary>
        public void Remove(string guid)
        {
            if (guid == null)
            {
                return;
            }
            lock (_lock)
            {
                _objects.Remove(guid);
            }
        }
    }
}
