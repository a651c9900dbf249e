/*
 * Starts the Engineering Desktop on an STA thread of its own, with XDG_CONFIG_HOME set to a new
 * temporary folder so every run begins with an empty user configuration. That thread pumps
 * messages until start-up has finished, passes the frame to the test body, then closes the frame
 * and releases the default desktop's pooled objects, managers and thread registration. The calling
 * thread waits for the desktop thread, restores the variable and deletes the folder, and only then
 * reports a timeout or rethrows the failure stored by the desktop thread. The environment variable
 * belongs to the whole process, so runs in the collection must not overlap. Pump, PumpUntil, Find
 * and UserConfigDirectory are helpers that test bodies call on the desktop thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.EngineeringDesktop;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects;
using Xunit;

namespace Callalor.DDP.Tests.EngineeringWindows
{
    /// <summary>
    /// The tests of this area start whole desktops; they run alone, one after the other.
    /// </summary>
    [CollectionDefinition("EngineeringWindows", DisableParallelization = true)]
    public class EngineeringWindowsCollection
    {
    }

    /// <summary>
    /// Starts the Engineering Desktop (default desktop, shipped configuration) on a UI thread of
    /// its own with an empty user configuration directory, runs a test body on that thread and
    /// closes the desktop again.
    /// </summary>
    internal static class DesktopRunner
    {
        public static void Run(Action<ENGFrameWindow> body)
        {
            // A GUID in the folder name gives each run a folder that no earlier run used.
            string configHome = Path.Combine(Path.GetTempPath(), "engb-tests-" + Guid.NewGuid().ToString("N"));
            // Null when the variable was unset; setting it back to null removes the variable
            // again.
            string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            // Set only on the desktop thread and read by the caller only after Join, so the first
            // exception caught there reaches the caller.
            Exception failure = null;
            Thread thread = new Thread(delegate()
            {
                ENGFrameWindow frame = null;
                try
                {
                    // The configuration name and the thread registration are set before the frame
                    // is built; the finally block unregisters the same desktop id.
                    DFLFrameWindow.DesktopConfigurationName = "ENG";
                    MultiDesktopServiceInstancesManager.RegisterThreadId(MultiDesktopConstants.DefaultDesktopId);
                    frame = new ENGFrameWindow();
                    frame.Show();
                    // PumpUntil returns false after 30 seconds, and the assert then stops the body
                    // from running on a frame whose start-up never finished.
                    PumpUntil(delegate { return frame.IsStartupFinished; }, 30000);
                    Assert.True(frame.IsStartupFinished, "the desktop did not start");
                    // One more round lets messages queued at the end of start-up run before the
                    // body looks at the frame.
                    Pump();
                    body(frame);
                }
                catch (Exception e)
                {
                    // Catching here keeps the exception from ending the thread unhandled; it
                    // reaches the caller through failure.
                    failure = e;
                }
                finally
                {
                    try
                    {
                        // frame is null when construction failed, and a body that closed the frame
                        // leaves it disposed, so a frame is never closed twice.
                        if (frame != null && !frame.IsDisposed)
                        {
                            frame.Close();
                            frame.Dispose();
                        }
                        // Mono may still hand out messages of the closed frame once.
                        try
                        {
                            Pump();
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure of the body wins; a cleanup error is kept only when the body
                        // passed.
                        if (failure == null)
                        {
                            failure = e;
                        }
                    }
                    // The release runs even when the body or the close failed, so the next test
                    // starts a new default desktop.
                    StaticObjectsPool.ReleaseStaticObjectsForDesktop(MultiDesktopConstants.DefaultDesktopId);
                    MultiDesktopServiceInstancesManager.ReleaseManagers(MultiDesktopConstants.DefaultDesktopId);
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId(MultiDesktopConstants.DefaultDesktopId);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits up to two minutes; the variable is restored and the folder deleted even when
            // the thread has not ended.
            bool ended = thread.Join(120000);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            try
            {
                // An IOException, for example from a file still in use, is ignored so that cleanup
                // never hides the test's own result.
                Directory.Delete(configHome, true);
            }
            catch (IOException)
            {
            }
            // On timeout the message lists the open forms and their text boxes, which shows a
            // dialog that may be blocking the desktop thread.
            Assert.True(ended, "the desktop thread did not end; open forms: " + OpenFormTexts());
            if (failure != null)
            {
                // Wrapping keeps the original exception and its desktop-thread stack trace as the
                // inner exception.
                throw new Exception("Failure on the desktop thread", failure);
            }
        }

        private static string OpenFormTexts()
        {
            System.Text.StringBuilder texts = new System.Text.StringBuilder();
            try
            {
                // Read from the test thread while the desktop thread may still change the list; a
                // changed list ends the listing with what was gathered so far.
                foreach (Form form in Application.OpenForms)
                {
                    texts.Append(form.GetType().Name).Append(" '").Append(form.Text).Append("' ");
                    AppendTexts(form, texts);
                }
            }
            catch (InvalidOperationException)
            {
            }
            return texts.ToString();
        }

        /// <summary>Adds the texts of the text boxes of a form (e.g. an exception dialog).</summary>
        private static void AppendTexts(Control control, System.Text.StringBuilder texts)
        {
            if (control is TextBoxBase)
            {
                texts.Append(" [").Append(control.Text).Append("]");
            }
            foreach (Control child in control.Controls)
            {
                AppendTexts(child, texts);
            }
        }

        /// <summary>The user configuration directory of the default desktop.</summary>
        public static string UserConfigDirectory
        {
            // Read at call time, so it points into the temporary folder only while Run has the
            // variable set.
            get { return Path.Combine(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), "Callalor", "DDP", "ENG", "Config"); }
        }

        /// <summary>Processes the pending window messages.</summary>
        public static void Pump()
        {
            // Five rounds with short sleeps, about 50 ms in all, so messages posted while earlier
            // ones are handled are also processed.
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Processes window messages until the condition holds or the time is up.</summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds)
        {
            // The condition is tested before each round, so a condition that already holds returns
            // true without pumping.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Finds a desktop object of the shipped configuration by its access path.</summary>
        public static T Find<T>(ENGFrameWindow frame, string accessPath) where T : class
        {
            ENGConfigurationFileLoader loader = (ENGConfigurationFileLoader)frame.ConfigurationFileLoader;
            // Pools are searched in order; the first child at the path that is a T wins, and a
            // child of another type is passed over.
            foreach (DesktopObjectPool pool in loader.DesktopObjectPools)
            {
                T found = pool.FindChild(accessPath) as T;
                if (found != null)
                {
                    return found;
                }
            }
            // No pool holds a T at this path.
            throw new InvalidOperationException(accessPath + " is not in the configuration");
        }
    }
}
