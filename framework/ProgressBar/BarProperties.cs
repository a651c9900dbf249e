namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// How a bar advances.
    /// </summary>
    public enum BarMode
    {
        /// <summary>The bar is set or stepped by the job.</summary>
        Step,
        /// <summary>The bar runs continuously.</summary>
        Marquee
    }

    /// <summary>
    /// Range, step and mode of a bar.
    /// </summary>
    public class BarProperties
    {
        private int _minValue;
        private int _maxValue = 100;
        private int _increment = 1;
        private BarMode _mode = BarMode.Step;

        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public int Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        public BarMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
    }
}
