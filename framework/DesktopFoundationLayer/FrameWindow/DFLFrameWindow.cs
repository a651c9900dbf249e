using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.BarInterface;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

using Callalor.DDP.DesktopFoundationLayer.AssembliesManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.KeyboardHook;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.FrameWindow
{
	/// <summary>
	/// Base class of the main window of a desktop. It owns the managers of the desktop, runs the
	/// start-up sequence when the window is loaded and the shutdown sequence when it closes.
	/// Derived frames build their managers in CreateFactory/CreateManagers, called from their
	/// StartUpSequence.
	/// </summary>
	public class DFLFrameWindow : Form
	{
		#region static members

		private static string _desktopConfigurationName = "DFL";

		/// <summary>
		/// Command-line arguments of the desktop process, as CommandLineHelper hands them on.
		/// </summary>
		public static string[] commandLineArguments = new string[0];

		/// <summary>
		/// Short name of the desktop configuration (e.g. "ENG"); the configuration files are
		/// named "DDP." + name + "AppSettings.xml" and so on.
		/// </summary>
		public static string DesktopConfigurationName
		{
			get { return _desktopConfigurationName; }
			set { _desktopConfigurationName = value; }
		}

		/// <summary>
		/// Handler for AppDomain.UnhandledException: hands the exception to the frame manager of
		/// the calling desktop, or reports it directly when there is none.
		/// </summary>
		public static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
		{
			Exception exception = args.ExceptionObject as Exception;
			if (exception == null)
			{
				exception = new ApplicationException(Convert.ToString(args.ExceptionObject));
			}
			try
			{
				IDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
				if (dfm != null && !args.IsTerminating)
				{
					dfm.HandleUnhandledException(exception, args.IsTerminating);
				}
				else
				{
					NotifyCrashed(exception);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}

		/// <summary>
		/// Reports an exception that ended the desktop. The frame may be gone, so the exception
		/// dialog is shown on its own.
		/// </summary>
		public static void NotifyCrashed(Exception exception)
		{
			try
			{
				Trace.WriteLine("The desktop crashed: " + exception);
				BaseConfigLoader.BaseConfigLoader.DoReport(exception, "The desktop crashed", string.Empty);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.ToString());
			}
		}
		#endregion

		#region protected members

		protected DFLDesktopFrameManager desktopFrameManager;
		protected DFLWindowsMessenger dflWindowsMessenger;
		protected IBarGUIManager _barManager;
		protected AssemblyResourceDescription resourceDescription;
		protected DesktopObjectPool frameWindowDesktopObjectPool;

		protected bool startingUp;
		protected bool suppressFireResizeEvent;
		protected bool _crashOnLoadMethod;
		protected bool _shuttingDown;
		protected bool _modalLoopEntered;
		protected FormWindowState previousFormWindowState = FormWindowState.Normal;

		protected DFLFactoryHookManager factoryHookManager;
		protected DFLThreadSafeEventManager threadSafeEventManager;
		protected DFLDesktopObjectPoolManager desktopObjectPoolManager;
		protected DFLConfigurationFileManager configurationFileManager;
		protected DFLPersistenceManager persistenceManager;
		protected DFLConfigurationFileLoader configurationFileLoader;
		protected DFLAssembliesManager _assembliesManager;
		protected DFLKeyStrokeManager keyStrokeManager;
		protected DFLKeyboardHook keyboardHook;
		protected DFLDesktopApplicationManager desktopApplicationManager;
		protected DFLStatusbarManager statusBarManager;
		protected DFLContextManager contextManager;
		protected DFLModalFormManager modalFormManager;
		#endregion

		#region private members
		private bool _startUpSequenceCalled;
		private bool _shouldHideTheFrame;
		private bool _upsShutdownWindowActive;
		private bool _frameClosing;
		private bool _frameManagerShutdown;
		private bool _inFullScreenChange;
		private bool _fullScreen;
		private FormBorderStyle _fullScreenPreviousBorderStyle;
		private FormWindowState _fullScreenPreviousWindowState;
		private System.Drawing.Rectangle _fullScreenPreviousBounds;
		private readonly EventHandler _enterThreadModalHandler;
		private readonly EventHandler _leaveThreadModalHandler;
		#endregion

		#region construction
		/// <summary>
		/// Creates the windows messenger, the keyboard hook and the configuration file manager of
		/// this desktop. The derived frame creates its desktop frame manager afterwards.
		/// </summary>
		public DFLFrameWindow()
		{
			this.dflWindowsMessenger = new DFLWindowsMessenger();
			this.Controls.Add(this.dflWindowsMessenger);
			this.keyboardHook = new DFLKeyboardHook();

			// The configuration file manager is needed by everything that reads files, so it is
			// there before any other manager.
			this.configurationFileManager = new DFLConfigurationFileManager("DDP." + DesktopConfigurationName + "AppSettings.xml");
			ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, this.configurationFileManager);

			_enterThreadModalHandler = new EventHandler(Application_EnterThreadModal);
			_leaveThreadModalHandler = new EventHandler(Application_LeaveThreadModal);
			Application.EnterThreadModal += _enterThreadModalHandler;
			Application.LeaveThreadModal += _leaveThreadModalHandler;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Application.EnterThreadModal -= _enterThreadModalHandler;
				Application.LeaveThreadModal -= _leaveThreadModalHandler;
				if (keyboardHook != null)
				{
					keyboardHook.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region properties
		/// <summary>
		/// The desktop frame manager of this frame.
		/// </summary>
		public IDesktopFrameManager DesktopFrameManager
		{
			get { return this.desktopFrameManager; }
		}

		/// <summary>
		/// The loader of the configuration files of this desktop.
		/// </summary>
		public DFLConfigurationFileLoader ConfigurationFileLoader
		{
			get { return this.configurationFileLoader; }
		}

		/// <summary>
		/// The control that posts messages to the UI thread of this frame.
		/// </summary>
		public DFLWindowsMessenger WindowsMessenger
		{
			get { return this.dflWindowsMessenger; }
		}

		/// <summary>
		/// The manager of the menus and toolbars of this frame.
		/// </summary>
		public IBarGUIManager GuiBarManager
		{
			get { return this._barManager; }
		}

		/// <summary>
		/// The control the status bar is placed in.
		/// </summary>
		public virtual Control StatusBarContainer
		{
			get { return this; }
		}

		/// <summary>
		/// True while the start-up sequence runs (and after it failed).
		/// </summary>
		public bool IsInStartUpSequence
		{
			get { return this.startingUp; }
		}

		/// <summary>
		/// True once the desktop was asked to shut down (e.g. closed while starting up).
		/// </summary>
		public bool FrameManagerShutdown
		{
			get { return this._frameManagerShutdown || this.IsDisposed; }
		}

		/// <summary>
		/// While set, the frame is not made visible.
		/// </summary>
		public bool ShouldHideTheFrame
		{
			set { this._shouldHideTheFrame = value; }
		}

		/// <summary>
		/// Set while the shutdown window of the uninterruptible power supply is active: the desktop
		/// then closes without asking the documents.
		/// </summary>
		public bool UPSShutdownWindowActive
		{
			set { this._upsShutdownWindowActive = value; }
		}

		/// <summary>
		/// True while the frame is in full-screen mode.
		/// </summary>
		public bool FullScreen
		{
			get { return this._fullScreen; }
			set { this.SetFullScreen(value); }
		}

		/// <summary>
		/// The bounds the frame gets back when it leaves full-screen mode.
		/// </summary>
		internal System.Drawing.Rectangle FullScreenPreviousBounds
		{
			get { return this._fullScreenPreviousBounds; }
		}

		/// <summary>
		/// Tells whether the focus is inside this frame.
		/// </summary>
		protected virtual bool HoldsFocus
		{
			get
			{
				if (this.ContainsFocus)
				{
					return true;
				}
				Form active = Form.ActiveForm;
				return active == this || (active != null && active.IsMdiChild && active.MdiParent == this);
			}
		}

		/// <summary>
		/// HoldsFocus for the managers of this layer.
		/// </summary>
		internal bool FrameHoldsFocus
		{
			get { return this.HoldsFocus; }
		}
		#endregion

		#region start-up
		/// <summary>
		/// The first time the frame is to be shown (by Application.Run), the start-up sequence is
		/// started instead; it shows the frame when the desktop is set up.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			if (value && !this._startUpSequenceCalled)
			{
				this._startUpSequenceCalled = true;
				// Run from the message loop, not inside the creation of the window: the sequence
				// re-creates the window (ShowInTaskbar), which Mono cannot do while creating it.
				if (!this.IsHandleCreated)
				{
					this.CreateHandle();
				}
				this.BeginInvoke(new MethodInvoker(this.RunStartUpSequence));
				return;
			}
			base.SetVisibleCore(value && !this._shouldHideTheFrame);
		}

		/// <summary>
		/// Runs the start-up sequence; a failure is reported as a crash and closes the frame.
		/// </summary>
		private void RunStartUpSequence()
		{
			if (this.desktopFrameManager != null)
			{
				// The session may end without the frame being closed: the layout is saved first.
				this.desktopFrameManager.OSUserLogOff += new EventHandler(this.DesktopFrameManager_SessionEnding);
				this.desktopFrameManager.OSShutdown += new EventHandler(this.DesktopFrameManager_SessionEnding);
			}
			try
			{
				this.StartUpSequence();
			}
			catch (Exception exception)
			{
				this._crashOnLoadMethod = true;
				NotifyCrashed(exception);
				this.Close();
			}
		}

		/// <summary>
		/// Builds the managers, sets up the desktop and shows the frame. Overridden by the derived
		/// frame.
		/// </summary>
		protected virtual void StartUpSequence()
		{
			this.startingUp = true;
			this.CreateFactory();
			this.CreateManagers();
			this.startingUp = false;
			this.Show();
		}

		/// <summary>
		/// Creates the desktop-object factory.
		/// </summary>
		protected virtual void CreateFactory()
		{
		}

		/// <summary>
		/// Creates the managers of the desktop.
		/// </summary>
		protected virtual void CreateManagers()
		{
		}

		/// <summary>
		/// Creates the desktop-object pool of the frame and the resource description of its
		/// texts and images.
		/// </summary>
		protected void CreateResourceDescription(string baseName, string assemblyName)
		{
			this.frameWindowDesktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
			this.frameWindowDesktopObjectPool.GUID = Guid.NewGuid().ToString();
			this.resourceDescription = this.frameWindowDesktopObjectPool.NewAssemblyResourceDescription();
			this.resourceDescription.GUID = Guid.NewGuid().ToString();
			this.resourceDescription.BaseName = baseName;
			this.resourceDescription.Assembly = assemblyName;
			this.frameWindowDesktopObjectPool.ResourceDescriptions.Add(this.resourceDescription);
			if (this.desktopObjectPoolManager != null)
			{
				this.desktopObjectPoolManager.CreateDesktopObjectPool(this.frameWindowDesktopObjectPool);
			}
		}

		/// <summary>
		/// The desktop starts: raised before the frame is shown.
		/// </summary>
		protected void OnDesktopStarting()
		{
			if (this.desktopFrameManager != null)
			{
				this.desktopFrameManager.FireDesktopStarting();
			}
		}

		/// <summary>
		/// The desktop has started: the frame is shown and the layout applied.
		/// </summary>
		protected void OnDesktopStarted()
		{
			if (this.desktopFrameManager != null)
			{
				this.desktopFrameManager.FireDesktopStarted();
			}
		}

		/// <summary>
		/// The desktop is ready for input (first idle time after start-up).
		/// </summary>
		protected void OnDesktopReady()
		{
			if (this.desktopFrameManager != null)
			{
				this.desktopFrameManager.FireDesktopReady();
			}
		}

		/// <summary>
		/// The desktop shuts down.
		/// </summary>
		protected void OnDesktopShutdown()
		{
			if (this.desktopFrameManager != null)
			{
				this.desktopFrameManager.FireDesktopShutdown();
			}
		}

		/// <summary>
		/// The frame was activated (at the end of start-up and when the application is activated
		/// again or a dialog closed): tells the frame manager's listeners.
		/// </summary>
		protected void DFLFrameWindow_Activated()
		{
			if (this.desktopFrameManager != null && !this.IsFrameClosing())
			{
				this.desktopFrameManager.FireFrameWindowActivated();
			}
		}
		#endregion

		#region shutdown
		/// <summary>
		/// True once the frame closes (or crashed while loading).
		/// </summary>
		public bool IsFrameClosing()
		{
			return this._frameClosing || this._shuttingDown || this._crashOnLoadMethod || this.IsDisposed || this.Disposing;
		}

		/// <summary>
		/// Asks whether the documents may be closed. The base agrees.
		/// </summary>
		public virtual bool CanDocumentsClose()
		{
			return true;
		}

		/// <summary>
		/// Saves the current layout. The base saves nothing.
		/// </summary>
		protected virtual void SaveCurrentLayout()
		{
		}

		/// <summary>
		/// Shuts the desktop down: unloads the applications, saves the user key strokes, releases
		/// the hooks and the desktop-object pool of the frame.
		/// </summary>
		public virtual void ShutDownSequence()
		{
			this._shuttingDown = true;
			if (this.keyStrokeManager != null)
			{
				this.keyStrokeManager.SaveKeyInfo();
			}
			if (this.desktopApplicationManager != null)
			{
				this.desktopApplicationManager.UnLoadApplications();
			}
			if (this.keyboardHook != null)
			{
				this.keyboardHook.UnHook();
			}
			if (this.desktopObjectPoolManager != null && this.frameWindowDesktopObjectPool != null)
			{
				this.desktopObjectPoolManager.DestroyDesktopObjectPool(this.frameWindowDesktopObjectPool);
				this.frameWindowDesktopObjectPool = null;
			}
		}

		/// <summary>
		/// Closing the frame asks the documents first (unless the UPS shutdown window is active),
		/// then runs the shutdown sequence. A failure is reported and the frame closes anyway.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (e.Cancel || this._shuttingDown)
			{
				return;
			}
			if (this._crashOnLoadMethod)
			{
				// The start-up failed: nothing was set up that a shutdown could save.
				this._frameClosing = true;
				return;
			}
			if (this.startingUp)
			{
				// Closed while starting up: the start-up sequence stops at its next check.
				this._frameManagerShutdown = true;
			}
			if (!this._upsShutdownWindowActive && !this.startingUp)
			{
				bool canClose = true;
				try
				{
					canClose = this.CanDocumentsClose();
				}
				catch (Exception exception)
				{
					ExceptionReport.DoReport(exception);
				}
				if (!canClose)
				{
					e.Cancel = true;
					return;
				}
			}
			this._frameClosing = true;
			try
			{
				this.ShutDownSequence();
			}
			catch (Exception exception)
			{
				ExceptionReport.DoReport(exception);
			}
		}

		private void DesktopFrameManager_SessionEnding(object sender, EventArgs e)
		{
			if (this.IsFrameClosing() || this.startingUp)
			{
				return;
			}
			try
			{
				this.SaveCurrentLayout();
				if (this.persistenceManager != null)
				{
					this.persistenceManager.Flush();
				}
			}
			catch (Exception exception)
			{
				Trace.WriteLine(exception.ToString());
			}
		}

		protected override void OnResize(EventArgs e)
		{
			if (this.WindowState != FormWindowState.Minimized)
			{
				this.previousFormWindowState = this.WindowState;
			}
			base.OnResize(e);
		}
		#endregion

		#region full screen
		/// <summary>
		/// Called before the frame changes to or from full-screen mode.
		/// </summary>
		public virtual void PreFullScreenChange(bool changing2FullScreen)
		{
		}

		/// <summary>
		/// Called after the frame changed to or from full-screen mode.
		/// </summary>
		public virtual void PostFullScreenChange(bool changing2FullScreen)
		{
		}

		/// <summary>
		/// Switches full-screen mode: the frame loses its border and covers the screen, or gets
		/// back the border, bounds and window state it had.
		/// </summary>
		private void SetFullScreen(bool fullScreen)
		{
			if (fullScreen == this._fullScreen || this._inFullScreenChange)
			{
				return;
			}
			this._inFullScreenChange = true;
			try
			{
				this.PreFullScreenChange(fullScreen);
				this.SuspendLayout();
				if (fullScreen)
				{
					this._fullScreenPreviousBorderStyle = base.FormBorderStyle;
					this._fullScreenPreviousWindowState = this.WindowState;
					this._fullScreenPreviousBounds = (this.WindowState == FormWindowState.Normal) ? this.Bounds : this.RestoreBounds;
					this.WindowState = FormWindowState.Normal;
					this.ApplyFormBorderStyle(FormBorderStyle.None);
					// The bounds of the screen rather than Maximized: without a window manager a
					// maximized window keeps its size.
					this.Bounds = Screen.FromControl(this).Bounds;
				}
				else
				{
					this.ApplyFormBorderStyle(this._fullScreenPreviousBorderStyle);
					this.Bounds = this._fullScreenPreviousBounds;
					this.WindowState = this._fullScreenPreviousWindowState;
				}
				this._fullScreen = fullScreen;
				this.ResumeLayout(true);
				this.PostFullScreenChange(fullScreen);
			}
			finally
			{
				this._inFullScreenChange = false;
			}
		}
		#endregion

		#region window appearance
		/// <summary>
		/// Applies the text of the window.
		/// </summary>
		protected virtual void ApplyWindowText(string text)
		{
			base.Text = text;
		}

		/// <summary>
		/// Applies the border style of the window.
		/// </summary>
		protected void ApplyFormBorderStyle(FormBorderStyle formBorderStyle)
		{
			base.FormBorderStyle = formBorderStyle;
		}
		#endregion

		#region modal loops
		/// <summary>
		/// Mono: a modal dialog disables every open form, those of the other desktops' threads
		/// too, from its own thread; the controls of this frame (e.g. a property grid, which then
		/// rebuilds its toolbar while this thread paints it) learn of it on the frame's thread.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action<EventArgs>(base.OnEnabledChanged), e);
				return;
			}
			base.OnEnabledChanged(e);
		}

		private void Application_EnterThreadModal(object sender, EventArgs e)
		{
			// Only the modal loops of this frame's thread concern it.
			if (this.IsDisposed || this.InvokeRequired)
			{
				return;
			}
			this._modalLoopEntered = true;
			this.OnApplicationEnterThreadModal();
		}

		private void Application_LeaveThreadModal(object sender, EventArgs e)
		{
			if (this.IsDisposed || this.InvokeRequired)
			{
				return;
			}
			this._modalLoopEntered = false;
			this.OnApplicationLeaveThreadModal();
		}

		/// <summary>
		/// A modal loop (dialog) starts on the thread of the frame.
		/// </summary>
		protected virtual void OnApplicationEnterThreadModal()
		{
		}

		/// <summary>
		/// A modal loop (dialog) of the frame's thread ended.
		/// </summary>
		protected virtual void OnApplicationLeaveThreadModal()
		{
		}
		#endregion
	}
}
