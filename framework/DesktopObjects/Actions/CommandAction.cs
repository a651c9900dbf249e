using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An action that runs a command when clicked (element <c>CommandAction</c>). The UI layer's
    /// live subclass raises Click.
    /// </summary>
    public class CommandAction : Action
    {
        #region Events

        public event EventHandler Click;

        #endregion

        #region Constructors

        protected internal CommandAction()
        {
        }

        #endregion

        #region OnEvents

        /// <summary>
        /// Raises Click when the action is enabled.
        /// </summary>
        protected virtual void OnClick()
        {
            EventHandler handler = Click;
            if (handler != null && Enabled)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region XMLSerializer

        protected internal override string GetXmlElement()
        {
            return "CommandAction";
        }

        #endregion
    }
}
