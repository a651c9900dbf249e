namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Which bars, labels and buttons a progress control shows.
    /// </summary>
    public class ProgressBarControlProperties
    {
        private readonly bool[] _showBar = new bool[] { true, false, false };
        private readonly bool[] _showLabel = new bool[] { true, false, false };
        private bool _showCancelButton = true;

        /// <summary>
        /// Gets the visibility of the bars 0 to 2.
        /// </summary>
        public bool[] ShowBar
        {
            get { return _showBar; }
        }

        /// <summary>
        /// Gets the visibility of the labels 0 to 2.
        /// </summary>
        public bool[] ShowLabel
        {
            get { return _showLabel; }
        }

        /// <summary>
        /// Gets or sets whether the control shows its own cancel button.
        /// </summary>
        public bool ShowCancelButton
        {
            get { return _showCancelButton; }
            set { _showCancelButton = value; }
        }
    }
}
