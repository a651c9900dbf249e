/*
 * Shows a dialog with a list of components on the left and a two-column name/value view of the
 * selected one on the right. The Components setter only stores the array. On Load,
 * FillComponentList adds one display name per info to componentList and the info itself to
 * _displayedComponentInfos, then selects the first row. Each selection change looks up the info at
 * the same index and UpdateDisplay rebuilds the right-hand rows from it. DrawItemHandler paints
 * the list rows itself, using the same index lookup to draw invalid components in red.
 */
namespace Callalor.DDP.AboutBoxManager
{
    using Microsoft.Samples;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Lists components on the left and the selected one's details on the right. Set Components
    /// before the form loads, since the list is filled once on Load.
    /// </summary>
    public class DDPFileInfo : Form
    {
        /// <summary>
        /// Parallel to componentList.Items: entry i here is the info for list item i. Selection and
        /// drawing both index into it.
        /// </summary>
        private ArrayList _displayedComponentInfos;
        /// <summary>
        /// Read only by FillComponentList during Load, so a value set after the form has loaded
        /// does not change the list. A null array leaves the list empty.
        /// </summary>
        private DDPComponentInfo[] _componentInfos;
        /// <summary>
        /// Exposed only through the protected AboutBoxManager property. Nothing else in this class
        /// reads it.
        /// </summary>
        private readonly AboutBoxManager _aboutBoxManager;
        private Label label1;
        private Button button1;
        private Label label2;
        private ListBox componentList;
        private Microsoft.Samples.LocalizationFilter localizationFilter1;
        private ListView fileInformation;
        private Container components;

        /// <summary>
        /// This constructor adds no columns to fileInformation and leaves AboutBoxManager null.
        /// </summary>
        public DDPFileInfo()
        {
            this._displayedComponentInfos = new ArrayList();
            this.InitializeComponent();
        }

        public DDPFileInfo(AboutBoxManager aboutManager)
        {
            this._displayedComponentInfos = new ArrayList();
            this.InitializeComponent();
            this._aboutBoxManager = aboutManager;
            // The first column holds the item name and the second holds its value, matching the
            // two-string rows built by AddItemToList.
            this.fileInformation.Columns.Add(AboutBoxManager.LoadString("ItemColumnHeader"), 150, HorizontalAlignment.Left);
            this.fileInformation.Columns.Add(AboutBoxManager.LoadString("ValueColumnHeader"), 250, HorizontalAlignment.Left);
        }

        private void AddItemToList(string itemName, string itemValue, bool filterBlankValues)
        {
            // Only an exact empty string is skipped; a null value is still added.
            if (filterBlankValues && (itemValue == string.Empty))
            {
                return;
            }
            this.AddItemToList(itemName, itemValue);
        }

        private void AddItemToList(string itemName, string itemValue)
        {
            // The first string becomes the item's text in the first column. The second becomes its
            // subitem in the second column.
            string[] items = new string[] { itemName, itemValue };
            ListViewItem item = new ListViewItem(items);
            this.fileInformation.Items.Add(item);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // button1 is both AcceptButton and CancelButton, so Enter and Escape reach this
            // handler too.
            this.Close();
        }

        private void componentList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = this.componentList.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected.
            if (selectedIndex >= 0)
            {
                // The list-box index can be used directly here because FillComponentList adds each
                // name and its info in the same loop pass, keeping both lists in step.
                DDPComponentInfo info = (DDPComponentInfo) this._displayedComponentInfos[selectedIndex];
                this.UpdateDisplay(info);
            }
        }

        private void DDPFileInfo_Load(object sender, EventArgs e)
        {
            this.FillComponentList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DrawItemHandler(object sender, DrawItemEventArgs e)
        {
            ListBox box = (ListBox) sender;
            Color brushColor = Color.Black;
            // Row height is 1.1 times the font height, truncated: a 13-pixel font gives 14.
            box.ItemHeight = (int) (e.Font.GetHeight() * 1.1);
            // State is a set of flags that can also include Focus and others, so the Selected bit
            // is tested with a mask.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brushColor = Color.White;
            }
            int index = e.Index;
            if (index >= 0)
            {
                DDPComponentInfo info = (DDPComponentInfo) this._displayedComponentInfos[index];
                // Invalid components are drawn in red, which overrides the white used for the
                // selected row.
                if ((info != null) && !info.IsValid)
                {
                    brushColor = Color.Red;
                }
            }
            // Index is -1 when the list has no items; only the background and focus rectangle are
            // drawn then.
            string itemText = (index >= 0) ? box.GetItemText(box.Items[index]) : string.Empty;
            // The background is drawn before the text. For a selected row it is filled with the
            // highlight color, which keeps the white text readable.
            e.DrawBackground();
            e.DrawFocusRectangle();
            using (Brush brush = new SolidBrush(brushColor))
            {
                // Drawing into e.Bounds keeps long names within the row's rectangle.
                e.Graphics.DrawString(itemText, e.Font, brush, e.Bounds);
            }
        }

