/*
 * Hosts one ActiveX control, found by ProgID, in a form that reports close attempts to an
 * IEnvironmentWindowCallback. AddActiveXControl creates the control, sizes the form around it and,
 * for a non-modal window, shows it at once; a modal window stays hidden until ShowModal.
 * m_closeRequested links the two close paths: CloseWindow sets it and closes without asking the
 * callback, while the Closing handler sets it only for the length of its own callback call.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Controls
{
    public partial class ActiveXHostWindow : Form, IEnvironmentDialog
    {
        private readonly string m_dtmId;
        private readonly string m_caption;
        private readonly IEnvironmentWindowCallback m_callback;
        private bool m_sizable;
        private readonly bool m_modalDialog;
        /// <summary>
        /// Set by AddActiveXControl and released by DisposeActiveXHost, so it is null before a
        /// control is added and after the window closes or is disposed.
        /// </summary>
        private Runtime.ActiveX.ActiveXHost m_activeXHost;
        /// <summary>
        /// While true, the Closing handler lets a close through unasked and CloseWindow does
        /// nothing, so neither path re-enters the other.
        /// </summary>
        private bool m_closeRequested;
        
        #region Construction / Marshalling
        
        public ActiveXHostWindow(string dtmId, string caption, bool sizable, IEnvironmentWindowCallback callback, bool modalDialog)
        {
            m_dtmId = dtmId;
            m_caption = caption;
            m_sizable = sizable;
            m_callback = callback;
            m_modalDialog = modalDialog;

            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            this.Text = m_caption;
        }

        #endregion

        #region IEnvironmentWindow Members

        bool IEnvironmentWindow.Sizable
        {
            get { return m_sizable; }
            set { m_sizable = value; }
        }

        object IEnvironmentWindow.AddActiveXControl(string progId)
        {
            this.SuspendLayout();
            
            // The form's size beyond the panel, i.e. border and caption; a 225x135 form around a
            // 217x108 panel gives 8x27.
            System.Drawing.Size sizeSpan = Size - m_activeXPanel.Size;

            Type dtmType = null;
            try
            {
                dtmType = Type.GetTypeFromProgID(progId);
            }
            catch (NotImplementedException)
            {
                // Mono throws here instead of returning null for a ProgID it cannot find.
            }
            // The host is built from the class GUID of the resolved type, not from the ProgID
            // string itself.
            string instanceProgId = dtmType.GUID.ToString();

            // Create 
            m_activeXHost = new Runtime.ActiveX.ActiveXHost(instanceProgId);
            m_activeXHost.BeginInit();
            m_activeXHost.TabIndex = 0;
            m_activeXPanel.Controls.AddRange(new System.Windows.Forms.Control[] { m_activeXHost });
            m_activeXHost.EndInit();

            // Size children first so we can inherit the right "false size hint" to expand to the panel
            System.Drawing.Size clientSize = new System.Drawing.Size(m_activeXHost.Size.Width, m_activeXHost.Size.Height);

            // ...then size me
            m_activeXHost.Dock = DockStyle.Fill;

            // A 300x200 control with the 8x27 span above gives a 308x227 form, so the docked panel
            // matches the control's own size.
            Size = clientSize + sizeSpan;

            // A non-sizable window gets fixed width and height and a dialog border; a modal one
            // never gets maximize or minimize boxes.
            SetStyle(ControlStyles.FixedHeight | ControlStyles.FixedWidth, !m_sizable);
            FormBorderStyle = m_sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
            if (m_modalDialog)
            {
                MaximizeBox = false;
                MinimizeBox = false;
            }
            else
            {
                MaximizeBox = m_sizable;
                MinimizeBox = m_sizable;
            }
            this.ResumeLayout();

            // Modal windows are not shown here; the caller shows them later through ShowModal.
            if (!m_modalDialog)
                Show();

            // A sizable window has its size set again after Show, so it opens at the control's
            // size plus the frame.
            if (m_sizable)
                Size = clientSize + sizeSpan;

            return m_activeXHost.GetOcx();
        }

        void IEnvironmentWindow.CloseWindow()
        {
            // A repeated call, or one made while the Closing handler is still asking the callback,
            // returns at once.
            if (m_closeRequested)
                return;

            m_closeRequested = true;

            // Setting DialogResult ends a modal ShowDialog; a non-modal form is closed directly,
            // and the Closing handler then sees the flag and skips the callback.
            if (m_modalDialog)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                Close();
            }
        }

        void IEnvironmentWindow.Resize(int height, int width)
        {
            Height = height;
            Width = width;
        }

        #endregion

        #region IEnvironmentDialog Members

        public void ShowModal()
        {
            ShowDialog(Owner);
        }

        #endregion

        internal static string LoadString(string resId)
        {
            return UtilityManager.LoadString(resId);
        }

        /// <summary>
        /// Reached only when CloseRequest returns without throwing; the close is then allowed and
        /// the ActiveX host released.
        /// </summary>
        private void CloseWindow(bool forced, ref System.ComponentModel.CancelEventArgs e)
        {
            m_callback.CloseRequest(forced);
            e.Cancel = false;
            DisposeActiveXHost();
        }

        private void DisposeActiveXHost()
        {
            if (m_activeXHost != null)
            {
                m_activeXHost.Dispose();
                m_activeXHost = null;
            }
        }

        /// <summary>
        /// Cancels the close first, so an exception from the callback keeps the window open unless
        /// the user answers Yes, which retries with a forced request. The flag is cleared in
        /// finally so a later close asks the callback again.
        /// </summary>
        private void frmActiveXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_closeRequested)
                return;

            e.Cancel = true;

            try
            {
                m_closeRequested = true;

                CloseWindow(false, ref e);
            }
            catch (Exception ex)
            {
                var dialogResult = MessageBox.Show(this, string.Format(CultureInfo.InvariantCulture,
                    "{0}\n{1}", ex.Message, LoadString("frmActiveX001")),
                    LoadString("frmActiveX002"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                if (dialogResult == DialogResult.Yes)
                    CloseWindow(true, ref e);
            }
            finally
            {
                m_closeRequested = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeActiveXHost();
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
