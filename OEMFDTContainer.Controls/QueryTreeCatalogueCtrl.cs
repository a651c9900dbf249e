/*
 * Implements a catalogue browser control with a tree of query categories beside a list of device
 * types, both filled from an IDTMCatalog. Root node 0 has five children loaded from resources, and
 * each receives a DTMTypeInfo tag; roots 1 to 3 are cleared and rebuilt with vendor,
 * classification and protocol entries sorted by name. Selecting a node turns its tag into device
 * types, taken from the node itself or, for a root, from each child, and lists them with icons. A
 * catalogue is needed before any fill, and resources are set through Initialise; Load performs the
 * first fill.
 */
using OEMFDTContainer;
using OEMFDTContainer.Controls.Misc;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace OEMFDTContainer.Controls
{
    /// <summary>
    /// Exposes the tree and list only through the explicit IDTMCatalogueControl members, plus
    /// UpdateCatalogueContents for a full refresh.
    /// </summary>
    public sealed class QueryTreeCatalogueCtrl : UserControl, IDTMCatalogueControl
    {
        private DTMCatalogueControlEvents events;
        /// <summary>
        /// Holds one flag per list column, starting true; each header click passes the current flag
        /// to the sorter and then flips it.
        /// </summary>
        private readonly bool[] columnSortOrder;
        private IDTMCatalog dtmCatalog;
        private ResourceManager resourceManager;
        private CultureInfo cultureInfo;
        /// <summary>
        /// These image indices match the key order set on m_defaultImageList: 1 SinglePaper, 2
        /// Communication, 3 Gateway, 4 Device, 5 Module, 6 Block.
        /// </summary>
        private const int ImageCommDevice = 2;
        private const int ImageModuleDevice = 5;
        private const int ImageGatewayDevice = 3;
        private const int ImageFieldDevice = 4;
        private const int ImageQueryNode = 1;
        private const int ImageBlock = 6;
        /// <summary>
        /// Appends external icon files to m_defaultImageList after the seven built-in images and
        /// remembers their indices.
        /// </summary>
        private readonly IconDataSearch iconDataSearcher;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList m_defaultImageList;
        private System.Windows.Forms.ColumnHeader m_columnDate;
        private System.Windows.Forms.ColumnHeader m_columnDevices;
        private System.Windows.Forms.ColumnHeader m_columnVendor;
        private System.Windows.Forms.ColumnHeader m_columnVersion;
        private OEMFDTContainer.Controls.Misc.EnhancedListView m_queryResultList;
        private System.Windows.Forms.TreeView m_queryTree;
        private System.Windows.Forms.Splitter m_splitter;

        /// <summary>
        /// Sizes columnSortOrder to the four columns created in InitializeComponent and starts with
        /// root node 0 selected.
        /// </summary>
        public QueryTreeCatalogueCtrl()
        {
            this.InitializeComponent();
            if (this.DesignMode)
            {
                return;
            }
            this.cultureInfo = null;
            this.dtmCatalog = null;
            this.resourceManager = null;
            int colCount = m_queryResultList.Columns.Count;
            this.columnSortOrder = new bool[colCount];
            for (int i = 0; i < colCount; ++i)
            {
                this.columnSortOrder[i] = true;
            }
            events = new DTMCatalogueControlEvents();
            iconDataSearcher = new IconDataSearch(m_defaultImageList);
            m_queryTree.SelectedNode = m_queryTree.Nodes[0];
        }

        DTMCatalogueControlEvents IDTMCatalogueControl.Events
        {
            get
            {
                return this.events;
            }
        }

        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        DTMCatalogData.DeviceTypeInfo IDTMCatalogueControl.GetCurrentlySelectedDevice()
        {
            return this.GetSelectedDataInfo();
        }

        void IDTMCatalogueControl.Initialise()
        {
            // A null culture makes ResourceManager use the current UI culture for each lookup in
            // GetResString.
            this.resourceManager = new ResourceManager("OEMFDTContainer.Controls.Resources.frmCatalog", Assembly.GetExecutingAssembly());
            this.cultureInfo = null;
            this.SetColumnWidths();
        }

        /// <summary>
        /// This overload lets the host supply its own resource set and culture; both are required.
        /// </summary>
        void IDTMCatalogueControl.Initialise(ResourceManager resourceManager, CultureInfo cultureInfo)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }
            if (cultureInfo == null)
            {
                throw new ArgumentNullException("cultureInfo");
            }
            this.resourceManager = resourceManager;
            this.cultureInfo = cultureInfo;
            this.SetColumnWidths();
        }

        void IDTMCatalogueControl.ReInitialize()
        {
            // No special reinitialization code is required by this control   
        }

        /// <summary>
        /// Before the window handle exists, only the catalogue reference is stored, and
        /// HandleEventLoad fills the tree later.
        /// </summary>
        void IDTMCatalogueControl.SetDtmCatalogue(IDTMCatalog dtmCatalogue)
        {
            if (dtmCatalogue == null)
            {
                throw new ArgumentNullException("dtmCatalogue");
            }
            this.dtmCatalog = dtmCatalogue;
            if (this.IsHandleCreated == false)
            {
                return;
            }
            this.UpdateCatalogueContents();
        }

        void IDTMCatalogueControl.SetQueryTreeContextMenu(ContextMenu contextMenu)
        {
            m_queryTree.ContextMenu = contextMenu;
        }

        void IDTMCatalogueControl.SetQueryResultsListContextMenu(ContextMenu contextMenu)
        {
            m_queryResultList.ContextMenu = contextMenu;
        }

        public void UpdateCatalogueContents()
        {
            this.m_queryTree.BeginUpdate();
            try
            {
                // All root branch nodes now have node data preloaded
                TreeNodeCollection rootNodes = this.m_queryTree.Nodes;
                // Root 0 keeps its fixed children and only their tags are refreshed, whereas the
                // other roots have their children replaced.
                this.SetDeviceTypeDataInTree(rootNodes[0]);
                for (int index = 1; index < rootNodes.Count; ++index)
                {
                    this.SetNodeDataInTree(rootNodes[index]);
                }
                // Set selection state due to tree refresh. This also forces a refresh of the
                // query result list. 
                this.m_queryTree.SelectedNode = this.m_queryTree.Nodes[0];
                // The after-select handler is invoked directly so the list is rebuilt whether or
                // not setting SelectedNode raised AfterSelect.
                TreeViewEventArgs args = new TreeViewEventArgs(this.m_queryTree.SelectedNode, TreeViewAction.Unknown);
                this.HandleEventQueryTreeAfterSelect(this, args);
            }
            finally
            {
                this.m_queryTree.EndUpdate();
            }
        }

        /// <summary>
        /// Type matching is exact through GetType, so subclasses of these types fall through to
        /// null and PerformQuery ignores them.
        /// </summary>
        private static IEnumerable<DeviceTypeInfo> GetDeviceTypeList(object filterInfo)
        {
            Type objectType = filterInfo.GetType();
            if (objectType == typeof(DeviceVendorInfo))
            {
                return ((DeviceVendorInfo)filterInfo).DeviceTypes;
            }
            else if (objectType == typeof(DeviceClassificationInfo))
            {
                return ((DeviceClassificationInfo)filterInfo).DeviceTypes;
            }
            else if (objectType == typeof(DTMInfo))
            {
                return ((DTMInfo)filterInfo).DeviceTypes;
            }
            else if (objectType == typeof(DTMTypeInfo))
            {
                return ((DTMTypeInfo)filterInfo).DeviceTypes;
            }
            else if (objectType == typeof(ProtocolInfo))
            {
                ProtocolInfo protInfo = (ProtocolInfo)filterInfo;
                // Devices requiring the protocol come first, then the supporting ones; with
                // lengths 2 and 3 the result has 5 entries and the supporting devices start at
                // index 2.
                int reqdLength = protInfo.DevicesRequiringProtocol.Length;
                int supportLength = protInfo.DevicesSupportingProtocol.Length;
                DeviceTypeInfo[] deviceInfo = new DeviceTypeInfo[reqdLength + supportLength];
                Array.Copy(protInfo.DevicesRequiringProtocol, 0, deviceInfo, 0, reqdLength);
                Array.Copy(protInfo.DevicesSupportingProtocol, 0, deviceInfo, reqdLength, supportLength);
                return deviceInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Tags the node with the first DTMTypeInfo whose Type equals requiredType, ignoring case.
        /// If none matches, the node keeps its previous tag.
        /// </summary>
        private static void SetDeviceTypeDataInNode(object[] dataset, string requiredType, TreeNode node)
        {
            foreach (object deviceData in dataset)
            {
                // Every element of dataset is cast to DTMTypeInfo, which holds for the
                // DTMTypeQuery results that QueryForTreeData returns for root 0.
                DTMTypeInfo typedData = (DTMTypeInfo)deviceData;
                string typeString = typedData.Type;
                int result = string.Compare(requiredType, typeString, true);
                if (result == 0)
                {
                    node.Tag = deviceData;
                    break;
                }
            }
        }

        private void HandleEventQueryResultListColumnClick(object sender, ColumnClickEventArgs e)
        {
            int colIndex = e.Column;
            bool sortFlag = this.columnSortOrder[colIndex];
            // Assigning a new sorter makes the ListView re-sort at once, so repeated clicks on one
            // column alternate the flag passed in.
            NetworkViewControl.NetworkViewSortOrder sorter = new NetworkViewControl.NetworkViewSortOrder(colIndex, sortFlag);
            this.m_queryResultList.ListViewItemSorter = sorter;
            this.columnSortOrder[colIndex] = !sortFlag;
        }

        private void HandleEventQueryResultListItemDrag(object sender, ItemDragEventArgs e)
        {
            // Only a left-button drag starts a drag-and-drop operation.
            if (e.Button != MouseButtons.Left)
            {
                //The itemdrag event is also raised as a result of the middle mouse button being 
                //clicked. 
                return;
            }
            try
            {
                DTMCatalogData.DeviceTypeInfo info = this.GetSelectedDataInfo();
                if (info != null)
                {
                    // The selected device is wrapped in a DTMDeviceTypeInfo inside a DataObject,
                    // which is the form drop targets receive, and only a copy effect is offered.
                    DTMDeviceTypeInfo deviceInfo = new DTMDeviceTypeInfo(info);
                    DataObject itemData = new DataObject(deviceInfo);
                    m_queryResultList.DoDragDrop(itemData, DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown out of UI event handlers; LogEntryPointError shows
                // them in an error dialog owned by the parent form.
                UtilityManager.LogEntryPointError(ex, this.ParentForm);
            }
        }

        private void HandleEventQueryResultListSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Forwards every selection change, including one to no selection, to the host
                // through the events object.
                this.events.OnDeviceSelectionChange(this, e);
            }
            catch (Exception ex)
            {
                UtilityManager.LogEntryPointError(ex, this.ParentForm);
            }
        }

        private void HandleEventQueryResultListDoubleClick(object sender, EventArgs e)
        {
            try
            {
                DTMCatalogData.DeviceTypeInfo info = this.GetSelectedDataInfo();
                if (info != null)
                {
                    this.events.OnDeviceDoubleClick(this, new DeviceDoubleClickEventArgs(info));
                }
            }
            catch (Exception ex)
            {
                UtilityManager.LogEntryPointError(ex, this.ParentForm);
            }
        }

        private void HandleEventQueryTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                this.m_queryResultList.BeginUpdate();
                try
                {
                    this.m_queryResultList.Items.Clear();
                    TreeNode node = e.Node;
                    // A root node carries no tag of its own, so its device list is merged from
                    // each child's query; any deeper node is queried directly.
                    if (this.m_queryTree.Nodes.Contains(node))
                    {
                        foreach (TreeNode childNode in node.Nodes)
                        {
                            this.PerformQuery(childNode);
                        }
                    }
                    else
                    {
                        this.PerformQuery(node);
                    }
                    // Selecting the first row raises SelectedIndexChanged, so the host hears about
                    // a device after each refresh.
                    if (m_queryResultList.Items.Count > 0)
                    {
                        m_queryResultList.Items[0].Selected = true;
                    }
                }
                finally
                {
                    this.m_queryResultList.EndUpdate();
                }
            }
            catch (Exception ex)
            {
                UtilityManager.LogEntryPointError(ex, this.ParentForm);
            }
        }

        private void HandleEventLoad(object sender, EventArgs e)
        {
            if (this.DesignMode)
            {
                return;
            }
            this.UpdateCatalogueContents();
        }

        private string GetResString(string stringId)
        {
            // Lookup exceptions are swallowed. A null or empty result becomes "##" + base name +
            // ":" + id, so an id X shows as "##<base>:X" on screen.
            string value = string.Empty;
            try
            {
                value = this.resourceManager.GetString(stringId, this.cultureInfo);
            }
            catch
            {
                //No action required at this leaf node of the try/catch sequence
            }
            if (string.IsNullOrEmpty(value))
            {
                value = "##" + this.resourceManager.BaseName + ":" + stringId;
            }
            return value;
        }

        /// <summary>
        /// Reads the device from the single selected row's Tag, which SetDeviceTypeInList stores.
        /// </summary>
        private DTMCatalogData.DeviceTypeInfo GetSelectedDataInfo()
        {
            ListView.SelectedListViewItemCollection items = this.m_queryResultList.SelectedItems;
            switch (items.Count)
            {
                // More than one selected row raises InvalidOperationException; MultiSelect is off,
                // so at most one row is expected.
                default:
                    throw new InvalidOperationException();
                case 0:
                    return null;
                case 1:
                    ListViewItem item = items[0];
                    return (DTMCatalogData.DeviceTypeInfo)item.Tag;
            }
        }

        private string GetTreeNodeName(object data)
        {
            Type objectType = data.GetType();
            if (objectType == typeof(DTMVendorInfo))
            {
                return ((DTMVendorInfo)data).Name;
            }
            else if (objectType == typeof(DeviceVendorInfo))
            {
                return ((DeviceVendorInfo)data).Name;
            }
            else if (objectType == typeof(DeviceClassificationInfo))
            {
                // Classification nodes show localised text from a resource id such as
                // DeviceClassification_3 for classification ID 3; the raw ID is not displayed.
                string resourceId = string.Format(CultureInfo.InvariantCulture, "DeviceClassification_{0}", ((DeviceClassificationInfo)data).ClassificationID);
                return this.GetResString(resourceId);
            }
            else if (objectType == typeof(ProtocolInfo))
            {
                return ((ProtocolInfo)data).Name;
            }
            else if (objectType == typeof(DTMInfo))
            {
                return ((DTMInfo)data).Name;
            }
            else if (objectType == typeof(DeviceTypeInfo))
            {
                return ((DeviceTypeInfo)data).Name;
            }
            else if (objectType == typeof(DTMTypeInfo))
            {
                // DTM type names are localised through ids of the form DTMType_<Type>.
                string resourceId = string.Format(CultureInfo.InvariantCulture, "DTMType_{0}", ((DTMTypeInfo)data).Type);
                return this.GetResString(resourceId);
            }
            else
            {
                // An unknown type produces an empty node label, not an exception.
                return string.Empty;
            }
        }

        /// <summary>
        /// Nodes without a tag, or with a tag type GetDeviceTypeList does not handle, add nothing
        /// to the list.
        /// </summary>
        private void PerformQuery(TreeNode node)
        {
            object tagValue = node.Tag;
            if (tagValue == null)
            {
                return;
            }
            IEnumerable<DeviceTypeInfo> deviceData = GetDeviceTypeList(tagValue);
            if (deviceData == null)
            {
                return;
            }
            this.SetDeviceTypeInList(deviceData);
        }

        private object[] QueryForTreeData(TreeNode rootNode)
        {
            // The root order loaded from resources decides which query runs: 0 DTM types, 1 device
            // vendors, 2 classifications, 3 protocols. Both filter and sort are empty here.
            switch (rootNode.Index)
            {
                case 0:
                    return this.dtmCatalog.DTMTypeQuery(String.Empty, String.Empty);
                case 1:
                    return this.dtmCatalog.DeviceVendorQuery(String.Empty, String.Empty);
                case 2:
                    return this.dtmCatalog.DeviceClassificationQuery(String.Empty, String.Empty);
                case 3:
                    return this.dtmCatalog.ProtocolQuery(String.Empty, String.Empty);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The four ratios add up to 1.00 of the list width. At width 500, Devices gets 130,
        /// Version 65 and Date 65, and Vendor gets 240 minus the frame border width, for example
        /// 236 with a 4-pixel border.
        /// </summary>
        private void SetColumnWidths()
        {
            this.m_queryResultList.BeginUpdate();
            try
            {
                int width = this.m_queryResultList.Width;
                double devicesWidth = width * 0.26;
                double versionWidth = width * 0.13;
                double dateWidth = width * 0.13;
                double vendorWidth = width * 0.48;
                this.m_columnDevices.Width = (int)Math.Round(devicesWidth);
                this.m_columnVersion.Width = (int)Math.Round(versionWidth);
                this.m_columnDate.Width = (int)Math.Round(dateWidth);
                //Platform does have a surprising amount of graphical issues with the display of the data 
                //if the spaces are removed from the strings. It looks much better with the border space (above) 
                //added back into the vendor column. 
                this.m_columnVendor.Width = (int)(Math.Round(vendorWidth - SystemInformation.FrameBorderSize.Width));
            }
            finally
            {
                this.m_queryResultList.EndUpdate();
            }
        }

        /// <summary>
        /// If the DTM type query returns nothing, the five fixed child nodes keep whatever tags
        /// they had before.
        /// </summary>
        private void SetDeviceTypeDataInTree(TreeNode deviceTypeNode)
        {
            object[] deviceData = this.QueryForTreeData(deviceTypeNode);
            if (deviceData == null || deviceData.Length <= 0)
            {
                return;
            }
            TreeNodeCollection childNodes = deviceTypeNode.Nodes;
            // The five child nodes are expected in this fixed order from resources, and each is
            // matched to its type name without regard to case.
            SetDeviceTypeDataInNode(deviceData, "communication", childNodes[0]);
            SetDeviceTypeDataInNode(deviceData, "gateway", childNodes[1]);
            SetDeviceTypeDataInNode(deviceData, "module", childNodes[2]);
            SetDeviceTypeDataInNode(deviceData, "device", childNodes[3]);
            SetDeviceTypeDataInNode(deviceData, "block", childNodes[4]);
        }

        /// <summary>
        /// Shows a wait cursor while rows are added and restores the previous cursor in finally,
        /// even when adding fails.
        /// </summary>
        private void SetDeviceTypeInList(IEnumerable<DeviceTypeInfo> info)
        {
            Cursor savedCursor = Cursor.Current;
            // Dictionary of all items that have been added
            Dictionary<string, DeviceTypeInfo> lookupList = new Dictionary<string, DeviceTypeInfo>();
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                m_queryResultList.BeginUpdate();
                // Add items to list if they are not already present
                foreach (DTMCatalogData.DeviceTypeInfo nextInfo in info)
                {
                    string[] itemData =
                    {
                      nextInfo.Name,
                      nextInfo.Version,
                      nextInfo.Date,
                      nextInfo.Vendor.Name
                    };
                    // Concatenate the strings to form a key. This works as:
                    // 1. DateTime string, as reported by FDT server is in a predictable format
                    // 2. A particular iteration of a device type name, version and date are unique 
                    //    for associated vendor.
                    string keyVal = String.Concat(itemData);
                    // Enter the new device type value into the list, if it wasn't already present
                    if (!lookupList.ContainsKey(keyVal))
                    {
                        ListViewItem newItem = new ListViewItem(itemData);
                        // Sorting is ascending, so the item is placed by its first column's text
                        // when it is added.
                        m_queryResultList.Items.Add(newItem);
                        // The Tag is what GetSelectedDataInfo and drag-and-drop later read back as
                        // the device.
                        newItem.Tag = nextInfo;
                        this.SetListViewIcon(newItem, nextInfo);
                        lookupList.Add(keyVal, nextInfo);
                    }
                }
            }
            finally
            {
                lookupList.Clear();
                m_queryResultList.EndUpdate();
                Cursor.Current = savedCursor;
            }
        }

        private void SetListViewIcon(ListViewItem item, DTMCatalogData.DeviceTypeInfo info)
        {
            // The device's own icon file is tried first; a missing, empty or unreadable file
            // yields -1, and the DTM type then picks a built-in image.
            int index = this.iconDataSearcher.GetImageIndex(info.DeviceIcon);
            if (index < 0)
            {
                switch (info.DTMType)
                {
                    case DTMType.Communication:
                        index = ImageCommDevice;
                        break;
                    case DTMType.Gateway:
                        index = ImageGatewayDevice;
                        break;
                    case DTMType.Field:
                        index = ImageFieldDevice;
                        break;
                    case DTMType.Block:
                        index = ImageBlock;
                        break;
                    case DTMType.Module:
                        index = ImageModuleDevice;
                        break;
                    default:
                        // An ImageIndex of -1 leaves the row without an image.
                        index = -1;
                        break;
                }
            }
            item.ImageIndex = index;
        }

        /// <summary>
        /// Rebuilds one root's children from its catalogue query, each tagged with the returned
        /// data object.
        /// </summary>
        private void SetNodeDataInTree(TreeNode parentNode)
        {
            // Remove any existing child nodes
            parentNode.Nodes.Clear();
            // Collect appropriate data
            object[] queryResult = this.QueryForTreeData(parentNode);
            // The old children are already cleared, so an empty result leaves the root with no
            // children.
            if (queryResult == null || queryResult.Length <= 0)
            {
                return;
            }
            // Enter gathered data in tree structure
            foreach (object data in queryResult)
            {
                string nodeName = this.GetTreeNodeName(data);
                TreeNode node = new TreeNode(nodeName, ImageQueryNode, ImageQueryNode);
                int index = 0;
                // This is an insertion sort that ignores case. A new node goes before the first
                // existing node whose text compares greater; with Alpha and Gamma present, "beta"
                // lands at index 1, and equal names go after existing ones.
                foreach (TreeNode existingNode in parentNode.Nodes)
                {
                    int result = String.Compare(existingNode.Text, nodeName, true);
                    if (result > 0)
                    {
                        break;
                    }
                    ++index;
                }
                parentNode.Nodes.Insert(index, node);
                node.Tag = data;
            }
        }

        /// <summary>
        /// Builds the child controls and loads the four root tree nodes and the image stream from
        /// resources. It also wires the tree and list event handlers and the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryTreeCatalogueCtrl));
            m_defaultImageList = new System.Windows.Forms.ImageList(this.components);
            m_queryTree = new System.Windows.Forms.TreeView();
            m_splitter = new System.Windows.Forms.Splitter();
            m_queryResultList = new OEMFDTContainer.Controls.Misc.EnhancedListView();
            m_columnDevices = new System.Windows.Forms.ColumnHeader();
            m_columnVersion = new System.Windows.Forms.ColumnHeader();
            m_columnDate = new System.Windows.Forms.ColumnHeader();
            m_columnVendor = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_defaultImageList
            // 
            m_defaultImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_defaultImageList.ImageStream")));
            m_defaultImageList.TransparentColor = System.Drawing.Color.Transparent;
            m_defaultImageList.Images.SetKeyName(0, "Papers");
            m_defaultImageList.Images.SetKeyName(1, "SinglePaper");
            m_defaultImageList.Images.SetKeyName(2, "Communication");
            m_defaultImageList.Images.SetKeyName(3, "Gateway");
            m_defaultImageList.Images.SetKeyName(4, "Device");
            m_defaultImageList.Images.SetKeyName(5, "Module");
            m_defaultImageList.Images.SetKeyName(6, "Block");
            // 
            // m_queryTree
            // 
            resources.ApplyResources(m_queryTree, "m_queryTree");
            m_queryTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            m_queryTree.HideSelection = false;
            m_queryTree.ImageList = m_defaultImageList;
            m_queryTree.ItemHeight = 16;
            m_queryTree.Name = "m_queryTree";
            m_queryTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_queryTree.Nodes"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_queryTree.Nodes1"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_queryTree.Nodes2"))),
            ((System.Windows.Forms.TreeNode)(resources.GetObject("m_queryTree.Nodes3")))});
            m_queryTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.HandleEventQueryTreeAfterSelect);
            // 
            // m_splitter
            // 
            resources.ApplyResources(m_splitter, "m_splitter");
            m_splitter.Name = "m_splitter";
            m_splitter.TabStop = false;
            // 
            // m_queryResultList
            // 
            resources.ApplyResources(m_queryResultList, "m_queryResultList");
            m_queryResultList.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
            m_queryResultList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            m_columnDevices,
            m_columnVersion,
            m_columnDate,
            m_columnVendor});
            m_queryResultList.FullRowSelect = true;
            m_queryResultList.GridLines = true;
            m_queryResultList.HideSelection = false;
            m_queryResultList.LargeImageList = m_defaultImageList;
            m_queryResultList.MultiSelect = false;
            m_queryResultList.Name = "m_queryResultList";
            m_queryResultList.SmallImageList = m_defaultImageList;
            m_queryResultList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            m_queryResultList.UseCompatibleStateImageBehavior = false;
            m_queryResultList.View = System.Windows.Forms.View.Details;
            m_queryResultList.SelectedIndexChanged += new System.EventHandler(this.HandleEventQueryResultListSelectedIndexChanged);
            m_queryResultList.DoubleClick += new System.EventHandler(this.HandleEventQueryResultListDoubleClick);
            m_queryResultList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.HandleEventQueryResultListColumnClick);
            m_queryResultList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.HandleEventQueryResultListItemDrag);
            // 
            // m_columnDevices
            // 
            resources.ApplyResources(m_columnDevices, "m_columnDevices");
            // 
            // m_columnVersion
            // 
            resources.ApplyResources(m_columnVersion, "m_columnVersion");
            // 
            // m_columnDate
            // 
            resources.ApplyResources(m_columnDate, "m_columnDate");
            // 
            // m_columnVendor
            // 
            resources.ApplyResources(m_columnVendor, "m_columnVendor");
            // 
            // QueryTreeCatalogueCtrl
            // 
            this.Controls.Add(m_queryResultList);
            this.Controls.Add(m_splitter);
            this.Controls.Add(m_queryTree);
            this.Name = "QueryTreeCatalogueCtrl";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.HandleEventLoad);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// components owns m_defaultImageList, so disposing it also releases the image list and any
        /// icons added to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
