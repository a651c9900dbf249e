using System;
using System.Globalization;
using System.Threading;

namespace Callalor.DDP.FoundationObjects.Localization
{
    /// <summary>
    /// Handler of <see cref="GlobalResourceManager.UICultureChanged"/>.
    /// </summary>
    public delegate void UICultureChangedHandler(object sender, UICultureChangedEventArgs args);

    /// <summary>
    /// Data of a change of the user interface culture.
    /// </summary>
    public class UICultureChangedEventArgs : EventArgs
    {
        private readonly CultureInfo _culture;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="culture">The new user interface culture.</param>
        public UICultureChangedEventArgs(CultureInfo culture)
        {
            _culture = culture;
        }

        /// <summary>
        /// Gets the new user interface culture.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture; }
        }
    }

    /// <summary>
    /// The user interface culture of a desktop. Changing it (e.g. from the options dialog) sets
    /// the culture of the desktop's UI thread and tells every listener, which then reloads its
    /// texts.
    /// </summary>
    public class GlobalResourceManager
    {
        private GlobalResourceManager()
        {
        }

        /// <summary>
        /// Raised on the desktop's UI thread after the user interface culture has changed.
        /// </summary>
        public event UICultureChangedHandler UICultureChanged;

        /// <summary>
        /// Returns the instance of the calling thread's desktop.
        /// </summary>
        public static GlobalResourceManager GetInstance()
        {
            return MultiDesktopServiceInstancesManager.GetManager(() => new GlobalResourceManager());
        }

        /// <summary>
        /// Gets or sets the user interface culture. Setting a different culture (on the desktop's
        /// UI thread) raises <see cref="UICultureChanged"/>.
        /// </summary>
        public CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null || value.Equals(Thread.CurrentThread.CurrentUICulture))
                {
                    return;
                }
                Thread.CurrentThread.CurrentUICulture = value;
                UICultureChangedHandler handler = UICultureChanged;
                if (handler != null)
                {
                    handler(this, new UICultureChangedEventArgs(value));
                }
            }
        }
    }
}
