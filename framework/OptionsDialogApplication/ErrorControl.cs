using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Samples;
using Callalor.DDP.FoundationObjects.Localization;
using System.Resources;

namespace Callalor.OptionsDialogApplication
{
	/// <summary>
	/// Summary description for ErrorControl.
	/// </summary>
    internal class ErrorControl : UserControl
    {
        /// <summary>
        /// The label fills the control and centres its text, so the message sits in the middle of
        /// the panel.
        /// </summary>
        private Label lblErrMessage;
        private LocalizationFilter localizationFilter1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

		/// <summary>
		/// Subscribing to the global culture event lets the panel reload its texts whenever the
		/// language switches while it is shown.
		/// </summary>
		public ErrorControl()
		{
            InitializeComponent();
            GlobalResourceManager.GetInstance().UICultureChanged += new UICultureChangedHandler(this.CultureChangedEventHandler);
        }

        /// <summary>
        /// The event arguments are not needed, because a ResourceManager without an explicit
        /// culture reads the current UI culture.
        /// </summary>
        private void CultureChangedEventHandler(object sender, UICultureChangedEventArgs args)
        {
            // We should preferably get the language change notification by an event (and not by value), be we can save some effort here
            // we set the single "properties that depends on the language"
            SetCultureProperties();
        }
        /// <summary>
        /// This reloads only the language-dependent properties for the current UI culture; the size
        /// and dock settings from InitializeComponent stay as they are.
        /// </summary>
        private void SetCultureProperties()
        {
            // get the values with the plain Resourcemanager
            ResourceManager resources = new ResourceManager(typeof(ErrorControl));
            // ResumeLayout(false) skips the immediate layout pass, so the Refresh at the end is
            // what repaints the new texts.
            this.SuspendLayout();
            // 
            // this.lblErrMessage
            // 
            this.lblErrMessage.Font = ((System.Drawing.Font)(resources.GetObject("lblErrMessage.Font")));
            this.lblErrMessage.Image = ((System.Drawing.Image)(resources.GetObject("lblErrMessage.Image")));
            this.lblErrMessage.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("lblErrMessage.ImeMode")));
            this.lblErrMessage.Location = ((System.Drawing.Point)(resources.GetObject("lblErrMessage.Location")));
            this.lblErrMessage.Text = resources.GetString("lblErrMessage.Text");
            // 
            // this
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ResumeLayout(false);
            this.Refresh();
        }
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                GlobalResourceManager.GetInstance().UICultureChanged -= new UICultureChangedHandler(this.CultureChangedEventHandler);
                if(components != null)
				    components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorControl));
            this.lblErrMessage = new System.Windows.Forms.Label();
            this.localizationFilter1 = new Microsoft.Samples.LocalizationFilter();
            this.SuspendLayout();
            // 
            // lblErrMessage
            // 
            this.lblErrMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            resources.ApplyResources(this.lblErrMessage, "lblErrMessage");
            this.lblErrMessage.Name = "lblErrMessage";
            this.lblErrMessage.TabIndex = 0;
            this.lblErrMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ErrorControl
            // 
            this.Controls.Add(this.lblErrMessage);
            this.Name = "ErrorControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
		#endregion
    }
}
