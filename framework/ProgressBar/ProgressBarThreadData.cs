using System.ComponentModel;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Data handed to a progress bar job.
    /// </summary>
    public class ProgressBarThreadData
    {
        private readonly BackgroundWorker _worker;

        /// <summary>
        /// Initializes a new instance of the ProgressBarThreadData class.
        /// </summary>
        public ProgressBarThreadData(BackgroundWorker worker)
        {
            _worker = worker;
        }

        /// <summary>
        /// Gets the worker running the job; CancellationPending tells the job to stop.
        /// </summary>
        public BackgroundWorker Worker
        {
            get { return _worker; }
        }
    }
}