        private void FillComponentList()
        {
            this._displayedComponentInfos.Clear();
            if (this._componentInfos != null)
            {
                foreach (DDPComponentInfo info in this._componentInfos)
                {
                    // Exact type match. Every other entry is cast to DDPAssemblyComponentInfo, so
                    // entries must be non-null and of one of these two types.
                    if (info.GetType() == typeof(DDPCOMComponentInfo))
                    {
                        string progID = ((DDPCOMComponentInfo) info).ProgID;
                        if (!string.IsNullOrEmpty(progID))
                        {
                            // COM components show their ProgID, or OriginalFilename when it is
                            // null or empty.
                            this.componentList.Items.Add(progID);
                        }
                        else
                        {
                            this.componentList.Items.Add(((DDPCOMComponentInfo) info).OriginalFilename);
                        }
                    }
                    else
                    {
                        this.componentList.Items.Add(((DDPAssemblyComponentInfo) info).File);
                    }
                    // Added right after its list item, so the info has the same index as the row
                    // that shows it.
                    this._displayedComponentInfos.Add(info);
                }
            }
            if (this.componentList.Items.Count > 0)
            {
                // Selecting the first item fills the detail view through SelectedIndexChanged.
                this.componentList.SelectedIndex = 0;
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DDPFileInfo));
            this.label1 = new Label();
            this.componentList = new ListBox();
            this.button1 = new Button();
            this.label2 = new Label();
            this.fileInformation = new ListView();
            this.localizationFilter1 = new Microsoft.Samples.LocalizationFilter();
            base.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.componentList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.componentList.DrawMode = DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.componentList, "componentList");
            this.componentList.Name = "componentList";
            this.componentList.TabIndex = 1;
            this.componentList.DrawItem += new DrawItemEventHandler(this.DrawItemHandler);
            this.componentList.SelectedIndexChanged += new EventHandler(this.componentList_SelectedIndexChanged);
            this.button1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button1.DialogResult = DialogResult.Cancel;
            this.button1.FlatStyle = FlatStyle.System;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.TabIndex = 2;
            this.button1.Click += new EventHandler(this.button1_Click);
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.TabIndex = 4;
            this.fileInformation.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.fileInformation.FullRowSelect = true;
            this.fileInformation.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            resources.ApplyResources(this.fileInformation, "fileInformation");
            this.fileInformation.MultiSelect = false;
            this.fileInformation.Name = "fileInformation";
            this.fileInformation.TabIndex = 2;
            this.fileInformation.UseCompatibleStateImageBehavior = false;
            this.fileInformation.View = View.Details;
            base.AcceptButton = this.button1;
            base.AutoScaleBaseSize = new Size(5, 13);
            base.CancelButton = this.button1;
            resources.ApplyResources(this, "$this");
            base.ControlBox = false;
            base.Controls.Add(this.fileInformation);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.button1);
            base.Controls.Add(this.componentList);
            base.Controls.Add(this.label1);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DDPFileInfo";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            base.Load += new EventHandler(this.DDPFileInfo_Load);
            base.ResumeLayout(false);
        }

        private void UpdateDisplay(DDPComponentInfo info)
        {
            // Clearing first makes a new selection replace the rows instead of adding to the
            // previous component's rows.
            this.fileInformation.Items.Clear();
            // An invalid component leaves the detail list empty.
            if (info.IsValid)
            {
                // This is an exact type comparison, as in FillComponentList, so a type derived
                // from DDPCOMComponentInfo falls through to the assembly cast below.
                if (info.GetType() == typeof(DDPCOMComponentInfo))
                {
                    DDPCOMComponentInfo comInfo = (DDPCOMComponentInfo) info;
                    this.AddItemToList("ProgID", comInfo.ProgID, true);
                    this.AddItemToList("Comment", comInfo.Comments, true);
                    this.AddItemToList("InternalName", comInfo.InternalName, true);
                    this.AddItemToList("OriginalFilename", comInfo.OriginalFilename, true);
                    this.AddItemToList("ProductVersion", comInfo.ProductVersion, true);
                    this.AddItemToList("FileVersion", comInfo.FileVersion, true);
                    this.AddItemToList("ProductName", comInfo.ProductName, true);
                    this.AddItemToList("Company", comInfo.Company, true);
                    this.AddItemToList("SpecialBuild", comInfo.SpecialBuildDescription, true);
                    this.AddItemToList("PrivateBuild", comInfo.PrivateBuildDescription, true);
                    this.AddItemToList("Trademark", comInfo.LegalTrademarks, true);
                    this.AddItemToList("Date", comInfo.Date, true);
                    // Returning here keeps COM infos away from the DDPAssemblyComponentInfo cast
                    // below.
                    return;
                }
                DDPAssemblyComponentInfo assemblyInfo = (DDPAssemblyComponentInfo) info;
                this.AddItemToList("File", assemblyInfo.File, true);
                this.AddItemToList("Title", assemblyInfo.Title, true);
                this.AddItemToList("Description", assemblyInfo.Description, true);
                this.AddItemToList("Configuration", assemblyInfo.Configuration, true);
                this.AddItemToList("Product", assemblyInfo.Product, true);
                this.AddItemToList("Copyright", assemblyInfo.Copyright, true);
                // The row is labelled FileVersion but shows the assembly info's Version property.
                this.AddItemToList("FileVersion", assemblyInfo.Version, true);
                this.AddItemToList("Date", assemblyInfo.Date, true);
            }
        }

        /// <summary>
        /// Write-only: there is no getter. It must be set before Load to have any effect.
        /// </summary>
        public DDPComponentInfo[] Components
        {
            set
            {
                this._componentInfos = value;
            }
        }

        protected AboutBoxManager AboutBoxManager
        {
            get
            {
                return this._aboutBoxManager;
            }
        }
    }
}
