/*
 * Exercises ExceptionReport and ExceptionDialog on threads tied to desktops. When no frame window
 * of the current desktop is listening, a report opens the dialog on the innermost exception, and
 * the user can step out and back through the chain. The call stack tab must keep opening while
 * another UI thread pumps messages. A report raised on one desktop's thread reaches only the
 * handlers subscribed from that desktop. Threads join a desktop by registering its ID before they
 * subscribe or report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Xunit;

namespace Callalor.DDP.Tests.Foundation
{
    public class ExceptionReportTests
    {
        /// <summary>
        /// Searches the whole control tree of the form by name and takes the first match; an
        /// unknown name throws at the [0] index.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Throws a nested exception so that every level has a call stack.
        /// </summary>
        private static Exception Nested()
        {
            try
            {
                try
                {
                    throw new InvalidOperationException("root cause\nsecond line");
                }
                catch (Exception inner)
                {
                    throw new ApplicationException("outer failure", inner);
                }
            }
            catch (Exception outer)
            {
                return outer;
            }
        }

        [Fact]
        public void ReportedExceptionShowsWholeChainInExceptionDialog()
        {
            // No frame window listens, so the report opens the exception dialog itself.
            IDictionary listeners = (IDictionary)typeof(ExceptionReport).GetField("_listeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The current desktop's listeners are saved before removal and put back in finally,
            // whatever the outcome.
            string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
            object frameListeners = listeners[desktopId];
            listeners.Remove(desktopId);

            Exception exception = Nested();
            string firstDescription = null, firstStack = null, outerDescription = null, extra = null, source = null;
            bool previousAtStart = false, nextAtStart = true, nextAfterPrevious = false, previousAfterPrevious = true, backToInner = false;
            bool seen = false;
            // The dialog is driven from a 50 ms WinForms timer started before DoReport. Its ticks
            // run on the UI thread's message loop while the dialog is up.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                ExceptionDialog dialog = null;
                foreach (Form form in Application.OpenForms)
                {
                    dialog = dialog ?? form as ExceptionDialog;
                }
                // Ticks before the dialog is visible do nothing. The first visible one stops the
                // timer, so the checks run only once.
                if (dialog == null || !dialog.Visible)
                {
                    return;
                }
                timer.Stop();
                seen = true;
                try
                {
                    Button previous = Find<Button>(dialog, "_btnPrevious");
                    Button next = Find<Button>(dialog, "_btnNext");
                    firstDescription = Find<TextBox>(dialog, "_lblDescription").Text;
                    firstStack = Find<TextBox>(dialog, "_lblCallStack").Text;
                    extra = Find<TextBox>(dialog, "_textBoxExtra").Text;
                    source = Find<Label>(dialog, "_lblSource").Text;
                    // Previous starts enabled and Next disabled. Previous moves to the outer
                    // exception, which reverses both, and Next returns to the inner one.
                    previousAtStart = previous.Enabled;
                    nextAtStart = next.Enabled;
                    previous.PerformClick();
                    outerDescription = Find<TextBox>(dialog, "_lblDescription").Text;
                    nextAfterPrevious = next.Enabled;
                    previousAfterPrevious = previous.Enabled;
                    next.PerformClick();
                    backToInner = Find<TextBox>(dialog, "_lblDescription").Text == firstDescription;
                }
                finally
                {
                    // Closing in finally lets DoReport return even if a control lookup throws.
                    dialog.Close();
                }
            };
            try
            {
                timer.Start();
                ExceptionReport.DoReport(exception, "while testing");
            }
            finally
            {
                timer.Dispose();
                listeners[desktopId] = frameListeners;
            }

            Assert.True(seen);
            // The innermost exception is shown first, its message line by line.
            Assert.Equal("root cause\r\nsecond line", firstDescription.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            Assert.Contains("Nested", firstStack);
            Assert.Equal("while testing", extra);
            Assert.False(string.IsNullOrEmpty(source));
            Assert.True(previousAtStart);
            Assert.False(nextAtStart);
            Assert.Equal("outer failure", outerDescription);
            Assert.True(nextAfterPrevious);
            Assert.False(previousAfterPrevious);
            Assert.True(backToInner);
        }

        [Fact]
        public void CallStackTabOpensWhileTheUIThreadOfAnotherDesktopRuns()
        {
            // Another UI thread (a second desktop window, the splash screen) reads the X events
            // of the display as well; this one does so all the time.
            Form other = null;
            System.Threading.ManualResetEvent stop = new System.Threading.ManualResetEvent(false);
            System.Threading.Thread otherThread = new System.Threading.Thread(delegate()
            {
                other = new Form();
                other.Show();
                while (!stop.WaitOne(0))
                {
                    Application.DoEvents();
                }
                other.Dispose();
            });
            otherThread.IsBackground = true;
            otherThread.SetApartmentState(System.Threading.ApartmentState.STA);
            otherThread.Start();
            // Waits up to 60 s for the other thread's form to get a handle, so that it is already
            // pumping before any dialog appears.
            for (DateTime end = DateTime.Now.AddSeconds(60); (other == null || !other.IsHandleCreated) && DateTime.Now < end; )
            {
                System.Threading.Thread.Sleep(20);
            }

            Exception exception = Nested();
            int callStacksShown = 0;
            // On its own STA thread the dialog is shown modally 20 times. Each time, Shown
            // switches to the second tab, counts the switch and closes the dialog.
            System.Threading.Thread dialogThread = new System.Threading.Thread(delegate()
            {
                for (int i = 0; i < 20; i++)
                {
                    using (ExceptionDialog dialog = new ExceptionDialog())
                    {
                        dialog.SetException(exception);
                        dialog.Shown += delegate
                        {
                            Find<TabControl>(dialog, "_tabControl").SelectedIndex = 1;
                            callStacksShown++;
                            dialog.Close();
                        };
                        dialog.ShowDialog();
                    }
                }
            });
            dialogThread.IsBackground = true;
            dialogThread.SetApartmentState(System.Threading.ApartmentState.STA);
            dialogThread.Start();
            // The 120 s limit turns a hang into a failed assert that reports the rounds completed.
            // Setting stop afterwards lets the other thread dispose its form and end.
            bool ended = dialogThread.Join(120000);
            stop.Set();
            otherThread.Join(60000);

            Assert.True(ended, "the dialog hung after " + callStacksShown + " call stacks");
            Assert.Equal(20, callStacksShown);
        }

        [Fact]
        public void AReportReachesOnlyTheReporterOfItsOwnDesktop()
        {
            List<string> heard = new List<string>();
            ExceptionReportEventHandler first = delegate { heard.Add("first"); };
            ExceptionReportEventHandler second = delegate { heard.Add("second"); };
            // Runs the action on a new thread registered under the given desktop ID and waits for
            // it to end.
            void InDesktop(string desktopId, Action action)
            {
                System.Threading.Thread thread = new System.Threading.Thread(delegate ()
                {
                    MultiDesktopServiceInstancesManager.RegisterThreadId(desktopId);
                    action();
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId(desktopId);
                });
                thread.Start();
                thread.Join();
            }
            // Two frame windows, each subscribed on its own desktop's thread.
            InDesktop("61", () => ExceptionReport.ReportExceptionEvent += first);
            InDesktop("62", () => ExceptionReport.ReportExceptionEvent += second);
            // The report is raised in desktop 62, so only the second handler runs and heard ends
            // as just second.
            InDesktop("62", () => ExceptionReport.DoReport(new DDPApplicationException("in the second desktop")));
            ExceptionReport.ReportExceptionEvent -= first;
            ExceptionReport.ReportExceptionEvent -= second;
            Assert.Equal(new[] { "second" }, heard);
        }
    }
}
