using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Progress control of up to three rows, each a label above a bar, and an optional cancel
    /// button. Calls from the job thread are posted to the control's thread.
    /// </summary>
    public class ProgressBarControl : UserControl, IProgressBar
    {
        #region member data

        private const int RowCount = 3;
        private const int RowMargin = 4;

        private readonly ProgressBarControlProperties _properties;

        private readonly Label[] _labels = new Label[RowCount];
        private readonly System.Windows.Forms.ProgressBar[] _bars = new System.Windows.Forms.ProgressBar[RowCount];
        private readonly ProgressBarThread[] _threads = new ProgressBarThread[RowCount];
        private readonly Button _cancelButton;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the ProgressBarControl class with the rows and button of
        /// the properties.
        /// </summary>
        public ProgressBarControl(ProgressBarControlProperties properties)
        {
            _properties = properties;
            SuspendLayout();
            for (int i = 0; i < RowCount; i++)
            {
                _labels[i] = new Label();
                _labels[i].AutoSize = false;
                _labels[i].Height = 16;
                _labels[i].Visible = properties.ShowLabel[i];
                _bars[i] = new System.Windows.Forms.ProgressBar();
                _bars[i].Height = 16;
                _bars[i].Visible = properties.ShowBar[i];
                _threads[i] = new ProgressBarThread(this);
                Controls.Add(_labels[i]);
                Controls.Add(_bars[i]);
            }
            _cancelButton = new Button();
            _cancelButton.Text = "Cancel";
            _cancelButton.Visible = properties.ShowCancelButton;
            _cancelButton.Click += CancelButton_Click;
            Controls.Add(_cancelButton);
            ResumeLayout(false);
        }

        #endregion

        #region IProgressBar

        public void SetLabelValue(int index, string text)
        {
            RunOnControlThread(delegate { _labels[index].Text = text; });
        }

        public void SetBarProperties(int index, BarProperties properties)
        {
            RunOnControlThread(delegate
            {
                System.Windows.Forms.ProgressBar bar = _bars[index];
                bar.Minimum = properties.MinValue;
                bar.Maximum = properties.MaxValue;
                bar.Step = properties.Increment;
                bar.Style = (properties.Mode == BarMode.Marquee) ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
                bar.Value = properties.MinValue;
            });
        }

        /// <summary>
        /// Sets the value of a bar, kept within its range.
        /// </summary>
        public void SetBarValue(int index, int value)
        {
            RunOnControlThread(delegate
            {
                System.Windows.Forms.ProgressBar bar = _bars[index];
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
            });
        }

        public void PerformBarStep(int index)
        {
            RunOnControlThread(delegate { _bars[index].PerformStep(); });
        }

        public Control GetControl()
        {
            return this;
        }

        public IProgressBarThread GetThread(int index)
        {
            return _threads[index];
        }

        /// <summary>
        /// Cancels the jobs of all rows.
        /// </summary>
        public void Close()
        {
            foreach (ProgressBarThread thread in _threads)
            {
                thread.Cancel();
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Stacks the visible labels and bars from the top; the cancel button goes below them on
        /// the right.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (_properties == null)
            {
                return;
            }
            int width = Math.Max(0, ClientSize.Width - 2 * RowMargin);
            int y = RowMargin;
            for (int i = 0; i < RowCount; i++)
            {
                // The properties decide, as Visible reads false until the form is shown.
                if (_properties.ShowLabel[i])
                {
                    _labels[i].SetBounds(RowMargin, y, width, _labels[i].Height);
                    y += _labels[i].Height + RowMargin;
                }
                if (_properties.ShowBar[i])
                {
                    _bars[i].SetBounds(RowMargin, y, width, _bars[i].Height);
                    y += _bars[i].Height + RowMargin;
                }
            }
            if (_cancelButton != null && _properties.ShowCancelButton)
            {
                _cancelButton.Location = new Point(Math.Max(RowMargin, ClientSize.Width - RowMargin - _cancelButton.Width), y);
            }
        }

        #endregion

        #region private methods

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs an update on the control's thread: directly there, posted from another thread.
        /// Updates for a control without handle or already disposed are dropped.
        /// </summary>
        private void RunOnControlThread(MethodInvoker update)
        {
            if (IsDisposed || Disposing)
            {
                return;
            }
            if (!InvokeRequired)
            {
                update();
                return;
            }
            try
            {
                if (IsHandleCreated && !IsDisposed)
                {
                    BeginInvoke(update);
                }
            }
            catch (InvalidOperationException)
            {
                // The handle went away while posting: the control is closing.
            }
        }

        #endregion
    }
}
