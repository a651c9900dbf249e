using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
    /// <summary>
    /// Summary description for DTMCatalogCtrl.
    /// </summary>
    public class DTMCatalogCtrl : System.Windows.Forms.UserControl
    {
        #region Standard Images
        /// <summary>
        /// These are positions in m_stdImageList. GetImageIndexForTree and SetImageType map DTMType
        /// values to them, so they must follow the image order in that list's image stream.
        /// </summary>
        private const int m_StdImage_CommDevice = 0;
        private const int m_StdImage_FieldDevice = 1;
        private const int m_StdImage_GatewayDevice = 2;
        private const int m_StdImage_ModuleDevice = 3;
        private const int m_StdImage_BlockDevice = 4;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Description of QuerySelectionChangedEventHandler.
        /// </summary>
        public delegate bool DTMCatalogCtrlQuerySelectionChangedEventHandler(object sender, int index);
        /// <summary>
        /// Description of OnQuerySelectionChanged event.
        /// </summary>
        public event DTMCatalogCtrlQuerySelectionChangedEventHandler OnQuerySelectionChanged;

        /// <summary>
        /// Description of TreeSelectionChangedEventHandler.
        /// </summary>
        public delegate bool DTMCatalogCtrlTreeSelectionChangedEventHandler(object sender, object newTreeSelection);
        /// <summary>
        /// Description of OnTreeSelectionChanged event.
        /// </summary>
        public event DTMCatalogCtrlTreeSelectionChangedEventHandler OnTreeSelectionChanged;

        /// <summary>
        /// Description of ListSelectionChangedEventHandler.
        /// </summary>
        public delegate bool DTMCatalogCtrlListSelectionChangedEventHandler(object sender, ListView.SelectedListViewItemCollection selectedItems);
        /// <summary>
        /// Description of OnListSelectionChanged event.
        /// </summary>
        public event DTMCatalogCtrlListSelectionChangedEventHandler OnListSelectionChanged;

        /// <summary>
        /// Description of ListDoubleClickEventHandler.
        /// </summary>
        public delegate bool DTMCatalogCtrlListDoubleClickEventHandler(object sender, ListView.SelectedListViewItemCollection selectedItems);
        /// <summary>
        /// Description of OnListDoubleClick event.
        /// </summary>
        public event DTMCatalogCtrlListDoubleClickEventHandler OnListDoubleClick;

        /// <summary>
        /// Delegate used to fill the list in the UI thread.
        /// </summary>
        private delegate void DTMCatalogCtrlSetListDataEventHandler(object sender, object[] rows);

        /// <summary>
        /// Delegate used to fill the tree in the UI thread.
        /// </summary>
        private delegate void DTMCatalogCtrlSetTreeDataEventHandler(object sender, int selectedQuery);
        #endregion Event Handlers

        #region Private members

        /// <summary>
        /// Display texts, in the same order as the combo items.
        /// </summary>
        protected ArrayList m_texts;

        /// <summary>
        /// Resource ids in combo order. Only the parameterless FillQueryType sets this; the list
        /// overload leaves it unchanged.
        /// </summary>
        protected ArrayList m_queries;

        /// <summary>
        /// Queried on every query change, so it must be set through SetDataControl before
        /// FillQueryType.
        /// </summary>
        protected IDTMCatalog m_dtmCatalog;

        private System.Globalization.CultureInfo m_cultureInfo;

        private System.Resources.ResourceManager m_resourceManager;

        private MyListViewSorter m_sorter;

        /// <summary>
        /// SetImageType treats a negative index from GetImageIndex as no match.
        /// </summary>
        private IconDataSearch m_iconDataSearcher;

        #endregion


        #region Windows controls
        protected System.Windows.Forms.Splitter m_splitter;
        public System.Windows.Forms.TreeView m_treeSelection;
        protected PictureBox m_pictureBox;
        protected System.Windows.Forms.GroupBox m_groupBoxQuery;
        public System.Windows.Forms.ComboBox m_comboBoxQuery;
        public System.Windows.Forms.Label m_queryLabel;
        public System.Windows.Forms.ListView m_listViewDeviceType;
        private ImageList m_stdImageList;
        private System.ComponentModel.IContainer components;
        #endregion


        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public DTMCatalogCtrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Clear 
            ClearData();

            // Create user specific data
            m_sorter = new MyListViewSorter();

            // Add to list views
            m_listViewDeviceType.ListViewItemSorter = m_sorter;
            // One image list serves the list, the tree and m_iconDataSearcher. SelectTreeData
            // detaches it from the tree for every query except the first.
            m_listViewDeviceType.LargeImageList = m_stdImageList;
            m_listViewDeviceType.SmallImageList = m_stdImageList;
            m_treeSelection.ImageList = m_stdImageList;

            // Create search
            m_iconDataSearcher = new IconDataSearch(m_stdImageList);
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Add a list of selections to the query category.
        /// </summary>
        /// <param name="list">List of items</param>
        /// <param name="selectedIndex">Index to be selected</param>
        public virtual void FillQueryType(ArrayList list,int selectedIndex)
        {
            // Create a new text array
            m_texts = new ArrayList();

            // Start updating the control
            m_comboBoxQuery.BeginUpdate();

            // Clear current list
            m_comboBoxQuery.Items.Clear();

            // Add all the text categories
            foreach(string s in list)
            {
                m_comboBoxQuery.Items.Add(s);
                // m_texts mirrors the combo items in the same order. The index set below raises
                // SelectedIndexChanged. An index outside 0 to 4 makes SelectTreeData return null,
                // which leaves the tree empty.
                m_texts.Add(s);
            }

            // Set the index
            m_comboBoxQuery.SelectedIndex = selectedIndex;

            // Finish updating
            m_comboBoxQuery.EndUpdate();
        }

        /// <summary>
        /// Add a list of selections to the query category.
        /// </summary>
        public virtual void FillQueryType()
        {
            // Create resource ids
            m_queries = new ArrayList();
            m_texts = new ArrayList();

            // Order is significant. The combo index is passed straight to SelectTreeData, whose
            // cases 0 to 4 assume exactly this sequence.
            m_queries.Add("frmCatalog001"); // DTM Type Query
            m_queries.Add("frmCatalog002"); // Device Vendor Query
            m_queries.Add("frmCatalog003"); // Device Classification Query
            m_queries.Add("frmCatalog004"); // Protocol Query
            m_queries.Add("frmCatalog005"); // DTM Info Query

            // Create text versions
            foreach(string resId in m_queries)
            {
                m_texts.Add(GetResString(resId));
            }
            // Start updating the control
            m_comboBoxQuery.BeginUpdate();

            // Clear current list
            m_comboBoxQuery.Items.Clear();

            // Add all the text categories
            foreach(string s in m_texts)
            {
                m_comboBoxQuery.Items.Add(s);
            }

            // Set the index
            m_comboBoxQuery.SelectedIndex = 0;

            // Finish updating
            m_comboBoxQuery.EndUpdate();
        }

        /// <summary>
        /// This sets up the resource manager, current culture, and catalog reference.
        /// The catalog must be already set up for use at that point.
        /// </summary>
        /// <param name="dtmCat">Catalog</param>
        /// <param name="resManager">Resource manager.</param>
        /// <param name="cultInfo">Culture information.</param>
        public void SetDataControl(IDTMCatalog dtmCat, ResourceManager resManager, System.Globalization.CultureInfo cultInfo)
        {
            // Set up
            m_resourceManager = resManager;
            m_cultureInfo = cultInfo;
            m_dtmCatalog = dtmCat;
            // Loaded through GetResString, which falls back to the control's own resource file
            // when resManager is null.
            m_queryLabel.Text = GetResString("DTMCatalogCtrlQuery");
        }

        /// <summary>
        /// Clear all data in the control and internal variables.
        /// </summary>
        public void ClearData()
        {
            m_comboBoxQuery.Items.Clear();
            m_comboBoxQuery.Text = string.Empty;
            // In the constructor this removes the sample nodes and items added in
            // InitializeComponent. ListView.Clear also removes the columns, which
            // SetDeviceTypeInList recreates.
            m_treeSelection.Nodes.Clear();
            m_listViewDeviceType.Clear();
        }

        /// <summary>
        /// GetSelectedData will return the selected data item chosen in the list view.
        /// </summary>
        /// <returns>Data selected</returns>
        public OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfo GetSelectedDataInfo()
        {
            // Get the selected list view items
            ListView.SelectedListViewItemCollection selectedItems = m_listViewDeviceType.SelectedItems;

            // MultiSelect is false, so at most one item is selected, and its Tag is returned.
            foreach(ListViewItem item in selectedItems)
            {
                return (DeviceTypeInfo)item.Tag;
            }
            // If not found return null
            return null;
        }
        #endregion

        #region Protected Methods
        #region Event Handler
        /// <summary>
        /// ComboBoxQuery_SelectedIndexChanged will update the list with the correct data
        /// depending on the type of query. In the event that anyone wants to subvert the
        /// default code, the event will notify them first.
        /// </summary>
        protected virtual void ComboBoxQuery_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = m_comboBoxQuery.SelectedIndex;

            // Send event first for cancel
            if (OnQuerySelectionChanged != null &&
                OnQuerySelectionChanged(this, index) == true )
            {
                // With several subscribers, only the last handler's return value is seen. True
                // skips the default fill and leaves the tree unchanged.
                return;
            }

            // Update list with information
            try
            {
                m_treeSelection.BeginUpdate();

                // Clear list
                m_treeSelection.Nodes.Clear();

                // Need to delegate this to the UI thread
                DTMCatalogCtrlSetTreeDataEventHandler setDataDelegate = new DTMCatalogCtrlSetTreeDataEventHandler(SetRowDataInTree);
                if (setDataDelegate != null)
                { 
                    try
                    { 
                        // Both handlers run on the UI thread, so the delegate is called directly
                        // (Mono: EndInvoke on the UI thread for its own BeginInvoke never returns).
                        // The tree is therefore filled before the finally block picks the first
                        // node and calls EndUpdate.
                        setDataDelegate(this, index);
                    }
                    catch (Exception ex)
                    {
                        DisplayError(ex);
                    }
                }
            }
            finally
            {
                if (m_treeSelection.Nodes.Count > 0)
                {
                    // Selecting the first node raises AfterSelect, which loads that group's device
                    // types into the list. With an empty tree nothing is selected, and the list
                    // keeps its previous rows.
                    m_treeSelection.SelectedNode = m_treeSelection.Nodes[0];
                }

                // Finish updating
                m_treeSelection.EndUpdate();
            }
        }

        /// <summary>
        /// ListView_SelectedIndexChanged will pass the event to the container.
        /// The container is responsible for enabling buttons.
        /// </summary>
        protected virtual void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Call the event
            if (OnListSelectionChanged != null)
            {
                // SelectedItems is the list's live collection, not a copy.
                OnListSelectionChanged(this,m_listViewDeviceType.SelectedItems);
            }
        }

        /// <summary>
        /// ListView_DoubleClick will pass the event to the container.
        /// This will usually mean adding a device to the DTM.
        /// </summary>
        protected virtual void ListView_DoubleClick(object sender, System.EventArgs e)
        {
            // Call the event
            if (OnListDoubleClick != null)
            {
                OnListDoubleClick(this,m_listViewDeviceType.SelectedItems);
            }
        }

        /// <summary>
        /// ListView_ColumnClick will fold the list up or down on the column.
        /// </summary>
        protected virtual void ListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Sort values in both views
            MyColumnHeader col = (MyColumnHeader)m_listViewDeviceType.Columns[e.Column];
            // Columns are created only in SetDeviceTypeInList, always as MyColumnHeader, which
            // this cast relies on.
            if (col == null)
            {
                return;
            }

            // The first click on a column sorts ascending, and each later click toggles the order.
            switch(col.Sort)
            {
                case SortOrder.Ascending:
                    col.Sort = SortOrder.Descending;
                    break;

                case SortOrder.Descending:
                case SortOrder.None:
                    col.Sort = SortOrder.Ascending;
                    break;

                default:
                    break;
            }
            
            // Resort on that column
            m_sorter.Column = e.Column;
            m_sorter.MyColumn = col;
            m_listViewDeviceType.Sort();
        }

        /// <summary>
        /// TreeSelection_AfterSelect will populate the list based and notify the container so it
        /// can enable or disable the OK button.
        /// </summary>
        protected virtual void TreeSelection_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Check if object is valid
            if (e == null || e.Node == null || e.Node.Tag == null)
            {
                // Untagged nodes are ignored, and the list keeps its current rows.
                return;
            }

            // Get the current tag
            object val = e.Node.Tag;

            // Send event for cancel
            if ( OnTreeSelectionChanged != null && 
                 OnTreeSelectionChanged(this,val) == true )
            {
                // True skips loading the list for this node.
                return;
            }

            // Get the device type list based on the query and item selected
            DeviceTypeInfo[] devTypes = GetDeviceTypeList(val);

            // Need to delegate this to the UI thread
            DTMCatalogCtrlSetListDataEventHandler setDataDelegate = new DTMCatalogCtrlSetListDataEventHandler(SetValidListData);
            if (setDataDelegate != null)
            { 
                // Update list with information
                try
                {
                    m_listViewDeviceType.BeginUpdate(); 

                    // Clear list
                    m_listViewDeviceType.Items.Clear();

                    // As with the tree, SetValidListData is called directly (Mono: EndInvoke on
                    // the UI thread never returns), so the rows are in place before EndUpdate.
                    setDataDelegate(this, devTypes);
                }
                finally
                {
                    m_listViewDeviceType.EndUpdate();
                 }
            }
        }
        #endregion Event Handling

        #region Utility methods
        /// <summary>
        /// Description to get a protocol list.
        /// </summary>
        /// <param name="info">DTM information block</param>
        /// <returns>String of protocols</returns>
        protected virtual string GetProtocolList(DTMInfo info)
        {            
            // Build a protocol list
            StringBuilder protStr = new StringBuilder();
            
            // Get device types
            DeviceTypeInfo[] devs = info.DeviceTypes;

            // The builder is shared across device types, so all names are joined into one list and
            // repeats are kept. For example, A supporting X and requiring Y, plus B supporting X,
            // give "X, Y, X".
            foreach(DeviceTypeInfo d in devs)
            {
                MakeProtocolList(d,ref protStr);
            }
            return protStr.ToString();            
        }

        /// <summary>
        /// Description to get a protocol list.
        /// </summary>
        /// <param name="info">Device type information.</param>
        /// <returns>String of protocols</returns>
        protected virtual string GetProtocolList(DeviceTypeInfo info)
        {
            // Build a protocol list
            StringBuilder protStr = new StringBuilder();

            MakeProtocolList(info,ref protStr);
            return protStr.ToString();            
        }

        /// <summary>
        /// Description to set a Device in the list.
        /// </summary>
        /// <param name="info">Device information block</param>
        protected virtual void SetDeviceTypeInList(DeviceTypeInfo[] info)
        {
            // Set Column headers
            m_listViewDeviceType.Columns.Clear();
            // Columns show only in Details view; the designer starts the list in List view.
            m_listViewDeviceType.View = System.Windows.Forms.View.Details;

            // Widths are a quarter, an eighth, an eighth and a half of the current list width,
            // which fills it. For example, 400 pixels gives 100, 50, 50 and 200, with integer
            // division.
            m_listViewDeviceType.Columns.Add(new MyColumnHeader(GetResString("DTMCatalogCtrl005"),     // Name
                                                                m_listViewDeviceType.Width/4, HorizontalAlignment.Left));
            m_listViewDeviceType.Columns.Add(new MyColumnHeader(GetResString("DTMCatalogCtrl006"),     // Version
                                                                m_listViewDeviceType.Width/8, HorizontalAlignment.Left));
            m_listViewDeviceType.Columns.Add(new MyColumnHeader(GetResString("DTMCatalogCtrl007"),     // Date
                                                                m_listViewDeviceType.Width/8, HorizontalAlignment.Left));
            m_listViewDeviceType.Columns.Add(new MyColumnHeader(GetResString("DTMCatalogCtrl008"),     // Vendor Name
                                                                m_listViewDeviceType.Width/2, HorizontalAlignment.Left));
            foreach(DeviceTypeInfo dt in info)
            {
                // Subitem order must match the four columns above. MyListViewSorter indexes
                // subitems by column number, so every row needs all four. dt.Vendor must not be
                // null.
                string[] row = new string[] { dt.Name,
                                              dt.Version,
                                              dt.Date,
                                              dt.Vendor.Name };

                ListViewItem newItem = new ListViewItem(row);
                m_listViewDeviceType.Items.Add(newItem);
                // GetSelectedDataInfo and the drag in ListViewDeviceType_MouseDown cast this Tag
                // back to DeviceTypeInfo.
                newItem.Tag = dt;

                // Set the image type for the item
                SetImageType(newItem,dt);
            }

            // Hilight the first item
            // get current selection
            ListView.SelectedListViewItemCollection selected = m_listViewDeviceType.SelectedItems;
            if (selected.Count <= 0 && m_listViewDeviceType.Items.Count > 0)
            {
                ListViewItem sel = m_listViewDeviceType.Items[0];
                // This raises SelectedIndexChanged, so OnListSelectionChanged subscribers see a
                // selection without a click.
                sel.Selected = true;
            }

            // Refresh screen so newly set items will be visible
            m_listViewDeviceType.Refresh();
        }

        /// <summary>
        /// Description to get the tree name.
        /// </summary>
        /// <param name="dataType">Type for name to get</param>
        /// <returns>String displayed in the tree</returns>
        protected virtual string GetNameForTree(object dataType)
        {
            string name = string.Empty;
            // Types are matched exactly, so a subclass of a listed type gets an empty name.
            // dataType must not be null.
            Type curType = dataType.GetType();

            if (curType == typeof(DTMVendorInfo))
            {
                name = ((DTMVendorInfo)dataType).Name;
            }
            else if (curType == typeof(DeviceVendorInfo))
            {
                name = ((DeviceVendorInfo)dataType).Name;
            }
            else if (curType == typeof(DeviceClassificationInfo))
            {
                // Get staic text from resources
                string text= "DeviceClassification_{0}";
                // The key is built from the ID, so ID 3 looks up "DeviceClassification_3". Every
                // ID shown needs a matching resource entry.
                name = string.Format(text,((DeviceClassificationInfo)dataType).ClassificationID);
                name = GetResString(name);
            }
            else if (curType == typeof(ProtocolInfo))
            {
                name = ((ProtocolInfo)dataType).Name;
            }
            else if (curType == typeof(DTMInfo))
            {
                name = ((DTMInfo)dataType).Name;
            }
            else if (curType == typeof(DeviceTypeInfo))
            {
                name = ((DeviceTypeInfo)dataType).Name;
            }
            else if (curType == typeof(DTMTypeInfo))
            {
                // Get staic text from resources
                string text = "DTMType_{0}";
                // Type holds a DTMType member name, so "eFieldDevice" looks up
                // "DTMType_eFieldDevice". GetImageIndexForTree parses the same string as a
                // DTMType.
                name = string.Format(text,((DTMTypeInfo)dataType).Type);
                name = GetResString(name);
            }
            return name;
        }

        /// <summary>
        /// Description to get the image for the tree.
        /// </summary>
        /// <param name="dataType">Type for tree search.</param>
        /// <param name="bSelected">Select or not</param>
        /// <returns>Returns -1 if default, otherwise the image index</returns>
        protected virtual int GetImageIndexForTree(object dataType,bool bSelected)
        {
            Type curType = dataType.GetType();

            // Enum.Parse below throws ArgumentException if Type is not a DTMType member name. Only
            // DTMTypeInfo gets an icon; every other type and any unmatched member returns -1.
            if (curType == typeof(DTMTypeInfo))
            {
                // Get DTM type from string
                DTMType type = (DTMType)Enum.Parse(typeof(DTMType),((DTMTypeInfo)dataType).Type);
                switch(type)
                {
                    case DTMType.etCommDevice:
                        return m_StdImage_CommDevice;

                    case DTMType.eFieldDevice:
                        return m_StdImage_FieldDevice;

                    case DTMType.eGatewayDevice:
                        return m_StdImage_GatewayDevice;

                    case DTMType.eModuleDevice:
                        return m_StdImage_ModuleDevice;

                    case DTMType.eBlockDevice:
                        return m_StdImage_BlockDevice;

                }
            }
            return -1;
        }

        /// <summary>
        /// Description to select a specific data type.
        /// </summary>
        /// <param name="selectedQuery">Query that is the type of selection</param>
        /// <returns>Objects of type associated with selection</returns>
        protected virtual object[] SelectTreeData(int selectedQuery)
        {
            object[] info = null;
            // Only DTM type nodes (case 0) get icons from GetImageIndexForTree, so the image list
            // is detached for every other query and reattached only there. Any index outside 0 to
            // 4 returns null.
            m_treeSelection.ImageList = null;

            switch(selectedQuery)
            {
                case 0:
                    info = m_dtmCatalog.DTMTypeQuery(string.Empty,string.Empty);
                    m_treeSelection.ImageList = m_stdImageList;
                    break;

                case 1:
                    info = m_dtmCatalog.DeviceVendorQuery(string.Empty,string.Empty);
                    break;

                case 2:
                    info = m_dtmCatalog.DeviceClassificationQuery(string.Empty,string.Empty);
                    break;

                case 3:
                    info = m_dtmCatalog.ProtocolQuery(string.Empty,string.Empty);
                    break;

                case 4:
                    info = m_dtmCatalog.DTMInfoQuery(string.Empty,string.Empty);
                    break;
            }
            return info;
        }

        /// <summary>
        /// Description to set the rows in the list.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="selectedQuery">Query as selected by the sort.</param>
        protected virtual void SetRowDataInTree(object sender,int selectedQuery)
        {
            // Update tree with new query
            object[] info = SelectTreeData(selectedQuery);
            // A null or empty result leaves the tree empty.
            if (info == null || info.Length <= 0)
            {
                return;
            }

            // Add tree nodes
            foreach(object data in info)
            {
                string name = GetNameForTree(data);
                TreeNode node = new TreeNode(name);
                m_treeSelection.Nodes.Add(node);

                // This Tag is the object later passed to OnTreeSelectionChanged and
                // GetDeviceTypeList. An index of -1 falls back to the tree's own ImageIndex.
                node.Tag = data;
                node.SelectedImageIndex = GetImageIndexForTree(data,true);
                node.ImageIndex = GetImageIndexForTree(data,false);
            }
        }

        /// <summary>
        /// Description to handle exception in the control.
        /// </summary>
        /// <param name="caughtExcept">Exception caught</param>
        protected void DisplayError(Exception caughtExcept)
        {
            // StringBuilder treats a null Source as empty; the text then starts with ": ".
            string errorStr = new StringBuilder(caughtExcept.Source).Append(": ")
                                .Append(caughtExcept.Message).Append("\n")
                                .Append("Error location:\n")
                                .Append(caughtExcept.StackTrace).ToString();

            MessageBox.Show(this.Parent,errorStr,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
        }
        #endregion Utility methods

        #region Private methods
        /// <summary>
        /// Description to set the valid data in the view.
        /// This method only executes in the UI thread as a delegate (SetValidListDataEventHandler).
        /// </summary>
        /// <param name="sender">Who sent the event</param>
        /// <param name="info">DeviceTypes to be added to the view.</param>
        private void SetValidListData(object sender,object[] info)
        {
            // Check if it has valid data
            if (info == null)
            {
                return;
            }

            // Bring to the UI for display
            SetDeviceTypeInList((DeviceTypeInfo[])info);
        }
        #endregion

        #region Virtual methods
        /// <summary>
        /// GetDeviceTypeList will return a list of device types
        /// depending on the type of object.
        /// </summary>
        /// <param name="filterInfo">Information to create the Device query.</param>
        /// <returns>Array of DeviceTypeInformation.</returns>
        private DeviceTypeInfo[] GetDeviceTypeList(object filterInfo)
        {
            // Check type
            Type myType = filterInfo.GetType();
            DeviceTypeInfo[] devTypes = null;

            // Types are matched exactly here too. Any other type, such as DTMVendorInfo or
            // DeviceTypeInfo, returns null, and SetValidListData then leaves the cleared list
            // empty.
            if (myType == typeof(DeviceVendorInfo)) 
            {
                DeviceVendorInfo info = filterInfo as DeviceVendorInfo;
                devTypes = info.DeviceTypes;
            }
            else if (myType == typeof(DeviceClassificationInfo))
            {
                DeviceClassificationInfo info = filterInfo as DeviceClassificationInfo;
                devTypes = info.DeviceTypes;
            }
            else if (myType == typeof(ProtocolInfo))
            {
                ProtocolInfo info = (ProtocolInfo)filterInfo;

                // Get device types
                int requiringCount = info.DevicesRequiringProtocol.Length;
                int supportingCount = info.DevicesSupportingProtocol.Length;
                // Allocate the space
                devTypes = new DeviceTypeInfo[requiringCount+supportingCount];

                // Copy devices requiring protocol
                Array.Copy(info.DevicesRequiringProtocol,0,devTypes,0,requiringCount);

                // Copy devices supporting
                Array.Copy(info.DevicesSupportingProtocol,0,devTypes,requiringCount,supportingCount);
            }
            else if (myType == typeof(DTMInfo))
            {
                devTypes = (filterInfo as DTMInfo).DeviceTypes;
            }
            else if (myType == typeof(DTMTypeInfo))
            {
                devTypes = (filterInfo as DTMTypeInfo).DeviceTypes;
            }
            return devTypes;
        }
        #endregion
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// GetResString will return a resource string
        /// based on a supplied resource id.
        /// </summary>
        /// <param name="resourceId">Resource identifier</param>
        /// <returns>String from resource.</returns>
        private string GetResString(string resourceId)
        {
            string resString = string.Empty;
            // Get the string from the resource
            // If neccessary create the resource manager
            if (m_resourceManager == null)
            {
                // Created on first use when SetDataControl has not supplied a manager or supplied
                // null.
                m_resourceManager = new ResourceManager("OEMFDTContainer.Controls.Resources.frmCatalog", Assembly.GetExecutingAssembly());
            }

            // If failure then put in the text instead
            resString = "##" + m_resourceManager.BaseName + ":" + resourceId;

            // Get the string
            try
            {
                resString = m_resourceManager.GetString(resourceId, m_cultureInfo) ?? resString;
            }
            catch{}
            return resString;
        }

        /// <summary>
        /// Description to build a list of protocols supported.
        /// </summary>
        /// <param name="info">Device type information</param>
        /// <param name="protStr">Protocol string that is being added to.</param>
        private void MakeProtocolList(DeviceTypeInfo info,ref StringBuilder protStr)
        {
            // Get each value separated by comma
            foreach(ProtocolInfo p in info.SupportedProtocols)
            {
                // The separator depends on the builder being non-empty, not on the loop position,
                // so it also falls between names from different device types. Supported names come
                // before required ones.
                if (protStr.Length > 0)
                {
                    protStr.Append(", ");
                }
                protStr.Append(p.Name);
            }

            // Get the required protocols
            foreach(ProtocolInfo p in info.RequiredProtocols)
            {
                if (protStr.Length > 0)
                {
                    protStr.Append(", ");
                }
                protStr.Append(p.Name);
            }
        }

        /// <summary>
        /// Description to set the image type for the item.
        /// This call will search the list of images 
        /// </summary>
        /// <param name="item">List view item</param>
        /// <param name="line">Line of information for the device.</param>
        private void SetImageType(ListViewItem item, DeviceTypeInfo line)
        {
            // Find the image in the set - if there
            int iImage = m_iconDataSearcher.GetImageIndex(line.DeviceIcon);
            if (iImage < 0)
            { 
                // With no matching icon, a standard image is chosen by DTMType. Block devices and
                // any other type return early and keep the item's default image index.
                switch (line.DTMType)
                {
                    case DTMType.etCommDevice:
                        iImage = m_StdImage_CommDevice;
                        break;

                    case DTMType.eFieldDevice:
                        iImage = m_StdImage_FieldDevice;
                        break;

                    case DTMType.eBlockDevice:
                        return;

                    case DTMType.eGatewayDevice:
                        iImage = m_StdImage_GatewayDevice;
                        break;

                    case DTMType.eModuleDevice:
                        iImage = m_StdImage_ModuleDevice;
                        break;

                    default:
                        return;
                }
            }
            item.ImageIndex = iImage;
        }

        /// <summary>
        /// Description to handle the mouse down event in the list view.
        /// </summary>
        private void ListViewDeviceType_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) 
        {
            if (e.Button == MouseButtons.Left)
            {
                // The drag uses the item already selected. DoDragDrop blocks until the drop ends
                // and offers only a copy; focus then returns to the list.
                DeviceTypeInfo dev = GetSelectedDataInfo();
                if (dev != null)
                {
                    //Data wrapper for drag drop
                    DataObject dragData = new DataObject(new DTMDeviceTypeInfo(dev));

                    // Do Drag and drop
                    m_listViewDeviceType.DoDragDrop(dragData,DragDropEffects.Copy);

                    // Regain focus
                    m_listViewDeviceType.Focus();
                }
            }
        }
        #endregion


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DTMCatalogCtrl));
            System.Windows.Forms.ListViewItem listViewItemCol1;
			System.Windows.Forms.ListViewItem listViewItemCol2;
			System.Windows.Forms.ListViewItem listViewItemCol3;
			this.m_groupBoxQuery = new System.Windows.Forms.GroupBox();
			this.m_comboBoxQuery = new System.Windows.Forms.ComboBox();
			this.m_queryLabel = new System.Windows.Forms.Label();
			this.m_treeSelection = new System.Windows.Forms.TreeView();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.m_stdImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_listViewDeviceType = new System.Windows.Forms.ListView();
			this.m_groupBoxQuery.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_groupBoxQuery
			// 
			this.m_groupBoxQuery.Controls.Add(this.m_comboBoxQuery);
			this.m_groupBoxQuery.Controls.Add(this.m_queryLabel);
			this.m_groupBoxQuery.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_groupBoxQuery.Location = new System.Drawing.Point(0, 0);
			this.m_groupBoxQuery.Name = "m_groupBoxQuery";
			this.m_groupBoxQuery.Size = new System.Drawing.Size(624, 44);
			this.m_groupBoxQuery.TabIndex = 0;
			this.m_groupBoxQuery.TabStop = false;
			// 
			// m_comboBoxQuery
			// 
			this.m_comboBoxQuery.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_comboBoxQuery.Location = new System.Drawing.Point(72, 16);
			this.m_comboBoxQuery.Name = "m_comboBoxQuery";
			this.m_comboBoxQuery.Size = new System.Drawing.Size(544, 21);
			this.m_comboBoxQuery.TabIndex = 1;
			this.m_comboBoxQuery.Text = "Device Type Query";
			this.m_comboBoxQuery.SelectedIndexChanged += new System.EventHandler(this.ComboBoxQuery_SelectedIndexChanged);
			// 
			// m_queryLabel
			// 
			this.m_queryLabel.Location = new System.Drawing.Point(8, 16);
			this.m_queryLabel.Name = "m_queryLabel";
			this.m_queryLabel.Size = new System.Drawing.Size(56, 21);
			this.m_queryLabel.TabIndex = 0;
			this.m_queryLabel.Text = "Query:";
			this.m_queryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_treeSelection
			// 
			this.m_treeSelection.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_treeSelection.FullRowSelect = true;
			this.m_treeSelection.HideSelection = false;
			this.m_treeSelection.ImageIndex = -1;
			this.m_treeSelection.Location = new System.Drawing.Point(0, 44);
			this.m_treeSelection.Name = "m_treeSelection";
			this.m_treeSelection.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																						new System.Windows.Forms.TreeNode("Level"),
																						new System.Windows.Forms.TreeNode("Pressue"),
																						new System.Windows.Forms.TreeNode("Drive"),
																						new System.Windows.Forms.TreeNode("Flow")});
			this.m_treeSelection.SelectedImageIndex = -1;
			this.m_treeSelection.Size = new System.Drawing.Size(208, 452);
			this.m_treeSelection.TabIndex = 1;
			this.m_treeSelection.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeSelection_AfterSelect);
			// 
			// m_splitter
			// 
			this.m_splitter.Location = new System.Drawing.Point(208, 44);
			this.m_splitter.Name = "m_splitter";
			this.m_splitter.Size = new System.Drawing.Size(8, 452);
			this.m_splitter.TabIndex = 2;
			this.m_splitter.TabStop = false;
			// 
			// m_pictureBox
			// 
			this.m_pictureBox.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_pictureBox.Location = new System.Drawing.Point(616, 44);
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.Size = new System.Drawing.Size(8, 452);
			this.m_pictureBox.TabIndex = 4;
			this.m_pictureBox.TabStop = false;
			// 
			// m_stdImageList
			// 
			this.m_stdImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.m_stdImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_stdImageList.ImageStream")));
			this.m_stdImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_listViewDeviceType
			// 
			this.m_listViewDeviceType.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.m_listViewDeviceType.FullRowSelect = true;
			this.m_listViewDeviceType.GridLines = true;
			this.m_listViewDeviceType.HideSelection = false;
			listViewItemCol1 = new System.Windows.Forms.ListViewItem(new string[] {
																					   "Device",
																					   "",
																					   "",
																					   ""}, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))));
			listViewItemCol2 = new System.Windows.Forms.ListViewItem(new string[] {
																					   "Protocol"}, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))));
			listViewItemCol3 = new System.Windows.Forms.ListViewItem(new string[] {
																					   "Version"}, -1, System.Drawing.SystemColors.WindowText, System.Drawing.SystemColors.Window, new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0))));
			this.m_listViewDeviceType.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																								 listViewItemCol1,
																								 listViewItemCol2,
																								 listViewItemCol3});
			this.m_listViewDeviceType.Location = new System.Drawing.Point(216, 44);
			this.m_listViewDeviceType.MultiSelect = false;
			this.m_listViewDeviceType.Name = "m_listViewDeviceType";
			this.m_listViewDeviceType.Size = new System.Drawing.Size(400, 452);
			this.m_listViewDeviceType.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_listViewDeviceType.TabIndex = 6;
			this.m_listViewDeviceType.View = System.Windows.Forms.View.List;
			this.m_listViewDeviceType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ListViewDeviceType_MouseDown);
			this.m_listViewDeviceType.DoubleClick += new System.EventHandler(this.ListView_DoubleClick);
			this.m_listViewDeviceType.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
			this.m_listViewDeviceType.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ListView_ColumnClick);
			// 
			// DTMCatalogCtrl
			// 
			this.Controls.Add(this.m_listViewDeviceType);
			this.Controls.Add(this.m_pictureBox);
			this.Controls.Add(this.m_splitter);
			this.Controls.Add(this.m_treeSelection);
			this.Controls.Add(this.m_groupBoxQuery);
			this.Name = "DTMCatalogCtrl";
			this.Size = new System.Drawing.Size(624, 496);
			this.m_groupBoxQuery.ResumeLayout(false);
			this.ResumeLayout(false);

		}
        #endregion Component Designer generated code 


        #region Protected Methods
        /// <summary>
        /// m_stdImageList was created with this.components, so disposing the container also
        /// disposes the image list used by the tree, the list and m_iconDataSearcher.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region MyListViewSorter
        /// <summary>
        /// MyListViewSorter is a class used to sort the items in the view
        /// control when we click on a colum header.
        /// </summary>
        internal class MyListViewSorter : IComparer
        {
            #region Members
            /// <summary>
            /// Sorter for m_listViewDeviceType. ListView_ColumnClick sets both fields together, and
            /// they keep their values when the list is reloaded.
            /// </summary>
            private int m_column = 0;
            private MyColumnHeader m_colHead = null;
            #endregion Members

            #region Properties
            internal int Column
            {
                get
                {
                    return m_column;
                }
                set
                {
                    m_column = value;
                }
            }

            internal MyColumnHeader MyColumn
            {
                get
                {
                    return m_colHead;
                }
                set
                {
                    m_colHead = value;
                }
            }
            #endregion Properties
            #region IComparer Members
            //*******************************************************
            // Description of Compare
            // Is used to compare strings to each other for sorting.
            //*******************************************************
            public int Compare(object x, object y)
            {
                ListViewItem firstItem = (ListViewItem)x;
                ListViewItem secondItem = (ListViewItem)y;
                // Every row needs a subitem at m_column; rows built by SetDeviceTypeInList have
                // four.
                string firstText = firstItem.SubItems[m_column].Text;
                string secondText = secondItem.SubItems[m_column].Text;
                // Until a column has been clicked, every pair compares equal, as it also does when
                // the header's Sort is None. Comparison ignores case.
                if (m_colHead == null)
                {
                    return 0;
                }
                switch (m_colHead.Sort)
                {
                    case SortOrder.Ascending:
                        return String.Compare(firstText,secondText,true);
                    case SortOrder.Descending:
                        // Descending swaps the arguments instead of negating the result.
                        return String.Compare(secondText,firstText,true);
                    case SortOrder.None:
                        return 0;
                    default:
                        return 0;
                }
            }

            #endregion
        }
        #endregion MyListViewSorter

        #region MyColumnHeader
        /// <summary>
        /// MyColumnHeader will display the column sort ascending or descending
        /// by just changing the Sort property.
        /// </summary>
        internal class MyColumnHeader : ColumnHeader
        {
            #region private members
            /// <summary>
            /// Starts at None, so the first click on a header gives Ascending.
            /// </summary>
            private SortOrder m_sort = SortOrder.None;
            private string m_baseText;
            #endregion

            #region Constructors
            internal MyColumnHeader(String baseText, int width,System.Windows.Forms.HorizontalAlignment align)
            {
                m_baseText = baseText;
                Text = baseText;
                Width = width;
                TextAlign = align;
            }
            #endregion Constructors

            #region Properties
            // This property is here so the textual representation of this column
            // header will always contain sort order indicators.
            internal SortOrder Sort
            {
                get
                {
                    return m_sort;
                }
                set
                {
                    // Set the value locally
                    m_sort = value;

                    switch(m_sort)
                    {
                        case SortOrder.Ascending:
                            Text = m_baseText;
                            break;

                        case SortOrder.Descending:
                            Text = m_baseText;
                            break;

                        case SortOrder.None:
                            Text = m_baseText;
                            break;
                    }
                }
            }
            #endregion Properties
        }
        #endregion MyColumnHeader
    }
}
