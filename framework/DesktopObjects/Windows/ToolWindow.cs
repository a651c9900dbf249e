/*
 * Stores the visibility, docking flag and dock side of a tool window and moves them to and from
 * XML. Only the Visible setter reaches the live window: once the object is created, it calls
 * InternalSetVisible, which does nothing here. It then raises VisibleChanged and notifies the
 * parent. Docked and DockStyle only store the value and notify. CopyTo copies the fields without
 * running any setter. Deserialize goes through the setters, so it can show or hide a created
 * window.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// A dockable tool window (element <c>ToolWindow</c>, attributes Visible, Docked, DockStyle).
    /// The window manager's live subclass shows it; until it is created the values are only
    /// stored.
    /// </summary>
    public class ToolWindow : Window
    {
        #region Member Fields

        /// <summary>
        /// Defaults: visible, docked, docked to the left side.
        /// </summary>
        private bool _visible = true;
        private bool _docked = true;
        private DockStyle _dockStyle = DockStyle.Left;

        #endregion

        #region Events

        public event EventHandler VisibleChanged;

        #endregion

        #region Constructors

        protected internal ToolWindow()
        {
        }

        #endregion

        #region Properties

        public bool Visible
        {
            get { return _visible; }
            set
            {
                // An unchanged value returns early, so nothing is called and no event is raised.
                if (_visible == value)
                    return;
                _visible = value;
                // Before creation only the field changes.
                if (IsCreated)
                    InternalSetVisible(value);
                // Raised whether or not the window is created.
                OnVisibleChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        /// Docked at a side of the frame (false: floating).
        /// </summary>
        public bool Docked
        {
            get { return _docked; }
            set
            {
                // No equality check, so every assignment notifies the parent.
                _docked = value;
                NotifyParent(this);
            }
        }

        /// <summary>
        /// The side of the frame the window docks to.
        /// </summary>
        public DockStyle DockStyle
        {
            get { return _dockStyle; }
            set
            {
                _dockStyle = value;
                NotifyParent(this);
            }
        }

        #endregion

        #region Virtuals

        /// <summary>
        /// Shows or hides the live window; nothing in the base class.
        /// </summary>
        protected virtual void InternalSetVisible(bool visible)
        {
        }

        /// <summary>
        /// The local copy keeps a handler that is removed between the check and the call from
        /// causing a NullReferenceException.
        /// </summary>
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
            ToolWindow window = (ToolWindow)destination;
            // Assigning the field bypasses the Visible setter, so the destination's live window is
            // neither shown nor hidden and VisibleChanged is not raised.
            window._visible = _visible;
            window._docked = _docked;
            window._dockStyle = _dockStyle;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // Runs through the setter, so on a created window Visible="false" hides it and raises
            // VisibleChanged.
            Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, Visible);
            Docked = _xmlHelper.ReadBooleanAttribute("Docked", reader, Docked);
            string dockStyle = _xmlHelper.ReadStringAttribute("DockStyle", reader, null);
            // Parsed into System.Windows.Forms.DockStyle ignoring case, so "right" gives Right; an
            // unknown name throws ArgumentException.
            if (!string.IsNullOrEmpty(dockStyle))
                DockStyle = (DockStyle)Enum.Parse(typeof(DockStyle), dockStyle, true);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            _xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, _visible);
            _xmlHelper.WriteBooleanAttribute("Docked", xmlWriter, _docked);
            // ToString gives the member name, for example "Left", which Deserialize parses back.
            _xmlHelper.WriteAttribute("DockStyle", xmlWriter, _dockStyle.ToString());
            base.WriteProperties(xmlWriter);
        }

        protected internal override string GetXmlElement()
        {
            return "ToolWindow";
        }

        #endregion
    }
}
