using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation
{
	/// <summary>
	/// The desktop frame manager service of a desktop: gives access to its frame window, reports
	/// the exceptions nobody caught, shows the facade window that hides the frame while it is
	/// rearranged and tells listeners about the desktop's start and the end of the user's session.
	/// </summary>
	public class DFLDesktopFrameManager : IDesktopFrameManager
	{
		#region private members
		private static bool _facadeWindowStatus;
		private readonly DFLFrameWindow _frameWindow;
		private readonly DesktopFrameManagerEvents _events = new DesktopFrameManagerEvents();
		private readonly IDesktopImplementation _desktopImplementation;
		private IntPtr _hwnd = IntPtr.Zero;
		private bool _ignoreUpdate;
		private Form _facadeWindow;
		private bool _initialized;
		#endregion

		#region events
		/// <summary>
		/// The shutdown window of the uninterruptible power supply was activated.
		/// </summary>
		public event EventHandler UPSActivated;

		/// <summary>
		/// The user logs off.
		/// </summary>
		public event EventHandler OSUserLogOff;

		/// <summary>
		/// The operating system shuts down.
		/// </summary>
		public event EventHandler OSShutdown;

		/// <summary>
		/// The desktop starts: the frame is about to be shown.
		/// </summary>
		public event EventHandler DesktopStarting;

		/// <summary>
		/// The desktop is ready for input.
		/// </summary>
		public event EventHandler DesktopReady;

		/// <summary>
		/// The desktop shuts down.
		/// </summary>
		public event EventHandler DesktopShutdown;

		/// <summary>
		/// The frame window was activated (end of start-up, application activated again, dialog
		/// closed).
		/// </summary>
		public event EventHandler FrameWindowActivated;
		#endregion

		#region construction
		/// <summary>
		/// Creates the frame manager of a frame window and registers the desktop frame manager
		/// service.
		/// </summary>
		public DFLDesktopFrameManager(DFLFrameWindow frameWindow)
		{
			_frameWindow = frameWindow;
			_desktopImplementation = new DFLDesktopImplementation(DFLFrameWindow.DesktopConfigurationName);
			// The handle is kept as it is created (and re-created), so that other threads can
			// read it without touching the window.
			if (_frameWindow.IsHandleCreated)
			{
				_hwnd = _frameWindow.Handle;
			}
			_frameWindow.HandleCreated += new EventHandler(this.FrameWindow_HandleCreated);
			ServiceManager.GetInstance().RegisterService(DesktopFrameManagerService.GUID, this);
		}
		#endregion

		#region properties
		/// <summary>
		/// True while the facade window is shown.
		/// </summary>
		public static bool FacadeWindowStatus
		{
			get { return _facadeWindowStatus; }
		}

		/// <summary>
		/// The frame window.
		/// </summary>
		public DFLFrameWindow FrameWindow
		{
			get { return _frameWindow; }
		}

		/// <summary>
		/// Set while the frame applies many changes at once; listeners may skip updates meanwhile.
		/// </summary>
		public bool IgnoreUpdate
		{
			get { return _ignoreUpdate; }
			set { _ignoreUpdate = value; }
		}
		#endregion

		#region IDesktopFrameManager
		/// <summary>
		/// The window handle of the frame.
		/// </summary>
		public IntPtr Hwnd
		{
			get { return _hwnd; }
		}

		/// <summary>
		/// Which desktop runs.
		/// </summary>
		public virtual IDesktopImplementation DesktopImplementation
		{
			get { return _desktopImplementation; }
		}

		/// <summary>
		/// The events of the desktop.
		/// </summary>
		public DesktopFrameManagerEvents Events
		{
			get { return _events; }
		}

		/// <summary>
		/// Reports an exception nobody caught, on the UI thread of the frame. A fatal one ends the
		/// desktop and is reported as a crash.
		/// </summary>
		public void HandleUnhandledException(Exception exception, bool fatal)
		{
			if (fatal || _frameWindow.IsDisposed)
			{
				DFLFrameWindow.NotifyCrashed(exception);
				return;
			}
			if (_frameWindow.InvokeRequired && _frameWindow.IsHandleCreated)
			{
				_frameWindow.BeginInvoke(new Action<Exception>(ExceptionReport.DoReport), exception);
				return;
			}
			ExceptionReport.DoReport(exception);
		}

		/// <summary>
		/// Shows a still picture of the frame over it (or removes it), so that rearranging the
		/// frame is not seen step by step.
		/// </summary>
		public void ShowFacadeWindow(bool show)
		{
			if (show)
			{
				if (_facadeWindow != null || !_frameWindow.Visible || _frameWindow.WindowState == FormWindowState.Minimized)
				{
					return;
				}
				_facadeWindow = new Form();
				_facadeWindow.FormBorderStyle = FormBorderStyle.None;
				_facadeWindow.ShowInTaskbar = false;
				_facadeWindow.StartPosition = FormStartPosition.Manual;
				_facadeWindow.Bounds = _frameWindow.Bounds;
				_facadeWindow.BackColor = SystemColors.AppWorkspace;
				try
				{
					Bitmap picture = new Bitmap(_frameWindow.Width, _frameWindow.Height);
					using (Graphics graphics = Graphics.FromImage(picture))
					{
						graphics.CopyFromScreen(_frameWindow.Location, Point.Empty, _frameWindow.Size);
					}
					_facadeWindow.BackgroundImage = picture;
				}
				catch (Exception)
				{
					// Without a picture of the screen the facade is a plain surface.
				}
				_facadeWindow.Show(_frameWindow);
				_facadeWindow.Update();
				_facadeWindowStatus = true;
			}
			else if (_facadeWindow != null)
			{
				Form facadeWindow = _facadeWindow;
				_facadeWindow = null;
				_facadeWindowStatus = false;
				if (facadeWindow.BackgroundImage != null)
				{
					facadeWindow.BackgroundImage.Dispose();
				}
				facadeWindow.Close();
				facadeWindow.Dispose();
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Starts listening to the end of the user's session.
		/// </summary>
		public void Initialize()
		{
			if (_initialized)
			{
				return;
			}
			_initialized = true;
			try
			{
				SystemEvents.SessionEnding += new SessionEndingEventHandler(this.SystemEvents_SessionEnding);
				_frameWindow.Disposed += new EventHandler(this.FrameWindow_Disposed);
			}
			catch (Exception e)
			{
				// Without session events the desktop still runs; only log-off is not noticed.
				System.Diagnostics.Trace.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Sets the icon of the frame window; the text, when not empty, becomes its caption.
		/// </summary>
		public void SetFrameWindowIcon(Icon icon, string text)
		{
			if (icon != null)
			{
				_frameWindow.Icon = icon;
			}
			if (!string.IsNullOrEmpty(text))
			{
				_frameWindow.Text = text;
			}
		}

		#endregion

		#region internal methods
		internal void FireDesktopStarting()
		{
			Raise(DesktopStarting);
		}

		internal void FireDesktopStarted()
		{
			_events.OnDesktopStarted(this);
		}

		internal void FireDesktopReady()
		{
			Raise(DesktopReady);
		}

		internal void FireDesktopShutdown()
		{
			Raise(DesktopShutdown);
		}

		internal void FireFrameWindowActivated()
		{
			Raise(FrameWindowActivated);
		}
		#endregion

		#region private methods
		private void Raise(EventHandler handler)
		{
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void FrameWindow_HandleCreated(object sender, EventArgs e)
		{
			_hwnd = _frameWindow.Handle;
		}

		private void FrameWindow_Disposed(object sender, EventArgs e)
		{
			SystemEvents.SessionEnding -= new SessionEndingEventHandler(this.SystemEvents_SessionEnding);
		}

		private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
		{
			Raise(e.Reason == SessionEndReasons.SystemShutdown ? OSShutdown : OSUserLogOff);
		}
		#endregion

		#region DFLDesktopImplementation
		/// <summary>
		/// The desktop implementation named by the desktop configuration name.
		/// </summary>
		private sealed class DFLDesktopImplementation : IDesktopImplementation
		{
			private readonly string _shortName;

			public DFLDesktopImplementation(string shortName)
			{
				_shortName = shortName;
			}

			public DesktopImplementationId Id
			{
				get
				{
					DesktopImplementationId id;
					return Enum.TryParse(_shortName, out id) ? id : DesktopImplementationId.ENG;
				}
			}

			public string ShortName
			{
				get { return _shortName; }
			}

			/// <summary>
			/// A named desktop reads its own configuration files ("DDP." + name + ...).
			/// </summary>
			public bool IsDefaultConfigurationActive
			{
				get { return string.IsNullOrEmpty(_shortName); }
			}
		}
		#endregion
	}
}
