/*
 * The base model of a window. The constructors create the title, tooltip, icon, key and
 * hosted-control reference, each with this window as parent and a fixed name. Size, location and
 * client size are kept in fields; once IsCreated is true they are read and written through virtual
 * Internal hooks that a platform subclass overrides, and the base hooks just use the fields.
 * Public setters store the value, push it to the hook when created, raise the change event and
 * notify the parent. The protected Set properties let derived classes report changes that come
 * from the live window.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Windows
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    public class Window : DesktopObject
    {
        #region Properties

        /// <summary>
        ///   Use the MDI Layout stored in the Window object, or defer to the default.
        /// </summary>
        public bool UseStoredMDILayoutForCreate
        {
            get { return _useStoredMDILayoutForCreate; }
            set { _useStoredMDILayoutForCreate = value; }
        }

        /// <summary>
        ///   Title of the window.
        /// </summary>
        public ResourceString Title
        {
            get { return _title; }
        }

        /// <summary>
        ///   Tooltip of the window.
        /// </summary>
        public ResourceString ToolTipText
        {
            get { return _toolTipText; }
        }

        /// <summary>
        ///   Icon of the window.
        /// </summary>
        public ResourceIcon Icon
        {
            get { return _icon; }
        }

        /// <summary>
        ///   Key of the window.
        /// </summary>
        public KeyStroke Key
        {
            get { return _keyStroke; }
        }

        /// <summary>
        ///   Hostedcontrol of the window.
        /// </summary>
        public HostedControlDescriptionReference WindowHostedControl
        {
            get { return _windowHostedControl; }
        }

        /// <summary>
        ///   Size of the window.
        /// </summary>
        public Size Size
        {
            // Before creation the stored field is returned. After creation the hook is asked, and
            // its base version also returns the field.
            get
            {
                if (IsCreated)
                    return InternalGetSize();
                else
                    return size;
            }
            // Only a created window can veto a size, through InternalCanChangeSize. A vetoed set
            // returns early: the field keeps its old value, Resize is not raised and the parent is
            // not notified. For example, if an override rejects 0x0 on a created window, assigning
            // new Size(0, 0) changes nothing. Before creation every value is accepted.
            set
            {
                if (IsCreated)
                    if (false == InternalCanChangeSize(value)) // check whether window can actually change to this new size
                        return;
                // The field is updated before the hook is called, so the base InternalGetSize
                // already reflects the new value.
                size = value;
                if (IsCreated)
                    InternalSetSize(value);
                OnResize();
                NotifyParent(this);
            }
        }

        /// <summary>
        ///   Window location.
        /// </summary>
        public Point Location
        {
            get
            {
                if (IsCreated)
                    return InternalGetLocation();
                else
                    return location;
            }
            // Unlike Size, location has no veto hook, so every assignment is stored and announced.
            set
            {
                location = value;
                if (IsCreated)
                    InternalSetLocation(value);
                OnLocationChanged();
                NotifyParent(this);
            }
        }

        /// <summary>
        ///   Window contains focus.
        /// </summary>
        public bool ContainsFocus
        {
            // The value is not stored; the base hook returns false whether or not the window is
            // created.
            get { return InternalGetContainsFocus(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// These base hooks treat the fields as the window itself, so a window that is never
        /// created behaves the same before and after IsCreated changes.
        /// </summary>
        protected virtual bool InternalCanChangeSize(
            Size s)
        {
            return true;
        }

        protected virtual Size InternalGetSize()
        {
            return size;
        }

        protected virtual void InternalSetSize(
            Size mysize)
        {
        }

        protected virtual Point InternalGetLocation()
        {
            return location;
        }

        protected virtual void InternalSetLocation(
            Point mylocation)
        {
        }

        #endregion

        #region Events

        public event HostedControlDestroyedEventHandler HostedControlDestroyed;

        public event BeforeHostedControlDestroyEventHandler BeforeHostedControlDestroy;

        public event HostedControlCreatedEventHandler HostedControlCreated;

        public event BeforeHostedControlCreateEventHandler BeforeHostedControlCreate;

        public event LostFocusEventHandler LostFocus;

        public event GotFocusEventHandler GotFocus;

        public event ResizeEventHandler Resize;

        public event LocationChangedEventHandler LocationChanged;

        #endregion

        #region Member Fields

        private ResourceIcon _icon;

        /// <summary>
        /// Both constructors call CreateFields, so the sub-objects exist whichever constructor is
        /// used.
        /// </summary>
        protected internal Window()
        {
            CreateFields();
        }

        protected internal Window(DesktopObject parent,
            string name)
            : base(parent, name)
        {
            CreateFields();
        }

        /// <summary>
        /// Each sub-object is created with this window as its parent and a fixed name that matches
        /// its property.
        /// </summary>
        private void CreateFields()
        {
            _windowHostedControl = new HostedControlDescriptionReference(this, "WindowHostedControl");
            _title = new ResourceString(this, "Title");
            _icon = new ResourceIcon(this, "Icon");
            _keyStroke = new KeyStroke(this, "Key");
            _toolTipText = new ResourceString(this, "ToolTipText");
        }

        private bool _useStoredMDILayoutForCreate = true;

        private KeyStroke _keyStroke;

        /// <summary>
        /// This field holds the location before creation and is the fallback for the base location
        /// hooks; Size uses the next field in the same way.
        /// </summary>
        protected Point location;

        protected Size size;

        private ResourceString _title;

        private ResourceString _toolTipText;

        private HostedControlDescriptionReference _windowHostedControl;

        #endregion

        #region Public Methods

        /// <summary>
        ///   Does nothing for base class - expected to be overridden by derived classes.
        /// </summary>
        public virtual object GetHostedControl()
        {
            return null;
        }

        /// <summary>
        ///   Does nothing for base class - expected to be overridden by derived classes.
        /// </summary>
        public virtual Button AddStandardButton(
            ButtonTypes buttonType)
        {
            return null;
        }

        /// <summary>
        ///   Does nothing for base class - expected to be overridden by derived classes.
        /// </summary>
        public virtual Button AddUserButton(
            string buttonText,
            ButtonSettings buttonSettings,
            EventHandler clickEventHandler)
        {
            return null;
        }

        /// <summary>
        ///   Does nothing for base class - expected to be overridden by derived classes.
        /// </summary>
        public virtual bool RemoveButton(
            Button button)
        {
            return false;
        }

        #endregion

        #region Derived from FormAdapter

        /// <summary>
        ///   Clientarea size.
        ///   If query size should be available, use hostedcontrol size properties.
        /// </summary>
        public Size ClientSize
        {
            get
            {
                if (IsCreated)
                    return InternalGetClientSize();
                else
                    return clientSize;
            }
            // Like Location, ClientSize has no veto. It raises the same Resize event as Size.
            set
            {
                clientSize = value;
                if (IsCreated)
                    InternalSetClientSize(value);
                OnResize();
                NotifyParent(this);
            }
        }

        protected virtual Size InternalGetClientSize()
        {
            return clientSize;
        }

        protected virtual void InternalSetClientSize(
            Size mysize)
        {
        }

        #endregion

        #region Information called by derived classes

        /// <summary>
        /// Lets a derived class record a size that came from the live window: it stores the value
        /// and raises Resize without calling InternalSetSize, so the value is not sent back to the
        /// window. It calls the handler directly, so an override of OnResize does not run.
        /// </summary>
        protected Size SetSize
        {
            set
            {
                size = value;
                ResizeEventHandler handler = Resize;
                if (handler != null)
                    handler(this, EventArgs.Empty);
                NotifyParent(this);
            }
        }

        /// <summary>
        /// This is the location counterpart of SetSize: it does not call InternalSetLocation and
        /// bypasses OnLocationChanged.
        /// </summary>
        protected Point SetLocation
        {
            set
            {
                location = value;
                LocationChangedEventHandler handler = LocationChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
                NotifyParent(this);
            }
        }

        protected virtual bool InternalGetContainsFocus()
        {
            return false;
        }

        protected virtual void OnLocationChanged()
        {
            LocationChangedEventHandler handler = LocationChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnResize()
        {
            ResizeEventHandler handler = Resize;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnGotFocus()
        {
            GotFocusEventHandler handler = GotFocus;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnLostFocus()
        {
            LostFocusEventHandler handler = LostFocus;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnBeforeHostedControlCreate()
        {
            BeforeHostedControlCreateEventHandler handler = BeforeHostedControlCreate;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnHostedControlCreated()
        {
            HostedControlCreatedEventHandler handler = HostedControlCreated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnBeforeHostedControlDestroy()
        {
            BeforeHostedControlDestroyEventHandler handler = BeforeHostedControlDestroy;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnHostedControlDestroyed()
        {
            HostedControlDestroyedEventHandler handler = HostedControlDestroyed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// This field holds the client size before creation. CopyTo and the XML methods handle only
        /// size and location, not this field.
        /// </summary>
        protected Size clientSize;

        /// <summary>
        /// The direct cast throws InvalidCastException for a destination that is not a Window. The
        /// stored fields are copied, not the Size and Location getters, so a created window's hook
        /// values are not consulted, and no events fire on the destination.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            Window w = (Window)destination;
            w.size = this.size;
            w.location = this.location;
            base.CopyTo(destination);
        }

        /// <summary>
        /// Values go through the public setters, so on a created window the size veto applies and
        /// Resize and LocationChanged fire. Location is set before Size, and each property keeps
        /// its current value when its attribute is absent.
        /// </summary>
        protected internal override void Deserialize(XmlReader reader)
        {
            Location = _xmlHelper.ReadPointAttribute("Location", reader, Location);
            Size = _xmlHelper.ReadSizeAttribute("Size", reader, Size);
            base.Deserialize(reader);
        }

        /// <summary>
        /// The order is base properties, then Location and Size, then child lists. The getters are
        /// used, so a created window writes the values its hooks report.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WritePointAttribute("Location", xmlWriter, Location);
            _xmlHelper.WriteSizeAttribute("Size", xmlWriter, Size);
            WriteChildListProperties(xmlWriter);
        }

        #endregion
    }
}
