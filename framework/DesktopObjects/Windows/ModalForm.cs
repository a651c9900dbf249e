/*
 * Stores how a modal dialog looks: the frame flags and which standard buttons it shows and where.
 * The defaults are control box on, resizable on, minimise, maximise, help and taskbar off, and
 * OkCancel buttons at the bottom. Each setter notifies the parent, with no equality check. CopyTo
 * copies the fields directly before the Window base copies its own. Deserialize reads every
 * attribute with the current value as fallback and parses the two enum attributes only when
 * present. WriteProperties writes all eight attributes, defaults included, before the base's.
 */
using System;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// A modal dialog described by the configuration (element <c>ModalForm</c>): title, icon,
    /// hosted control and size from Window, the frame flags and the set and place of its
    /// standard buttons. The modal form manager's live subclass shows it.
    /// </summary>
    public class ModalForm : Window
    {
        #region Member Fields

        private bool _controlBox = true;
        /// <summary>
        /// These flags have no initializer, so they start false.
        /// </summary>
        private bool _minimiseBox;
        private bool _maximiseBox;
        private bool _helpButton;
        private bool _showInTaskBar;
        private bool _resizable = true;
        private ModalDialogButtons _modalDialogButtons = ModalDialogButtons.OkCancel;
        private ModalDialogLayoutStyle _modalDialogLayoutStyle = ModalDialogLayoutStyle.DialogbuttonsAtBottom;

        #endregion

        #region Constructors

        protected internal ModalForm()
        {
        }

        #endregion

        #region Properties

        public bool ControlBox
        {
            get { return _controlBox; }
            // No equality check, so each assignment notifies the parent, even with an unchanged
            // value.
            set { _controlBox = value; NotifyParent(this); }
        }

        public bool MinimiseBox
        {
            get { return _minimiseBox; }
            set { _minimiseBox = value; NotifyParent(this); }
        }

        public bool MaximiseBox
        {
            get { return _maximiseBox; }
            set { _maximiseBox = value; NotifyParent(this); }
        }

        public bool HelpButton
        {
            get { return _helpButton; }
            set { _helpButton = value; NotifyParent(this); }
        }

        public bool ShowInTaskBar
        {
            get { return _showInTaskBar; }
            set { _showInTaskBar = value; NotifyParent(this); }
        }

        public bool Resizable
        {
            get { return _resizable; }
            set { _resizable = value; NotifyParent(this); }
        }

        public ModalDialogButtons ModalDialogButtons
        {
            get { return _modalDialogButtons; }
            set { _modalDialogButtons = value; NotifyParent(this); }
        }

        public ModalDialogLayoutStyle ModalDialogLayoutStyle
        {
            get { return _modalDialogLayoutStyle; }
            set { _modalDialogLayoutStyle = value; NotifyParent(this); }
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            // Throws InvalidCastException unless the destination is a ModalForm; direct field
            // writes skip NotifyParent on the copy.
            ModalForm form = (ModalForm)destination;
            form._controlBox = _controlBox;
            form._minimiseBox = _minimiseBox;
            form._maximiseBox = _maximiseBox;
            form._helpButton = _helpButton;
            form._showInTaskBar = _showInTaskBar;
            form._resizable = _resizable;
            form._modalDialogButtons = _modalDialogButtons;
            form._modalDialogLayoutStyle = _modalDialogLayoutStyle;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // The current value is the fallback, so an absent attribute leaves the flag as it was.
            ControlBox = _xmlHelper.ReadBooleanAttribute("ControlBox", reader, ControlBox);
            MinimiseBox = _xmlHelper.ReadBooleanAttribute("MinimiseBox", reader, MinimiseBox);
            MaximiseBox = _xmlHelper.ReadBooleanAttribute("MaximiseBox", reader, MaximiseBox);
            HelpButton = _xmlHelper.ReadBooleanAttribute("HelpButton", reader, HelpButton);
            ShowInTaskBar = _xmlHelper.ReadBooleanAttribute("ShowInTaskBar", reader, ShowInTaskBar);
            Resizable = _xmlHelper.ReadBooleanAttribute("Resizable", reader, Resizable);
            string buttons = _xmlHelper.ReadStringAttribute("ModalDialogButtons", reader, null);
            // Parsed only when present and non-empty; the parse ignores case, so "yesno" gives
            // YesNo, and an unknown name throws ArgumentException after the six flags above are
            // already set.
            if (!string.IsNullOrEmpty(buttons))
                ModalDialogButtons = (ModalDialogButtons)Enum.Parse(typeof(ModalDialogButtons), buttons, true);
            string layout = _xmlHelper.ReadStringAttribute("ModalDialogLayoutStyle", reader, null);
            // Same handling: "dialogbuttonsatright" gives DialogbuttonsAtRight, and an unknown
            // name throws after everything before it has been set.
            if (!string.IsNullOrEmpty(layout))
                ModalDialogLayoutStyle = (ModalDialogLayoutStyle)Enum.Parse(typeof(ModalDialogLayoutStyle), layout, true);
            // The base reads its attributes only after this class has applied its own.
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // Every flag is written even when it equals its default, so the element always carries
            // all eight attributes.
            _xmlHelper.WriteBooleanAttribute("ControlBox", xmlWriter, _controlBox);
            _xmlHelper.WriteBooleanAttribute("MinimiseBox", xmlWriter, _minimiseBox);
            _xmlHelper.WriteBooleanAttribute("MaximiseBox", xmlWriter, _maximiseBox);
            _xmlHelper.WriteBooleanAttribute("HelpButton", xmlWriter, _helpButton);
            _xmlHelper.WriteBooleanAttribute("ShowInTaskBar", xmlWriter, _showInTaskBar);
            _xmlHelper.WriteBooleanAttribute("Resizable", xmlWriter, _resizable);
            // ToString yields the member name, for example "OkCancel", which Deserialize parses
            // back.
            _xmlHelper.WriteAttribute("ModalDialogButtons", xmlWriter, _modalDialogButtons.ToString());
            _xmlHelper.WriteAttribute("ModalDialogLayoutStyle", xmlWriter, _modalDialogLayoutStyle.ToString());
            // Unlike StatusbarPanel and KeyStroke, this class writes its own attributes before the
            // base's.
            base.WriteProperties(xmlWriter);
        }

        protected internal override string GetXmlElement()
        {
            return "ModalForm";
        }

        #endregion
    }
}
