using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Callalor.DDP.FoundationObjects.Performance
{
    /// <summary>
    /// Measures the duration of named steps (e.g. the creation of the managers at start up) and
    /// writes each to the trace listeners as "component/area/step detail: N ms". Measuring is on
    /// from the first <see cref="GetInstance"/> until <see cref="Close"/>.
    /// </summary>
    public class PerformanceManager
    {
        #region Fields
        private static PerformanceManager _instance;
        private static readonly object _lock = new object();

        private readonly Dictionary<long, KeyValuePair<string, Stopwatch>> _running = new Dictionary<long, KeyValuePair<string, Stopwatch>>();
        private long _lastId;
        #endregion

        private PerformanceManager()
        {
        }

        /// <summary>
        /// Gets whether measuring is on (an instance exists and has not been closed).
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                lock (_lock)
                {
                    return _instance != null;
                }
            }
        }

        /// <summary>
        /// Returns the instance, creating it (and so turning measuring on) when there is none.
        /// </summary>
        public static PerformanceManager GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new PerformanceManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts measuring a step.
        /// </summary>
        /// <param name="component">The component, e.g. "EngineeringDesktop".</param>
        /// <param name="area">The area, e.g. "CreateManagers".</param>
        /// <param name="step">The step, e.g. "DockingManager".</param>
        /// <param name="detail">Additional text; may be empty.</param>
        /// <returns>The id to hand to <see cref="Stop"/>.</returns>
        public long Start(string component, string area, string step, string detail)
        {
            string name = component + "/" + area + "/" + step + (string.IsNullOrEmpty(detail) ? string.Empty : " " + detail);
            lock (_running)
            {
                _lastId++;
                _running[_lastId] = new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew());
                return _lastId;
            }
        }

        /// <summary>
        /// Stops measuring a step and writes its duration; an unknown id does nothing.
        /// </summary>
        /// <param name="id">The id returned by <see cref="Start"/>.</param>
        public void Stop(long id)
        {
            KeyValuePair<string, Stopwatch> entry;
            lock (_running)
            {
                if (!_running.TryGetValue(id, out entry))
                {
                    return;
                }
                _running.Remove(id);
            }
            entry.Value.Stop();
            Trace.WriteLine(entry.Key + ": " + entry.Value.ElapsedMilliseconds + " ms", "Performance");
        }

        /// <summary>
        /// Ends measuring: steps still running are dropped and <see cref="IsInitialized"/> becomes
        /// false. Closing twice does nothing.
        /// </summary>
        public void Close()
        {
            lock (_running)
            {
                _running.Clear();
            }
            lock (_lock)
            {
                if (_instance == this)
                {
                    _instance = null;
                }
            }
        }
    }
}
