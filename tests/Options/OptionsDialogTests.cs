/*
 * Drives the Options dialog on a desktop built in-process: OptionsDesktop registers the
 * configuration, persistence, pool and frame services with the process-wide ServiceManager and
 * then builds the option dialog manager, and disposing it drops the dialog and the temporary user
 * folder. Tests either open the dialog modeless through Open and set controls found by name, or
 * run the manager's modal ShowDialog while a WinForms timer works the form from inside its message
 * loop. Results are read back from the persistence manager or its file, so the tests follow values
 * from page controls through OK, Apply and Reset to storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.OptionDialogManager;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.OptionDialogService.Exceptions;
using Callalor.DDP.Tests.AboutBox;
using Callalor.DDP.Tests.DesktopFoundationLayer;
using Callalor.OptionsDialogApplication;
using Xunit;

namespace Callalor.DDP.Tests.Options
{
    /// <summary>
    /// A desktop of its own with the services the Options dialog uses (configuration files with
    /// the user folder in a temp folder, persistence, desktop-object pools, a frame manager) and
    /// the option dialog manager; the dialog is opened modeless so the test can drive it.
    /// </summary>
    internal sealed class OptionsDesktop : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this folder exists before the
        /// configuration file manager below is built; Dispose releases it last.
        /// </summary>
        private readonly TemporaryUserFolder _folder = new TemporaryUserFolder();
        private OptionDialogForm _dialog;

        public OptionsDesktop()
        {
            ConfigurationFiles = new DFLConfigurationFileManager("DDP.ENGAppSettings.xml");
            ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, ConfigurationFiles);
            Persistence = new DFLPersistenceManager(null);
            // The instance is not kept: it is created only for the effects of its constructor.
            new DFLDesktopObjectPoolManager();
            // The frame manager service is an InterfaceFake of IDesktopFrameManager given an empty
            // member dictionary.
            ServiceManager.GetInstance().RegisterService(DesktopFrameManagerService.GUID, InterfaceFake.Create(typeof(IDesktopFrameManager), new Dictionary<string, object>()));
            // Created after the services above are registered; the first test checks that the
            // manager is then found under OptionDialogManagerService.GUID.
            Manager = new OptionDialogManager.OptionDialogManager();
        }

        public DFLConfigurationFileManager ConfigurationFiles { get; private set; }
        public DFLPersistenceManager Persistence { get; private set; }
        public OptionDialogManager.OptionDialogManager Manager { get; private set; }
        public List<OptionFolder> Tree { get; private set; }

        /// <summary>
        /// Writes an options XML into the user's configuration folder, where it comes before the
        /// shipped one.
        /// </summary>
        public void WriteUserConfig(string name, string content)
        {
            File.WriteAllText(Path.Combine(ConfigurationFiles.UserConfigDirectoryPath, name), content);
        }

        /// <summary>
        /// Opens the dialog as the manager does, but modeless, at the given page; with the given
        /// tree instead of the one of the options XML.
        /// </summary>
        public OptionDialogForm Open(string defaultPage, List<OptionFolder> tree = null)
        {
            // Without a tree, the one from the options XML is loaded; Tree keeps it so that tests
            // can check names and order.
            Tree = tree ?? Manager.LoadOptionTree();
            _dialog = new OptionDialogForm();
            _dialog.Initialize(Tree);
            _dialog.SetDefaultPage(defaultPage);
            _dialog.PrepareShowDialog();
            // Show, unlike ShowDialog, does not block, and DoEvents lets the form handle its
            // pending messages before the test reads its controls.
            _dialog.Show();
            Application.DoEvents();
            return _dialog;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all nested children; Single throws unless exactly one control has the name,
            // so a renamed or duplicated control fails the test at once.
            return (T)root.Controls.Find(name, true).Single();
        }

        public static string Saved(string xml, string element)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            // Reads one child of the OptionsSettings root, for example ShowShortCutKeysInToolTips;
            // a missing element makes SelectSingleNode return null and InnerText throw.
            return document.SelectSingleNode("OptionsSettings/" + element).InnerText;
        }

        public void Dispose()
        {
            // One test disposes the dialog itself, so it is disposed here only while it is still
            // alive.
            if (_dialog != null && !_dialog.IsDisposed)
            {
                _dialog.Dispose();
            }
            _folder.Dispose();
        }
    }

    /// <summary>
    /// A page with a default button of its own.
    /// </summary>
    public class DefaultButtonPage : OptionPageBase
    {
        /// <summary>
        /// Returned as DefaultButton, so while this page is shown the dialog's AcceptButton is this
        /// button instead of OK.
        /// </summary>
        private readonly Button _search = new Button();

        public DefaultButtonPage()
        {
            Controls.Add(_search);
        }

        protected override IButtonControl DefaultButton
        {
            get { return _search; }
        }

        /// <summary>
        /// Empty: the page has no settings to load.
        /// </summary>
        protected override void LoadData()
        {
        }
    }

    [Collection("DFL user folder")]
    public class OptionsDialogTests
    {
        /// <summary>
        /// GUID of the page holding the controls showShortCutKeys, animation,
        /// textBoxItemsWindowMenu and showToolTips that most tests use.
        /// </summary>
        private const string LayoutPage = "{C1D3E5A7-2B4F-4C6D-8E0A-1B3C5D7E9F02}";

        [Fact]
        public void TheShippedTreeIsBuiltAndOkWritesTheLayoutPageToPersistence()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // Building the manager is enough for the service lookup to return this same
                // instance.
                Assert.Same(desktop.Manager, ServiceManager.GetInstance().QueryService(OptionDialogManagerService.GUID));
                OptionDialogForm dialog = desktop.Open(LayoutPage);

                // The shipped tree has two folders; the first page of the second folder, Shortcut
                // Keys, is selected again below.
                Assert.Equal(new[] { "Environment", "Keyboard" }, desktop.Tree.Select(f => ((IOptionNode)f).GetName()));
                Assert.Equal("Shortcut Keys", ((IOptionNode)desktop.Tree[1].OptionList[0]).GetName());
                // The page on display is the first control of the user panel.
                DFLLayoutControl page = Assert.IsType<DFLLayoutControl>(OptionsDesktop.Find<Panel>(dialog, "_userPanel").Controls[0]);

                OptionsDesktop.Find<CheckBox>(page, "showShortCutKeys").Checked = true;
                // Index 4 of the animation list is stored as Fade, and the 40 typed into the
                // window count comes back from persistence as 16, as asserted below.
                OptionsDesktop.Find<ComboBox>(page, "animation").SelectedIndex = 4;
                OptionsDesktop.Find<TextBox>(page, "textBoxItemsWindowMenu").Text = "40";
                // The shortcut page shows its node's name and description.
                TreeView tree = OptionsDesktop.Find<TreeView>(dialog, "_navigationPane");
                tree.SelectedNode = tree.Nodes[1].Nodes[0];
                Assert.Equal("Shortcut Keys", OptionsDesktop.Find<Label>(dialog, "lblHeadline").Text);
                OptionsDesktop.Find<Button>(dialog, "_btnOK").PerformClick();
                // PerformClick runs OK synchronously; DoEvents pumps the messages left by the
                // click before the form's state is read.
                Application.DoEvents();

                Assert.False(dialog.Visible);
                XmlDocument file = new XmlDocument();
                file.Load(desktop.Persistence.FileName);
                // Values written by OK read True, while the defaults in the next test read true,
                // and the comparisons are case-exact.
                Assert.Equal("True", file.SelectSingleNode("//OptionsSettings/ShowShortCutKeysInToolTips").InnerText);
                Assert.Equal("Fade", file.SelectSingleNode("//OptionsSettings/PopupAnimation").InnerText);
                Assert.Equal(16, desktop.Persistence.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10));
            }
        }

        [Fact]
        public void TheDefaultsStoredAtTheFirstOpeningLeaveThePersistenceFileReadable()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                desktop.Open(LayoutPage);
                // Flush writes what persistence holds to its file, so the defaults stored just by
                // opening the dialog can be read back from disk.
                desktop.Persistence.Flush();

                XmlDocument file = new XmlDocument();
                file.Load(desktop.Persistence.FileName);
                Assert.Equal("true", file.SelectSingleNode("//OptionsSettings/ShowToolTips").InnerText);
            }
        }

        [Fact]
        public void InTheModalDialogOkAppliesAChangeAndCancelDiscardsOneWithoutAsking()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // No question is asked: OK stores the toggled shortcut setting, off until now, as
                // True.
                Assert.Equal(0, ShowChangeAndClick(desktop, "_btnOK"));
                Assert.Equal("True", OptionsDesktop.Saved(desktop.Persistence.RestoreXMLInfo("A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818"), "ShowShortCutKeysInToolTips"));

                // This run toggles the stored True off and then cancels; the stored value stays
                // True and again no question is asked.
                Assert.Equal(0, ShowChangeAndClick(desktop, "_btnCancel"));
                Assert.Equal("True", OptionsDesktop.Saved(desktop.Persistence.RestoreXMLInfo("A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818"), "ShowShortCutKeysInToolTips"));
            }
        }

        /// <summary>
        /// Shows the dialog modal, as the Options action does; once it is up, the shortcut keys
        /// setting is switched and the button clicked. Returns how many questions were asked (each
        /// answered Yes).
        /// </summary>
        private static int ShowChangeAndClick(OptionsDesktop desktop, string button)
        {
            // questions counts the modal boxes answered; clicked makes sure the setting is toggled
            // and the button pressed only once, although the timer ticks on until ShowDialog
            // returns.
            int questions = 0;
            bool clicked = false;
            // A WinForms Timer ticks on the UI thread inside the modal loop that ShowDialog runs,
            // so its handler can work the dialog while ShowDialog below blocks.
            Timer driver = new Timer { Interval = 50 };
            driver.Tick += (s, e) =>
            {
                OptionDialogForm dialog = Application.OpenForms.OfType<OptionDialogForm>().FirstOrDefault(f => f.Visible);
                // Any other visible modal form is taken as a question box, and it is answered
                // before the dialog is touched again.
                Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !(f is OptionDialogForm));
                if (question != null)
                {
                    questions++;
                    // The & mnemonic marker is stripped so that Yes matches whether or not it has
                    // an access key.
                    question.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                }
                else if (dialog != null && !clicked)
                {
                    clicked = true;
                    CheckBox keys = OptionsDesktop.Find<CheckBox>(dialog, "showShortCutKeys");
                    keys.Checked = !keys.Checked;
                    // Clicked after this tick, so that the timer ticks on while a question is open.
                    dialog.BeginInvoke(new MethodInvoker(OptionsDesktop.Find<Button>(dialog, button).PerformClick));
                }
            };
            driver.Start();
            desktop.Manager.ShowDialog();
            // Reached only once ShowDialog has returned, that is after the dialog has closed.
            driver.Dispose();
            return questions;
        }

        [Fact]
        public void ApplyIsEnabledOnlyWhileAPageDiffersFromWhatWasSaved()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                OptionDialogForm dialog = desktop.Open(LayoutPage);
                Button apply = OptionsDesktop.Find<Button>(dialog, "_btnApply");
                CheckBox toolTips = OptionsDesktop.Find<CheckBox>(dialog, "showToolTips");
                TextBox count = OptionsDesktop.Find<TextBox>(dialog, "textBoxItemsWindowMenu");
                // On opening, every page matches what was saved, so Apply starts disabled.
                Assert.False(apply.Enabled);

                toolTips.Checked = !toolTips.Checked;
                Assert.True(apply.Enabled);
                // The second toggle returns to the saved value and Apply goes off again: it tracks
                // a difference from the saved value, not whether anything was edited.
                toolTips.Checked = !toolTips.Checked;
                Assert.False(apply.Enabled);

                count.Text = "12";
                Assert.True(apply.Enabled);
                // Apply saves 12 and takes 12 as the new saved value, so it disables itself again.
                apply.PerformClick();
                Assert.False(apply.Enabled);
                Assert.Equal(12, desktop.Persistence.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10));

                // After a save the count typed back to the saved value is no change.
                count.Text = "13";
                Assert.True(apply.Enabled);
                count.Text = "12";
                Assert.False(apply.Enabled);

                // A change whose save failed stays a change when another setting goes and comes
                // back; a folder where the persistence file is first written makes the save fail.
                OptionsDesktop.Find<CheckBox>(dialog, "showShortCutKeys").Checked = true;
                Directory.CreateDirectory(desktop.Persistence.FileName + ".tmp");
                List<Exception> reported = new List<Exception>();
                ExceptionReportEventHandler handler = args => reported.Add(args.Exception);
                // The failure has to reach ExceptionReport, because an exception thrown out of the
                // click would fail the test; the handler is removed in finally so it collects
                // nothing from later tests.
                ExceptionReport.ReportExceptionEvent += handler;
                try
                {
                    apply.PerformClick();
                }
                finally
                {
                    ExceptionReport.ReportExceptionEvent -= handler;
                }
                Assert.NotEmpty(reported);
                toolTips.Checked = !toolTips.Checked;
                toolTips.Checked = !toolTips.Checked;
                // After the failed save the shortcut change still counts, so toggling showToolTips
                // off and back on leaves Apply enabled.
                Assert.True(apply.Enabled);
            }
        }

        [Fact]
        public void ResetRestoresTheDefaultsAndALanguageChangeKeepsTheValues()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // Stores settings under the options GUID before opening so that the page loads
                // them: Fade selects index 4, and the other values differ from the defaults.
                desktop.Persistence.SaveXMLInfo("A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818",
                    "<OptionsSettings><AlwaysShowFullMenus>False</AlwaysShowFullMenus><ShowFullMenusOnHover>False</ShowFullMenusOnHover>"
                    + "<ShowToolTips>False</ShowToolTips><ShowShortCutKeysInToolTips>True</ShowShortCutKeysInToolTips><PopupAnimation>Fade</PopupAnimation></OptionsSettings>");
                OptionDialogForm dialog = desktop.Open(LayoutPage);
                ComboBox animation = OptionsDesktop.Find<ComboBox>(dialog, "animation");
                Assert.Equal(4, animation.SelectedIndex);

                // ReInitializeComponent rebuilds the dialog as a language change does; the values
                // and the disabled Apply must both survive it.
                dialog.ReInitializeComponent();
                Assert.Equal(4, animation.SelectedIndex);
                Assert.False(OptionsDesktop.Find<Button>(dialog, "_btnApply").Enabled);

                // The reset asks first; the question is answered Yes.
                Timer answer = new Timer { Interval = 50 };
                // The Reset click blocks in the question's modal loop; this timer finds that box
                // and answers Yes, stopping first so that it never clicks twice.
                answer.Tick += (s, e) =>
                {
                    Form question = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != dialog && f.Modal);
                    // Either lookup can come back empty on a tick before the question is up; the
                    // timer then tries again on the next tick.
                    Button yes = question == null ? null : question.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                    if (yes != null)
                    {
                        answer.Stop();
                        yes.PerformClick();
                    }
                };
                answer.Start();
                OptionsDesktop.Find<Button>(dialog, "_btnReset").PerformClick();
                answer.Dispose();

                // Defaults after Reset: animation index 1, tool tips on, shortcut keys off; these
                // differ from the stored values, so Apply turns on.
                Assert.Equal(1, animation.SelectedIndex);
                Assert.True(OptionsDesktop.Find<CheckBox>(dialog, "showToolTips").Checked);
                Assert.False(OptionsDesktop.Find<CheckBox>(dialog, "showShortCutKeys").Checked);
                Assert.True(OptionsDesktop.Find<Button>(dialog, "_btnApply").Enabled);
            }
        }

        [Fact]
        public void APageThatCannotBeCreatedShowsTheErrorControlAndTheNodeOrderFileOrdersTheTree()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // Every node borrows the resource base name and the tokens of the shipped layout
                // page, so only the GUIDs and the ControlName differ.
                const string node = "Assembly=\"DDP.EngineeringDesktop\" ResourceBaseName=\"Callalor.DDP.OptionDialogManager.OptionDialogManager\" NameToken=\"PageLayout\" DescriptionToken=\"PageLayoutDescription\"";
                // A user options file with folder A1 holding page A2, whose ControlName names no
                // type, followed by an empty folder B1.
                desktop.WriteUserConfig("DDP.OptionsDialog.xml", "<OptionsDialog DefaultPage=\"{00000000-0000-0000-0000-0000000000A2}\">"
                    + "<OptionFolder GUID=\"{00000000-0000-0000-0000-0000000000A1}\" " + node + ">"
                    + "<OptionPage GUID=\"{00000000-0000-0000-0000-0000000000A2}\" " + node + " ControlName=\"Callalor.DDP.NoSuchPage\" /></OptionFolder>"
                    + "<OptionFolder GUID=\"{00000000-0000-0000-0000-0000000000B1}\" " + node + " /></OptionsDialog>");
                // The node order file lists only B1, and writes its GUID in lower case.
                desktop.WriteUserConfig("DDP.OptionsDialogNodeOrder.xml", "<OptionsDialogNodeOrder><Node GUID=\"{00000000-0000-0000-0000-0000000000b1}\" /></OptionsDialogNodeOrder>");

                List<OptionFolder> tree = desktop.Manager.LoadOptionTree();
                // B1 comes first although it follows A1 in the options file, so its lower-case
                // GUID still matched; the unlisted A1 follows it.
                Assert.Equal(new[] { "{00000000-0000-0000-0000-0000000000B1}", "{00000000-0000-0000-0000-0000000000A1}" }, tree.Select(f => ((IOptionNode)f).GetGUID()));

                OptionDialogForm dialog = desktop.Open("{00000000-0000-0000-0000-0000000000A2}");
                // A2 cannot be created, so the user panel hosts an ErrorControl instead of the
                // page, and opening the dialog does not throw.
                Assert.IsType<ErrorControl>(OptionsDesktop.Find<Panel>(dialog, "_userPanel").Controls[0]);
            }
        }

        [Fact]
        public void APageWithoutADefaultButtonGivesEnterBackToOkAndAnErrorControlLeftIsReleased()
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // Hand-built tree passed to Open: A2 is DefaultButtonPage from this test assembly,
                // and A3 names no type, so it becomes an ErrorControl.
                OptionFolder folder = new OptionFolder { Guid = "{00000000-0000-0000-0000-0000000000A1}" };
                folder.OptionList.Add(new OptionPage { Guid = "{00000000-0000-0000-0000-0000000000A2}", Assembly = typeof(DefaultButtonPage).Assembly.FullName, ControlName = typeof(DefaultButtonPage).FullName });
                folder.OptionList.Add(new OptionPage { Guid = "{00000000-0000-0000-0000-0000000000A3}", Assembly = "DDP.EngineeringDesktop", ControlName = "Callalor.DDP.NoSuchPage" });
                OptionDialogForm dialog = desktop.Open("{00000000-0000-0000-0000-0000000000A2}", new List<OptionFolder> { folder });
                Panel userPanel = OptionsDesktop.Find<Panel>(dialog, "_userPanel");
                TreeView tree = OptionsDesktop.Find<TreeView>(dialog, "_navigationPane");
                // The page's own button, its first child, is the dialog's AcceptButton while A2 is
                // shown.
                Assert.Same(userPanel.Controls[0].Controls[0], dialog.AcceptButton);

                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                ErrorControl error = Assert.IsType<ErrorControl>(userPanel.Controls[0]);
                // The ErrorControl offers no default button, so Enter goes back to OK.
                Assert.Same(OptionsDesktop.Find<Button>(dialog, "_btnOK"), dialog.AcceptButton);

                // Neither the ErrorControl left for another page nor the one closed with the
                // dialog still hears culture changes.
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                // Leaving A3 and coming back builds a new ErrorControl: error is the one left
                // behind, and closed is the one disposed with the dialog.
                ErrorControl closed = (ErrorControl)userPanel.Controls[0];
                dialog.Dispose();
                // Reads the private UICultureChanged delegate field of the GlobalResourceManager
                // instance; null means there are no listeners at all.
                Delegate listeners = (Delegate)typeof(GlobalResourceManager).GetField("UICultureChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GlobalResourceManager.GetInstance());
                Assert.DoesNotContain(listeners == null ? new Delegate[0] : listeners.GetInvocationList(), d => d.Target == error || d.Target == closed);
            }
        }

        [Theory]
        [InlineData(null, null, typeof(OptionsDialogXmlFileException))]
        [InlineData("<OptionsDialog><OptionPage /></OptionsDialog>", null, typeof(OptionDialogXMLValidationException))]
        [InlineData("<OptionsDialog />", "<OptionsDialogNodeOrder>", typeof(OptionsDialogNodeOrderFileException))]
        public void AFaultyOptionsFileRaisesItsOwnException(string options, string nodeOrder, Type expected)
        {
            using (OptionsDesktop desktop = new OptionsDesktop())
            {
                // The case files go into a subfolder of the user directory, and only the fake
                // below hands out their paths.
                string folder = Path.Combine(desktop.ConfigurationFiles.UserDirectoryPath, "faulty");
                Directory.CreateDirectory(folder);
                Dictionary<string, string> files = new Dictionary<string, string> { { "DDP.OptionsDialog.xml", options }, { "DDP.OptionsDialogNodeOrder.xml", nodeOrder } };
                // Writes the named file on request and returns its path, or returns null when the
                // case gives no content for it, as when the options file is missing.
                Func<string, string> find = name =>
                {
                    if (files[name] == null)
                    {
                        return null;
                    }
                    File.WriteAllText(Path.Combine(folder, name), files[name]);
                    return Path.Combine(folder, name);
                };
                // Replaces the configuration file manager service with a fake whose
                // GetConfigurationFile is find; the schema directory of the real manager is passed
                // through.
                ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, InterfaceFake.Create(typeof(IConfigurationFileManager), new Dictionary<string, object>
                {
                    { "GetConfigurationFile", find },
                    { "SchemaDirectoryPath", desktop.ConfigurationFiles.SchemaDirectoryPath },
                }));

                // ThrowsAny accepts any DDPOptionApplicationException subclass, and IsType then
                // demands the exact type of the case: no options file, a page directly under the
                // root, or an unclosed node order file.
                Exception e = Assert.ThrowsAny<DDPOptionApplicationException>(() => desktop.Manager.ShowDialog());
                Assert.IsType(expected, e);
            }
        }
    }
}
