/*
 * Checks the running desktop's layouts, full-screen mode, frame settings and the start of a second
 * desktop, each body running on the desktop thread through DesktopRunner.Run with a fresh user
 * configuration. Each test changes state through the managers the frame exposes and then reads
 * back docking, visibility, toolbar counts, MDI style, focus or files on disk. After each
 * full-screen switch the tests pump messages before checking. Where the result arrives later, as
 * with a reported error or a second desktop, they poll with PumpUntil, and a Windows Forms timer
 * on the same thread watches for the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Xunit;

namespace Callalor.DDP.Tests.EngineeringWindows
{
    /// <summary>
    /// Layouts, full-screen mode and new desktop windows of the running desktop.
    /// </summary>
    [Collection("EngineeringWindows")]
    public class LayoutTests
    {
        /// <summary>
        /// Saves the start layout under a name, floats Output and expects the saved layout to dock
        /// it at the bottom again; a later reset must redock Output and show Properties docked on
        /// the right.
        /// </summary>
        [Fact]
        public void SavedLayoutAppliedAgainMovesToolWindowBackAndResetReturnsToDefault()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGDesktopLayoutManager layoutManager = frame.DesktopLayoutManager;
                ENGToolWindow output = DesktopRunner.Find<ENGToolWindow>(frame, "Output");
                ENGToolWindow properties = DesktopRunner.Find<ENGToolWindow>(frame, "Properties");
                ENGDockingManager dockingManager = frame.WindowManager.DockingManager;
                // Precondition: the default layout is present straight after start-up.
                Assert.True(layoutManager.CheckIfLayoutExists(ENGDesktopLayoutManager.DefaultLayoutID, true, true));

                ((IDesktopLayoutManager)layoutManager).SaveCurrentLayout("TestLayout");
                // The floating bounds are arbitrary; only the undocked state is checked.
                dockingManager.FloatControl(output.Creator.ControlHost, new Rectangle(50, 60, 320, 240));
                Assert.False(output.Docked);
                Assert.True(layoutManager.ApplyLayout("TestLayout"));
                Assert.True(output.Docked);
                Assert.Equal(DockStyle.Bottom, output.DockStyle);

                // The reset returns to the layout saved at the start.
                dockingManager.FloatControl(output.Creator.ControlHost, new Rectangle(50, 60, 320, 240));
                // Properties is hidden so that the reset must restore visibility as well as
                // docking.
                properties.Visible = false;
                ((IDesktopLayoutManager)layoutManager).ResetToolWindowLayout();
                Assert.True(output.Docked);
                Assert.True(properties.Visible);
                Assert.Equal(DockStyle.Right, properties.DockStyle);
            });
        }

        [Fact]
        public void SavingALayoutWritesOverADamagedLayoutFile()
        {
            // The first save writes the file; it is then replaced with text that is not XML, and
            // the second save must write over it so that applying the layout succeeds again.
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                IDesktopLayoutManager layoutManager = frame.DesktopLayoutManager;
                layoutManager.SaveCurrentLayout("TestLayout");
                // The search covers all subfolders because the file lies somewhere below the
                // configuration folder; [0] throws if the first save wrote nothing.
                string fileName = Directory.GetFiles(DesktopRunner.UserConfigDirectory, "TestLayout.xml", SearchOption.AllDirectories)[0];
                File.WriteAllText(fileName, "damaged");

                layoutManager.SaveCurrentLayout("TestLayout");
                Assert.True(frame.DesktopLayoutManager.ApplyLayout("TestLayout"));
            });
        }

        [Fact]
        public void FirstStartGivesTheFrameTheSettingsOfTheConfiguration()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                // No frame settings are saved yet: DDP.ENGConfig.xml gives 1024 x 768, maximized.
                Rectangle bounds = (frame.WindowState == FormWindowState.Normal) ? frame.Bounds : frame.RestoreBounds;
                // While the frame is maximized RestoreBounds holds its normal size, so the size is
                // compared in both window states.
                Assert.Equal(new Size(1024, 768), bounds.Size);
            });
        }

        [Fact]
        public void FullScreenOnAndOffRestoresToolbarsToolWindowsAndMdiStyle()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                // The MDI style is kept apart for normal and full-screen mode, as the switches
                // below show.
                ENGWindowManager windowManager = frame.WindowManager;
                ENGToolWindow properties = DesktopRunner.Find<ENGToolWindow>(frame, "Properties");
                windowManager.MDIStyle = DocumentWindowMDIStyle.SimpleMDI;
                // Counts the visible bars other than the menu bar; the same count must return
                // after full screen.
                int toolbars = CountVisibleToolbars(frame);
                Assert.True(toolbars > 0);

                frame.FullScreen = true;
                DesktopRunner.Pump();
                Assert.True(frame.InFullScreenMode);
                // In full screen every counted toolbar is hidden, Properties is inactive and the
                // separate full-screen toolbar form is shown.
                Assert.Equal(0, CountVisibleToolbars(frame));
                Assert.False(properties.Active);
                Assert.True(FullScreenToolbar(frame).Visible);
                // A style chosen in full-screen mode belongs to the full-screen layout.
                windowManager.MDIStyle = DocumentWindowMDIStyle.TabbedMDI;

                // Leaving full screen brings back the toolbars, Properties and the simple MDI
                // chosen before, not the tabbed style chosen while in full screen.
                frame.FullScreen = false;
                DesktopRunner.Pump();
                Assert.False(frame.InFullScreenMode);
                Assert.Equal(toolbars, CountVisibleToolbars(frame));
                Assert.True(properties.Active);
                Assert.False(FullScreenToolbar(frame).Visible);
                Assert.Equal(DocumentWindowMDIStyle.SimpleMDI, windowManager.MDIStyle);

                // Entering full screen again brings back the tabbed style chosen in the previous
                // full-screen session.
                frame.FullScreen = true;
                DesktopRunner.Pump();
                Assert.Equal(DocumentWindowMDIStyle.TabbedMDI, windowManager.MDIStyle);
                frame.FullScreen = false;
            });
        }

        [Fact]
        public void FailedSaveOfTheDefaultFullScreenLayoutIsReported()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                // A folder where the layout file goes makes the save on the worker thread fail.
                string layouts = Path.GetDirectoryName(Directory.GetFiles(DesktopRunner.UserConfigDirectory, ENGDesktopLayoutManager.DefaultLayoutID + ".xml", SearchOption.AllDirectories)[0]);
                // A folder with the file name of the full-screen layout stops the file from being
                // created.
                Directory.CreateDirectory(Path.Combine(layouts, ENGDesktopLayoutManager.DefaultFullScreenLayoutID + ".xml"));
                // Set in the timer's Tick handler, which runs on this thread while PumpUntil
                // processes messages, so no locking is needed.
                bool reported = false;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        // Only forms of this thread are considered; the first visible exception
                        // dialog is closed and the search stops.
                        if (form is ExceptionDialog && form.Visible && !form.InvokeRequired)
                        {
                            reported = true;
                            form.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                frame.FullScreen = true;
                // The timer ticks only while messages are processed; PumpUntil does that and gives
                // up after 30 seconds.
                Assert.True(DesktopRunner.PumpUntil(delegate { return reported; }, 30000), "the failed save was not reported");
                // Disposing stops the timer so it cannot tick during the steps that follow.
                timer.Dispose();
                frame.FullScreen = false;
            });
        }

        [Fact]
        public void FrameHoldsTheFocusAgainAfterEachFullScreenChange()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                // The full-screen toolbar takes the focus when it is shown; without the focus the
                // frame's key strokes (Shift+Alt+Enter) are not handled.
                frame.FullScreen = true;
                // FullScreenToolbar returns null until the toolbar is first created, so the poll
                // waits for it to exist, to be visible and for the frame to hold the focus.
                Assert.True(DesktopRunner.PumpUntil(delegate { Form toolbar = FullScreenToolbar(frame); return toolbar != null && toolbar.Visible && frame.FrameHoldsFocus; }, 10000), "the frame has no focus in full screen");
                frame.FullScreen = false;
                Assert.True(DesktopRunner.PumpUntil(delegate { return frame.FrameHoldsFocus; }, 10000), "the frame has no focus after full screen");
            });
        }

        [Fact]
        public void NewDesktopGetsLowestFreeIdAndItsOwnCopiedFiles()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                string desktopsDirectory = Path.Combine(DesktopRunner.UserConfigDirectory, "Desktops");
                // A directory left by an earlier desktop 1 keeps its files; the new desktop copies nothing over them.
                string newId = ENGFrameWindow.StartNewDDMainWindow(null);
                // With only the default desktop "0" running, "1" is the lowest free id.
                Assert.Equal("1", newId);
                string desktopDirectory = Path.Combine(desktopsDirectory, "1");
                Assert.NotEmpty(Directory.GetFiles(desktopDirectory));
                // Layout files lie under layouts/<default perspective id> in the new desktop's
                // directory.
                string layouts = Path.Combine(Path.Combine(desktopDirectory, "layouts"), PerspectivesConstants.DefaultPerspectiveID);
                Assert.True(File.Exists(Path.Combine(layouts, ENGDesktopLayoutManager.DefaultLayoutID + ".xml")));

                // The new desktop runs on its own thread; it is closed again.
                IntPtr handle = IntPtr.Zero;
                // GetHandleFromId throws until the new desktop has registered; TryGetHandle turns
                // that into false so PumpUntil can poll for up to a minute.
                Assert.True(DesktopRunner.PumpUntil(delegate { return TryGetHandle("1", out handle); }, 60000), "the new desktop did not start");
                Form newFrame = (Form)Control.FromHandle(handle);
                DesktopRunner.PumpUntil(delegate { return ((ENGFrameWindow)newFrame).IsStartupFinished; }, 60000);
                // BeginInvoke makes the close run on the new desktop's own thread instead of this
                // one.
                newFrame.BeginInvoke(new MethodInvoker(newFrame.Close));
                // The new desktop is gone once its id no longer resolves to a handle.
                Assert.True(DesktopRunner.PumpUntil(delegate { return !TryGetHandle("1", out handle); }, 60000), "the new desktop did not close");
                // The default desktop keeps id "0" with this frame's handle.
                Assert.Equal(frame.Handle, ENGFrameWindow.GetHandleFromId("0"));
            });
        }

        /// <summary>
        /// Only KeyNotFoundException is turned into false; any other exception still propagates.
        /// </summary>
        private static bool TryGetHandle(string desktopId, out IntPtr handle)
        {
            try
            {
                handle = ENGFrameWindow.GetHandleFromId(desktopId);
                return true;
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                handle = IntPtr.Zero;
                return false;
            }
        }

        private static int CountVisibleToolbars(ENGFrameWindow frame)
        {
            int count = 0;
            foreach (Bar bar in frame.DotNetBarManager.Bars)
            {
                // The menu bar is left out, so only toolbars are counted.
                if (!bar.MenuBar && bar.Visible)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The full-screen toolbar of the frame; null before it was first shown.
        /// </summary>
        private static Form FullScreenToolbar(ENGFrameWindow frame)
        {
            // Array.Find returns null when no owned form has this name.
            return Array.Find(frame.OwnedForms, delegate(Form form) { return form.Name == "FullScreenToolbar"; });
        }
    }
}
