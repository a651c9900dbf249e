/*
 * A modal WinForms dialog that shows device and DTM information, a list of documentation entries
 * and an editable notes text for one DTM list item. The caller builds it, optionally with an
 * IDTMListItem, and then calls the ShowDialog overload that takes a DeviceProperties. That
 * overload fills each tab page and adds or removes the DTM, documentation and notes pages
 * depending on which data is present, then shows the form modally. Notes are read from the item's
 * custom attribute named by NOTES when the page is filled, and written back only when OK is
 * clicked. The Help button and the form's help request both go through ShowHelp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls
{
    /// <summary>Dialog for the Device Properties.</summary>
    internal class DevicePropertiesDialog : Form
    {
        #region NOTES
        /// <summary> Name of the custom attribute holding the DTM notes </summary>
        private const string NOTES = "Notes";
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the Device Properties Dialog.
        /// </summary>
        internal DevicePropertiesDialog()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DeviceProperties Dialog.
        /// </summary>
        /// <param name="dtmItem">The <see cref="IDTMListItem"/> of the DTM. If <c>null</c>, the notes page is not shown.</param>
        internal DevicePropertiesDialog(IDTMListItem dtmItem)
        {
            // This must run first because it creates every control that the following lines and
            // the Init methods use.
            InitializeComponent();

            // The size reached after the designer resources are applied becomes the floor, so the
            // sizable window cannot shrink below its designed layout.
            MinimumSize = Size;

            // When this is null, InitializeNotesPage removes the notes tab, the DTMNotes getter
            // returns an empty string and the setter does nothing.
            this.m_dtmItem = dtmItem;
            // The Help button is hidden when UtilityManager reports no help for this form.
            this.btnHelp.Visible = UtilityManager.IsHelpAvailableForControl(this);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the device properties dialog.
        /// </summary>
        /// <param name="readOnly">Read Only flag</param>
        /// <param name="deviceProperties">The device properties.</param>
        /// <param name="owner">The parent window handle.</param>
        /// <param name="caption">The dialog caption.</param>
        internal void ShowDialog(Boolean readOnly, DeviceProperties deviceProperties, IWin32Window owner, String caption)
        {
            // Each Init call adds or removes its page every time, so one instance can be shown
            // again with other properties. A page that was removed and is added again goes to the
            // end of the tab collection. For example, the DTM page re-added after the
            // documentation page is still present appears after it. A null deviceProperties throws
            // here, before any page is touched.
            InitializeDTMInfoPage(deviceProperties);
            InitializeDeviceInfoPage(deviceProperties);
            InitializeDocumentationPage(deviceProperties);
            // Runs after the other pages because it depends only on m_dtmItem and readOnly, not on
            // deviceProperties.
            InitializeNotesPage(readOnly);

            Text = caption;
            Icon = deviceProperties.m_deviceIcon;

            // The device page is never removed, so it is always there to be selected first.
            this.dtmInfoTabControl.SelectedTab = this.deviceInfoPage;
            // With OK disabled in read-only mode, btnOk_Click cannot run and the notes are never
            // written, while Close still ends the dialog.
            this.btnOK.Enabled = !readOnly;

            // This calls the base Form.ShowDialog(IWin32Window), not this method, because the
            // parameter lists differ. The returned DialogResult is not used.
            this.ShowDialog(owner);
        }
        #endregion

        #region Eventhandlers
        /// <summary>
        /// Occurs when the user clicks on the Help-button. Shows the help page on
        /// the topic, if any, specified by the Help-Property.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="eventArgs">The event argument.</param>
        void btnHelp_Click(Object sender, EventArgs eventArgs)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Show the help page specified in the Help property for this DTM.
        /// </summary>
        private void ShowHelp()
        {
            try
            {
                // The form's Name, set to "DevicePropertiesDialog" in InitializeComponent, is the
                // key used to find the help topic.
                UtilityManager.ShowHelp(this.Name);
            }
            catch(Exception exc)
            {
                // Exceptions from showing help are logged and not rethrown, so the dialog stays
                // open.
                UtilityManager.LogEntryPointError(exc, this);
            }
        }
        

        /// <summary>
        /// Show the help file.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event argument.</param>
        private void btnShowHelp_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is selected. With no selection the click
            // does nothing.
            if(this.listBoxHelp.SelectedItems.Count > 0)
            {
                // The Tag holds the HelpInfo stored by InitializeDocumentationPage. Any other Tag
                // value gives null and is ignored.
                HelpInfo help = this.listBoxHelp.SelectedItems[0].Tag as HelpInfo;
                if (help != null)
                {
                    help.Run();
                }
            }
        }

        /// <summary>
        /// Changes the Notes attribute and synchronises the Notes attribute to the
        /// opened DTM.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        void btnOk_Click(object sender, EventArgs e)
        {
            // This handler runs before the form closes with btnOK's DialogResult.OK. It stores the
            // whole text through the DTMNotes setter.
            this.DTMNotes = this.textNotes.Text;
        }

        /// <summary>
        /// Event handler when the Documentation ListView size changes.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event argument.</param>
        void OnDocumentationListViewSizeChanged(object sender, EventArgs e)
        {
            // The list has a single column and no header, so stretching that column to the client
            // width lets each entry use the full row.
            listBoxHelp.Columns[0].Width = listBoxHelp.ClientSize.Width;
        }

        /// <summary>
        /// Event handler occurring when the user press Shift+F1.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event argument.</param>
        void OnHelpRequested(object sender, HelpEventArgs args)
        {
            ShowHelp();
            // Marking the event handled stops it from being passed on to a parent control.
            args.Handled = true;
        }
        #endregion

        #region InitMethods
        private void InitializeDeviceInfoPage(DeviceProperties deviceProperties)
        {
            lblDeviceDateValue.Text = deviceProperties.m_deviceDate;
            lblDeviceNameValue.Text = deviceProperties.m_deviceName;
            lblDeviceVendorValue.Text = deviceProperties.m_deviceVendor;
            lblDeviceVersionValue.Text = deviceProperties.m_deviceVersion;
            lblDeviceTypeValue.Text = deviceProperties.m_deviceClassification;

            // m_isBTM selects which resource string becomes the title of the device tab.
            String titleId = deviceProperties.m_isBTM ? "Properties_Block" : "Properties_Device";
            this.deviceInfoPage.Text = UtilityManager.LoadString(titleId);
        }

        private void InitializeDocumentationPage(DeviceProperties deviceProperties)
        {
            // A null array and an empty array are treated the same: the Show Help button is
            // disabled and the page is removed.
            Boolean hasHelp = deviceProperties.m_availableHelp != null
                && deviceProperties.m_availableHelp.Length > 0;

            TabControl.TabPageCollection pages = dtmInfoTabControl.TabPages;
            TabPage documentationPage = this.documentationPage;

            btnShowHelp.Enabled = hasHelp;
            if(hasHelp)
            {
                // Called directly with null arguments, which the handler does not read, so the
                // column width is right before the first layout.
                OnDocumentationListViewSizeChanged(this, null);

                // Clearing first keeps a repeated ShowDialog call from listing the entries twice.
                this.listBoxHelp.Items.Clear();
                // add the help entries to the listview
                foreach (HelpInfo helpInfo in deviceProperties.m_availableHelp)
                {
                    ListViewItem item = new ListViewItem(helpInfo.ToString());
                    // The list has only one column, so the item's own text is what the user sees.
                    item.SubItems.Add(helpInfo.ToString());
                    item.Tag = helpInfo;

                    this.listBoxHelp.Items.Add(item);
                }

                // Items[0] exists because hasHelp requires at least one entry. Selecting it and
                // focusing the list lets Show Help work without a click.
                listBoxHelp.Items[0].Selected = true;
                listBoxHelp.Select();

                // Checking Contains first keeps the page from being added twice.
                if (!pages.Contains(documentationPage))
                {
                    pages.Add(documentationPage);
                }
            }
            else
            {
                if(pages.Contains(documentationPage))
                {
                    pages.Remove(documentationPage);
                }
            }
        }

        private void InitializeDTMInfoPage(DeviceProperties deviceProperties)
        {
            TabControl.TabPageCollection pages = this.dtmInfoTabControl.TabPages;
            // m_fdtVersion alone decides whether the DTM page is shown. The other DTM fields are
            // not checked and may be null.
            if(deviceProperties.m_fdtVersion != null)
            {

                this.lblDtmFDTVersionValue.Text = deviceProperties.m_fdtVersion;
                this.lblDtmDateValue.Text = deviceProperties.m_dtmDate;
                this.lblDtmNameValue.Text = deviceProperties.m_dtmName;
                this.lblDtmVendorValue.Text = deviceProperties.m_dtmVendor;
                this.lblDtmVersionValue.Text = deviceProperties.m_dtmVersion;

                if (!pages.Contains(this.dtmInfoPage))
                {
                    pages.Add(this.dtmInfoPage);
                }
            }
            else
            {
                if(pages.Contains(this.dtmInfoPage))
                {
                    pages.Remove(this.dtmInfoPage);
                }
            }
        }

        private void InitializeNotesPage(Boolean readOnly)
        {
            TabControl.TabPageCollection pages = this.dtmInfoTabControl.TabPages;
            TabPage notesPage = this.notesPage;
            
            // Whether the page is shown depends only on having an item. readOnly only controls
            // whether the text can be edited.
            if (m_dtmItem != null)
            {
                if(!pages.Contains(notesPage))
                {
                    pages.Add(notesPage);
                }

                // Loads the stored notes, or an empty string when the attribute does not exist
                // yet.
                this.textNotes.Text = this.DTMNotes;
                this.textNotes.Enabled = !readOnly;
            }
            else
            {
                if(pages.Contains(notesPage))
                {
                    pages.Remove(notesPage);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the DTM notes.
        /// </summary>
        private String DTMNotes
        {
            get
            {
                // Every path that does not read the attribute returns String.Empty, so callers get
                // text even when there is no item or no notes.
                if (this.m_dtmItem == null)
                {
                    return String.Empty;
                }

                // get the notes attribute
                ICustomAttributes customAttributes = m_dtmItem.CustomAttributes;
                if (customAttributes.Exists(NOTES))
                {
                    return customAttributes[NOTES];
                }

                return String.Empty;
            }

            set
            {
                if (m_dtmItem == null)
                {
                    return;
                }

                // set the notes attribute
                ICustomAttributes customAttributes = m_dtmItem.CustomAttributes;
                // An existing attribute is overwritten. A missing one is created with Add, so the
                // first save creates the attribute.
                if (customAttributes.Exists(NOTES))
                {
                    customAttributes[NOTES] = value;
                }
                else
                {
                    customAttributes.Add(NOTES, value, true);
                }
            }
        }
        #endregion

        #region Designer
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // base.Dispose releases the form and the child controls added to it.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DevicePropertiesDialog));
            this.dtmInfoTabControl = new TabControl();
            this.deviceInfoPage = new TabPage();
            this.lblDeviceTypeValue = new Label();
            this.lblDeviceType = new Label();
            this.lblDeviceVendorValue = new Label();
            this.lblDeviceVendor = new Label();
            this.lblDeviceDateValue = new Label();
            this.lblDeviceDate = new Label();
            this.lblDeviceVersionValue = new Label();
            this.lblDeviceVersion = new Label();
            this.lblDeviceNameValue = new Label();
            this.lblDeviceName = new Label();
            this.dtmInfoPage = new TabPage();
            this.lblDtmFDTVersion = new Label();
            this.lblDtmFDTVersionValue = new Label();
            this.lblDtmVendorValue = new Label();
            this.lblDtmVendor = new Label();
            this.lblDtmDateValue = new Label();
            this.lblDtmDate = new Label();
            this.lblDtmVersionValue = new Label();
            this.lblDtmVersion = new Label();
            this.lblDtmNameValue = new Label();
            this.lblDtmName = new Label();
            this.documentationPage = new TabPage();
            this.listBoxHelp = new ListView();
            this.columnHeaderDocu = new ColumnHeader();
            this.btnShowHelp = new Button();
            this.notesPage = new TabPage();
            this.textNotes = new TextBox();
            this.btnOK = new Button();
            this.btnHelp = new Button();
            this.btnClose = new Button();
            this.dtmInfoTabControl.SuspendLayout();
            this.deviceInfoPage.SuspendLayout();
            this.dtmInfoPage.SuspendLayout();
            this.documentationPage.SuspendLayout();
            this.notesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // dtmInfoTabControl
            // 
            resources.ApplyResources(this.dtmInfoTabControl, "dtmInfoTabControl");
            this.dtmInfoTabControl.AccessibleRole = AccessibleRole.PageTabList;
            this.dtmInfoTabControl.Controls.Add(this.deviceInfoPage);
            this.dtmInfoTabControl.Controls.Add(this.dtmInfoPage);
            this.dtmInfoTabControl.Controls.Add(this.documentationPage);
            this.dtmInfoTabControl.Controls.Add(this.notesPage);
            this.dtmInfoTabControl.Name = "dtmInfoTabControl";
            this.dtmInfoTabControl.SelectedIndex = 0;
            // 
            // deviceInfoPage
            // 
            resources.ApplyResources(this.deviceInfoPage, "deviceInfoPage");
            this.deviceInfoPage.AccessibleRole = AccessibleRole.PageTab;
            this.deviceInfoPage.Controls.Add(this.lblDeviceTypeValue);
            this.deviceInfoPage.Controls.Add(this.lblDeviceType);
            this.deviceInfoPage.Controls.Add(this.lblDeviceVendorValue);
            this.deviceInfoPage.Controls.Add(this.lblDeviceVendor);
            this.deviceInfoPage.Controls.Add(this.lblDeviceDateValue);
            this.deviceInfoPage.Controls.Add(this.lblDeviceDate);
            this.deviceInfoPage.Controls.Add(this.lblDeviceVersionValue);
            this.deviceInfoPage.Controls.Add(this.lblDeviceVersion);
            this.deviceInfoPage.Controls.Add(this.lblDeviceNameValue);
            this.deviceInfoPage.Controls.Add(this.lblDeviceName);
            this.deviceInfoPage.Name = "deviceInfoPage";
            // 
            // lblDeviceTypeValue
            // 
            resources.ApplyResources(this.lblDeviceTypeValue, "lblDeviceTypeValue");
            this.lblDeviceTypeValue.AccessibleRole = AccessibleRole.Text;
            this.lblDeviceTypeValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDeviceTypeValue.FlatStyle = FlatStyle.System;
            this.lblDeviceTypeValue.Name = "lblDeviceTypeValue";
            this.lblDeviceTypeValue.UseMnemonic = false;
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.Name = "lblDeviceType";
            // 
            // lblDeviceVendorValue
            // 
            resources.ApplyResources(this.lblDeviceVendorValue, "lblDeviceVendorValue");
            this.lblDeviceVendorValue.AccessibleRole = AccessibleRole.Text;
            this.lblDeviceVendorValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDeviceVendorValue.FlatStyle = FlatStyle.System;
            this.lblDeviceVendorValue.Name = "lblDeviceVendorValue";
            this.lblDeviceVendorValue.UseMnemonic = false;
            // 
            // lblDeviceVendor
            // 
            this.lblDeviceVendor.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDeviceVendor, "lblDeviceVendor");
            this.lblDeviceVendor.Name = "lblDeviceVendor";
            // 
            // lblDeviceDateValue
            // 
            resources.ApplyResources(this.lblDeviceDateValue, "lblDeviceDateValue");
            this.lblDeviceDateValue.AccessibleRole = AccessibleRole.Text;
            this.lblDeviceDateValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDeviceDateValue.FlatStyle = FlatStyle.System;
            this.lblDeviceDateValue.Name = "lblDeviceDateValue";
            this.lblDeviceDateValue.UseMnemonic = false;
            // 
            // lblDeviceDate
            // 
            this.lblDeviceDate.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDeviceDate, "lblDeviceDate");
            this.lblDeviceDate.Name = "lblDeviceDate";
            // 
            // lblDeviceVersionValue
            // 
            resources.ApplyResources(this.lblDeviceVersionValue, "lblDeviceVersionValue");
            this.lblDeviceVersionValue.AccessibleRole = AccessibleRole.Text;
            this.lblDeviceVersionValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDeviceVersionValue.FlatStyle = FlatStyle.System;
            this.lblDeviceVersionValue.Name = "lblDeviceVersionValue";
            this.lblDeviceVersionValue.UseMnemonic = false;
            // 
            // lblDeviceVersion
            // 
            this.lblDeviceVersion.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDeviceVersion, "lblDeviceVersion");
            this.lblDeviceVersion.Name = "lblDeviceVersion";
            // 
            // lblDeviceNameValue
            // 
            resources.ApplyResources(this.lblDeviceNameValue, "lblDeviceNameValue");
            this.lblDeviceNameValue.AccessibleRole = AccessibleRole.Text;
            this.lblDeviceNameValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDeviceNameValue.FlatStyle = FlatStyle.System;
            this.lblDeviceNameValue.Name = "lblDeviceNameValue";
            this.lblDeviceNameValue.UseMnemonic = false;
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDeviceName, "lblDeviceName");
            this.lblDeviceName.Name = "lblDeviceName";
            // 
            // dtmInfoPage
            // 
            resources.ApplyResources(this.dtmInfoPage, "dtmInfoPage");
            this.dtmInfoPage.AccessibleRole = AccessibleRole.PageTab;
            this.dtmInfoPage.Controls.Add(this.lblDtmFDTVersion);
            this.dtmInfoPage.Controls.Add(this.lblDtmFDTVersionValue);
            this.dtmInfoPage.Controls.Add(this.lblDtmVendorValue);
            this.dtmInfoPage.Controls.Add(this.lblDtmVendor);
            this.dtmInfoPage.Controls.Add(this.lblDtmDateValue);
            this.dtmInfoPage.Controls.Add(this.lblDtmDate);
            this.dtmInfoPage.Controls.Add(this.lblDtmVersionValue);
            this.dtmInfoPage.Controls.Add(this.lblDtmVersion);
            this.dtmInfoPage.Controls.Add(this.lblDtmNameValue);
            this.dtmInfoPage.Controls.Add(this.lblDtmName);
            this.dtmInfoPage.Name = "dtmInfoPage";
            // 
            // lblDtmFDTVersion
            // 
            this.lblDtmFDTVersion.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDtmFDTVersion, "lblDtmFDTVersion");
            this.lblDtmFDTVersion.Name = "lblDtmFDTVersion";
            // 
            // lblDtmFDTVersionValue
            // 
            resources.ApplyResources(this.lblDtmFDTVersionValue, "lblDtmFDTVersionValue");
            this.lblDtmFDTVersionValue.AccessibleRole = AccessibleRole.Text;
            this.lblDtmFDTVersionValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDtmFDTVersionValue.FlatStyle = FlatStyle.System;
            this.lblDtmFDTVersionValue.Name = "lblDtmFDTVersionValue";
            this.lblDtmFDTVersionValue.UseMnemonic = false;
            // 
            // lblDtmVendorValue
            // 
            resources.ApplyResources(this.lblDtmVendorValue, "lblDtmVendorValue");
            this.lblDtmVendorValue.AccessibleRole = AccessibleRole.Text;
            this.lblDtmVendorValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDtmVendorValue.FlatStyle = FlatStyle.System;
            this.lblDtmVendorValue.Name = "lblDtmVendorValue";
            this.lblDtmVendorValue.UseMnemonic = false;
            // 
            // lblDtmVendor
            // 
            this.lblDtmVendor.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDtmVendor, "lblDtmVendor");
            this.lblDtmVendor.Name = "lblDtmVendor";
            // 
            // lblDtmDateValue
            // 
            resources.ApplyResources(this.lblDtmDateValue, "lblDtmDateValue");
            this.lblDtmDateValue.AccessibleRole = AccessibleRole.Text;
            this.lblDtmDateValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDtmDateValue.FlatStyle = FlatStyle.System;
            this.lblDtmDateValue.Name = "lblDtmDateValue";
            this.lblDtmDateValue.UseMnemonic = false;
            // 
            // lblDtmDate
            // 
            this.lblDtmDate.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDtmDate, "lblDtmDate");
            this.lblDtmDate.Name = "lblDtmDate";
            // 
            // lblDtmVersionValue
            // 
            resources.ApplyResources(this.lblDtmVersionValue, "lblDtmVersionValue");
            this.lblDtmVersionValue.AccessibleRole = AccessibleRole.Text;
            this.lblDtmVersionValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDtmVersionValue.FlatStyle = FlatStyle.System;
            this.lblDtmVersionValue.Name = "lblDtmVersionValue";
            this.lblDtmVersionValue.UseMnemonic = false;
            // 
            // lblDtmVersion
            // 
            this.lblDtmVersion.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDtmVersion, "lblDtmVersion");
            this.lblDtmVersion.Name = "lblDtmVersion";
            // 
            // lblDtmNameValue
            // 
            resources.ApplyResources(this.lblDtmNameValue, "lblDtmNameValue");
            this.lblDtmNameValue.AccessibleRole = AccessibleRole.Text;
            this.lblDtmNameValue.BorderStyle = BorderStyle.Fixed3D;
            this.lblDtmNameValue.FlatStyle = FlatStyle.System;
            this.lblDtmNameValue.Name = "lblDtmNameValue";
            this.lblDtmNameValue.UseMnemonic = false;
            // 
            // lblDtmName
            // 
            this.lblDtmName.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.lblDtmName, "lblDtmName");
            this.lblDtmName.Name = "lblDtmName";
            // 
            // documentationPage
            // 
            resources.ApplyResources(this.documentationPage, "documentationPage");
            this.documentationPage.AccessibleRole = AccessibleRole.PageTab;
            this.documentationPage.Controls.Add(this.listBoxHelp);
            this.documentationPage.Controls.Add(this.btnShowHelp);
            this.documentationPage.Name = "documentationPage";
            // 
            // listBoxHelp
            // 
            resources.ApplyResources(this.listBoxHelp, "listBoxHelp");
            this.listBoxHelp.AccessibleRole = AccessibleRole.Table;
            this.listBoxHelp.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderDocu});
            this.listBoxHelp.FullRowSelect = true;
            this.listBoxHelp.GridLines = true;
            this.listBoxHelp.HeaderStyle = ColumnHeaderStyle.None;
            this.listBoxHelp.HideSelection = false;
            this.listBoxHelp.MultiSelect = false;
            this.listBoxHelp.Name = "listBoxHelp";
            this.listBoxHelp.UseCompatibleStateImageBehavior = false;
            this.listBoxHelp.View = View.Details;
            this.listBoxHelp.SizeChanged += new EventHandler(this.OnDocumentationListViewSizeChanged);
            // 
            // columnHeaderDocu
            // 
            resources.ApplyResources(this.columnHeaderDocu, "columnHeaderDocu");
            // 
            // btnShowHelp
            // 
            resources.ApplyResources(this.btnShowHelp, "btnShowHelp");
            this.btnShowHelp.AccessibleRole = AccessibleRole.PushButton;
            this.btnShowHelp.Name = "btnShowHelp";
            this.btnShowHelp.Click += new EventHandler(this.btnShowHelp_Click);
            // 
            // notesPage
            // 
            resources.ApplyResources(this.notesPage, "notesPage");
            this.notesPage.AccessibleRole = AccessibleRole.PageTab;
            this.notesPage.Controls.Add(this.textNotes);
            this.notesPage.Name = "notesPage";
            // 
            // textNotes
            // 
            this.textNotes.AcceptsReturn = true;
            resources.ApplyResources(this.textNotes, "textNotes");
            this.textNotes.AccessibleRole = AccessibleRole.Text;
            this.textNotes.Name = "textNotes";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.AccessibleRole = AccessibleRole.PushButton;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.AccessibleRole = AccessibleRole.PushButton;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.AccessibleRole = AccessibleRole.PushButton;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            // 
            // DevicePropertiesDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AccessibleRole = AccessibleRole.Dialog;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.dtmInfoTabControl);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DevicePropertiesDialog";
            this.ShowInTaskbar = false;
            this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
            this.dtmInfoTabControl.ResumeLayout(false);
            this.deviceInfoPage.ResumeLayout(false);
            this.dtmInfoPage.ResumeLayout(false);
            this.documentationPage.ResumeLayout(false);
            this.notesPage.ResumeLayout(false);
            this.notesPage.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region MemberVariables
        /// <summary>The dtm information class.</summary>
        private IDTMListItem m_dtmItem;

        /// <summary>Required designer variable.</summary>
        private IContainer components;

        /// <summary>
        /// All of these controls are created in InitializeComponent. The *Value labels, textNotes
        /// and listBoxHelp are filled by the Init methods, while the other labels get their
        /// captions from resources.
        /// </summary>
        private Label lblDeviceVersion;
        private Label lblDeviceDate;
        private Label lblDeviceVendor;
        private Label lblDtmVendor;
        private Label lblDtmName;
        private Label lblDtmFDTVersion;
        private Label lblDtmDate;
        private Label lblDtmVersion;
        private TabControl dtmInfoTabControl;
        private TabPage deviceInfoPage;
        private Label lblDeviceTypeValue;
        private Label lblDeviceType;
        private Label lblDeviceVendorValue;
        private Label lblDeviceDateValue;
        private Label lblDeviceVersionValue;
        private Label lblDeviceNameValue;
        private Label lblDeviceName;
        private TabPage dtmInfoPage;
        private Label lblDtmFDTVersionValue;
        private Label lblDtmVendorValue;
        private Label lblDtmDateValue;
        private Label lblDtmVersionValue;
        private Label lblDtmNameValue;
        private TabPage documentationPage;
        private ListView listBoxHelp;
        private ColumnHeader columnHeaderDocu;
        private Button btnShowHelp;
        private TabPage notesPage;
        private TextBox textNotes;
        private Button btnOK;
        private Button btnHelp;
        private Button btnClose;
        #endregion
    }
}
