namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the ToolWindowGotFocus event of the window manager: the window that got the focus.
    /// </summary>
    public class ToolWindowGotFocusEventArgs : EventArgs
    {
        private readonly ENGToolWindow _window;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window">The window that got the focus.</param>
        public ToolWindowGotFocusEventArgs(ENGToolWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// The window that got the focus.
        /// </summary>
        public ENGToolWindow Window
        {
            get { return _window; }
        }
    }
}
