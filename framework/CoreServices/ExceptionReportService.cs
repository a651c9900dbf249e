using System.Windows.Forms;

using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Core service that shows every reported exception (<see cref="ExceptionReport"/>) in the
    /// exception dialog, for processes that want the reports handled outside a desktop frame.
    /// It is loaded only when config/DDP.CoreServices.xml names it; while it is not loaded the
    /// frame window shows the reports itself.
    /// </summary>
    public class ExceptionReportService
    {
        /// <summary>
        /// The GUID of the core service.
        /// </summary>
        public static readonly string GUID = "{3E1B7C52-9A4D-4F86-B0C2-6D58E91A47F3}";

        /// <summary>
        /// Initializes a new instance and subscribes to the exception reports.
        /// </summary>
        public ExceptionReportService()
        {
            ExceptionReport.ReportExceptionEvent += new ExceptionReportEventHandler(ShowException);
        }

        /// <summary>
        /// Shows a reported exception modally, on the thread of the active form if there is one.
        /// </summary>
        private void ShowException(ExceptionReportEventArgs args)
        {
            Form owner = Form.ActiveForm;
            if (owner != null && owner.InvokeRequired)
            {
                owner.Invoke(new ExceptionReportEventHandler(ShowException), args);
                return;
            }
            using (BaseConfigLoader.ExceptionDialog dialog = new BaseConfigLoader.ExceptionDialog())
            {
                dialog.SetException(args.Exception);
                dialog.SetExtraText(args.ExtraText);
                dialog.ShowDialog(owner);
            }
        }
    }
}
