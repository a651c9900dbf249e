using System.Windows.Forms;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// A progress control of up to three labelled bars (index 0 to 2). The setters may be called
    /// from the job thread; they reach the control on its own thread.
    /// </summary>
    public interface IProgressBar
    {
        void SetLabelValue(int index, string text);
        void SetBarProperties(int index, BarProperties properties);
        void SetBarValue(int index, int value);
        void PerformBarStep(int index);

        /// <summary>
        /// Gets the control to place on a form.
        /// </summary>
        Control GetControl();

        /// <summary>
        /// Gets the job thread of a bar; it runs its ProgressBarJob once the control is shown.
        /// </summary>
        IProgressBarThread GetThread(int index);

        /// <summary>
        /// Cancels a running job.
        /// </summary>
        void Close();
    }
}
