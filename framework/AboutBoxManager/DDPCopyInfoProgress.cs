/*
 * Builds a text report while a two-bar progress dialog is shown. The report holds component
 * details, system information, and file listings of the config and bin folders. It is put on the
 * clipboard, written to VersionInfo.txt in the user Temp folder, and opened in Notepad.
 * StartProgressBar must build the progress control before the window handle exists, because
 * OnHandleCreated subscribes CopyInformation to that control's thread job. CopyInformation fills
 * the shared _strBld and checks ThreadCancelled between phases. When it finishes it closes the
 * form, and OnClosed unsubscribes and destroys the progress control. The first bar counts four
 * phases; the second bar shows 0 to 100 within a phase.
 */
namespace Callalor.DDP.AboutBoxManager
{
    using Microsoft.Samples;
    using Callalor.DDP.CoreServices;
    using Callalor.DDP.DesktopServices.ConfigurationFileManager;
    using Callalor.DDP.FoundationObjects.Exceptions;
    using Callalor.DDP.FoundationObjects.Services;
    using Callalor.DDP.ProgressBar;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    public class DDPCopyInfoProgress : Form
    {
        /// <summary>
        /// Short-lived STA thread that only sets the clipboard; CopyInformation's finally block and
        /// Dispose abort it if it is still referenced.
        /// </summary>
        private Thread _clipboardThread;
        private readonly IConfigurationFileManager _manager;
        private ArrayList _advancedComponentInfos;
        private Button btnCancel;
        /// <summary>
        /// A new Guid makes the name unique per dialog, so each instance creates and destroys only
        /// its own control in the progress bar manager.
        /// </summary>
        private readonly string _copyInfoGenerateReportDialogProgressBarName;
        private IProgressBarManager _progressBarManager;
        /// <summary>
        /// Set by OnClosed and at the end of CopyInformation; ThreadCancelled reads it only when no
        /// worker is attached.
        /// </summary>
        private bool _endThread;
        private IProgressBarThread _progressThread;
        private ProgressBarThreadData _progressThreadData;
        private IProgressBar _progressBar;
        private Panel panelProgress;
        private Microsoft.Samples.LocalizationFilter localizationFilter;
        private TextBox lblPath;
        private Label labelPath;
        private Panel panelBackground;
        private PictureBox pictureBox;
        private Label labelInfo;
        private ArrayList _normalComponentInfos;
        private DDPAssemblyComponentInfo _mainComponent;
        /// <summary>
        /// Report text built by CopyInformation, then read by CopyClipboard and by the file write.
        /// </summary>
        private StringBuilder _strBld;
        private Container components;
        /// <summary>
        /// Phase captions are loaded once per instance and shown in the second label as each phase
        /// starts.
        /// </summary>
        private readonly string _getTheSystemInfo = AboutBoxManager.LoadString("Get the system info");
        private readonly string _getTheConfigFolderFiles = AboutBoxManager.LoadString("Get the config folder files");
        private readonly string _getTheRuntimeFolderFiles = AboutBoxManager.LoadString("Get the runtime folder files");

        public DDPCopyInfoProgress(ArrayList normalComponentInfos, ArrayList advancedComponentInfos)
        {
            // The name is assigned before InitializeComponent, so it exists before any progress
            // control can be created.
            this._copyInfoGenerateReportDialogProgressBarName = "CopyInfoProgressBar_" + Guid.NewGuid();
            this._normalComponentInfos = new ArrayList();
            this._advancedComponentInfos = new ArrayList();
            this.InitializeComponent();
            this._normalComponentInfos = normalComponentInfos;
            this._advancedComponentInfos = advancedComponentInfos;
            // Throws when no configuration manager is registered, so the dialog can never exist
            // without _manager.
            this._manager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (this._manager == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }
            string validDirectory = Path.Combine(this._manager.UserDirectoryPath, "Temp");
            // Makes sure Temp exists before the report file is written there.
            this._manager.CheckAndCreateValidDirectory(validDirectory);
            validDirectory = Path.Combine(validDirectory, "VersionInfo.txt");
            // Tag keeps the full path used for writing and opening the file; Text may be shortened
            // for display.
            this.lblPath.Tag = validDirectory;
            this.lblPath.Text = this.lblPath.Tag.ToString();
            // Keeps the first 3 and last 71 characters with "..." between them, giving 77
            // characters. For example, a 100-character path loses 26 characters starting at index
            // 3.
            if (80 < this.lblPath.Text.Length)
            {
                this.lblPath.Text = this.lblPath.Text.Remove(3, this.lblPath.Text.Length - 74).Insert(3, "...");
            }
        }

        /// <summary>
        /// With a main component set, the report opens with a "Main Component" section ahead of the
        /// other sections.
        /// </summary>
        internal DDPCopyInfoProgress(ArrayList normalComponentInfos, ArrayList advancedComponentInfos, DDPAssemblyComponentInfo mainComponent) : this(normalComponentInfos, advancedComponentInfos)
        {
            this._mainComponent = mainComponent;
        }

        private static void AddCRLF(StringBuilder strBld)
        {
            strBld.Append("\r\n");
        }

        /// <summary>
        /// Writes the header, a line break, then a row of '=' as long as the header. For example,
        /// "Main Component" (14 characters) gets 14 '='. Every call here passes false, so no blank
        /// line is written first.
        /// </summary>
        private static void AddHeader(bool newLineStart, string header, StringBuilder strBld)
        {
            if (newLineStart)
            {
                AddCRLF(strBld);
            }
            strBld.Append(header);
            AddCRLF(strBld);
            strBld.Append('=', header.Length);
            AddCRLF(strBld);
        }

        private void CopyClipboard()
        {
            try
            {
                // copy=true keeps the text on the clipboard after this thread ends. The call is
                // tried 5 times, 100 ms apart. A failure is swallowed so the file is still
                // written. Mono: set on this form's UI thread; set from another thread while the
                // UI thread runs its loop, GTK's window can end up owning the clipboard, and it
                // answers no paste, so a later paste hangs.
                base.Invoke(new MethodInvoker(delegate { Clipboard.SetDataObject(this._strBld.ToString(), true, 5, 100); }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handler for the progress thread's job; e carries the worker whose CancellationPending is
        /// polled. Each phase runs only if no cancellation has been seen, so a cancelled run skips
        /// the clipboard, the file, and Notepad.
        /// </summary>
        public void CopyInformation(object sender, ProgressBarThreadData e)
        {
            this._progressThreadData = e;
            // Reset so a new run without a worker is not seen as cancelled from an earlier close.
            this._endThread = false;
            try
            {
                // A fresh builder per run, so a repeated job does not append to an older report.
                this._strBld = new StringBuilder();
                if (!this.ThreadCancelled && (this._mainComponent != null))
                {
                    AddHeader(false, "Main Component", this._strBld);
                    this._strBld.Append(this._mainComponent.GetFormattedInfo(true));
                    AddCRLF(this._strBld);
                }
                if (!this.ThreadCancelled)
                {
                    AddHeader(false, "Products and Components", this._strBld);
                }
                if (!this.ThreadCancelled)
                {
                    this.GetNormalComponentInfo();
                }
                if (!this.ThreadCancelled)
                {
                    this.GetAdvancedComponentInfo();
                }
                if (!this.ThreadCancelled)
                {
                    this.PerformNextStep(_getTheSystemInfo);
                }
                if (!this.ThreadCancelled)
                {
                    this.GetSystemInformations();
                }
                if (!this.ThreadCancelled)
                {
                    this.PerformNextStep(_getTheConfigFolderFiles);
                    // Pauses 200 ms after the phase caption changes, before the config folder is
                    // listed.
                    Thread.Sleep(0xc8);
                }
                if (!this.ThreadCancelled)
                {
                    this.GetConfigFileInformations();
                }
                if (!this.ThreadCancelled)
                {
                    this.PerformNextStep(_getTheRuntimeFolderFiles);
                    Thread.Sleep(0xc8);
                }
                if (!this.ThreadCancelled)
                {
                    this.GetRuntimeFileInformations();
                }
                if (!this.ThreadCancelled)
                {
                    // Join blocks this job until the clipboard step returns, so the file write
                    // below always follows the copy attempt.
                    this._clipboardThread = new Thread(new ThreadStart(this.CopyClipboard));
                    this._clipboardThread.SetApartmentState(ApartmentState.STA);
                    this._clipboardThread.IsBackground = true;
                    this._clipboardThread.Name = "CopyClipboard";
                    this._clipboardThread.Start();
                    this._clipboardThread.Join();
                }
                if (!this.ThreadCancelled)
                {
                    // Overwrites any earlier report, because append is false.
                    using (StreamWriter writer = new StreamWriter(this.lblPath.Tag.ToString(), false))
                    {
                        writer.Write(this._strBld.ToString());
                    }
                    // The fourth and last first-bar step, bringing bar 0 to its maximum of 4 after
                    // the three PerformNextStep calls.
                    this.SetFirstBarStep();
                    try
                    {
                        // The full path from Tag is used, not the possibly shortened display text.
                        Process.Start("notepad.exe", this.lblPath.Tag.ToString());
                    }
                    catch (Win32Exception)
                    {
                        // No notepad.exe off Windows (Mono): the report stays in the file and on the clipboard.
                    }
                }
            }
            finally
            {
                // Also runs when a phase throws, so the dialog still closes on an error. From
                // another thread with a live handle, the close is posted to the UI thread;
                // otherwise Close runs directly.
                if (!this.ThreadCancelled)
                {
                    if (base.InvokeRequired && base.IsHandleCreated)
                    {
                        base.BeginInvoke(new OnThreadExitEvent(this.OnThreadExit));
                    }
                    else
                    {
                        this.OnThreadExit();
                    }
                }
                // Marks completion once the close is asked for. ThreadCancelled falls back to this
                // flag when no worker is attached.
                this._endThread = true;
                if (this._clipboardThread != null)
                {
                    this._clipboardThread.Abort();
                }
                this._clipboardThread = null;
            }
        }

        /// <summary>
        /// Besides the designer components, aborts the clipboard thread if it is still referenced.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._clipboardThread != null)
                {
                    this._clipboardThread.Abort();
                }
                this._clipboardThread = null;
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A null list skips the whole section, including the bar update. A cancel inside the loop
        /// still appends the trailing break and sets the second bar to 100.
        /// </summary>
        private void GetAdvancedComponentInfo()
        {
            if (this._advancedComponentInfos != null)
            {
                foreach (DDPComponentInfo info in this._advancedComponentInfos)
                {
                    if (this.ThreadCancelled)
                    {
                        break;
                    }
                    this._strBld.Append(info.GetFormattedInfo(true));
                    AddCRLF(this._strBld);
                }
                AddCRLF(this._strBld);
                this.SetSecondBarValue(100);
            }
        }

        /// <summary>
        /// Lists only the top-level files of the config folder. Each file gives File, Size and Date
        /// lines plus a blank line. A cancel returns at once and leaves the section partial.
        /// </summary>
        private void GetConfigFileInformations()
        {
            if (!this.ThreadCancelled)
            {
                AddHeader(false, "Files in " + this._manager.ConfigDirectoryPath, this._strBld);
                string configDirectoryPath = this._manager.ConfigDirectoryPath;
                string[] files = Directory.GetFiles(configDirectoryPath);
                int maxLen = -1;
                // The width comes from the longest label, "Version" (7), plus 3, so every label
                // pads to 10 columns, e.g. "Size      1234". The runtime section uses the same
                // width, so both sections line up.
                maxLen = Math.Max("File".Length, maxLen);
                maxLen = Math.Max("Size".Length, maxLen);
                maxLen = Math.Max("Date".Length, maxLen);
                maxLen = Math.Max("Version".Length, maxLen);
                maxLen += 3;
                // The step is 100 / file count. For example, 4 files give 25, so the bar shows 0,
                // 25, 50, 75, because it is set before each increment. With zero files the loop
                // never runs.
                double dStep = 1.0 / (files.Length / 100.0);
                double dBarValue = 0.0;
                foreach (string file in files)
                {
                    if (this.ThreadCancelled)
                    {
                        return;
                    }
                    FileInfo info = new FileInfo(file);
                    string line = "File";
                    line = line.PadRight(maxLen, ' ');
                    line = line + info.Name;
                    this._strBld.Append(line);
                    AddCRLF(this._strBld);
                    line = "Size";
                    line = line.PadRight(maxLen, ' ');
                    line = line + info.Length;
                    this._strBld.Append(line);
                    AddCRLF(this._strBld);
                    line = "Date";
                    line = line.PadRight(maxLen, ' ');
                    line = (line + info.LastWriteTime.ToShortDateString()) + " " + info.LastWriteTime.ToShortTimeString();
                    this._strBld.Append(line);
                    AddCRLF(this._strBld);
                    AddCRLF(this._strBld);
                    this.SetSecondBarValue(Convert.ToInt32(Math.Round(dBarValue)));
                    dBarValue += dStep;
                }
            }
        }

        /// <summary>
        /// Same layout as the advanced list, but leaves the second bar at 50.
        /// </summary>
        private void GetNormalComponentInfo()
        {
            if ((this._normalComponentInfos != null) && !this.ThreadCancelled)
            {
                foreach (DDPComponentInfo info in this._normalComponentInfos)
                {
                    if (this.ThreadCancelled)
                    {
                        break;
                    }
                    this._strBld.Append(info.GetFormattedInfo(true));
                    AddCRLF(this._strBld);
                }
                AddCRLF(this._strBld);
                this.SetSecondBarValue(50);
            }
        }

        /// <summary>
        /// Like the config listing, but for the bin folder and with a Version line taken from each
        /// file's version resource. A file without one gets an empty value after the label.
        /// </summary>
        private void GetRuntimeFileInformations()
        {
            if (!this.ThreadCancelled)
            {
                string binPath = this._manager.BinPath;
                AddHeader(false, "Files in " + binPath, this._strBld);
                string[] files = Directory.GetFiles(binPath);
                int maxLen = -1;
                maxLen = Math.Max("File".Length, maxLen);
                maxLen = Math.Max("Size".Length, maxLen);
                maxLen = Math.Max("Date".Length, maxLen);
                maxLen = Math.Max("Version".Length, maxLen);
                maxLen += 3;
                double dStep = 1.0 / (files.Length / 100.0);
                double dBarValue = 0.0;
                foreach (string file in files)
                {
                    if (this.ThreadCancelled)
                    {
                        return;
                    }
                    FileInfo info = new FileInfo(file);
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
                    string line = "File";
                    line = line.PadRight(maxLen, ' ');
                    this._strBld.Append(line);
                    this._strBld.Append(info.Name);
                    AddCRLF(this._strBld);
                    line = "Version";
                    line = line.PadRight(maxLen, ' ');
                    this._strBld.Append(line);
                    this._strBld.Append(versionInfo.FileVersion);
                    AddCRLF(this._strBld);
                    line = "Date";
                    line = line.PadRight(maxLen, ' ');
                    this._strBld.Append(line);
                    this._strBld.Append(info.LastWriteTime.ToShortDateString());
                    this._strBld.Append(" ");
                    this._strBld.Append(info.LastWriteTime.ToShortTimeString());
                    AddCRLF(this._strBld);
                    AddCRLF(this._strBld);
                    this.SetSecondBarValue(Convert.ToInt32(Math.Round(dBarValue)));
                    dBarValue += dStep;
                }
            }
        }

        /// <summary>
        /// Sets the second bar to 33 after gathering, then 66 and 100 after appending; the 66 is
        /// replaced at once.
        /// </summary>
        private void GetSystemInformations()
        {
            DDPSystemInfo info = new DDPSystemInfo();
            info.GatherSystemInfo();
            this.SetSecondBarValue(0x21);
            this._strBld.Append(info.GetFormattedInfo());
            AddCRLF(this._strBld);
            this.SetSecondBarValue(0x42);
            this.SetSecondBarValue(100);
        }

        /// <summary>
        /// Designer layout: the texts, sizes and positions come from the form's resources.
        /// btnCancel is both the CancelButton and DialogResult.Cancel, and there is no control box,
        /// so the only visible way out is Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DDPCopyInfoProgress));
            this.btnCancel = new Button();
            this.panelProgress = new Panel();
            this.lblPath = new TextBox();
            this.localizationFilter = new Microsoft.Samples.LocalizationFilter();
            this.labelPath = new Label();
            this.panelBackground = new Panel();
            this.labelInfo = new Label();
            this.pictureBox = new PictureBox();
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.panelBackground.SuspendLayout();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            base.SuspendLayout();
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatStyle = FlatStyle.System;
            this.btnCancel.Font = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 10;
            this.panelProgress.BackgroundImage = null;
            this.panelProgress.Font = null;
            resources.ApplyResources(this.panelProgress, "panelProgress");
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.TabIndex = 12;
            this.lblPath.BackgroundImage = null;
            this.lblPath.BorderStyle = BorderStyle.None;
            this.lblPath.Font = null;
            resources.ApplyResources(this.lblPath, "lblPath");
            this.lblPath.Name = "lblPath";
            this.lblPath.ReadOnly = true;
            this.lblPath.TabIndex = 14;
            this.labelPath.Font = null;
            resources.ApplyResources(this.labelPath, "labelPath");
            this.labelPath.Name = "labelPath";
            this.labelPath.TabIndex = 15;
            this.panelBackground.BackColor = Color.White;
            this.panelBackground.BackgroundImage = null;
            this.panelBackground.Controls.Add(this.labelInfo);
            this.panelBackground.Controls.Add(this.pictureBox);
            this.panelBackground.Font = null;
            resources.ApplyResources(this.panelBackground, "panelBackground");
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.TabIndex = 0x12;
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.TabIndex = 0x10;
            this.pictureBox.BackgroundImage = null;
            this.pictureBox.Font = null;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabIndex = 1;
            this.pictureBox.TabStop = false;
            base.AutoScaleBaseSize = new Size(5, 13);
            this.BackgroundImage = null;
            base.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            base.ControlBox = false;
            base.Controls.Add(this.panelBackground);
            base.Controls.Add(this.panelProgress);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.lblPath);
            base.Controls.Add(this.labelPath);
            this.Font = null;
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.Name = "DDPCopyInfoProgress";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.panelBackground.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Returns false when the progress bar service cannot be found; then no control is created
        /// and OnHandleCreated cannot attach the job.
        /// </summary>
        private bool InitProgressBar()
        {
            ResourceManager manager = new ResourceManager("Callalor.DDP.AboutBoxManager.AboutBoxManager", Assembly.GetExecutingAssembly());
            CoreServiceManager.GetInstance().LoadCoreService(ProgressBarCoreService.GUID);
            this._progressBarManager = ServiceManager.GetInstance().QueryService(Callalor.DDP.ProgressBar.ProgressBarService.guid) as IProgressBarManager;
            if (this._progressBarManager == null)
            {
                return false;
            }
            // Three rows are set up; only the first two bars and labels are shown, and the control
            // has no cancel button of its own.
            ProgressBarControlProperties properties = new ProgressBarControlProperties {
                ShowBar = {
                    [0] = true,
                    [1] = true,
                    [2] = false
                },
                ShowLabel = {
                    [0] = true,
                    [1] = true,
                    [2] = false
                },
                ShowCancelButton = false
            };
            this._progressBar = this._progressBarManager.CreateProgressControl(properties, this._copyInfoGenerateReportDialogProgressBarName);
            this._progressBar.SetLabelValue(0, manager.GetString("CopyInfoProgress"));
            this._progressBar.SetLabelValue(1, string.Empty);
            // Bar 0 counts the four phase steps taken in CopyInformation, one per step.
            BarProperties barProperties = new BarProperties {
                MinValue = 0,
                MaxValue = 4,
                Mode = BarMode.Step,
                Increment = 1
            };
            this._progressBar.SetBarProperties(0, barProperties);
            // Bar 1 is driven by explicit values from 0 to 100 within the current phase.
            BarProperties secondBarProperties = new BarProperties {
                MinValue = 0,
                MaxValue = 100,
                Mode = BarMode.Step,
                Increment = 1
            };
            this._progressBar.SetBarProperties(1, secondBarProperties);
            Control control = this._progressBar.GetControl();
            control.Dock = DockStyle.Fill;
            this.panelProgress.Controls.Add(control);
            return true;
        }

        /// <summary>
        /// Setting _endThread makes ThreadCancelled true when no worker exists, so a running job
        /// stops at its next check. Unsubscribing prevents another run, and the control is
        /// destroyed by its unique name.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this._endThread = true;
            if ((this._progressThread != null))
            {
                this._progressThread.ProgressBarJob -= this.CopyInformation;
            }
            if (this._progressBar != null)
            {
                this._progressBar.Close();
            }
            if (this._progressBarManager != null)
            {
                this._progressBarManager.DestroyProgressControl(this._copyInfoGenerateReportDialogProgressBarName);
            }
        }

        /// <summary>
        /// _progressBar must already exist here, so StartProgressBar has to succeed before the
        /// handle is created. Otherwise GetThread is called on null.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this._progressThread = this._progressBar.GetThread(0);
            this._progressThread.ProgressBarJob += this.CopyInformation;
        }

        /// <summary>
        /// Like the other On* helpers, this does nothing once the job counts as cancelled, so a
        /// closed dialog's control is not updated.
        /// </summary>
        private void OnPerformBar1Step()
        {
            if (!this.ThreadCancelled)
            {
                this._progressBar.PerformBarStep(0);
            }
        }

        private void OnSetBar2Value(int value)
        {
            if (!this.ThreadCancelled)
            {
                this._progressBar.SetBarValue(1, value);
            }
        }

        private void OnSetLabel2Value(string text)
        {
            // A null caption leaves the current label unchanged.
            if ((text != null) && !this.ThreadCancelled)
            {
                this._progressBar.SetLabelValue(1, text);
            }
        }

        private void OnThreadExit()
        {
            base.Close();
        }

        /// <summary>
        /// Starts a phase: advances the first bar, resets the second bar to 0, and shows the phase
        /// caption.
        /// </summary>
        private void PerformNextStep(string description)
        {
            this.SetFirstBarStep();
            this.SetSecondBarValue(0);
            this.SetSecondLabel(description);
        }

        private void SetFirstBarStep()
        {
            this.OnPerformBar1Step();
        }

        private void SetSecondBarValue(int value)
        {
            this.OnSetBar2Value(value);
        }

        private void SetSecondLabel(string description)
        {
            this.OnSetLabel2Value(description);
        }

        /// <summary>
        /// Returns InitProgressBar's result unchanged; true means the control is built and placed
        /// in panelProgress.
        /// </summary>
        public bool StartProgressBar()
        {
            if (this.InitProgressBar())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The worker's CancellationPending decides when a worker is attached; otherwise _endThread
        /// does.
        /// </summary>
        private bool ThreadCancelled
        {
            get
            {
                if ((this._progressThreadData != null) && (this._progressThreadData.Worker != null))
                {
                    return this._progressThreadData.Worker.CancellationPending;
                }
                return this._endThread;
            }
        }

        /// <summary>
        /// Signature for posting OnThreadExit through BeginInvoke.
        /// </summary>
        private delegate void OnThreadExitEvent();
    }
}
