using System;

namespace Callalor.DDP.CoreServices.SystemInfoService
{
    /// <summary>
    /// Handles the progress of a system info step.
    /// </summary>
    public delegate void ProgressStatusEventHandler(object sender, ProgressEventArgs e);

    /// <summary>
    /// Progress of a system info step; a handler sets Cancel to stop the report.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        private readonly float _progress;
        private readonly SystemInfoSection _section;
        private bool _cancel;

        /// <summary>
        /// Initializes a new instance of the ProgressEventArgs class.
        /// </summary>
        /// <param name="progress">Progress of the current phase, 0 to 1.</param>
        /// <param name="section">The report section being built.</param>
        public ProgressEventArgs(float progress, SystemInfoSection section)
        {
            _progress = progress;
            _section = section;
        }

        /// <summary>
        /// Gets the progress of the current phase, 0 to 1.
        /// </summary>
        public float Progress
        {
            get { return _progress; }
        }

        /// <summary>
        /// Gets the report section being built.
        /// </summary>
        public SystemInfoSection Section
        {
            get { return _section; }
        }

        /// <summary>
        /// Gets or sets whether the report is to be cancelled.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
    }
}
