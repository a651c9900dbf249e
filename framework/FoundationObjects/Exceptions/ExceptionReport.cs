using System;
using System.Collections.Generic;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// Handler of <see cref="ExceptionReport.ReportExceptionEvent"/>.
    /// </summary>
    /// <param name="args">The reported exception and its extra text.</param>
    public delegate void ExceptionReportEventHandler(ExceptionReportEventArgs args);

    /// <summary>
    /// Data of a reported exception.
    /// </summary>
    public class ExceptionReportEventArgs : EventArgs
    {
        private readonly Exception _exception;
        private readonly string _extraText;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="exception">The reported exception.</param>
        /// <param name="extraText">Additional text to show with it; may be empty.</param>
        public ExceptionReportEventArgs(Exception exception, string extraText)
        {
            _exception = exception;
            _extraText = extraText ?? string.Empty;
        }

        /// <summary>
        /// Gets the reported exception.
        /// </summary>
        public Exception Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// Gets the additional text shown with the exception.
        /// </summary>
        public string ExtraText
        {
            get { return _extraText; }
        }
    }

    /// <summary>
    /// Central place to report an exception to the user. The reporters (the frame window, or the
    /// exception report core service) subscribe to <see cref="ReportExceptionEvent"/>; while nobody
    /// of the reporting thread's desktop is subscribed (e.g. during start up) the exception dialog
    /// is shown directly.
    /// </summary>
    public static class ExceptionReport
    {
        private static readonly object _lock = new object();
        /// <summary>The listeners of each desktop, keyed by desktop id.</summary>
        private static readonly Dictionary<string, ExceptionReportEventHandler> _listeners = new Dictionary<string, ExceptionReportEventHandler>();

        /// <summary>
        /// Raised for each exception reported in the desktop of the subscribing thread, so that
        /// each frame window hears only the reports of its own desktop.
        /// </summary>
        public static event ExceptionReportEventHandler ReportExceptionEvent
        {
            add
            {
                lock (_lock)
                {
                    string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                    ExceptionReportEventHandler listeners;
                    _listeners.TryGetValue(desktopId, out listeners);
                    _listeners[desktopId] = listeners + value;
                }
            }
            remove
            {
                // Taken from every desktop, whichever thread unsubscribes.
                lock (_lock)
                {
                    foreach (string desktopId in new List<string>(_listeners.Keys))
                    {
                        _listeners[desktopId] -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Reports an exception.
        /// </summary>
        /// <param name="ex">The exception to report, must not be null.</param>
        public static void DoReport(Exception ex)
        {
            DoReport(ex, string.Empty);
        }

        /// <summary>
        /// Reports an exception with an additional text.
        /// </summary>
        /// <param name="ex">The exception to report, must not be null.</param>
        /// <param name="extraText">Additional text to show; may be empty.</param>
        public static void DoReport(Exception ex, string extraText)
        {
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }
            ExceptionReportEventHandler handler;
            lock (_lock)
            {
                _listeners.TryGetValue(MultiDesktopServiceInstancesManager.GetCurrentDesktopId(), out handler);
            }
            if (handler != null)
            {
                handler(new ExceptionReportEventArgs(ex, extraText));
            }
            else
            {
                BaseConfigLoader.BaseConfigLoader.DoReport(ex, string.Empty, extraText ?? string.Empty);
            }
        }
    }
}
