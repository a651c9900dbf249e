/*
 * Drives the document and tool windows of the running desktop, each body on the desktop thread
 * through DesktopRunner.Run. Windows are looked up by access path in the loaded configuration,
 * changed through the window manager, its events, the docking manager or the tab-group manager,
 * and checked by reading manager state back. Key strokes reach the protected Form.ProcessCmdKey
 * through reflection. Menu commands are found by texts read from the desktop assembly's language
 * resources, so the lookups match whatever text those resources hold. Where showing or focusing
 * happens through messages, the tests poll with PumpUntil.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Xunit;

namespace Callalor.DDP.Tests.EngineeringWindows
{
    /// <summary>
    /// Document and tool windows of the running desktop (shipped configuration: the documents
    /// StartPage and Notes are open, Web is closed; the tool window Output is docked at the bottom).
    /// </summary>
    [Collection("EngineeringWindows")]
    public class WindowTests
    {
        [Fact]
        public void DocumentIsOpenedActivatedAndClosedOnlyWithoutVeto()
        {
            // Web starts closed; opening it must raise Opened and then Activated and make it the
            // active document.
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                ENGDocumentWindow web = DesktopRunner.Find<ENGDocumentWindow>(frame, "Web");
                List<string> events = new List<string>();
                // The handlers record event names in order, so the exact sequence can be compared.
                windowManager.Events.DocumentWindowOpened += delegate(object s, DocumentWindowManagerEventArgs a) { events.Add("Opened " + a.Source.Name); };
                windowManager.Events.DocumentWindowClosed += delegate(object s, DocumentWindowManagerEventArgs a) { events.Add("Closed " + a.Source.Name); };
                windowManager.Events.DocumentWindowActivated += delegate(object s, DocumentWindowManagerEventArgs a) { events.Add("Activated " + a.Source.Name); };

                web.Opened = true;
                Assert.True(web.Opened);
                Assert.Same(web, windowManager.ActiveDocument);
                Assert.Equal(new[] { "Opened Web", "Activated Web" }, events.ToArray());

                windowManager.ActiveDocument = startPage;
                Assert.True(startPage.IsActiveDocumentWindow);
                Assert.False(web.IsActiveDocumentWindow);

                // The window itself refuses, then a listener of the manager refuses.
                QueryCloseDocumentWindowEventHandler windowVeto = delegate(object s, QueryCloseDocumentWindowEventArgs a) { a.CancelClose = true; };
                // A veto from the window's own event keeps it open; the handler is removed before
                // the next check so that only the manager's veto acts there.
                web.QueryCloseDocument += windowVeto;
                web.Opened = false;
                Assert.True(web.Opened);
                web.QueryCloseDocument -= windowVeto;
                // Setting Close to No on the manager's query event also keeps the document open,
                // and no Closed event is raised.
                DocumentWindowManagerQueryCloseEventHandler managerVeto = delegate(object s, DocumentWindowManagerQueryCloseEventArgs a) { a.Close = CloseDocumentWindow.No; };
                windowManager.Events.DocumentWindowQueryClose += managerVeto;
                web.Opened = false;
                Assert.True(web.Opened);
                Assert.DoesNotContain("Closed Web", events);
                windowManager.Events.DocumentWindowQueryClose -= managerVeto;

                // Web is made active before the real close, to check that another document takes
                // over.
                windowManager.ActiveDocument = web;
                events.Clear();
                // Without vetoes the close raises Closed first, drops the hosted control and
                // leaves StartPage or Notes as the active document.
                web.Opened = false;
                Assert.False(web.Opened);
                Assert.Null(web.GetHostedControl());
                Assert.Equal("Closed Web", events[0]);
                Assert.NotSame(web, windowManager.ActiveDocument);
                Assert.NotNull(windowManager.ActiveDocument);
            });
        }

        [Fact]
        public void ClosingTheFocusedTabGivesTheFocusToTheNextActiveDocument()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow notes = DesktopRunner.Find<ENGDocumentWindow>(frame, "Notes");
                windowManager.ActiveDocument = notes;
                // Focus() returns false while the control cannot take the focus yet, so it is
                // retried with pumping for up to 10 seconds.
                Assert.True(DesktopRunner.PumpUntil(delegate { return ((Control)notes.GetHostedControl()).Focus(); }, 10000));

                notes.Opened = false;
                // The focus must move into the control of the document the manager made active
                // next.
                Assert.True(DesktopRunner.PumpUntil(delegate { return ((Control)windowManager.ActiveDocumentWindow.GetHostedControl()).ContainsFocus; }, 10000), "the next active document has no focus");
            });
        }

        [Fact]
        public void WindowMenuListsOpenDocumentsAndActivatesTheChosenOne()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                DynamicSubListActionImpl documentList = DesktopRunner.Find<DynamicSubListActionImpl>(frame, "WindowDocumentList");
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                // An option below the minimum of 4 entries counts as 4.
                IPersistenceManager persistenceManager = (IPersistenceManager)ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID);
                // With the limit raised to 4 and StartPage, Notes and Web open, the list gets
                // three entries.
                persistenceManager.SaveParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 1);
                DesktopRunner.Find<ENGDocumentWindow>(frame, "Web").Opened = true;

                // Builds the sub items as expanding the menu would: numbered entries with access
                // keys, the third being Web.
                documentList.FireBeforeExpand();
                Assert.Equal(3, documentList.SubItemsList.Count);
                Assert.Equal("&1 Start Page", documentList.SubItemsList[0]);
                Assert.Equal("&3 * Web Page", documentList.SubItemsList[2]);

                // Clicking the first entry activates StartPage, and the frame caption ends with
                // its title.
                documentList.FireSubItemClicked(0);
                Assert.Same(startPage, windowManager.ActiveDocument);
                Assert.Equal("Start Page", frame.Text.Substring(frame.Text.Length - "Start Page".Length));
            });
        }

        [Fact]
        public void TabContextMenuMovesTabToNewGroupAndBack()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                // The tab-group checks below go through the tabbed MDI manager, so the tabbed
                // style is set first.
                windowManager.MDIStyle = DocumentWindowMDIStyle.TabbedMDI;
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                ENGDocumentWindow notes = DesktopRunner.Find<ENGDocumentWindow>(frame, "Notes");
                ENGTabbedMDIManager tabbedMDIManager = windowManager.TabbedMDIManager;
                Form notesHost = notes.ControlHost;
                Assert.Equal(0, tabbedMDIManager.GetTabGroupIndex(notesHost));
                Assert.Equal(0, tabbedMDIManager.GetTabGroupIndex(startPage.ControlHost));

                // Menu texts come from the desktop assembly's resources under this base name.
                ResourceManager texts = new ResourceManager("LanguageResources.LanguageResources", typeof(ENGFrameWindow).Assembly);
                // A new vertical tab group takes Notes into group 1; StartPage stays in group 0
                // and Notes stays active.
                ClickMenuItem(tabbedMDIManager.GetContextMenu(notesHost), texts.GetString("DocumentWindowNewVerticalTabGroup"));
                Assert.Equal(2, tabbedMDIManager.TabGroupHosts.Length);
                Assert.Equal(1, tabbedMDIManager.GetTabGroupIndex(notesHost));
                Assert.Equal(0, tabbedMDIManager.GetTabGroupIndex(startPage.ControlHost));
                Assert.Same(notes, windowManager.ActiveDocument);

                // In the new group there is no next group, but a previous one.
                ParentBarItem menu = tabbedMDIManager.GetContextMenu(notesHost);
                // FindItem also returns hidden items, so the Move to next entry is found and seen
                // to be hidden.
                Assert.False(FindItem(menu, texts.GetString("DocumentWindowMoveToNextTabGroup")).Visible);
                // Moving Notes back empties the second group, which leaves one group.
                ClickMenuItem(menu, texts.GetString("DocumentWindowMoveToPreviousTabGroup"));
                Assert.Single(tabbedMDIManager.TabGroupHosts);
                Assert.Equal(0, tabbedMDIManager.GetTabGroupIndex(notesHost));

                // Ctrl+Tab and Ctrl+Shift+Tab go through the documents.
                Assert.True(tabbedMDIManager.ProcessCmdKey(Keys.Control | Keys.Tab, false));
                // Ctrl+Tab moves from Notes to StartPage and Ctrl+Shift+Tab back; ProcessCmdKey
                // returns true when the key was handled.
                Assert.Same(startPage, windowManager.ActiveDocument);
                Assert.True(tabbedMDIManager.ProcessCmdKey(Keys.Control | Keys.Shift | Keys.Tab, false));
                Assert.Same(notes, windowManager.ActiveDocument);
            });
        }

        [Fact]
        public void SimpleMdiDocumentsShowWithTheFrameAndCtrlTabGoesThroughThem()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                ENGDocumentWindow notes = DesktopRunner.Find<ENGDocumentWindow>(frame, "Notes");
                ENGDocumentWindow web = DesktopRunner.Find<ENGDocumentWindow>(frame, "Web");
                // As at a start with simple MDI saved: the style changes while the frame is hidden.
                frame.Hide();
                windowManager.MDIStyle = DocumentWindowMDIStyle.SimpleMDI;
                frame.Show();
                // Both documents open at start must show once the frame is shown again; this
                // happens through messages, so it is polled.
                Assert.True(DesktopRunner.PumpUntil(delegate { return startPage.ControlHost.Visible && notes.ControlHost.Visible; }, 10000), "the documents open at start are hidden");

                // Ctrl+Tab and Ctrl+Shift+Tab go through the documents in the order of opening,
                // not in the order of their last activation.
                windowManager.ActiveDocument = startPage;
                // Activation order is StartPage, Notes, Web; if the keys followed activation,
                // Ctrl+Tab from Web would reach Notes.
                windowManager.ActiveDocument = notes;
                web.Opened = true;
                // From Web, the last opened, Ctrl+Tab wraps to StartPage, the first;
                // Ctrl+Shift+Tab from StartPage wraps back to Web.
                Assert.True(ProcessCmdKey(web.ControlHost, Keys.Control | Keys.Tab));
                Assert.Same(startPage, windowManager.ActiveDocument);
                Assert.True(ProcessCmdKey(startPage.ControlHost, Keys.Control | Keys.Shift | Keys.Tab));
                Assert.Same(web, windowManager.ActiveDocument);
            });
        }

        [Fact]
        public void ToolWindowIsFloatedHiddenWithFloatingWindowsAndDockedBack()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                ENGToolWindow output = DesktopRunner.Find<ENGToolWindow>(frame, "Output");
                ENGDockingManager dockingManager = windowManager.DockingManager;
                Control host = output.Creator.ControlHost;
                // Output starts docked, active and hosted in the frame itself.
                Assert.True(output.Docked);
                Assert.True(output.Active);
                Assert.Same(frame, host.FindForm());

                // Floating moves the host into a separate form, which must be visible.
                dockingManager.FloatControl(host, new Rectangle(100, 100, 300, 200));
                Assert.False(output.Docked);
                Form floatingForm = host.FindForm();
                Assert.NotSame(frame, floatingForm);
                Assert.True(floatingForm.Visible);

                // Hiding the floating windows hides that form but leaves the tool window's Visible
                // at true.
                frame.ShowFloatingWindows(false);
                Assert.False(floatingForm.Visible);
                Assert.True(output.Visible);
                frame.ShowFloatingWindows(true);
                Assert.True(floatingForm.Visible);

                // Closing the floating window hides the tool window.
                floatingForm.Close();
                // The close is handled through messages, so they are pumped before Output is
                // checked.
                DesktopRunner.Pump();
                Assert.False(output.Visible);
                // Output is shown again so that after redocking the host's visibility can be
                // checked.
                output.Visible = true;

                // Redocking returns the host to the bottom of the frame.
                dockingManager.RedockControl(host);
                Assert.True(output.Docked);
                Assert.Equal(DockStyle.Bottom, output.DockStyle);
                Assert.Same(frame, host.FindForm());
                Assert.True(host.Visible);
            });
        }

        /// <summary>A key stroke as the form of a document window gets it.</summary>
        private static bool ProcessCmdKey(Form form, Keys keyData)
        {
            // A key-down message (0x0100) for the form's handle; only the key code goes into
            // wParam, as Keys.KeyCode masks the modifiers off, while keyData keeps them.
            Message message = Message.Create(form.Handle, 0x0100, (IntPtr)(keyData & Keys.KeyCode), IntPtr.Zero);
            object[] arguments = new object[] { message, keyData };
            // ProcessCmdKey is protected, so it is called through reflection; the Message travels
            // boxed in the argument array.
            return (bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, arguments);
        }

        private static BarItem FindItem(ParentBarItem menu, string text)
        {
            Assert.NotNull(menu);
            // Exact text match over all items, hidden ones included; a missing item throws, so a
            // changed resource text fails the test.
            for (int i = 0; i < menu.Items.Count; i++)
            {
                if (menu.Items[i].Text == text)
                {
                    return menu.Items[i];
                }
            }
            throw new InvalidOperationException("no menu item " + text);
        }

        private static void ClickMenuItem(ParentBarItem menu, string text)
        {
            BarItem item = FindItem(menu, text);
            // A hidden item fails here instead of being clicked.
            Assert.True(item.Visible);
            item.PerformClick();
        }
    }
}
