using System;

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
    /// is subscribed (e.g. during start up) the exception dialog is shown directly.
    /// </summary>
    public static class ExceptionReport
    {
        /// <summary>
        /// Raised for each reported exception.
        /// </summary>
        public static event ExceptionReportEventHandler ReportExceptionEvent;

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
            ExceptionReportEventHandler handler = ReportExceptionEvent;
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
