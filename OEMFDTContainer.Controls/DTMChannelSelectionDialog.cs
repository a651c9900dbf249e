using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OEMFDTContainer.Controls.Misc;
using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// This control represents the dialog that provides a list to the user that allows them to select the communication channel (or 
	/// DTM network) from a list of all the channels that the DTM catalogue has open at runtime. 
	/// </summary>
	public class DTMChannelSelectionDialog : Form
	{
		/// <summary>
		/// The identifier used to identify the channel/network selected by the user. If the user does not select a network then this 
		/// will return null.
		/// </summary>
		private String m_selectedChannelId;

		/// <summary>
		/// This array is used to record the sort order for each of the columns in the channel list view.
		/// </summary>
		private bool[] m_columnSortOrder;

		#region Designer Controls
		private System.Windows.Forms.ListView m_channelList;
		private System.Windows.Forms.ColumnHeader channelHeader;
		private System.Windows.Forms.ColumnHeader protocolHeader;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnHelp;
		#endregion Designer Controls		
			
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initialises the DTMChannelSelectionDialog
		/// </summary>
		public DTMChannelSelectionDialog()
		{
			InitializeInternal();
		}

		/// <summary>
		/// Initialises the DTMChannelSelectionDialog 
		/// </summary>
		internal DTMChannelSelectionDialog(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy)
		{
			InitializeInternal();
			InitialiseChannelList(dtmCatalogue, dtmProxy, null);
		}

		
		#region	Event Handling

		/// <summary>
		/// Invoked when the user clicks the 'Cancel' button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void btnCancel_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{			
				//Close the dialog
				Close();   
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}
		/// <summary>
		/// Invoked when the user clicks the 'Help' button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void btnHelp_Click(object sender, System.EventArgs eventArgs)
		{
			ShowHelp();
		}

		/// <summary>
		/// Method which invokes help.
		/// </summary>
		private void ShowHelp()
		{
			try
			{
				UtilityManager.ShowHelp(this.Name);
			}
			catch(Exception e)
			{
				UtilityManager.LogEntryPointError(e, this);
			}
        }

		/// <summary>
		/// Invoked when the user clicks the 'Ok' button to confirm the channel selection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void btnOK_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				// Then the user must have selected something in the channel list - since there's only 1 row of data selected.
				ListView.SelectedListViewItemCollection selectedItems = m_channelList.SelectedItems;
				// This relies on channelList_SelectedIndexChanged keeping OK disabled while
				// nothing is selected.
				ListViewItem listViewItem = selectedItems[0];

				// So, we can set the value of the local variable that's holding the channel id.
				SetChannelIDAndClose(listViewItem);
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when the user clicks a column header of the channel list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_ColumnClick(object sender, ColumnClickEventArgs eventArgs)
		{
			try
			{
				int column = eventArgs.Column;
			
				// Each column keeps its own direction. It is applied and then flipped, so clicking
				// the same column again reverses the order.
				bool sortDirection = m_columnSortOrder[column];	
				NetworkViewControl.NetworkViewSortOrder sortOrder = new NetworkViewControl.NetworkViewSortOrder(column, sortDirection);
				m_channelList.ListViewItemSorter = sortOrder;
				m_columnSortOrder[column] = !sortDirection;
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when the user double-clicl the channel list control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_DoubleClick(object sender, System.EventArgs eventArgs)
		{
			try
			{
				// PerformClick does nothing while OK is disabled, so a double-click with no
				// selection is ignored.
				btnOK.PerformClick();
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when the Channel list control is resized.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_Resize(object sender, System.EventArgs eventArgs)
		{
			try
			{
				// This keeps the two half-width columns in step with the list's size.
				SetColumnWidths();
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when the Channel list control selected index has changed. If the user has selected a listView index then enable
		/// the 'Ok' button or disable it if no index is currently selected.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_SelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			try
			{
				int selectedRows = m_channelList.SelectedItems.Count;
				// OK is enabled exactly when a row is selected. MultiSelect is off, so that means
				// one row.
				btnOK.Enabled = selectedRows!=0;
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invokedwhen this dialog recevies a help request event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void OnHelpRequested(object sender, HelpEventArgs args)
		{
			ShowHelp();
			args.Handled = true;
		}
		#endregion End of Event Handling

		#region Public API
		/// <summary>
		/// The identifier of the channel that the user has currently selected or null if the user did not select a channel. This method
		/// should be invoked after calling 'ShowDialog'.
		/// </summary>
		public String SelectedChannelId
		{
			// This is null until a channel is chosen. The setter lets a caller preset a value.
			get
			{
				return m_selectedChannelId;
			}
			set
			{
				m_selectedChannelId = value;
			}
		}

		/// <summary>
		/// Displays this particular dialog.
		/// </summary>
		public DialogResult ShowDialog(Control owner, IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy, BusProtocolInfo[] required)
		{
			// Items are added to whatever the list already holds, and the count returned is the
			// total in the list.
			int channelCount = InitialiseChannelList(dtmCatalogue, dtmProxy, required);
			//we do not show the dialog if there is no or only one channel
			if( channelCount == 0 )
			{
				//close dialog without a result
				DialogResult = DialogResult.None;
				Close();
			}
			else if( channelCount == 1 )
			{
				//select the channel and close the dialog with ok state
				SetChannelIDAndClose(m_channelList.Items[0]);
			}
			else
			{
				return base.ShowDialog(owner);
			}
			return DialogResult;
		}	
		#endregion

		#region Private Methods
		private void SetChannelIDAndClose(ListViewItem item)
		{
			// Let's get the ID of the channel in the first column - that's the ID.
			string selectedChannelID = item.SubItems[0].Text; 

			// So, we can set the value of the local variable that's holding the channel id.
			m_selectedChannelId = selectedChannelID;			

			// Let the users know that everything went smoothly ..
			DialogResult = DialogResult.OK;

			// Close this dialog
			Close();	
		}

		/// <summary>
		/// A helper method shared between this control's constructors 
		/// </summary>
		private void InitializeInternal()
		{
			InitializeComponent();

			m_selectedChannelId = null;

			btnHelp.Visible = UtilityManager.IsHelpAvailableForControl(this);

			// Get the number of columns in the list view.
			int numColumns = m_channelList.Columns.Count; 

			// Set the default sort order for the columns to ascending.
			m_columnSortOrder = new bool[numColumns]; 
			for(int curCol = 0; curCol < numColumns; curCol++) m_columnSortOrder[curCol] = true;

			// Set every channel column to 50% width
			SetColumnWidths(); 

			// So that the user cannot resize too small.
			MinimumSize = Size;
		}

		/// <summary>
		/// Method invoked to create a list of communication channels / networks that are avaialble to the DTM.
		/// </summary>
		private int InitialiseChannelList(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy, BusProtocolInfo[] requiredProtocols)
		{
			// Get a list of all the communication channels
			ICommChannelProxyList proxyList = dtmProxy.CommChannels;

			int channelCount = proxyList.Count();
			for (int index = 0; index < channelCount; index++)
			{
				string[] columnTexts;

				// Get a channel
				ICommChannelProxy channelProxy = proxyList[index];

				// Get the supported protocols
				BusProtocolInfo[] supportedProtocols = channelProxy.SupportedProtocols;

				// get intersection between supported protocols and required ones
				if(requiredProtocols != null && requiredProtocols.Length > 0)
				{
					System.Collections.IList supportedList = new System.Collections.ArrayList();
					System.Collections.IList requiredList = requiredProtocols;
					foreach(BusProtocolInfo supportedProtocol in supportedProtocols)
					{
						// Contains matches protocols by BusProtocolInfo's own equality.
						if(requiredList.Contains(supportedProtocol))
						{
							supportedList.Add(supportedProtocol);
						}
					}
					// convert back
					supportedProtocols = new BusProtocolInfo[supportedList.Count];
					supportedList.CopyTo(supportedProtocols, 0);
				}

				// Convert them into a string that can be passed to the user.
				if(supportedProtocols.Length > 0)
				{
					string protocols = ProtocolHelper.FormatProtocolList(dtmCatalogue, supportedProtocols);
					
					// Get the identifier used to identify the channel
					string channelID = channelProxy.ChannelID;

					// Create the item containing the id and protocol lists and add it to the list of channels available.
					columnTexts = new String[]{ channelID, protocols };
					ListViewItem listViewItem = new ListViewItem(columnTexts);
					m_channelList.Items.Add(listViewItem);
				}
			}

			// Initialise the sort at the the appropriate point.
			ColumnClickEventArgs eventArgs = new ColumnClickEventArgs(0);			
			// The sort is set up on column 0 with a direct call. This uses up column 0's first
			// direction, so the user's first click on that column reverses it.
			channelList_ColumnClick(null, eventArgs);

			// select the item at the top of the list
			ListViewItem firstItem = m_channelList.TopItem;
			if(firstItem != null) firstItem.Selected = true;
			// Returns how many channels are listed, which decides whether ShowDialog shows the
			// form.
			return m_channelList.Items.Count;
		}


		/// <summary>
		/// Set the width of each column in the protocol list to 50% of the total width. The column headers are NON-RESIZEABLE 
		/// But the protocol and channel IDs can be resized
		/// </summary>
		private void SetColumnWidths()
		{
			int totalWidth = m_channelList.ClientSize.Width;

			double channelColumnWidth = totalWidth * 0.5;
			double protocolColumnWidth = totalWidth * 0.5;
			int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;

			channelHeader.Width = (int)Math.Round(channelColumnWidth); 
			protocolHeader.Width = (int)Math.Round(protocolColumnWidth) - scrollBarWidth;
			
			this.Refresh();
		}
		#endregion

		#region Designer code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DTMChannelSelectionDialog));
			this.m_channelList = new System.Windows.Forms.ListView();
			this.channelHeader = new System.Windows.Forms.ColumnHeader();
			this.protocolHeader = new System.Windows.Forms.ColumnHeader();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_channelList
			// 
			resources.ApplyResources(this.m_channelList, "m_channelList");
			this.m_channelList.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			this.m_channelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.channelHeader,
            this.protocolHeader});
			this.m_channelList.FullRowSelect = true;
			this.m_channelList.HideSelection = false;
			this.m_channelList.MultiSelect = false;
			this.m_channelList.Name = "m_channelList";
			this.m_channelList.UseCompatibleStateImageBehavior = false;
			this.m_channelList.View = System.Windows.Forms.View.Details;
			this.m_channelList.Resize += new System.EventHandler(this.channelList_Resize);
			this.m_channelList.SelectedIndexChanged += new System.EventHandler(this.channelList_SelectedIndexChanged);
			this.m_channelList.DoubleClick += new System.EventHandler(this.channelList_DoubleClick);
			this.m_channelList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.channelList_ColumnClick);
			// 
			// channelHeader
			// 
			resources.ApplyResources(this.channelHeader, "channelHeader");
			// 
			// protocolHeader
			// 
			resources.ApplyResources(this.protocolHeader, "protocolHeader");
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// DTMChannelSelectionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_channelList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DTMChannelSelectionDialog";
			this.ShowInTaskbar = false;
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
			this.ResumeLayout(false);
		}
		#endregion
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
