using System;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// Asks a listener whether a document window may close; set CancelClose to keep it open.
    /// </summary>
    public class QueryCloseDocumentWindowEventArgs : EventArgs
    {
        #region Member Fields

        private readonly bool _shutdown;
        private bool _cancelClose;

        #endregion

        #region Constructors

        public QueryCloseDocumentWindowEventArgs(bool shutdown)
        {
            _shutdown = shutdown;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the window closes because the desktop shuts down.
        /// </summary>
        public bool Shutdown
        {
            get { return _shutdown; }
        }

        public bool CancelClose
        {
            get { return _cancelClose; }
            set { _cancelClose = value; }
        }

        #endregion
    }
}
