namespace Callalor.DDP.EngineeringDesktop
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	using Callalor.DDP.CoreServices.TaskManager;

	using Callalor.DDP.DesktopObjects;

	using Callalor.DDP.FoundationObjects;
	using Callalor.DDP.FoundationObjects.Exceptions;
	using Callalor.DDP.FoundationObjects.RootObjects;

	using Callalor.DDP.BaseUtils.ConfigLoader.BaseConfigLoader;

	using Callalor.DDP.BaseUtils.NativeImplementation;

	using Callalor.DDP.EngineeringDesktop.LanguageResources;

  using Callalor.DDP.BaseUtils;
  using Callalor.DDP.BaseUtils.CommandLineHelper;


	#region Documentation
	#endregion


	#region STSSplashScreen
	/// <summary>
	/// Summary description for STSSplashScreen.
	/// </summary>
	public class ENGSplashScreen : Form
	{
		#region Constants


		/// <summary>
		/// Provide the user defined window message id for setting the progress text.
		/// </summary>
		private const int	SETPROGRESSTEXTMESSAGE	= 0x0401;

		/// <summary>
		/// Provide the user defined window message id for setting the version text (formerly text lines).
		/// </summary>
		private const int	SETVERSIONTEXTMESSAGE	= 0x0402;

		/// <summary>
		/// Provide the user defined window message id for setting the topmost handling.
		/// </summary>
		private const int	ADJUSTTOPMOSTMESSAGE	=	0x0403;

    /// <summary>
    /// Provide the user defined window message id for making a modale dialog visible (top of the activate list).
    /// </summary>
    private const int BRINGDIALOGTOFRONT = 0x0404;

		/// <summary>
		/// Provide the window message id sent when the window is activated by a mouse click.
		/// </summary>
		private const int WM_MOUSEACTIVATE = 0x0021;

		/// <summary>
		/// Provide the result of the mouse activation message, which keeps the window inactive.
		/// </summary>
		private const int MA_NOACTIVATE = 3;

		/// <summary>
		/// Provide the command for retrieving the owner window.
		/// </summary>
		private const uint GW_OWNER = 4;

		/// <summary>
		/// Provide the standard font size in points for the progress text.
		/// </summary>
		private const float _standardProgressTextFontSize = 7.25F;

		/// <summary>
		/// Provide the standard font size in points for the version text lines.
		/// </summary>
		private const float _standardVersionTextFontSize = 11.25F;

		/// <summary>
		/// Provide the standard DPI value.
		/// </summary>
		private const int _standardDPIValue = 96;


		#endregion

		#region Static fields

		/// <summary>
		/// Provide a static instance of STS the splash screen.
		/// </summary>
		private static ENGSplashScreen _splashScreenInstance		= null;

		/// <summary>
		/// Prvovide a static manual event for syncronisation.
		/// </summary>
		private static readonly System.Threading.ManualResetEvent _waitForSplashScreenEvent = new System.Threading.ManualResetEvent(false);

		
		/// <summary>
		/// Path to an external splash screen image (empty in case there shold not be any external splash image)
		/// </summary>
		protected static string _extImagePath;

		
  	/// <summary>
  	/// Indicator whether version and progres text should be shown.
  	/// </summary>
  	private static bool _displayVersionAndProgress = true;		
		
		#endregion

		#region Private fields


		private IntPtr		_splashScreenHandle = IntPtr.Zero;
		private System.Windows.Forms.Timer		_fadingInTimer;

	  private static System.Type  _implementationType;

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region Internal methods and properties
		
		/// <summary>
		///	Show the splash screen.
		/// </summary>
		/// <param name="externalImagePath">path to an external splash screen image that replaces default screen (empty string means no external screen)</param>
		/// <param name="noInfoDisplay">set true to hide version and progress information</param>
		/// <remarks>
		/// <b>Description:</b>
		/// Method for showing ENG Splash Screen.
		/// </remarks>
		public static void ShowSplashScreen(string externalImagePath, bool noInfoDisplay)
		{
			// Nothing is shown until SetImplementationType has supplied a type. A call while an
			// instance exists does nothing.
			if ( (_splashScreenInstance == null) && (_implementationType != null) )
			{
				// Store the specified  path in a static field
				ENGSplashScreen._extImagePath = externalImagePath;
				
				// Determine whether version and process info should be displayed as well
  			ENGSplashScreen._displayVersionAndProgress = !noInfoDisplay;
  			
				// The form gets its own thread and message loop, so it keeps painting and fading
				// while the starting thread is busy.
				System.Threading.Thread splashScreenThread = new System.Threading.Thread(new System.Threading.ThreadStart(CreateSplashScreenThread));
				splashScreenThread.Name = "ENG SplashScreen Thread";
				// A background thread never keeps the process alive, so an open splash screen does
				// not block exit.
				splashScreenThread.IsBackground = true;
				splashScreenThread.Start();
			}
		}

		/// <summary>
		/// Call this before ShowSplashScreen. Activator.CreateInstance needs a public parameterless
		/// constructor, and the type must derive from ENGSplashScreen or the cast throws.
		/// </summary>
		public static void SetImplementationType(System.Type type)
		{
			_implementationType = type;
		}

		/// <summary>
		/// Create the static instance of ENGSplashScreen.
		/// </summary>
		private static void CreateInstance()
		{
		  if (_implementationType == null)
		  {
		    // normally this is not the case (but allows old version)
			_splashScreenInstance = new ENGSplashScreen();
      }
		  else
		  {
		    _splashScreenInstance = (ENGSplashScreen)System.Activator.CreateInstance(_implementationType);
		  }
		}

		/// <summary>
		///	Create the splash screen thread.
		/// </summary>
		private static void CreateSplashScreenThread()
		{
			try
			{
				// The instance is created on the splash thread, so its window handle belongs to
				// the message loop started below.
				CreateInstance();

				// Blocks until the form closes, for example after CloseSplash has posted WM_CLOSE.
				System.Windows.Forms.Application.Run(_splashScreenInstance);
				// No posted message is handled any more: an AdjustTopMost still waiting goes on.
				_waitForSplashScreenEvent.Set();

				// Clearing the static instance makes GetInstance return null and lets
				// ShowSplashScreen start a new splash screen.
				if (_splashScreenInstance != null)
				{
					_splashScreenInstance.Dispose();
					_splashScreenInstance = null;
				}
			}
			catch( Exception e )
			{
				// Exceptions are reported, not rethrown. An unhandled exception on this thread
				// would end the whole process.
				ExceptionReport.DoReport(e);
			}
		}

		/// <summary>Provides access to the instance of the splash screen.</summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The method allows access to the splash screen instance.
		/// </remarks>
		public static ENGSplashScreen GetInstance()
		{
			// The instance is set on the splash thread. This returns null before it has been
			// created and after it closed, so callers must check for null.
			return _splashScreenInstance;
		}

		#endregion

		#region Protected methoms and properties

		// Constructor
		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The constructor initializes a new instance of the <b>STSSplashScreen</b> class.
		/// </remarks>
		protected ENGSplashScreen()
		{
			//
			// Required for Windows Form Designer support
			//
			try
			{	
				// A failing designer setup is reported instead of thrown, so construction still
				// returns an instance.
				InitializeComponent();
			}
			catch( Exception e )
			{
				ExceptionReport.DoReport(e);
			}

		}

		/// <summary>
		/// Handle the fading in of the splash screen.
		/// </summary>
		/// <param name="sender">the timer object</param>
		/// <param name="e">additional parameter of the timer</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The method handles the tick event of the fading in timer.
		/// </remarks>
		private void OnFadingInTimerTick(object sender, EventArgs e)
		{
			// A 20 ms interval with a step of 0.05 takes about 20 ticks from 0 to 1, so the fade
			// takes roughly 400 ms. Opacity does not go above 1.0, so the check below is reached.
			Opacity += 0.05F;
			if(Opacity >= 1.0)
			{
				// The timer is unhooked and disposed once fully opaque, so no further ticks touch
				// the form.
				_fadingInTimer.Stop();
				_fadingInTimer.Tick -= new EventHandler(OnFadingInTimerTick);
				_fadingInTimer.Dispose();
				_fadingInTimer = null;
			}
		}


		/// <summary>
		/// Handle the OnLoad event of the splash screen.
		/// </summary>
		/// <param name="e">additional event parameters</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The method belongs to the implementation. It should not be called directly.
		/// </remarks>
		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad(e);

			// In the designer no handle is cached and no timer is started.
			if (this.DesignMode)
			{
				return;
			}

			try
			{
				// Reading Handle creates the window. CloseSplash, AdjustTopMost,
				// BringDialogToFront and ProgressText post to this cached value and do nothing
				// while it is still zero.
				_splashScreenHandle = this.Handle;

				// The form starts fully transparent, so its first paint is invisible until the
				// timer fades it in.
				Opacity = 0;
				_fadingInTimer = new System.Windows.Forms.Timer();
				_fadingInTimer.Interval = 20;
				_fadingInTimer.Tick += new EventHandler(OnFadingInTimerTick);
				// The form is centred before fading starts, so it never becomes visible at another
				// position.
				CenterToScreen();
				_fadingInTimer.Start();
			}
			catch (Exception excep)
			{
				ExceptionReport.DoReport(excep);
			}
		}




		protected override CreateParams CreateParams
		{
		  get
		  {
        CreateParams cp = base.CreateParams;         

        // WS_EX_TOOLWINDOW keeps the splash screen off the taskbar and out of the Alt+Tab list.
        cp.ExStyle = cp.ExStyle | NativeAPI.WS_EX_TOOLWINDOW; 
         
        return cp;		    
		  }
		}



		/// <summary>
		/// Hanldle the window messages sent by the splash monitor thread.
		/// </summary>
		/// <param name="m">the updated message structure</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The method is the handler which handles the application defined window messages
		/// send by from the watcher threa of the desktop. The main focus of those messages
		/// was to change the text of the splash screen.
		/// Application defined messages.
		/// <ul>
		/// <li><b>STS_MSG_SETPROGRESSTEXT</b>
		/// A new text for the progress is available.
		/// </li>
		/// <li>
		/// <b>STS_MSG_SETVERSIONTEXT</b>
		/// One of the three lines with version infos should be changed.
		/// The three lines in the specific each have a concrete meaning, which has to be kept in mind.
		/// </li>
		/// <li>
		/// <b>STS_MSG_ADJUSTTOPMOST</b>
		/// Hide show the splashscreen for changing the z-order in the activate list system wide.
		/// </li>
		/// </ul>
		/// Sometimes it happens that the splash screen gets destroyed while this kind of message is running.
		/// In this case JIT debugging would bring up a dialog to interact with. This should be prevented by this method.
		/// </remarks>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
			case WM_MOUSEACTIVATE:
				// Clicking the splash screen must not activate it, so focus stays with the
				// application windows.
				m.Result = (IntPtr)MA_NOACTIVATE;
				return;
			case BRINGDIALOGTOFRONT:
			  // The dialog handle travels in LParam. A zero handle is ignored.
			  IntPtr dialogHdl = m.LParam;
        if (IntPtr.Zero != dialogHdl)
        {
          // in any case we need first to bring the owner window to top of the activate list
          // this is done as if there is a topmost window stays on top mentained from
          // a different process (means this one) there is no other way to do this
				  IntPtr hWndOwner = NativeAPI.GetWindow(dialogHdl, GW_OWNER);
          if (IntPtr.Zero != hWndOwner)
          {
            NativeAPI.BringWindowToTop(hWndOwner);
          }

          NativeAPI.SetForegroundWindow(dialogHdl);
        }
        break;
			case ADJUSTTOPMOSTMESSAGE:
				try
				{
					// The message can arrive while the form is being torn down. In that state
					// nothing is changed, but the event below is still set.
					if (IsDisposed==false && IsHandleCreated==true)
					{
						bool topMost = Convert.ToBoolean(m.LParam.ToInt32());
						if (topMost == true)
						{
							// Switching TopMost on and then off raises the window to the top of
							// the z-order without leaving it topmost. A false value changes
							// nothing.
							TopMost = true;
							TopMost = false;
						}
					}
				}
				catch(Exception e)
				{
					// After a failure the form is closed and the static instance dropped, so
					// GetInstance returns null from then on.
					ExceptionReport.DoReport(e);
					Close();
					base.Dispose();
					_splashScreenInstance = null;
				}
				finally
				{
					// Always signalled, even after a failure, because AdjustTopMost blocks the
					// posting thread until this event is set.
					_waitForSplashScreenEvent.Set();
				}

				break;
			case SETPROGRESSTEXTMESSAGE:
				// LParam is the unmanaged string posted by ProgressText. PtrToStringAuto copies it
				// into a managed string, and the unmanaged one is freed.
				SetProgressText(Marshal.PtrToStringAuto(m.LParam));
				Marshal.FreeHGlobal(m.LParam);
				break;
			case SETVERSIONTEXTMESSAGE:
			  // currently unused
				break;
			}
			// The custom messages also reach the default window procedure. Only WM_MOUSEACTIVATE
			// returns early, so its result is kept.
			base.WndProc(ref m);
		}

		/// <summary>
		/// Provide a protected virtual method for setting the progress text.
		/// </summary>
		/// <param name="text">the new progress text</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The method allows derived classes to process the progress text before it will
		/// be displayed.
		/// </remarks>
		protected virtual void SetProgressText (string text)
		{
			// nothing to do as default ...
		}


		/// <summary>
		/// Provide a method to set the progress text.
		/// </summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The method sets the progress text in the splash screen.
		/// </remarks>
		internal string ProgressText
		{
			set
			{
        // Ignored for null text, when version and progress display is switched off, or before the
        // window handle exists.
        if (value != null && _displayVersionAndProgress && _splashScreenHandle != IntPtr.Zero)
				{
					// PostMessage returns at once, so the text is copied to unmanaged memory that
					// outlives this call and can be read on the splash thread.
					NativeAPI.PostMessage(_splashScreenHandle, SETPROGRESSTEXTMESSAGE, IntPtr.Zero,
						Marshal.StringToHGlobalAuto(value));
				}
			}
		}


		/// <summary>
		/// Provide a method to close the splash screen.
		/// </summary>
		/// <remarks>
		/// <b>Description:</b>
		/// The method sends the window message WM_CLOSE to the splash screen, which
		/// starts the closing activities on the splash screen thread.
		/// </remarks>
		internal void CloseSplash ()
		{
			if (_splashScreenHandle != IntPtr.Zero)
			{
				// Posting rather than calling Close runs the close on the splash thread that owns
				// the window.
				NativeAPI.PostMessage(_splashScreenHandle, NativeAPI.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
			}			
		}


		/// <summary>
		/// Provide a method to adjust the topmost property of the splash screen.
		/// </summary>
		/// <param name="topMost">The new topmost value (true/false)</param>
		/// <remarks>
		/// <b>Description:</b>
		/// The method allows the desktop to cause a hide show on the on the splash screen to
		/// update is position in the activate list system wide.
		/// </remarks>
		public void AdjustTopMost (bool topMost)
		{
			if (_splashScreenHandle != IntPtr.Zero)
			{
				// Convert.ToInt16 gives 1 for true and 0 for false. The handler turns LParam back
				// into a bool with Convert.ToBoolean.
				if (!NativeAPI.PostMessage(_splashScreenHandle, ADJUSTTOPMOSTMESSAGE, IntPtr.Zero,
					new IntPtr(Convert.ToInt16(topMost))))
				{
					// A window that is gone takes no message, so there is nothing to wait for.
					return;
				}

				// the caller must wait for splash screen to have processed the action
				_waitForSplashScreenEvent.WaitOne();
				// Reset after waking so the next call waits again. This must not run on the splash
				// thread itself, because WaitOne would block the loop that has to handle the
				// message.
				_waitForSplashScreenEvent.Reset();
			}			
		}

    /// <summary>
    /// Method to bring a modal dialog window to the top of window activation list.
    /// </summary>
    /// <param name="hdl">Window handle of the dialog.</param>
    public void BringDialogToFront(IntPtr hdl)
    {
      if (_splashScreenHandle != IntPtr.Zero)
      {
        // just send the message, as we getting no result out of the operation
        NativeAPI.PostMessage(_splashScreenHandle, BRINGDIALOGTOFRONT, IntPtr.Zero, hdl);
	    }
    }

		protected override bool ShowWithoutActivation
		{
			get
			{
				// The splash screen is shown without activation, so it does not take focus from
				// the starting application.
				return true;
			}
		}


		#endregion

		#region Protected methods and properties

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// ENGSplashScreen
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(500, 406);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.Name = "ENGSplashScreen";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ENGNewSplashScreen";
			this.ResumeLayout(false);

		}
		#endregion

	}
	#endregion
}
