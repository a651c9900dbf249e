using System;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ProgressBar
{
    /// <summary>
    /// Runs the ProgressBarJob of a progress control on a BackgroundWorker, started once the
    /// control's handle exists (that is, once its form is shown).
    /// </summary>
    public class ProgressBarThread : IProgressBarThread
    {
        #region member data

        private readonly Control _control;
        private ProgressBarJobEventHandler _progressBarJob;
        private BackgroundWorker _worker;
        private bool _startPending;
        private string _childThreadId;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the ProgressBarThread class for a control.
        /// </summary>
        public ProgressBarThread(Control control)
        {
            _control = control;
        }

        #endregion

        #region events

        /// <summary>
        /// Subscribing asks for the job to start once the control is shown.
        /// </summary>
        public event ProgressBarJobEventHandler ProgressBarJob
        {
            add
            {
                _progressBarJob += value;
                StartWhenShown();
            }
            remove
            {
                _progressBarJob -= value;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Asks a running job to stop (Worker.CancellationPending).
        /// </summary>
        public void Cancel()
        {
            if (_worker != null && _worker.IsBusy)
            {
                _worker.CancelAsync();
            }
        }

        #endregion

        #region private methods

        private void StartWhenShown()
        {
            if (_startPending || _worker != null)
            {
                return;
            }
            _startPending = true;
            if (_control.IsHandleCreated)
            {
                _control.BeginInvoke(new MethodInvoker(Start));
            }
            else
            {
                _control.HandleCreated += Control_HandleCreated;
            }
        }

        private void Control_HandleCreated(object sender, EventArgs e)
        {
            _control.HandleCreated -= Control_HandleCreated;
            // Posted, so the job starts once the form's message loop runs.
            _control.BeginInvoke(new MethodInvoker(Start));
        }

        private void Start()
        {
            _startPending = false;
            if (_progressBarJob == null || _worker != null || _control.IsDisposed)
            {
                return;
            }
            _worker = new BackgroundWorker();
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += Worker_DoWork;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            // The job works for the desktop of this (UI) thread.
            _childThreadId = MultiDesktopServiceInstancesManager.GenerateIdForChildThread();
            _worker.RunWorkerAsync();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ProgressBarJobEventHandler job = _progressBarJob;
            MultiDesktopServiceInstancesManager.AttachChildThreadId(_childThreadId);
            try
            {
                if (job != null)
                {
                    job(this, new ProgressBarThreadData((BackgroundWorker)sender));
                }
            }
            finally
            {
                MultiDesktopServiceInstancesManager.DetachChildThreadId(_childThreadId);
            }
        }

        /// <summary>
        /// A job that failed is reported on the UI thread, like any other unhandled exception.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                throw new DDPApplicationException("The progress bar job failed: " + e.Error.Message, e.Error);
            }
        }

        #endregion
    }
}
