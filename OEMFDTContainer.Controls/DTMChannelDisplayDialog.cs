using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using OEMFDTContainer.Controls.Misc;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;


namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// This control represents the dialog that provides a list to the user that allows them to select the communication channel (or 
	/// DTM network).
	/// </summary>
	public class DTMChannelDisplayDialog : Form
	{
		/// <summary>
		/// Used to hold the sort order for each of the channels in the channel list.
		/// </summary>
		private bool[] m_columnSortOrder;

		/// <summary>
		/// The template for the channel context menu.
		/// </summary>
		private String m_menuTemplate;

		/// <summary>
		/// Containts the last channel clicked on.
		/// </summary>
		private ICommChannelProxy	m_currentChannel;

		/// <summary>
		/// Used to display messages to the user.
		/// </summary>
		private IEnvironmentGui	m_envGui;

		/// <summary>
		/// The control that is used to construct the channel menu functions.
		/// </summary>
		private DTMFunctionMenuCtrl m_menuCtrl;

		/// <summary>
		/// The object that contains the result of the XML validation for a channel.
		/// </summary>
		private FDTValidator m_validator;
		#region Custom Controls

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.GroupBox groupBox1;

		private System.Windows.Forms.ListView m_channelList;

		/// <summary>
		/// The column header for the channel identifier
		/// </summary>
		private System.Windows.Forms.ColumnHeader channelHeader;

		/// <summary>
		/// The column header for the protocols that are supported by the channel.
		/// </summary>
		private System.Windows.Forms.ColumnHeader protocolHeader;
		#endregion
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Creates an instance of the DTMChannelDisplayDialog
		/// </summary>
		public DTMChannelDisplayDialog(String menuTemplate, FDTValidator validator, IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy, IEnvironmentGui envGui)
		{
			InitializeComponent();

			// The Help button is shown only when help exists for this dialog.
			btnHelp.Visible = UtilityManager.IsHelpAvailableForControl(this);

			// Get the number of columns in the list view.
			int numColumns = m_channelList.Columns.Count; 

			// Set the default sort order for the columns to ascending.
			m_columnSortOrder = new bool[numColumns]; 
			// This array must exist before InitialiseChannelList runs, because that method calls
			// channelList_ColumnClick, which reads and flips these entries.
			for(int curCol = 0; curCol < numColumns; curCol++) m_columnSortOrder[curCol] = true;

			// Create the list of channels
			InitialiseChannelList(dtmCatalogue, dtmProxy); 

			// Set every channel column to 50% width
			SetColumnWidths();

			// Save the menu template for building the menu later.
			m_menuTemplate = menuTemplate;
			m_currentChannel = null;

			m_envGui = envGui;
			m_menuCtrl = null;
			m_validator = validator;

			// So that the user cannot resize too small.
			MinimumSize = Size;
		}

		#region Event Handling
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
		/// Invoked when the user clicks the mouse button on a column header of the channel list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_ColumnClick(object sender, ColumnClickEventArgs eventArgs)
		{
			int column = eventArgs.Column;
			
			// Each column keeps its own direction. It is applied and then flipped, so clicking the
			// same column again reverses the order.
			bool sortDirection = m_columnSortOrder[column];	
			NetworkViewControl.NetworkViewSortOrder sortOrder = new NetworkViewControl.NetworkViewSortOrder(column, sortDirection);
			m_channelList.ListViewItemSorter = sortOrder;
			m_columnSortOrder[column] = !sortDirection;
		}

		/// <summary>
		/// Invoked when the user presses a key whilst the network channel list (list view) has focus.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs eventArgs)
		{   
			try
			{			   
				// Any F10 is marked handled, with or without Shift, so plain F10 is not passed on.
				// Other keys are left for default processing.
				bool handled = true;
				Keys key = eventArgs.KeyCode;

				switch(key)
				{
					case Keys.F10:
						{   
							// Have they pressed SHIFT + F10?
							if(eventArgs.Shift)
							{   
								// If so, we need to get the code to show the relevant menu for that network -
								// to do this we need mouse co-ordinates - fake them up here.
								ListViewItem item = m_channelList.SelectedItems[0];
								// A key press has no click point, so the current cursor position,
								// in the list's client coordinates, stands in for one.
								Point mousePosition = m_channelList.PointToClient(MousePosition);
								
								ShowChannelMenu(mousePosition.X, mousePosition.Y, item);
							}
							break;  
						}
					default: 
						{
							handled = false;
							break;
						}
				}

				eventArgs.Handled = handled;
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when a mouse button is pressed whilst the mouse is over the channel list (list view).
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void channelList_MouseDown(object sender, MouseEventArgs eventArgs)
		{ 
			try
			{
				// We only want to process the right-click events.
				if(eventArgs.Button == MouseButtons.Right)
				{
					// But we only want to generate a context menu if they right-click on an item.
					ListViewItem item = m_channelList.GetItemAt(eventArgs.X, eventArgs.Y);
					if(item != null) ShowChannelMenu(eventArgs.X, eventArgs.Y, item);
				}
			}
			catch(Exception ex)
			{
				UtilityManager.LogEntryPointError(ex, this);
			}
		}

		/// <summary>
		/// Invoked when a function menu item on a channel menu is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		private void OnChannelContextFunctionMenuClicked(object sender, DTMFunctionMenuClickedEventArgs eventArgs)
		{ 
			try
			{
				try
				{
					// The handler acts only on the channel whose menu was last shown.
					if(m_currentChannel != null)
						m_currentChannel.ExecuteFunction(eventArgs.FunctionId);				
				}
				catch(Exception ex)
				{
					// Shouldn't get to this but just incase!
					UtilityManager.LogEntryPointError(ex, this.ParentForm);										
				}
			}
			finally
			{
				// The dialog closes after any menu function, whether it succeeded or failed.
				Close();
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
		#endregion

		#region Private Methods

		/****************************************************************************************
		 * Get the channel menu.
		 *****************************************************************************************/
		private ContextMenu GetChannelMenu(ICommChannelProxy channelProxy)
		{
			// Assume we have no channel menu.
			ContextMenu menu = null;
						
			// Create a new menu - doesn't upset the old one as it's not used!
			m_menuCtrl = new DTMFunctionMenuCtrl();

			try
			{
				// Let's load the menu template specified by the user ...
				m_menuCtrl.LoadMenuTemplate(m_menuTemplate);
			}
			catch(Exception ex)
			{
				// A failed template load is logged, but a menu is still built from whatever the
				// control holds.
				UtilityManager.LogEntryPointError(ex, this.ParentForm);
			}

			// Build a menu for the channel - but need to check to see if there are any XML functions!
			try
			{
				menu = m_menuCtrl.BuildMenu(channelProxy.FDTXmlFunctions, m_validator);
			}
			catch
			{
				// The error is reported here and the method returns null, so the caller shows no
				// menu.
				NetworkViewControl.DisplayMessage(m_envGui, DTMDialog.MessageButtonsEnum.Ok, DTMDialog.MessageTypeEnum.Error, "ChannelDisplayDialog_NoMenu");
				// Focus is brought back to this dialog after the message.
				this.Focus();
			}

			// Do we need to add a call-back for this?
			if(menu != null)
			{
				// The handler is attached only when a menu exists. A null menu leaves nothing to
				// subscribe.
				m_menuCtrl.DTMContextFunctionMenuClicked += new DTMFunctionMenuCtrl.DTMFunctionMenuClickedEventHandler(OnChannelContextFunctionMenuClicked);				
			}

			return menu;
		}


		/// <summary>
		/// Method invoked to create a list of communication channels / networks that are avaialble to the DTM.
		/// </summary>
		/// <param name="dtmCatalogue"></param>
		/// <param name="dtmProxy"></param>
		private void InitialiseChannelList(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy)
		{
			// Get a list of all the communication channels
			ICommChannelProxyList proxyList = dtmProxy.CommChannels;

			int channelCount = proxyList.Count();
			for (int index = 0; index < channelCount; index++)
			{
				// Get a channel
				ICommChannelProxy channelProxy = proxyList[index];

				// Get the supported protocols
				BusProtocolInfo[] supportedProtocols = channelProxy.SupportedProtocols;

				// Convert them into a string that can be passed to the user.
				string protocols = ProtocolHelper.FormatProtocolList(dtmCatalogue, supportedProtocols);

				// Get the identifier used to identify the channel
				string channelID = channelProxy.ChannelID;

				// Create the item containing the id and protocol lists and add it to the list of channels available.
				string[] columnTexts = { channelID, protocols };
				ListViewItem listViewItem = new ListViewItem(columnTexts);
				m_channelList.Items.Add(listViewItem);
				// ShowChannelMenu reads the proxy back from Tag. An item without one gets no menu.
				listViewItem.Tag = channelProxy;
			}

			// Initialise the sort at the the appropriate point.
			ColumnClickEventArgs eventArgs = new ColumnClickEventArgs(0);			
			// The sort is set up on column 0 with a direct call. This uses up column 0's first
			// direction, so the user's first click on that column reverses it.
			channelList_ColumnClick(null, eventArgs);

			// select the item at the top of the list
			ListViewItem firstItem = m_channelList.TopItem;
			// TopItem is null when no channel exists, and then nothing is selected.
			if(firstItem != null) firstItem.Selected = true;
		}

		/****************************************************************************************
		 * Set the width of each column in the protocol list to 50% of the total width. The column headers
		 * are NON-RESIZEABLE. But the protol and channel IDs can be resized
		 *****************************************************************************************/
		private void SetColumnWidths()
		{
			int totalWidth = m_channelList.ClientSize.Width;

			double channelColumnWidth = totalWidth * 0.5;
			double protocolColumnWidth = totalWidth * 0.5;
			int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;

			// Each column gets half the list's client width, and the protocol column also gives up
			// the vertical scroll bar width. For example, a 400-pixel client width with a 16-pixel
			// scroll bar gives 200 and 184.
			channelHeader.Width = (int)Math.Round(channelColumnWidth); 
			protocolHeader.Width = (int)Math.Round(protocolColumnWidth) - scrollBarWidth;
			
			this.Refresh();
		}

		/****************************************************************************************
		 * Show the channel menu
		 *****************************************************************************************/
		private void ShowChannelMenu(int xPos, int yPos, ListViewItem item)
		{
			// .. and store the old cursor - no the correct way to do this - can't get a published method to repair the damage!.
			Cursor oldCursor = Cursor.Current;

			try
			{ 				
				//Set the wait cursor as menu building can take some time.
				Cursor.Current = Cursors.WaitCursor;

				ICommChannelProxy channelProxy = item.Tag as ICommChannelProxy;

				if(channelProxy != null)
				{
					// Get the communication channel menu.
					ContextMenu theMenu = GetChannelMenu(channelProxy);

					// Has the menu template left us with nothing to show!
					if(theMenu != null)
					{					
						// We need to record which DTM was clicked on - so it can be used in the Function menu processing later.
						m_currentChannel = channelProxy;

						// Now show the menu .. 
						theMenu.Show(m_channelList, new Point(xPos, yPos));
					}
				}
			}
			finally
			{ 
				// Reset the cursor whatever happens.
				Cursor.Current = oldCursor;
			}
		}
		#endregion	

		#region Designer code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DTMChannelDisplayDialog));
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_channelList = new System.Windows.Forms.ListView();
			this.channelHeader = new System.Windows.Forms.ColumnHeader();
			this.protocolHeader = new System.Windows.Forms.ColumnHeader();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Name = "btnClose";
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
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
			this.m_channelList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.channelList_MouseDown);
			this.m_channelList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.channelList_ColumnClick);
			this.m_channelList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.channelList_KeyDown);
			resources.ApplyResources(this.channelHeader, "channelHeader");
			resources.ApplyResources(this.protocolHeader, "protocolHeader");
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.AcceptButton = this.btnClose;
			resources.ApplyResources(this, "$this");
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_channelList);
			this.Controls.Add(this.btnHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "DTMChannelDisplayDialog";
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
