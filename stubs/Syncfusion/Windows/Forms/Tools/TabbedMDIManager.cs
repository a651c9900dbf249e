// Stand-in for Syncfusion.Windows.Forms.Tools.TabbedMDIManager (Syncfusion Essential Tools, not available here):
// shows the MDI children of a form as tabs in one or more tab groups, with plain WinForms panels.
// While attached, the MdiClient is hidden; each child form is kept hidden and its controls are shown
// in a TabPageAdv of a TabHost.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Tabbed MDI: MDI children of the attached container are shown as tabs in tab groups.
    /// </summary>
    public class TabbedMDIManager : Component
    {
        #region Fields

        private const string CloseText = "&Close";
        private const string MovePreviousText = "Move Previous";
        private const string MoveNextText = "Move Next";
        private const string CancelText = "C&ancel";
        private const string NewHorizontalText = "New Hori&zontal Tab Group";
        private const string NewVerticalText = "New &Vertical Tab Group";

        private Form _mdiContainer;
        private MdiClient _mdiClient;
        private Panel _groupContainer;
        private readonly List<TabHost> _hosts = new List<TabHost>();
        private TabHost _activeHost;
        private Orientation _groupOrientation = Orientation.Horizontal;
        private readonly Dictionary<Form, TabPageAdv> _pages = new Dictionary<Form, TabPageAdv>();
        private int _lockCount;
        private KeyFilter _keyFilter;
        private ParentBarItem _contextMenu;
        private BarItem _closeItem, _movePreviousItem, _moveNextItem, _cancelItem, _newHorizontalItem, _newVerticalItem;
        private TabPageAdv _contextPage;

        #endregion

        public TabbedMDIManager()
        {
            UseIconsInTabs = true;
        }

        #region Properties

        /// <summary>Tab group states are stored by form name (true) or by form type name (false).</summary>
        public bool UseFormNameForLayoutPersistence { get; set; }

        /// <summary>Kept for compatibility; tabs are drawn with text only.</summary>
        public bool UseIconsInTabs { get; set; }

        /// <summary>The tab groups in display order; empty when detached.</summary>
        public TabHost[] TabGroupHosts
        {
            get { return _hosts.ToArray(); }
        }

        /// <summary>The MDI child shown by the selected tab of the active group.</summary>
        public Form ActiveTabForm
        {
            get
            {
                if (_activeHost == null || _activeHost.MDITabPanel.SelectedTab == null)
                {
                    return null;
                }
                return _activeHost.MDITabPanel.SelectedTab.Tag as Form;
            }
        }

        /// <summary>The forms shown as tabs, in group and tab order.</summary>
        public Form[] TabbedForms
        {
            get
            {
                List<Form> forms = new List<Form>();
                foreach (TabHost host in _hosts)
                {
                    foreach (TabPageAdv page in host.MDITabPanel.TabPages)
                    {
                        forms.Add((Form)page.Tag);
                    }
                }
                return forms.ToArray();
            }
        }

        /// <summary>Raised when another form became the selected tab of the active group.</summary>
        public event EventHandler ActiveTabFormChanged;

        #endregion

        #region Attach and detach

        /// <summary>
        /// Attaches to the MDI container: its MDI children, present and future, are shown as tabs.
        /// </summary>
        public void AttachToMdiContainer(Form mdiContainer)
        {
            if (_mdiContainer != null)
            {
                DetachFromMdiContainer(_mdiContainer, false);
            }
            _mdiContainer = mdiContainer;
            _mdiClient = null;
            foreach (Control control in mdiContainer.Controls)
            {
                if (control is MdiClient)
                {
                    _mdiClient = (MdiClient)control;
                    break;
                }
            }

            mdiContainer.SuspendLayout();
            _groupContainer = new Panel();
            _groupContainer.Name = "TabbedMDIContainer";
            _groupContainer.Dock = DockStyle.Fill;
            _groupContainer.BackColor = SystemColors.AppWorkspace;
            mdiContainer.Controls.Add(_groupContainer);
            // Docked controls are laid out from the last one to the first: the filling group
            // container comes first, so it gets the space the bars and docked windows leave.
            _groupContainer.BringToFront();
            if (_mdiClient != null)
            {
                _mdiClient.Visible = false;
            }
            _activeHost = AddHost(0);
            LayoutGroups();

            Form[] children = mdiContainer.MdiChildren;
            foreach (Form child in children)
            {
                AddForm(child);
            }
            if (_mdiClient != null)
            {
                _mdiClient.ControlAdded += MdiClient_ControlAdded;
            }
            mdiContainer.ResumeLayout(true);

            _keyFilter = new KeyFilter(this);
            Application.AddMessageFilter(_keyFilter);
        }

        /// <summary>
        /// Detaches from the MDI container: the tabbed forms become MDI children again.
        /// </summary>
        public void DetachFromMdiContainer(Form mdiContainer, bool setCascade)
        {
            if (_mdiContainer == null)
            {
                return;
            }
            if (_keyFilter != null)
            {
                Application.RemoveMessageFilter(_keyFilter);
                _keyFilter = null;
            }
            if (_mdiClient != null)
            {
                _mdiClient.ControlAdded -= MdiClient_ControlAdded;
            }
            Form activeForm = ActiveTabForm;
            _mdiContainer.SuspendLayout();
            foreach (Form form in TabbedForms)
            {
                ReleaseForm(form, true);
            }
            foreach (TabHost host in _hosts)
            {
                host.MDITabPanel.TabClicked -= TabPanel_TabClicked;
                host.MDITabPanel.SelectedIndexChanged -= TabPanel_SelectedIndexChanged;
            }
            _hosts.Clear();
            _activeHost = null;
            _mdiContainer.Controls.Remove(_groupContainer);
            _groupContainer.Dispose();
            _groupContainer = null;
            if (_mdiClient != null)
            {
                _mdiClient.Visible = true;
            }
            _mdiContainer.ResumeLayout(true);
            if (setCascade && _mdiContainer.MdiChildren.Length > 0)
            {
                _mdiContainer.LayoutMdi(MdiLayout.Cascade);
            }
            if (activeForm != null && !activeForm.IsDisposed && activeForm.Visible)
            {
                activeForm.Activate();
            }
            _mdiContainer = null;
            _mdiClient = null;
        }

        private void MdiClient_ControlAdded(object sender, ControlEventArgs e)
        {
            // Called from inside the MdiParent setter of the form, which must finish first: the
            // form is taken into a tab afterwards.
            Form form = e.Control as Form;
            if (form != null && _mdiContainer != null && _mdiContainer.IsHandleCreated)
            {
                _mdiContainer.BeginInvoke(new MethodInvoker(delegate
                {
                    if (_mdiContainer != null && form.MdiParent == _mdiContainer)
                    {
                        AddForm(form);
                    }
                }));
            }
        }

        /// <summary>
        /// Shows a form (not yet an MDI child) as a tab of the active group at once.
        /// </summary>
        public void AttachMdiChild(Form form)
        {
            if (_mdiContainer != null)
            {
                AddForm(form);
            }
        }

        /// <summary>
        /// Takes a form into a tab of the active group. The form itself stays hidden; its controls
        /// are shown in the tab page until the form leaves the tabs again.
        /// </summary>
        private void AddForm(Form form)
        {
            if (_pages.ContainsKey(form))
            {
                return;
            }
            // An MDI child stays one, hidden in the hidden MdiClient (taking it out of the MDI
            // client would make it a top-level window of its own).
            form.Visible = false;
            // With a handle, Close raises the closing events of the hidden form.
            IntPtr handle = form.Handle;

            TabPageAdv page = new TabPageAdv(form.Text);
            page.Tag = form;
            Control[] controls = new Control[form.Controls.Count];
            form.Controls.CopyTo(controls, 0);
            Array.Reverse(controls);
            foreach (Control control in controls)
            {
                page.Controls.Add(control);
            }
            _pages[form] = page;
            form.TextChanged += Form_TextChanged;
            form.Disposed += Form_Disposed;
            page.Enter += Page_Enter;

            if (_activeHost == null)
            {
                _activeHost = _hosts[0];
            }
            _activeHost.MDITabPanel.TabPages.Add(page);
            _activeHost.MDITabPanel.SelectedTab = page;
            UpdateActiveGroup();
            OnActiveTabFormChanged();
        }

        /// <summary>
        /// Takes a form out of its tab: its controls go back into it and, when restore is true, it
        /// becomes a shown MDI child again.
        /// </summary>
        private void ReleaseForm(Form form, bool restore)
        {
            TabPageAdv page;
            if (!_pages.TryGetValue(form, out page))
            {
                return;
            }
            form.TextChanged -= Form_TextChanged;
            form.Disposed -= Form_Disposed;
            page.Enter -= Page_Enter;
            _pages.Remove(form);
            MDITabPanel panel = page.TabControl;
            if (panel != null)
            {
                panel.TabPages.Remove(page);
            }
            if (restore && !form.IsDisposed)
            {
                Control[] controls = new Control[page.Controls.Count];
                page.Controls.CopyTo(controls, 0);
                Array.Reverse(controls);
                foreach (Control control in controls)
                {
                    form.Controls.Add(control);
                }
                if (form.MdiParent != _mdiContainer)
                {
                    form.MdiParent = _mdiContainer;
                }
                form.Show();
                if (!_mdiContainer.Visible)
                {
                    // Mono: showing a hidden container shows only those pending MDI children that
                    // have no window handle yet; this one has one, so it is shown with the container
                    // (Mono raises Shown, not VisibleChanged, when a re-created form is first shown).
                    Form container = _mdiContainer;
                    EventHandler showWithContainer = null;
                    showWithContainer = delegate
                    {
                        if (!container.Visible)
                        {
                            return;
                        }
                        container.Shown -= showWithContainer;
                        container.VisibleChanged -= showWithContainer;
                        if (!form.IsDisposed && form.MdiParent == container && !_pages.ContainsKey(form))
                        {
                            form.Visible = true;
                        }
                    };
                    container.Shown += showWithContainer;
                    container.VisibleChanged += showWithContainer;
                }
            }
            page.Dispose();
        }

        private void Page_Enter(object sender, EventArgs e)
        {
            // The focus went into the content of a tab: its form becomes the active one.
            Form form = ((TabPageAdv)sender).Tag as Form;
            if (form != null && form != ActiveTabForm)
            {
                ActivateTab(form);
            }
        }

        private void Form_TextChanged(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            TabPageAdv page;
            if (_pages.TryGetValue(form, out page))
            {
                page.Text = form.Text;
            }
        }

        private void Form_Disposed(object sender, EventArgs e)
        {
            Form form = (Form)sender;
            TabHost host = GetTabHostFromForm(form);
            bool wasActive = form == ActiveTabForm;
            ReleaseForm(form, false);
            RemoveEmptyGroups();
            if (host != null && _hosts.Contains(host))
            {
                _activeHost = host;
            }
            UpdateActiveGroup();
            if (wasActive)
            {
                OnActiveTabFormChanged();
            }
        }

        #endregion

        #region Tab groups

        private TabHost AddHost(int index)
        {
            TabHost host = new TabHost();
            host.MDITabPanel.TabClicked += TabPanel_TabClicked;
            host.MDITabPanel.SelectedIndexChanged += TabPanel_SelectedIndexChanged;
            _hosts.Insert(index, host);
            return host;
        }

        /// <summary>Lays the groups out side by side (vertical groups) or one above the other (horizontal groups), with splitters.</summary>
        private void LayoutGroups()
        {
            if (_groupContainer == null)
            {
                return;
            }
            _groupContainer.SuspendLayout();
            _groupContainer.Controls.Clear();
            int count = _hosts.Count;
            Size area = _groupContainer.ClientSize;
            // Docked controls are laid out from the highest index down, so the filling last group
            // is added first and the first group last.
            for (int i = count - 1; i >= 0; i--)
            {
                TabHost host = _hosts[i];
                if (i == count - 1)
                {
                    host.Dock = DockStyle.Fill;
                }
                else
                {
                    if (_groupOrientation == Orientation.Vertical)
                    {
                        host.Dock = DockStyle.Left;
                        host.Width = Math.Max(40, area.Width / count);
                    }
                    else
                    {
                        host.Dock = DockStyle.Top;
                        host.Height = Math.Max(40, area.Height / count);
                    }
                    Splitter splitter = new Splitter();
                    splitter.Dock = host.Dock;
                    splitter.BackColor = SystemColors.ControlDark;
                    _groupContainer.Controls.Add(splitter);
                }
                _groupContainer.Controls.Add(host);
            }
            _groupContainer.ResumeLayout(true);
        }

        private void RemoveEmptyGroups()
        {
            bool changed = false;
            for (int i = _hosts.Count - 1; i >= 0 && _hosts.Count > 1; i--)
            {
                if (_hosts[i].MDITabPanel.TabPages.Count == 0)
                {
                    TabHost host = _hosts[i];
                    host.MDITabPanel.TabClicked -= TabPanel_TabClicked;
                    host.MDITabPanel.SelectedIndexChanged -= TabPanel_SelectedIndexChanged;
                    _hosts.RemoveAt(i);
                    if (_activeHost == host)
                    {
                        _activeHost = _hosts[Math.Min(i, _hosts.Count - 1)];
                    }
                    host.Dispose();
                    changed = true;
                }
            }
            if (changed)
            {
                LayoutGroups();
            }
        }

        private void MovePage(TabPageAdv page, TabHost target)
        {
            Form form = (Form)page.Tag;
            page.TabControl.TabPages.Remove(page);
            target.MDITabPanel.TabPages.Add(page);
            target.MDITabPanel.SelectedTab = page;
            _activeHost = target;
            if (page.Controls.Count > 0 && page.Controls[0].CanFocus)
            {
                page.Controls[0].Focus();
            }
            RemoveEmptyGroups();
            UpdateActiveGroup();
            OnActiveTabFormChanged();
        }

        private void CreateNewGroup(Orientation orientation)
        {
            if (_activeHost == null || _activeHost.MDITabPanel.TabPages.Count < 2)
            {
                return;
            }
            TabPageAdv page = _activeHost.MDITabPanel.SelectedTab;
            if (_hosts.Count == 1)
            {
                _groupOrientation = orientation;
            }
            TabHost newHost = AddHost(_hosts.IndexOf(_activeHost) + 1);
            LayoutGroups();
            MovePage(page, newHost);
        }

        /// <summary>Moves the active tab into a new group below the active group.</summary>
        public void CreateNewHorizontalGroup()
        {
            CreateNewGroup(Orientation.Horizontal);
        }

        /// <summary>Moves the active tab into a new group to the right of the active group.</summary>
        public void CreateNewVerticalGroup()
        {
            CreateNewGroup(Orientation.Vertical);
        }

        /// <summary>Moves the active tab into the next group.</summary>
        public void MoveToNextGroup()
        {
            int index = _hosts.IndexOf(_activeHost);
            if (index >= 0 && index < _hosts.Count - 1 && _activeHost.MDITabPanel.SelectedTab != null)
            {
                MovePage(_activeHost.MDITabPanel.SelectedTab, _hosts[index + 1]);
            }
        }

        /// <summary>Moves the active tab into the previous group.</summary>
        public void MoveToPreviousGroup()
        {
            int index = _hosts.IndexOf(_activeHost);
            if (index > 0 && _activeHost.MDITabPanel.SelectedTab != null)
            {
                MovePage(_activeHost.MDITabPanel.SelectedTab, _hosts[index - 1]);
            }
        }

        /// <summary>Selects the tab of the form and makes its group the active one.</summary>
        public void ActivateTab(Form form)
        {
            TabPageAdv page;
            if (!_pages.TryGetValue(form, out page) || page.TabControl == null)
            {
                return;
            }
            Form previous = ActiveTabForm;
            _activeHost = (TabHost)page.TabControl.Parent;
            page.TabControl.SelectedTab = page;
            UpdateActiveGroup();
            // As a click on the tab, the content gets the focus unless the focus is already in it.
            if (!page.ContainsFocus && page.Controls.Count > 0 && page.Controls[0].CanFocus)
            {
                page.Controls[0].Focus();
            }
            if (previous != form)
            {
                OnActiveTabFormChanged();
            }
        }

        private void UpdateActiveGroup()
        {
            foreach (TabHost host in _hosts)
            {
                host.MDITabPanel.IsActiveGroup = host == _activeHost;
            }
        }

        private void OnActiveTabFormChanged()
        {
            EventHandler handler = ActiveTabFormChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void TabPanel_SelectedIndexChanged(object sender, EventArgs e)
        {
            MDITabPanel panel = (MDITabPanel)sender;
            if (panel.Parent == _activeHost)
            {
                OnActiveTabFormChanged();
            }
        }

        private void TabPanel_TabClicked(object sender, TabClickEventArgs e)
        {
            MDITabPanel panel = (MDITabPanel)sender;
            TabHost host = (TabHost)panel.Parent;
            if (host != _activeHost)
            {
                _activeHost = host;
                UpdateActiveGroup();
                OnActiveTabFormChanged();
            }
            if (e.Page.Controls.Count > 0 && e.Page.Controls[0].CanFocus)
            {
                e.Page.Controls[0].Focus();
            }
            if (e.Button == MouseButtons.Right)
            {
                ShowContextMenu(panel, e.Page, e.Location);
            }
        }

        #endregion

        #region Context menu

        private void CreateContextMenu()
        {
            _contextMenu = new ParentBarItem("TabbedMDIContextMenu");
            _closeItem = AddMenuItem(CloseText, false);
            _newHorizontalItem = AddMenuItem(NewHorizontalText, true);
            _newVerticalItem = AddMenuItem(NewVerticalText, false);
            _moveNextItem = AddMenuItem(MoveNextText, true);
            _movePreviousItem = AddMenuItem(MovePreviousText, false);
            _cancelItem = AddMenuItem(CancelText, true);
        }

        private BarItem AddMenuItem(string text, bool beginGroup)
        {
            BarItem item = new BarItem(text);
            item.BeginGroup = beginGroup;
            item.Click += ContextMenuItem_Click;
            _contextMenu.Items.Add(item);
            return item;
        }

        /// <summary>The popup menu of the tabs; its items keep their texts between popups.</summary>
        public ParentBarItem ContextMenuItem
        {
            get
            {
                if (_contextMenu == null)
                {
                    CreateContextMenu();
                }
                return _contextMenu;
            }
        }

        private void ShowContextMenu(MDITabPanel panel, TabPageAdv page, Point location)
        {
            ParentBarItem menu = GetContextMenu((Form)page.Tag);
            if (menu != null)
            {
                menu.ShowPopup(panel, location);
            }
        }

        /// <summary>
        /// Prepares the tab popup menu for the tab of a form (the form's tab is selected and
        /// ContextMenu_BeforePopup runs). Returns null when the popup was cancelled.
        /// </summary>
        public ParentBarItem GetContextMenu(Form form)
        {
            TabPageAdv page = GetTabPageAdvFromForm(form);
            if (page == null)
            {
                return null;
            }
            ActivateTab(form);
            _contextPage = page;
            ParentBarItem menu = ContextMenuItem;
            CancelEventArgs args = new CancelEventArgs();
            ContextMenu_BeforePopup(menu, args);
            return args.Cancel ? null : menu;
        }

        /// <summary>
        /// Called before the tab popup opens; sets which items apply to the clicked tab. Set Cancel
        /// to keep the popup closed.
        /// </summary>
        protected virtual void ContextMenu_BeforePopup(object sender, CancelEventArgs e)
        {
            if (_contextMenu == null)
            {
                CreateContextMenu();
            }
            int index = _hosts.IndexOf(_activeHost);
            bool canSplit = _activeHost != null && _activeHost.MDITabPanel.TabPages.Count > 1;
            _newHorizontalItem.Visible = canSplit && (_hosts.Count == 1 || _groupOrientation == Orientation.Horizontal);
            _newVerticalItem.Visible = canSplit && (_hosts.Count == 1 || _groupOrientation == Orientation.Vertical);
            _moveNextItem.Visible = index >= 0 && index < _hosts.Count - 1;
            _movePreviousItem.Visible = index > 0;
        }

        private void ContextMenuItem_Click(object sender, EventArgs e)
        {
            if (sender == _closeItem)
            {
                Form form = _contextPage != null ? _contextPage.Tag as Form : ActiveTabForm;
                if (form != null)
                {
                    form.Close();
                }
            }
            else if (sender == _newHorizontalItem)
            {
                CreateNewHorizontalGroup();
            }
            else if (sender == _newVerticalItem)
            {
                CreateNewVerticalGroup();
            }
            else if (sender == _moveNextItem)
            {
                MoveToNextGroup();
            }
            else if (sender == _movePreviousItem)
            {
                MoveToPreviousGroup();
            }
            _contextPage = null;
        }

        #endregion

        #region Other members

        /// <summary>Suspends the layout of the host form; calls nest.</summary>
        public void LockHostFormUpdate()
        {
            if (_mdiContainer != null)
            {
                _lockCount++;
                _mdiContainer.SuspendLayout();
            }
        }

        /// <summary>Resumes the layout suspended by LockHostFormUpdate.</summary>
        public void UnlockHostFormUpdate()
        {
            if (_mdiContainer != null && _lockCount > 0)
            {
                _lockCount--;
                _mdiContainer.ResumeLayout(true);
            }
        }

        /// <summary>Sets the tooltip of the tab of an MDI child.</summary>
        public void SetTooltip(Form mdiChild, string tooltip)
        {
            TabPageAdv page;
            if (_pages.TryGetValue(mdiChild, out page))
            {
                page.ToolTipText = tooltip;
            }
        }

        public TabPageAdv GetTabPageAdvFromForm(Form form)
        {
            TabPageAdv page;
            return (form != null && _pages.TryGetValue(form, out page)) ? page : null;
        }

        public TabHost GetTabHostFromForm(Form form)
        {
            TabPageAdv page = GetTabPageAdvFromForm(form);
            if (page == null || page.TabControl == null)
            {
                return null;
            }
            return page.TabControl.Parent as TabHost;
        }

        /// <summary>
        /// Processes command keys of the attached container: Ctrl+Tab and Ctrl+Shift+Tab select
        /// the next and previous tab, Ctrl+F4 closes the active tab. Returns true when handled.
        /// </summary>
        public virtual bool ProcessCmdKey(Keys keyData, bool isSysKeyDown)
        {
            if (_activeHost == null)
            {
                return false;
            }
            MDITabPanel panel = _activeHost.MDITabPanel;
            if (keyData == (Keys.Control | Keys.F4))
            {
                Form form = ActiveTabForm;
                if (form != null)
                {
                    form.Close();
                }
                return true;
            }
            if ((keyData == (Keys.Control | Keys.Tab) || keyData == (Keys.Control | Keys.Shift | Keys.Tab)) && panel.TabPages.Count > 0)
            {
                int step = (keyData & Keys.Shift) == Keys.Shift ? -1 : 1;
                panel.SelectedIndex = (panel.SelectedIndex + step + panel.TabPages.Count) % panel.TabPages.Count;
                return true;
            }
            return false;
        }

        /// <summary>Stores the tab groups (orientation, forms and selected tab of each group).</summary>
        public bool SaveTabGroupStates(AppStateSerializer serializer)
        {
            serializer.SerializeObject("TabGroups.Orientation", _groupOrientation.ToString());
            serializer.SerializeObject("TabGroups.Count", _hosts.Count);
            for (int i = 0; i < _hosts.Count; i++)
            {
                List<string> names = new List<string>();
                foreach (TabPageAdv page in _hosts[i].MDITabPanel.TabPages)
                {
                    names.Add(GetPersistName((Form)page.Tag));
                }
                serializer.SerializeObject("TabGroups." + i, string.Join("|", names.ToArray()));
                serializer.SerializeObject("TabGroups." + i + ".Selected", _hosts[i].MDITabPanel.SelectedIndex);
            }
            return true;
        }

        /// <summary>
        /// Arranges the tabbed forms into the stored groups. Forms the state does not name stay in
        /// the first group. Returns false when the serializer holds no tab group state.
        /// </summary>
        public bool LoadTabGroupStates(AppStateSerializer serializer)
        {
            object countValue = serializer.DeserializeObject("TabGroups.Count");
            if (countValue == null || _mdiContainer == null)
            {
                return false;
            }
            int count = Convert.ToInt32(countValue);
            object orientation = serializer.DeserializeObject("TabGroups.Orientation");
            _groupOrientation = (orientation != null && orientation.ToString() == Orientation.Vertical.ToString()) ? Orientation.Vertical : Orientation.Horizontal;

            List<Form> remaining = new List<Form>(TabbedForms);
            List<List<Form>> groups = new List<List<Form>>();
            for (int i = 0; i < count; i++)
            {
                List<Form> group = new List<Form>();
                object value = serializer.DeserializeObject("TabGroups." + i);
                string[] names = value == null ? new string[0] : value.ToString().Split('|');
                foreach (string name in names)
                {
                    Form match = remaining.Find(delegate(Form f) { return GetPersistName(f) == name; });
                    if (match != null)
                    {
                        remaining.Remove(match);
                        group.Add(match);
                    }
                }
                groups.Add(group);
            }
            if (groups.Count == 0)
            {
                groups.Add(new List<Form>());
            }
            groups[0].AddRange(remaining);

            // Rebuild the hosts with the stored arrangement.
            List<TabPageAdv> pages = new List<TabPageAdv>();
            foreach (TabHost host in _hosts)
            {
                foreach (TabPageAdv page in host.MDITabPanel.TabPages)
                {
                    host.MDITabPanel.TabPages.Remove(page);
                }
                host.MDITabPanel.TabClicked -= TabPanel_TabClicked;
                host.MDITabPanel.SelectedIndexChanged -= TabPanel_SelectedIndexChanged;
            }
            List<TabHost> oldHosts = new List<TabHost>(_hosts);
            _hosts.Clear();
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].Count == 0 && i > 0)
                {
                    continue;
                }
                TabHost host = AddHost(_hosts.Count);
                foreach (Form form in groups[i])
                {
                    host.MDITabPanel.TabPages.Add(_pages[form]);
                }
                object selected = serializer.DeserializeObject("TabGroups." + i + ".Selected");
                if (selected != null)
                {
                    host.MDITabPanel.SelectedIndex = Convert.ToInt32(selected);
                }
            }
            _activeHost = _hosts[0];
            LayoutGroups();
            foreach (TabHost host in oldHosts)
            {
                host.Dispose();
            }
            UpdateActiveGroup();
            OnActiveTabFormChanged();
            return true;
        }

        private string GetPersistName(Form form)
        {
            return UseFormNameForLayoutPersistence ? form.Name : form.GetType().FullName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _mdiContainer != null && !_mdiContainer.IsDisposed)
            {
                DetachFromMdiContainer(_mdiContainer, false);
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Key filter

        /// <summary>
        /// Hands the key-down messages of the attached container (with Ctrl or Alt held) to
        /// ProcessCmdKey before any control sees them.
        /// </summary>
        private class KeyFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_SYSKEYDOWN = 0x0104;
            private readonly TabbedMDIManager _manager;

            public KeyFilter(TabbedMDIManager manager)
            {
                _manager = manager;
            }

            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
                {
                    return false;
                }
                Keys modifiers = Control.ModifierKeys;
                if ((modifiers & (Keys.Control | Keys.Alt)) == Keys.None || _manager._mdiContainer == null)
                {
                    return false;
                }
                Control control = Control.FromChildHandle(m.HWnd);
                if (control == null || control.TopLevelControl != _manager._mdiContainer)
                {
                    return false;
                }
                Keys keyCode = (Keys)(m.WParam.ToInt64() & 0xFFFF);
                return _manager.ProcessCmdKey(keyCode | modifiers, m.Msg == WM_SYSKEYDOWN);
            }
        }

        #endregion
    }
}
