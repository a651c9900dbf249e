using System;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// Asks a listener whether a document window may close; set CancelClose to keep it open.
    /// </summary>
    public class QueryCloseDocumentWindowEventArgs : EventArgs
    {
        #region Member Fields

        private bool _cancelClose;

        #endregion

        #region Constructors

        public QueryCloseDocumentWindowEventArgs(bool shutdown)
        {
        }

        #endregion

        #region Properties

        public bool CancelClose
        {
            get { return _cancelClose; }
            set { _cancelClose = value; }
        }

        #endregion
    }
}
