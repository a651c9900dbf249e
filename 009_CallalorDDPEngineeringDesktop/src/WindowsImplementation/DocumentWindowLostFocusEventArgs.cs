namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the DocumentWindowLostFocus event of the window manager: the window that lost the focus.
    /// </summary>
    public class DocumentWindowLostFocusEventArgs : EventArgs
    {
        private readonly ENGDocumentWindow _window;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window">The window that lost the focus.</param>
        public DocumentWindowLostFocusEventArgs(ENGDocumentWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// The window that lost the focus.
        /// </summary>
        public ENGDocumentWindow Window
        {
            get { return _window; }
        }
    }
}
