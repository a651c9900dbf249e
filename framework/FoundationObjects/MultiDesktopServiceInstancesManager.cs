using System;
using System.Collections.Generic;
using System.Threading;

namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// Knows which desktop each thread works for and keeps the per desktop instances of the
    /// managers (e.g. the <see cref="Services.ServiceManager"/>). A desktop's UI thread registers
    /// itself with <see cref="RegisterThreadId"/>; a worker thread started for a desktop gets an id
    /// from <see cref="GenerateIdForChildThread"/> on the starting thread and attaches it with
    /// <see cref="AttachChildThreadId"/> while it works. Threads that are not registered belong to
    /// the default desktop.
    /// </summary>
    public static class MultiDesktopServiceInstancesManager
    {
        #region Delegates and notifications
        /// <summary>
        /// Called with the id of a desktop that has been started.
        /// </summary>
        public delegate void DesktopStartMethod(string desktopId);

        /// <summary>
        /// Called with the id of a desktop that has been closed.
        /// </summary>
        public delegate void DesktopReleaseMethod(string desktopId);

        /// <summary>
        /// Called by the frame window when a desktop has been started.
        /// </summary>
        public static DesktopStartMethod DesktopStarted;

        /// <summary>
        /// Called by the frame window when a desktop has been closed, before its managers are released.
        /// </summary>
        public static DesktopReleaseMethod DesktopClosed;
        #endregion

        #region Fields
        private static readonly object _lock = new object();
        /// <summary>Desktop id of each registered or attached thread, keyed by managed thread id.</summary>
        private static readonly Dictionary<int, string> _threadDesktops = new Dictionary<int, string>();
        /// <summary>Per desktop manager instances, keyed by desktop id, then by manager type.</summary>
        private static readonly Dictionary<string, Dictionary<Type, object>> _managers = new Dictionary<string, Dictionary<Type, object>>();
        private static string _lastStartedDesktop = MultiDesktopConstants.DefaultDesktopId;
        private static int _childCounter;
        #endregion

        #region Threads
        /// <summary>
        /// Registers the calling thread as the UI thread of a desktop.
        /// </summary>
        /// <param name="desktopId">The id of the desktop.</param>
        public static void RegisterThreadId(string desktopId)
        {
            lock (_lock)
            {
                _threadDesktops[Thread.CurrentThread.ManagedThreadId] = desktopId;
                int newId, lastId;
                if (int.TryParse(desktopId, out newId) && int.TryParse(_lastStartedDesktop, out lastId) && newId > lastId)
                {
                    _lastStartedDesktop = desktopId;
                }
            }
        }

        /// <summary>
        /// Removes every thread registration of a desktop.
        /// </summary>
        /// <param name="desktopId">The id of the desktop.</param>
        public static void UnRegisterThreadId(string desktopId)
        {
            lock (_lock)
            {
                List<int> threads = new List<int>();
                foreach (KeyValuePair<int, string> entry in _threadDesktops)
                {
                    if (entry.Value == desktopId)
                    {
                        threads.Add(entry.Key);
                    }
                }
                foreach (int thread in threads)
                {
                    _threadDesktops.Remove(thread);
                }
            }
        }

        /// <summary>
        /// Returns the id of the desktop the calling thread works for; the default desktop for
        /// threads that are neither registered nor attached.
        /// </summary>
        public static string GetCurrentDesktopId()
        {
            lock (_lock)
            {
                string desktopId;
                if (_threadDesktops.TryGetValue(Thread.CurrentThread.ManagedThreadId, out desktopId))
                {
                    return desktopId;
                }
                return MultiDesktopConstants.DefaultDesktopId;
            }
        }

        /// <summary>
        /// Returns the highest desktop id started so far ("0" when only the default desktop ran).
        /// </summary>
        public static string GetLastStartedDesktop()
        {
            lock (_lock)
            {
                return _lastStartedDesktop;
            }
        }

        /// <summary>
        /// Returns an id for a worker thread that is to work for the calling thread's desktop. The
        /// id is handed to the worker, which attaches it.
        /// </summary>
        public static string GenerateIdForChildThread()
        {
            int number = Interlocked.Increment(ref _childCounter);
            return GetCurrentDesktopId() + "#" + number;
        }

        /// <summary>
        /// Makes the calling (worker) thread work for the desktop of a child thread id.
        /// </summary>
        /// <param name="childThreadId">An id from <see cref="GenerateIdForChildThread"/>; null does nothing.</param>
        public static void AttachChildThreadId(string childThreadId)
        {
            if (string.IsNullOrEmpty(childThreadId))
            {
                return;
            }
            int separator = childThreadId.IndexOf('#');
            string desktopId = separator < 0 ? childThreadId : childThreadId.Substring(0, separator);
            lock (_lock)
            {
                _threadDesktops[Thread.CurrentThread.ManagedThreadId] = desktopId;
            }
        }

        /// <summary>
        /// Ends the attachment of the calling (worker) thread made by <see cref="AttachChildThreadId"/>.
        /// </summary>
        /// <param name="childThreadId">The id given to <see cref="AttachChildThreadId"/>; null does nothing.</param>
        public static void DetachChildThreadId(string childThreadId)
        {
            if (string.IsNullOrEmpty(childThreadId))
            {
                return;
            }
            lock (_lock)
            {
                _threadDesktops.Remove(Thread.CurrentThread.ManagedThreadId);
            }
        }
        #endregion

        #region Manager instances
        /// <summary>
        /// Returns the instance of a manager type for the calling thread's desktop, creating it on
        /// first request.
        /// </summary>
        /// <typeparam name="T">The manager type.</typeparam>
        /// <param name="create">Creates the instance.</param>
        internal static T GetManager<T>(Func<T> create) where T : class
        {
            string desktopId = GetCurrentDesktopId();
            lock (_lock)
            {
                Dictionary<Type, object> managers;
                if (!_managers.TryGetValue(desktopId, out managers))
                {
                    managers = new Dictionary<Type, object>();
                    _managers[desktopId] = managers;
                }
                object manager;
                if (!managers.TryGetValue(typeof(T), out manager))
                {
                    manager = create();
                    managers[typeof(T)] = manager;
                }
                return (T)manager;
            }
        }

        /// <summary>
        /// Releases the manager instances of a closed desktop.
        /// </summary>
        /// <param name="desktopId">The id of the desktop.</param>
        public static void ReleaseManagers(string desktopId)
        {
            lock (_lock)
            {
                _managers.Remove(desktopId);
            }
        }
        #endregion
    }
}
