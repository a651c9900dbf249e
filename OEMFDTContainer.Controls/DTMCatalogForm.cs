/*
 * Shows a device type catalog from the runtime frame in an embedded catalog control, and lets the
 * user refresh it unless the access mode is Offline. The constructor loads the catalog and
 * subscribes to its Updated, Progress and Changed events. The Update and Stop buttons start and
 * halt a refresh, and the event handlers, moved onto the UI thread, drive the progress bar, the
 * status text and any reload. PrepareDisplayData puts the buttons and progress bar back into their
 * idle state after each step and refills the control's query list. The caller reads the chosen
 * entry through GetSelectedData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace OEMFDTContainer.Controls
{

    public class DTMCatalogForm : Form
    {

        /// <summary>
        /// Set only by LoadCatalog. A failed load in the constructor leaves it null, which is why
        /// the Load handler and the Close button check it first.
        /// </summary>
        protected IDTMCatalog m_dtmCatalog = null;

        CultureInfo m_cultureInfo = null;
        ResourceManager m_resourceManager = null;

        RuntimeFrame m_runtimeFrame = null;
        DataAccessModeEnum m_accessMode = DataAccessModeEnum.Offline;
        /// <summary>
        /// Set by LoadCatalog: true unless the access mode is Offline. Every path that turns the
        /// Update button back on copies this value.
        /// </summary>
        bool m_updateAllowed = false;

        private DTMCatalogCtrl m_dtmCtrl;
        ILogEventListener m_logEventListener = null;

        private GroupBox m_groupBox;
        private Button m_buttonStopUpdate;
        private ProgressBar m_progressBar;
        private Button m_buttonUpdate;
        private StatusBar m_statusBar;
        private StatusBarPanel m_statusBarPanel;
        private Button m_buttonClose;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The access mode is used for each catalog request, and the listener is passed on to the
        /// runtime frame. A load failure is shown in a dialog rather than thrown, so construction
        /// still completes.
        /// </summary>
        public DTMCatalogForm(RuntimeFrame runtimeFrame, DataAccessModeEnum dataAccessMode, 
                                CultureInfo cultInfo, ILogEventListener logEventListener)
        {

            InitializeComponent();

            m_runtimeFrame = runtimeFrame;
            m_accessMode = dataAccessMode;
            m_logEventListener = logEventListener;

            m_cultureInfo = cultInfo;
            // The string table read by GetResString, which is also handed to the catalog control.
            m_resourceManager = new ResourceManager("OEMFDTContainer.Controls.Resources.frmCatalog", Assembly.GetExecutingAssembly());

            try
            {

                // Kept off until the Load handler applies m_updateAllowed, as set by LoadCatalog.
                m_buttonUpdate.Enabled = false;

                LoadCatalog();

            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }

        }

        /// <summary>
        /// The finalizer passes false, so Dispose leaves the catalog, a managed object, to its own
        /// finalization.
        /// </summary>
        ~DTMCatalogForm()
        {
            Dispose(false);
        }

        public DeviceTypeInfo GetSelectedData()
        {
            // Delegates to the catalog control; the form keeps no selection of its own.
            return m_dtmCtrl.GetSelectedDataInfo();
        }

        private void DTMCatalogForm_Load(object sender, EventArgs e)
        {

            // Hidden only now, after the form's size and scaling are applied: Mono does not lay
            // out a hidden anchored control, so a bar hidden before would keep its place from the
            // designer's form size and show outside a form of another size.
            m_progressBar.Visible = false;
            m_buttonUpdate.Enabled = m_updateAllowed;

            if (m_dtmCatalog != null)
            {
                // With an empty message and no save, this only resets the idle state and fills the
                // query list.
                PrepareDisplayData(string.Empty, false);
            }

        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {

            // Enters the updating state, with only Stop enabled and the bar shown. Progress and
            // completion then arrive through OnProgress and OnDTMCatalogUpdated.
            m_buttonUpdate.Enabled = false;
            m_buttonStopUpdate.Enabled = true;
            m_progressBar.Visible = true;

            m_dtmCtrl.ClearData();

            try
            {
                m_dtmCatalog.Update();
            }
            catch (Exception exc)
            {
                DisplayError(exc);
                // If the call fails at once, this puts the form back into the idle state;
                // otherwise it would stay with only Stop enabled.
                PrepareDisplayData(string.Empty, false);
            }

        }

        private void buttonStopUpdate_Click(object sender, EventArgs e)
        {

            m_buttonUpdate.Enabled = m_updateAllowed;
            m_buttonStopUpdate.Enabled = false;
            
            try
            {
                m_dtmCatalog.StopUpdate();
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
            finally
            {
                // Runs whether or not StopUpdate threw, so the bar and status are always cleared.
                m_progressBar.Visible = false;
                m_progressBar.Value = 0;
                m_statusBarPanel.Text = string.Empty;

                // Refills the query list without saving, since the refresh was cut short.
                PrepareDisplayData(string.Empty, false);
            }

        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // If a refresh is still running, it is stopped before the form closes.
            if (m_dtmCatalog != null)
            {
                try
                {
                    m_dtmCatalog.StopUpdate();
                }
                catch (Exception exc)
                {
                    DisplayError(exc);
                }
            }
            Close();
        }

        private void OnDTMCatalogUpdated(object sender, string message)
        {

            // Catalog events may be raised off the UI thread. BeginInvoke posts the same handler
            // with the same arguments to the UI thread and returns without waiting.
            if (this.InvokeRequired)
            {
                object[] args = new object[] { sender, message };
                this.BeginInvoke(new DTMCatalogUpdatedEventHandler(OnDTMCatalogUpdated), args);
                return;
            }

            // A finished refresh is persisted: passing true for save makes PrepareDisplayData call
            // Save, after showing any non-empty message as a warning.
            PrepareDisplayData(message, true);

        }

        private void OnDTMCatalogChanged(object sender)
        {

            if (this.InvokeRequired)
            {
                object[] args = new object[] { sender };
                this.BeginInvoke(new DTMCatalogChangedEventHandler(OnDTMCatalogChanged), args);
                return;
            }

            // A failed reload is shown, not thrown, as in the constructor; the catalog loaded
            // before stays in use.
            try
            {
                LoadCatalog();
            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }

            // Runs even after a failed reload, so the buttons are reset and the query list is
            // refilled.
            PrepareDisplayData(string.Empty, false);

        }

        private void OnProgress(object sender, ProgressEventArgs args)
        {

            if (this.InvokeRequired)
            {
                object[] argsInvoke = new object[] { sender, args };
                this.BeginInvoke(new ProgressEventHandler(OnProgress), argsInvoke);
                return;
            }

            // The value is assigned directly, so it must lie between the bar's Minimum and Maximum
            // (0 to 100 by default), or the assignment throws.
            m_progressBar.Value = args.Progress;
            // Unlike the button captions, this prefix is fixed English and not taken from the
            // resource table.
            m_statusBarPanel.Text = new StringBuilder(
                                                        "Updating DTM Catalog: ")
                                                            .Append(args.Message).ToString();

        }

        /// <summary>
        /// Every caught failure in this form is reported through this overload, which shows the
        /// full exception.
        /// </summary>
        protected void DisplayError(Exception caughtExcept)
        {
            ExceptionDialog.Show(caughtExcept);
        }

        /// <summary>
        /// Shows a plain modal error box owned by this form.
        /// </summary>
        protected void DisplayError(string message)
        {
            MessageBox.Show(this, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Resets the idle state: Update follows m_updateAllowed, Stop is off, the bar is hidden at
        /// 0 and the status is cleared. A non-empty message is shown as a warning, and save asks
        /// the catalog to persist itself. Any failure is displayed.
        /// </summary>
        private void PrepareDisplayData(string message, bool save)
        {

            try
            {

                m_buttonUpdate.Enabled = m_updateAllowed;
                m_buttonStopUpdate.Enabled = false;

                m_progressBar.Visible = false;
                m_progressBar.Value = 0;

                m_statusBarPanel.Text = string.Empty;

                // Callers pass string.Empty when there is nothing to report.
                if (message != string.Empty)
                {
                    MessageBox.Show(message, GetResString("frmDTMCatalog003"),
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (save)
                {
                    // Only the Updated handler passes true here.
                    m_dtmCatalog.Save();
                }

            }
            catch (Exception exc)
            {
                DisplayError(exc);
            }
            finally
            {
                // In finally, so the query list is refilled even when the warning or Save fails.
                m_dtmCtrl.FillQueryType();
            }

        }

        private string GetResString(string resourceId)
        {

            // This fallback is kept only when GetString throws, for example when no resource set
            // can be found. A key that is missing from a found table yields null instead.
            string Content = "##" + m_resourceManager.BaseName + ":" + resourceId;

            try
            {
                Content = m_resourceManager.GetString(resourceId, m_cultureInfo);
            }
            catch { }

            return Content;

        }

        /// <summary>
        /// Replaces the designer's English captions with localized ones on each load.
        /// </summary>
        private void SetTexts()
        {
            Text = GetResString("frmDTMCatalog007");
            m_buttonClose.Text = GetResString("frmDTMCatalog006");
            m_buttonUpdate.Text = GetResString("frmDTMCatalog004");
            m_buttonStopUpdate.Text = GetResString("frmDTMCatalog005");
        }

        private void LoadCatalog()
        {

            // Obtained before the old catalog is released, so if this call throws, the previous
            // catalog and its subscriptions stay in place.
            IDTMCatalog dtmCatalog = m_runtimeFrame.GetDTMCatalog(m_accessMode, m_logEventListener);

            // The catalog loaded before, e.g. the one that raised Changed, is let go.
            if (m_dtmCatalog != null)
            {
                m_dtmCatalog.Events.Updated -= new DTMCatalogUpdatedEventHandler(OnDTMCatalogUpdated);
                m_dtmCatalog.Events.Progress -= new ProgressEventHandler(OnProgress);
                m_dtmCatalog.Events.Changed -= new DTMCatalogChangedEventHandler(OnDTMCatalogChanged);
                m_dtmCatalog.Dispose();
            }
            m_dtmCatalog = dtmCatalog;

            // Offline is the only mode that disallows Update.
            switch (m_accessMode)
            {
                case DataAccessModeEnum.Offline:
                    m_updateAllowed = false;
                    break;
                default:
                    m_updateAllowed = true;
                    break;
            }

            // Runs on each load, including after a Changed event, so the newly obtained catalog is
            // subscribed in place of the old one.
            m_dtmCatalog.Events.Updated += new DTMCatalogUpdatedEventHandler(OnDTMCatalogUpdated);
            m_dtmCatalog.Events.Progress += new ProgressEventHandler(OnProgress);
            m_dtmCatalog.Events.Changed += new DTMCatalogChangedEventHandler(OnDTMCatalogChanged);

            SetTexts();

            // Comes last, so the control only receives a catalog whose events are already wired.
            m_dtmCtrl.SetDataControl(m_dtmCatalog, m_resourceManager, m_cultureInfo);

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Fixed pixel layout for an 801 by 462 client area. The anchors keep the buttons at the
        /// bottom edge and let the catalog control stretch when the form is resized.
        /// </summary>
        private void InitializeComponent()
        {

            ResourceManager resources = new ResourceManager(typeof (DTMCatalogForm));

            m_dtmCtrl = new DTMCatalogCtrl();
            m_groupBox = new GroupBox();
            
            m_buttonStopUpdate = new Button();
            m_progressBar = new ProgressBar();
            m_buttonUpdate = new Button();

            m_statusBar = new StatusBar();
            m_statusBarPanel = new StatusBarPanel();
            
            m_buttonClose = new Button();

            ((ISupportInitialize)(m_statusBarPanel)).BeginInit();
            
            SuspendLayout();
            
            // 
            // m_dtmCtrl
            // 
            m_dtmCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_dtmCtrl.Location = new Point(0, 9);
            m_dtmCtrl.Name = "m_dtmCtrl";
            m_dtmCtrl.Size = new Size(803, 370);
            m_dtmCtrl.TabIndex = 1;
            // 
            // groupBox
            // 
            m_groupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_groupBox.Location = new Point(7, 386);
            m_groupBox.Name = "m_groupBox";
            m_groupBox.Size = new Size(788, 8);
            m_groupBox.TabIndex = 3;
            m_groupBox.TabStop = false;
            // 
            // m_buttonStopUpdate
            // 
            m_buttonStopUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonStopUpdate.Enabled = false;
            m_buttonStopUpdate.Location = new Point(88, 408);
            m_buttonStopUpdate.Name = "m_buttonStopUpdate";
            m_buttonStopUpdate.Size = new Size(72, 24);
            m_buttonStopUpdate.TabIndex = 12;
            m_buttonStopUpdate.Text = "Stop";
            m_buttonStopUpdate.Click += new EventHandler(buttonStopUpdate_Click);
            // 
            // m_progressBar
            // 
            m_progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_progressBar.Location = new Point(608, 443);
            m_progressBar.Name = "m_progressBar";
            m_progressBar.Size = new Size(179, 17);
            m_progressBar.TabIndex = 12;
            // 
            // m_buttonUpdate
            // 
            m_buttonUpdate.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_buttonUpdate.Location = new Point(8, 408);
            m_buttonUpdate.Name = "m_buttonUpdate";
            m_buttonUpdate.Size = new Size(72, 24);
            m_buttonUpdate.TabIndex = 11;
            m_buttonUpdate.Text = "Update";
            m_buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
            // 
            // m_statusBar
            // 
            m_statusBar.Location = new Point(0, 437);
            m_statusBar.Name = "m_statusBar";
            m_statusBar.Panels.AddRange(new [] { m_statusBarPanel });
            m_statusBar.ShowPanels = true;
            m_statusBar.Size = new Size(801, 25);
            m_statusBar.TabIndex = 13;
            // 
            // m_statusBarPanel
            // 
            m_statusBarPanel.AutoSize = StatusBarPanelAutoSize.Spring;
            m_statusBarPanel.Width = 785;
            // 
            // m_buttonClose
            // 
            m_buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_buttonClose.Location = new Point(720, 408);
            m_buttonClose.Name = "m_buttonClose";
            m_buttonClose.Size = new Size(72, 24);
            m_buttonClose.TabIndex = 0;
            m_buttonClose.Text = "Close";
            m_buttonClose.Click += new EventHandler(buttonClose_Click);
            // 
            // DTMCatalogForm
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(801, 462);
            Controls.Add(m_buttonClose);
            Controls.Add(m_buttonStopUpdate);
            Controls.Add(m_progressBar);
            Controls.Add(m_buttonUpdate);
            Controls.Add(m_statusBar);
            Controls.Add(m_groupBox);
            Controls.Add(m_dtmCtrl);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "DTMCatalogForm";
            Text = "DTM Catalog";
            Load += new EventHandler(DTMCatalogForm_Load);
            ((ISupportInitialize)(m_statusBarPanel)).EndInit();
            ResumeLayout(false);

        }


        #endregion

        /// <summary>
        /// An explicit Dispose releases the current catalog and the designer components before the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                // Released on the Dispose path only: on the finalizer thread the catalog may
                // already be finalized.
                if (m_dtmCatalog != null)
                {
                    m_dtmCatalog.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);

        }

    }

}
