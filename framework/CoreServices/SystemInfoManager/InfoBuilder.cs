/*
 * Base class for system-info sections: a subclass gathers data first, then formats it. It keeps a
 * progress counter shared with subclasses. OnReportQuantity sets the total and resets the counter,
 * and each OnProgressStatus call advances it and raises ProgressStatus. A true result tells the
 * subclass to stop.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.CoreServices.SystemInfoService;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
    public abstract class InfoBuilder
    {
        protected InfoBuilder()
        {
        }

        public abstract bool GatherInformation();
        public abstract string GetFormattedInfo();


        public event ProgressStatusEventHandler ProgressStatus;

        internal void CancelProgress()
        {
            this._cancelProgress = true;
        } // eof CancelProgress()


        /// <summary>
        /// The first call after a reset counts as step 1; a cancel from CancelProgress wins without
        /// raising the event, and otherwise the handler's Cancel flag is returned.
        /// </summary>
        protected bool OnProgressStatus()
        {
            if (this._currentIndex == -1)
            {
                this._currentIndex = 1;
            }
            else
            {
                this._currentIndex++;
            }

            if (this._cancelProgress == true)
            {
                return true;
            }

            if (this.ProgressStatus != null)
            {
                ProgressEventArgs progressArgs = new ProgressEventArgs(this.GetProgress(), SystemInfoSection.None);
                this.ProgressStatus(this, progressArgs);
                return progressArgs.Cancel;
            }
            return false;
        } // eof OnProgressStatus()


        /// <summary>
        /// Example: total 4 after three OnProgressStatus calls gives 0.75; before any call or with
        /// no positive total it gives 0.
        /// </summary>
        public float GetProgress()
        {
            if (this._totalCount <= 0 || this._currentIndex <= 0)
            {
                return 0;
            }

            return ((float)this._currentIndex / this._totalCount);
        } // eof GetProgress()


        protected void OnReportQuantity(int count)
        {
            this._currentIndex = -1;
            this._totalCount = count;
        }

        /// <summary>
        /// Never cleared once set, so every later OnProgressStatus call returns true.
        /// </summary>
        private bool _cancelProgress;
        private int _totalCount = -1;
        private int _currentIndex = -1;
    } // eof abstract class InfoBuilder
}
