/*
 * Covers DTM windows, the DTM catalogue form and its controls, and the rules that decide where a
 * catalogue device type may go. The DTM tests build an FdtHost project, open a DTM's GUI through
 * its proxy and then inspect the newest open form. The catalogue tests create a RuntimeFrame
 * directly, show the form or control, and pump messages so that it can fill itself. Reflection
 * reaches protected handlers and private fields wherever a test must raise an event or check a
 * reference the form keeps.
 */
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using Xunit;

namespace OEMFDTContainer.Tests
{
    /// <summary>
    /// DTM windows, the catalogues and the rules the adds rest on.
    /// </summary>
    [Collection("Fdt")]
    public class WindowAndCatalogueTests
    {
        [Fact]
        public void ADtmWindowHostsTheDtmControlUntilItIsClosed()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                IDTMListItem item = host.Project.DTMs["DTM3"];
                // The proxy is disposed right after OpenGUI. The window and the DialogOpen state
                // must still remain until the window is closed.
                using (IDTMProxy proxy = item.OpenDTM())
                    proxy.OpenGUI();
                // The window just opened is taken as the last entry of Application.OpenForms.
                UserControlHostWindow window = (UserControlHostWindow)Application.OpenForms[Application.OpenForms.Count - 1];
                Assert.True(window.Visible);
                // The DTM's whole control shows in its window.
                Control panel = window.Controls[0];
                // The DTM's control is the last child of the window's first control. Each of its
                // children must lie within its client area.
                Control dtmControl = panel.Controls[panel.Controls.Count - 1];
                foreach (Control child in dtmControl.Controls)
                    Assert.True(dtmControl.ClientRectangle.Contains(child.Bounds), child.Text + " " + child.Bounds + " outside " + dtmControl.ClientRectangle);
                Assert.Equal(DTMStateEnum.DialogOpen, item.DTMState);
                window.Close();
                // Pumping lets the close complete. A newly opened proxy must then report the GUI
                // closed, and the DTM must be back Offline.
                FdtHost.Pump();
                Assert.False(((IDTMProxyBase)item.OpenDTM()).IsGUIOpened);
                Assert.Equal(DTMStateEnum.Offline, item.DTMState);
            }
        }

        [Fact]
        public void AnActiveXWindowFailsThroughTheDtmErrorReport()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels, false))
            using (ModalAnswer error = new ModalAnswer("MessageBoxForm", ModalAnswer.Result(DialogResult.OK)))
            {
                // Opening the GUI is expected to fail with this host setup. Exactly one message
                // box must say the window could not be opened, the DTM must stay Offline, and no
                // ActiveXHostWindow may be left among the open forms.
                IDTMListItem item = host.Project.DTMs["DTM3"];
                using (IDTMProxy proxy = item.OpenDTM())
                    proxy.OpenGUI();
                Assert.Equal(1, error.Count);
                Assert.Contains("could not be opened", error.SeenText);
                Assert.Equal(DTMStateEnum.Offline, item.DTMState);
                foreach (Form form in Application.OpenForms)
                    Assert.False(form is ActiveXHostWindow);
            }
        }

        /// <summary>
        /// Each row gives a device type, the leading label of the target node and whether the type
        /// fits there. For example, a pressure transmitter fits the gateway but not the master
        /// card. A flow meter fits the master card but neither the root nor a slot, and a master
        /// card fits the root but not another master card.
        /// </summary>
        [Theory]
        [InlineData("Pressure Transmitter", "[Channel 2]", true)]
        [InlineData("Pressure Transmitter", "DP Master Card", false)]
        [InlineData("Flow Meter", "DP Master Card", true)]
        [InlineData("DP Master Card", "DP Master Card", false)]
        [InlineData("DP Master Card", "Project", true)]
        [InlineData("Flow Meter", "Project", false)]
        [InlineData("Temperature Transmitter", "Project", true)]
        [InlineData("Flow Meter", "[Slot 1]", false)]
        public void ACatalogueDeviceFitsWhereItsRequiredProtocolIsSupported(string deviceType, string target, bool fits)
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                TreeNode node = host.Node(target);
                // The point lies 2 pixels inside the node's bounds and is converted to screen
                // coordinates, because DragEventArgs positions are given on the screen.
                System.Drawing.Point point = host.Tree.PointToScreen(new System.Drawing.Point(node.Bounds.X + 2, node.Bounds.Y + 2));
                // No keys are held, every effect is allowed and the effect starts as None, so
                // whatever remains afterwards was set by the tree.
                DragEventArgs args = new DragEventArgs(new DataObject(new DTMDeviceTypeInfo(ProjectViewTests.CatalogEntry(host, deviceType))),
                    0, point.X, point.Y, DragDropEffects.All, DragDropEffects.None);
                // OnDragOver is protected, so it is invoked by reflection. A fitting target must
                // leave Copy and any other target None.
                typeof(Control).GetMethod("OnDragOver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(host.Tree, new object[] { args });
                Assert.Equal(fits ? DragDropEffects.Copy : DragDropEffects.None, args.Effect);
            }
        }

        /// <summary>
        /// Each row gives a parent type and the expected result of placing a temperature
        /// transmitter under it. A pressure transmitter gives None, no channel and no dialog. The
        /// modem gives OK and COM1 without showing the dialog. The gateway shows the dialog once
        /// and returns the answered Slot 3.
        /// </summary>
        [Theory]
        [InlineData("Pressure Transmitter", DialogResult.None, "", 0)]
        [InlineData("HART Modem", DialogResult.OK, "COM1", 0)]
        [InlineData("Remote IO Gateway", DialogResult.OK, "Slot 3", 1)]
        public void TheChannelIsAskedOnlyWhenThereIsAChoice(string parentType, DialogResult result, string channel, int dialogs)
        {
            using (FdtHost host = new FdtHost())
            using (ModalAnswer dialog = new ModalAnswer("DTMChannelSelectionDialog", ModalAnswer.Pick("m_channelList", channel, "btnOK")))
            using (IDTMCatalog catalog = host.Runtime.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
            using (IDTMProxy proxy = host.Project.DTMs.AddDTM(new DTMDeviceTypeInfo(ProjectViewTests.CatalogEntry(host, parentType))).OpenDTM())
            {
                BusProtocolInfo[] required = new DTMDeviceTypeInfo(ProjectViewTests.CatalogEntry(host, "Temperature Transmitter")).RequiredProtocols;
                DTMChannelSelectionDialog selection = new DTMChannelSelectionDialog();
                Assert.Equal(result, selection.ShowDialog(host.Dialog, catalog, proxy, required));
                // A null channel counts as the empty string expected in the first row.
                Assert.Equal(channel, selection.SelectedChannelId ?? string.Empty);
                Assert.Equal(dialogs, dialog.Count);
            }
        }

        [Fact]
        public void TheCatalogueFormFillsItsFiveQueriesAndUpdates()
        {
            RuntimeFrame runtime = new RuntimeFrame();
            using (DTMCatalogForm form = new DTMCatalogForm(runtime, DataAccessModeEnum.ReadWrite, CultureInfo.InvariantCulture, null))
            {
                // Another size than the designer's, as the example gives it.
                form.Size = new System.Drawing.Size(620, 420);
                form.Show();
                FdtHost.Pump();
                // The catalogue control is the form's last child. After showing, it must hold five
                // queries, Communication as the first group and the master card as the first
                // device type.
                DTMCatalogCtrl control = (DTMCatalogCtrl)form.Controls[form.Controls.Count - 1];
                Assert.Equal(5, control.m_comboBoxQuery.Items.Count);
                Assert.Equal("Communication", control.m_treeSelection.Nodes[0].Text);
                Assert.Equal("DP Master Card", control.m_listViewDeviceType.Items[0].Text);

                // The stand-in's update ends by itself after about 1.5 s: it is held at its first
                // step with progress until the test has seen that step in the bar.
                ManualResetEvent hold = new ManualResetEvent(false);
                // The form's private catalogue is read by reflection so that a Progress handler
                // can be added. The handler blocks on the first step with progress above zero
                // until hold is set.
                IDTMCatalog catalog = (IDTMCatalog)typeof(DTMCatalogForm).GetField("m_dtmCatalog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                catalog.Events.Progress += delegate(object sender, ProgressEventArgs args) { if (args.Progress > 0) hold.WaitOne(); };
                Button update = FindButton(form, "Update");
                update.PerformClick();
                ProgressBar progress = null;
                // The progress bar is searched among the form's direct children; if there are
                // several, the last one wins.
                foreach (Control child in form.Controls)
                    progress = child as ProgressBar ?? progress;
                try
                {
                    // While the update is held, the bar must show a value above zero, be visible
                    // and lie within the client area.
                    Assert.True(FdtHost.PumpUntil(delegate { return progress.Value > 0; }, 60000), "no progress shown");
                    Assert.True(progress.Visible);
                    Assert.True(form.ClientRectangle.Contains(progress.Bounds), progress.Bounds + " outside " + form.ClientRectangle);
                }
                finally
                {
                    // Releasing in finally keeps a failed assert from leaving the update blocked.
                    hold.Set();
                }
                // After Stop the bar is hidden, Update is enabled again and the selection tree
                // shows five groups.
                FindButton(form, "Stop").PerformClick();
                Assert.False(progress.Visible);
                Assert.True(update.Enabled);
                Assert.Equal(5, control.m_treeSelection.Nodes.Count);
                form.Close();
            }
        }

        [Fact]
        public void TheQueryTreeListsTheDeviceTypesOfTheSelectedGroup()
        {
            RuntimeFrame runtime = new RuntimeFrame();
            using (Form form = new Form())
            using (IDTMCatalog catalog = runtime.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
            {
                QueryTreeCatalogueCtrl queryTree = new QueryTreeCatalogueCtrl();
                queryTree.Dock = DockStyle.Fill;
                form.Controls.Add(queryTree);
                // Through IDTMCatalogueControl the catalogue is handed over first, and Initialise
                // is called after it, before the form is shown.
                IDTMCatalogueControl catalogue = queryTree;
                catalogue.SetDtmCatalogue(catalog);
                catalogue.Initialise();
                form.Show();
                FdtHost.Pump();
                TreeView tree = null;
                ListView list = null;
                foreach (Control child in queryTree.Controls)
                {
                    tree = child as TreeView ?? tree;
                    list = child as ListView ?? list;
                }
                TreeNode vendor = null;
                // The vendor is looked for among the children of the second top node. If no child
                // has that text, vendor stays null and nothing is selected.
                foreach (TreeNode node in tree.Nodes[1].Nodes)
                    if (node.Text == "Demo Instruments")
                        vendor = node;
                tree.SelectedNode = vendor;
                FdtHost.Pump();
                // The vendor lists four types, flow meter first. The first child of the first
                // group lists the master card and then the modem.
                Assert.Equal(4, list.Items.Count);
                Assert.Equal("Flow Meter", list.Items[0].Text);
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                FdtHost.Pump();
                Assert.Equal(new[] { "DP Master Card", "HART Modem" }, new[] { list.Items[0].Text, list.Items[1].Text });
                form.Close();
            }
        }

        /// <summary>
        /// Looks only at direct children and returns the first Button whose text matches exactly,
        /// or null; a later PerformClick on null then throws.
        /// </summary>
        private static Button FindButton(Control parent, string text)
        {
            foreach (Control child in parent.Controls)
                if (child is Button && child.Text == text)
                    return (Button)child;
            return null;
        }

        [Fact]
        public void AChangedCatalogueIsLoadedAgainAndTheOldOneLetGo()
        {
            RuntimeFrame runtime = new RuntimeFrame();
            using (DTMCatalogForm form = new DTMCatalogForm(runtime, DataAccessModeEnum.ReadWrite, CultureInfo.InvariantCulture, null))
            {
                form.Show();
                FdtHost.Pump();
                FieldInfo catalogField = typeof(DTMCatalogForm).GetField("m_dtmCatalog", BindingFlags.NonPublic | BindingFlags.Instance);
                // Changed is read as the private delegate behind the event. The test can then
                // invoke it directly and afterwards see whether any handler is still attached.
                FieldInfo changedField = typeof(DTMCatalogEvents).GetField("Changed", BindingFlags.NonPublic | BindingFlags.Instance);
                IDTMCatalog old = (IDTMCatalog)catalogField.GetValue(form);
                // As the runtime raises it when the installed DTMs have changed.
                ((DTMCatalogChangedEventHandler)changedField.GetValue(old.Events))(old);
                // The form must have loaded a new catalogue and detached from the old one, leaving
                // the old Changed delegate null. The reloaded list still starts with the master
                // card.
                Assert.NotSame(old, catalogField.GetValue(form));
                Assert.Null(changedField.GetValue(old.Events));
                DTMCatalogCtrl control = (DTMCatalogCtrl)form.Controls[form.Controls.Count - 1];
                Assert.Equal("DP Master Card", control.m_listViewDeviceType.Items[0].Text);
                form.Close();
            }
        }
    }
}
