/*
 * Hosts a WinForms UserControl handed over by the environment, always as a non-modal window that
 * reports close attempts to an IEnvironmentWindowCallback. AddControl sizes the form around the
 * control and shows it; AddActiveXControl does nothing and returns null. CloseWindow removes the
 * control and closes without asking the callback, while a user close asks the callback first.
 */
using System;
using System.Text;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Controls
{
    public partial class UserControlHostWindow : Form, IEnvironmentWindowEx
    {
        private readonly string m_dtmId;
        private readonly string m_caption;
        private readonly IEnvironmentWindowCallback m_callback;
        private UserControl m_userControl;
        /// <summary>
        /// CloseWindow sets it and leaves it set; the Closing handler sets it only while its
        /// callback call runs.
        /// </summary>
        private bool m_closeRequested;
        
        #region Construction / Marshalling
        
        public UserControlHostWindow(string dtmId, string caption, bool sizable, IEnvironmentWindowCallback callback)
        {
            m_dtmId = dtmId;
            m_caption = caption;
            Sizable = sizable;
            m_callback = callback;

            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            this.Text = m_caption;
        }

        #endregion

        #region IEnvironmentWindow Members

        /// <summary>
        /// Read only by AddControl, so a later change does not restyle the window.
        /// </summary>
        public bool Sizable { get; set; }

        // No-op
        object IEnvironmentWindow.AddActiveXControl(string progId)
        {
            return null;
        }

        void IEnvironmentWindow.CloseWindow()
        {
            if (m_closeRequested)
                return;

            m_closeRequested = true;

            // The control is taken out of the panel and the reference dropped, but it is not
            // disposed on this path.
            if (m_userControl != null)
            {
                m_activeXPanel.Controls.Remove(m_userControl);
                System.GC.SuppressFinalize(m_userControl);
                m_userControl = null;
            }
            // With the flag set, the Closing handler returns without asking the callback.
            Close();
        }

        void IEnvironmentWindow.Resize(int height, int width)
        {
            Height = height;
            Width = width;
        }

        #endregion

        #region IEnvironmentWindowEx Members

        /// <summary>
        /// Throws InvalidCastException if userControl is not a UserControl.
        /// </summary>
        void IEnvironmentWindowEx.AddControl(object userControl)
        {
            m_activeXPanel.SuspendLayout();
            this.SuspendLayout();
            
            // Frame size beyond the panel; a 212x129 form around a 204x102 panel gives 8x27, and a
            // 400x300 control then yields a 408x327 form.
            System.Drawing.Size sizeSpan = Size - m_activeXPanel.Size;

            // Size children first so we can inherit the right "false size hint" to expand to the panel
            m_userControl = (UserControl)userControl;
            // Read before docking, since Dock = Fill stretches the control to the panel.
            System.Drawing.Size clientSize = new System.Drawing.Size(m_userControl.Size.Width, m_userControl.Size.Height);

            // ...then size me
            m_userControl.Dock = DockStyle.Fill;

            SetStyle(ControlStyles.FixedHeight | ControlStyles.FixedWidth, !Sizable);
            FormBorderStyle = Sizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;
            // There is no modal case here, so the boxes follow Sizable alone.
            MaximizeBox = Sizable;
            MinimizeBox = Sizable;

            // finally add the control
            m_activeXPanel.Controls.AddRange(new System.Windows.Forms.Control[] { m_userControl });
            Size = clientSize + sizeSpan;
            
            m_activeXPanel.ResumeLayout(false);
            this.ResumeLayout(false);

            Show();

            // Sizable windows get the size set again after Show so they open at control size plus
            // frame.
            if (Sizable)
                Size = clientSize + sizeSpan;
        }

        #endregion
        
        private void frmActiveXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_closeRequested)
                return;

            // Cancelled up front, so if CloseRequest throws the window stays open unless the user
            // answers Yes to the error box, which sends a forced request.
            e.Cancel = true;

            try
            {
                m_closeRequested = true;

                m_callback.CloseRequest(false);
                e.Cancel = false;
                if (m_userControl != null)
                {
                    m_userControl.Dispose();
                    m_userControl = null;
                }
            }
            catch (Exception ex)
            {
                var error = new StringBuilder(ex.Message).Append("\n").Append(LoadString("frmActiveX001")).ToString();
                var dialogResult = MessageBox.Show(this, error,
                    LoadString("frmActiveX002"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                if (dialogResult == DialogResult.Yes)
                {
                    m_callback.CloseRequest(true);
                    e.Cancel = false;
                    if (m_userControl != null)
                    {
                        m_userControl.Dispose();
                        m_userControl = null;
                    }
                }
            }
            finally
            {
                // Cleared so the next user close asks the callback again.
                m_closeRequested = false;
            }
        }

        internal static string LoadString(string resId)
        {
            return UtilityManager.LoadString(resId);
        }

        /// <summary>
        /// Only the designer components are disposed directly here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
