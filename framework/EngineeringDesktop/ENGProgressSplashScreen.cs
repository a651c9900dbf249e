namespace Callalor.DDP.EngineeringDesktop
{
	using System;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// The splash screen of the Engineering Desktop: the splash image with the progress text of
	/// the start-up below it. ENGFrameWindow registers this type with
	/// ENGSplashScreen.SetImplementationType before the splash is shown.
	/// </summary>
	public class ENGProgressSplashScreen : ENGSplashScreen
	{
		#region Private fields

		/// <summary>
		/// Set once the splash screen has been shown.
		/// </summary>
		private static readonly ManualResetEvent _shownEvent = new ManualResetEvent(false);

		private Panel _imagePanel;
		private Label _progressLabel;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the splash screen (on the splash screen thread).
		/// </summary>
		public ENGProgressSplashScreen()
		{
			InitializeComponent();
			// The image given by the externalSplashImage argument replaces the default picture.
			if (!string.IsNullOrEmpty(_extImagePath))
			{
				this._imagePanel.BackgroundImage = Image.FromFile(_extImagePath);
				this._imagePanel.BackgroundImageLayout = ImageLayout.Stretch;
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Waits until the splash screen has been shown (at most the given time). Mono's
		/// libgdiplus crashes when two threads set up their fonts at the same time, so the
		/// starting thread lets the splash screen thread finish its setup first.
		/// </summary>
		/// <param name="millisecondsTimeout">The longest wait.</param>
		internal static bool WaitUntilShown(int millisecondsTimeout)
		{
			return _shownEvent.WaitOne(millisecondsTimeout);
		}

		#endregion

		#region Overridden methods

		/// <summary>
		/// Signals that the splash screen is shown.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			_progressLabel.Update();
			_shownEvent.Set();
		}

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
			this._progressLabel = new Label();
			this.SuspendLayout();
			//
			// _imagePanel (the splash image; blank placeholder)
			//
			this._imagePanel.BackColor = Color.FromArgb(0, 70, 130);
			this._imagePanel.Location = new Point(0, 0);
			this._imagePanel.Name = "_imagePanel";
			this._imagePanel.Size = new Size(500, 370);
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
			this.Controls.Add(this._progressLabel);
			this.Name = "ENGProgressSplashScreen";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
