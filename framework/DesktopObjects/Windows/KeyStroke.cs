/*
 * Holds one shortcut key and a flag that decides whether the key is swallowed, and moves both to
 * and from XML. The Key setter ignores an unchanged value; otherwise it raises KeyChanged first
 * and then notifies the parent. Deserialize goes through the setters, so reading a different key
 * raises the event. WriteProperties always writes Key but writes FilterKeyStroke only when it is
 * false. The whole element is skipped while the key is None.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// The shortcut of an action or window (element <c>KeyStroke</c>, attributes Key, e.g.
    /// "Ctrl+O", and FilterKeyStroke: the key is swallowed once it ran the action).
    /// </summary>
    public class KeyStroke : DesktopObject
    {
        #region Members

        private Keys _key = Keys.None;

        private bool _filterKeyStroke = true;

        #endregion

        #region Events

        public event EventHandler KeyChanged;

        #endregion

        #region Constructors

        protected internal KeyStroke()
        {
        }

        protected internal KeyStroke(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        public Keys Key
        {
            get { return _key; }
            set
            {
                // Assigning the same key raises nothing; for example, setting Ctrl+O twice fires
                // KeyChanged only once.
                if (_key == value)
                    return;
                _key = value;
                OnKeyChanged();
                NotifyParent(this);
            }
        }

        public bool FilterKeyStroke
        {
            get { return _filterKeyStroke; }
            // Unlike Key, this setter neither raises an event nor notifies the parent.
            set { _filterKeyStroke = value; }
        }

        #endregion

        #region OnEvents

        protected virtual void OnKeyChanged()
        {
            // The local copy keeps a handler that is removed between the null check and the call
            // from causing a NullReferenceException.
            EventHandler handler = KeyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            KeyStroke keyStroke = (KeyStroke)destination;
            // Direct field writes, so the destination raises no KeyChanged and does not notify its
            // parent.
            keyStroke._key = _key;
            keyStroke._filterKeyStroke = _filterKeyStroke;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // The current value is the fallback, so a missing attribute keeps the key and raises
            // no event.
            Key = _xmlHelper.ReadKeyCode("Key", reader, Key);
            FilterKeyStroke = _xmlHelper.ReadBooleanAttribute("FilterKeyStroke", reader, FilterKeyStroke);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteKeyCode("Key", xmlWriter, _key);
            // Only false is written; when the attribute is absent, reading falls back to the
            // current value, which is true on a new object.
            if (!_filterKeyStroke)
                _xmlHelper.WriteBooleanAttribute("FilterKeyStroke", xmlWriter, _filterKeyStroke);
        }

        /// <summary>
        /// A key stroke without key is not written.
        /// </summary>
        protected internal override bool HasPropertiesToWrite()
        {
            // With Keys.None there is nothing to write, so the element is left out entirely.
            return _key != Keys.None;
        }

        protected internal override string GetXmlElement()
        {
            return "KeyStroke";
        }

        #endregion
    }
}
