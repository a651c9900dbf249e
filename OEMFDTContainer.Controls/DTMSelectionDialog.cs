using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using NetworkViewSortOrder = OEMFDTContainer.Controls.NetworkViewControl.NetworkViewSortOrder;
using OEMFDTContainer;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;


namespace OEMFDTContainer.Controls
{
	/// <summary>Dialog presented to the user to allow selection of a DTM device.</summary>
	public class DTMSelectionDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// One flag per column holding the direction the next sort of that column will use; true
		/// means ascending. Each sort flips its flag, so repeated clicks alternate.
		/// </summary>
		private bool[] m_columnSortOrder = null;
		private DeviceTypeInfo m_selectedDevice = null;
		/// <summary>
		/// Read by Initialise as comma-separated header texts in column order: device type,
		/// version, vendor.
		/// </summary>
		private string m_columnHeaderText = null;

		private ListView m_dtmListView;
		private ColumnHeader DeviceType;
		private ColumnHeader Version;
		private ColumnHeader Vendor;
		private GroupBox groupBox1;

		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private System.ComponentModel.IContainer components;


		/// <summary>Class constructor.</summary>
		/// <param name="dtmCatalogue">The catalogue containing the comm DTMs A reference to the DTM catalogue from which all comm devices are shown in the list view.</param>
		public DTMSelectionDialog(IDTMCatalog dtmCatalogue)
		{
			InitializeComponent();

			// Must follow InitializeComponent, because it reads btnHelp and the list view's
			// columns.
			Initialise();

			// Must follow Initialise, because the closing sort indexes m_columnSortOrder.
			AddCommDTMsToList( dtmCatalogue );

			//there after define all columns properties
			SetColumnWidths();
			// Taken after the initial layout, so the user can enlarge the dialog but never shrink
			// it below this size.
			this.MinimumSize = this.Size;
		}


		/// <summary>Class constructor.</summary>
		/// <param name="dtmCatalogue">The catalogue containing the supported DTMs A reference to the DTM catalogue from which the supported devices are shown in the list view.</param>
		/// <param name="dtmItem">The DTM list item whose protocols we are evaluating. The DTM list entry representing the DTM whose supported protocols we are evaluating.</param>
		public DTMSelectionDialog(IDTMCatalog dtmCatalogue, IDTMListItem dtmItem)
		{
			InitializeComponent();

			Initialise();
			// With no supported protocols the list stays empty, and ShowDialog then leaves OK
			// disabled.
			BusProtocolInfo[] supportedProtocols = dtmItem.DTMDeviceTypeInfo.SupportedProtocols;
			if ( supportedProtocols != null && supportedProtocols.Length > 0 )
			{
				AddDTMsToList( dtmCatalogue, supportedProtocols );
			}

			// Column widths are set later, when ShowDialog calls SetColumnWidths.
			this.MinimumSize = this.Size;
		}


		/// <summary>Class constructor.</summary>
		/// <param name="dtmCatalogue">An instance of the DTM catalogue class from which the DTM protocols are to be collected.</param>
		/// <param name="topology">An instance of a topology instance from which the protocols supported by the root topology nodes should be gleaned.</param>
		internal DTMSelectionDialog(IDTMCatalog dtmCatalogue, ITopology topology)
		{
			InitializeComponent();

			Initialise();

			// First, collect the protocols supported by all the root node communication channels.
			ITopologyNodeCollection rootNodes = topology.RootNodes;
			// Protocols from different channels are not deduplicated, so a protocol shared by two
			// channels is queried twice.
			ArrayList protocolList = new ArrayList();
			foreach ( ITopologyNode rootNode in rootNodes )
			{
				// Root nodes that are not communication channels add no protocols.
				ICommChannelNode channelNode = rootNode as ICommChannelNode;
				if ( channelNode != null )
				{
					BusProtocolInfo[] supportedProtocols = channelNode.SupportedProtocols;
					protocolList.AddRange( supportedProtocols );
				} // if ( channelNode != null )
			} // foreach ( ITopologyNode ... )

			// Then add the DTMs into the list view.
			if ( protocolList.Count > 0 )
			{
				// Copied into a typed array because AddDTMsToList takes BusProtocolInfo[].
				BusProtocolInfo[] protocols = new BusProtocolInfo[protocolList.Count];
				protocolList.CopyTo( protocols, 0 );

				AddDTMsToList( dtmCatalogue, protocols );
			}

			this.MinimumSize = this.Size;
		}//-------------------------------------public DTMSelectionDialog(IDTMCatalog dtmCatalogue, ITopology topology)


