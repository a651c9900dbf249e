using System;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
    public delegate void ControlReadyToUseEventHandler(object sender, ControlReadyToUseEventArgs e);

    /// <summary>
    /// Tells that the control made by a hosted-control description can be used now.
    /// </summary>
    public class ControlReadyToUseEventArgs : EventArgs
    {
        private readonly Control _control;

        public ControlReadyToUseEventArgs(Control control)
        {
            _control = control;
        }

        public Control Control
        {
            get { return _control; }
        }
    }

    /// <summary>
    /// Implemented by the live descriptions that make the control: ControlReadyToUse is raised
    /// once the control made by CreateControl can be used.
    /// </summary>
    public interface IControlDescriptionImpl
    {
        event ControlReadyToUseEventHandler ControlReadyToUse;
    }

    /// <summary>
    /// Base of the descriptions of the control a window hosts. A window refers to one through
    /// its WindowHostedControl reference; the window layer calls CreateControl of the live
    /// subclass the factory made.
    /// </summary>
    public class HostedControlDescription : DesktopObject
    {
        #region Constructors

        protected internal HostedControlDescription()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes the control; the model itself makes none (the live subclasses do).
        /// </summary>
        public virtual Control CreateControl()
        {
            return null;
        }

        #endregion
    }
}
