/*
 * Shows an FDT project as a tree. The tree has a fixed root node loaded from the designer
 * resources, an optional environment node for the environment's communication channels, and one
 * NetworkViewTreeNode per DTM under its topology parent, with siblings kept sorted by label.
 * OpenProject closes any open project, builds the nodes recursively from the topology and then
 * subscribes to the DTM list and topology events; CloseProject unsubscribes and empties the tree.
 * Menu commands, drag and drop, clipboard keys and label editing change the project's DTM list and
 * topology, and the tree mostly follows through the topology's added, moved and removed events. A
 * fresh context menu is merged for each selected DTM, and DTM state, progress and parameter events
 * restyle or relabel every node showing that DTM.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using OEMFDTContainer;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Diagnostic;
using DTMCatalogData = OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
    /// <summary>
    /// Until OpenProject runs, m_container, m_frameProject and m_topology are null, so the DTM
    /// commands throw and their handlers only log the error. Every node other than the root and the
    /// environment node is a NetworkViewTreeNode, and several handlers cast the selected node to
    /// that type without checking.
    /// </summary>
    public class NetworkViewControl : System.Windows.Forms.UserControl, INetworkViewControl
    {
        #region Fields
        /// <summary>
        /// Marker appended to a node label while its DTM has unsaved parameter changes.
        /// CompareNodes and UpdateNodeForChangedParameter strip exactly one trailing character when
        /// ParameterChanged is set, so the marker has to stay one character long.
        /// </summary>
        private const string c_changedParameterString = "*";

		/// <summary>
		/// Cursor of the parent form saved by StartWaitOperation and put back by StopWaitOperation;
		/// this one field serves all wait operations.
		/// </summary>
		private Cursor m_cursorBeforeStartWaitOperation;
        // Data fields
		protected System.Windows.Forms.TreeView m_networkView = null;
		protected ContextMenu m_dtmNodeContextMenu;
		private System.Windows.Forms.ImageList m_networkViewImages;
		private ContextMenu m_rootNodeContextMenu;
		private MenuItem rootMenuAddDtm;
		private MenuItem m_nodeMenuAddDtm;
		private MenuItem menuItem2;
		private MenuItem rootMenuProperties;
		private MenuItem m_nodeMenuRemoveDtm;
		private MenuItem menuItem1;
		private MenuItem m_nodeMenuEditTag;
		private MenuItem menuItem15;
		private MenuItem m_nodeMenuOnline;
		private MenuItem m_nodeMenuOffline;
		private MenuItem m_parSeparator;
		private MenuItem m_nodemenuItem_Upload;
		private MenuItem m_nodemenuItem_Download;
		private MenuItem m_nodemenuItem_UpDownCancel;
		private MenuItem m_nodeMenuChannelsSeparator;
		private MenuItem m_nodeMenuChannels;
		private MenuItem m_nodeMenuDocuSeparator;
		private MenuItem m_nodeMenuDocumentation;
		private MenuItem menuitem5;
		private MenuItem m_nodeMenuProperties;
		private ContextMenu m_environmentNodeContextMenu;
		private MenuItem envMenuAddDtm;		

		/// <summary>
		/// When false, every left click turns LabelEdit off in UpdateTreeNodeSettings. Tags can
		/// then only be edited through the Edit Tag menu item or INetworkViewControl.EditTag.
		/// </summary>
		private bool m_allowLeftClickEdit = true;
        /// <summary>
        /// True from AfterLabelEdit until the completion timer ticks. Meanwhile
        /// UpdateNodesForChangedParameter drops parameter events, so writing the tag does not
        /// reformat the node while the edit is still being finished.
        /// </summary>
        private bool m_editInProgress = false;
		/// <summary>
		/// When true, a node whose menu fell back to the reduced menu gets a warning naming its
		/// ProgID before that menu is shown. CustomizeReducedMenu sets it back to true each time
		/// the reduced menu is chosen.
		/// </summary>
		protected bool m_displayReducedMenuError = true;
		/// <summary>
		/// Set by a left double click in MouseDown so that the expand or collapse the double click
		/// causes is cancelled. BeforeExpand, BeforeCollapse, DoubleClick and every MouseDown clear
		/// it, so it covers one event at most.
		/// </summary>
		private bool m_preventExpand = false;
		/// <summary>
		/// While true, AfterSelect neither raises the selection event nor rebuilds the context
		/// menu. OpenProject and ResortTree set it around bulk changes of the tree.
		/// </summary>
		protected bool m_pauseEvents = false;
		/// <summary>
		/// Read only by SetNodeIcon, so changing it affects only nodes built afterwards.
		/// </summary>
		protected bool m_useDeviceIcons = true;
		/// <summary>
		/// Cleared while a label edit is open so that DragOver refuses every drop. The next mouse
		/// down and the label-edit completion tick set it again.
		/// </summary>
		private bool m_draggable = true;
		/// <summary>
		/// Set by TopologyMoveDTMWrapper around a topology move. OnTopologyNodeAdded and
		/// OnTopologyNodeRemoved ignore their events while it is set; OnTopologyNodeMoved does not
		/// check it.
		/// </summary>
		private bool m_blockTopologyEvents = false;

		private IEnvironment m_environment;
		private IEnvironmentGui m_envGui;
		private IRuntimeFrame m_container;
		/// <summary>
		/// Node handed from AfterLabelEdit to labelEditCompleteTimer_Tick, which clears it again.
		/// </summary>
		private NetworkViewTreeNode m_lastNodeEdited;
		/// <summary>
		/// Null when the environment reports no communication channels, and after CloseProject.
		/// </summary>
		private TreeNode m_environmentNode;
		/// <summary>
		/// The first top-level node loaded from the designer resources. CloseProject clears its
		/// children, but the node itself lives as long as the control.
		/// </summary>
		private TreeNode m_rootNode;
		/// <summary>
		/// Node whose label edit was cancelled on the first pass of BeforeLabelEdit and is to be
		/// restarted by m_lableEditTimer. While it is set, the next BeforeLabelEdit is the second
		/// pass.
		/// </summary>
		private TreeNode m_labelEditNode;
		/// <summary>
		/// Function menu template given to OpenProject. It is loaded into each new
		/// DTMFunctionMenuCtrl and passed to the channel display dialog.
		/// </summary>
		private string m_functionMenuXml;
		protected IFrameProject m_frameProject;
		protected ITopology m_topology;
		protected NetworkViewControlEvents m_events;

		private System.Diagnostics.EventLog m_eventLog;
		/// <summary>
		/// Both timers have an interval of 1 ms and switch themselves off in their own tick. Each
		/// therefore acts as a single deferred call that runs after the current TreeView label-edit
		/// event has returned.
		/// </summary>
		private System.Windows.Forms.Timer m_lableEditTimer;
		private System.Windows.Forms.Timer m_labelEditCompleteTimer;
		/// <summary>
		/// Fallback menu holding only Properties, used when the device menu cannot be built for a
		/// DTM.
		/// </summary>
		private ContextMenu m_reducedNodeMenu;
		private MenuItem m_reducedMenuProperties;

		/// <summary>
		/// Offline nodes and the root use the tree's regular font; online and busy nodes use
		/// m_onlineFont, a bold italic copy of it.
		/// </summary>
		private Font m_offlineFont;
		private Font m_onlineFont;

		/// <summary>
		/// Replaced by every GetMenuFromDevice call. Its function-menu clicks go to
		/// OnDTMContextFunctionMenuClicked, which acts on whichever node is selected when the click
		/// arrives.
		/// </summary>
		private DTMFunctionMenuCtrl m_menuCtrl;
		/// <summary>
		/// Set by OpenProject and passed to the device menu builder and the channel display dialog.
		/// </summary>
		private FDTValidator m_validator = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        #endregion

        #region Construction
        public NetworkViewControl()
        {
            // Setup needed to have left click is allowed by default.
            m_allowLeftClickEdit = true;

			// Required for Windows Form Designer support
            InitializeComponent();
            
			// The fonts are derived only after InitializeComponent, because the tree and its font
			// exist from then on.
			m_offlineFont   = new Font(m_networkView.Font, FontStyle.Regular);
			m_onlineFont    = new Font(m_offlineFont, FontStyle.Italic | FontStyle.Bold);

			// Fields used by this class
			m_environment      = null;
			m_envGui           = null;


			m_frameProject      = null;
			m_container         = null;
			m_topology          = null;
			m_environmentNode   = null;

            // Create the root node.
			m_rootNode = m_networkView.Nodes[0];

			m_validator = null;
			// Created once here and never replaced by OpenProject or CloseProject, so subscribers
			// obtained through INetworkViewControl.Events stay attached across projects.
			m_events = new NetworkViewControlEvents();

			m_functionMenuXml = string.Empty;

			m_lastNodeEdited = null;
			m_menuCtrl = null;

		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// Called when the DTM list reports a finished download; the success flag is not used. It
		/// clears the percentage suffix of every node showing the DTM. If the first node found for
		/// the DTM is the selected one, it rebuilds the menu so that Upload and Download replace
		/// Cancel again.
		/// </summary>
		public void DTMDownloadHasFinished(object sender, string dtmID, bool success)
		{
			try
			{
				// A zero progress with a null message makes UpdateNodeProgress rebuild the label
				// without a percentage, keeping only the changed marker.
				UpdateProgressOfNodes(0, null, dtmID, m_networkView.Nodes);

				// Set the font of the node to no italics
				NetworkViewTreeNode networkNode = this.FindTreeNode(dtmID, m_networkView.Nodes);
				// The tree has one menu, that of the selected node.
				if (networkNode == m_networkView.SelectedNode)
					this.AssignNodeContextMenu(networkNode);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}

		}

		/// <summary>
		/// Also wired to the list's DTMChanged event, and called directly after a DTM is added or
		/// moved. In each case the labels of the DTM's nodes are rebuilt and given the changed
		/// marker.
		/// </summary>
		public void DTMParameterHasChanged(object sender, string dtmId)
		{
			try
			{
				UpdateNodesForChangedParameter(true, dtmId, m_networkView.Nodes);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// With show true and a non-null message, every node of the DTM gets the percentage after
		/// its label; for example 40 gives "Pump - P-01 (40%)". Update repaints at once instead of
		/// waiting for the message loop. With show false the suffix is removed. The message text
		/// itself is never displayed; only whether it is null matters.
		/// </summary>
		public void DTMProgressHasChanged(object sender, string dtmID, int progress, string message, bool show
			)
		{
			try
			{
				if (show)
				{
					UpdateProgressOfNodes(progress, message, dtmID, m_networkView.Nodes);
					this.Update();
				}
				else
					UpdateProgressOfNodes(0, null, dtmID, m_networkView.Nodes);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Only the state is used; the communication error argument is ignored. The node's font and
		/// colour change, but the context menu is rebuilt only at the next selection.
		/// </summary>
		public void DTMStateHasChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error
			)
		{
			try
			{
				UpdateStatusOfNodes(dtmState, dtmID, m_networkView.Nodes);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Same steps as DTMDownloadHasFinished, for a finished upload.
		/// </summary>
		public void DTMUploadHasFinished(object sender, string dtmID, bool success)
		{
			try
			{
				UpdateProgressOfNodes(0, null, dtmID, m_networkView.Nodes);

				// Set the font of the node to no italics
				NetworkViewTreeNode networkNode = this.FindTreeNode(dtmID, m_networkView.Nodes);
				// The tree has one menu, that of the selected node.
				if (networkNode == m_networkView.SelectedNode)
					this.AssignNodeContextMenu(networkNode);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Shows the scan result XML after a one-line header in an information dialog, then
		/// rebuilds the menu if the first node for the DTM is selected. There is no try block here,
		/// so an exception from the dialog reaches the code that raised the event.
		/// </summary>
		public void DTMScanFinished(object sender, string dtmID, string xmlScanResult)
		{
			System.Text.StringBuilder message = 
				new System.Text.StringBuilder(
				string.Format(System.Globalization.CultureInfo.InvariantCulture, "Topology scan for DTM {0} done!\n", dtmID));

			message.Append(xmlScanResult);
			m_envGui.ShowDialog(
				string.Empty, 
				message.ToString (), 
				"Topology scan finished",
				DTMDialog.MessageButtonsEnum.OK,
				DTMDialog.MessageTypeEnum.Information,
				DTMDialog.DefaultMessageButtonsEnum.First,
				null, 
				null);
			NetworkViewTreeNode networkNode = this.FindTreeNode(dtmID, m_networkView.Nodes);
			if (networkNode == m_networkView.SelectedNode)
				this.AssignNodeContextMenu(networkNode);
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// Opens the channel display dialog for the selected DTM. After the modal dialog closes,
		/// the nested using blocks dispose the dialog, then the catalog, then the DTM proxy.
		/// </summary>
		protected void dtmNodeMenuChannels_Click(Object sender, System.EventArgs eventArgs)
		{
			try
			{
				NetworkViewTreeNode node = (NetworkViewTreeNode)this.m_networkView.SelectedNode;
				using (IDTMProxy proxy = node.DtmProxy)
				{
					using (IDTMCatalog dtmCatalog = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
					{
						using (DTMChannelDisplayDialog channelDisplayDialog = new DTMChannelDisplayDialog(this.m_functionMenuXml, m_validator, dtmCatalog, proxy, this.m_envGui))
						{
							channelDisplayDialog.ShowDialog(this.ParentForm);
						}
					}
				}
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// The selection dialog is given the topology. The chosen DTM is added with no parent and
		/// no channel, so it becomes a top-level topology node.
		/// </summary>
		private void envMenuAddDtm_Click(object sender, System.EventArgs eventArgs)
		{
			IDTMCatalog dtmCatalog = null;
			try
			{
				dtmCatalog = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null);
				DTMSelectionDialog dtmSelection = 
					new DTMSelectionDialog(dtmCatalog, m_topology);

				DialogResult result = dtmSelection.ShowDialog(m_envGui, this.Parent);
				if (result == DialogResult.OK)
				{
					AddDTMToProjectAndTopology(true, dtmSelection.SelectedDevice, null, null);
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmCatalog != null)
					dtmCatalog.Dispose();
			}
		}

		/// <summary>
		/// Second half of a tag edit, run after AfterLabelEdit has returned. The label is rebuilt
		/// from the DTM's TAG whatever the user typed, and the marker is restored. The node is then
		/// moved to its sorted place, because the tag is part of the sort key. m_editInProgress is
		/// cleared in finally, so parameter events resume even if this step fails.
		/// </summary>
		private void labelEditCompleteTimer_Tick(object sender, System.EventArgs eventArgs)
		{
			try
			{
				// Switched off first so that the timer fires only once per edit.
				this.m_labelEditCompleteTimer.Enabled = false;
				this.m_draggable = true;
				FormatNodeLabel(m_lastNodeEdited, m_lastNodeEdited.Parent);
				this.SetParameterChangedAfterFormat(m_lastNodeEdited);

				// Move Sorted
				this.ReorderNode(m_lastNodeEdited);
				// ReorderNode removes and reinserts the node, so it is selected again explicitly.
				m_networkView.SelectedNode = m_lastNodeEdited;
				m_lastNodeEdited = null;
				// Keep the focus on the main frame after label edit
				this.ParentForm.Activate(); 
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				m_editInProgress = false;
			}
	}

		/// <summary>
		/// Every edit runs in two passes. On the first pass (m_labelEditNode null) the label is
		/// replaced by the bare tag, the edit is cancelled and the timer is started; its tick calls
		/// BeginEdit, which raises this event again. On the second pass m_labelEditNode is set, so
		/// it is cleared and the edit goes ahead with only the tag in the box. For example, "[1] -
		/// Pump - P-01" opens for editing as "P-01".
		/// </summary>
		private void m_networkView_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs eventArgs)
		{
			if (m_labelEditNode == null)
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode)eventArgs.Node;
				IDTMListItem item = networkNode.DtmItem;
				// Never allow edit to happen, because it can be stopped by widow events after this point in the code
				// Thereforrr we should not have to deal with LabelEdit Actions in the AfterLabelEdit event. 
				// and in this way we also get the possibility to have single rather then double click to initiated edits
				if (item != null)
					networkNode.Text = item.TAG;
				eventArgs.CancelEdit = true;

				m_labelEditNode = networkNode;
				this.m_lableEditTimer.Enabled = true;
			}
			else
				m_labelEditNode = null;
		}		

		/// <summary>
		/// BeforeCollapse and BeforeExpand each consume m_preventExpand: the event is cancelled if
		/// the flag was set, and the flag is cleared either way.
		/// </summary>
		private void networkView_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs eventArgs)
		{
			try
			{
				eventArgs.Cancel = m_preventExpand;
				m_preventExpand = false;
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		private void networkView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs eventArgs)
		{
			try
			{
				eventArgs.Cancel = m_preventExpand;
				m_preventExpand = false;
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Properties item of the reduced menu; it opens the same device properties dialog as the
		/// Properties item of the full menu.
		/// </summary>
		private void m_reducedMenuProperties_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				NetworkViewTreeNode node = (NetworkViewTreeNode) m_networkView.SelectedNode;
				IPropertiesManager propertiesManager = new DialogPropertiesManager();
				propertiesManager.DisplayDeviceProperties(false, node.DtmItem, this.ParentForm);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		private void m_nodeMenuProperties_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				NetworkViewTreeNode node = (NetworkViewTreeNode) m_networkView.SelectedNode;
				IPropertiesManager propertiesManager = new DialogPropertiesManager();
				propertiesManager.DisplayDeviceProperties(false, node.DtmItem, this.ParentForm);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Restarts the edit cancelled in BeforeLabelEdit. m_draggable is cleared so that no drop
		/// is accepted while the edit box is open.
		/// </summary>
		private void m_lableEditTimer_Tick(object sender, System.EventArgs eventArgs)
		{
			try
			{
				this.m_lableEditTimer.Enabled = false;
				if (m_labelEditNode != null)
				{
					m_draggable = false;
					m_labelEditNode.BeginEdit();
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Label is null when the edit was cancelled, and an empty label is ignored too. The DTM's
		/// TAG is written only when the text differs (case-sensitive comparison), and only then is
		/// the node marked changed. Because the edit is not cancelled, the tree briefly shows the
		/// typed text until the completion timer rebuilds the label.
		/// </summary>
		private void networkView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs eventArgs)
		{
			NetworkViewTreeNode node = (NetworkViewTreeNode)eventArgs.Node;

			try
			{
				this.m_editInProgress = true;

				string tag = eventArgs.Label;

                if (tag != null && tag != string.Empty)
                {
					IDTMListItem item = node.DtmItem;
					
					if (string.Compare(tag, item.TAG)!=0)
					{
						using (IDTMProxy dtmProxy = node.DtmProxy)
						{
                            dtmProxy.TAG = tag;
							node.ParameterChanged = true;
						}
					}
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				// Runs even when writing the tag throws, so LabelEdit is switched off and the
				// completion tick always follows to restore the formatted label.
				m_networkView.LabelEdit = false;
			
				this.m_lastNodeEdited = node;
				this.m_labelEditCompleteTimer.Enabled = true;
			}
		}			

		/// <summary>
		/// The selection event carries FullPath, the node labels joined by the separator. This is
		/// not the index path used by SelectedNodePath and GetNodeFromPath. Unlike the other
		/// handlers, this one rethrows after logging.
		/// </summary>
		private void networkView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs eventArgs)
		{
			try
			{
				if (!m_pauseEvents && eventArgs.Node != null)
				{
					string nodePath = eventArgs.Node.FullPath;
					m_events.OnSelectionChange(sender, nodePath);
					this.AssignNodeContextMenu(eventArgs.Node);
				}
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
				throw;
			}
		}

		/// <summary>
		/// Opens the DTM's own GUI; DisplayDeviceGui ignores the root and environment nodes.
		/// </summary>
		private void networkView_DoubleClick(object sender, System.EventArgs eventArgs)
		{
			try
			{
				m_preventExpand = false;
				TreeNode selectedNode = m_networkView.SelectedNode;
				this.DisplayDeviceGui(selectedNode);
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Handles the two payloads DragEnter accepts. A dragged tree node is moved or copied
		/// unless its DTM is busy. A catalog device type is added under the target after a channel
		/// is chosen. The drop point arrives in screen coordinates and is converted to client
		/// coordinates before the hit test.
		/// </summary>
		protected void networkView_DragDrop(object sender, System.Windows.Forms.DragEventArgs eventArgs)
		{
			IDTMCatalog dtmCatalogue = null;
			IDTMListItem newListItem = null;
			try
			{
				dtmCatalogue = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null);
				IDataObject dataObj = eventArgs.Data;
				Point point = new Point (eventArgs.X, eventArgs.Y);
				Point clientPoint = m_networkView.PointToClient (point);
				TreeNode destNode = m_networkView.GetNodeAt (clientPoint);
				
				if (destNode != null)
				{
					if (dataObj.GetDataPresent (NetworkViewTreeNode.Typeof))
					{
						NetworkViewTreeNode sourceNode = (NetworkViewTreeNode) dataObj.GetData (typeof (NetworkViewTreeNode));
						bool isNetworkNodeBusy = this.CheckForBusyAndDisplayMessage(sourceNode);
						if (isNetworkNodeBusy == false)
							DropNetworkViewTreeNode(dtmCatalogue, eventArgs.KeyState, sourceNode, destNode);
					}
					else if (dataObj.GetDataPresent (typeof (DTMDeviceTypeInfo)))
					{
						DTMDeviceTypeInfo deviceType = (DTMDeviceTypeInfo) dataObj.GetData (typeof(DTMDeviceTypeInfo));
						string channelId;
						// A result of 1 means proceed: either the target is not a DTM node
						// (channelId stays null) or a channel was chosen. A DTM target without
						// channels gives 0, and a cancelled channel dialog gives -1; both leave
						// the project unchanged.
						int retVal = GetChannelIdForTreeNode(dtmCatalogue, destNode, deviceType.RequiredProtocols, out channelId);
						// Call when the retVal is 1.
						if (1 == retVal)
							AddDTMToProjectAndTopology(true, deviceType, channelId, destNode);
					}
				}
			}
			catch (Exception exc)
			{
				if (newListItem != null)
					m_frameProject.DTMs.RemoveDTM(newListItem.DTMID, true);

				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmCatalogue != null)
					dtmCatalogue.Dispose();
			}
		}

		/// <summary>
		/// Accepts a drag only if it carries a tree node or a catalog device type; DragOver then
		/// narrows the effect for each target.
		/// </summary>
		protected void networkView_DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs)
		{
			try
			{
				IDataObject dataObj = eventArgs.Data;

				bool isTreeNode = dataObj.GetDataPresent (NetworkViewTreeNode.Typeof);
				bool isDeviceNode = dataObj.GetDataPresent (typeof (DTMDeviceTypeInfo));

				if (isTreeNode || isDeviceNode)
					eventArgs.Effect = DragDropEffects.All;
				else 
					eventArgs.Effect = DragDropEffects.None;
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// The effect starts as None and is raised only for valid targets: the root node, or a DTM
		/// node that is neither a Device nor a Module DTM. The environment node is a plain
		/// TreeNode, so nothing can be dropped on it. Moving a tree node gives Move and a catalog
		/// device gives Copy. The Ctrl-key choice between moving and copying is made later, in
		/// DropNetworkViewTreeNode.
		/// </summary>
		protected void networkView_DragOver(object sender, System.Windows.Forms.DragEventArgs eventArgs)
		{

			try
			{
			//(1) Don't allow the device to be dropped onto itself
			eventArgs.Effect = DragDropEffects.None;
			if (this.m_draggable)
			{
				IDataObject dataObj = eventArgs.Data;
				Point point = new Point (eventArgs.X, eventArgs.Y);
				Point clientPoint = m_networkView.PointToClient (point);
				TreeNode destNode = m_networkView.GetNodeAt (clientPoint);
				// The drop target can only be a node. Root node becomes valid target of the action is add
				if (destNode is NetworkViewTreeNode || destNode == m_rootNode)
				{
					bool isDeviceOrModuleNode = this.CheckForDeviceOrModuleNode(destNode);
					if (isDeviceOrModuleNode == false)
					{
						//(2) We're dragging a node
						if (dataObj.GetDataPresent (NetworkViewTreeNode.Typeof)) 
						{
							NetworkViewTreeNode sourceNode = (NetworkViewTreeNode) dataObj.GetData (typeof (NetworkViewTreeNode));
							if (this.CheckForValidDrop(sourceNode, destNode))
								eventArgs.Effect = DragDropEffects.Move;
						}
						//(3) We're dragging from the device library
						else if (dataObj.GetDataPresent (typeof (DTMDeviceTypeInfo))) 
						{
							DTMDeviceTypeInfo deviceType = (DTMDeviceTypeInfo) dataObj.GetData (typeof(DTMDeviceTypeInfo));
							if (this.CheckForValidDropFromCatalogue(deviceType, destNode))
								eventArgs.Effect = DragDropEffects.Copy;
						}
					}
				}
			}
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}

		}

		/// <summary>
		/// Only left-button drags start. The dragged item is the TreeNode itself, which DragOver
		/// and DragDrop find through its NetworkViewTreeNode type.
		/// </summary>
		protected void networkView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs eventArgs)
		{
			try
			{
				if (eventArgs.Button == MouseButtons.Left)
					this.DoDragDrop (eventArgs.Item, DragDropEffects.All);
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Handled is set only for keys acted on, so arrows and other keys keep the tree's default
		/// behaviour. Apps and Shift+F10 rebuild the menu for the selected node and show it.
		/// </summary>
		protected void networkView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs eventArgs)
		{
			try
			{
				bool isHandled = true;
				TreeNode node = m_networkView.SelectedNode;
				// Test all keyboard event one by one
				Keys pressedKey = eventArgs.KeyCode;
				switch (pressedKey)
				{
					case Keys.Delete:
						this.OnKeyPressDelete();
						break;

					case Keys.C:
						if (eventArgs.Control)
							this.OnKeyPressCtrlC();
						else isHandled = false;
						break;

					case Keys.V:
						if (eventArgs.Control)
							this.OnKeyPressCtrlV();
						else isHandled = false;
						break;

					case Keys.X:
						if (eventArgs.Control)
							this.OnKeyPressCtrlX();
						else isHandled = false;
						break;
						
					case Keys.Apps:
						this.AssignNodeContextMenu(node);
						this.DisplayContextMenu(node);
						break;

					case Keys.F10:
						if (eventArgs.Shift)
						{
							this.AssignNodeContextMenu(node);
							this.DisplayContextMenu(node);
						}
						else isHandled = false;
						break;

					default:
						isHandled = false;
						break;
				}
				// If the event is handled then other actions//
				eventArgs.Handled = isHandled;
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Any button selects the clicked node, so AfterSelect builds its menu before a right-click
		/// menu opens. UpdateTreeNodeSettings runs before the selection changes, which lets it tell
		/// a second click on the already selected node from a first click. A right click also shows
		/// the warning for a node that fell back to the reduced menu.
		/// </summary>
		private void networkView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
		{
			try
			{
				this.m_preventExpand = false;

				TreeNode clickedNode = m_networkView.GetNodeAt(eventArgs.X, eventArgs.Y);

				if (clickedNode != null)
				{
					if (eventArgs.Button == MouseButtons.Left)
					{
						this.UpdateTreeNodeSettings(clickedNode);
						if (eventArgs.Clicks == 2)
						{
							// Second click of a double click. The expand or collapse it triggers
							// is cancelled, because the double click opens the device GUI instead.
							this.m_preventExpand = true;
						}
						m_networkView.SelectedNode = clickedNode;
					}
					else if (eventArgs.Button == MouseButtons.Right)
					{
						m_networkView.SelectedNode = clickedNode;
						DisplayErrorOnReducedMenu(clickedNode);
					}
					else
					{
						m_networkView.SelectedNode = clickedNode;
					}
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// The root node loaded from resources gets the same regular font as offline DTM nodes.
		/// </summary>
		private void NetworkViewControl_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (m_networkView.Nodes.Count > 0)
					m_networkView.Nodes [0].NodeFont = m_offlineFont;
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// The selection dialog is filtered by the parent DTM, and then the parent's channel must
		/// be chosen. protocolSubindex stays empty when the parent has no channels or the channel
		/// dialog is cancelled, and in both cases nothing is added. The GetCommChannelId result
		/// itself is not checked. A failed add shows an error message.
		/// </summary>
		protected void nodeMenuAddDtm_Click (object sender, System.EventArgs eventArgs)
		{
			IDTMCatalog dtmCatalog = null;
			try
			{
				dtmCatalog = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null);
				NetworkViewTreeNode selectedNode = m_networkView.SelectedNode as NetworkViewTreeNode;
				if (selectedNode != null)
				{
					IDTMListItem parentItem = selectedNode.DtmItem;

					//Show the DTM selection dialog
					DTMSelectionDialog dtmSelection = 
						new DTMSelectionDialog(dtmCatalog, parentItem);

					DialogResult result = dtmSelection.ShowDialog(m_envGui, this.Parent);
					if (result == DialogResult.OK)
					{
						//select subindex
						string protocolSubindex = null;
						IDTMProxy dtmProxy = null;
						try
						{
							// The chosen type's RequiredProtocols are passed to the channel
							// dialog. The parent proxy is disposed before the add, which opens its
							// own.
							BusProtocolInfo[] supportedProtocols = new DTMDeviceTypeInfo (dtmSelection.SelectedDevice).RequiredProtocols;

							dtmProxy = selectedNode.DtmProxy;
							this.GetCommChannelId (dtmCatalog, dtmProxy, supportedProtocols, out protocolSubindex);
						}
						finally
						{
							if (dtmProxy != null)
								dtmProxy.Dispose();
						}

						// If the subindex is empty then return
						if (protocolSubindex == string.Empty)
							return;

						bool isNodeAdded = this.AddDTMToProjectAndTopology(true, dtmSelection.SelectedDevice, protocolSubindex, selectedNode);
						if (isNodeAdded == false)
						{
							DisplayMessage(m_envGui, 
							DTMDialog.MessageButtonsEnum.OK, 
							DTMDialog.MessageTypeEnum.Error,
							"NetworkViewControl_DropError2");
						}
					}
				}
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmCatalog != null)
					dtmCatalog.Dispose();
			}
		}

		/// <summary>
		/// LabelEdit has to be on before BeginEdit. The edit then goes through the two passes of
		/// BeforeLabelEdit.
		/// </summary>
		protected void nodeMenuEditTag_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				NetworkViewTreeNode node = (NetworkViewTreeNode) m_networkView.SelectedNode;
				m_networkView.LabelEdit = true;
				node.BeginEdit ();
			}
			catch(Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Validation, confirmation and the removal itself all happen in RemoveDTMNode.
		/// </summary>
		protected void nodeMenuRemoveDtm_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode) m_networkView.SelectedNode;
				this.RemoveDTMNode(networkNode);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Called when a node is added to the topology. 
		/// </summary>
		public void OnTopologyNodeAdded (object sender, string nodeID, string parentNodeID)
		{
			try
			{
				// Skipped during TopologyMoveDTMWrapper. Update repaints the new node at once.
				if (!m_blockTopologyEvents)
				{
					this.AddNodeAfterTopologyEvent(nodeID, parentNodeID);
					m_networkView.Update();
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}

		}

		/// <summary>
		/// Handled as a removal from the old parent followed by an addition under the new one. It
		/// does not check m_blockTopologyEvents, so it runs even during TopologyMoveDTMWrapper. The
		/// channel arguments are not used; the new label takes its channel from the topology.
		/// </summary>
		public void OnTopologyNodeMoved(
			object sender, 
			string nodeID, 
			string fromTopologyNodeID,
			string fromChannelID,
			string toTopologyNodeID,
			string toChannelID)
		{
			try
			{
				this.RemoveNodeAfterTopologyEvent(nodeID, fromTopologyNodeID);
				this.AddNodeAfterTopologyEvent(nodeID, toTopologyNodeID);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Skipped during TopologyMoveDTMWrapper.
		/// </summary>
		public void OnTopologyNodeRemoved (object sender, string nodeID, string parentNodeID)
		{
			try
			{
				if (!m_blockTopologyEvents)
				{
					this.RemoveNodeAfterTopologyEvent(nodeID, parentNodeID);
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Subscribed in RegisterForTopologyEvents; progress reports have no effect on the tree.
		/// </summary>
		public void OnTopologyProgress (object sender, ProgressEventArgs args)
		{
		}

		/// <summary>
		/// Adds a DTM at the top level from an unfiltered catalog dialog, with no parent and no
		/// channel.
		/// </summary>
		protected void rootMenuAddDtm_Click(Object sender, System.EventArgs eventArgs)
		{
			IDTMCatalog dtmCatalog = null;
			try
			{
				dtmCatalog = m_container.GetDTMCatalog (DataAccessModeEnum.ReadOnly, null);
				DTMSelectionDialog dtmSelection = new DTMSelectionDialog (dtmCatalog);

				DialogResult result = dtmSelection.ShowDialog (m_envGui, this.Parent);
				if (result == DialogResult.OK)
				{
					// Add the dtm to both topology and project
					AddDTMToProjectAndTopology(true, dtmSelection.SelectedDevice, null, null);
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmCatalog != null)
					dtmCatalog.Dispose();
			}
		}

		/// <summary>
		/// Shows the project's properties rather than those of a DTM.
		/// </summary>
		private void rootMenuProperties_Click(Object sender, System.EventArgs eventArgs)
		{
			try
			{
				IPropertiesManager propertiesManager = new DialogPropertiesManager();
				propertiesManager.DisplayProjectProperties(false, m_frameProject, this.ParentForm);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
		}

		/// <summary>
		/// Runs a device-specific function picked from the merged menu. The DTM is opened for the
		/// call and disposed afterwards, with the wait cursor shown in between.
		/// </summary>
		private void OnDTMContextFunctionMenuClicked(object sender, DTMFunctionMenuClickedEventArgs e)
		{
			IDTMProxy proxy = null;
			try
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode)m_networkView.SelectedNode;
				IDTMListItem item = networkNode.DtmItem;
				this.StartWaitOperation(string.Empty);
				proxy = item.OpenDTM();
				proxy.ExecuteFunction(e.FunctionId);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (proxy != null)
					proxy.Dispose();
				this.StopWaitOperation();
			}
		}

		/// <summary>
		/// The menu is rebuilt after the call, outside the try, so Upload, Download and Cancel
		/// reflect the state the DTM has now.
		/// </summary>
		protected void m_nodemenuItem_Upload_Click(object sender, System.EventArgs e)
		{
			IDTMProxy dtmProxy = null;
			try
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode)m_networkView.SelectedNode;
				IDTMListItem item = networkNode.DtmItem;
				dtmProxy = item.OpenDTM();
				dtmProxy.UploadParameters();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmProxy != null)
					dtmProxy.Dispose();
			}
			this.AssignNodeContextMenu(m_networkView.SelectedNode);
		}

		protected void m_nodemenuItem_Download_Click(object sender, System.EventArgs e)
		{
			IDTMProxy dtmProxy = null;
			try
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode)m_networkView.SelectedNode;
				IDTMListItem item = networkNode.DtmItem;
				dtmProxy = item.OpenDTM();
				dtmProxy.DownloadParameters();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmProxy != null)
					dtmProxy.Dispose();
			}
			this.AssignNodeContextMenu(m_networkView.SelectedNode);
		}

		/// <summary>
		/// Cancels a running upload or download of the selected DTM, then rebuilds the menu the
		/// same way.
		/// </summary>
		private void m_nodemenuItem_UpDownloadCancel_Click(object sender, System.EventArgs e)
		{
			IDTMProxy dtmProxy = null;
			try
			{
				NetworkViewTreeNode networkNode = (NetworkViewTreeNode)m_networkView.SelectedNode;
				IDTMListItem item = networkNode.DtmItem;
				dtmProxy = item.OpenDTM();
				dtmProxy.CancelOperation();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				if (dtmProxy != null)
					dtmProxy.Dispose();
			}
			this.AssignNodeContextMenu(m_networkView.SelectedNode);
		}		

		/// <summary>
		/// Both the online and offline items rebuild the menu afterwards, because CustomizeNodeMenu
		/// enables Online only for states below DialogOpen.
		/// </summary>
		private void nodeMenuOffline_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				this.SetDeviceOnOffline(false);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			this.AssignNodeContextMenu(m_networkView.SelectedNode);
		}

		private void nodeMenuOnline_Click(object sender, System.EventArgs eventArgs)
		{
			try
			{
				this.SetDeviceOnOffline(true);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			this.AssignNodeContextMenu(m_networkView.SelectedNode);
		}
		#endregion

		#region Implementation of INetworkViewControl
		/// <summary>
		/// Picks the add path by parent: the root, the environment node, or a DTM node.
		/// PerformClick runs that handler synchronously with the parent selected.
		/// </summary>
		void INetworkViewControl.AddDTM(string parentNodePath)
		{
			try
			{
				// The path is an index path such as SelectedNodePath returns. For example, "0\1"
				// with the default backslash separator names the second child of the root.
				TreeNode parentNode = this.GetNodeFromPath(parentNodePath);
				if (parentNode == null)
				{
					string msg = LoadString("NetworkViewControl_NoSuchNode");
					throw new ArgumentException(msg);
				}

				// Selection must come first, because the menu handlers fired by PerformClick read
				// SelectedNode. When the selection changes, AfterSelect also rebuilds the menu.
				m_networkView.SelectedNode = parentNode;
				TreeNode rootNode		   = this.m_networkView.Nodes[0];
				TreeNode environmentNode   = this.m_environmentNode;

				if (parentNode == rootNode)
					rootMenuAddDtm.PerformClick();
				else if (parentNode == environmentNode)
					this.envMenuAddDtm.PerformClick();
				else
					this.m_nodeMenuAddDtm.PerformClick();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
				// Rethrown after logging so the caller learns of the failure.
				throw;
			}
		}

		/// <summary>
		/// Adds a known device type without the selection dialog. If the parent is the root or
		/// environment node, the channel id stays null and the DTM is added at the top level,
		/// because only a NetworkViewTreeNode supplies a parent ID.
		/// </summary>
		void INetworkViewControl.AddDTM(DTMDeviceTypeInfo dtmInfo, string parentNodePath)
		{
			try
			{
				if (dtmInfo == null)
				{
					throw new ArgumentNullException("dtmInfo");
				}

				TreeNode parentNode = this.GetNodeFromPath(parentNodePath);
				if (parentNode == null)
				{
					string msg = LoadString("NetworkViewControl_NoSuchNode");
					throw new ArgumentException (msg);
				}

				m_networkView.SelectedNode = parentNode;

				using (IDTMCatalog catalog = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
				{
					string channelId;
					int retVal = this.GetChannelIdForTreeNode (catalog, parentNode, dtmInfo.RequiredProtocols, out channelId);
					// Call when the retVal is 1
					if (1 == retVal)
						this.AddDTMToProjectAndTopology(true, dtmInfo, channelId, parentNode);				
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
				throw;
			}
		}

		void INetworkViewControl.EditTag(string nodePath)
		{
			try
			{
				// Only DTM nodes can have their tag edited. The root and environment nodes are
				// refused with a different message than an unknown path.
				TreeNode theNode = this.GetNodeFromPath(nodePath);
				if (theNode == null)
				{
					string msg = LoadString("NetworkViewControl_NoSuchNode");
					throw new ArgumentException (msg);
				}
				else if (theNode is NetworkViewTreeNode == false)
				{
					string msg = LoadString("NetworkViewControl_OperationDisallowed");
					throw new ArgumentException (msg);
				}

				this.m_networkView.SelectedNode = theNode;

				this.m_nodeMenuEditTag.PerformClick();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
				throw;
			}
		}

		void INetworkViewControl.RemoveDTM(string nodePath)
		{		
			try
			{
				TreeNode theNode = this.GetNodeFromPath(nodePath);
				if (theNode == null)
				{
					string msg = LoadString("NetworkViewControl_NoSuchNode");
					throw new ArgumentException (msg);
				}
				else if (theNode is NetworkViewTreeNode == false)
				{
					string msg = LoadString("NetworkViewControl_OperationDisallowed");
					throw new ArgumentException (msg);
				}

				this.m_networkView.SelectedNode = theNode;

				this.m_nodeMenuRemoveDtm.PerformClick();
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
				throw;
			}
		}

		NetworkViewControlEvents INetworkViewControl.Events
		{
			get { return m_events; }
		}		

		string INetworkViewControl.PathSeparator
		{
			get {return m_networkView.PathSeparator;}
		}

		/// <summary>
		/// Null for the root and environment nodes, which carry no topology node.
		/// </summary>
		ITopologyNode INetworkViewControl.SelectedNode
		{
			get {
                ITopologyNode retVal = null;
				NetworkViewTreeNode node = m_networkView.SelectedNode as NetworkViewTreeNode;
				if (node != null)
					retVal = node.TopologyNode;
				return retVal;
			}
		}

		/// <summary>
		/// Rebuilds the menu for the current selection and returns a merged copy, which the caller
		/// owns. The tree's own menu stays assigned and is disposed at the next rebuild.
		/// </summary>
		System.Windows.Forms.ContextMenu INetworkViewControl.SelectedNodeContextMenu
		{
			get	{
				TreeNode selectedTreeNode = m_networkView.SelectedNode;

				// Create new (dynamic) menu
				this.AssignNodeContextMenu(selectedTreeNode);

				ContextMenu menu = new ContextMenu();
				menu.MergeMenu(m_networkView.ContextMenu);
				return menu;
			}
		}

		/// <summary>
		/// Index path from FormatNodePath; GetNodeFromPath turns it back into the same node.
		/// </summary>
		string INetworkViewControl.SelectedNodePath
		{
			get 
			{
				string nodePath = null;
				TreeNode selectedNode = this.m_networkView.SelectedNode;
				nodePath = this.FormatNodePath(selectedNode);
				return nodePath;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Virtual so that a subclass can supply its own root menu; AssignNodeContextMenu reads it
		/// each time the root is selected.
		/// </summary>
		protected virtual ContextMenu RootContextMenu
		{
			get {return this.m_rootNodeContextMenu;}
		}

		/// <summary>
		/// Depth first: each DTM topology node that is in the DTM list gets a tree node, and then
		/// its own children are added under it. Topology nodes of other kinds, and DTMs missing
		/// from the list, are skipped together with their whole subtree.
		/// </summary>
		private void AddAllChildren(IDTMList dtmList, 
			ITopologyNodeCollection children, TreeNode treeNode)
		{
			foreach (ITopologyNode node in children)
			{
				if (node is IDTMTopologyNode)
				{
					string id = node.NodeID;
					IDTMListItem listItem = dtmList [id];
					if (listItem != null)
					{
						TreeNode newTreeNode = this.AddNodeToTree(listItem, node, treeNode);
						ITopologyNodeCollection childrenChildren = node.ChildNodes;
						this.AddAllChildren(dtmList, childrenChildren, newTreeNode);
					}
				}
			}
		}

		/// <summary>
		/// Of the topology roots, only communication channel nodes are used, and their children go
		/// under the environment node. m_environmentNode must already exist when this runs.
		/// </summary>
		private void AddAllEnvironmentNodes(IDTMList dtmList)
		{
			ITopologyNodeCollection children = m_topology.RootNodes;

			foreach (ITopologyNode node in children)
			{
				if (node is ICommChannelNode)
				{
					ITopologyNodeCollection childrenChildren = node.ChildNodes;
					AddAllChildren(dtmList, childrenChildren, m_environmentNode);
				}
			}
		}

		/// <summary>
		/// Returns null when the parent is the root or environment node. Otherwise it returns the
		/// channel under which the node's topology node hangs from that parent DTM. The node's
		/// topology node is cast to IDTMTopologyNode, so a node of another kind throws.
		/// </summary>
		protected string GetCommChannelIdFromParent (NetworkViewTreeNode node, TreeNode parentNode)
		{
			string retVal = null;
			NetworkViewTreeNode parentItem = parentNode as NetworkViewTreeNode;
			if (parentItem != null)
			{
				string dtmId = parentItem.DtmId;
				if (dtmId != null)
				{
					IDTMTopologyNode topologyNode = (IDTMTopologyNode) node.TopologyNode;
					retVal = topologyNode.GetCommChannelID(dtmId);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Wraps the catalog data in DTMDeviceTypeInfo and hands it to the overload below.
		/// </summary>
		private bool AddDTMToProjectAndTopology(bool validateAdd, DTMCatalogData.DeviceTypeInfo info, string channelId, TreeNode parentNode)
		{
			DTMDeviceTypeInfo internalInfo = new DTMDeviceTypeInfo (info);
			return AddDTMToProjectAndTopology (validateAdd, internalInfo, channelId, parentNode);
		}

		/// <summary>
		/// Adds the DTM to the project's list and then to the topology. If the topology step throws
		/// or returns null, the finally removes the new DTM from the list again. If the topology
		/// already has a node with the new ID, the list entry stays and false is returned. The tree
		/// is not changed here; nodes appear through OnTopologyNodeAdded. validateAdd is passed on
		/// to the topology.
		/// </summary>
		private bool AddDTMToProjectAndTopology(bool validateAdd, DTMDeviceTypeInfo info, string channelId, TreeNode parentNode)
		{
			bool retVal = false;
			IDTMProxy parentProxy = null;

			this.StartWaitOperation(LoadString("NetworkViewControl_AddingNode"));
			try
			{
				// Set the parent proxy if parentNode is not null and its a NetworkViewTreeNode.
				if (parentNode != null)
				{
					NetworkViewTreeNode parentTreeNode = parentNode as NetworkViewTreeNode;
					if(parentTreeNode != null)
						parentProxy = parentTreeNode.DtmProxy;
				}

				// Proceed with the node addition.
				IDTMListItem newDTM = this.m_frameProject.DTMs.AddDTM(info);
				if (newDTM != null)
				{
					ITopologyNode node;
					try
					{
						// Any exception from the topology's indexer is taken to mean that no node
						// with that ID exists.
						node = m_topology.AllNodes[newDTM.DTMID];
					}
					catch
					{
						node = null;
					}
					if (node == null)
					{
						try
						{
							string parentNodeId = null;
							NetworkViewTreeNode parentNodeItem = parentNode as NetworkViewTreeNode;
							if (parentNodeItem != null)
								parentNodeId = parentNodeItem.DtmId;

							IDTMTopologyNode newTopologyNode = m_topology.AddDTM (newDTM.DTMID, parentNodeId, channelId, validateAdd);
							if (newTopologyNode != null)
							{
								// Marks every tree node already showing the new DTM with the
								// changed marker.
								this.DTMParameterHasChanged(null, newDTM.DTMID);
								retVal = true;
							}
						}
						finally
						{
							if (retVal == false)
								this.m_frameProject.DTMs.RemoveDTM(newDTM.DTMID, true);
						}
					}
				}
			}
			finally
			{
				if (parentProxy != null)
					parentProxy.Dispose();
				this.StopWaitOperation();
			}
			return retVal;
		}

		/// <summary>
		/// Same steps as the overload above, but the DTM comes from exported data through
		/// ImportDTM. On success newNodeId receives its ID, so PasteDeviceFromClipboard can find
		/// the new node.
		/// </summary>
		private bool AddDTMToProjectAndTopology (bool validateAdd, DTMImportExportData info, string channelId, TreeNode parentNode, out string newNodeId)
		{
			bool retVal = false;
			newNodeId = null;
			IDTMProxy parentProxy = null;

			this.StartWaitOperation(LoadString("NetworkViewControl_AddingNode"));
			try
			{
				// Set the parent proxy if parentNode is not null and its a NetworkViewTreeNode.
				if (parentNode != null)
				{
					NetworkViewTreeNode parentTreeNode = parentNode as NetworkViewTreeNode;
					if(parentTreeNode != null)
						parentProxy = parentTreeNode.DtmProxy;
				}

				// Proceed with the node addition.
				IDTMListItem newDTM = this.m_frameProject.DTMs.ImportDTM(info);
				if (newDTM != null)
				{
					ITopologyNode node;
					try
					{
						node = m_topology.AllNodes[newDTM.DTMID];
					}
					catch
					{
						node = null;
					}
					if (node == null)
					{
						try
						{
							string parentNodeID = null;
							NetworkViewTreeNode parentNodeItem = parentNode as NetworkViewTreeNode;
							if (parentNodeItem != null)
								parentNodeID = parentNodeItem.DtmId;

							IDTMTopologyNode newTopologyNode = m_topology.AddDTM (newDTM.DTMID, parentNodeID, channelId, validateAdd);
							if (newTopologyNode != null)
							{
								this.DTMParameterHasChanged(null, newDTM.DTMID);
								retVal = true;
								newNodeId = newDTM.DTMID;
							}
						}
						finally
						{
							if (retVal == false)
								this.m_frameProject.DTMs.RemoveDTM(newDTM.DTMID, true);
						}
					}
				}
			}
			finally
			{
				if (parentProxy != null)
					parentProxy.Dispose();
				this.StopWaitOperation();
			}
			return retVal;
		}

		/// <summary>
		/// The environment node is added only when the environment reports communication channels.
		/// It uses image 1 for both the normal and the selected state, and is scrolled into view
		/// after its children are built.
		/// </summary>
		private void AddEnvironmentNode (IDTMList dtmList)
		{
			IEnvironmentCommChannels commChannels = m_environment.EnvironmentCommChannels;
			if (commChannels != null)
			{
				string label = LoadString("NetworkViewControl_EnvironmentNodeLabel");
				m_environmentNode = new TreeNode(label, 1, 1);
				m_environmentNode.NodeFont = m_offlineFont;
				this.m_rootNode.Nodes.Add (m_environmentNode);

				this.AddAllEnvironmentNodes(dtmList);
				m_environmentNode.EnsureVisible ();
			}
		}

		/// <summary>
		/// A null parent means a top-level DTM, which is added under the root only if the project's
		/// list has it. Otherwise the node is added under every tree node whose DTM ID equals the
		/// parent ID, because one DTM can appear under several parents.
		/// </summary>
		private void AddNodeAfterTopologyEvent(string nodeId, string parentNodeId)
		{
            if (parentNodeId == null)
            {
				IDTMList dtmList = m_frameProject.DTMs;
                IDTMListItem newNode = dtmList [nodeId];
                if (newNode != null)
                {
					this.FindNodeInDtmListAndAdd (nodeId, m_rootNode);
				}
            }
            else
            {
			    this.RecurseTreeAndAddNodes (nodeId, parentNodeId, m_networkView.Nodes);
            }
		}

		/// <summary>
		/// The label is formatted with the parent before insertion, because AddNodeWithSorting
		/// compares labels. The new node ends up selected, which raises AfterSelect unless events
		/// are paused.
		/// </summary>
		private NetworkViewTreeNode AddNodeToTree (IDTMListItem dtmItem, ITopologyNode topologyNode, TreeNode parentNode)
		{
			NetworkViewTreeNode node = new NetworkViewTreeNode(dtmItem, topologyNode);

			string nodeName = dtmItem.TAG;

			this.SetNodeIcon(node);

			node.NodeFont = m_offlineFont;

			this.FormatNodeLabel(node, parentNode);
			
			this.AddNodeWithSorting(parentNode, node);

			node.EnsureVisible ();

			// Set node as selected
			this.m_networkView.SelectedNode = node;

			return node;
		}

		/// <summary>
		/// Inserts before the first DTM sibling whose label sorts after the new one, or appends at
		/// the end. Siblings that are not NetworkViewTreeNode, such as the environment node, are
		/// never compared and keep their place. Example: with siblings "A" and "C" and new node
		/// "B", "A" sorts first but "C" does not, so "B" takes the index of "C".
		/// </summary>
		private void AddNodeWithSorting(TreeNode parentNode, NetworkViewTreeNode nodeToAdd)
		{
			TreeNodeCollection childrenNodes = parentNode.Nodes;
			bool isAdded = false;
			foreach (TreeNode childNode in childrenNodes)
			{
				NetworkViewTreeNode networkNode = childNode as NetworkViewTreeNode;
				if (networkNode != null)
				{
					bool isEarlier = this.CompareNodes(networkNode, nodeToAdd);
					if (isEarlier == false)
					{
						childrenNodes.Insert(childNode.Index, nodeToAdd);
						nodeToAdd.Expand();
						isAdded = true;
						break;
					}
				}
			}

			if (isAdded == false)
			{
				childrenNodes.Add(nodeToAdd);
				nodeToAdd.Expand();
			}
		}

		/// <summary>
		/// Returns true when node1 sorts before or equal to node2, comparing the labels without the
		/// trailing changed marker and using culture-sensitive string.Compare. Example: "Pump -
		/// P-01*" with the marker set and "Pump - P-01" compare equal, so the result is true.
		/// Virtual so that a subclass can change the order.
		/// </summary>
		protected virtual bool CompareNodes(NetworkViewTreeNode node1, NetworkViewTreeNode node2)
		{
			bool retValue = true;

			string nodeText1 = node1.Text;
			string nodeText2 = node2.Text;

			if (node1.ParameterChanged && nodeText1.Length > 0)
				nodeText1 = nodeText1.Remove(nodeText1.Length-1, 1);
			if (node2.ParameterChanged && nodeText2.Length > 0)
				nodeText2 = nodeText2.Remove(nodeText2.Length-1, 1);

			int retVal = string.Compare(nodeText1, nodeText2);
			if (retVal > 0)
				retValue = false;
			return retValue;
		}

		private void AssignNodeContextMenu(TreeNode clickedNode)
		{
			// Before snythesising a context menu, make sure that the last one is disposed
			this.DisposeDynamicCreatedContextMenu();

			// The root and environment nodes get shared designer menus; any other node gets a
			// newly built menu.
			if (clickedNode == m_rootNode)
				m_networkView.ContextMenu = this.RootContextMenu;
			else if (clickedNode == m_environmentNode)
				m_networkView.ContextMenu = m_environmentNodeContextMenu;
			else
				// Ok, so what kind of menu do we need...
				this.SetNormalMenu(clickedNode);
		}

		/// <summary>
		/// DynamicCreatedContextMenu s are explicitly disposed to prevent memory leaks
		/// </summary>
		private void DisposeDynamicCreatedContextMenu()
		{
			// Only menus built by SetNormalMenu are disposed. The four designer menus are shared
			// between selections and reused.
			ContextMenu currentMenu = m_networkView.ContextMenu;
			if (currentMenu == this.m_rootNodeContextMenu || 
				currentMenu == this.m_dtmNodeContextMenu ||
				currentMenu == this.m_reducedNodeMenu ||
				currentMenu == this.m_environmentNodeContextMenu)
				return;

			m_networkView.ContextMenu = null;
			currentMenu.Dispose();
		}

		/// <summary>
		/// Changes only top-level items; submenu items keep their state.
		/// </summary>
		protected void EnableAllMenuItems(bool enable, Menu menu)
		{
			foreach (MenuItem menuItem in menu.MenuItems)
				menuItem.Enabled = enable;
		}

		/// <summary>
		/// DialogOpen, Online and Busy all count as busy. In those states the user is told and true
		/// is returned, so copy, cut and drag-move are skipped.
		/// </summary>
		private bool CheckForBusyAndDisplayMessage (NetworkViewTreeNode networkNode)
		{
			IDTMListItem item = networkNode.DtmItem;
			switch (item.DTMState)
			{
				case OEMFDTContainer.Runtime.DTMStateEnum.DialogOpen:
				case OEMFDTContainer.Runtime.DTMStateEnum.Online:
				case OEMFDTContainer.Runtime.DTMStateEnum.Busy:
					DisplayMessage(m_envGui, 
						DTMDialog.MessageButtonsEnum.OK, 
						DTMDialog.MessageTypeEnum.Information, 
						"NetworkViewControl_NoOpAsOnline");
					return true;

				default:
					break;
			}

			return false;
		}

		/// <summary>
		/// Device and Module DTMs cannot receive dropped children; DragOver refuses them as
		/// targets.
		/// </summary>
		private bool CheckForDeviceOrModuleNode(TreeNode node)
		{
			NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
			if (networkNode != null)
			{
				IDTMListItem item = networkNode.DtmItem;
				DTMType deviceType = item.DTMDeviceTypeInfo.DTMType;
				if (deviceType == DTMType.Device||
					deviceType == DTMType.Module)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Rejects any destination whose full path contains the source path, each ended by the path
		/// separator, which covers the node itself and all its descendants but no sibling whose
		/// label only begins with the source's label. The topology then decides whether the DTM
		/// type fits under the destination, where a null ID stands for the top level.
		/// </summary>
		private bool CheckForValidDrop(NetworkViewTreeNode source, TreeNode destination)
		{
			string sourcePath = source.FullPath;
			string destinationPath = destination.FullPath;

			//(a) Don't allow the source node to be dropped as a child if the destination node
			int index = (destinationPath + m_networkView.PathSeparator).IndexOf (sourcePath + m_networkView.PathSeparator);
			// this is to check that the source node doesn't contain the destination node
			if (index == -1) 
			{
				string sourceDTMId = source.DtmId;
				string destinationDTMId = null;
				NetworkViewTreeNode destinationNetworkItem = destination as NetworkViewTreeNode;
				if (destinationNetworkItem != null)
					destinationDTMId = destinationNetworkItem.DtmId;

				// The source's device type info is read from the project's DTM list by its ID.
				IDTMListItem sourceListItem = this.m_frameProject.DTMs [sourceDTMId];
				return this.m_topology.ValidateFitDTM (sourceListItem.DTMDeviceTypeInfo, destinationDTMId);
			}				

			return false;
		}

		/// <summary>
		/// A destination without a DTM, such as the root, passes a null ID, which stands for the
		/// top level.
		/// </summary>
		private bool CheckForValidDropFromCatalogue(DTMDeviceTypeInfo dtmDeviceTypeInfo, TreeNode destNode)
		{
			string dtmId = null;
			NetworkViewTreeNode networkNode = destNode as NetworkViewTreeNode;
			if (networkNode != null)
				dtmId = networkNode.DtmId;
			return this.m_topology.ValidateFitDTM (dtmDeviceTypeInfo, dtmId);
		}

		/// <summary>
		/// Returns true only when the DTM's topology node has no parents and no children, and
		/// looking it up among the topology roots throws. In that case the DTM is no longer
		/// anywhere in the topology, and RemoveAllChildrenWithSameId also drops it from the
		/// project's list.
		/// </summary>
		private bool CheckRemoveFromDTMList(NetworkViewTreeNode node)
		{
			ITopologyNode topologyNode = node.TopologyNode;
			ITopologyNodeCollection parentNodes = topologyNode.ParentNodes;
			ITopologyNodeCollection childNodes = topologyNode.ChildNodes;
			if (parentNodes.Count() == 0 && childNodes.Count() == 0)
			{
				ITopologyNodeCollection rootNodes = m_topology.RootNodes;
				string topologyNodeID = topologyNode.NodeID;

				try
				{
					ITopologyNode potentialTopologyNode = rootNodes [topologyNodeID];
				}
				catch (Exception)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// After a save, runs UpdateNodeForChangedParameter with false on every DTM node, removing
		/// the marker.
		/// </summary>
		private void ClearAllChangedNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode childNode in nodes)
			{
				NetworkViewTreeNode currentNode = childNode as NetworkViewTreeNode;
				if (currentNode != null)
				{
					this.UpdateNodeForChangedParameter(false, currentNode);
				}

				TreeNodeCollection childNodes = childNode.Nodes;
				if (childNodes != null)
					this.ClearAllChangedNodes(childNodes);
			}
		}

		/// <summary>
		/// The menu is shown at the mouse position in client coordinates, even when it is opened
		/// from the keyboard. For a node on the reduced menu, DisplayErrorOnReducedMenu may show
		/// the menu together with its warning instead.
		/// </summary>
		private void DisplayContextMenu (TreeNode node)
		{
			bool restrictedMenuDisplayed = this.DisplayErrorOnReducedMenu(node);
			
			if (restrictedMenuDisplayed == false)
			{
				// Set the point where the context menu is rendered
				Point cursorPos = Control.MousePosition;

				cursorPos = this.PointToClient(cursorPos);

				// Display the context menu at mouse position
				m_networkView.ContextMenu.Show(this, cursorPos);
			}
		}

		/// <summary>
		/// Returns true only when it showed the reduced menu itself, so the caller does not show it
		/// a second time. The warning is a resource string with {0} replaced by the DTM's ProgID.
		/// </summary>
		private bool DisplayErrorOnReducedMenu(TreeNode node)
		{
			bool retVal = false;
			if (m_networkView.ContextMenu == m_reducedNodeMenu)
			{
				if (m_displayReducedMenuError == true)
				{
					NetworkViewTreeNode networkNode = (NetworkViewTreeNode) node;

					Point cursorPos = Control.MousePosition;

					cursorPos = this.PointToClient(cursorPos);
					string dtmName = networkNode.DtmItem.DTMDeviceTypeInfo.DTMProgID;
                    string message = UtilityManager.LoadString("NetworkViewControl_DTMNotAvailable");
				    string formattedString = string.Format(message, dtmName);
				    DisplayRawMessage(m_envGui, DTMDialog.MessageButtonsEnum.OK, DTMDialog.MessageTypeEnum.Warning, formattedString);
                    m_networkView.SelectedNode = node;
					m_reducedNodeMenu.Show (this, cursorPos);
                    retVal = true;
				}
			}
			return retVal;
		}

		/// <summary>
		/// The parent form's cursor is saved and restored around opening the GUI, also when opening
		/// fails.
		/// </summary>
		protected virtual void DisplayDeviceGui (TreeNode treeNode)
		{
			NetworkViewTreeNode networkNode = treeNode as NetworkViewTreeNode;

			if (networkNode != null)
			{
				// Store current cursor
				Cursor currentCursor = this.ParentForm.Cursor;
				this.ParentForm.Cursor = Cursors.WaitCursor;

				try
				{
					using (IDTMProxy dtmProxy = networkNode.DtmProxy)
					{
						dtmProxy.OpenGUI();
					}
				}
				finally
				{
					this.ParentForm.Cursor = currentCursor; // restore cursor
				}
			}
		}

		/// <summary>
		/// Rebuilds the Documentation submenu from the DTM's help entries each time the menu is
		/// built. It is cleared first so entries do not pile up, and it is hidden together with its
		/// separator when there are none. Each entry supplies its own label and click handler.
		/// </summary>
		protected virtual void CustomizeAdditionalDocumentationMenu(IDTMListItem listItem, ContextMenu nodeMenu)
		{
			var helpInfos = listItem.DTMDeviceTypeInfo.HelpInfos;
			bool hasHelp = helpInfos.Length != 0;
			this.m_nodeMenuDocuSeparator.Visible = hasHelp;
			this.m_nodeMenuDocumentation.Visible = hasHelp;
			m_nodeMenuDocumentation.MenuItems.Clear();
			if (hasHelp)
			{
				for (int i = 0; i < helpInfos.Length; i++)
				{
					var info = helpInfos[i];
					this.m_nodeMenuDocumentation.MenuItems.Add(info.Label, info.HandleEvent);
				}
			}
		}

		/// <summary>
		/// Sets up the shared standard menu before SetNormalMenu copies it. Online is enabled only
		/// for states that come before DialogOpen in the enum, and Offline exactly when Online is
		/// not. A busy DTM shows Cancel instead of Upload and Download, and every item except
		/// Cancel is disabled. Otherwise SetMenuItemStatus has the last word on Add DTM, turning it
		/// off for Device and Module DTMs.
		/// </summary>
		protected virtual void CustomizeNodeMenu(IDTMProxy dtmProxy, ContextMenu nodeMenu)
		{
			bool busy = dtmProxy.DTMState == DTMStateEnum.Busy;

			// Re-enables the items a busy DTM's menu disabled before.
			this.EnableAllMenuItems(true, nodeMenu);
			this.m_nodeMenuOnline.Enabled       = dtmProxy.DTMState < DTMStateEnum.DialogOpen;
			this.m_nodeMenuOffline.Enabled      = !this.m_nodeMenuOnline.Enabled;

			if (dtmProxy.HasCommChannels)
			{
				this.m_nodeMenuChannelsSeparator.Visible = true;
				this.m_nodeMenuChannels.Visible          = true;
				this.m_nodeMenuChannels.Enabled          = true;
			}
			else
			{
				this.m_nodeMenuChannelsSeparator.Visible = false;
				this.m_nodeMenuChannels.Visible          = false;
			}

			bool supportsOnlineFunctions = dtmProxy.SupportsOnlineFunctions;

			if (supportsOnlineFunctions)
			{
				m_parSeparator.Visible               = true;
				m_nodemenuItem_Download.Visible      = !busy;
				m_nodemenuItem_Download.Enabled      = !busy;
				m_nodemenuItem_Upload.Visible        = !busy;
				m_nodemenuItem_Upload.Enabled        = !busy;
				m_nodemenuItem_UpDownCancel.Visible  = busy;
				m_nodemenuItem_UpDownCancel.Enabled  = busy;
			}
			else
			{
				m_parSeparator.Visible               = false;
				m_nodemenuItem_Download.Visible      = false;
				m_nodemenuItem_Upload.Visible        = false;
				m_nodemenuItem_UpDownCancel.Visible  = false;
			}

			if (busy)
			{
				this.EnableAllMenuItems(false, nodeMenu);
				m_nodemenuItem_UpDownCancel.Enabled = true;
			}
			else
			{
				m_nodeMenuAddDtm.Enabled   = true;
				m_nodeMenuEditTag.Enabled  = true;
                this.SetMenuItemStatus(dtmProxy);
			}
		}

		/// <summary>
		/// Only rearms the warning for the reduced menu; a subclass can fill the menu for each DTM.
		/// </summary>
		protected virtual void CustomizeReducedMenu (IDTMListItem dtmItem, ContextMenu reducedMenu)
		{
			if (m_displayReducedMenuError == false)
				m_displayReducedMenuError = true;
        }

		/// <summary>
		/// Builds labels of the form "[channel] - name - tag". Example: channel "1", type name
		/// "Pump" and tag "P-01" give "[1] - Pump - P-01"; a top-level DTM with an empty tag gives
		/// "Pump - TAG". The changed marker and progress are added afterwards by the callers.
		/// </summary>
		protected virtual void FormatNodeLabel (NetworkViewTreeNode node, TreeNode parentNode)
		{
			// Get the data to be displayed
			IDTMListItem listItem = node.DtmItem;
			string fullName = listItem.DTMDeviceTypeInfo.Name;
			string tag      = listItem.TAG;

			// Build the formatted label into a string builder. 
			System.Text.StringBuilder formattedLabel = new System.Text.StringBuilder();

			// Add the communication channel ID
			string commChannelId = this.GetCommChannelIdFromParent(node, parentNode);
			if (commChannelId != null)
                formattedLabel.Append("[").Append(commChannelId).Append("] - ");

			formattedLabel.Append(fullName);
			
			// Add the tag/label
			if (tag != null && tag != string.Empty)
				formattedLabel.Append(" - ").Append(tag);
			else
				formattedLabel.Append(" - TAG");

			// Assign it to the label.
			node.Text = formattedLabel.ToString();

		}

		/// <summary>
		/// Removing and reinserting the node lets AddNodeWithSorting place it. BeginUpdate keeps
		/// the tree from repainting between the two steps.
		/// </summary>
		protected void ReorderNode(NetworkViewTreeNode nodeToReorder)
		{
			m_networkView.BeginUpdate();
			try
			{
				TreeNode parentNode = nodeToReorder.Parent;
				//Remove from original position
				parentNode.Nodes.Remove(nodeToReorder);
				//Insert at the right place
				this.AddNodeWithSorting(parentNode, nodeToReorder);
			}
			finally
			{
				m_networkView.EndUpdate();
			}
		}

		/// <summary>
		/// Sorts the whole tree below the root. Events are paused so the reinsertions raise no
		/// selection events.
		/// </summary>
		protected void ResortTree()
		{
			m_networkView.BeginUpdate();
			try
			{
				m_pauseEvents = true;
				this.ReorderNodeChildren(m_rootNode);
			}
			finally
			{
				m_networkView.EndUpdate();
				m_pauseEvents = false;
			}
		}

		/// <summary>
		/// The DTM proxy is opened for the call and disposed afterwards; the wait cursor stays
		/// until the call returns.
		/// </summary>
		protected void SetDeviceOnOffline(bool online)
		{
			NetworkViewTreeNode networkNode = m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
			{
				string operation;
				if (online)
					operation = UtilityManager.LoadString("NetworkViewControl_SetOnline");
				else
					operation = UtilityManager.LoadString("NetworkViewControl_SetOffline");

				this.StartWaitOperation(operation);
				try
				{
					using (IDTMProxy dtmProxy = networkNode.DtmProxy)
					{
						if (online)
							dtmProxy.GoOnline();
						else
							dtmProxy.GoOffline(false);
					}
				}
				finally
				{
					this.StopWaitOperation();
				}
			}
		}

        /// <summary>
        /// Device and Module DTMs cannot take children, so Add DTM is disabled for them.
        /// </summary>
        protected void SetMenuItemStatus(IDTMProxy dtmProxy)
        {
            DTMType deviceType = dtmProxy.DTMDeviceTypeInfo.DTMType;
            
            if (deviceType == DTMType.Device || deviceType == DTMType.Module)
            {
                m_nodeMenuAddDtm.Enabled = false;
            }
            else
            {
                m_nodeMenuAddDtm.Enabled = true;
            }
        }

		/// <summary>
		/// DialogOpen is shown like Online. Every state other than Busy, DialogOpen and Online is
		/// shown as offline.
		/// </summary>
		protected virtual void UpdateNodeState(DTMStateEnum dtmState, NetworkViewTreeNode node)
		{
			switch (dtmState)
			{
				case DTMStateEnum.Busy:
					this.SetDeviceBusy(node);
					break;

				case DTMStateEnum.DialogOpen:
				case DTMStateEnum.Online:
					this.SetDeviceOnline(node);
					break;

				default:
					this.SetDeviceOffline(node);
					break;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// The target's channel is chosen first, and only a result of 1 goes on. Without Ctrl the
		/// DTM is moved in the topology and keeps its ID. With Ctrl it is exported and imported as
		/// a new DTM, with validation turned off for the add.
		/// </summary>
		private void DropNetworkViewTreeNode(IDTMCatalog dtmCatalogue, int keyState, NetworkViewTreeNode sourceNode, TreeNode destNode)
		{
			string sourceDtmId = sourceNode.DtmId;
			string destinationDtmId = null;
			NetworkViewTreeNode destinationNetworkNode = destNode as NetworkViewTreeNode;
			if (destinationNetworkNode != null)
				destinationDtmId = destinationNetworkNode.DtmId;

			string channelId;
			int retVal = this.GetChannelIdForTreeNode(dtmCatalogue, destNode, sourceNode.DtmItem.DTMDeviceTypeInfo.RequiredProtocols, out channelId);
			if (1 == retVal)
			{
				// In DragEventArgs.KeyState, the bit with value 8 is the Ctrl key.
				this.StartWaitOperation(LoadString("NetworkViewControl_MovingNode"));
				try
				{
					// Without the Ctrl key the node is moved, with it the node is copied
					if ((keyState & 8) == 0)
					{
						string sourceParentId = null;
						NetworkViewTreeNode sourceParentNode = sourceNode.Parent as NetworkViewTreeNode;
						if (sourceParentNode != null)
							sourceParentId = sourceParentNode.DtmId;

						this.TopologyMoveDTMWrapper(sourceDtmId, sourceParentId, destinationDtmId, channelId, true);
					}
					else
					{
						DTMImportExportData importExportData = this.m_frameProject.DTMs.ExportDTM(sourceDtmId);
						string newNodeId;
						this.AddDTMToProjectAndTopology(false, importExportData, channelId, destNode, out newNodeId);
					}
				}
				finally
				{
					this.StopWaitOperation();
				}
			}
		}

		/// <summary>
		/// Each component is a zero-based index at its level, starting with the top-level nodes. A
		/// non-numeric component makes int.Parse throw.
		/// </summary>
		private System.Windows.Forms.TreeNode FindNodeByIndex (string[] pathComponents)
		{
			TreeNode retVal = null;
			TreeNodeCollection nodes = m_networkView.Nodes;
			foreach (string pathComponent in pathComponents)
			{
				int index = int.Parse (pathComponent);
				retVal = nodes [index];
				if (retVal == null)
					break;
				nodes = retVal.Nodes;
			}
			return retVal;
		}

		/// <summary>
		/// Builds the tree node for the DTM and its whole topology subtree below parentNode inside
		/// one BeginUpdate. Both lookups expect the ID to be present in the list and in the
		/// topology.
		/// </summary>
		private void FindNodeInDtmListAndAdd (string nodeId, TreeNode parentNode)
		{
			IDTMList dtmList = m_frameProject.DTMs;
			IDTMListItem newNode = dtmList [nodeId];
			ITopologyNodeCollection nodes = m_topology.AllNodes;
			ITopologyNode node = nodes [nodeId];

			m_networkView.BeginUpdate();
			try
			{
				NetworkViewTreeNode newTreeNode = this.AddNodeToTree(newNode, node, parentNode);
				ITopologyNodeCollection childrenNodes = node.ChildNodes;
				this.AddAllChildren(dtmList, childrenNodes, newTreeNode);
			}
			finally
			{
				m_networkView.EndUpdate();
			}
		}

		/// <summary>
		/// Searches depth first in tree order and returns the first node for the DTM, or null. A
		/// DTM shown under several parents is found only at its first place.
		/// </summary>
		private NetworkViewTreeNode FindTreeNode (string dtmID, TreeNodeCollection nodes)
		{
			try
			{
				foreach (TreeNode node in nodes)
				{
					NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;

					if (networkNode != null && networkNode.DtmId == dtmID)
					{
						return networkNode;
					}

					TreeNodeCollection childNodes = node.Nodes;
					if (childNodes != null)
					{
						NetworkViewTreeNode returnValue = this.FindTreeNode(dtmID, childNodes);

						if (returnValue != null)
						{
							return returnValue;
						}
					}
				}
			}
			catch (Exception )
			{
				throw ;
			}

			return null;
		}

		/// <summary>
		/// Builds the index path from the node up to the top. For example, the second child of the
		/// root gives "0\1" with a backslash separator.
		/// </summary>
		private string FormatNodePath(TreeNode node)
		{
			string retVal = node.Index.ToString();
			TreeNode parentNode = node.Parent;
			if (parentNode != null)
				this.PrependPathComponent(parentNode, ref retVal);
			return retVal;
		}

		/// <summary>
		/// Returns 1 with a null channel for a target that is not a DTM node. Otherwise it returns
		/// whatever GetCommChannelId gives for the target's DTM, and disposes the target's proxy
		/// afterwards.
		/// </summary>
		private int GetChannelIdForTreeNode (IDTMCatalog dtmCatalogue, TreeNode destNode, BusProtocolInfo[] requiredProtocols, out string channelId)
		{
			int returnValue = 1;
            channelId = null;

			NetworkViewTreeNode networkTreeNode = destNode as NetworkViewTreeNode;
			if (networkTreeNode != null)
			{
				using (IDTMProxy parentProxy = networkTreeNode.DtmProxy)
				{
					returnValue = this.GetCommChannelId (dtmCatalogue, parentProxy, requiredProtocols, out channelId);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Returns 0 with an empty channel when the DTM has no channels, 1 with the chosen channel
		/// when the dialog returns OK, -1 on Cancel, and 0 for any other dialog result. Most
		/// callers go on only for 1; nodeMenuAddDtm_Click checks the channel string instead.
		/// </summary>
		private int GetCommChannelId(IDTMCatalog dtmCatalogue, IDTMProxy dtmProxy, BusProtocolInfo[] requiredProtocols, out string channelId)
		{
			int returnValue = 0; //success
			channelId = string.Empty;

			int count = dtmProxy.CommChannels.Count();

			if (count != 0)
			{
				DTMChannelSelectionDialog dialog = new DTMChannelSelectionDialog();

				DialogResult result = dialog.ShowDialog (this.Parent, dtmCatalogue, dtmProxy, requiredProtocols);
				if (result == DialogResult.OK)
				{
					channelId = dialog.SelectedChannelId;
					returnValue = 1;
				}
				else if (result == DialogResult.Cancel)
				{
					returnValue = -1;
				}			
			}
			return returnValue;
		}

		/// <summary>
		/// The separator can be longer than one character, so it is first replaced by a newline and
		/// the path is split on that.
		/// </summary>
		private TreeNode GetNodeFromPath (string nodePath)
		{
			System.Text.StringBuilder formatNodePath = new System.Text.StringBuilder (nodePath);
			string pathSeparator = m_networkView.PathSeparator;
			formatNodePath = formatNodePath.Replace (pathSeparator, "\n");
			string[] pathComponents = formatNodePath.ToString ().Split (new Char [] {'\n'});
			return this.FindNodeByIndex (pathComponents);
		}

		/// <summary>
		/// Looks up the Channels item by its text, ignoring case, in the merged copy, because the
		/// copy holds clones rather than m_nodeMenuChannels itself. Returns -1 when no item
		/// matches.
		/// </summary>
		private int GetInsertionIndex(ContextMenu contextMenu)
		{
			int index = -1;
			string label = m_nodeMenuChannels.Text;
			Menu.MenuItemCollection menuItems = contextMenu.MenuItems;
			foreach (MenuItem menuItem in menuItems)
			{
				int retVal = string.Compare (menuItem.Text, label, true);
				if (retVal == 0)
				{
					index = menuItem.Index;
					break;
				}
			}
			return index;
		}

		/// <summary>
		/// A new DTMFunctionMenuCtrl is made for each call. A template that fails to load is
		/// logged, and the menu is built anyway. The click handler is attached after BuildMenu, and
		/// SetNormalMenu disposes the returned menu once its items have been moved.
		/// </summary>
		private ContextMenu GetMenuFromDevice(IDTMProxy dtmProxy)
		{
			this.m_menuCtrl = new DTMFunctionMenuCtrl();
			try
			{
				this.m_menuCtrl.LoadMenuTemplate(this.m_functionMenuXml);
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}

			ContextMenu retVal = this.m_menuCtrl.BuildMenu (dtmProxy.FDTXmlFunctions, m_validator);
			this.m_menuCtrl.DTMContextFunctionMenuClicked += new DTMFunctionMenuCtrl.DTMFunctionMenuClickedEventHandler(this.OnDTMContextFunctionMenuClicked);
			return retVal;
		}

		/// <summary>
		/// Builds a fresh menu from the standard node menu and inserts the device function items
		/// before the entry whose text matches the Channels item. deviceMenu.MenuItems[0] is taken
		/// and removed on each pass (Mono does not detach an item added to another menu). The
		/// source therefore shrinks by one each time, so its count must be read before the loop.
		/// </summary>
		private ContextMenu InsertDeviceMenuToStandardMenu(ContextMenu deviceMenu)
		{
			ContextMenu menu = new ContextMenu();
			menu.MergeMenu(m_dtmNodeContextMenu);
			Menu.MenuItemCollection menuItems = menu.MenuItems;
			int insertIndex = this.GetInsertionIndex(menu);
			for (int i = 0, limit = deviceMenu.MenuItems.Count; i < limit; i++)
			{
				MenuItem subMenu = deviceMenu.MenuItems[0];
				deviceMenu.MenuItems.RemoveAt(0);
				menuItems.Add(insertIndex, subMenu);
				// Advancing the index keeps the device items in their original order, all placed
				// before the Channels entry.
				insertIndex++;
			}
			return menu;
		}

		/// <summary>
		/// Ctrl+C copies the selected DTM if a DTM node is selected; otherwise it tells the user
		/// that nothing can be copied.
		/// </summary>
		private void OnKeyPressCtrlC()
		{
			bool isNetworkNodeValid = this.ValidateNetworkNodeForCopy();
			if (isNetworkNodeValid)
				this.CopyDeviceToClipboard();
			else
			{
				DisplayMessage(m_envGui,
							DTMDialog.MessageButtonsEnum.OK,
							DTMDialog.MessageTypeEnum.Information,
							"NetworkViewControl_CantCopy");
			}
		}

		/// <summary>
		/// Ctrl+V pastes only when ValidateClipboardDataForPaste accepts the clipboard data for the
		/// selected target.
		/// </summary>
		private void OnKeyPressCtrlV()
		{
			bool isClipboardDataValid = this.ValidateClipboardDataForPaste();
			if (isClipboardDataValid)
				this.PasteDeviceFromClipboard();
			else
			{
				DisplayMessage(m_envGui,
							DTMDialog.MessageButtonsEnum.OK,
							DTMDialog.MessageTypeEnum.Information,
							"NetworkViewControl_CantPaste");
			}
		}

		/// <summary>
		/// Ctrl+X is allowed only for DTM nodes without children.
		/// </summary>
		private void OnKeyPressCtrlX()
		{
			bool isNetworkNodeValid = this.ValidateNetworkNodeForCut();
			if (isNetworkNodeValid)
				this.CutDeviceToClipboard();
			else
			{
				DisplayMessage(m_envGui,
						DTMDialog.MessageButtonsEnum.OK,
						DTMDialog.MessageTypeEnum.Information,
						"NetworkViewControl_CantCut");
			}
		}

		/// <summary>
		/// Delete on the root or environment node does nothing.
		/// </summary>
		private void OnKeyPressDelete()
		{
			NetworkViewTreeNode networkNode = this.m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
				this.RemoveDTMNode (networkNode);
		}

		/// <summary>
		/// Recursive helper of FormatNodePath that prepends each ancestor's index and the
		/// separator.
		/// </summary>
		private void PrependPathComponent (TreeNode node, ref string nodePath)
		{
			nodePath = new StringBuilder (node.Index.ToString ()).Append (m_networkView.PathSeparator).
					Append (nodePath).ToString ();
			TreeNode parentNode = node.Parent;
			if (parentNode != null)
			{
				this.PrependPathComponent (parentNode, ref nodePath);
			}
		}

		/// <summary>
		/// Adds the new DTM under every tree node whose DTM ID matches the parent ID, searching the
		/// whole tree.
		/// </summary>
		private void RecurseTreeAndAddNodes (string nodeId, string parentNodeId, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
				if (networkNode != null)
				{
					string id = networkNode.DtmId;
					if (parentNodeId == id)
					{
						this.FindNodeInDtmListAndAdd(nodeId, networkNode);
					}
				}
				TreeNodeCollection childNodes = node.Nodes;
				if (childNodes != null)
				{
					this.RecurseTreeAndAddNodes(nodeId, parentNodeId, childNodes);
				}
			}
		}

		/// <summary>
		/// Drops the device icons added by SetNodeIcon and reloads the designer images, so image
		/// indices restart and the fixed indices used for the environment node and each DTM type
		/// stay valid. The new list is added to components, which disposes it with the control.
		/// </summary>
		private void RecreateImageList()
		{
			this.m_networkViewImages.Dispose();
			this.m_networkViewImages = null;

			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NetworkViewControl));
			m_networkViewImages = new System.Windows.Forms.ImageList(this.components);
			this.m_networkViewImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.m_networkViewImages.ImageSize = new System.Drawing.Size(16, 16);
			this.m_networkViewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_networkViewImages.ImageStream")));
			this.m_networkViewImages.TransparentColor = System.Drawing.Color.Transparent;
			this.m_networkView.ImageList = m_networkViewImages;
		}
        
		/// <summary>
		/// Mirror of RecurseTreeAndAddNodes: removes the DTM from under every tree node that shows
		/// the parent DTM.
		/// </summary>
		private void RecurseTreeAndRemoveNodes (string nodeId, string parentNodeId, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
				if (networkNode != null)
				{
					string id = networkNode.DtmId;
					if (parentNodeId == id)
					{
						this.RemoveAllChildrenWithSameId(nodeId, networkNode);
					}
				}
				TreeNodeCollection childNodes = node.Nodes;
				if (childNodes != null)
				{
					this.RecurseTreeAndRemoveNodes(nodeId, parentNodeId, childNodes);
				}
			}
		}

		/// <summary>
		/// Post-order: a node's children are sorted before the node itself is reinserted among its
		/// siblings.
		/// </summary>
		private void ReorderNodeChildren(TreeNode node)
		{
			TreeNodeCollection childrenNodes = node.Nodes;
			if (childrenNodes != null)
			{
				foreach (TreeNode childNode in childrenNodes)
				{
					ReorderNodeChildren(childNode);
					NetworkViewTreeNode networkNode = childNode as NetworkViewTreeNode;
					if (networkNode != null)
					{
						node.Nodes.Remove(networkNode);
						AddNodeWithSorting(node, networkNode);
					}
				}
			}
		}

		/// <summary>
		/// DTMChanged and DTMParameterChanged both go to DTMParameterHasChanged. Each call adds
		/// another set of subscriptions, so it must stay paired with
		/// UnregisterFromDeviceStatusEvents.
		/// </summary>
		private void RegisterForDeviceStatusEvents(IDTMList dtmList)
		{
			DTMListEvents listEvents = dtmList.Events;
			
			listEvents.DTMChanged			+= new DTMChangedEventHandler(this.DTMParameterHasChanged);
			listEvents.DTMDownloadFinished	+= new DTMDownloadFinishedEventHandler(this.DTMDownloadHasFinished);
			listEvents.DTMParameterChanged	+= new DTMParameterChangedEventHandler(this.DTMParameterHasChanged);
			listEvents.DTMProgress			+= new DTMProgressEventHandler(this.DTMProgressHasChanged);
			listEvents.DTMStateChanged		+= new DTMStateChangedEventHandler(this.DTMStateHasChanged);
			listEvents.DTMUploadFinished	+= new DTMUploadFinishedEventHandler(this.DTMUploadHasFinished);

		}

		/// <summary>
		/// Paired with UnregisterFromTopologyEvents, which CloseProject calls before dropping the
		/// topology.
		/// </summary>
		private void RegisterForTopologyEvents()
		{
			TopologyEvents events = m_topology.Events;
			
			events.NodeAdded		+= new TopologyNodeAddedEventHandler(this.OnTopologyNodeAdded);
			events.NodeMoved		+= new TopologyNodeMovedEventHandler(this.OnTopologyNodeMoved);
			events.NodeRemoved      += new TopologyNodeRemovedEventHandler(this.OnTopologyNodeRemoved);
			events.Progress			+= new ProgressEventHandler(this.OnTopologyProgress);
		}

		/// <summary>
		/// j moves on only when no child is removed, because a removal shifts the next child into
		/// slot j; the count is read once. Example for children [A, B, A] and ID A: A at 0 is
		/// removed, B at 0 is kept and j becomes 1, then A at 1 is removed. A DTM that has left the
		/// topology completely is also removed from the project's list.
		/// </summary>
		private void RemoveAllChildrenWithSameId(string nodeId, TreeNode parent)
		{
			TreeNodeCollection nodes = parent.Nodes;
			int limit = nodes.Count;
			int j = 0;
			for (int i = 0; i < limit; i++)
			{
				NetworkViewTreeNode child = nodes [j] as NetworkViewTreeNode;
				if (child != null && child.DtmId == nodeId)
				{
					bool isRemoveFromDTMList = this.CheckRemoveFromDTMList(child);
					if (isRemoveFromDTMList)
					{
						IDTMList dtmList = this.m_frameProject.DTMs;
						dtmList.RemoveDTM (nodeId, false);
					}
					child.Remove ();					
				}
				else
					j ++;
			}
		}

		/// <summary>
		/// Checks the node and its subtree under a wait cursor, then asks for confirmation. A
		/// result above 0 allows removal; -2 means a DTM GUI is open and -1 that the topology
		/// refused. After removal the former parent is selected.
		/// </summary>
		private void RemoveDTMNode(NetworkViewTreeNode networkNode)
		{
			this.StartWaitOperation(UtilityManager.LoadString("NetworkViewControl_RemovingNode"));
			int validateRemovalOfNode;
			try
			{
				validateRemovalOfNode = this.ValidateRemovalOfNodeAndAllChildren(networkNode); 
			}
			finally
			{
				this.StopWaitOperation();
			}

			if (validateRemovalOfNode > 0) 
			{
				DTMDialog.ResultMessageEnum result = DisplayMessage(m_envGui,
					DTMDialog.MessageButtonsEnum.OKCancel,
					DTMDialog.MessageTypeEnum.Question,
					"NetworkViewControl_ConfirmRemoval");
				if (result == DTMDialog.ResultMessageEnum.OK)
				{
					this.StartWaitOperation(UtilityManager.LoadString("NetworkViewControl_RemovingNode"));
					try
					{
						TreeNode parentNode = networkNode.Parent;
						this.RemoveDTMNodeAndAllChildren (networkNode);
						m_networkView.SelectedNode = parentNode;
					}
					finally
					{
						this.StopWaitOperation();
					}
				}
			}
			else
			{
				if (validateRemovalOfNode == -2)
				{
					DisplayMessage(m_envGui,
						DTMDialog.MessageButtonsEnum.OK,
						DTMDialog.MessageTypeEnum.Error,
						"NetworkViewControl_CantRemoveGui");
				}
				else
				{
					DisplayMessage(m_envGui,
						DTMDialog.MessageButtonsEnum.OK,
						DTMDialog.MessageTypeEnum.Error,
						"NetworkViewControl_CantRemove");
				}				

			}
		}

		/// <summary>
		/// Removes children from the topology before their parent. The child count is read once and
		/// index 0 is read on every pass, so each pass relies on the previous child having left the
		/// collection, as RemoveNodeAfterTopologyEvent does when the topology reports the removal.
		/// </summary>
		private void RemoveDTMNodeAndAllChildren(NetworkViewTreeNode networkNode)
		{
			int limit = networkNode.Nodes.Count;
			for (int i = 0; i < limit; i++)
			{
				NetworkViewTreeNode child = (NetworkViewTreeNode)networkNode.Nodes [0];
				this.RemoveDTMNodeAndAllChildren (child);
			}
			m_topology.RemoveDTM (networkNode.DtmId, networkNode.ParentNodeId, false);
		}

		/// <summary>
		/// A null parent means a top-level DTM, which is removed from under the root if the list
		/// knows it. Otherwise the DTM is removed from under every node that shows the parent DTM.
		/// </summary>
		private void RemoveNodeAfterTopologyEvent (string nodeId, string parentNodeId)
		{
			if (parentNodeId == null)
			{
				IDTMList dtmList = m_frameProject.DTMs;
				IDTMListItem listItem = dtmList [nodeId];
				if (listItem != null)
				{
					this.RemoveAllChildrenWithSameId (nodeId, m_rootNode);
				}
			}
			else
			{
				this.RecurseTreeAndRemoveNodes (nodeId, parentNodeId, m_networkView.Nodes);
			}
		}		

		/// <summary>
		/// Busy nodes are grey and bold italic, online nodes black and bold italic, and offline
		/// nodes regular black.
		/// </summary>
		private void SetDeviceBusy(NetworkViewTreeNode node)
		{
			node.ForeColor	= Color.Gray;
			node.NodeFont	= m_onlineFont;
		}

		private void SetDeviceOffline(NetworkViewTreeNode node)
		{
			node.NodeFont	= m_offlineFont;
			node.ForeColor	= Color.Black;
		}

		private void SetDeviceOnline(NetworkViewTreeNode node)
		{
			node.NodeFont	  = m_onlineFont;
			node.ForeColor	  = Color.Black;
			node.TreeView.PerformLayout();
		}

		/// <summary>
		/// A device icon is resized to the list's image size and appended, its index being the
		/// image count before the add; icons stay until RecreateImageList. Without a device icon,
		/// the DTM type picks one of the designer images, and other types keep the tree's default
		/// image.
		/// </summary>
		private void SetNodeIcon(NetworkViewTreeNode networkNode)
		{
			IDTMListItem item = networkNode.DtmItem;

			int index = -1;
			if (this.m_useDeviceIcons)
            {
				Icon icon = item.DeviceIcon;
				if (icon != null)
				{
					index = m_networkViewImages.Images.Count;
					// The image list keeps a copy of the resized icon.
					using (Icon sizedIcon = new Icon(icon, m_networkViewImages.ImageSize))
						m_networkViewImages.Images.Add(sizedIcon);
					
				}
			}

			if (index > -1)
			{
				networkNode.ImageIndex = index;
				networkNode.SelectedImageIndex = index;
			}
			else
			{
				switch (item.DTMDeviceTypeInfo.DTMType)
				{
					case DTMType.ClassicDevice:
						networkNode.ImageIndex			= 4;
						networkNode.SelectedImageIndex	= 4;
						break;

					case DTMType.CommChannel:
						networkNode.ImageIndex			= 2;
						networkNode.SelectedImageIndex	= 2;
						break;

					case DTMType.Module:
						networkNode.ImageIndex			= 5;
						networkNode.SelectedImageIndex	= 5;
                        break;

					case DTMType.Device:
						networkNode.ImageIndex			= 3;
						networkNode.SelectedImageIndex	= 3;
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// The standard menu is customised in place and then copied, merged with the device's
		/// function items. Any failure while building it makes the node fall back to the reduced
		/// menu. Cursor.Current is restored in finally.
		/// </summary>
		private void SetNormalMenu(TreeNode treeNode)
		{
			NetworkViewTreeNode node = (NetworkViewTreeNode) treeNode;
			// the dtmNodeContextMenu now only contains the standard functions. The device specific functions are added dynamically
			m_networkView.ContextMenu = this.m_dtmNodeContextMenu;

			// Store the actual cursor
			Cursor currentCursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					using (IDTMProxy dtmProxy = node.DtmProxy)
					{
						// Store the device menu
						ContextMenu deviceMenu;

						// Customize the menu before it is merged: on Mono the merged copies do
						// not follow later changes of their sources.
						CustomizeNodeMenu(dtmProxy, m_dtmNodeContextMenu);

						CustomizeAdditionalDocumentationMenu(node.DtmItem, m_dtmNodeContextMenu);

						using (ContextMenu menu = this.GetMenuFromDevice(dtmProxy))
						{
							deviceMenu = this.InsertDeviceMenuToStandardMenu(menu);
						}

						// Assign new custom menu
						m_networkView.ContextMenu = deviceMenu;
					}
				}
				catch
				{
					// if menu couldn't be created because of any problems on device. Display reducedMenu
					this.CustomizeReducedMenu (node.DtmItem, this.m_reducedNodeMenu);
					m_networkView.ContextMenu = this.m_reducedNodeMenu;
				}
			}
			catch (Exception exc)
			{
				UtilityManager.LogEntryPointError(exc, this.ParentForm);
			}
			finally
			{
				Cursor.Current = currentCursor;
			}
		}

		/// <summary>
		/// Must follow FormatNodeLabel directly; on a label that already ends with the marker it
		/// would add a second one.
		/// </summary>
		private void SetParameterChangedAfterFormat(NetworkViewTreeNode node)
		{
			if (node.ParameterChanged)
			{
				string changedParameterFormatString = 
					new StringBuilder (node.Text).Append(c_changedParameterString).ToString ();

				node.Text = changedParameterFormatString;
			}
		}

		/// <summary>
		/// The previous cursor is kept in a single field and restored by StopWaitOperation. A start
		/// nested in another one, which finds the wait cursor set, keeps the cursor the outer one saved.
		/// </summary>
		protected virtual void StartWaitOperation (string operation)
		{
			if (this.ParentForm.Cursor != Cursors.WaitCursor)
				this.m_cursorBeforeStartWaitOperation = this.ParentForm.Cursor;
			this.ParentForm.Cursor = Cursors.WaitCursor;			
		}

		protected virtual void StopWaitOperation ()
		{
			// DoEvents first runs the queued window messages, so handlers and timer ticks left
			// pending by the operation execute before the cursor is restored.
			Application.DoEvents();

			this.ParentForm.Cursor = this.m_cursorBeforeStartWaitOperation;
		}

		/// <summary>
		/// Sets m_blockTopologyEvents for the duration of the move, so added and removed events
		/// raised by it are ignored, while the moved event still rebuilds the tree. The moved DTM
		/// is then marked changed. The flag is cleared in finally, so later events are handled
		/// again even after a failed move.
		/// </summary>
		private void TopologyMoveDTMWrapper (string dtmId, string fromParentId, string toParentId, string toChannelId, bool validate)
		{
			this.m_blockTopologyEvents = true;
			try
			{
				m_topology.MoveDTM (dtmId, fromParentId, toParentId, toChannelId, validate);
				this.DTMParameterHasChanged (null, dtmId);
			}
			finally
			{
				this.m_blockTopologyEvents = false;
			}
		}

        /// <summary>
        /// First asks the project to close without closing DTM GUIs. If that throws, the user is
        /// asked whether to force the close, with No as the default. Yes closes the project and its
        /// GUIs, and an exception from that call is not caught here. Returns false only when the
        /// user answers No.
        /// </summary>
        private bool TryCloseProject()
        {
            bool bOk = true;

            try
            {
                // Close the old project but don't close any GUIs
                // because we don't want to show a dialog to DTMs
                this.m_frameProject.DisposeRequest(false);
            }
            catch(Exception e)
            {
                string msg = new StringBuilder(LoadString("NetworkViewControl_CantCloseProject")).Append(" ").Append(e.Message).Append("\n\n").Append(LoadString("NetworkViewControl_ForceProjectClose")).ToString();
                
                DialogResult dialogResult = MessageBox.Show(msg, LoadString("NetworkViewControl_ErrorIcon"), MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                
                if (dialogResult == DialogResult.No)
                {
                    bOk = false;
                }
                else
                {
                    // Force close of project and its GUIs
                    this.m_frameProject.DisposeRequest(true);
                }
            }

            return bOk;
        }

		/// <summary>
		/// Unsubscribing with new delegate instances works because delegates compare equal when
		/// they name the same target and method.
		/// </summary>
		private void UnregisterFromDeviceStatusEvents(IDTMList dtmList)
		{
			DTMListEvents listEvents = dtmList.Events;
			if (listEvents != null)
			{
				listEvents.DTMChanged			-= new DTMChangedEventHandler(this.DTMParameterHasChanged);
				listEvents.DTMDownloadFinished	-= new DTMDownloadFinishedEventHandler(this.DTMDownloadHasFinished);
				listEvents.DTMParameterChanged	-= new DTMParameterChangedEventHandler(this.DTMParameterHasChanged);
				listEvents.DTMProgress			-= new DTMProgressEventHandler(this.DTMProgressHasChanged);
				listEvents.DTMStateChanged		-= new DTMStateChangedEventHandler(this.DTMStateHasChanged);
				listEvents.DTMUploadFinished	-= new DTMUploadFinishedEventHandler(this.DTMUploadHasFinished);
			}
		}

		private void UnregisterFromTopologyEvents()
		{
			TopologyEvents events = m_topology.Events;
			if (events != null)
			{
				events.NodeAdded	-= new TopologyNodeAddedEventHandler(this.OnTopologyNodeAdded);
				events.NodeMoved	-= new TopologyNodeMovedEventHandler(this.OnTopologyNodeMoved);
				events.NodeRemoved  -= new TopologyNodeRemovedEventHandler(this.OnTopologyNodeRemoved);
				events.Progress		-= new ProgressEventHandler(this.OnTopologyProgress);		
			}
		}

		/// <summary>
		/// The old and new labels are compared without the marker, and the node is moved to its
		/// sorted place only when they differ. Example: a node labelled "Pump - P-01*" whose tag
		/// became "P-02" compares "Pump - P-01" with "Pump - P-02" and is reordered.
		/// </summary>
		private void UpdateNodeForChangedParameter(bool parameterChanged, NetworkViewTreeNode node)
		{
			bool selected = node.IsSelected;
			string oldNodeText = node.Text;
			// In the current state if the node is already changed, we need to strip it off 
			// so that we can get the correct node text. Or else the node label does not get updated.
			if (node.ParameterChanged)
				oldNodeText = oldNodeText.Remove(oldNodeText.Length-1, 1);

			node.ParameterChanged = parameterChanged;

			this.FormatNodeLabel(node, node.Parent);
			string newNodeText = node.Text;

			// Appends formatted string where appropriate (depending on parameter_changed)
			this.SetParameterChangedAfterFormat(node);

			// The name of the node to be placed could have changed. Reordering is necessary.
			if (string.Compare(oldNodeText, newNodeText, false) != 0)
				this.ReorderNode(node);

			if (selected)
			{
				// If the node is currently selected, the DTM for it may have changed in this method - assign it again
				// to update the property panel.
				m_networkView.SelectedNode = node;
			}
		}

		/// <summary>
		/// Does nothing while a label edit is being finished. Otherwise it updates every node of
		/// the DTM, since one DTM can appear under several parents.
		/// </summary>
		private void UpdateNodesForChangedParameter(bool parameterChanged, string nodeId, TreeNodeCollection nodes)
		{
			if (!m_editInProgress)
			{
				foreach (TreeNode node in nodes)
				{
					NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
					if (networkNode != null)
					{
						string id = networkNode.DtmId;
						if (nodeId == id)
						{
							this.UpdateNodeForChangedParameter(parameterChanged, networkNode);
						}
					}

					TreeNodeCollection childNodes = node.Nodes;
					if (childNodes != null)
					{
						this.UpdateNodesForChangedParameter (parameterChanged, nodeId, childNodes);
					}
				}
			}
		}

		/// <summary>
		/// The order of steps gives labels like "Pump - P-01 (40%)*", with the percentage before
		/// the marker. Only whether message is null matters; its text is not shown.
		/// </summary>
		private void UpdateNodeProgress(int progress, NetworkViewTreeNode node, string message)
		{
			this.FormatNodeLabel(node, node.Parent);
			// Need to set this before we append the progress, otherwise we'll have a double * in front
			if (message != null)
			{
				string formattedString = new StringBuilder(node.Text).Append(" (").Append(progress).Append("%)").ToString ();
				node.Text = formattedString;
			}

			// Appends formatted string where appropriate (depending on parameter_changed)
			this.SetParameterChangedAfterFormat(node);
		}

		/// <summary>
		/// Walks the whole tree and updates every node that shows the DTM; UpdateStatusOfNodes
		/// below does the same for the state style.
		/// </summary>
		private void UpdateProgressOfNodes(int progress, string message, string nodeId, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
				if (networkNode != null)
				{
					string id = networkNode.DtmId;
					if (nodeId == id)
					{
						this.UpdateNodeProgress (progress, networkNode, message);
					}
				}

				TreeNodeCollection childNodes = node.Nodes;
				if (childNodes != null)
				{
					this.UpdateProgressOfNodes (progress, message, nodeId, childNodes);
				}
			}
		}

		private void UpdateStatusOfNodes(DTMStateEnum dtmState, string nodeId, TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				NetworkViewTreeNode networkNode = node as NetworkViewTreeNode;
				if (networkNode != null)
				{
					string id = networkNode.DtmId;
					if (nodeId == id)
					{
						this.UpdateNodeState (dtmState, networkNode);
					}
				}

				TreeNodeCollection childNodes = node.Nodes;
				if (childNodes != null)
				{
					this.UpdateStatusOfNodes (dtmState, nodeId, childNodes);
				}
			}
		}

		/// <summary>
		/// Runs before the clicked node is selected. LabelEdit is switched on only for a DTM node
		/// that is already selected, so the first click selects the node and a second click edits
		/// it.
		/// </summary>
		private void UpdateTreeNodeSettings(TreeNode clickedNode)
		{
			this.m_draggable = true;

			if (m_allowLeftClickEdit == false)
			{
				this.m_networkView.LabelEdit = false;
				return;
			}

			// Set the LabelEdit property to false by default, except for DTM nodes when node is clicked for the second time
			if (clickedNode == m_rootNode)
			{
				this.m_networkView.LabelEdit = false;
			}
			else if (clickedNode == m_environmentNode)
			{
				this.m_networkView.LabelEdit = false;
			}
			else
			{
				this.m_networkView.LabelEdit = false;
				
				// only enable label edit (for DTMs) when the node is clicked twice
				if (m_networkView.SelectedNode == clickedNode)
				{ 
					this.m_networkView.LabelEdit = true;
				}
			}
		}

		/// <summary>
		/// Checks children first, stopping at the first negative result. Then the topology must
		/// allow removing the node from its parent (otherwise -1), and a DTM that is not offline
		/// must not have its GUI open (otherwise -2). Example: an offline leaf that the topology
		/// allows gives 1; a child with an open GUI gives -2 for the whole subtree.
		/// </summary>
		private int ValidateRemovalOfNodeAndAllChildren (NetworkViewTreeNode networkNode)
		{
			int retVal = 1;
			TreeNodeCollection nodes = networkNode.Nodes;
			foreach (TreeNode node in nodes)
			{
				retVal = this.ValidateRemovalOfNodeAndAllChildren ((NetworkViewTreeNode) node);
				if (retVal < 0)
					break;
			}

            if (retVal > 0)
			{
				retVal = -1;
                bool isValidForRemove = m_topology.ValidateRemoveDTM(networkNode.DtmId, networkNode.ParentNodeId);
				if (isValidForRemove)
				{
					retVal = 1;
					IDTMListItem item = networkNode.DtmItem;
					if (item.DTMState != OEMFDTContainer.Runtime.DTMStateEnum.Offline)
					{
						using (IDTMProxy proxy = networkNode.DtmProxy)
						{
							// Cannot remove device if GUI is currently opened
							bool guiOpen = ((IDTMProxyBase)proxy).IsGUIOpened;
							if (guiOpen)
								retVal = -2;							
						}
					}
				}
			}

			return retVal;
		}

		#region Public Methods

		/// <summary>
		/// Device events are unsubscribed before the close attempt and restored if the user keeps
		/// the project. Only after a successful close, or when no project was open, is the tree
		/// cleared below the root and are the references dropped; the root node itself stays.
		/// Topology events are unsubscribed only on success.
		/// </summary>
		public bool CloseProject()
		{
			bool ok = true;
			if (m_frameProject != null)
			{
				IDTMList dtmList = m_frameProject.DTMs;
				this.UnregisterFromDeviceStatusEvents(dtmList);
				ok = this.TryCloseProject();
				if (!ok)
				{
					// Restore events if project not closed
					RegisterForDeviceStatusEvents(dtmList);
				}
			}

			if (ok)
			{
				m_rootNode.Nodes.Clear();
				m_environment					= null;
				m_envGui						= null;
				m_environmentNode				= null;

				m_frameProject					= null;
				if (m_topology != null)
				{
					this.UnregisterFromTopologyEvents();
					m_topology					= null;
				}
			}		
			return ok;
		}

		/// <summary>
		/// A busy DTM is refused with a message; otherwise its exported data is placed on the
		/// clipboard.
		/// </summary>
		public void CopyDeviceToClipboard()
		{
			NetworkViewTreeNode networkNode = this.m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
			{
				bool isNetworkNodeBusy = this.CheckForBusyAndDisplayMessage(networkNode);
				if (isNetworkNodeBusy == false)
				{
					DTMImportExportData importExportData = this.m_frameProject.DTMs.ExportDTM(networkNode.DtmId);
					// Mono hands custom objects back only when they are set under their type's name.
					Clipboard.SetDataObject (new DataObject(typeof(DTMImportExportData).FullName, importExportData));
				}
			}
		}

		public void CutDeviceToClipboard()
		{
			NetworkViewTreeNode networkNode = this.m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
			{
				bool isNetworkNodeBusy = this.CheckForBusyAndDisplayMessage(networkNode);
				if (isNetworkNodeBusy == false)
				{
					DTMImportExportData importExportData = this.m_frameProject.DTMs.ExportDTM(networkNode.DtmId);
					// As in CopyDeviceToClipboard; the node is removed only once the clipboard holds
					// it, so a failed copy never loses the DTM.
					Clipboard.SetDataObject (new DataObject(typeof(DTMImportExportData).FullName, importExportData));
					if (Clipboard.GetDataObject().GetDataPresent(typeof(DTMImportExportData)))
						this.RemoveDTMNode (networkNode);
				}
			}
		}

		/// <summary>
		/// The previous project is closed first; if the user keeps it, nothing is rebuilt. The
		/// image list is recreated before any node adds its icon. Events are paused so selecting
		/// each new node raises no selection events. The environment node is added first and stays
		/// in place, because sorting skips non-DTM nodes. Subscriptions are made only after the
		/// tree is built. The root is selected in finally, after events resume, which raises a
		/// selection event and sets the root menu.
		/// </summary>
		public void OpenProject(FDTValidator validator, IEnvironment environment, IFrameProject frameProject, IRuntimeFrame container, string xmlFunctionTemplate)
		{
			this.m_functionMenuXml = xmlFunctionTemplate;

			this.m_networkView.BeginUpdate();
			try
			{
				m_pauseEvents = true;
				bool ok = this.CloseProject();
				if(ok)
				{
					this.RecreateImageList();
					m_environment					= environment;
					m_envGui						= environment.EnvironmentGui;
					m_validator = validator;
					m_frameProject					= frameProject;
					m_container						= container;
					m_topology						= m_frameProject.Topology;
					IDTMList dtmList				= m_frameProject.DTMs;

					this.AddEnvironmentNode(dtmList);

					// Create all other nodes
                    ITopologyNodeCollection children = m_topology.RootNodes;
					AddAllChildren(dtmList, children, m_rootNode);

					this.RegisterForDeviceStatusEvents(dtmList);
					this.RegisterForTopologyEvents();
				}
			}
			finally
			{
				this.m_pauseEvents = false;
				this.m_networkView.EndUpdate();
				this.m_networkView.SelectedNode = m_rootNode;
			}
		}

		/// <summary>
		/// Imports the clipboard DTM under the selected node after a channel is chosen.
		/// AddNodeToTree selects the new tree node, so when the selection carries the new DTM ID
		/// the tag edit starts at once. Any error is wrapped in an ApplicationException with a
		/// resource message, which the key handler logs.
		/// </summary>
		public void PasteDeviceFromClipboard()
		{
			try
			{
				IDataObject dataObject									= Clipboard.GetDataObject();
				DTMImportExportData importExportData					= (DTMImportExportData)dataObject.GetData(typeof(DTMImportExportData));
				TreeNode selectedNode						    		= this.m_networkView.SelectedNode;

				// Information necessary for add
				using (IDTMCatalog dtmCatalogue                         = m_container.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
				{
					string channelId;
					int retVal = this.GetChannelIdForTreeNode(dtmCatalogue, selectedNode, importExportData.DTMDeviceTypeInfo.RequiredProtocols, out channelId);
					// if retVal is 1 then perform paste 
					if (1 == retVal)
					{
						string newDTMId;
						bool isNodeAdded = this.AddDTMToProjectAndTopology (true, importExportData, channelId, selectedNode, out newDTMId);
						if (isNodeAdded == true)
						{
							NetworkViewTreeNode node = this.m_networkView.SelectedNode as NetworkViewTreeNode;
							if (node != null && node.DtmId == newDTMId)
								this.m_nodeMenuEditTag.PerformClick();
						}
					}
				}
			}
			catch (Exception exc)
			{
				throw new ApplicationException (LoadString ("NetworkViewControl_ErrorPasting"), exc);
			}
		}

		/// <summary>
		/// Saves the project and then clears every changed marker; a save that throws leaves the
		/// markers in place.
		/// </summary>
		public void SaveProject(bool saveAll)
		{
			m_frameProject.SaveProject(saveAll);
			this.ClearAllChangedNodes(m_networkView.Nodes);
		}

		/// <summary>
		/// Refused whenever LabelEdit is on. Otherwise the clipboard must hold DTMImportExportData
		/// whose device type fits below the selected DTM, or at the top level when the root or
		/// environment node is selected.
		/// </summary>
		public virtual bool ValidateClipboardDataForPaste()
		{
			bool success = false;
			if (m_networkView.LabelEdit == false)
			{
				IDataObject dataObject = Clipboard.GetDataObject();
				if (dataObject != null)
				{
					bool isFormatSupported = dataObject.GetDataPresent (typeof(DTMImportExportData));
					if (isFormatSupported == true)
					{
						DTMImportExportData data = (DTMImportExportData) dataObject.GetData(typeof(DTMImportExportData));

						if (data != null)
						{
							DTMDeviceTypeInfo typeInfo = data.DTMDeviceTypeInfo;
							string dtmId = null;
							NetworkViewTreeNode networkNode = m_networkView.SelectedNode as NetworkViewTreeNode;
							if (networkNode != null)
								dtmId = networkNode.DtmId;

							success = this.m_frameProject.Topology.ValidateFitDTM (typeInfo, dtmId);
						}
					}
				}
			}
			return success;
		}

		/// <summary>
		/// Any DTM node can be copied.
		/// </summary>
		public virtual bool ValidateNetworkNodeForCopy()
		{
			bool success = false;
			NetworkViewTreeNode networkNode = m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
			{
				success = true;
			}
			return success;
		}

		/// <summary>
		/// Only DTM nodes without child nodes can be cut.
		/// </summary>
		public virtual bool ValidateNetworkNodeForCut()
		{
			bool success = false;
			NetworkViewTreeNode networkNode = m_networkView.SelectedNode as NetworkViewTreeNode;
			if (networkNode != null)
			{
				int count = this.m_networkView.SelectedNode.Nodes.Count;
				if (count == 0)
					success = true;
			}
			return success;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Read by UpdateTreeNodeSettings on each left click.
		/// </summary>
		public bool AllowLeftClickEdit
		{
			get { return m_allowLeftClickEdit; }
			set { m_allowLeftClickEdit = value; }
		}

		public bool UseDeviceIcons
		{
			get { return m_useDeviceIcons; }
			set { m_useDeviceIcons = value; }
		}
		#endregion

		#region Utility Methods
		/// <summary>
		/// Loads the message text from resources by its ID and shows it the way DisplayRawMessage
		/// does.
		/// </summary>
		public static DTMDialog.ResultMessageEnum DisplayMessage(
			IEnvironmentGui envGui,
			DTMDialog.MessageButtonsEnum buttons, 
			DTMDialog.MessageTypeEnum icon, 
			string strId
			)
		{
			string message = LoadString(strId);

			return DisplayRawMessage(envGui, buttons, icon, message);
		}

		/// <summary>
		/// The title is a resource string chosen by message type, or the enum name for any other
		/// type. The second button is made the default.
		/// </summary>
		public static DTMDialog.ResultMessageEnum DisplayRawMessage(
			IEnvironmentGui envGui, 
			DTMDialog.MessageButtonsEnum buttons, 
			DTMDialog.MessageTypeEnum icon, 
			string message)
		{
			string title;
			switch (icon)
			{
				case DTMDialog.MessageTypeEnum.Warning:
					title = LoadString("NetworkViewControl_ExclamationIcon");
					break;

				case DTMDialog.MessageTypeEnum.Question:
					title = LoadString("NetworkViewControl_QuestionIcon");
					break;

				case DTMDialog.MessageTypeEnum.Information:
					title = LoadString("NetworkViewControl_InformationIcon");
					break;

				case DTMDialog.MessageTypeEnum.Error:
					title = LoadString("NetworkViewControl_ErrorIcon");
					break;
				
				default:
					title = icon.ToString();
					break;
			}
			return envGui.ShowDialog(
					string.Empty, 
					message, 
					title, 
					buttons, 
					icon, 
					DTMDialog.DefaultMessageButtonsEnum.Second,
					null, 
					null);
		}

		public static string LoadString(string resId)
		{
			return UtilityManager.LoadString(resId);
		}
		#endregion
		#endregion
		#region Nested type: NetworkViewSortOrder

		/// <summary>
		/// Compares ListViewItems by the text of one subitem column, ignoring case; descending
		/// order swaps the arguments. Both items must be ListViewItems that have that column.
		/// </summary>
		public class NetworkViewSortOrder: IComparer
		{
			public NetworkViewSortOrder(int column, bool sortAscending)
			{
				m_sortAscending = sortAscending;
				m_column = column;
			}

			int IComparer.Compare(object x, object y)
			{
				int retVal;
				ListViewItem firstItem = (ListViewItem)x;
				ListViewItem secondItem = (ListViewItem)y;

				string firstText = firstItem.SubItems[m_column].Text;
				string secondText = secondItem.SubItems[m_column].Text;

				// Sort reverse if enabled
				if (m_sortAscending)
				{
					retVal = string.Compare(firstText, secondText, true);
				}
				else
				{
					retVal = string.Compare(secondText, firstText, true);
				}

				return retVal;
			}

			#region Fields
			private bool m_sortAscending;
			private int m_column;
			#endregion
		}
		#endregion
		#region Nested type: NetworkViewTreeNode

		/// <summary>
		/// Tree node tying a label to a DTM list item and its topology node. ParameterChanged
		/// records whether the label carries the changed marker.
		/// </summary>
		protected class NetworkViewTreeNode: TreeNode
		{
			public NetworkViewTreeNode(IDTMListItem dtmItem, ITopologyNode topologyNode)
			{
				m_dtmItem			= dtmItem;
				m_topologyNode		= topologyNode;
				m_parameterChanged	= false;
			}

			/// <summary>
			/// The copy shares the DTM item and topology node and takes the text and images, but
			/// not ParameterChanged or the font.
			/// </summary>
			public override object Clone()
			{
				NetworkViewTreeNode newItem = 
					new NetworkViewTreeNode (m_dtmItem, m_topologyNode);
				newItem.Text				= this.Text;
				newItem.ImageIndex			= this.ImageIndex;
				newItem.SelectedImageIndex	= this.SelectedImageIndex;
				return newItem;
			}
			
			public string DtmId
			{
				get {return this.m_dtmItem.DTMID;}
			}

			public IDTMListItem DtmItem
			{
				get {return this.m_dtmItem;}
			}

			/// <summary>
			/// Opens the DTM on every read. Each caller owns the returned proxy and disposes it, as
			/// the using blocks in this control do.
			/// </summary>
			public IDTMProxy DtmProxy
			{
				get
				{
					return this.m_dtmItem.OpenDTM();
				}
			}

			public bool ParameterChanged
			{
				get {return this.m_parameterChanged;}
				set {this.m_parameterChanged = value;}
			}

			/// <summary>
			/// Null when the parent is the root or environment node; this is the value passed to
			/// the topology for top-level DTMs.
			/// </summary>
			public string ParentNodeId
			{
				get 
				{
					string retVal = null;
					TreeNode parent = this.Parent;
					NetworkViewTreeNode parentObj = parent as NetworkViewTreeNode;
					if (parentObj != null)
						retVal = parentObj.DtmId;
					return retVal;
				}
			}

			public ITopologyNode TopologyNode
			{
				get {return m_topologyNode;}
			}

			#region Fields
			/// <summary>
			/// Passed to GetDataPresent as the data format for dragged tree nodes.
			/// </summary>
			public static System.Type Typeof = typeof (NetworkViewTreeNode);

			private bool m_parameterChanged;
			private IDTMListItem m_dtmItem;
			private ITopologyNode m_topologyNode;
			#endregion
		}
		#endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkViewControl));
			this.m_networkView = new System.Windows.Forms.TreeView();
			this.m_rootNodeContextMenu = new System.Windows.Forms.ContextMenu();
			this.rootMenuAddDtm = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.rootMenuProperties = new System.Windows.Forms.MenuItem();
			this.m_networkViewImages = new System.Windows.Forms.ImageList(this.components);
			this.m_dtmNodeContextMenu = new System.Windows.Forms.ContextMenu();
			this.m_nodeMenuAddDtm = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuRemoveDtm = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuEditTag = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuOnline = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuOffline = new System.Windows.Forms.MenuItem();
			this.m_parSeparator = new System.Windows.Forms.MenuItem();
			this.m_nodemenuItem_Upload = new System.Windows.Forms.MenuItem();
			this.m_nodemenuItem_Download = new System.Windows.Forms.MenuItem();
			this.m_nodemenuItem_UpDownCancel = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuChannelsSeparator = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuChannels = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuDocuSeparator = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuDocumentation = new System.Windows.Forms.MenuItem();
			this.menuitem5 = new System.Windows.Forms.MenuItem();
			this.m_nodeMenuProperties = new System.Windows.Forms.MenuItem();
			this.m_environmentNodeContextMenu = new System.Windows.Forms.ContextMenu();
			this.envMenuAddDtm = new System.Windows.Forms.MenuItem();
			this.m_eventLog = new System.Diagnostics.EventLog();
			this.m_lableEditTimer = new System.Windows.Forms.Timer(this.components);
			this.m_labelEditCompleteTimer = new System.Windows.Forms.Timer(this.components);
			this.m_reducedNodeMenu = new System.Windows.Forms.ContextMenu();
			this.m_reducedMenuProperties = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).BeginInit();
			this.SuspendLayout();
			// 
			// m_networkView
			// 
			this.m_networkView.AccessibleDescription = null;
			this.m_networkView.AccessibleName = null;
			this.m_networkView.AllowDrop = true;
			resources.ApplyResources(this.m_networkView, "m_networkView");
			this.m_networkView.BackgroundImage = null;
			this.m_networkView.ContextMenu = this.m_rootNodeContextMenu;
			this.m_networkView.Cursor = System.Windows.Forms.Cursors.Default;
			this.m_networkView.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_networkView.HideSelection = false;
			this.m_networkView.ImageList = this.m_networkViewImages;
			this.m_networkView.ItemHeight = 16;
			this.m_networkView.Name = "m_networkView";
			this.m_networkView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																					   ((System.Windows.Forms.TreeNode)(resources.GetObject("m_networkView.Nodes")))});
			this.m_networkView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.networkView_AfterLabelEdit);
			this.m_networkView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.networkView_BeforeExpand);
			this.m_networkView.DoubleClick += new System.EventHandler(this.networkView_DoubleClick);
			this.m_networkView.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.networkView_BeforeCollapse);
			this.m_networkView.DragDrop += new System.Windows.Forms.DragEventHandler(this.networkView_DragDrop);
			this.m_networkView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.networkView_AfterSelect);
			this.m_networkView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.networkView_MouseDown);
			this.m_networkView.DragEnter += new System.Windows.Forms.DragEventHandler(this.networkView_DragEnter);
			this.m_networkView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.m_networkView_BeforeLabelEdit);
			this.m_networkView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.networkView_KeyDown);
			this.m_networkView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.networkView_ItemDrag);
			this.m_networkView.DragOver += new System.Windows.Forms.DragEventHandler(this.networkView_DragOver);
			// 
			// m_rootNodeContextMenu
			// 
			this.m_rootNodeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.rootMenuAddDtm,
																								   this.menuItem2,
																								   this.rootMenuProperties});
			resources.ApplyResources(this.m_rootNodeContextMenu, "m_rootNodeContextMenu");
			// 
			// rootMenuAddDtm
			// 
			resources.ApplyResources(this.rootMenuAddDtm, "rootMenuAddDtm");
			this.rootMenuAddDtm.Index = 0;
			this.rootMenuAddDtm.Click += new System.EventHandler(this.rootMenuAddDtm_Click);
			// 
			// menuItem2
			// 
			resources.ApplyResources(this.menuItem2, "menuItem2");
			this.menuItem2.Index = 1;
			// 
			// rootMenuProperties
			// 
			resources.ApplyResources(this.rootMenuProperties, "rootMenuProperties");
			this.rootMenuProperties.Index = 2;
			this.rootMenuProperties.Click += new System.EventHandler(this.rootMenuProperties_Click);
			// 
			// m_networkViewImages
			// 
			this.m_networkViewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_networkViewImages.ImageStream")));
			this.m_networkViewImages.TransparentColor = System.Drawing.Color.Transparent;
			this.m_networkViewImages.Images.SetKeyName(0, "");
			this.m_networkViewImages.Images.SetKeyName(1, "");
			this.m_networkViewImages.Images.SetKeyName(2, "");
			this.m_networkViewImages.Images.SetKeyName(3, "");
			this.m_networkViewImages.Images.SetKeyName(4, "");
			this.m_networkViewImages.Images.SetKeyName(5, "");
			// 
			// m_dtmNodeContextMenu
			// 
			this.m_dtmNodeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.m_nodeMenuAddDtm,
																								  this.m_nodeMenuRemoveDtm,
																								  this.menuItem1,
																								  this.m_nodeMenuEditTag,
																								  this.menuItem15,
																								  this.m_nodeMenuOnline,
																								  this.m_nodeMenuOffline,
																								  this.m_parSeparator,
																								  this.m_nodemenuItem_Upload,
																								  this.m_nodemenuItem_Download,
																								  this.m_nodemenuItem_UpDownCancel,
																								  this.m_nodeMenuChannelsSeparator,
																								  this.m_nodeMenuChannels,
																								  this.m_nodeMenuDocuSeparator,
																								  this.m_nodeMenuDocumentation,
																								  this.menuitem5,
																								  this.m_nodeMenuProperties});
			resources.ApplyResources(this.m_dtmNodeContextMenu, "m_dtmNodeContextMenu");
			// 
			// m_nodeMenuAddDtm
			// 
			resources.ApplyResources(this.m_nodeMenuAddDtm, "m_nodeMenuAddDtm");
			this.m_nodeMenuAddDtm.Index = 0;
			this.m_nodeMenuAddDtm.Click += new System.EventHandler(this.nodeMenuAddDtm_Click);
			// 
			// m_nodeMenuRemoveDtm
			// 
			resources.ApplyResources(this.m_nodeMenuRemoveDtm, "m_nodeMenuRemoveDtm");
			this.m_nodeMenuRemoveDtm.Index = 1;
			this.m_nodeMenuRemoveDtm.Click += new System.EventHandler(this.nodeMenuRemoveDtm_Click);
			// 
			// menuItem1
			// 
			resources.ApplyResources(this.menuItem1, "menuItem1");
			this.menuItem1.Index = 2;
			// 
			// m_nodeMenuEditTag
			// 
			resources.ApplyResources(this.m_nodeMenuEditTag, "m_nodeMenuEditTag");
			this.m_nodeMenuEditTag.Index = 3;
			this.m_nodeMenuEditTag.Click += new System.EventHandler(this.nodeMenuEditTag_Click);
			// 
			// menuItem15
			// 
			resources.ApplyResources(this.menuItem15, "menuItem15");
			this.menuItem15.Index = 4;
			// 
			// m_nodeMenuOnline
			// 
			resources.ApplyResources(this.m_nodeMenuOnline, "m_nodeMenuOnline");
			this.m_nodeMenuOnline.Index = 5;
			this.m_nodeMenuOnline.Click += new System.EventHandler(this.nodeMenuOnline_Click);
			// 
			// m_nodeMenuOffline
			// 
			resources.ApplyResources(this.m_nodeMenuOffline, "m_nodeMenuOffline");
			this.m_nodeMenuOffline.Index = 6;
			this.m_nodeMenuOffline.Click += new System.EventHandler(this.nodeMenuOffline_Click);
			// 
			// m_parSeparator
			// 
			resources.ApplyResources(this.m_parSeparator, "m_parSeparator");
			this.m_parSeparator.Index = 7;
			// 
			// m_nodemenuItem_Upload
			// 
			resources.ApplyResources(this.m_nodemenuItem_Upload, "m_nodemenuItem_Upload");
			this.m_nodemenuItem_Upload.Index = 8;
			this.m_nodemenuItem_Upload.Click += new System.EventHandler(this.m_nodemenuItem_Upload_Click);
			// 
			// m_nodemenuItem_Download
			// 
			resources.ApplyResources(this.m_nodemenuItem_Download, "m_nodemenuItem_Download");
			this.m_nodemenuItem_Download.Index = 9;
			this.m_nodemenuItem_Download.Click += new System.EventHandler(this.m_nodemenuItem_Download_Click);
			// 
			// m_nodemenuItem_UpDownCancel
			// 
			resources.ApplyResources(this.m_nodemenuItem_UpDownCancel, "m_nodemenuItem_UpDownCancel");
			this.m_nodemenuItem_UpDownCancel.Index = 10;
			this.m_nodemenuItem_UpDownCancel.Click += new System.EventHandler(this.m_nodemenuItem_UpDownloadCancel_Click);
			// 
			// m_nodeMenuChannelsSeparator
			// 
			resources.ApplyResources(this.m_nodeMenuChannelsSeparator, "m_nodeMenuChannelsSeparator");
			this.m_nodeMenuChannelsSeparator.Index = 11;
			// 
			// m_nodeMenuChannels
			// 
			resources.ApplyResources(this.m_nodeMenuChannels, "m_nodeMenuChannels");
			this.m_nodeMenuChannels.Index = 12;
			this.m_nodeMenuChannels.Click += new System.EventHandler(this.dtmNodeMenuChannels_Click);
			// 
			// m_nodeMenuDocuSeparator
			// 
			resources.ApplyResources(this.m_nodeMenuDocuSeparator, "m_nodeMenuDocuSeparator");
			this.m_nodeMenuDocuSeparator.Index = 13;
			// 
			// m_nodeMenuDocumentation
			// 
			resources.ApplyResources(this.m_nodeMenuDocumentation, "m_nodeMenuDocumentation");
			this.m_nodeMenuDocumentation.Index = 14;
			// 
			// menuitem5
			// 
			resources.ApplyResources(this.menuitem5, "menuitem5");
			this.menuitem5.Index = 15;
			// 
			// m_nodeMenuProperties
			// 
			resources.ApplyResources(this.m_nodeMenuProperties, "m_nodeMenuProperties");
			this.m_nodeMenuProperties.Index = 16;
			this.m_nodeMenuProperties.Click += new System.EventHandler(this.m_nodeMenuProperties_Click);
			// 
			// m_environmentNodeContextMenu
			// 
			this.m_environmentNodeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																										  this.envMenuAddDtm});
			resources.ApplyResources(this.m_environmentNodeContextMenu, "m_environmentNodeContextMenu");
			// 
			// envMenuAddDtm
			// 
			resources.ApplyResources(this.envMenuAddDtm, "envMenuAddDtm");
			this.envMenuAddDtm.Index = 0;
			this.envMenuAddDtm.Click += new System.EventHandler(this.envMenuAddDtm_Click);
			// 
			// m_eventLog
			// 
			this.m_eventLog.Log = "Application";
			this.m_eventLog.Source = "NetworkViewControl";
			this.m_eventLog.SynchronizingObject = this;
			// 
			// m_lableEditTimer
			// 
			this.m_lableEditTimer.Interval = 1;
			this.m_lableEditTimer.Tick += new System.EventHandler(this.m_lableEditTimer_Tick);
			// 
			// m_labelEditCompleteTimer
			// 
			this.m_labelEditCompleteTimer.Interval = 1;
			this.m_labelEditCompleteTimer.Tick += new System.EventHandler(this.labelEditCompleteTimer_Tick);
			// 
			// m_reducedNodeMenu
			// 
			this.m_reducedNodeMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.m_reducedMenuProperties});
			resources.ApplyResources(this.m_reducedNodeMenu, "m_reducedNodeMenu");
			// 
			// m_reducedMenuProperties
			// 
			resources.ApplyResources(this.m_reducedMenuProperties, "m_reducedMenuProperties");
			this.m_reducedMenuProperties.Index = 0;
			this.m_reducedMenuProperties.Click += new System.EventHandler(this.m_reducedMenuProperties_Click);
			// 
			// NetworkViewControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.m_networkView);
			this.Font = null;
			this.Name = "NetworkViewControl";
			this.Load += new System.EventHandler(this.NetworkViewControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).EndInit();
			this.ResumeLayout(false);

		}
        #endregion

        /// <summary>
        /// Disposing components also disposes the image list and the two timers created with it.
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
    }
}