		/// <summary>Add a device to the list view.</summary>
		/// <param name="deviceInfo">The device type information to show.</param>
		private void AddDeviceToListView (DeviceTypeInfo deviceInfo)
		{
			// Get the data for the three columns.
			string version = deviceInfo.Version;
			string date = deviceInfo.Date;
			if (!string.IsNullOrEmpty(date))
			{
				// For example, version "1.2" with date d is shown as "1.2 ( d )". An empty or null
				// date leaves the version unchanged.
				version += " ( " + date + " )";
			}

			// The order must match the column order set in InitializeComponent (DeviceType,
			// Version, Vendor), because sorting and widths go by column position.
			string[] columnData = new string[]{ deviceInfo.Name, version, deviceInfo.Vendor.Name};
			ListViewItem itemToAdd = new ListViewItem(columnData);
			// btnOK_Click reads this Tag back as the selected device.
			itemToAdd.Tag = deviceInfo;
			// Add this listview item to the device listbox.
			m_dtmListView.Items.Add(itemToAdd);
		}//-------------AddDeviceToListView


		private void Initialise ()
		{
			// The help button is shown only when help exists for this form.
			this.btnHelp.Visible = UtilityManager.IsHelpAvailableForControl( this );

			if ( m_columnHeaderText != null )
			{
				string[] headerTexts = m_columnHeaderText.Split(',');
				DeviceType.Text = headerTexts[0];
				Version.Text = headerTexts[1];
				Vendor.Text = headerTexts[2];
			}

			// Setup the local default values.
			m_selectedDevice = null;

			// Set up the column sorting for each.
			int columnCount = m_dtmListView.Columns.Count;
			// Sized from the column count so every index ColumnClick can pass is in range. Every
			// flag starts true, so the first sort of any column is ascending.
			m_columnSortOrder = new bool[columnCount];
			for ( int i = 0; i < columnCount; i++ )
			{
				m_columnSortOrder[i] = true;
			}
		}//----------------------------------private void Initialise()


		/// <summary>Add all DTMs that support the operating protocol to the list.</summary>
		/// <param name="dtmCatalogue">Reference to the DTM catalogue containing a list of DTMs.</param>
		/// <param name="supportedProtocols">The protocols for which we need to find a communications DTM.</param>
		private void AddDTMsToList (IDTMCatalog dtmCatalogue, BusProtocolInfo[] supportedProtocols)
		{
			foreach ( BusProtocolInfo protocol in supportedProtocols )
			{
				// A device returned for more than one protocol gets one row per protocol.
				DeviceTypeInfo[] deviceList = dtmCatalogue.DeviceTypeRequiringProtocolQuery( protocol );
				foreach ( DeviceTypeInfo deviceInfo in deviceList )
				{
					AddDeviceToListView( deviceInfo );
				}
			}

			// Sort the list on the first column (the default show the default sort ordering).
			ColumnClickEventArgs eventArgs = new ColumnClickEventArgs( 0 );
			// Called directly with a null sender to apply the initial ascending sort. This flips
			// column 0's flag, so the user's first click on that column sorts descending.
			dtmListView_ColumnClick( null, eventArgs );
		}//---------------------private void AddDTMsToList(IDTMCatalog dtmCatalogue, BusProtocolInfo[] supportedProtocols)


		/// <summary>Add all comms DTMs to the list.</summary>
		/// <param name="dtmCatalogue">Reference to the DTM catalogue containing a list of DTMs.</param>
		private void AddCommDTMsToList (IDTMCatalog dtmCatalogue)
		{
			DeviceTypeInfo[] commDeviceList = dtmCatalogue.DeviceTypeQuery( "Type LIKE 'communication'", "Type" );
			foreach ( DeviceTypeInfo deviceInfo in commDeviceList )
			{
				AddDeviceToListView( deviceInfo );
			}

			// Sort the list on the first column (the default show the default sort ordering).
			dtmListView_ColumnClick( null, new ColumnClickEventArgs( 0 ) );
		}//--------------------private void AddCommDTMsToList(IDTMCatalog dtmCatalogue)


		#region Public Properties


		/// <summary>Gets or sets the selected device.</summary>
		/// <remarks>This property allows us to read and write.</remarks>
		/// <value>The selected device.</value>
		public DeviceTypeInfo SelectedDevice
		{
			get
			{
				return m_selectedDevice;
			}
			set
			{
				m_selectedDevice = value;
			}
		}//--------------------------public DeviceTypeInfo SelectedDevice


