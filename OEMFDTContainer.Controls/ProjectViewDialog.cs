/*
 * Shows one device network project in a NetworkViewControl and answers the drivers' environment
 * requests for it. OpenProject stores the project, subscribes to its progress and DTM error
 * events, then hands the project to the view control. Closing asks the control to close the
 * project, and events are unsubscribed only when it agrees. Database and comm-channel requests go
 * to the main environment given to the constructor, while GUI and multi-user requests resolve to
 * this form. The save and close handlers share one pattern: set a wait cursor, do the work, show
 * any exception in an ExceptionDialog, and restore the cursor.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;

using System.Windows;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// Dialog that shows one device network project and acts as the environment for the drivers in
	/// it. It serves GUI and multi-user requests itself and passes database and comm-channel
	/// requests to the main environment.
	/// </summary>
	public class ProjectViewDialog : System.Windows.Forms.Form, IEnvironment, IEnvironmentGui2, IEnvironmentGui, IMultiUserEnvironment
	{
        /// <summary>
        /// Project currently shown. It is null from construction until OpenProject, and it is read
        /// by the event registration methods and by DTMDataSynchronizationFailed.
        /// </summary>
        private IFrameProject  m_frameProject ;
        /// <summary>
        /// Receives the Database and EnvironmentCommChannels requests. It is stored as given,
        /// without a null check.
        /// </summary>
        private IEnvironment   m_mainEnvironment;
        /// <summary>
        /// Created in InitializeComponent. It does the real opening, saving and closing of the
        /// project.
        /// </summary>
        private NetworkViewControl m_networkViewControl;
        private System.Windows.Forms.Button m_btnSave;
        private System.Windows.Forms.Button m_btnClose;
        private System.Windows.Forms.ProgressBar m_progressBar;
        private System.Windows.Forms.Label m_progressLabel;
        private System.Diagnostics.EventLog m_eventLog;
        private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// The constructor always overwrites this initial value before InitializeComponent runs.
        /// OpenWindow reads it on every call.
        /// </summary>
        private bool m_useExtendedWindows = true ;

		/// <summary>
		/// useExtendedWindows picks the window host type in OpenWindow. No project is attached
		/// until OpenProject is called.
		/// </summary>
		public ProjectViewDialog(IEnvironment  mainEnvironment, bool useExtendedWindows)
		{
            m_useExtendedWindows = useExtendedWindows;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_frameProject = null ;
            m_mainEnvironment = mainEnvironment;
		}

        /// <summary>
        /// Wired to the Save button in InitializeComponent. The save itself is done by the view
        /// control.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs eventArgs)
        {
            // The caller's cursor is restored in finally even when saving throws.
            Cursor currentCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                m_networkViewControl.SaveProject(false);
            }
            catch(Exception exc)
            {
                // Errors are shown to the user instead of escaping the click handler.
                LogEntryPointError(exc, MethodInfo.GetCurrentMethod());
            }
            finally
            {
                this.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// Close raises the form's Closing event, so ProjectViewDialog_Closing runs inside this try
        /// and under the wait cursor, and it may cancel the close. That handler catches its own
        /// exceptions.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs eventArgs)
        {
            Cursor currentCursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                this.Close();
            }
            catch(Exception exc)
            {
                LogEntryPointError(exc, MethodInfo.GetCurrentMethod());
            }
            finally
            {
                this.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// Subscribed by RegisterForProjectEvents and removed by UnregisterFromProjectEvents. It
        /// writes the bar and label directly, without Invoke.
        /// </summary>
        public void OnFrameProjectProgress(Object sender, ProgressEventArgs eventArgs)
         {
             // Progress must lie within the bar's Minimum..Maximum, or setting Value throws. With
             // 45, the label reads "45%" in any culture.
             if ( eventArgs.Show)
             {
                 m_progressLabel.Text =  String.Format(CultureInfo.InvariantCulture, "{0}%", eventArgs.Progress);
                 // The label is written before the bar, so if Value rejects the number, the label
                 // already shows the new text.
                 m_progressBar.Value =   eventArgs.Progress;
             }
             else
             {
                 // When hidden, the label is cleared and the bar is reset to zero.
                 m_progressLabel.Text = "";
                 m_progressBar.Value  = 0;
             }
         }
       

        /// <summary>
        /// Wired to Closing in InitializeComponent. It runs for the Close button and for any other
        /// way the form is closed.
        /// </summary>
        private  void ProjectViewDialog_Closing(Object sender, System.ComponentModel.CancelEventArgs eventArgs)
        {
            Cursor currentCursor = this.Cursor;
            try
            {
                // If CloseProject returns false, the close is cancelled and the dialog stays open.
                // Project events are unregistered only when the close goes ahead.
                bool ok = this.m_networkViewControl.CloseProject();
                if ( ok )
                {
                    this.UnregisterFromProjectEvents();     
                }
                else
                {
                    eventArgs.Cancel = true;
                }
            }
            catch(Exception exc)
            {
                // An exception is reported but does not set Cancel, so the form still closes.
                LogEntryPointError(exc, MethodInfo.GetCurrentMethod());
            }
            finally
            {
                this.Cursor = currentCursor;
            }
        }


        /// <summary>
        /// Subscribed to the DTMError event of the project's DTM proxy events. With dtmID "Dev1"
        /// the box caption reads "DTM Error: Dev1" and the body is the message unchanged.
        /// </summary>
        public void DTMError(Object sender,string dtmID, string message)
        { 
            // The wait cursor is replaced while the modal error box is open and restored
            // afterwards.
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.Default;
            MessageBox.Show(this, message,
                new StringBuilder("DTM Error: ").
                    Append(dtmID).ToString(), 
                MessageBoxButtons.OK, MessageBoxIcon.Error);
            Cursor.Current = currentCursor;
        }

		#region IDialogEnvironmentu2
        /// <summary>
        /// Read from the main environment on every access rather than cached, so it follows that
        /// environment's current value.
        /// </summary>
        public IDBAdapter Database
        {
            get
            {
                return this.m_mainEnvironment.Database;
            }
        }
        /// <summary>
        /// This form implements IEnvironmentGui itself, so GUI requests come back here.
        /// </summary>
        public IEnvironmentGui EnvironmentGui
        {
            get { return this;}
        }
        /// <summary>
        /// Forwarded to the main environment on each access, like Database.
        /// </summary>
        public IEnvironmentCommChannels EnvironmentCommChannels
        {
            get {return this.m_mainEnvironment.EnvironmentCommChannels;}
        }
        /// <summary>
        /// Multi-user requests are answered by this form.
        /// </summary>
        public IMultiUserEnvironment  MultiUserEnvironment
        {
            get { return this;}
        }
        public IDTMCallbackInterceptor  CallbackInterceptor
        {
            // No callback interceptor is supplied.
            get { return null;}
        }
		#endregion

        /// <summary>
        /// Needs an open project and a dtmID present in its DTMs. Returns true only if the user
        /// answers Yes to restarting the DTM.
        /// </summary>
        public  bool  DTMDataSynchronizationFailed(string dtmID)
        {
            // The DTM is looked up by dtmID in the open project's DTM list. Its device type name
            // and TAG go into the first line, for example "Data of X - T1 has been changed…".
            IDTMListItem  dtm = this.m_frameProject.DTMs[dtmID];
            StringBuilder message = new StringBuilder();

            message.AppendFormat("Data of {0} - {1} has been changed by another DTM instance.\n", dtm.DTMDeviceTypeInfo.Name, dtm.TAG);
            message.Append("The DTM doesn't support automatically data synchronization and must be restarted.\n");
            message.Append("Do you want to restarted the DTM now?");
            
            DialogResult result = MessageBox.Show(this, message.ToString(), 
                "Data synchroization failed.",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            // The box offers only Yes and No, so the method returns false when the user answers
            // No.
            return  result == DialogResult.Yes;
        }
        public IEnvironmentWindow OpenWindow(string dtmID, string caption, bool captionIsApplicationID, bool sizable, OEMFDTContainer.Runtime.Callbacks.IEnvironmentWindowCallback  callback)
        {
            // The short overload passes an empty functionID and defaultWindow false.
            return OpenWindow(dtmID, caption, string.Empty, false, captionIsApplicationID, sizable, callback);
        }
        /// <summary>
        /// A new host object is created on each call and returned to the caller. This form keeps no
        /// reference to it.
        /// </summary>
        public IEnvironmentWindow OpenWindow(string dtmID, string caption, string functionID, bool defaultWindow, bool captionIsApplicationID, bool sizable, OEMFDTContainer.Runtime.Callbacks.IEnvironmentWindowCallback  callback)
        {
            // Only window requests honour the host choice; dialogs are hosted the same way
            // whatever the setting.
            if ( !m_useExtendedWindows )
                return new ActiveXHostWindow(dtmID, caption, sizable, callback, false);	
            else
                return new UserControlHostWindow(dtmID, caption, sizable, callback);	
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers reach it only through an
        /// IEnvironmentGui reference, such as the one EnvironmentGui returns.
        /// </summary>
        IEnvironmentDialog  IEnvironmentGui.OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Dialogs always use the ActiveX host, with the flag set to true.
            return new ActiveXHostWindow(dtmID, caption, sizable, callback, true);
        }

        /// <summary>
        /// Explicit implementation, reachable only through IEnvironmentGui.
        /// </summary>
        string IEnvironmentGui.GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            // The caption is returned as given; the application-ID flag is ignored.
            return defaultCaption;
        }

        /// <summary>
        /// Works in three steps: it maps the DTM icon, button set and default button to MessageBox
        /// values, shows the box, and maps the DialogResult back. Example: YesNoCancel with default
        /// Cancel gives Button3, and if the user presses No the method returns No.
        /// </summary>
        public DTMDialog.ResultMessageEnum ShowDialog(string dtmID, string text, string caption,
				DTMDialog.MessageButtonsEnum buttons, DTMDialog.MessageTypeEnum icon,
				DTMDialog.DefaultMessageButtonsEnum  defaultButton, string helpFile, string helpContext)
		{
			// Every switch below assigns these locals in each branch, including default, which C#
			// definite assignment requires before they are used.
			MessageBoxButtons systemButtons ;
			MessageBoxIcon    systemIcon ;
			MessageBoxDefaultButton systemDefaultButton ;
            DialogResult      result ;
			DTMDialog.ResultMessageEnum retValue ;

			// Alert is shown with the Question icon. Unknown types get no icon.
			switch (icon)
			{
				case DTMDialog.MessageTypeEnum.Knowledge : 
					systemIcon = MessageBoxIcon.Information ;
					break;
				case DTMDialog.MessageTypeEnum.Warning :
					systemIcon = MessageBoxIcon.Warning ;
					break ;
				case DTMDialog.MessageTypeEnum.Alert :
					systemIcon = MessageBoxIcon.Question ;
					break ;
				case DTMDialog.MessageTypeEnum.Error :
					systemIcon = MessageBoxIcon.Error ;
					break ;
				default :
					systemIcon = MessageBoxIcon.None ;
					break ;
			}
			// Each DTM button set maps to the MessageBox set of the same name.
			switch (buttons)
			{
				case DTMDialog.MessageButtonsEnum.AbortRetryIgnore :
					systemButtons = MessageBoxButtons.AbortRetryIgnore ;
					break ;
				case DTMDialog.MessageButtonsEnum.OK :
					systemButtons = MessageBoxButtons.OK ;
					break ;
				case DTMDialog.MessageButtonsEnum.OKCancel :
					systemButtons = MessageBoxButtons.OKCancel ;
					break ;
				case DTMDialog.MessageButtonsEnum.RetryCancel :
					systemButtons = MessageBoxButtons.RetryCancel ;
					break ;
				case DTMDialog.MessageButtonsEnum.YesNo :
					systemButtons = MessageBoxButtons.YesNo ;
					break ;
				case DTMDialog.MessageButtonsEnum.YesNoCancel :
					systemButtons = MessageBoxButtons.YesNoCancel ;
					break ;
				// Unknown button sets fall back to OK.
				default :
					systemButtons = MessageBoxButtons.OK ;
					break ;
			}
			// MessageBox picks the default by position, so a DTM default button becomes a button
			// index that for some values depends on the chosen set. Example: Retry with
			// AbortRetryIgnore yields Button2.
			switch (defaultButton)
			{
				// Abort is first in AbortRetryIgnore, the only set that has it.
				case DTMDialog.DefaultMessageButtonsEnum.Abort :
				{
					systemDefaultButton = MessageBoxDefaultButton.Button1 ;
                    break;
				}
				case DTMDialog.DefaultMessageButtonsEnum.Cancel :
				{
					// Cancel is the second button in OKCancel and RetryCancel and the third in
					// YesNoCancel. For any other set, the first button is the default.
					if (buttons == DTMDialog.MessageButtonsEnum.OKCancel || buttons == DTMDialog.MessageButtonsEnum.RetryCancel)
						systemDefaultButton = MessageBoxDefaultButton.Button2 ;
					else if (buttons == DTMDialog.MessageButtonsEnum.YesNoCancel)
						systemDefaultButton = MessageBoxDefaultButton.Button3 ;
					else
						systemDefaultButton = MessageBoxDefaultButton.Button1 ;
					break ;
				}
				case DTMDialog.DefaultMessageButtonsEnum.Ignore :
				{
					// Ignore is the third button of AbortRetryIgnore.
					systemDefaultButton = MessageBoxDefaultButton.Button3 ;
					break;
				}
				case DTMDialog.DefaultMessageButtonsEnum.No :
				{
					// No is the second button in both YesNo and YesNoCancel.
					systemDefaultButton = MessageBoxDefaultButton.Button2 ;
					break;
				}
				// OK is first in both OK and OKCancel.
				case DTMDialog.DefaultMessageButtonsEnum.Ok :
				{
					systemDefaultButton = MessageBoxDefaultButton.Button1 ;
					break;
				}
				case DTMDialog.DefaultMessageButtonsEnum.Retry :
				{
					// Retry is first in RetryCancel and second in AbortRetryIgnore.
					if (buttons == DTMDialog.MessageButtonsEnum.RetryCancel)
						systemDefaultButton = MessageBoxDefaultButton.Button1 ;
					else
						systemDefaultButton = MessageBoxDefaultButton.Button2 ;
					break ;
				}
				// Yes is first in both YesNo and YesNoCancel.
				case DTMDialog.DefaultMessageButtonsEnum.Yes :
				{
					systemDefaultButton = MessageBoxDefaultButton.Button1 ;
					break;
				}
				// Default values not listed above select the first button.
				default :
				{
					systemDefaultButton = MessageBoxDefaultButton.Button1 ;
					break;
				}
			}

            // The box is owned by this form, so it stays modal to it.
            result = MessageBox.Show(this, text, caption, systemButtons, systemIcon, systemDefaultButton);
			// Each DialogResult maps to the DTM result of the same meaning. For example,
			// DialogResult.OK becomes ResultMessageEnum.Ok.
			switch (result)
			{
				case DialogResult.Abort:
					retValue = DTMDialog.ResultMessageEnum.Abort ;
					break ;
				case DialogResult.Cancel:
					retValue = DTMDialog.ResultMessageEnum.Cancel ;
					break ;
				case DialogResult.Ignore:
					retValue = DTMDialog.ResultMessageEnum.Ignore ;
					break ;
				case DialogResult.No:
					retValue = DTMDialog.ResultMessageEnum.No ;
					break ;
				case DialogResult.OK:
					retValue = DTMDialog.ResultMessageEnum.Ok ;
					break ;
				case DialogResult.Retry:
					retValue = DTMDialog.ResultMessageEnum.Retry ;
					break ;
				case DialogResult.Yes:
					retValue = DTMDialog.ResultMessageEnum.Yes ;
					break ;
				// Results with no DTM counterpart map to None.
				default:
					retValue = DTMDialog.ResultMessageEnum.None ;
					break ;
			}

			return retValue ;
        }

        /// <summary>
        /// Shows the exception in a dialog owned by this form.
        /// </summary>
        private  void LogEntryPointError(Exception exc, MethodBase method)
        {
            ExceptionDialog.Show(exc, this);
            
        }
        /// <summary>
        /// Needs m_frameProject set. DTMs.Events is cast to DTMProxyEvents, so any other
        /// implementation makes this cast throw InvalidCastException.
        /// </summary>
        private void RegisterForProjectEvents()
        {
            this.m_frameProject.Events.Progress  += new  ProgressEventHandler(OnFrameProjectProgress);
            ((DTMProxyEvents)this.m_frameProject.DTMs.Events).DTMError +=new DTMErrorEventHandler(this.DTMError);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegate removal matches on target and
        /// method. This detaches the handlers that RegisterForProjectEvents added.
        /// </summary>
        private void UnregisterFromProjectEvents()
        {
            this.m_frameProject.Events.Progress  -= new  ProgressEventHandler(OnFrameProjectProgress);
            ((DTMProxyEvents)this.m_frameProject.DTMs.Events).DTMError -= new DTMErrorEventHandler(this.DTMError);
         }

         /// <summary>
         /// Gives read-only access to the hosted control through its interface.
         /// </summary>
         public INetworkViewControl NetworkViewControl
         {
             get 
             {
                 return this.m_networkViewControl;
             }
         }
         /// <summary>
         /// m_frameProject must be set before RegisterForProjectEvents, which dereferences it.
         /// Registering before the control opens the project lets any progress raised during
         /// opening reach this dialog.
         /// </summary>
         public void OpenProject(FDTValidator validator, IFrameProject frameProject, IRuntimeFrame container, string projectName, String xmlFunctionTemplate)
        {
            // There is no catch here, so exceptions reach the caller, unlike the button handlers.
            // The finally block still restores the cursor.
            Cursor currentCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The project name replaces the caption loaded from resources.
                this.Text = projectName;
                this.m_frameProject = frameProject;
                 // If the control's OpenProject below throws, these subscriptions stay in place.
                 this.RegisterForProjectEvents();
                // This form is passed to the control, together with the environment interfaces it
                // implements.
                this.m_networkViewControl.OpenProject(validator, this, frameProject, container, xmlFunctionTemplate);
            }
            finally
            {
                this.Cursor = currentCursor;
            }
        }

        /// <summary>
        /// Only the designer container is disposed here. Child controls are disposed by the base
        /// Form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is null when the designer created no components.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProjectViewDialog));
            this.m_networkViewControl = new OEMFDTContainer.Controls.NetworkViewControl();
            this.m_btnSave = new System.Windows.Forms.Button();
            this.m_btnClose = new System.Windows.Forms.Button();
            this.m_progressBar = new System.Windows.Forms.ProgressBar();
            this.m_progressLabel = new System.Windows.Forms.Label();
            this.m_eventLog = new System.Diagnostics.EventLog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).BeginInit();
            this.SuspendLayout();
            // 
            // m_networkViewControl
            // 
            this.m_networkViewControl.AccessibleDescription = resources.GetString("m_networkViewControl.AccessibleDescription");
            this.m_networkViewControl.AccessibleName = resources.GetString("m_networkViewControl.AccessibleName");
            this.m_networkViewControl.AllowLeftClickEdit = true;
            this.m_networkViewControl.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_networkViewControl.Anchor")));
            this.m_networkViewControl.AutoScroll = ((bool)(resources.GetObject("m_networkViewControl.AutoScroll")));
            this.m_networkViewControl.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_networkViewControl.AutoScrollMargin")));
            this.m_networkViewControl.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_networkViewControl.AutoScrollMinSize")));
            this.m_networkViewControl.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_networkViewControl.BackgroundImage")));
            this.m_networkViewControl.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_networkViewControl.Dock")));
            this.m_networkViewControl.Enabled = ((bool)(resources.GetObject("m_networkViewControl.Enabled")));
            this.m_networkViewControl.Font = ((System.Drawing.Font)(resources.GetObject("m_networkViewControl.Font")));
            this.m_networkViewControl.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_networkViewControl.ImeMode")));
            this.m_networkViewControl.Location = ((System.Drawing.Point)(resources.GetObject("m_networkViewControl.Location")));
            this.m_networkViewControl.Name = "m_networkViewControl";
            this.m_networkViewControl.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_networkViewControl.RightToLeft")));
            this.m_networkViewControl.Size = ((System.Drawing.Size)(resources.GetObject("m_networkViewControl.Size")));
            this.m_networkViewControl.TabIndex = ((int)(resources.GetObject("m_networkViewControl.TabIndex")));
            this.m_networkViewControl.UseDeviceIcons = true;
            this.m_networkViewControl.Visible = ((bool)(resources.GetObject("m_networkViewControl.Visible")));
            // 
            // m_btnSave
            // 
            this.m_btnSave.AccessibleDescription = resources.GetString("m_btnSave.AccessibleDescription");
            this.m_btnSave.AccessibleName = resources.GetString("m_btnSave.AccessibleName");
            this.m_btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnSave.Anchor")));
            this.m_btnSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnSave.BackgroundImage")));
            this.m_btnSave.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnSave.Dock")));
            this.m_btnSave.Enabled = ((bool)(resources.GetObject("m_btnSave.Enabled")));
            this.m_btnSave.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnSave.FlatStyle")));
            this.m_btnSave.Font = ((System.Drawing.Font)(resources.GetObject("m_btnSave.Font")));
            this.m_btnSave.Image = ((System.Drawing.Image)(resources.GetObject("m_btnSave.Image")));
            this.m_btnSave.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnSave.ImageAlign")));
            this.m_btnSave.ImageIndex = ((int)(resources.GetObject("m_btnSave.ImageIndex")));
            this.m_btnSave.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnSave.ImeMode")));
            this.m_btnSave.Location = ((System.Drawing.Point)(resources.GetObject("m_btnSave.Location")));
            this.m_btnSave.Name = "m_btnSave";
            this.m_btnSave.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnSave.RightToLeft")));
            this.m_btnSave.Size = ((System.Drawing.Size)(resources.GetObject("m_btnSave.Size")));
            this.m_btnSave.TabIndex = ((int)(resources.GetObject("m_btnSave.TabIndex")));
            this.m_btnSave.Text = resources.GetString("m_btnSave.Text");
            this.m_btnSave.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnSave.TextAlign")));
            this.m_btnSave.Visible = ((bool)(resources.GetObject("m_btnSave.Visible")));
            this.m_btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // m_btnClose
            // 
            this.m_btnClose.AccessibleDescription = resources.GetString("m_btnClose.AccessibleDescription");
            this.m_btnClose.AccessibleName = resources.GetString("m_btnClose.AccessibleName");
            this.m_btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_btnClose.Anchor")));
            this.m_btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_btnClose.BackgroundImage")));
            this.m_btnClose.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_btnClose.Dock")));
            this.m_btnClose.Enabled = ((bool)(resources.GetObject("m_btnClose.Enabled")));
            this.m_btnClose.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_btnClose.FlatStyle")));
            this.m_btnClose.Font = ((System.Drawing.Font)(resources.GetObject("m_btnClose.Font")));
            this.m_btnClose.Image = ((System.Drawing.Image)(resources.GetObject("m_btnClose.Image")));
            this.m_btnClose.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnClose.ImageAlign")));
            this.m_btnClose.ImageIndex = ((int)(resources.GetObject("m_btnClose.ImageIndex")));
            this.m_btnClose.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_btnClose.ImeMode")));
            this.m_btnClose.Location = ((System.Drawing.Point)(resources.GetObject("m_btnClose.Location")));
            this.m_btnClose.Name = "m_btnClose";
            this.m_btnClose.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_btnClose.RightToLeft")));
            this.m_btnClose.Size = ((System.Drawing.Size)(resources.GetObject("m_btnClose.Size")));
            this.m_btnClose.TabIndex = ((int)(resources.GetObject("m_btnClose.TabIndex")));
            this.m_btnClose.Text = resources.GetString("m_btnClose.Text");
            this.m_btnClose.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_btnClose.TextAlign")));
            this.m_btnClose.Visible = ((bool)(resources.GetObject("m_btnClose.Visible")));
            this.m_btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // m_progressBar
            // 
            this.m_progressBar.AccessibleDescription = resources.GetString("m_progressBar.AccessibleDescription");
            this.m_progressBar.AccessibleName = resources.GetString("m_progressBar.AccessibleName");
            this.m_progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_progressBar.Anchor")));
            this.m_progressBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_progressBar.BackgroundImage")));
            this.m_progressBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_progressBar.Dock")));
            this.m_progressBar.Enabled = ((bool)(resources.GetObject("m_progressBar.Enabled")));
            this.m_progressBar.Font = ((System.Drawing.Font)(resources.GetObject("m_progressBar.Font")));
            this.m_progressBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_progressBar.ImeMode")));
            this.m_progressBar.Location = ((System.Drawing.Point)(resources.GetObject("m_progressBar.Location")));
            this.m_progressBar.Name = "m_progressBar";
            this.m_progressBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_progressBar.RightToLeft")));
            this.m_progressBar.Size = ((System.Drawing.Size)(resources.GetObject("m_progressBar.Size")));
            this.m_progressBar.TabIndex = ((int)(resources.GetObject("m_progressBar.TabIndex")));
            this.m_progressBar.Text = resources.GetString("m_progressBar.Text");
            this.m_progressBar.Visible = ((bool)(resources.GetObject("m_progressBar.Visible")));
            // 
            // m_progressLabel
            // 
            this.m_progressLabel.AccessibleDescription = resources.GetString("m_progressLabel.AccessibleDescription");
            this.m_progressLabel.AccessibleName = resources.GetString("m_progressLabel.AccessibleName");
            this.m_progressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_progressLabel.Anchor")));
            this.m_progressLabel.AutoSize = ((bool)(resources.GetObject("m_progressLabel.AutoSize")));
            this.m_progressLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_progressLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_progressLabel.Dock")));
            this.m_progressLabel.Enabled = ((bool)(resources.GetObject("m_progressLabel.Enabled")));
            this.m_progressLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_progressLabel.Font")));
            this.m_progressLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_progressLabel.Image")));
            this.m_progressLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_progressLabel.ImageAlign")));
            this.m_progressLabel.ImageIndex = ((int)(resources.GetObject("m_progressLabel.ImageIndex")));
            this.m_progressLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_progressLabel.ImeMode")));
            this.m_progressLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_progressLabel.Location")));
            this.m_progressLabel.Name = "m_progressLabel";
            this.m_progressLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_progressLabel.RightToLeft")));
            this.m_progressLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_progressLabel.Size")));
            this.m_progressLabel.TabIndex = ((int)(resources.GetObject("m_progressLabel.TabIndex")));
            this.m_progressLabel.Text = resources.GetString("m_progressLabel.Text");
            this.m_progressLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_progressLabel.TextAlign")));
            this.m_progressLabel.Visible = ((bool)(resources.GetObject("m_progressLabel.Visible")));
            // 
            // m_eventLog
            // 
            this.m_eventLog.SynchronizingObject = this;
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
            this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
            this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
            this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
            this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
            this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
            this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
            this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
            this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
            this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = resources.GetString("groupBox1.Text");
            this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
            // 
            // ProjectViewDialog
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_progressLabel);
            this.Controls.Add(this.m_progressBar);
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_btnSave);
            this.Controls.Add(this.m_networkViewControl);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "ProjectViewDialog";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ProjectViewDialog_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
