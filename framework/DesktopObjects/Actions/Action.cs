/*
 * Holds the display state of one action: four fixed sub-objects made once in the constructor, and
 * three flags whose setters notify the parent object. Enabled and Visible also raise their own
 * events, but only when the value really changes. The flags pass through the three serialization
 * hooks in different ways: CopyTo assigns the fields directly, Deserialize goes through the
 * setters, and WriteProperties writes a flag only when it differs from its field default.
 */
using System;
using System.Xml;

using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// Base of everything shown as a menu entry or toolbar button: its Text, ToolTipText, Icon
    /// and Key (fixed children) and the flags Enabled, Visible and BeginGroup (a separator before
    /// it). The UI layer creates a live subclass through the factory and listens to the *Changed
    /// events.
    /// </summary>
    public class Action : DesktopObject
    {
        #region Members

        /// <summary>
        /// Made once by CreateFields and never reassigned; the getters hand out these same objects,
        /// so callers change text, icon or key through them rather than replacing them.
        /// </summary>
        private ResourceString _text;
        private ResourceString _toolTipText;
        private ResourceIcon _icon;
        private KeyStroke _key;

        /// <summary>
        /// Defaults are true, true and false, and WriteProperties leaves out a flag that still has
        /// its default, so reading an element without the attribute keeps that default.
        /// </summary>
        private bool _enabled = true;
        private bool _visible = true;
        private bool _beginGroup;

        #endregion

        #region Events

        public event EventHandler EnabledChanged;

        public event EventHandler VisibleChanged;

        #endregion

        #region Constructors

        protected internal Action()
        {
            CreateFields();
        }

        private void CreateFields()
        {
            _text = new ResourceString(this, "Text");
            _toolTipText = new ResourceString(this, "ToolTipText");
            _icon = new ResourceIcon(this, "Icon");
            _key = new KeyStroke(this, "Key");
        }

        #endregion

        #region Properties

        public ResourceString Text
        {
            get { return _text; }
        }

        public ResourceString ToolTipText
        {
            get { return _toolTipText; }
        }

        public ResourceIcon Icon
        {
            get { return _icon; }
        }

        public KeyStroke Key
        {
            get { return _key; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Returning on an unchanged value keeps EnabledChanged and the parent notification
                // from firing on repeated sets, such as when Deserialize assigns the value already
                // held.
                if (_enabled == value)
                    return;
                _enabled = value;
                OnEnabledChanged();
                NotifyParent(this);
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                OnVisibleChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// A separator is shown before this entry.
        /// </summary>
        public bool BeginGroup
        {
            get { return _beginGroup; }
            set
            {
                // There is no equality check here, so the parent is notified on every set, even an
                // unchanged one.
                _beginGroup = value;
                NotifyParent(this);
            }
        }

        #endregion

        #region OnEvents

        protected virtual void OnEnabledChanged()
        {
            // The handler is copied first so an unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            EventHandler handler = EnabledChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnVisibleChanged()
        {
            EventHandler handler = VisibleChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            Action action = (Action)destination;
            // Fields are set directly, bypassing the setters, so copying raises no events and
            // notifies no parent on the destination.
            action._enabled = _enabled;
            action._visible = _visible;
            action._beginGroup = _beginGroup;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // The current value is the default, so a missing attribute leaves the flag as it is; a
            // changed flag goes through the setter and raises its event.
            Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, Enabled);
            Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, Visible);
            BeginGroup = _xmlHelper.ReadBooleanAttribute("BeginGroup", reader, BeginGroup);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            if (!_enabled)
                _xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, _enabled);
            if (!_visible)
                _xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, _visible);
            if (_beginGroup)
                _xmlHelper.WriteBooleanAttribute("BeginGroup", xmlWriter, _beginGroup);
            // The flag attributes are written ahead of this call, since an XmlWriter takes no
            // attribute on an element once content has been written into it.
            WriteChildListProperties(xmlWriter);
        }

        #endregion
    }
}
