namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Creates and destroys named progress controls (service ProgressBarService.guid).
    /// </summary>
    public interface IProgressBarManager
    {
        /// <summary>
        /// Creates a progress control with the given properties under a name.
        /// </summary>
        IProgressBar CreateProgressControl(ProgressBarControlProperties properties, string name);

        /// <summary>
        /// Destroys the progress control of that name; an unknown name is ignored.
        /// </summary>
        void DestroyProgressControl(string name);
    }
}