		#endregion


		#region Button methods


		private void btnHelp_Click (object sender, System.EventArgs eventArgs)
		{
			this.ShowHelp();
		}


		/// <summary>Show the help for this dialog.</summary>
		private void ShowHelp ()
		{
			try
			{
				UtilityManager.ShowHelp( this.Name );
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}


		private void btnCancel_Click (object sender, System.EventArgs eventArgs)
		{
			try
			{
				this.Close();
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}


		private void btnOK_Click (object sender, System.EventArgs eventArgs)
		{
			try
			{
				ListView.SelectedListViewItemCollection selectedItems = m_dtmListView.SelectedItems;
				// MultiSelect is off, so index 0 is the only selected row. If this throws, the
				// exception is logged and m_selectedDevice keeps its previous value.
				ListViewItem itemSelected = selectedItems[0];
				m_selectedDevice = (DeviceTypeInfo) itemSelected.Tag;
				this.Close();
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}//------------------------------private void btnOK_Click(object sender, System.EventArgs e)


		#endregion


		#region Dialog state management methods


		/// <summary>Handle the help requested event.</summary>
		/// <param name="sender">Reference to the object sending the event.</param>
		/// <param name="args">Event caused by a help request.</param>
		private void OnHelpRequested (object sender, HelpEventArgs args)
		{
			this.ShowHelp();
			// Marking the request handled stops it from passing on to parent controls.
			args.Handled = true;
		}


		private void HandleEventLoad (object sender, System.EventArgs e)
		{
			ListViewItem topItem = m_dtmListView.TopItem;
			if ( topItem != null )
			{
				// Selecting the top row raises SelectedIndexChanged, which enables OK. An empty
				// list selects nothing.
				topItem.Selected = true;
			}
		}//------------------------------private void HandleEventLoad(object sender, System.EventArgs e)


		#endregion


		#region List view handling methods


		/// <summary>Sort the device list based on the column clicked.</summary>
		/// <param name="eventArgs">The column clicked event arguments.</param>
		private void dtmListView_ColumnClick (object sender, System.Windows.Forms.ColumnClickEventArgs eventArgs)
		{
			try
			{
				int columnIndex = eventArgs.Column;
				// Column is the index in the Columns collection, so it stays correct when
				// AllowColumnReorder changes the display order.
				bool ascending = m_columnSortOrder[columnIndex];

				// Perform the sort with these parameters.
				NetworkViewSortOrder sorter = new NetworkViewSortOrder( columnIndex, ascending );

				// Setting ListViewItemSorter sorts the items at once.
				m_dtmListView.ListViewItemSorter = sorter;
				m_columnSortOrder[columnIndex] = !ascending;
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}//-------------------------private void dtmListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs eventArgs)


		private void dtmListView_DoubleClick (object sender, System.EventArgs eventArgs)
		{
			try
			{
				// PerformClick raises Click only when the button can be selected, so a
				// double-click does nothing while OK is disabled.
				btnOK.PerformClick();
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}


		private void dtmListView_Resize (object sender, System.EventArgs eventArgs)
		{
			try
			{
				// This handler is wired to the form's Resize event, and recomputes the widths from
				// the list view's current width.
				SetColumnWidths();
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}//--------------------------private void dtmListView_Resize(object sender, System.EventArgs eventArgs)


		private void dtmListView_SelectedIndexChanged (object sender, System.EventArgs eventArgs)
		{
			try
			{
				int selectedItems = m_dtmListView.SelectedItems.Count;

				bool okEnabled = true;
				// OK is allowed only while a row is selected.
				if ( selectedItems == 0 )
				{
					okEnabled = false;
				}
				btnOK.Enabled = okEnabled;
			}
			catch ( System.Exception exception )
			{
				UtilityManager.LogEntryPointError( exception, this );
			}
		}//--------------------private void dtmListView_SelectedIndexChanged(object sender, System.EventArgs eventArgs)


		#endregion


		#region Helper methods


		private void SetColumnWidths ()
		{
			int width = m_dtmListView.Width;

			// Work out the columns width to 40%, 30% and 30% of the total width.
			double deviceTypeWidth = width * 0.4;
			double vendorWidth = width * 0.3;
			double versionWidth = width * 0.3;

			// The FramBorderSize has to be subtracted from matrix column width to get a better view of the Borders
			int offset = SystemInformation.FrameBorderSize.Width;
			// The border is subtracted from the first column only.
			DeviceType.Width = (int) Math.Round( deviceTypeWidth ) - offset;
			Vendor.Width = (int) Math.Round( vendorWidth );
			Version.Width = (int) Math.Round( versionWidth );
			this.Refresh();
		}//--------------------------------------------private void SetColumnWidths()


		#endregion


		#region Common Dialog methods.


		/// <summary>Not supported; the dialog must be shown over an environment GUI.</summary>
		/// <exception cref="System.InvalidOperationException">An environment GUI must be provided to display this dialog.</exception>
		public DialogResult ShowDialog ()
		{
			// This hides Form.ShowDialog() rather than overriding it, so a call made through a
			// Form reference still reaches the base method.
			string message = NetworkViewControl.LoadString("DTMSelectionDialog_InvalidOperation");
			throw new InvalidOperationException(message);
		}


		/// <summary>Show the dialog over the environment GUI.</summary>
		/// <param name="envGui">The environment GUI over which the dialog will display.</param>
		/// <param name="owner">The window that owns the dialog.</param>
		/// <returns>The dialog result.</returns>
		public DialogResult ShowDialog (IEnvironmentGui envGui, IWin32Window owner)
		{
			int deviceCount = m_dtmListView.Items.Count;
			// OK starts disabled for an empty list. For a non-empty list, Load then selects the
			// top row.
			btnOK.Enabled = (deviceCount != 0);
			SetColumnWidths();
			return base.ShowDialog( owner );
		}


		#endregion


		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OEMFDTContainer.Controls.DTMSelectionDialog));
			m_dtmListView = new System.Windows.Forms.ListView();
			DeviceType = new System.Windows.Forms.ColumnHeader();
			Version = new System.Windows.Forms.ColumnHeader();
			Vendor = new System.Windows.Forms.ColumnHeader();
			groupBox1 = new System.Windows.Forms.GroupBox();
			btnOK = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_dtmListView
			// 
			resources.ApplyResources( this.m_dtmListView, "m_dtmListView" );
			this.m_dtmListView.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			this.m_dtmListView.AllowColumnReorder = true;
			this.m_dtmListView.AutoArrange = false;
			this.m_dtmListView.Columns.AddRange( new System.Windows.Forms.ColumnHeader[3] {
                                                                                            this.DeviceType,
                                                                                            this.Version,
                                                                                            this.Vendor} );
			this.m_dtmListView.FullRowSelect = true;
			// Keeps the chosen row highlighted while focus is on the buttons.
			this.m_dtmListView.HideSelection = false;
			this.m_dtmListView.MultiSelect = false;
			this.m_dtmListView.Name = "m_dtmListView";
			this.m_dtmListView.UseCompatibleStateImageBehavior = false;
			this.m_dtmListView.View = System.Windows.Forms.View.Details;
			this.m_dtmListView.SelectedIndexChanged += new System.EventHandler( this.dtmListView_SelectedIndexChanged );
			this.m_dtmListView.DoubleClick += new System.EventHandler( this.dtmListView_DoubleClick );
			this.m_dtmListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler( this.dtmListView_ColumnClick );
			// 
			// DeviceType
			// 
			resources.ApplyResources( this.DeviceType, "DeviceType" );
			// 
			// Version
			// 
			resources.ApplyResources( this.Version, "Version" );
			// 
			// Vendor
			// 
			resources.ApplyResources( this.Vendor, "Vendor" );
			// 
			// groupBox1
			// 
			resources.ApplyResources( this.groupBox1, "groupBox1" );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnOK
			// 
			resources.ApplyResources( this.btnOK, "btnOK" );
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			// Clicking sets the form's DialogResult before the Click handler runs, so ShowDialog
			// returns OK even if btnOK_Click fails.
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnCancel
			// 
			resources.ApplyResources( this.btnCancel, "btnCancel" );
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// btnHelp
			// 
			resources.ApplyResources( this.btnHelp, "btnHelp" );
			this.btnHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Click += new System.EventHandler( this.btnHelp_Click );
			// 
			// DTMSelectionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources( this, "$this" );
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.CancelButton = this.btnCancel;
			this.Controls.Add( this.btnHelp );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.groupBox1 );
			this.Controls.Add( this.m_dtmListView );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DTMSelectionDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.HandleEventLoad );
			this.Resize += new System.EventHandler( this.dtmListView_Resize );
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler( this.OnHelpRequested );
			this.ResumeLayout( false );
		}
		#endregion


		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose (bool disposing)
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
