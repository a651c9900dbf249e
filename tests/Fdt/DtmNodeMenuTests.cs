/*
 * Drives a project view through its tree-node context menus, dialogs and function menu, and checks
 * the resulting DTM state, node labels, menu item states and stored properties. Each test builds
 * an FdtHost from the three-level project XML, gets a node's menu with MenuOf, and clicks items
 * found by caption with Item. Modal dialogs are answered by a ModalAnswer created before the click
 * that opens them, because its timer acts only while the test is blocked in ShowDialog. Long
 * operations are awaited with PumpUntil, which keeps processing window messages.
 */
using System.IO;
using System.Windows.Forms;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using Xunit;

namespace OEMFDTContainer.Tests
{
    /// <summary>
    /// What the node menus do with a DTM: online and offline, upload and download with
    /// progress, functions, documentation, properties, save and close.
    /// </summary>
    [Collection("Fdt")]
    public class DtmNodeMenuTests
    {
        [Fact]
        public void OnlineAndOfflineChangeTheStateAndTheFont()
        {
            // Disposing the host asks the project to dispose, closes every open form and deletes
            // the temporary project file, so nothing carries over to the next test.
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                // Node searches depth-first for the first label that starts with the text and
                // fails the test if no node matches.
                TreeNode node = host.Node("DP Master Card");
                // Item ignores '&' accelerator marks when comparing captions and throws
                // KeyNotFoundException for a caption that is not there.
                FdtHost.Item(host.MenuOf(node), "Go online").PerformClick();
                Assert.Equal(DTMStateEnum.Online, host.Project.DTMs["DTM1"].DTMState);
                Assert.True(node.NodeFont.Bold);
                // The menu is fetched again after the click so the Enabled check sees the menu
                // given to the node in its new online state, not the menu that was clicked.
                ContextMenu menu = host.MenuOf(node);
                Assert.False(FdtHost.Item(menu, "Go online").Enabled);
                FdtHost.Item(menu, "Go offline").PerformClick();
                Assert.Equal(DTMStateEnum.Offline, host.Project.DTMs["DTM1"].DTMState);
                Assert.False(node.NodeFont.Bold);
            }
        }

