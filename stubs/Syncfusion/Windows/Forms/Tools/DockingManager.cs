// Stand-in for Syncfusion.Windows.Forms.Tools.DockingManager (Syncfusion Essential Tools, not available here):
// docks controls at the edges of the host form (beside the MDI area, with splitters), floats them in
// their own tool Form, hides and shows them, with plain WinForms panels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Tools
{
    #region Event arguments

    /// <summary>A docked control changed between docked and floating, or moved.</summary>
    public class DockStateChangeEventArgs : EventArgs
    {
        public DockStateChangeEventArgs(Control control, bool floating)
        {
            Control = control;
            Floating = floating;
        }

        public Control Control { get; private set; }
        public bool Floating { get; private set; }
    }

    /// <summary>A docked control was shown or hidden.</summary>
    public class DockVisibilityChangedEventArgs : EventArgs
    {
        public DockVisibilityChangedEventArgs(Control control, bool visible)
        {
            Control = control;
            Visible = visible;
        }

        public Control Control { get; private set; }
        public bool Visible { get; private set; }
    }

    /// <summary>A docked control became the active one.</summary>
    public class DockActivationChangedEventArgs : EventArgs
    {
        public DockActivationChangedEventArgs(Control control)
        {
            Control = control;
        }

        public Control Control { get; private set; }
    }

    #endregion

    /// <summary>
    /// Docking manager: controls enabled for docking sit in a captioned panel at an edge of the
    /// host form, separated from the MDI area by a splitter, or float in a tool window of their own.
    /// </summary>
    public class DockingManager : Component, ISupportInitialize, IDockingManagerDesignerInvoke
    {
        #region Fields

        private const int DefaultDockSize = 180;
        private Form _hostForm;
        private readonly List<DockInfo> _infos = new List<DockInfo>();
        private readonly List<DockSide> _sides = new List<DockSide>();
        private readonly MainFormController _hostFormController = new MainFormController();
        private int _lockCount;
        private int _initCount;
        private Control _activeControl;

        #endregion

        public DockingManager()
        {
            EnableContextMenu = true;
        }

        public DockingManager(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        #region Properties and events

        /// <summary>The form whose edges take the docked controls.</summary>
        public Form HostForm
        {
            get { return _hostForm; }
            set { _hostForm = value; }
        }

        /// <summary>
        /// This stub only stores the flag and paints nothing differently, while Syncfusion's
        /// DockingManager uses it to draw its dock windows with visual themes.
        /// </summary>
        public bool ThemesEnabled { get; set; }
        /// <summary>
        /// This stub only stores the flag and never saves or restores the layout by itself; the
        /// state moves only through explicit SaveDockState and LoadDockState calls. In Syncfusion,
        /// setting PersistState makes the manager persist the dock layout on its own.
        /// </summary>
        public bool PersistState { get; set; }
        public bool EnableContextMenu { get; set; }
        public ImageList ImageList { get; set; }
        /// <summary>
        /// This stub only stores the flag: a floating tool window here passes no menu shortcut keys
        /// to the host form's menu, while Syncfusion forwards them when the flag is set.
        /// </summary>
        public bool ForwardMenuShortcuts { get; set; }

        /// <summary>Enumerates the controls enabled for docking.</summary>
        public IEnumerator Controls
        {
            get
            {
                ArrayList controls = new ArrayList();
                foreach (DockInfo info in _infos)
                {
                    controls.Add(info.Control);
                }
                return controls.GetEnumerator();
            }
        }

        public event EventHandler<DockStateChangeEventArgs> DockStateChanged;
        public event EventHandler<DockVisibilityChangedEventArgs> DockVisibilityChanged;
        public event EventHandler<DockActivationChangedEventArgs> DockControlActivated;

        MainFormController IDockingManagerDesignerInvoke.GetHostFormController()
        {
            return _hostForm == null ? null : _hostFormController;
        }

        public void BeginInit()
        {
            _initCount++;
        }

        public void EndInit()
        {
            if (_initCount > 0)
            {
                _initCount--;
            }
        }

        #endregion

        #region Enable, dock, float, show

        /// <summary>
        /// Enables or disables docking for a control. An enabled control is docked at the left
        /// edge of the host form; a disabled one is taken out of the manager.
        /// </summary>
        public void SetEnableDocking(Control control, bool enable)
        {
            DockInfo info = Find(control);
            if (enable)
            {
                if (info == null)
                {
                    info = new DockInfo(this, control);
                    _infos.Add(info);
                    DockControl(control, _hostForm, DockingStyle.Left, DefaultDockSize);
                }
            }
            else if (info != null)
            {
                Detach(info);
                info.Host.Controls.Remove(control);
                info.Host.Dispose();
                if (info.FloatForm != null)
                {
                    info.FloatForm.Dispose();
                    info.FloatForm = null;
                }
                _infos.Remove(info);
                if (_activeControl == control)
                {
                    _activeControl = null;
                }
            }
        }

        public bool GetEnableDocking(Control control)
        {
            return Find(control) != null;
        }

        /// <summary>
        /// Docks a control: at an edge of the host form when parent is the host form (or null),
        /// otherwise beside the docked control parent, in the same edge panel.
        /// </summary>
        public bool DockControl(Control control, Control parent, DockingStyle style, int size)
        {
            DockInfo info = Find(control);
            if (info == null || _hostForm == null)
            {
                return false;
            }
            DockInfo parentInfo = (parent == null || parent == _hostForm) ? null : Find(parent);
            if (parentInfo != null && (parentInfo.Floating || parentInfo.Side == null))
            {
                parentInfo = null;
            }
            LockHostFormUpdate();
            try
            {
                Detach(info);
                if (size <= 0)
                {
                    size = DefaultDockSize;
                }
                if (parentInfo == null)
                {
                    DockSide side = new DockSide(this, ToDockStyle(style), size);
                    _sides.Add(side);
                    side.AddToForm(_hostForm);
                    side.Insert(0, info);
                }
                else
                {
                    int index = parentInfo.Side.IndexOf(parentInfo);
                    // In this stub, Tabbed and Fill only put the control after the parent in the
                    // same edge panel, just as Right and Bottom do, and Top and Left put it
                    // before. In Syncfusion, Tabbed groups the two controls as tabs of one dock
                    // window.
                    if (style == DockingStyle.Bottom || style == DockingStyle.Right || style == DockingStyle.Tabbed || style == DockingStyle.Fill)
                    {
                        index++;
                    }
                    parentInfo.Side.Insert(index, info);
                }
                info.Floating = false;
                info.Style = style;
                info.Size = size;
                info.ParentName = parentInfo == null ? string.Empty : parentInfo.Control.Name;
                info.Host.Visible = info.Visible;
                info.Side.UpdateVisibility();
                info.UpdateCaption();
            }
            finally
            {
                UnlockHostFormUpdate();
            }
            OnDockStateChanged(control, false);
            return true;
        }

        /// <summary>Floats a control in a tool window of its own with the given screen bounds.</summary>
        public void FloatControl(Control control, Rectangle rect)
        {
            DockInfo info = Find(control);
            if (info == null || _hostForm == null)
            {
                return;
            }
            LockHostFormUpdate();
            try
            {
                Detach(info);
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    rect = new Rectangle(_hostForm.Left + 100, _hostForm.Top + 100, 250, 300);
                }
                FloatingForm floatForm = new FloatingForm(info);
                info.FloatForm = floatForm;
                floatForm.Bounds = rect;
                floatForm.Controls.Add(info.Host);
                info.Host.Visible = true;
                info.Floating = true;
                info.FloatRect = rect;
                info.UpdateCaption();
                if (info.Visible)
                {
                    floatForm.Show(_hostForm);
                }
            }
            finally
            {
                UnlockHostFormUpdate();
            }
            OnDockStateChanged(control, true);
        }

        /// <summary>Shows or hides a docked or floating control.</summary>
        public void SetDockVisibility(Control control, bool visible)
        {
            DockInfo info = Find(control);
            if (info == null || info.Visible == visible)
            {
                return;
            }
            info.Visible = visible;
            if (info.Floating)
            {
                if (visible)
                {
                    info.FloatForm.Show(_hostForm);
                }
                else
                {
                    info.FloatRect = info.FloatForm.Bounds;
                    info.FloatForm.Hide();
                }
            }
            else
            {
                info.Host.Visible = visible;
                if (info.Side != null)
                {
                    info.Side.UpdateVisibility();
                }
            }
            if (!visible && _activeControl == control)
            {
                _activeControl = null;
            }
            EventHandler<DockVisibilityChangedEventArgs> handler = DockVisibilityChanged;
            if (handler != null)
            {
                handler(this, new DockVisibilityChangedEventArgs(control, visible));
            }
        }

        public bool GetDockVisibility(Control control)
        {
            DockInfo info = Find(control);
            return info != null && info.Visible;
        }

        public bool IsFloating(Control control)
        {
            DockInfo info = Find(control);
            return info != null && info.Floating;
        }

        /// <summary>The style the control was docked with last.</summary>
        public DockingStyle GetDockStyle(Control control)
        {
            DockInfo info = Find(control);
            return info == null ? DockingStyle.None : info.Style;
        }

        /// <summary>The floating tool window of the control; null if it is docked.</summary>
        public Form GetFloatingForm(Control control)
        {
            DockInfo info = Find(control);
            return info == null ? null : info.FloatForm;
        }

        /// <summary>Caption of the docked control's panel and floating window.</summary>
        public void SetDockLabel(Control control, string label)
        {
            DockInfo info = Find(control);
            if (info != null)
            {
                info.Label = label ?? string.Empty;
                info.UpdateCaption();
            }
        }

        /// <summary>Shows the control and gives it the focus.</summary>
        public void ActivateControl(Control control)
        {
            DockInfo info = Find(control);
            if (info == null)
            {
                return;
            }
            SetDockVisibility(control, true);
            if (info.Floating)
            {
                info.FloatForm.Activate();
            }
            if (control.CanFocus)
            {
                control.Focus();
            }
            OnControlActivated(info);
        }

        /// <summary>Redocks a floating control where it was docked last.</summary>
        public void RedockControl(Control control)
        {
            DockInfo info = Find(control);
            if (info == null || !info.Floating)
            {
                return;
            }
            Control parent = _hostForm;
            if (!string.IsNullOrEmpty(info.ParentName))
            {
                foreach (DockInfo other in _infos)
                {
                    if (other.Control.Name == info.ParentName && !other.Floating)
                    {
                        parent = other.Control;
                    }
                }
            }
            DockControl(control, parent, info.Style == DockingStyle.None ? DockingStyle.Left : info.Style, info.Size);
        }

        /// <summary>Floats a docked control at the screen position it has now.</summary>
        internal void FloatAtCurrentPosition(DockInfo info)
        {
            Rectangle rect = info.Host.RectangleToScreen(info.Host.ClientRectangle);
            rect.Offset(20, 20);
            FloatControl(info.Control, rect);
        }

        /// <summary>Suspends the layout of the host form; calls nest.</summary>
        public void LockHostFormUpdate()
        {
            if (_hostForm != null)
            {
                _lockCount++;
                _hostForm.SuspendLayout();
            }
        }

        /// <summary>Resumes the layout suspended by LockHostFormUpdate.</summary>
        public void UnlockHostFormUpdate()
        {
            if (_hostForm != null && _lockCount > 0)
            {
                _lockCount--;
                _hostForm.ResumeLayout(true);
            }
        }

        #endregion

        #region Dock state persistence

        /// <summary>
        /// Stores where every control is: the edge panels in order with their controls, the
        /// floating bounds and the visibility, keyed by control name.
        /// </summary>
        public void SaveDockState(AppStateSerializer serializer)
        {
            int sequence = 0;
            List<string> names = new List<string>();
            foreach (DockSide side in _sides)
            {
                for (int i = 0; i < side.Count; i++)
                {
                    DockInfo info = side[i];
                    string parentName = i == 0 ? string.Empty : side[i - 1].Control.Name;
                    DockingStyle style = i == 0 ? FromDockStyle(side.Dock) : (side.IsHorizontalEdge ? DockingStyle.Right : DockingStyle.Bottom);
                    int size = i == 0 ? side.Extent : info.Size;
                    SaveInfo(serializer, info, sequence++, false, style, size, parentName);
                    names.Add(info.Control.Name);
                }
            }
            foreach (DockInfo info in _infos)
            {
                if (info.Floating)
                {
                    SaveInfo(serializer, info, sequence++, true, info.Style, info.Size, info.ParentName);
                    names.Add(info.Control.Name);
                }
            }
            serializer.SerializeObject("DockingManager.Controls", string.Join("|", names.ToArray()));
        }

        private static void SaveInfo(AppStateSerializer serializer, DockInfo info, int sequence, bool floating, DockingStyle style, int size, string parentName)
        {
            Rectangle rect = info.Floating && info.FloatForm.Visible ? info.FloatForm.Bounds : info.FloatRect;
            string value = string.Join(";", new string[]
            {
                sequence.ToString(CultureInfo.InvariantCulture),
                floating.ToString(),
                style.ToString(),
                size.ToString(CultureInfo.InvariantCulture),
                string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", rect.X, rect.Y, rect.Width, rect.Height),
                info.Visible.ToString(),
                parentName
            });
            serializer.SerializeObject("DockingManager.State." + info.Control.Name, value);
        }

        /// <summary>
        /// Applies a state stored by SaveDockState to the controls of the same names. Returns false
        /// when the serializer holds no dock state.
        /// </summary>
        public bool LoadDockState(AppStateSerializer serializer)
        {
            object namesValue = serializer.DeserializeObject("DockingManager.Controls");
            if (namesValue == null)
            {
                return false;
            }
            LockHostFormUpdate();
            try
            {
                foreach (string name in namesValue.ToString().Split('|'))
                {
                    DockInfo info = FindByName(name);
                    object stateValue = serializer.DeserializeObject("DockingManager.State." + name);
                    if (info == null || stateValue == null)
                    {
                        continue;
                    }
                    string[] parts = stateValue.ToString().Split(';');
                    if (parts.Length < 7)
                    {
                        continue;
                    }
                    bool floating = bool.Parse(parts[1]);
                    DockingStyle style = (DockingStyle)Enum.Parse(typeof(DockingStyle), parts[2]);
                    int size = int.Parse(parts[3], CultureInfo.InvariantCulture);
                    string[] r = parts[4].Split(',');
                    Rectangle rect = new Rectangle(int.Parse(r[0], CultureInfo.InvariantCulture), int.Parse(r[1], CultureInfo.InvariantCulture),
                        int.Parse(r[2], CultureInfo.InvariantCulture), int.Parse(r[3], CultureInfo.InvariantCulture));
                    bool visible = bool.Parse(parts[5]);
                    string parentName = parts[6];

                    if (floating)
                    {
                        info.Style = style;
                        info.Size = size;
                        info.ParentName = parentName;
                        FloatControl(info.Control, rect);
                    }
                    else
                    {
                        DockInfo parentInfo = string.IsNullOrEmpty(parentName) ? null : FindByName(parentName);
                        DockControl(info.Control, parentInfo == null ? _hostForm : parentInfo.Control, style, size);
                        info.FloatRect = rect;
                    }
                    SetDockVisibility(info.Control, visible);
                }
            }
            finally
            {
                UnlockHostFormUpdate();
            }
            return true;
        }

        #endregion

        #region Helpers

        private DockInfo Find(Control control)
        {
            foreach (DockInfo info in _infos)
            {
                if (info.Control == control)
                {
                    return info;
                }
            }
            return null;
        }

        private DockInfo FindByName(string name)
        {
            foreach (DockInfo info in _infos)
            {
                if (info.Control.Name == name)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>Takes the control's panel out of its edge panel or floating window.</summary>
        private void Detach(DockInfo info)
        {
            if (info.Side != null)
            {
                DockSide side = info.Side;
                side.Remove(info);
                if (side.Count == 0)
                {
                    side.RemoveFromForm();
                    _sides.Remove(side);
                }
            }
            if (info.FloatForm != null)
            {
                info.FloatRect = info.FloatForm.Bounds;
                info.FloatForm.Controls.Remove(info.Host);
                info.FloatForm.Release();
                info.FloatForm = null;
            }
        }

        internal void OnControlActivated(DockInfo info)
        {
            if (_activeControl == info.Control)
            {
                return;
            }
            Control previous = _activeControl;
            _activeControl = info.Control;
            foreach (DockInfo other in _infos)
            {
                other.SetActiveCaption(other == info);
            }
            EventHandler<DockActivationChangedEventArgs> handler = DockControlActivated;
            if (handler != null)
            {
                handler(this, new DockActivationChangedEventArgs(info.Control));
            }
        }

        internal void OnControlDeactivated(DockInfo info)
        {
            if (_activeControl == info.Control)
            {
                _activeControl = null;
                info.SetActiveCaption(false);
            }
        }

        private void OnDockStateChanged(Control control, bool floating)
        {
            EventHandler<DockStateChangeEventArgs> handler = DockStateChanged;
            if (handler != null)
            {
                handler(this, new DockStateChangeEventArgs(control, floating));
            }
        }

        private static DockStyle ToDockStyle(DockingStyle style)
        {
            switch (style)
            {
                case DockingStyle.Top: return DockStyle.Top;
                case DockingStyle.Bottom: return DockStyle.Bottom;
                case DockingStyle.Right: return DockStyle.Right;
                default: return DockStyle.Left;
            }
        }

        private static DockingStyle FromDockStyle(DockStyle style)
        {
            switch (style)
            {
                case DockStyle.Top: return DockingStyle.Top;
                case DockStyle.Bottom: return DockingStyle.Bottom;
                case DockStyle.Right: return DockingStyle.Right;
                default: return DockingStyle.Left;
            }
        }

        internal void HideFromCaption(DockInfo info)
        {
            SetDockVisibility(info.Control, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DockInfo info in _infos)
                {
                    if (info.FloatForm != null)
                    {
                        info.FloatForm.Release();
                        info.FloatForm.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Inner classes

        /// <summary>State of one control enabled for docking.</summary>
        internal class DockInfo
        {
            private readonly DockingManager _manager;
            private readonly Label _caption;
            private readonly Label _floatButton;

            public DockInfo(DockingManager manager, Control control)
            {
                _manager = manager;
                Control = control;
                Label = control.Text ?? string.Empty;
                Visible = true;
                Style = DockingStyle.Left;
                Size = DefaultDockSize;
                ParentName = string.Empty;

                Host = new Panel();
                Host.Name = "DockHost_" + control.Name;
                Host.BorderStyle = BorderStyle.FixedSingle;

                Panel captionBar = new Panel();
                captionBar.Dock = DockStyle.Top;
                captionBar.Height = 20;
                captionBar.BackColor = SystemColors.InactiveCaption;

                _caption = new Label();
                _caption.Dock = DockStyle.Fill;
                _caption.TextAlign = ContentAlignment.MiddleLeft;
                _caption.ForeColor = SystemColors.InactiveCaptionText;
                _caption.DoubleClick += delegate { ToggleFloating(); };
                _caption.MouseDown += Caption_MouseDown;

                Label closeButton = CreateCaptionButton("x");
                closeButton.Click += delegate { _manager.HideFromCaption(this); };
                _floatButton = CreateCaptionButton("^");
                _floatButton.Click += delegate { ToggleFloating(); };

                captionBar.Controls.Add(_caption);
                captionBar.Controls.Add(_floatButton);
                captionBar.Controls.Add(closeButton);

                control.Dock = DockStyle.Fill;
                Host.Controls.Add(control);
                Host.Controls.Add(captionBar);
                control.Enter += delegate { _manager.OnControlActivated(this); };
                control.Leave += delegate { _manager.OnControlDeactivated(this); };
                UpdateCaption();
            }

            public DockingManager Manager
            {
                get { return _manager; }
            }

            public Control Control { get; private set; }
            public Panel Host { get; private set; }
            public string Label { get; set; }
            public bool Visible { get; set; }
            public bool Floating { get; set; }
            public DockingStyle Style { get; set; }
            public int Size { get; set; }
            public Rectangle FloatRect { get; set; }
            public string ParentName { get; set; }
            public DockSide Side { get; set; }
            public FloatingForm FloatForm { get; set; }

            private static Label CreateCaptionButton(string text)
            {
                Label button = new Label();
                button.Text = text;
                button.Dock = DockStyle.Right;
                button.Width = 18;
                button.TextAlign = ContentAlignment.MiddleCenter;
                button.BorderStyle = BorderStyle.FixedSingle;
                button.Cursor = Cursors.Hand;
                return button;
            }

            private void Caption_MouseDown(object sender, MouseEventArgs e)
            {
                _manager.OnControlActivated(this);
                if (e.Button == MouseButtons.Right && _manager.EnableContextMenu)
                {
                    // This stub's caption menu offers only Floating and Hide, and the caption bar
                    // has no auto-hide pin, while Syncfusion's docked windows can also be set to
                    // auto hide.
                    ContextMenu menu = new ContextMenu();
                    MenuItem floatItem = new MenuItem("&Floating", delegate { ToggleFloating(); });
                    floatItem.Checked = Floating;
                    menu.MenuItems.Add(floatItem);
                    menu.MenuItems.Add(new MenuItem("&Hide", delegate { _manager.HideFromCaption(this); }));
                    menu.Show(_caption, e.Location);
                }
            }

            private void ToggleFloating()
            {
                if (Floating)
                {
                    _manager.RedockControl(Control);
                }
                else
                {
                    _manager.FloatAtCurrentPosition(this);
                }
            }

            public void UpdateCaption()
            {
                _caption.Text = Label;
                _floatButton.Text = Floating ? "v" : "^";
                if (FloatForm != null)
                {
                    FloatForm.Text = Label;
                }
            }

            public void SetActiveCaption(bool active)
            {
                Control captionBar = _caption.Parent;
                captionBar.BackColor = active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption;
                _caption.ForeColor = active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText;
            }
        }

        /// <summary>
        /// A panel at one edge of the host form holding docked controls one after the other, with a
        /// splitter towards the MDI area.
        /// </summary>
        internal class DockSide : Panel
        {
            private readonly List<DockInfo> _items = new List<DockInfo>();
            private readonly Splitter _splitter = new Splitter();
            private readonly DockingManager _manager;

            public DockSide(DockingManager manager, DockStyle dock, int extent)
            {
                _manager = manager;
                Dock = dock;
                Name = "DockSide" + dock;
                if (IsHorizontalEdge)
                {
                    Height = extent;
                }
                else
                {
                    Width = extent;
                }
                _splitter.Dock = dock;
                _splitter.BackColor = SystemColors.ControlDark;
            }

            /// <summary>True for the top and bottom edges, where controls are placed side by side.</summary>
            public bool IsHorizontalEdge
            {
                get { return Dock == DockStyle.Top || Dock == DockStyle.Bottom; }
            }

            /// <summary>Width (left and right edges) or height (top and bottom edges).</summary>
            public int Extent
            {
                get { return IsHorizontalEdge ? Height : Width; }
            }

            public int Count
            {
                get { return _items.Count; }
            }

            public DockInfo this[int index]
            {
                get { return _items[index]; }
            }

            public int IndexOf(DockInfo info)
            {
                return _items.IndexOf(info);
            }

            /// <summary>
            /// Adds the panel and its splitter to the form inside the existing edge panels and tool
            /// bars, before any filling control (the MdiClient is laid out last by WinForms).
            /// </summary>
            public void AddToForm(Form form)
            {
                form.Controls.Add(this);
                form.Controls.Add(_splitter);
                form.Controls.SetChildIndex(this, 0);
                form.Controls.SetChildIndex(_splitter, 0);
                foreach (Control control in form.Controls)
                {
                    if (control.Dock == DockStyle.Fill && !(control is MdiClient))
                    {
                        control.BringToFront();
                    }
                }
            }

            public void RemoveFromForm()
            {
                if (Parent != null)
                {
                    Parent.Controls.Remove(_splitter);
                    Parent.Controls.Remove(this);
                }
                _splitter.Dispose();
                Dispose();
            }

            public void Insert(int index, DockInfo info)
            {
                _items.Insert(Math.Max(0, Math.Min(index, _items.Count)), info);
                info.Side = this;
                Relayout();
            }

            public void Remove(DockInfo info)
            {
                _items.Remove(info);
                Controls.Remove(info.Host);
                info.Side = null;
                Relayout();
            }

            /// <summary>Hides the edge panel and its splitter when none of its controls is visible.</summary>
            public void UpdateVisibility()
            {
                bool anyVisible = false;
                foreach (DockInfo info in _items)
                {
                    anyVisible |= info.Visible;
                }
                if (anyVisible && !Visible && Parent != null && Parent.Visible)
                {
                    // Mono: a hidden panel is not laid out, and when it is shown its window reports the
                    // size it had while hidden once more, after the layout; the late sizes can stay
                    // with the panels inside. So it first gets the length along its edge that the
                    // layout gives it: what the visible controls docked before it leave.
                    Rectangle area = Parent.DisplayRectangle;
                    for (int i = Parent.Controls.Count - 1; i > Parent.Controls.GetChildIndex(this); i--)
                    {
                        Control docked = Parent.Controls[i];
                        if (docked.Visible && (docked.Dock == DockStyle.Left || docked.Dock == DockStyle.Right))
                        {
                            area.Width -= docked.Width;
                        }
                        else if (docked.Visible && (docked.Dock == DockStyle.Top || docked.Dock == DockStyle.Bottom))
                        {
                            area.Height -= docked.Height;
                        }
                    }
                    if (IsHorizontalEdge)
                    {
                        Width = _splitter.Width = area.Width;
                    }
                    else
                    {
                        Height = _splitter.Height = area.Height;
                    }
                }
                Visible = anyVisible;
                _splitter.Visible = anyVisible;
                Relayout();
            }

            /// <summary>
            /// The visible controls share the panel: the last one fills, the others get equal parts,
            /// with splitters between them.
            /// </summary>
            private void Relayout()
            {
                SuspendLayout();
                List<Control> old = new List<Control>();
                foreach (Control control in Controls)
                {
                    old.Add(control);
                }
                Controls.Clear();
                foreach (Control control in old)
                {
                    if (control is Splitter)
                    {
                        control.Dispose();
                    }
                }
                List<DockInfo> visible = _items.FindAll(delegate(DockInfo i) { return i.Visible; });
                int count = visible.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    Panel host = visible[i].Host;
                    if (i == count - 1)
                    {
                        host.Dock = DockStyle.Fill;
                    }
                    else
                    {
                        host.Dock = IsHorizontalEdge ? DockStyle.Left : DockStyle.Top;
                        if (IsHorizontalEdge)
                        {
                            host.Width = Math.Max(30, Width / count);
                        }
                        else
                        {
                            host.Height = Math.Max(30, Height / count);
                        }
                        Splitter splitter = new Splitter();
                        splitter.Dock = host.Dock;
                        Controls.Add(splitter);
                    }
                    Controls.Add(host);
                }
                foreach (DockInfo info in _items)
                {
                    if (!info.Visible)
                    {
                        info.Host.Visible = false;
                        Controls.Add(info.Host);
                    }
                    else
                    {
                        info.Host.Visible = true;
                    }
                }
                ResumeLayout(true);
            }
        }

        /// <summary>The tool window a floating control lives in. Closing it hides the control.</summary>
        internal class FloatingForm : Form
        {
            private readonly DockInfo _info;
            private bool _released;

            public FloatingForm(DockInfo info)
            {
                _info = info;
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                Text = info.Label;
                Name = "Floating_" + info.Control.Name;
            }

            /// <summary>The form is no longer used by its control; it is disposed.</summary>
            public void Release()
            {
                _released = true;
                Hide();
                Dispose();
            }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                base.OnFormClosing(e);
                if (!_released && e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    _info.FloatRect = Bounds;
                    DockingManager manager = _info.Host.Parent == this ? FindManager() : null;
                    if (manager != null)
                    {
                        manager.HideFromCaption(_info);
                    }
                }
            }

            protected override void OnActivated(EventArgs e)
            {
                base.OnActivated(e);
                DockingManager manager = FindManager();
                if (manager != null)
                {
                    manager.OnControlActivated(_info);
                }
            }

            private DockingManager FindManager()
            {
                return _info.Manager;
            }
        }

        #endregion
    }
}
