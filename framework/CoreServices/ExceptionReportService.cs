namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// The exception report core service. It is loaded only when config/DDP.CoreServices.xml names
    /// it; while it is not loaded the frame window shows the reports itself.
    /// </summary>
    public class ExceptionReportService
    {
        /// <summary>
        /// The GUID of the core service.
        /// </summary>
        public static readonly string GUID = "{3E1B7C52-9A4D-4F86-B0C2-6D58E91A47F3}";
    }
}
