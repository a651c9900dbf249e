/*
 * Tests the status bar that DFLStatusbarManager builds from a Statusbar model, and the failure
 * report of a COM control host. The first test writes a temporary icon file and adds one text, one
 * image and one control panel. It then finalizes the manager on a form and checks the panel order,
 * contents, placement and full screen hiding. The second test gives DFLControlHost a ProgID that
 * is expected not to resolve and collects what ExceptionReport raises.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation;
using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.FoundationObjects.Exceptions;
using Xunit;

namespace Callalor.DDP.Tests.DflBars
{
    public class StatusbarAndHostTests
    {
        private static T Create<T>(string name) where T : DesktopObject
        {
            T desktopObject = (T)DesktopObjectFactory.CreateInstance(typeof(T));
            desktopObject.Name = name;
            return desktopObject;
        }

        [Fact]
        public void StatusbarShowsTextImageAndControlPanels()
        {
            // A fresh name on every run keeps runs from sharing the file, which is deleted at the
            // end.
            string iconFile = Path.Combine(Path.GetTempPath(), "dflbars-" + Guid.NewGuid().ToString("N") + ".ico");
            using (FileStream stream = File.Create(iconFile))
                SystemIcons.Information.Save(stream);

            StatusbarTextPanel message = Create<StatusbarTextPanel>("Message");
            message.Text.Text = "Ready";
            message.Width = 120;
            StatusbarImagePanel state = Create<StatusbarImagePanel>("State");
            state.Image.File = iconFile;
            state.Alignment = StatusbarPanelAlignment.center;
            StatusbarControlPanel progress = Create<StatusbarControlPanel>("Progress");
            progress.Alignment = StatusbarPanelAlignment.right;
            progress.Width = 80;
            DFLHostedUserControlDescription description = new DFLHostedUserControlDescription();
            description.AssemblyName = typeof(System.Windows.Forms.ProgressBar).Assembly.FullName;
            description.ControlTypeName = typeof(System.Windows.Forms.ProgressBar).FullName;
            progress.HostedControl.SetByObject(description);
            Statusbar statusbar = Create<Statusbar>("MainStatusbar");
            // Panels are added in this order and must come back in the same order from
            // control.Panels.
            statusbar.AddObject(message);
            statusbar.AddObject(state);
            statusbar.AddObject(progress);

            using (Form frame = new Form { ClientSize = new Size(400, 200) })
            {
                DFLStatusbarManager manager = new DFLStatusbarManager();
                manager.AddStatusbar(statusbar);
                // Finalize attaches the status bar to the form, where it must end up as the only
                // control.
                manager.Finalize(frame);
                frame.Show();

                DFLStatusbar control = Assert.IsType<DFLStatusbar>(Assert.Single(frame.Controls));
                Assert.Equal(DockStyle.Bottom, control.Dock);
                IList<DFLStatusbarPanel> cells = control.Panels;
                DFLStatusbarTextPanel text = Assert.IsType<DFLStatusbarTextPanel>(cells[0]);
                DFLStatusbarImagePanel image = Assert.IsType<DFLStatusbarImagePanel>(cells[1]);
                DFLStatusbarControlPanel hosted = Assert.IsType<DFLStatusbarControlPanel>(cells[2]);

                Assert.Equal("Ready", text.Text);
                Assert.Equal(120, text.Width);
                // Changing the model text after the bar is built must update the live panel.
                message.Text.Text = "Loading";
                Assert.Equal("Loading", text.Text);
                Assert.NotNull(image.ImagePanelControl.Image);
                Assert.Equal(StatusbarPanelAlignment.center, image.ImagePanelControl.Alignment);
                Assert.IsType<System.Windows.Forms.ProgressBar>(hosted.ControlHost.HostedControl);
                // Left panels sit at the left edge, right ones against the right edge, center ones
                // in the middle between.
                Assert.True(text.Left < 5 && hosted.Right > control.ClientSize.Width - 5);
                Assert.True(image.Left > text.Right && image.Right < hosted.Left);

                // Full screen mode hides the status bar, and leaving it shows the bar again.
                manager.FullScreenMode = true;
                Assert.False(control.Visible);
                manager.FullScreenMode = false;
                Assert.True(control.Visible);
            }
            File.Delete(iconFile);
        }

        [Fact]
        public void ComControlFailsWithItsOwnExceptionAndIsReported()
        {
            DFLHostedCOMControlDescription description = new DFLHostedCOMControlDescription();
            description.ProgID = "Callalor.NoSuchControl.1";
            List<Exception> reported = new List<Exception>();
            // The event is static, so the handler is attached only around the host's use and
            // removed in finally, keeping reports from other tests out.
            ExceptionReportEventHandler handler = args => reported.Add(args.Exception);
            ExceptionReport.ReportExceptionEvent += handler;
            try
            {
                using (DFLControlHost host = new DFLControlHost())
                {
                    int created = 0;
                    host.ControlCreated += delegate { created++; };
                    // Creation does not throw here. The failure must come through ExceptionReport
                    // instead.
                    host.CreateHostedControl(description);

                    // After the failure no control is hosted and ControlCreated was never raised.
                    Assert.Null(host.HostedControl);
                    Assert.Equal(0, created);
                }
            }
            finally
            {
                ExceptionReport.ReportExceptionEvent -= handler;
            }
            // Exactly one report must arrive, of the layer's own exception type, with the
            // underlying cause kept as InnerException.
            HostedCOMControlCreateControlException exception = Assert.IsType<HostedCOMControlCreateControlException>(Assert.Single(reported));
            Assert.NotNull(exception.InnerException);
        }
    }
}
