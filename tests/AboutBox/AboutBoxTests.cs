/*
 * Drives the about box manager, the DDPAboutBox dialog, its file info and copy dialogs and the
 * system info service against an AboutBoxEnvironment of its own per test: each test writes about
 * XMLs into the temporary configuration folder, builds the object under test and checks the lists,
 * dialogs and reports that result. Private controls and handlers are reached by reflection through
 * Field and Click, so renaming such a field or handler breaks these tests. Modal dialogs raised by
 * the code under test are caught and closed by AboutBoxEnvironment.WhileModal, whose timer keeps
 * running on the UI message loop while the start action blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;

using Callalor.DDP.AboutBoxManager;
using AboutManager = Callalor.DDP.AboutBoxManager.AboutBoxManager;
using Callalor.DDP.CoreServices;
using Callalor.DDP.CoreServices.SystemInfoService;
using Callalor.DDP.ProgressBar;
using Xunit;

namespace Callalor.DDP.Tests.AboutBox
{
    /// <summary>
    /// The about box on the about XMLs read by the system info loader, its file info,
    /// its copy report, and the system info core service.
    /// </summary>
    public class AboutBoxTests
    {
        /// <summary>
        /// GetField gives null for an unknown name, so a renamed field fails here as a
        /// NullReferenceException rather than as an assertion.
        /// </summary>
        private static object Field(object form, string name)
        {
            return form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Invokes the private handler directly, with the form as sender and EventArgs.Empty, so it
        /// runs even when the button is disabled; an exception inside the handler arrives wrapped
        /// in a TargetInvocationException.
        /// </summary>
        private static void Click(Form form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>
        /// Compares by each item's ToString, that is, by the text the list box shows; anything
        /// other than a ListBox throws InvalidCastException.
        /// </summary>
        private static string[] ListItems(object listBox)
        {
            return ((ListBox)listBox).Items.Cast<object>().Select(item => item.ToString()).ToArray();
        }

        /// <summary>
        /// Two about XMLs: the main ENG file in the configuration folder and one in the subfolder
        /// More that lists Stubs.dll again plus the exe with advanced set to 1.
        /// </summary>
        [Fact]
        public void AboutXmls_GiveMainComponentAndComponents_AdvancedOnesOnlyWhenShown()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath,
                    new[] { env.StubsPath }, new[] { "Missing.dll", "true" }));
                // Found in a subfolder too; Stubs.dll again is listed once.
                Directory.CreateDirectory(Path.Combine(env.ConfigDir, "More"));
                env.WriteConfig(Path.Combine("More", "DDP.AboutMore.xml"), AboutBoxEnvironment.AboutXml(null,
                    new[] { env.StubsPath }, new[] { env.ExePath, "1" }));

                AboutManager manager = new AboutManager();
                // The environment registers an ENG desktop frame manager; this caption is the one
                // expected for that desktop.
                Assert.Equal("Engineering Desktop", manager.MainComponent.GetAboutBoxInfo(0));
                Assert.NotNull(manager.MainComponent.MainImage);
                DDPAssemblyComponentInfo[] components = manager.Components.Cast<DDPAssemblyComponentInfo>().ToArray();
                // Exactly two entries are expected, Stubs.dll (not advanced) and Missing.dll
                // (advanced), so neither the repeated Stubs.dll nor the exe entry from the
                // subfolder file may add one.
                Assert.Equal(new[] { false, true }, components.Select(c => c.Advanced).ToArray());
                // Index 1 is Missing.dll, which has no file behind it.
                Assert.False(components[1].IsValid);

                using (DDPAboutBox box = new DDPAboutBox(manager))
                {
                    object productList = Field(box, "productList");
                    // The valid assembly is listed by its name without extension, the missing one
                    // by the file name as written; the first click adds the advanced entry and the
                    // second removes it again.
                    Assert.Equal(new[] { "Stubs" }, ListItems(productList));
                    Click(box, "AdvancedBtn_Click");
                    Assert.Equal(new[] { "Stubs", "Missing.dll" }, ListItems(productList));
                    Click(box, "AdvancedBtn_Click");
                    Assert.Equal(new[] { "Stubs" }, ListItems(productList));
                }
            }
        }

        [Fact]
        public void FileInfo_ListsTheFilesOfTheAssociatedFileList()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                string fileList = Path.Combine(env.Root, "FileList.xml");
                // Four entries: the exe by full path, the schema file by bare name (the
                // environment's output folder holds the schemas), and two names with nothing on
                // disk behind them.
                File.WriteAllText(fileList, "<DDP><FileList><File location=\"" + env.ExePath + "\" /><File location=\"DDP.AboutBox.xsd\" />"
                    + "<File location=\"Missing.File.dll\" /><File location=\"Some.ProgID\" /></FileList></DDP>");
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath, new[] { env.StubsPath, null, null, fileList }));

                using (DDPAboutBox box = new DDPAboutBox(new AboutManager()))
                {
                    string[] files = null;
                    string[] details = null;
                    // The start action blocks while the file info dialog is modal, so the values
                    // are copied inside the callback before Close and asserted only afterwards; if
                    // the dialog never shows, files stays null and the first assertion fails.
                    AboutBoxEnvironment.WhileModal(f => f is DDPFileInfo, dialog =>
                    {
                        files = ListItems(Field(dialog, "componentList"));
                        details = ((ListView)Field(dialog, "fileInformation")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                        dialog.Close();
                    }, () => Click(box, "FileInfoBtn_Click"));

                    // The assembly with its full path; plain files, present or not, by their name.
                    Assert.Equal(new[] { env.ExePath, "DDP.AboutBox.xsd", "Missing.File.dll", "Some.ProgID" }, files);
                    // The captions of the detail list's rows, in order.
                    Assert.Equal(new[] { "File", "FileVersion", "Date" }, details);
                }
                FileListLoader loader = new FileListLoader();
                loader.LoadFileList(fileList);
                // Loaded directly, the same list gives validity in file order: only the exe and
                // the schema file exist.
                Assert.Equal(new[] { true, true, false, false }, loader.GetComponents().Select(c => c.IsValid).ToArray());
            }
        }

        [Fact]
        public void ExtraInfoAssemblyWhoseTypesCannotBeRead_IsReported_AndTheAboutBoxStillOpens()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                // The extra info class derives from a class of an assembly that is not there.
                string missingDir = Directory.CreateDirectory(Path.Combine(env.Root, "missing")).FullName;
                // The base assembly is saved into a folder of its own under Root, apart from the
                // configuration folder that receives Plugin.dll, so the plugin's one type derives
                // from a class whose assembly is not beside it.
                AssemblyBuilder missing = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("MissingBase"), AssemblyBuilderAccess.Save, missingDir);
                TypeBuilder baseType = missing.DefineDynamicModule("MissingBase.dll", "MissingBase.dll").DefineType("MissingBase", TypeAttributes.Public);
                baseType.CreateType();
                missing.Save("MissingBase.dll");
                AssemblyBuilder plugin = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Plugin"), AssemblyBuilderAccess.Save, env.ConfigDir);
                plugin.DefineDynamicModule("Plugin.dll", "Plugin.dll").DefineType("PluginExtraInfo", TypeAttributes.Public, baseType).CreateType();
                plugin.Save("Plugin.dll");
                // No main component; the single component names the plugin and its type as extra
                // info.
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(null, new[] { Path.Combine(env.ConfigDir, "Plugin.dll"), null, "PluginExtraInfo" }));

                bool reported = false;
                DDPAboutBox box = null;
                // The dialog is built inside the start action because the message box is expected
                // during construction; the test passes only if a message box was seen and the
                // extra info button ended up disabled.
                AboutBoxEnvironment.WhileModal(AboutBoxEnvironment.IsMessageBox, dialog =>
                {
                    reported = true;
                    dialog.Close();
                }, () => box = new DDPAboutBox(new AboutManager()));
                using (box)
                {
                    Assert.True(reported);
                    Assert.False(((Button)Field(box, "ExtraInfoBtn")).Enabled);
                }
            }
        }

        [Fact]
        public void CopyInfo_WritesTheReportWithItsSections_AndPutsItOnTheClipboard()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath, new[] { env.StubsPath }, new[] { "Missing.dll", "true" }));
                // Path of the report file that the test waits for.
                string reportPath = Path.Combine(env.UserDir, "Temp", "VersionInfo.txt");
                using (DDPAboutBox box = new DDPAboutBox(new AboutManager()))
                {
                    // The callback below loops on Application.DoEvents, which raises further timer
                    // ticks inside it; WhileModal sets its handled flag before calling onDialog,
                    // so those ticks do not enter the callback again.
                    box.Show();
                    bool shown = false;
                    // The dialog runs the report as its progress bar job and closes itself; the UI
                    // thread stays busy meanwhile, as on a desktop in use.
                    AboutBoxEnvironment.WhileModal(f => f is DDPCopyInfoProgress, dialog =>
                    {
                        shown = true;
                        DateTime until = DateTime.Now.AddSeconds(60);
                        // Waits at most 60 seconds for the report; if it never appears,
                        // ReadAllText below throws FileNotFoundException.
                        while (!File.Exists(reportPath) && DateTime.Now < until)
                        {
                            Application.DoEvents();
                        }
                    }, () => Click(box, "CopyBtn_Click"));
                    Assert.True(shown);
                }
                string report = File.ReadAllText(reportPath);
                // A paste gets the report.
                Assert.Equal(report, Clipboard.GetText());
                string[] headers = { "Main Component", "Products and Components", "Win32_ComputerSystem", "Win32_Processor",
                    "Win32_OperatingSystem", "Files in " + env.ConfigDir, "Files in " + env.BinPath };
                // Each header must be followed by CRLF, a line of '=' as long as the header and
                // CRLF; for Win32_Processor that is 15 equals signs. A missing header gives -1,
                // and the sorted-order check then requires the sections to appear in the order
                // listed.
                int[] positions = headers.Select(h => report.IndexOf(h + "\r\n" + new string('=', h.Length) + "\r\n", StringComparison.Ordinal)).ToArray();
                Assert.DoesNotContain(-1, positions);
                Assert.Equal(positions.OrderBy(p => p), positions);
                Assert.Contains("[" + env.StubsPath + "]", report);
                // A relative assembly name is expected in the report as resolved against BinPath.
                Assert.Contains("[" + Path.Combine(env.BinPath, "Missing.dll") + "]", report);
                // The label File is padded to ten characters, four letters plus six spaces, before
                // the file name.
                Assert.Contains("File      DDP.ENGAbout.xml\r\n", report);

                // Run without a worker, the job closes its dialog too when it is done.
                using (DDPCopyInfoProgress progress = new DDPCopyInfoProgress(new ArrayList(), new ArrayList()))
                {
                    // With empty lists and a ProgressBarThreadData over null, CopyInformation is
                    // called on the test thread itself and is still expected to dispose the dialog
                    // when done.
                    Assert.True(progress.StartProgressBar());
                    progress.CopyInformation(null, new ProgressBarThreadData(null));
                    Assert.True(progress.IsDisposed);
                }
            }
        }

        [Fact]
        public void SystemInfoService_BuildsTheReportWithProgress()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath, new[] { env.StubsPath }, new[] { "Missing.dll", "true" }));
                // Obtained through the core service manager, so the handler is removed in finally
                // to keep it off the service even when GetSystemInfo throws.
                SystemInfoService service = (SystemInfoService)CoreServiceManager.GetInstance().LoadCoreService(SystemInfoService.GUID);
                List<ProgressEventArgs> steps = new List<ProgressEventArgs>();
                ProgressStatusEventHandler handler = (sender, e) => steps.Add(e);
                service.ProgressStatus += handler;
                string report;
                try
                {
                    report = service.GetSystemInfo();
                }
                finally
                {
                    service.ProgressStatus -= handler;
                }

                Assert.StartsWith("Main Component\r\n", report);
                Assert.Contains("Products and Components\r\n", report);
                Assert.Contains("Files in " + env.ConfigDir + "\r\n", report);
                Assert.Contains("Files in " + env.BinPath + "\r\n", report);
                // Each section runs its steps up to 1: components (files, then entries), then files.
                Assert.Equal(SystemInfoSection.Components, steps.First().Section);
                Assert.Equal(SystemInfoSection.Files, steps.Last().Section);
                Assert.Equal(1f, steps.Last(s => s.Section == SystemInfoSection.Components).Progress);
                Assert.Equal(1f, steps.Last().Progress);
                // Every reported step lies in the range above 0 up to 1; a step at 0 fails the
                // test.
                Assert.True(steps.All(s => s.Progress > 0 && s.Progress <= 1));
            }
        }

        [Theory]
        [InlineData(SystemInfoSection.Components)]
        [InlineData(SystemInfoSection.Files)]
        public void SystemInfoService_CancelledInASection_GivesNoReport(SystemInfoSection section)
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath, new[] { env.StubsPath }));
                SystemInfoService service = new SystemInfoService();
                // -1 means the chosen section has not been seen yet; the first step of that
                // section sets Cancel and starts counting, and every later step adds one. If the
                // section never reports, the count stays -1 and the last assertion fails.
                int stepsAfterCancel = -1;
                service.ProgressStatus += (sender, e) =>
                {
                    if (stepsAfterCancel >= 0)
                    {
                        stepsAfterCancel++;
                    }
                    else if (e.Section == section)
                    {
                        e.Cancel = true;
                        stepsAfterCancel = 0;
                    }
                };
                Assert.Equal(string.Empty, service.GetSystemInfo());
                // Zero further steps: cancelling is expected to stop progress reports at once,
                // with an empty report.
                Assert.Equal(0, stepsAfterCancel);
            }
        }

        [Fact]
        public void InvalidAboutXml_IsReportedWithAllItsErrors_AndSkipped()
        {
            using (AboutBoxEnvironment env = new AboutBoxEnvironment())
            {
                env.WriteConfig("DDP.ENGAbout.xml", AboutBoxEnvironment.AboutXml(env.ExePath, new[] { env.StubsPath }));
                string invalid = env.WriteConfig("DDP.AboutInvalid.xml",
                    "<DDP><AboutBoxInfo><Components><Component advanced=\"true\" /><Unknown /></Components></AboutBoxInfo></DDP>");
                List<string> messages = new List<string>();
                AboutManager manager = null;
                AboutBoxEnvironment.WhileModal(AboutBoxEnvironment.IsMessageBox, box =>
                {
                    messages.Add(AboutBoxEnvironment.MessageBoxText(box));
                    box.Close();
                }, () => manager = new AboutManager());

                // Assert.Single requires exactly one message box for the file, carrying both
                // errors, and the valid ENG file is still loaded on its own.
                string message = Assert.Single(messages);
                Assert.Contains(invalid, message);
                // Both schema errors, collected by the validation handler.
                Assert.Contains("assembly", message);
                Assert.Contains("Unknown", message);
                Assert.Equal(new[] { env.StubsPath }, manager.Components.Cast<DDPAssemblyComponentInfo>().Select(c => c.File).ToArray());
            }
        }
    }
}