        [Fact]
        public void UploadShowsProgressInTheTreeAndCancelStopsIt()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                TreeNode node = host.Node("DP Master Card");
                FdtHost.Item(host.MenuOf(node), "Upload parameters").PerformClick();
                // PumpUntil calls DoEvents and sleeps 10 ms per round for up to 60 s, then returns
                // the condition's final value, so false means it timed out.
                Assert.True(FdtHost.PumpUntil(delegate { return node.Text.Contains("%)"); }, 60000), "no progress shown");
                // Progress is a suffix on the label; for example "DP Master Card - M1 (37%)"
                // matches this pattern.
                Assert.Matches(@"^DP Master Card - M1 \(\d+%\)$", node.Text);
                ContextMenu busyMenu = host.MenuOf(node);
                Assert.False(FdtHost.Item(busyMenu, "Remove").Enabled);
                // No pumping happens between the cancel and the checks, so the label, the state
                // and the Remove item must already be restored when PerformClick returns.
                FdtHost.Item(busyMenu, "Cancel upload/download").PerformClick();
                Assert.Equal("DP Master Card - M1", node.Text);
                Assert.Equal(DTMStateEnum.Offline, host.Project.DTMs["DTM1"].DTMState);
                Assert.True(FdtHost.Item(host.MenuOf(node), "Remove").Enabled);
            }
        }

        [Fact]
        public void DownloadRunsToTheEnd()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                TreeNode node = host.Node("DP Master Card");
                FdtHost.Item(host.MenuOf(node), "Download parameters").PerformClick();
                // The download is awaited by polling until the state leaves Busy, for up to 120 s.
                Assert.True(FdtHost.PumpUntil(delegate { return host.Project.DTMs["DTM1"].DTMState != DTMStateEnum.Busy; }, 120000), "the download did not end");
                Assert.Equal("DP Master Card - M1", node.Text);
                Assert.Equal(DTMStateEnum.Offline, host.Project.DTMs["DTM1"].DTMState);
            }
        }

        [Fact]
        public void TheNodeMenuHoldsTheFunctionsAfterTheTemplateAndTheDocumentation()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                // With FdtHost.MenuTemplate, the menu has the standard offline-parameter item, a
                // separator, and a "Device functions" submenu where the DTM's functions are
                // placed.
                ContextMenu menu = host.MenuOf(host.Node("[Channel 2]"));
                Assert.True(FdtHost.Item(menu, "Parameter (offline)...").Enabled);
                MenuItem additional = FdtHost.Item(FdtHost.Item(menu, "Device functions"), "Additional functions");
                Assert.Equal("Identification", additional.MenuItems[0].Text);
                Assert.True(FdtHost.Item(menu, "Channels...").Visible);
                MenuItem documentation = FdtHost.Item(menu, "Documentation");
                Assert.True(documentation.Visible);
                Assert.Equal(new[] { "Installation guide", "Wiring diagram" }, new[] { documentation.MenuItems[0].Text, documentation.MenuItems[1].Text });
            }
        }

        [Fact]
        public void AChannelFunctionRunsThroughTheFunctionMenu()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (IDTMProxy proxy = host.Project.DTMs["DTM2"].OpenDTM())
            {
                // This menu control is built outside the tree with the same template, so the test
                // owns the menu and disposes it at the end.
                DTMFunctionMenuCtrl menuControl = new DTMFunctionMenuCtrl();
                menuControl.LoadMenuTemplate(FdtHost.MenuTemplate);
                ContextMenu menu = menuControl.BuildMenu(proxy.CommChannels[0].FDTXmlFunctions, new FDTValidator());
                string functionId = null;
                // The handler is attached before the click so the function id carried by the menu
                // item is recorded.
                menuControl.DTMContextFunctionMenuClicked += delegate(object sender, DTMFunctionMenuClickedEventArgs e) { functionId = e.FunctionId; };
                FdtHost.Item(FdtHost.Item(menu, "Device functions"), "Connected devices").PerformClick();
                Assert.Equal("ConnectedDevices", functionId);
                // The function shows a modal message box, so the answer is set up before
                // ExecuteFunction. SeenText also gathers private string fields and child control
                // texts, which is how the message text is found.
                using (ModalAnswer box = new ModalAnswer("MessageBoxForm", ModalAnswer.Result(DialogResult.OK)))
                {
                    proxy.CommChannels[0].ExecuteFunction(functionId);
                    Assert.Contains("Pressure Transmitter - PT1", box.SeenText);
                }
                menu.Dispose();
            }
        }

        [Fact]
        public void DtmPropertiesShowTheDtmInformationAndKeepTheNotes()
        {
            // This answer runs when the properties dialog opens from the menu click below; it
            // enters a note and confirms with OK.
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("DevicePropertiesDialog", delegate(Form form)
            {
                form.Controls.Find("textNotes", true)[0].Text = "in tank 3";
                ModalAnswer.Click("btnOK")(form);
            }))
            {
                IDTMListItem item = host.Project.DTMs["DTM2"];
                // The DTM information is read directly from the properties manager without showing
                // any dialog.
                DeviceProperties properties = new DialogPropertiesManager().GetDeviceProperties(item);
                Assert.Equal("Remote IO DTM", properties.m_dtmName);
                Assert.Equal("3.0.2", properties.m_dtmVersion);
                Assert.Equal("2", properties.m_deviceClassification);
                FdtHost.Item(host.MenuOf(host.Node("[Channel 2]")), "Properties...").PerformClick();
                // Confirming the dialog stores the note as the DTM item's "Notes" custom
                // attribute.
                Assert.Equal("in tank 3", item.CustomAttributes["Notes"]);
            }
        }

        [Fact]
        public void ProjectPropertiesKeepTheDescription()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("ProjectPropertiesDialog", delegate(Form form)
            {
                // The multi-line comment is expected to come back split at the line break, as the
                // two-element array below.
                form.Controls.Find("commentTextBox", true)[0].Text = "Line 4\r\nsecond line";
                ModalAnswer.Click("btnOK")(form);
            }))
            {
                // The first root node is used as the project node, whose Properties item opens the
                // project dialog.
                FdtHost.Item(host.MenuOf(host.Tree.Nodes[0]), "Properties...").PerformClick();
                IPropertiesManager manager = new DialogPropertiesManager();
                Assert.Equal(new[] { "Line 4", "second line" }, manager.GetProjectProperties(host.Project).m_projectDescription);
            }
        }

        [Fact]
        public void SaveWritesTheProjectThatOpensAgain()
        {
            // Disposing the first host deletes its file, so the saved XML is kept in a string and
            // the second host writes it to a new temporary file.
            string saved;
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                host.Network.SaveProject(false);
                saved = File.ReadAllText(host.ProjectFile);
            }
            using (FdtHost host = new FdtHost(saved))
                Assert.Equal("[Slot 1] - Pressure Transmitter - PT1", host.Node("[Channel 2]").Nodes[0].Text);
        }

        /// <summary>
        /// Answering No keeps the project open with the DTM window still open; answering Yes closes
        /// the project.
        /// </summary>
        [Theory]
        [InlineData(DialogResult.No)]
        [InlineData(DialogResult.Yes)]
        public void CloseWithAnOpenDtmWindowAsksFirst(DialogResult answer)
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (ModalAnswer question = new ModalAnswer("MessageBoxForm", ModalAnswer.Result(answer)))
            {
                // The proxy is disposed right after OpenGUI, and the window is still expected to
                // be open when the project closes.
                using (IDTMProxy proxy = host.Project.DTMs["DTM3"].OpenDTM())
                    proxy.OpenGUI();
                Assert.Equal(answer == DialogResult.Yes, host.Network.CloseProject());
                // Count shows the question was asked exactly once for this one open DTM window.
                Assert.Equal(1, question.Count);
                Assert.Equal(answer == DialogResult.No, ((IDTMProxyBase)host.Project.DTMs["DTM3"].OpenDTM()).IsGUIOpened);
            }
        }

        [Fact]
        public void AColumnClickInTheChannelsDialogReversesTheOrder()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            {
                string[] order = null;
                using (new ModalAnswer("DTMChannelDisplayDialog", delegate(Form form)
                {
                    ListView list = (ListView)form.Controls.Find("m_channelList", true)[0];
                    // OnColumnClick is protected, so it is invoked through reflection to act as a
                    // header click on column 0.
                    typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { new ColumnClickEventArgs(0) });
                    order = new[] { list.Items[0].Text, list.Items[2].Text };
                    ModalAnswer.Click("btnClose")(form);
                }))
                    FdtHost.Item(host.MenuOf(host.Node("[Channel 2]")), "Channels...").PerformClick();
                // Three rows are listed, and after the click the first and third rows are expected
                // to read Slot 3 and Slot 1.
                Assert.Equal(new[] { "Slot 3", "Slot 1" }, order);
            }
        }

        [Fact]
        public void PropertiesShownAgainListTheDocumentationOnce()
        {
            using (FdtHost host = new FdtHost(FdtHost.ThreeLevels))
            using (new ModalAnswer("DevicePropertiesDialog", ModalAnswer.Result(DialogResult.Cancel)))
            {
                DeviceProperties properties = new DialogPropertiesManager().GetDeviceProperties(host.Project.DTMs["DTM2"]);
                // The dialog type is not public, so it is looked up by name and created with its
                // non-public constructor.
                System.Type dialogType = typeof(DialogPropertiesManager).Assembly.GetType("OEMFDTContainer.Controls.DevicePropertiesDialog");
                using (Form dialog = (Form)System.Activator.CreateInstance(dialogType, true))
                {
                    System.Reflection.MethodInfo show = dialogType.GetMethod("ShowDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                        null, new[] { typeof(bool), typeof(DeviceProperties), typeof(IWin32Window), typeof(string) }, null);
                    show.Invoke(dialog, new object[] { true, properties, host.Dialog, "G1" });
                    show.Invoke(dialog, new object[] { true, properties, host.Dialog, "G1" });
                    // Two rows after two showings means the documentation entries were not added a
                    // second time.
                    Assert.Equal(2, ((ListView)dialog.Controls.Find("listBoxHelp", true)[0]).Items.Count);
                }
            }
        }
    }
}
