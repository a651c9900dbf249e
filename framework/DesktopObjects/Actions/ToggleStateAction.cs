/*
 * Adds a boolean state to an action that changes only through SetCurrentState, which raises
 * CurrentStateChanged and notifies the parent when the value really changes. Reading XML goes
 * through that method, while copying bypasses it.
 */
using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An action with an on/off state (element <c>ToggleStateAction</c>, attribute CurrentState);
    /// a click or its key stroke flips the state.
    /// </summary>
    public class ToggleStateAction : Action
    {
        #region Members

        /// <summary>
        /// Starts false; CurrentState has no setter, so apart from CopyTo, SetCurrentState is the
        /// only place the state changes.
        /// </summary>
        private bool _currentState;

        #endregion

        #region Events

        public event EventHandler CurrentStateChanged;

        #endregion

        #region Constructors

        protected internal ToggleStateAction()
        {
        }

        #endregion

        #region Properties

        public bool CurrentState
        {
            get { return _currentState; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the state; CurrentStateChanged is raised when it changes.
        /// </summary>
        public void SetCurrentState(bool state)
        {
            // Returning early on an equal value keeps listeners and the parent from hearing about
            // non-changes.
            if (_currentState == state)
                return;
            _currentState = state;
            OnCurrentStateChanged();
            NotifyParent(this);
        }

        protected virtual void OnCurrentStateChanged()
        {
            EventHandler handler = CurrentStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((ToggleStateAction)destination)._currentState = _currentState;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // The current state is the default, so an attribute that differs from it raises
            // CurrentStateChanged during reading.
            SetCurrentState(_xmlHelper.ReadBooleanAttribute("CurrentState", reader, CurrentState));
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // Written even when false, unlike the Action flags, and ahead of the base call so it
            // comes before any element content.
            _xmlHelper.WriteBooleanAttribute("CurrentState", xmlWriter, _currentState);
            base.WriteProperties(xmlWriter);
        }

        protected internal override string GetXmlElement()
        {
            return "ToggleStateAction";
        }

        #endregion
    }
}
