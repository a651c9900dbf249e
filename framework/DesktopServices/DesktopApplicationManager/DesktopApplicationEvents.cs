using System;

namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
    public delegate void DesktopApplicationInitializingEventHandler(object sender, DesktopApplicationInitializingEventArgs args);

    public delegate void DesktopApplicationUnLoadingEventHandler(object sender, DesktopApplicationUnLoadingEventArgs args);

    /// <summary>
    /// A desktop application is being initialised.
    /// </summary>
    public class DesktopApplicationInitializingEventArgs : EventArgs
    {
        private readonly object _desktopApplication;

        public DesktopApplicationInitializingEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
        }

        /// <summary>The application object.</summary>
        public object DesktopApplication
        {
            get { return _desktopApplication; }
        }
    }

    /// <summary>
    /// A desktop application is being unloaded.
    /// </summary>
    public class DesktopApplicationUnLoadingEventArgs : EventArgs
    {
    }
}
