/*
 * Drives the project view's network tree through an FdtHost fixture, built either as an empty
 * project or as a three-level one, and checks the tree labels and the project's DTM list and
 * topology afterwards. Each dialog that an action raises is answered by a ModalAnswer set up in
 * the using block before that action. Its Count and SeenText are checked to see whether the dialog
 * appeared and what it listed. Menu items are clicked by their text, while drops and label edits
 * are raised directly. Nodes are looked up by the leading part of their label.
 */
using System.Windows.Forms;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;
using Xunit;

namespace OEMFDTContainer.Tests
{
    /// <summary>
    /// The project view with its network tree: opening, adding, removing, moving,
    /// copying and TAG editing, as the example joins ProjectViewDialog and the runtime.
    /// </summary>
    [Collection("Fdt")]
    public class ProjectViewTests
    {
        [Fact]
        public void OpenProjectShowsTheDtmsUnderTheirChannels()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                // The environment comes first under the root and the DTMs follow it. Each label
                // reads channel, type and TAG, so the gateway G1 sits on Channel 2 of master card
                // M1 and transmitter PT1 sits on Slot 1 of the gateway.
                TreeNode root = host.Tree.Nodes[0];
                Assert.Equal("Environment", root.Nodes[0].Text);
                TreeNode master = root.Nodes[1];
                Assert.Equal("DP Master Card - M1", master.Text);
                Assert.Equal("[Channel 2] - Remote IO Gateway - G1", master.Nodes[0].Text);
                Assert.Equal("[Slot 1] - Pressure Transmitter - PT1", master.Nodes[0].Nodes[0].Text);
            }
        }

        [Fact]
        public void AddFromTheRootMenuTakesTheTypeFromTheSelectionDialog()
        {
            using (FdtHost host = new FdtHost())
            using (ModalAnswer selection = new ModalAnswer("DTMSelectionDialog", ModalAnswer.Pick("m_dtmListView", "HART Modem", "btnOK")))
            {
                // The empty project's root holds only the environment, so the added modem lands at
                // index 1. Its label carries the tag TAG and the trailing asterisk that marks a
                // changed node.
                FdtHost.Item(host.MenuOf(host.Tree.Nodes[0]), "Add DTM...").PerformClick();
                Assert.Equal(1, selection.Count);
                Assert.Equal("HART Modem - TAG*", host.Tree.Nodes[0].Nodes[1].Text);
            }
        }

        [Fact]
        public void AddFromANodeMenuAsksForTheChannel()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("DTMSelectionDialog", ModalAnswer.Pick("m_dtmListView", "Flow Meter", "btnOK")))
            using (ModalAnswer channel = new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", "Channel 1", "btnOK")))
            {
                FdtHost.Item(host.MenuOf(host.Node("DP Master Card")), "Add DTM...").PerformClick();
                // Under an existing DTM a channel of that parent is needed. The channel dialog
                // must be answered exactly once, and its pick shows up as the [Channel 1] prefix.
                Assert.Equal(1, channel.Count);
                Assert.NotNull(host.Find("[Channel 1] - Flow Meter - TAG"));
            }
        }

        [Fact]
        public void AddFromTheEnvironmentMenuOffersTheTypesOfItsChannels()
        {
            using (FdtHost host = new FdtHost())
            using (ModalAnswer selection = new ModalAnswer("DTMSelectionDialog", ModalAnswer.Pick("m_dtmListView", "Temperature Transmitter", "btnOK")))
            {
                FdtHost.Item(host.MenuOf(host.Node("Environment")), "Add DTM...").PerformClick();
                // The selection dialog lists only types that fit the environment: it offers the
                // pressure transmitter but not the flow meter. The new node's expected label has
                // no channel prefix.
                Assert.Contains("Pressure Transmitter", selection.SeenText);
                Assert.DoesNotContain("Flow Meter", selection.SeenText);
                Assert.NotNull(host.Find("Temperature Transmitter - TAG"));
            }
        }

        [Fact]
        public void DroppingADeviceTypeFromACatalogueAddsItOnTheChosenChannel()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", "Slot 3", "btnOK")))
            {
                // The catalogue entry is dropped on the gateway node, and the channel comes from
                // the prepared answer, Slot 3.
                host.Drop(new DTMDeviceTypeInfo(CatalogEntry(host, "Temperature Transmitter")), host.Node("[Channel 2]"), false);
                Assert.NotNull(host.Find("[Slot 3] - Temperature Transmitter - TAG"));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RemoveAsksAndTakesTheChildrenWithTheNode(bool confirm)
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (ModalAnswer question = new ModalAnswer("MessageBoxForm", ModalAnswer.Result(confirm ? DialogResult.OK : DialogResult.Cancel)))
            {
                // Removing the gateway asks once. With OK, the gateway node goes along with DTM3,
                // the transmitter beneath it. With Cancel, both stay. DTM1, the master card above,
                // stays in either case.
                FdtHost.Item(host.MenuOf(host.Node("[Channel 2]")), "Remove").PerformClick();
                Assert.Equal(1, question.Count);
                Assert.Equal(confirm, host.Find("[Channel 2]") == null);
                Assert.Equal(confirm, host.Project.DTMs["DTM3"] == null);
                Assert.NotNull(host.Project.DTMs["DTM1"]);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DragMovesTheNodeAndCtrlDragCopiesIt(bool control)
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", "Slot 2", "btnOK")))
            {
                // The transmitter is dropped on its own gateway and Slot 2 is picked. A plain drag
                // moves it, so the Slot 1 label goes and no DTM4 exists. With Ctrl the original
                // stays and the copy becomes DTM4.
                host.Drop(host.Node("[Slot 1]"), host.Node("[Channel 2]"), control);
                Assert.NotEqual(Cursors.WaitCursor, host.Dialog.Cursor);
                // Only the start of the label is given, since the tag of the moved or copied node
                // is not checked.
                Assert.NotNull(host.Find("[Slot 2] - Pressure Transmitter - "));
                Assert.Equal(control, host.Find("[Slot 1] - Pressure Transmitter") != null);
                Assert.Equal(control, host.Project.DTMs["DTM4"] != null);
            }
        }

        [Fact]
        public void CutAndPasteMovesTheDtmThroughTheClipboard()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("MessageBoxForm", ModalAnswer.Result(DialogResult.OK)))
            using (new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", "Slot 1", "btnOK")))
            {
                // Cut is validated on the selected node and takes it out of the tree straight
                // away. Paste is then validated and run on the gateway node.
                host.Tree.SelectedNode = host.Node("[Slot 1]");
                Assert.True(host.Network.ValidateNetworkNodeForCut());
                host.Network.CutDeviceToClipboard();
                Assert.Null(host.Find("[Slot 1]"));
                host.Tree.SelectedNode = host.Node("[Channel 2]");
                Assert.True(host.Network.ValidateClipboardDataForPaste());
                host.Network.PasteDeviceFromClipboard();
                // Paste makes a new DTM rather than restoring DTM3: DTM3 stays gone, while DTM4
                // carries the tag PT1 and hangs on Slot 1 of DTM2, the gateway.
                Assert.Null(host.Project.DTMs["DTM3"]);
                Assert.Equal("PT1", host.Project.DTMs["DTM4"].TAG);
                Assert.Equal("Slot 1", ((IDTMTopologyNode)host.Project.Topology.AllNodes["DTM4"]).GetCommChannelID("DTM2"));
            }
        }

        [Fact]
        public void EditingTheLabelSetsTheTag()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                TreeNode node = host.Node("DP Master Card");
                host.Tree.SelectedNode = node;
                // OnAfterLabelEdit is protected on TreeView, so it is invoked by reflection, as if
                // the user had finished editing the label with M2.
                typeof(TreeView).GetMethod("OnAfterLabelEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(host.Tree, new object[] { new NodeLabelEditEventArgs(node, "M2") });
                // Messages are pumped for up to 60 s until the label gains the changed mark. Only
                // then are the DTM tag and the full label checked.
                Assert.True(FdtHost.PumpUntil(delegate { return node.Text.EndsWith("*"); }, 60000), "the node was not marked changed");
                Assert.Equal("M2", host.Project.DTMs["DTM1"].TAG);
                Assert.Equal("DP Master Card - M2*", node.Text);
            }
        }

        /// <summary>
        /// Finds a device type by its exact name in a read-only catalogue and returns the first
        /// hit, disposing the catalogue before returning. The name is pasted into the query text
        /// between quotes. With no match, the [0] index fails.
        /// </summary>
        internal static DeviceTypeInfo CatalogEntry(FdtHost host, string name)
        {
            using (IDTMCatalog catalog = host.Runtime.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
                return catalog.DeviceTypeQuery("Name = '" + name + "'", string.Empty)[0];
        }

        [Fact]
        public void AddByPathOnTheFirstDtmAddsUnderItWhenThereIsNoEnvironmentNode()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels, true, new NoChannelEnvironment()))
            using (new ModalAnswer("DTMSelectionDialog", ModalAnswer.Pick("m_dtmListView", "Flow Meter", "btnOK")))
            using (new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", "Channel 1", "btnOK")))
            {
                INetworkViewControl network = host.Network;
                host.Tree.SelectedNode = host.Node("DP Master Card");
                // AddDTM is called with the selected node's path instead of through the menu. With
                // this environment the master card is expected to be the first DTM, and the flow
                // meter must land under it on Channel 1.
                network.AddDTM(network.SelectedNodePath);
                Assert.NotNull(host.Find("[Channel 1] - Flow Meter - TAG"));
            }
        }

        /// <summary>An environment without communication channels of its own.</summary>
        private sealed class NoChannelEnvironment : OEMFDTContainer.Runtime.Callbacks.IEnvironment
        {
            /// <summary>
            /// All three members return null, so the environment offers no database, GUI or
            /// channels of its own.
            /// </summary>
            public OEMFDTContainer.Runtime.Callbacks.IDBAdapter Database { get { return null; } }
            public OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui EnvironmentGui { get { return null; } }
            public OEMFDTContainer.Runtime.Callbacks.IEnvironmentCommChannels EnvironmentCommChannels { get { return null; } }
        }
    }
}
