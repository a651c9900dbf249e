using System;
using System.Collections.Generic;

namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// Holds objects that would be static but must exist once per desktop (several desktops run
    /// in one process). They are released when their desktop closes.
    /// </summary>
    public static class StaticObjectsPool
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, Dictionary<string, object>> _objects = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// Returns the object of a key for the calling thread's desktop, creating it on first request.
        /// </summary>
        /// <param name="key">The key of the object, e.g. the full name of the class that owns it.</param>
        /// <param name="create">Creates the object.</param>
        public static object GetStaticObject(string key, Func<object> create)
        {
            string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
            lock (_lock)
            {
                Dictionary<string, object> objects;
                if (!_objects.TryGetValue(desktopId, out objects))
                {
                    objects = new Dictionary<string, object>();
                    _objects[desktopId] = objects;
                }
                object value;
                if (!objects.TryGetValue(key, out value))
                {
                    value = create();
                    objects[key] = value;
                }
                return value;
            }
        }

        /// <summary>
        /// Releases (and disposes where possible) the objects of a closed desktop.
        /// </summary>
        /// <param name="desktopId">The id of the desktop.</param>
        public static void ReleaseStaticObjectsForDesktop(string desktopId)
        {
            Dictionary<string, object> objects;
            lock (_lock)
            {
                if (!_objects.TryGetValue(desktopId, out objects))
                {
                    return;
                }
                _objects.Remove(desktopId);
            }
            foreach (object value in objects.Values)
            {
                IDisposable disposable = value as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
