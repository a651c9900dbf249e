// Stands in for the FDT frame runtime's DTM instances (OEMFDTContainer.Runtime): a DTM of a
// project with its state, its user interface window, and uploads and downloads that report
// progress on the UI thread (a WinForms timer) as a device connection would.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Diagnostic;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// A DTM of a stand-in project.
    /// </summary>
    internal class DTMListItem : IDTMListItem
    {
        private const int c_transferStep = 5;
        private const int c_transferIntervalMilliseconds = 150;

        private readonly FrameProject m_project;
        private readonly CustomAttributes m_attributes = new CustomAttributes();
        private Timer m_transferTimer;
        private bool m_uploading;
        private int m_transferProgress;
        private DTMStateEnum m_stateBeforeTransfer;
        private IEnvironmentWindow m_window;

        internal DTMListItem(FrameProject project, string dtmId, DTMDeviceTypeInfo deviceTypeInfo, string tag)
        {
            m_project = project;
            DTMID = dtmId;
            DTMDeviceTypeInfo = deviceTypeInfo;
            TAG = tag;
            DTMState = DTMStateEnum.Offline;
        }

        public string TAG { get; internal set; }
        public string DTMID { get; private set; }
        public DTMDeviceTypeInfo DTMDeviceTypeInfo { get; private set; }
        public DTMStateEnum DTMState { get; private set; }

        public Icon DeviceIcon
        {
            get
            {
                string path = DTMDeviceTypeInfo.CatalogEntry.DeviceIcon;
                return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : new Icon(path);
            }
        }

        public ICustomAttributes CustomAttributes
        {
            get { return m_attributes; }
        }

        internal CustomAttributes Attributes
        {
            get { return m_attributes; }
        }

        internal FrameProject Project
        {
            get { return m_project; }
        }

        internal bool IsGUIOpened
        {
            get { return m_window != null; }
        }

        public IDTMProxy OpenDTM()
        {
            return new DTMProxy(this);
        }

        #region State
        internal void SetState(DTMStateEnum state)
        {
            if (DTMState == state)
                return;
            DTMState = state;
            m_project.DTMList.Events.RaiseDTMStateChanged(this, DTMID, state, null);
        }

        internal void SetTag(string tag)
        {
            TAG = tag;
            m_project.DTMList.Events.RaiseDTMParameterChanged(this, DTMID);
        }

        internal void ReportError(string message)
        {
            m_project.DTMList.Events.RaiseDTMError(this, DTMID, message);
        }

        internal void GoOnline()
        {
            if (DTMState == DTMStateEnum.Busy)
                throw new InvalidOperationException(DTMDeviceTypeInfo.Name + " is busy.");
            SetState(DTMStateEnum.Online);
        }

        internal void GoOffline()
        {
            if (DTMState == DTMStateEnum.Busy)
                CancelTransfer();
            SetState(m_window != null ? DTMStateEnum.DialogOpen : DTMStateEnum.Offline);
        }
        #endregion

        #region Upload and download
        internal void StartTransfer(bool upload)
        {
            if (DTMState == DTMStateEnum.Busy)
                throw new InvalidOperationException(DTMDeviceTypeInfo.Name + " is busy.");
            m_uploading = upload;
            m_transferProgress = 0;
            m_stateBeforeTransfer = DTMState;
            SetState(DTMStateEnum.Busy);
            m_project.DTMList.Events.RaiseDTMProgress(this, DTMID, 0, TransferMessage, true);
            m_transferTimer = new Timer();
            m_transferTimer.Interval = c_transferIntervalMilliseconds;
            m_transferTimer.Tick += new EventHandler(TransferTimer_Tick);
            m_transferTimer.Start();
        }

        internal void CancelTransfer()
        {
            if (m_transferTimer != null)
                EndTransfer(false);
        }

        private string TransferMessage
        {
            get { return m_uploading ? "Upload" : "Download"; }
        }

        private void TransferTimer_Tick(object sender, EventArgs e)
        {
            m_transferProgress += c_transferStep;
            if (m_transferProgress < 100)
                m_project.DTMList.Events.RaiseDTMProgress(this, DTMID, m_transferProgress, TransferMessage, true);
            else
                EndTransfer(true);
        }

        /// <summary>
        /// An upload changes the DTM's data, which the parameter-changed event tells.
        /// </summary>
        private void EndTransfer(bool success)
        {
            m_transferTimer.Stop();
            m_transferTimer.Dispose();
            m_transferTimer = null;
            DTMListEvents events = m_project.DTMList.Events;
            events.RaiseDTMProgress(this, DTMID, 0, null, false);
            SetState(m_stateBeforeTransfer);
            if (success && m_uploading)
                events.RaiseDTMParameterChanged(this, DTMID);
            events.RaiseTransferFinished(this, DTMID, m_uploading, success);
        }
        #endregion

        #region User interface
        /// <summary>
        /// Opens the DTM's window through the environment: a .NET control in a window that hosts
        /// one, otherwise the DTM's ActiveX control. A failure is reported as a DTM error.
        /// </summary>
        internal void OpenGUI(string functionId, string caption)
        {
            if (m_window != null)
                return;
            IEnvironmentGui gui = m_project.Environment.EnvironmentGui;
            DtmWindowCallback callback = new DtmWindowCallback(this);
            IEnvironmentGui2 gui2 = gui as IEnvironmentGui2;
            IEnvironmentWindow window = gui2 != null
                ? gui2.OpenWindow(DTMID, caption, functionId, true, false, true, callback)
                : gui.OpenWindow(DTMID, caption, false, true, callback);
            ShowInWindow(window);
        }

        /// <summary>
        /// Opens a modal dialog of the DTM (always an ActiveX dialog, as FDT 1.x DTMs have).
        /// </summary>
        internal void OpenDialog(string caption)
        {
            if (m_window != null)
                return;
            IEnvironmentDialog dialog = m_project.Environment.EnvironmentGui.OpenDialog(DTMID, caption, false, false, new DtmWindowCallback(this));
            if (ShowInWindow(dialog))
                dialog.ShowModal();
        }

        private bool ShowInWindow(IEnvironmentWindow window)
        {
            m_window = window;
            if (DTMState < DTMStateEnum.DialogOpen)
                SetState(DTMStateEnum.DialogOpen);
            try
            {
                IEnvironmentWindowEx windowEx = window as IEnvironmentWindowEx;
                if (windowEx != null)
                    windowEx.AddControl(new DtmParameterControl(this));
                else if (window.AddActiveXControl(DTMDeviceTypeInfo.DTMProgID) == null)
                    throw new InvalidOperationException("The ActiveX control " + DTMDeviceTypeInfo.DTMProgID + " could not be created.");
                return true;
            }
            catch (Exception exc)
            {
                window.CloseWindow();
                IDisposable disposable = window as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                WindowClosed();
                ReportError("The user interface of " + DTMDeviceTypeInfo.Name + " could not be opened: " + exc.Message);
                return false;
            }
        }

        internal void CloseGUI()
        {
            IEnvironmentWindow window = m_window;
            if (window != null)
            {
                window.CloseWindow();
                WindowClosed();
            }
        }

        internal void WindowClosed()
        {
            m_window = null;
            if (DTMState == DTMStateEnum.DialogOpen)
                SetState(DTMStateEnum.Offline);
        }

        /// <summary>
        /// Stops what the DTM is doing before it is removed or its project closed.
        /// </summary>
        internal void Shutdown(bool closeGui)
        {
            CancelTransfer();
            if (closeGui)
                CloseGUI();
            if (DTMState == DTMStateEnum.Online)
                SetState(DTMStateEnum.Offline);
        }
        #endregion
    }

    /// <summary>
    /// The DTM side of its window: a close is refused while the DTM is busy, unless forced.
    /// </summary>
    internal class DtmWindowCallback : IEnvironmentWindowCallback
    {
        private readonly DTMListItem m_item;

        internal DtmWindowCallback(DTMListItem item)
        {
            m_item = item;
        }

        public void CloseRequest(bool forced)
        {
            if (!forced && m_item.DTMState == DTMStateEnum.Busy)
                throw new InvalidOperationException(m_item.DTMDeviceTypeInfo.Name + " is transferring data.");
            m_item.WindowClosed();
        }
    }

    /// <summary>
    /// The stand-in DTM's own user interface: its device type, an editable TAG and Close.
    /// </summary>
    internal class DtmParameterControl : UserControl
    {
        private readonly DTMListItem m_item;
        private readonly TextBox m_tagBox = new TextBox();

        internal DtmParameterControl(DTMListItem item)
        {
            m_item = item;
            AutoScaleMode = AutoScaleMode.None;
            Size = new Size(320, 130);
            Label info = new Label();
            info.Location = new Point(8, 8);
            info.Size = new Size(300, 48);
            info.Text = item.DTMDeviceTypeInfo.Name + "\n" + item.DTMDeviceTypeInfo.Vendor + ", " + item.DTMDeviceTypeInfo.Version;
            Label tagLabel = new Label();
            tagLabel.Location = new Point(8, 64);
            tagLabel.Size = new Size(40, 20);
            tagLabel.Text = "TAG";
            m_tagBox.Location = new Point(52, 62);
            m_tagBox.Size = new Size(160, 20);
            m_tagBox.Text = item.TAG;
            Button apply = new Button();
            apply.Location = new Point(220, 60);
            apply.Size = new Size(80, 24);
            apply.Text = "Apply";
            apply.Click += new EventHandler(Apply_Click);
            Button close = new Button();
            close.Location = new Point(220, 96);
            close.Size = new Size(80, 24);
            close.Text = "Close";
            close.Click += new EventHandler(Close_Click);
            Controls.AddRange(new Control[] { info, tagLabel, m_tagBox, apply, close });
        }

        /// <summary>
        /// Closes the window through the frame, which asks the DTM (CloseRequest).
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
            Form window = FindForm();
            if (window != null)
                window.Close();
        }

        private void Apply_Click(object sender, EventArgs e)
        {
            if (m_tagBox.Text != m_item.TAG)
                m_item.SetTag(m_tagBox.Text);
        }
    }
}
