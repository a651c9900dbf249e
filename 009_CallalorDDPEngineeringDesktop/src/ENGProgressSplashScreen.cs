namespace Callalor.DDP.EngineeringDesktop
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// The splash screen of the Engineering Desktop: the splash image with the version and the
	/// progress text of the start-up below it. ENGFrameWindow registers this type with
	/// ENGSplashScreen.SetImplementationType before the splash is shown.
	/// </summary>
	public class ENGProgressSplashScreen : ENGSplashScreen
	{
		#region Private fields

		private Panel _imagePanel;
		private Label _versionLabel;
		private Label _progressLabel;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the splash screen (on the splash screen thread).
		/// </summary>
		public ENGProgressSplashScreen()
		{
			InitializeComponent();
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// Shows the progress text of the start-up (called on the splash screen thread).
		/// </summary>
		/// <param name="text">the new progress text</param>
		protected override void SetProgressText(string text)
		{
			_progressLabel.Text = text;
			_progressLabel.Update();
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this._imagePanel = new Panel();
			this._versionLabel = new Label();
			this._progressLabel = new Label();
			this.SuspendLayout();
			//
			// _imagePanel (the splash image; blank placeholder)
			//
			this._imagePanel.BackColor = Color.FromArgb(0, 70, 130);
			this._imagePanel.Location = new Point(0, 0);
			this._imagePanel.Name = "_imagePanel";
			this._imagePanel.Size = new Size(500, 340);
			//
			// _versionLabel
			//
			this._versionLabel.Font = new Font("Microsoft Sans Serif", 11.25F);
			this._versionLabel.Location = new Point(12, 346);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new Size(476, 24);
			this._versionLabel.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
			//
			// _progressLabel
			//
			this._progressLabel.Font = new Font("Microsoft Sans Serif", 7.25F);
			this._progressLabel.Location = new Point(12, 376);
			this._progressLabel.Name = "_progressLabel";
			this._progressLabel.Size = new Size(476, 20);
			//
			// ENGProgressSplashScreen
			//
			this.BackColor = Color.White;
			this.Controls.Add(this._imagePanel);
			this.Controls.Add(this._versionLabel);
			this.Controls.Add(this._progressLabel);
			this.Name = "ENGProgressSplashScreen";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
