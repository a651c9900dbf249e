using System.Text;

using Callalor.DDP.CoreServices.SystemInfoManager;

namespace Callalor.DDP.CoreServices.SystemInfoService
{
    /// <summary>
    /// Core service that builds the system information report: the components of the about XMLs
    /// (ComponentInfoBuilder), then the files of the configuration and runtime folders
    /// (FileInfoBuilder). It reports the progress of each section and can be cancelled, from a
    /// progress handler (ProgressEventArgs.Cancel) or from another thread (Cancel).
    /// </summary>
    public class SystemInfoService
    {
        #region member data

        /// <summary>
        /// The GUID of the core service (config/DDP.CoreServices.xml).
        /// </summary>
        public static readonly string GUID = "{5B0D7A4E-2C61-4F0B-9E47-0D3A9C1F6E21}";

        private readonly object _lock = new object();
        private InfoBuilder _currentBuilder;
        private SystemInfoSection _currentSection;
        private bool _cancelled;

        #endregion

        #region events

        /// <summary>
        /// Raised for each step of a section; set Cancel to stop the report.
        /// </summary>
        public event ProgressStatusEventHandler ProgressStatus;

        #endregion

        #region public methods

        /// <summary>
        /// Builds the report; returns an empty string when it was cancelled.
        /// </summary>
        public string GetSystemInfo()
        {
            _cancelled = false;
            StringBuilder report = new StringBuilder();
            if (!RunBuilder(new ComponentInfoBuilder(), SystemInfoSection.Components, report)
                || !RunBuilder(new FileInfoBuilder(), SystemInfoSection.Files, report))
            {
                return string.Empty;
            }
            return report.ToString();
        }

        /// <summary>
        /// Cancels a running report; the running section stops at its next step.
        /// </summary>
        public void Cancel()
        {
            lock (_lock)
            {
                _cancelled = true;
                if (_currentBuilder != null)
                {
                    _currentBuilder.CancelProgress();
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gathers and formats one section; false when it was cancelled.
        /// </summary>
        private bool RunBuilder(InfoBuilder builder, SystemInfoSection section, StringBuilder report)
        {
            lock (_lock)
            {
                if (_cancelled)
                {
                    return false;
                }
                _currentBuilder = builder;
                _currentSection = section;
            }
            builder.ProgressStatus += Builder_ProgressStatus;
            try
            {
                if (!builder.GatherInformation())
                {
                    return false;
                }
                string text = builder.GetFormattedInfo();
                if (_cancelled)
                {
                    return false;
                }
                report.Append(text);
                return true;
            }
            finally
            {
                builder.ProgressStatus -= Builder_ProgressStatus;
                lock (_lock)
                {
                    _currentBuilder = null;
                }
            }
        }

        /// <summary>
        /// Passes the builder's progress on with the section, and the handler's cancel back.
        /// </summary>
        private void Builder_ProgressStatus(object sender, ProgressEventArgs e)
        {
            ProgressStatusEventHandler handler = ProgressStatus;
            if (handler != null)
            {
                ProgressEventArgs args = new ProgressEventArgs(e.Progress, _currentSection);
                handler(this, args);
                if (args.Cancel)
                {
                    _cancelled = true;
                    e.Cancel = true;
                }
            }
        }

        #endregion
    }
}
