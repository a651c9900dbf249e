namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the DocumentWindowGotFocus event of the window manager: the window that got the focus.
    /// </summary>
    public class DocumentWindowGotFocusEventArgs : EventArgs
    {
        private readonly ENGDocumentWindow _window;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window">The window that got the focus.</param>
        public DocumentWindowGotFocusEventArgs(ENGDocumentWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// The window that got the focus.
        /// </summary>
        public ENGDocumentWindow Window
        {
            get { return _window; }
        }
    }
}
