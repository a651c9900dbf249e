namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Runs a job on a worker thread while the progress control is shown.
    /// </summary>
    public delegate void ProgressBarJobEventHandler(object sender, ProgressBarThreadData e);

    /// <summary>
    /// The job thread of a progress control.
    /// </summary>
    public interface IProgressBarThread
    {
        /// <summary>
        /// The job; it is started on a worker thread once the progress control is shown, and reads
        /// Worker.CancellationPending to stop.
        /// </summary>
        event ProgressBarJobEventHandler ProgressBarJob;
    }
}
