namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    using System;

    /// <summary>
    /// Event arguments for the ToolWindowLostFocus event of the window manager: the window that lost the focus.
    /// </summary>
    public class ToolWindowLostFocusEventArgs : EventArgs
    {
        private readonly ENGToolWindow _window;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="window">The window that lost the focus.</param>
        public ToolWindowLostFocusEventArgs(ENGToolWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// The window that lost the focus.
        /// </summary>
        public ENGToolWindow Window
        {
            get { return _window; }
        }
    }
}
