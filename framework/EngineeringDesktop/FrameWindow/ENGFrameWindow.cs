namespace Callalor.DDP.EngineeringDesktop.FrameWindow
{
	using System;
    using System.Runtime.InteropServices;

	using System.Collections;
    using System.Collections.Generic;

    using System.IO;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Xml;

    using System.ComponentModel;
    using System.Threading;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

	using Syncfusion.Windows.Forms.Tools;
	using DevComponents.DotNetBar;

    using Callalor.DDP.DesktopFoundationLayer;
	using Callalor.DDP.DesktopFoundationLayer.Exceptions;
	using Callalor.DDP.DesktopFoundationLayer.FocusHook;
	using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
	using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
    using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.KeyboardHookImplementation;
    using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.AssembliesManagerImplementation;
    using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;

	using Callalor.DDP.DesktopObjects.Factory;
	using Callalor.DDP.DesktopObjects.Windows;
	using Callalor.DDP.DesktopObjects.Resources;

	using Callalor.DDP.DesktopServices.ConfigurationFileManager;
	using Callalor.DDP.DesktopServices.DocumentWindowManager;
	using Callalor.DDP.DesktopServices.ToolWindowManager;
	using Callalor.DDP.DesktopServices.DesktopLayoutManager;
	using Callalor.DDP.DesktopServices.ActionManager;
	using Callalor.DDP.DesktopServices.DesktopApplicationManager;
	using Callalor.DDP.DesktopServices.NamespaceManager;
	using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
	using Callalor.DDP.DesktopServices.ActionContainerManager;
	using Callalor.DDP.DesktopServices.StatusbarManager;
	using Callalor.DDP.DesktopServices.PersistenceManager;
	using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
    using Callalor.DDP.DesktopServices.ModalFormManager;
    using Callalor.DDP.DesktopServices.ContextMenuManager;
    using Callalor.DDP.DesktopServices.ContextManager;
    using Callalor.DDP.DesktopServices.FactoryHookManager;
    using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
    using Callalor.DDP.DesktopServices.DesktopFrameManager;

    using Callalor.DDP.DotNetBarImplementation.GUI;

    using Callalor.DDP.EngineeringDesktop.FactoryImplementation;
    using Callalor.DDP.EngineeringDesktop.CustomiseManager;
    using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
    using Callalor.DDP.EngineeringDesktop.WindowsImplementation;

    using Callalor.DDP.BaseUtils.CommandLineHelper;
    using Callalor.DDP.FoundationObjects;
    using Callalor.DDP.FoundationObjects.Performance;
    using Callalor.DDP.FoundationObjects.Services;
    using Callalor.DDP.BaseUtils.Win32APIHelper;
    using Callalor.DDP.BaseUtils.NativeImplementation;
    using Callalor.DDP.FoundationObjects.Exceptions;

    using Callalor.DDP.CoreServices;
    using Callalor.DDP.CoreServices.LicenseManager;
    using Callalor.DDP.BaseConfigLoader;

    using Callalor.DDP.XmlDoc;

    using Callalor.DDP.Logging.EventSchema;

    /// <summary>
    /// This is the main form of the Desktop Engineering
    /// application class.
    /// </summary>
	public class ENGFrameWindow : DFLFrameWindow
	{
        #region attributes

        /// <summary>
        /// Holds the last two ENGDocumentWindowControlHost instances to become the active MDI
        /// child, with the newest in _lastActiveMdiChild. SaveMdiChildData keeps them up to date
        /// and HandleMicrosoftMDIChildBug clears them.
        /// </summary>
        private ENGDocumentWindowControlHost _lastActiveMdiChild;
        private ENGDocumentWindowControlHost _formerlyActiveMdiChild;
        
        // We need to do this because the application name is different from the executable name
        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// Name of factory file to use (AppSettingsFile)
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "Code contract.")]
        internal string EngAppSettingsFile;
        
        // We need to do this because the application name is different from the executable name
        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// Name of config file to use (ConfigFile)
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        private readonly string EngConfigFile;

        // We need to do this because the application name is different from the executable name
        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// Name of loading sequence to use (LoadingSequenceFile)
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        private readonly string SpecificLoadingSequenceFile;

        // We need to do this because the application name is different from the executable name
        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// Name of loading sequence to use (LoadingSequenceFile)
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        private readonly string SpecificLoadingSequenceWildcard;
		
        private static ThreadExceptionEventHandler _threadExceptionEventHandler;

        /// <summary>
        /// Structure to save the startup tickcounter relevant values for Startup Performance Logging
        /// </summary>
        internal struct StartupFlags
        {
            /// <summary>
            /// Set true in StartUpSequence. StartupSequenceFinish clears it and sets
            /// StartupFinished.
            /// </summary>
            public bool StartupRunning;
            public bool StartupFinished;
            public bool WindowRestoreLayoutDone;
            public bool WindowFinalizationStarted;
            public bool WindowFinalizationDone;
        };

        /// <summary>
        /// Data handed over to the thread that starts a new desktop window
        /// </summary>
        internal struct NewDesktopStartingData
        {
            private readonly string _desktopId;
            private readonly bool _persistenceFileCopied;
            private readonly string _perspectiveGUID;

            /// <summary>
            /// Handed boxed to the new window's thread. A null or empty perspectiveGUID means no
            /// startup perspective is forced.
            /// </summary>
            public NewDesktopStartingData(string desktopId, string perspectiveGUID, bool persistenceFileCopied)
            {
                _desktopId = desktopId;
                _perspectiveGUID = perspectiveGUID;
                _persistenceFileCopied = persistenceFileCopied;
            }

            public string DesktopId
            {
                get
                {
                    return _desktopId;
                }
            }

            public string PerspectiveGUID
            {
                get
                {
                    return _perspectiveGUID;
                }
            }

            public bool PersistenceFileCopied
            {
                get
                {
                    return _persistenceFileCopied;
                }
            }
        }

        private DevComponents.DotNetBar.DockSite barBottomDockSite;
        private DevComponents.DotNetBar.DockSite barLeftDockSite;
        private DevComponents.DotNetBar.DockSite barRightDockSite;
        private DevComponents.DotNetBar.DockSite barTopDockSite;

        private System.ComponentModel.IContainer components;

        private Exception _constructInThreadException;
        protected string _defaultActivePerspectiveId = null;
        private ENGDockingManager _dockingManager;
        private BarGUIManager _dotNetBarManager;
        private bool _inOnClosing;
        private ResourceManager _langResMan;
        /// <summary>
        /// True when StartNewDDMainWindow copied the persistence file for this desktop;
        /// CreateManagers then prunes that copy.
        /// </summary>
        protected bool _persistenceFileCopied = false;

        private ENGFrameWindow.StartupFlags _startupFlags;

        private bool _isFormActive = false;
        private bool _splashActivateDone = false;
        private ENGStartUpPerformanceLoggingHelper _startupPerformanceLoggingHelper = null;
        private ENGTabbedMDIManager _tabbedMDIManager;
        private ENGWindowListManager _winListManager;
        private Thread _threadConstruct;
        private Thread _threadSaveDefaultLayout;

        private ENGCustomiseManager _customiseManager;
        private ENGDesktopLayoutManager _desktopLayoutManager;
        private bool _inFullScreenMode;
        private readonly int _setFocusMessage;
        private ENGWindowManager _windowManager;
        private Panel _startupBitmapParent;
        private ENGDefaultPerspective _engDefaultPerspective;
        /// <summary>
        /// Always this window; exception dialogs are owned by it.
        /// </summary>
        private readonly IWin32Window _modalFormOwner;
        
        #endregion attributes

        #region Instantiating and disposing

        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// This is the constructor
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        public ENGFrameWindow(String desktopId, string perspectiveGUID, bool persistenceFileCopied)
        {
            // Builds the main window of one desktop. desktopId keys this window in
            // _ddpMainWindowHandles. A null or empty perspectiveGUID leaves the startup
            // perspective to be chosen from persisted data.
            _desktopId = desktopId; 
            _persistenceFileCopied = persistenceFileCopied;
            
            if (!string.IsNullOrEmpty(perspectiveGUID))
            {
                _defaultActivePerspectiveId = perspectiveGUID;
            }
            // File names that depend on the exe (i.e. Engineering or Extended runtime); set here so
            // that the desktops started by StartNewWindow get them too. Example: with "ENG", the
            // wildcard becomes "DDP.ENGLoadingSequenceFor*.xml".
            this.EngAppSettingsFile = "DDP." + DesktopConfigurationName + "AppSettings.xml";
            this.EngConfigFile = "DDP." + DesktopConfigurationName + "Config.xml";
            this.SpecificLoadingSequenceFile = "DDP." + DesktopConfigurationName + "LoadingSequence.xml";
            this.SpecificLoadingSequenceWildcard = "DDP." + DesktopConfigurationName + "LoadingSequenceFor*.xml";
            // use Engineering Desktop's Frame Manager
            this._modalFormOwner = this;
            // The frame manager must exist before InitializeComponent runs, because
            // SetIconFromBrandingManager is called from there and uses it.
            this.desktopFrameManager = new ENGDesktopFrameManager(this);
            ((ENGDesktopFrameManager)this.desktopFrameManager).DesktopId = desktopId;
            // subscribe to the Exception Event
            object exceptionReportServiceObject = CoreServiceManager.GetInstance().LoadCoreService(ExceptionReportService.GUID);
            // The local ExceptionReport event is subscribed only when the exception report core
            // service is not loaded.
            if (exceptionReportServiceObject == null)
            {
                ExceptionReport.ReportExceptionEvent += new ExceptionReportEventHandler(this.DoReportException);
            }			
 
            //
            // Required for designer support.
            //
            InitializeComponent();           

            //
            // Initialize the private variables and other objects
            //
            this.StartConstructInThread();
            //
            // Make sure that all controls do not have tab stops
            //
            foreach (System.Windows.Forms.Control control in this.Controls)
            {
                // Direct child controls take no part in tab navigation.
                control.TabStop = false;
                control.TabIndex = 0;
            }

            // Needs dflWindowsMessenger. The id is posted after each full-screen change so the
            // focus is set again.
            this._setFocusMessage = this.dflWindowsMessenger.GenerateMessageID();
            this.dflWindowsMessenger.MessageReceived += new MessageRecievedHandler(this.DflWindowsMessenger_MessageReceived);


            {
                ENGContextMenuController contextMenuController = new ENGContextMenuController();
                ServiceManager.GetInstance().RegisterService("{04831FD9-BE45-4089-8225-287323B96C60}", contextMenuController);
            }
        }


        /// <summary>
        /// This is the constructor
        /// </summary>
        public ENGFrameWindow()
            : this(MultiDesktopConstants.DefaultDesktopId, null, false)
        { 
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Errors while disposing are only traced, so this method does not throw.
            try
            {
                // A disposed frame can no longer show reports: later ones go to the other desktops.
                ExceptionReport.ReportExceptionEvent -= new ExceptionReportEventHandler(this.DoReportException);
                DFLLayoutControl.SettingsSaved -= new EventHandler(this.LayoutControl_SettingsSaved);
                // The field is cleared after disposing, so a second Dispose skips the bar manager.
                if ((_dotNetBarManager != null) && !_dotNetBarManager.IsDisposed)
                {
                    _dotNetBarManager.Dispose();
                    _dotNetBarManager = null;
                }

                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                try
                {
                    Trace.TraceInformation(e.ToString());
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion Instantiating and disposing

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._dotNetBarManager = new BarGUIManager(this.components, "Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources", Assembly.GetExecutingAssembly().GetName(), true);
            this._barManager = this._dotNetBarManager;
            this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
            this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
            this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
            this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
            this.SuspendLayout();
            // 
            // dflWindowsMessenger
            // 
            this.dflWindowsMessenger.Name = "dflWindowsMessenger";
            this.dflWindowsMessenger.Size = new System.Drawing.Size(6, 1);
            // 
            // _dotNetBarManager
            // 
            this._dotNetBarManager.BottomDockSite = this.barBottomDockSite;
            this._dotNetBarManager.DefinitionName = "";
            this._dotNetBarManager.LeftDockSite = this.barLeftDockSite;
            this._dotNetBarManager.ParentForm = this;
            this._dotNetBarManager.RightDockSite = this.barRightDockSite;
            this._dotNetBarManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this._dotNetBarManager.ThemeAware = false;
            this._dotNetBarManager.TopDockSite = this.barTopDockSite;
            // 
            // barBottomDockSite
            // 
            this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barBottomDockSite.Location = new System.Drawing.Point(0, 266);
            this.barBottomDockSite.Name = "barBottomDockSite";
            this.barBottomDockSite.Size = new System.Drawing.Size(292, 0);
            this.barBottomDockSite.TabIndex = 8;
            this.barBottomDockSite.TabStop = false;
            // 
            // barLeftDockSite
            // 
            this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barLeftDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
            this.barLeftDockSite.DocumentDockContainer = null;
            this.barLeftDockSite.Location = new System.Drawing.Point(0, 0);
            this.barLeftDockSite.Name = "barLeftDockSite";
            this.barLeftDockSite.NeedsLayout = false;
            this.barLeftDockSite.Size = new System.Drawing.Size(0, 266);
            this.barLeftDockSite.TabIndex = 5;
            this.barLeftDockSite.TabStop = false;
            // 
            // barRightDockSite
            // 
            this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barRightDockSite.BackgroundImageAlpha = ((byte)(255));
            this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
            this.barRightDockSite.DocumentDockContainer = null;
            this.barRightDockSite.Location = new System.Drawing.Point(292, 0);
            this.barRightDockSite.Name = "barRightDockSite";
            this.barRightDockSite.NeedsLayout = false;
            this.barRightDockSite.Size = new System.Drawing.Size(0, 266);
            this.barRightDockSite.TabIndex = 6;
            this.barRightDockSite.TabStop = false;
            // 
            // barTopDockSite
            // 
            this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
            this.barTopDockSite.Location = new System.Drawing.Point(0, 0);
            this.barTopDockSite.Name = "barTopDockSite";
            this.barTopDockSite.Size = new System.Drawing.Size(292, 0);
            this.barTopDockSite.TabIndex = 7;
            this.barTopDockSite.TabStop = false;
            // 
            // ENGFrameWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.barLeftDockSite);
            this.Controls.Add(this.barRightDockSite);
            this.Controls.Add(this.barTopDockSite);
            this.Controls.Add(this.barBottomDockSite);
            this.SetIconFromBrandingManager();
            this.IsMdiContainer = true;
            this.ShowInTaskbar = false;
            this.Name = "ENGFrameWindow";
            this.Controls.SetChildIndex(this.barBottomDockSite, 0);
            this.Controls.SetChildIndex(this.barTopDockSite, 0);
            this.Controls.SetChildIndex(this.barRightDockSite, 0);
            this.Controls.SetChildIndex(this.barLeftDockSite, 0);
            this.Controls.SetChildIndex(this.dflWindowsMessenger, 0);
            // Not called under Mono: there it raises Load before the form is shown, and the form
            // is never shown afterwards (.NET does nothing here before the form is shown).
            // this.OnCreateControl();
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code

        #region Main
        /// <summary>
        /// The main entry point for this application.
        /// </summary>
        public static void MainImplementation()
        {
            MainImplementation(true);
        }


        /// <summary>
        /// The main entry point for this application.
        /// </summary>
        /// <param name="showSplash"></param>
        public static void MainImplementation(bool showSplash)
        {
            //
            // Enable XP-Style themes
            //
            Application.EnableVisualStyles();

            // Must be set before the frame window is constructed, because the parameterless
            // constructor builds its file names from it. Example: "ENG" gives "DDP.ENGConfig.xml".
            DFLFrameWindow.DesktopConfigurationName = "ENG";

            //
            // Turn off new text rendering for
            // some Graphics ruins
            //
            Application.SetCompatibleTextRenderingDefault(false);

            // The main thread is registered as the default desktop before anything that uses
            // per-desktop services.
            MultiDesktopServiceInstancesManager.RegisterThreadId(MultiDesktopConstants.DefaultDesktopId);

            // Ghosting is turned off only for version 5.1 and all 6.x versions; every other
            // version keeps it. With ghosting off, Windows does not replace an unresponsive frame
            // with its ghost window.
            if ((Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor == 1)
                || (Environment.OSVersion.Version.Major == 6)
                )
            {
                NativeAPI.DisableProcessWindowsGhosting();
            }

            Thread.CurrentThread.Name = "DDP Engineering Desktop";
            // Start of the startup time measurement. MainHelper hands it to the frame window for
            // performance logging.
            long ddpMainTickCount = Win32APIHelper.GetTickCount();

            Application.EnableVisualStyles();
            //
            // Create the splash window from here. This is then
            // accessible to everyone else via the singleton
            // interface.
            // Do NOT use threading here, because in Dialogs we
            // have a "Hack" that loses the Dialog otherwise
            //
            if (showSplash)
            {
                MainSplashInternal();
            }

            MainHelper(ddpMainTickCount, 0);
        }

        private static void MainSplashInternal()
        {
            CommandLineHelper commandLineHelper = CommandLineHelper.GetInstance();
            DFLFrameWindow.commandLineArguments = commandLineHelper.GetCommandLineArgs();
            string extSplashImage = commandLineHelper.GetCommandArg("externalSplashImage", true);

            bool noSplashInfo = commandLineHelper.ContainsCommandArg("NoSplashScreenInfo", true);
            ENGSplashScreen.SetImplementationType(typeof(ENGProgressSplashScreen));
            ENGSplashScreen.ShowSplashScreen(extSplashImage, noSplashInfo);
            // Mono: libgdiplus crashes when the splash thread and this one set up fonts at once.
            ENGProgressSplashScreen.WaitUntilShown(10000);
        }

        private static void HandleCommandLineException(Exception ex)
        {
            string message = "The command line arguments supplied when starting the program are incorrect!";
            message += ex.Message;
            message += "Please refer to the guide for more details";
            MessageBox.Show(message, "Arguments Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private static void MainHelper(long ddpMainTickCount, long ddpTickCount)
        {
            // This is the same file name the parameterless constructor builds from
            // DesktopConfigurationName "ENG". It is read before any handler is installed, so
            // failures here are not caught by those handlers.
            IConfigurationFileManager configurationFileManager = new DFLConfigurationFileManager("DDP.ENGAppSettings.xml");
            bool suppressNativeUnhandledExceptionHandling = false;

            string nativeExceptionKey = configurationFileManager.GetAppSetting("NativeExceptionHandling");
            if (!string.IsNullOrEmpty(nativeExceptionKey))
            {
                // Convert.ToBoolean accepts only "True" or "False", in any case. True means no
                // handlers are installed and startup exceptions are rethrown instead of reported.
                suppressNativeUnhandledExceptionHandling = Convert.ToBoolean(nativeExceptionKey, CultureInfo.InvariantCulture);
            }

            UnhandledExceptionEventHandler unhandledExceptionEventHandler = null;
            AppDomain currentDomain = AppDomain.CurrentDomain;
            ENGFrameWindow frameWindow = null;
            try
            {
                if (!suppressNativeUnhandledExceptionHandling)
                {
                    // Add the UnhandledException event handler
                    unhandledExceptionEventHandler = new System.UnhandledExceptionEventHandler(DFLFrameWindow.UnhandledExceptionHandler);
                    currentDomain.UnhandledException += unhandledExceptionEventHandler;

                    // Add handler for exceptions thrown in the UI thread
                    // this is needed since Application.Run() installs it´s own try/catch block
                    // and the unhandled exceptionhandling (above) is NOT called!
                    DDPThreadExceptionHandler ddpThreadExceptionHandler = new DDPThreadExceptionHandler();
                    _threadExceptionEventHandler = new ThreadExceptionEventHandler(ddpThreadExceptionHandler.DPPThreadExceptionEventHandler);
                    Application.ThreadException += _threadExceptionEventHandler;
                }

                frameWindow = new ENGFrameWindow();
                frameWindow._ddpMainTickCount = ddpMainTickCount;
                frameWindow._ddpStartTickCount = ddpMainTickCount;
                CommandLineHelper commandLineHelper = CommandLineHelper.GetInstance();
                try
                {
                    string commandArg = commandLineHelper.GetCommandArg("tickcount", true);
                    if (!String.IsNullOrEmpty(commandArg))
                    {
                        // The tick count is given in hexadecimal. Example: "1A2B" gives 6699. Zero
                        // or a negative value keeps the tick count taken in MainImplementation.
                        long ticks = Convert.ToInt64(commandArg, 16);
                        if (ticks > 0)
                        {
                            frameWindow._ddpStartTickCount = ticks;
                        }
                    }
                }
                catch (Exception e)
                {
                    HandleCommandLineException(e);	
                }
                finally
                {
                    // Removed whether or not parsing worked, so the argument list handed on never
                    // contains it.
                    commandLineHelper.RemoveCommandArg("tickcount", true);
                    DFLFrameWindow.commandLineArguments = commandLineHelper.GetCommandLineArgs();
                }

                Application.Run(frameWindow);

            }
            catch (Exception e)
            {
                // With native handling suppressed, the exception is rethrown, and the finally
                // block below still removes the handlers and releases the desktop.
                if (suppressNativeUnhandledExceptionHandling)
                {
                    throw;
                }
                Trace.WriteLine(e.Message);
                if (frameWindow != null)
                {
                    // Closes the splash before the crash is reported.
                    frameWindow.DestroySplashScreen();
                }
                DFLFrameWindow.NotifyCrashed(e);
            }
            finally
            {
                if (unhandledExceptionEventHandler != null)
                {
                    currentDomain.UnhandledException -= unhandledExceptionEventHandler;
                }
                if (_threadExceptionEventHandler != null)
                {
                    Application.ThreadException -= _threadExceptionEventHandler;
                }      
                // Always releases the default desktop, and only after both handlers are removed.
                ReleaseDDPDesktop(MultiDesktopConstants.DefaultDesktopId);
            }
        }

        private static void ReleaseDDPDesktop(string desktopId)
        {
            // Copied to a local so that the delegate tested for null is the same one invoked, even
            // if the field changes in between.
            MultiDesktopServiceInstancesManager.DesktopReleaseMethod onDesktopClosed = MultiDesktopServiceInstancesManager.DesktopClosed;
            if (onDesktopClosed != null)
            {
                onDesktopClosed(desktopId);
            }
            // Listeners hear that the desktop closed before its static objects and managers are
            // released. The thread registration is removed last.
            StaticObjectsPool.ReleaseStaticObjectsForDesktop(desktopId);

            MultiDesktopServiceInstancesManager.ReleaseManagers(desktopId);
            MultiDesktopServiceInstancesManager.UnRegisterThreadId(desktopId);
        }
        #endregion Main

        #region NewDesktop
        /// <summary>
        /// Starts a new desktop main window in a thread of its own and returns the id of the new desktop
        /// </summary>
        /// <param name="perspectiveGUID">The perspective to activate in the new desktop.</param>
        internal static string StartNewDDMainWindow(string perspectiveGUID)
        {
            string newDesktopIdText;
            // The lock keeps id selection and the directory copies together for one caller at a
            // time. It also guards _ddpMainWindowHandles, which every desktop thread reads and
            // writes under this same lock.
            lock (_lockObject)
            {
                // Picks the lowest desktop id with no registered window handle, searching up to
                // the last started id. Example: last started "3" with handles for "0", "2" and "3"
                // gives 1. With handles "0" to "3" there is no gap, so the id stays 3 and the
                // check below raises it to 4.
                int newDesktopId = int.Parse(MultiDesktopServiceInstancesManager.GetLastStartedDesktop());
                for (int i = 0; i <= newDesktopId; i++)
                {
                    if (!_ddpMainWindowHandles.ContainsKey(i.ToString()))
                    {
                        newDesktopId = i;
                        break;
                    }
                }
                if (newDesktopId == int.Parse(MultiDesktopServiceInstancesManager.GetLastStartedDesktop()))
                {
                    newDesktopId++;
                }

                Thread windowThread = new Thread(new ParameterizedThreadStart(StartNewWindow));
                // A Windows Forms UI thread needs a single-threaded apartment. The new window runs
                // its own message loop on this thread through Application.Run.
                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.Name = "ENG Main Window Id_" + newDesktopId;

                bool persistenceFileCopied = false;
                IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (configurationFileManager != null)
                {
                    // Each desktop gets its own configuration directory
                    string desktopConfigPath = Path.Combine(configurationFileManager.UserConfigDirectoryPath, "Desktops");
                    desktopConfigPath = Path.Combine(desktopConfigPath, newDesktopId.ToString());
                    if (!Directory.Exists(desktopConfigPath))
                    {
                        Directory.CreateDirectory(desktopConfigPath);
                    }

                    // Copy the persistence file of the current desktop
                    IPersistenceManager persistenceManagerService = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
                    if (persistenceManagerService != null)
                    {
                        string persistenceFileName = ((DFLPersistenceManager)persistenceManagerService).FileName;
                        FileInfo persistenceFile = new FileInfo(persistenceFileName);
                        // The persistence file is copied only when the target desktop has none
                        // yet. persistenceFileCopied then makes the new window strip the copy down
                        // to the kept sections in CreateManagers.
                        if (!File.Exists(Path.Combine(desktopConfigPath, persistenceFile.Name)))
                        {
                            persistenceFile.CopyTo(Path.Combine(desktopConfigPath, persistenceFile.Name));
                            persistenceFileCopied = true;
                        }
                    }

                    // Copy the layouts of the perspective
                    string perspectiveId = perspectiveGUID;
                    // A null or empty perspective copies the layouts of the default perspective.
                    // The id handed to the new window stays as given.
                    if (string.IsNullOrEmpty(perspectiveId))
                    {
                        perspectiveId = PerspectivesConstants.DefaultPerspectiveID;
                    }
                    string layoutTargetPath = Path.Combine(Path.Combine(desktopConfigPath, "layouts"), perspectiveId);
                    // Layouts are copied only when the perspective's layout directory is first
                    // created, so layouts already left there for this desktop id are kept. A
                    // missing source directory leaves the new target empty.
                    if (!Directory.Exists(layoutTargetPath))
                    {
                        Directory.CreateDirectory(layoutTargetPath);
                        string layoutSourcePath = Path.Combine(configurationFileManager.LayoutDirectoryPath, perspectiveId);
                        if (Directory.Exists(layoutSourcePath))
                        {
                            DirectoryInfo layoutSourceDirectory = new DirectoryInfo(layoutSourcePath);
                            FileInfo[] layoutFiles = layoutSourceDirectory.GetFiles();
                            foreach (FileInfo layoutFile in layoutFiles)
                            {
                                layoutFile.CopyTo(Path.Combine(layoutTargetPath, layoutFile.Name));
                            }
                        }
                    }
                }

                NewDesktopStartingData startingData = new NewDesktopStartingData(newDesktopId.ToString(), perspectiveGUID, persistenceFileCopied);
                // The boxed struct is the only data the thread receives; StartNewWindow unboxes
                // it.
                windowThread.Start(startingData);
                newDesktopIdText = newDesktopId.ToString();
            }
            return newDesktopIdText;
        }

        private static void StartNewWindow(object data)
        {
            UnhandledExceptionEventHandler unhandledExceptionEventHandler = null;
            // Its own handler, not the static one of the main desktop, so each thread removes its own.
            ThreadExceptionEventHandler threadExceptionEventHandler = null;
            AppDomain currentDomain = AppDomain.CurrentDomain;
            NewDesktopStartingData startingData = (NewDesktopStartingData)data;
            try
            {
                // Add the UnhandledException event handler
                unhandledExceptionEventHandler = new System.UnhandledExceptionEventHandler(DFLFrameWindow.UnhandledExceptionHandler);
                currentDomain.UnhandledException += unhandledExceptionEventHandler;

                // Add handler for exceptions thrown in the UI thread
                DDPThreadExceptionHandler ddpThreadExceptionHandler = new DDPThreadExceptionHandler();
                threadExceptionEventHandler = new ThreadExceptionEventHandler(ddpThreadExceptionHandler.DPPThreadExceptionEventHandler);
                Application.ThreadException += threadExceptionEventHandler;

                // The thread is registered under its desktop id before the frame window is built.
                // This is the same order MainImplementation uses for the default desktop; the
                // constructor already queries and registers services.
                MultiDesktopServiceInstancesManager.RegisterThreadId(startingData.DesktopId);
                ENGFrameWindow frameWindow = new ENGFrameWindow(startingData.DesktopId, startingData.PerspectiveGUID, startingData.PersistenceFileCopied);
                Application.Run(frameWindow);
            }
            catch (Exception e)
            {
                DFLFrameWindow.NotifyCrashed(e);
            }
            finally
            {
                if (unhandledExceptionEventHandler != null)
                {
                    currentDomain.UnhandledException -= unhandledExceptionEventHandler;
                }
                if (threadExceptionEventHandler != null)
                {
                    Application.ThreadException -= threadExceptionEventHandler;
                }
                // Runs whether the window closed normally or crashed, and always releases this
                // desktop's services and thread registration.
                ReleaseDDPDesktop(startingData.DesktopId);
            }
        }
        #endregion NewDesktop

        #region UserCode

        /// <summary>
        /// Executed after the window handle has been created
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (_lockObject)
            {
                // Dictionary.Add throws on a duplicate key, so each desktop id may have at most
                // one live handle. A recreated handle can be added only because OnHandleDestroyed
                // removed the old entry first.
                // Mono raises OnHandleCreated for a recreated handle before OnHandleDestroyed of
                // the old one, so the entry is set, not added.
                _ddpMainWindowHandles[this._desktopId] = this.Handle;
            }
        }

        /// <summary>
        /// Executed before the window is destroyed 
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            lock (_lockObject)
            {
                // Removing the entry lets a recreated handle be added again. It also makes the id
                // free for StartNewDDMainWindow, which treats every id without an entry as free.
                if (!this.RecreatingHandle)
                {
                    _ddpMainWindowHandles.Remove(this._desktopId);
                }
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            this._isFormActive = true;
            base.OnActivated(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            this._isFormActive = false;
            base.OnDeactivate(e);
        }

        protected override void OnMdiChildActivate(EventArgs e)
        {
            bool mdiClientLocked = false;
            try
            {
                // The unlock depends on the lock call's return value, so lock and unlock stay
                // paired even when activation throws.
                mdiClientLocked = this._tabbedMDIManager.ENGLockMDIClientUpdate();
                base.OnMdiChildActivate(e);
                this.SaveMdiChildData();
            }
            finally
            {
                if (mdiClientLocked)
                {
                    this._tabbedMDIManager.ENGUnlockMDIClientUpdate();
                }
            }
        }

        internal static IntPtr GetHandleFromId(string desktopId)
        {
            IntPtr handle;
            // A null or empty id gives IntPtr.Zero. For an id with no created window, the
            // dictionary indexer throws KeyNotFoundException.
            if (!string.IsNullOrEmpty(desktopId))
            {
               lock (_lockObject)
               {
                  handle = _ddpMainWindowHandles[desktopId];
               }
            }
            else
            {
                return IntPtr.Zero;
            }
            return handle;
        }

        internal static ENGSplashScreen Splash
        {
            get
            {
                return ENGSplashScreen.GetInstance();
            }
        }

        #region member access

        internal ENGDefaultPerspective DefaultPerspective
        {
            get
            {
                return this._engDefaultPerspective;
            }
        }

        internal bool InFullScreenMode
        {
            get
            {
                return this._inFullScreenMode;
            }
        }

        internal IWin32Window ModalFormOwner
        {
            get
            {
                return this._modalFormOwner;
            }
        }

        internal AssemblyResourceDescription ResourceDescription
        {
            get
            {
                return this.resourceDescription;
            }
        }

        internal void UpdateWindowListManager()
        {
            if (_winListManager != null)
            {
                _winListManager.UpdateWindowList();
            }
        }

        internal bool IsStartupRunning
        {
            get
            {
                return startingUp;
            }
        }

        internal bool IsWindowRestoreLayoutDone
        {
            get
            {
                return _startupFlags.WindowRestoreLayoutDone;
            }
        }

        internal bool IsWindowFinalizationStarted
        {
            get
            {
                return _startupFlags.WindowFinalizationStarted;
            }
        }

        internal bool IsWindowFinalizationDone
        {
            get
            {
                return _startupFlags.WindowFinalizationDone;
            }
        }

        internal bool IsStartupFinished
        {
            get
            {
                return _startupFlags.StartupFinished;
            }
        }

        internal bool IsFormActive
        {
            get
            {
                return this._isFormActive;
            }
        }

        private void SaveMdiChildData()
        {
            // Only document window hosts are recorded; activating any other MDI child leaves both
            // fields unchanged. Activating the same host twice makes both fields refer to it.
            if (this.ActiveMdiChild is ENGDocumentWindowControlHost)
            {
                _formerlyActiveMdiChild = _lastActiveMdiChild;
                _lastActiveMdiChild = this.ActiveMdiChild as ENGDocumentWindowControlHost;
            }
        }

        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                this.ApplyWindowText(value);
            }
        }

		internal void HandleMicrosoftMDIChildBug(ENGDocumentWindowControlHost dw)
		{
			try
			{
				
				// Form's non-public FormerlyActiveMdiChild is cleared in two cases. One is when
				// the handled window is the recorded former child. The other is when it is the
				// last active child and no child is active any more.
				if ((_formerlyActiveMdiChild == dw)
					||(_lastActiveMdiChild == dw
					&&(this.ActiveMdiChild == null)
					))
				{
					// Any exception, including a missing member, ends the method silently. The
					// references below are then left as they are.
					typeof(System.Windows.Forms.Form).InvokeMember("FormerlyActiveMdiChild",
						System.Reflection.BindingFlags.NonPublic 
						| System.Reflection.BindingFlags.SetProperty 
						| System.Reflection.BindingFlags.Instance,
						null,
						this,
						new object[]{ null });
				}

                
				// Drops the references so a window that is going away is no longer held by this
				// frame.
				if (_formerlyActiveMdiChild == dw)
				{
					_formerlyActiveMdiChild = null;
				}

				if (_lastActiveMdiChild == dw)
				{
					_lastActiveMdiChild = null;
				}
			}
			catch (Exception )
			{
           
			}
		}
        #endregion member access
        #region windowmanagement

        /// <summary>
        /// Gets the message id used to set the focus
        /// </summary>
        public int SetFocusMessage
        {
            get
            {
                return _setFocusMessage;
            }
        }

        public ENGCustomiseManager CustomiseManager
        {
            get
            {
                return _customiseManager;
            }
        }

        public ENGDesktopLayoutManager DesktopLayoutManager
        {
            get
            {
                return _desktopLayoutManager;
            }
        }

        public override Control StatusBarContainer
        {
            get
            {
                return this;
            }
        }

        public ENGWindowManager WindowManager
        {
            get
            {
                return _windowManager;
            }
        }

        public DotNetBarManager DotNetBarManager
        {
            get
            {
                return _dotNetBarManager;
            }
        }

        #endregion windowmanagement
        #endregion UserCode

        #region InitializeEngFrameWindow

        // We need to do this because the application name is different from the executable name
        #region UseEngineeringDesktopStringInFile
        /// <summary>
        /// This method creates a new thread to run the non-UI-object initialisation of the constructor into
        /// </summary>
        #endregion UseEngineeringDesktopStringInFile
        private void ExecConstructInThread(object param)
        {
            // Runs on the construct thread. An exception is kept and rethrown on the UI thread by
            // WaitConstructInThread. The child thread id is attached for the duration and always
            // detached.
            string id = param as string;
            try
            {
                // Called only for its side effect of loading tracing on this thread.
                TraceCallEventExtended<TraceCallEnterEvent>.IsEnabled(); //ensure trace is loaded

                MultiDesktopServiceInstancesManager.AttachChildThreadId(id);
            }
            catch (Exception exception)
            {
                this._constructInThreadException = exception;
            }
            finally
            {
                MultiDesktopServiceInstancesManager.DetachChildThreadId(id);
            }
        }

        /// <summary>
        /// This method waits untill all initialisation of members is done
        /// </summary>
        private void WaitConstructInThread()
        {
            // We wait for our thread to exit
            if (this._threadConstruct != null)
            {
                // Waits at most 20000 ms (20 s). If the thread is still running after that,
                // startup carries on, and only an exception that was already recorded is raised.
                this._threadConstruct.Join(20000);
            }
            if (this._constructInThreadException != null)
            {
                throw new ApplicationException("Error Instantiating", this._constructInThreadException);
            }
        }

        /// <summary>
        /// This method starts new thread that will be used to perform the non-UI-object initialisation of members
        /// </summary>
        private void StartConstructInThread()
        {
            // Start the graphical initialisation in a thread of its own, so
            // it can run in parallel
            this._threadConstruct = new Thread(this.ExecConstructInThread);
            this._threadConstruct.Name = "Callalor.DDP.EngineeringDesktop.FrameWindow.ENGFrameWindow.StartConstructInThread";
            // A background thread does not keep the process alive if it is still running when the
            // application ends.
            this._threadConstruct.IsBackground = true;
            // The id is generated on the UI thread and passed to the worker, which attaches it for
            // itself.
            this._threadConstruct.Start(MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
        }

        private void ExecSaveDefaultLayoutInThread(object param)
        {
            String id = param as String;
            try
            {
                MultiDesktopServiceInstancesManager.AttachChildThreadId(id);

                string layoutId = ENGDesktopLayoutManager.DefaultLayoutID;
                if (this._inFullScreenMode)
                {
                    layoutId = ENGDesktopLayoutManager.DefaultFullScreenLayoutID;
                }
                // Checked again on the worker, because the layout may have been saved between
                // starting the thread and running it.
                if (!this._desktopLayoutManager.CheckIfLayoutExists(layoutId, true, true))
                {
                    ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(layoutId);
                }                
            }
            catch (Exception e)
            {
                // Reported, not thrown: nobody waits for this thread, and an exception left
                // unhandled on it would end the whole process.
                ExceptionReport.DoReport(new ApplicationException("Error Saving Layout", e));
            }
            finally
            {
                MultiDesktopServiceInstancesManager.DetachChildThreadId(id);
            }
        }

        /// <summary>
        /// Starts a thread only when the default layout for the current mode does not exist yet.
        /// </summary>
        private void StartSaveDefaultLayoutInThread()
        {
            string layoutId = ENGDesktopLayoutManager.DefaultLayoutID;
            if (this._inFullScreenMode)
            {
                layoutId = ENGDesktopLayoutManager.DefaultFullScreenLayoutID;
            }
            if (!this._desktopLayoutManager.CheckIfLayoutExists(layoutId, true, true))
            {
                // Start the graphical initialisation in a thread of its own, so
                // it can run in parallel
                this._threadSaveDefaultLayout = new Thread(this.ExecSaveDefaultLayoutInThread);
                this._threadSaveDefaultLayout.Name = "Callalor.DDP.EngineeringDesktop.FrameWindow.ENGFrameWindow.StartSaveLayoutThread";
                this._threadSaveDefaultLayout.IsBackground = true;
                this._threadSaveDefaultLayout.Start(MultiDesktopServiceInstancesManager.GenerateIdForChildThread());
            }
        }

        /// <summary>
        /// Replaces the tabbed MDI manager. The old one is detached and the new one attached only
        /// when tabbed MDI is the active style; in simple MDI a new manager is just created.
        /// </summary>
        internal void ReinitializeTabbedMDIManager()
        {
            bool tabbedMDIWasActive = false;
            IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;

            if ((documentWindowManager != null) && (documentWindowManager.MDIStyle == DocumentWindowMDIStyle.TabbedMDI))
            {
                tabbedMDIWasActive = true;
            }

            if (tabbedMDIWasActive)
            {
                if (_tabbedMDIManager != null)
                {
                    _tabbedMDIManager.ENGDetachFromMdiContainer(this, true);
                }
            }

            this._tabbedMDIManager = null;
            InitializeTabbedMdiManager();

            if (tabbedMDIWasActive)
            {
                if (_tabbedMDIManager != null)
                {
                    _tabbedMDIManager.ENGAttachToMdiContainer(this);
                }
            }
        }

        /// <summary>
        /// Replaces the docking manager but keeps the tool window hosts. The order is: collect the
        /// hosts, detach the window manager, disable docking on each host, build the new manager,
        /// attach the window manager, then optionally re-enable docking.
        /// </summary>
        internal void ReinitializeDockingManager(bool reenableControls)
        {
            ArrayList savedControls = new ArrayList();
            IEnumerator dockingManagerControls = _dockingManager.Controls;
            while (dockingManagerControls.MoveNext())
            {
                ENGToolWindowControlHost controlHost = dockingManagerControls.Current as ENGToolWindowControlHost;
                if (controlHost != null)
                {
                    savedControls.Add(controlHost);
                }
            }

            _windowManager.DetachFromDockingManager();
            foreach (Control controlHost in savedControls)
            {
                // A host that fails to leave the old manager is traced and skipped, so the swap
                // still completes.
                try
                {
                    _dockingManager.SetEnableDocking(controlHost, false);
                }
                catch
                {
                    Trace.WriteLine("Exception during cleaning up of old docking manager - control " + controlHost.Name);
                }
            }
            _dockingManager = null;
            this.InitializeDockingManager();

            _windowManager.AttachToDockingManager(_dockingManager);

            // With reenableControls false, the hosts stay with docking disabled.
            if (reenableControls)
            {
                foreach (Control controlHost in savedControls)
                {
                    _dockingManager.SetEnableDocking(controlHost, true);
                }
            }
        }

        private void InitializeDockingManager()
        {
            // The timer id stays 0 when performance logging is not initialized, and Stop is called
            // only when it is.
            long timerId = 0;
            if (PerformanceManager.IsInitialized)
            {
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "DockingManager", "");
            }

            // Uses _langResMan, which StartUpSequence creates before calling this method.
            _dockingManager = new ENGDockingManager(components, _langResMan);
            _dockingManager.BeginInit();
            _dockingManager.HostForm = this;
            _dockingManager.ThemesEnabled = false;
            // The docking manager does not persist its own state; layouts are saved through the
            // desktop layout manager.
            _dockingManager.PersistState = false;
            _dockingManager.EnableContextMenu = true;
            _dockingManager.ImageList = null;
            _dockingManager.ForwardMenuShortcuts = true;
            _dockingManager.EndInit();

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
            }
		}

        private void InitializeTabbedMdiManager()
        {
            long timerId = 0;
            if (PerformanceManager.IsInitialized)
            {
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "TabbedMdiManager", "");
            }

            _tabbedMDIManager = new ENGTabbedMDIManager(this);
            _tabbedMDIManager.UseIconsInTabs = false; 

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
            }

        }
        #endregion InitializeEngFrameWindow

        #region UserCodeAfterInitializeEngFrameWindow
        #region viper-frame-control

        #region SplashScreen
        /// <summary>
        /// Sets the Progress Test in the splashscreen (updated every time in the main form)
        /// </summary>
        /// <param name="text">
        /// The text to be displayed.
        /// </param>
        private void SetProgressText(String text)
        {
            SetProgressText(text, String.Empty);
        }

        /// <summary>
        /// Sets the Progress Test in the splashscreen (updated every time in the main form)
        /// </summary>
        /// <param name="text">
        /// The Key into Resource file containing base text, %1 will be replace by argument.
        /// i.e. text = Destroying %1... , resource key in text is %1 -> argument is display in place of %1
        /// </param>
        /// <param name="argument">
        /// The value to set for the string substitution %1 in text key
        /// </param>
        private void SetProgressText(String text, String argument)
        {
            // argument must not be null, and an empty argument leaves "%1" in place. Example:
            // "Initializing %1" with "MyApp" gives "Initializing MyApp...", and "Processing
            // Loading Sequence" gives "Processing Loading Sequence...".
            if (Splash != null)
            {

                StringBuilder sb = new StringBuilder(text);
                if (argument.Length > 0)
                {
                    sb.Replace("%1", argument);
                }
                sb.Append("...");
                if (Splash != null)
                {
                    Splash.ProgressText = sb.ToString();
                }
            }
        }

        /// <summary>
        /// Closes the splash screen
        /// </summary>
        private void DestroySplashScreen()
        {
            if (Splash != null)
            {
                Splash.CloseSplash();
            }
        }
        #endregion SplashScreen

        /// <summary>
        /// Suspends the drawing of the Docking manager control since this control 
        /// is a performance killer when updating and especially under Terminal Services
        /// </summary>
        internal void SuspendFramePaint()
        {
            // Each call is meant to be matched by ResumeFramePaint. A manager that is null is
            // skipped by both methods.
            if (_dockingManager != null)
            {
                this._dockingManager.ENGLockHostFormUpdate();
            }
            if (_tabbedMDIManager != null)
            {
                this._tabbedMDIManager.ENGLockHostFormUpdate();
            }
        }

        private void ShowBitmapAtStartup()
        {
            // Covers the client area with a workspace-colored panel while applications load.
            // Calling this again does nothing until HideBitmapAtStartup has removed the panel.
            if (this._startupBitmapParent == null)
            {
                this._startupBitmapParent = new Panel();
                this._startupBitmapParent.BackColor = SystemColors.AppWorkspace;
                this._startupBitmapParent.Dock = DockStyle.Fill;
                this.Controls.Add(this._startupBitmapParent);
                // Refresh paints the panel at once instead of waiting for the next paint message.
                this.Refresh();
            }
        }

        private void HideBitmapAtStartup()
        {
            if (this._startupBitmapParent != null)
            {
                this.Controls.Remove(this._startupBitmapParent);
                this._startupBitmapParent = null;
            }
        }

        /// <summary>
        /// Resumes the drawing of the Docking manager control
        /// </summary>
        internal void ResumeFramePaint()
        {
            if (_dockingManager != null)
            {
                this._dockingManager.ENGUnlockHostFormUpdate(true);
            }
            if (_tabbedMDIManager != null)
            {
                this._tabbedMDIManager.ENGUnlockHostFormUpdate();
            }
        }

        private void SetIconFromBrandingManager()
        {
            IBrandingManagerService brandingManager = CoreServiceManager.GetInstance().LoadCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
            if (brandingManager != null)
            {
                Icon mainWindowIcon = brandingManager.GetIcon("FrameWindowApplicationIcon");
                // Without the branding service or its icon, the form keeps its default icon.
                if (mainWindowIcon != null)
                {
                    this.desktopFrameManager.SetFrameWindowIcon(mainWindowIcon, String.Empty);
                }
            }
        }

        //
        // This method starts the loading sequence (when the menu file has been loaded)
        //
        private void StartLoadingSequence()
        {
            // Applications are created first; CreateLoadedApplications then loads their data and
            // windows.
            SetProgressText("Processing Loading Sequence");

            // Create the applications
            this._assembliesManager.StartUp(this.desktopApplicationManager, this.configurationFileLoader);

            // Initialize the applications - load their data and create their windows
            this.desktopApplicationManager.CreateLoadedApplications();
        }

        /// <summary>
        /// Second half of startup. It shows the frame, saves the default layout, restores the last
        /// one and finalizes the windows. It then picks and activates the startup perspective and
        /// hooks MakesFinalAdjustments to the next idle time.
        /// </summary>
        private void StartupSequenceFinish()
        {
            // This return comes before the try, so a frame already closing skips the finally block
            // and MakesFinalAdjustments is never hooked.
            if (IsFrameClosing())
            {
                return;
            }
            try
            {
                _startupPerformanceLoggingHelper.StartDetailed("Event OnDesktopStarting");
                this.OnDesktopStarting();
                // Checked again after OnDesktopStarting. This return and the one after a failed
                // restore both pass through the finally block.
                if (IsFrameClosing())
                {
                    return;
                }
                _startupPerformanceLoggingHelper.StartDetailed("Show FrameWindow");
                // Setting ShowInTaskbar on a form whose handle already exists makes Windows Forms
                // recreate the handle. OnHandleDestroyed and OnHandleCreated therefore run again
                // here, and they remove and then re-add this desktop's entry in
                // _ddpMainWindowHandles in that order.
                ShowInTaskbar = true; // not supported at early stage of startup
                this.Show();

                _startupPerformanceLoggingHelper.StartDetailed("Save default Layout");
                string layoutId = ENGDesktopLayoutManager.DefaultLayoutID;
                if (this._inFullScreenMode)
                {
                    layoutId = ENGDesktopLayoutManager.DefaultFullScreenLayoutID;
                }
                // The default layout is saved before the last layout is applied, so it holds the
                // arrangement built from configuration.
                this._desktopLayoutManager.SaveDefaultLayout(layoutId);

                this._windowManager.AddDefaultActiveStateOfToolWindows();

                _startupPerformanceLoggingHelper.StartDetailed("Restore Layout");

                // A failed restore ends the application; the finally block still runs.
                if (!this._desktopLayoutManager.ApplyLayoutFromStartSequence())
                {
                    this._crashOnLoadMethod = true;
                    this.DestroySplashScreen();
                    Application.Exit();
                    return;
                }

                this.SetProgressText("Finalizing GUI");

                _startupPerformanceLoggingHelper.StartDetailed("Finalize Layout");

                // Finalize the layout (set status etc.)
                this._desktopLayoutManager.FinalizeLayout();

                _startupFlags.WindowRestoreLayoutDone = true;

                _startupPerformanceLoggingHelper.StartDetailed("Finalize Windows");
                // We want no events, cause we will apply NodeState because of finalize
                this.desktopFrameManager.IgnoreUpdate = true;
                _startupFlags.WindowFinalizationStarted = true;

                // Finalize the windows - make last-minute adjustments
                this._windowManager.FinalizeWindows();
                this.desktopFrameManager.IgnoreUpdate = false;
                _startupFlags.WindowFinalizationDone = true;

                _startupPerformanceLoggingHelper.StartDetailed("Finalize Frame");
                Win32APIHelper.ShowAllWindows();
                _startupPerformanceLoggingHelper.StartDetailed("Unfreeze WindowManager");
                this._windowManager.SuppressEvents = false;

                if (this.persistenceManager != null)
                {
                    _startupPerformanceLoggingHelper.StartDetailed("Flush persistence data");
                    this.persistenceManager.Flush();
                }

                WindowManager.WindowCreatorManager.StartFocusHook();

                // Do dll-target file activation
                _startupPerformanceLoggingHelper.StartDetailed("Event DFLFrameWindow_Activated");
                this.DFLFrameWindow_Activated();

                // From here on the frame no longer counts as starting up. The status bar and the
                // perspectives are handled after that.
                this.startingUp = false;

                _startupFlags.StartupRunning = false;
                _startupFlags.StartupFinished = true;

                // Finalize StatusBarManagerGUI (late start of controle to save stratup time)
                _startupPerformanceLoggingHelper.StartDetailed("Finalize StatusbarManager");
                this.statusBarManager.Finalize();

                _engDefaultPerspective.Register();

                IPerspectiveManager perspectiveManager = ServiceManager.GetInstance().QueryService(PerspectiveManagerService.GUID) as IPerspectiveManager;
                if (perspectiveManager != null)
                {
                    String lastActivePerspectiveID = this.persistenceManager.RestoreParameterInfo(PerspectivesConstants.PersistenceSectionID,
                        PerspectivesConstants.LastActivePerspectiveParamID, String.Empty);

                    if (String.IsNullOrEmpty(perspectiveManager.DefaultPerspective))
                    {
                        perspectiveManager.DefaultPerspective = PerspectivesConstants.DefaultPerspectiveID;
                    }

                    // A perspective passed to the constructor wins. Without one, the persisted
                    // last active perspective is used if it still exists, otherwise the default.
                    // Example: nothing persisted and no default set gives
                    // PerspectivesConstants.DefaultPerspectiveID.
                    String perspectiveIdToActivate = this._defaultActivePerspectiveId;
                    if (String.IsNullOrEmpty(this._defaultActivePerspectiveId))
                    {
                        if (String.IsNullOrEmpty(lastActivePerspectiveID) || (perspectiveManager.QueryPerspective(lastActivePerspectiveID) == null))
                        {
                            lastActivePerspectiveID = perspectiveManager.DefaultPerspective;
                        }
                        perspectiveIdToActivate = lastActivePerspectiveID;
                    }
                    else
                    {
                        IPerspective perspectiveToActivate = perspectiveManager.QueryPerspective(perspectiveIdToActivate);
                        // A requested perspective that cannot be activated at startup falls back
                        // to the default, with a message. An unknown id is kept, and any error
                        // from activating it is reported below.
                        if ((perspectiveToActivate != null) && (!perspectiveToActivate.CanBeActivatedOnStartup()))
                        {
                            perspectiveIdToActivate = perspectiveManager.DefaultPerspective;

                            StringBuilder sbMessage = new StringBuilder(this._langResMan.GetString("CanNotActivatePerspectiveAtStartup"));
                            sbMessage.Replace("$NAME$", perspectiveToActivate.Name);
                            MessageBox.Show(sbMessage.ToString(), this._langResMan.GetString("PerspectiveInfo"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }

                    //act default without action and layout
                    try
                    {
                        // Only a non-default perspective is activated. Errors other than
                        // OutOfMemoryException are reported and startup continues.
                        if(perspectiveIdToActivate.CompareTo(PerspectivesConstants.DefaultPerspectiveID) != 0)
                        {
                            perspectiveManager.ActivatePerspective(perspectiveIdToActivate);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (Exception exception)
                    {
                        ExceptionReport.DoReport(exception);
                    }
                }


                // For safety reason, finalize again after all perspectives are registered
                // (some strange control appear or not)
                _startupPerformanceLoggingHelper.StartDetailed("RefreshDockSites");
                this._dotNetBarManager.RefreshDockSites();
                this.DestroySplashScreen();
 
                Enabled = true;
                // bring main window in front if we toggled dialog previously
                if (this._splashActivateDone)
                {
                    this.Activate();
                }

               _startupPerformanceLoggingHelper.StartDetailed("Event OnDesktopStarted");
                this.OnDesktopStarted();
               
                _startupPerformanceLoggingHelper.StartDetailed("Finish Startup");
                // Resize events have been suppressed since StartUpSequence began. They are
                // re-enabled just before the one pass over all document windows.
                suppressFireResizeEvent = false;
                FireDocumentWindowResizeEvents();

                if (_startupPerformanceLoggingHelper != null)
                {
                    _startupPerformanceLoggingHelper.StopDetailed();
                    _startupPerformanceLoggingHelper.StopTotal();
                }
                
            }
            catch
            {
                this.HideBitmapAtStartup();

                this.Cursor = Cursors.Default;
                throw;
            }
            finally
            {
                // Runs on every exit from the try, including the returns after OnDesktopStarting
                // and after a failed layout restore. The idle handler is hooked in all of those
                // cases.
                Enabled = true;
                DestroySplashScreen();
                this._windowManager.CheckLastActiveDocumentWindow();
                Application.Idle += new EventHandler(this.MakesFinalAdjustments);                
            }
        }

        /// <summary>
        /// Executed after the frame window has been shown - this is when all internal stuff
        /// is done
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MakesFinalAdjustments(Object sender, EventArgs e)
        {
            // Application.Idle fires repeatedly, so unhooking first makes this method run once. A
            // new delegate for the same instance and method compares equal, so it removes the one
            // that was added.
            Application.Idle -= new EventHandler(this.MakesFinalAdjustments);
            try
            {
                // Focus events have been ignored since StartUpSequence began.
                DFLFocusHook.IgnoreFocusEvents = false;

                this._windowManager.RestoreFocusedWindow();

                // Applies only to simple MDI with an active child and a maximized default state.
                // The placement helper ignores window state changes only for this one change, and
                // the flag is reset even if it throws.
                if ((this.ConfigurationFileLoader.DefaultMDIWindowState == FormWindowState.Maximized)
                    && (this.WindowManager.IsTabbedMDI == false)
                    && (this.ActiveMdiChild != null)
                    )
                {
                    ENGWindowPlacementHelper.IgnoreWindowStateChanges = true;
                    try
                    {
                        this.ActiveMdiChild.WindowState = FormWindowState.Maximized;
                    }
                    finally
                    {
                        ENGWindowPlacementHelper.IgnoreWindowStateChanges = false;
                    }
                }
                
                this._windowManager.UpdateFrameTitle();

                this.HideBitmapAtStartup();

                // Listeners learn that the desktop started only after the frame has been fully
                // adjusted.
                MultiDesktopServiceInstancesManager.DesktopStartMethod onDesktopStarting = MultiDesktopServiceInstancesManager.DesktopStarted;
                if (onDesktopStarting != null)
                {
                    onDesktopStarting(this._desktopId);
                }

                this.OnDesktopReady();

            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        #region override windowsmessagehandler

        protected override void WndProc(ref Message m)
        {
            // A private message in the WM_USER range: 0x0400 + 1000 = 2024 (0x7E8). It repaints
            // the frame and reapplies the form's cursor.
            const int WM_REFRESHCURSOR = 0x0400 + 1000;
            if (m.Msg == WM_REFRESHCURSOR)
            {
                this.Refresh();
                Cursor.Current = this.Cursor;
            }

            // make sure windows activates the splashform when a modal form
            // gets activated, because after closing a modal form the main
            // form is brought in front of the splashform
            const int WM_ACTIVATE = 0x0006;
            // Only inside a modal loop. wParam 0 is WA_INACTIVE: this frame is losing activation,
            // and lParam holds the window gaining it, which the splash then brings to front.
            if (this._modalLoopEntered && m.Msg == WM_ACTIVATE)
            {
                IntPtr wParam = m.WParam;
                if (wParam.ToInt32() == 0 && Splash != null)
                {
                    IntPtr lParam = m.LParam;
                    if (IntPtr.Zero != lParam)
                    {
                        Splash.BringDialogToFront(lParam);
                    }
                }
            }

            #region docking wndproc events
            const int WM_WINDOWPOSCHANGED = 0x0047;
            if (m.Msg == WM_WINDOWPOSCHANGED)
            {
                IDockingManagerDesignerInvoke dockingManagerAccess = null;
                if (this._dockingManager != null)
                {
                    dockingManagerAccess = this._dockingManager;
                }
                // The host form controller is told when a position change starts and when it
                // finishes, around the base handling of WM_WINDOWPOSCHANGED.
                if ((dockingManagerAccess != null) && (dockingManagerAccess.GetHostFormController() != null))
                {
                    dockingManagerAccess.GetHostFormController().WindowPosChangedStart();
                }

                base.WndProc(ref m);

                if ((dockingManagerAccess != null) && (dockingManagerAccess.GetHostFormController() != null))
                {
                    dockingManagerAccess.GetHostFormController().WindowPosChangedFinish();
                }
                // Already handled by the base above.
                return;
            }
            #endregion docking wndproc events

            // Bring the main frame to front if a window of another application (e.g. a load progress window)
            // is on top of it while the user activates the main frame using alt-tab. This is possible by handling WM_ACTIVATEAPP. 
            //
            // Apparently it has something to do with having set the DotNetBarManager parent form as ENGFrameWindow
            // (what was necessary for shortcut keys)
            //
            const int WM_ACTIVATEAPP = 0x001C;
            const uint GW_OWNER = 4;
            if (m.Msg == WM_ACTIVATEAPP && _modalLoopEntered)
            {
                // For WM_ACTIVATEAPP, wParam 1 means this application is being activated and 0
                // means it is being deactivated.
                if (m.WParam.ToInt32() == 1) // Main window gets activated from non-activated application
                {
                    if (!IsFrameClosing())
                    {
                        IntPtr foregroundHWND = NativeAPI.GetForegroundWindow();   // Get handle of the current fore ground window
                        // Bring the owner of the foreground window to top
                        IntPtr topWindow = NativeAPI.GetWindow(foregroundHWND, GW_OWNER);
                        // The owner of the current foreground window is raised first. The
                        // foreground window is then given the foreground back, so it stays above
                        // its owner.
                        NativeAPI.BringWindowToTop(topWindow);
                        // Restore the current fore ground window to fore ground
                        NativeAPI.SetForegroundWindow(foregroundHWND);
                    }
                }
            }

            base.WndProc(ref m);
        }
        #endregion override windowsmessagehandler

        #region DFLFrameWindowEventHandling

        /// <summary>
        /// Handles the focus message posted after a full-screen change: the frame and its active
        /// document window are activated again, so the frame holds the focus for its key strokes.
        /// </summary>
        /// <param name="id">The message id.</param>
        /// <param name="args">Not used.</param>
        private void DflWindowsMessenger_MessageReceived(int id, IntPtr args)
        {
            if (id != this._setFocusMessage)
            {
                return;
            }
            this.Activate();
            if (this._windowManager.ActiveDocumentWindow != null)
            {
                this._windowManager.ActivateDocumentWindow(this._windowManager.ActiveDocumentWindow);
            }
        }

        protected override void OnApplicationLeaveThreadModal()
        {
            base.OnApplicationLeaveThreadModal();
            // Applies only before Windows Vista (major version below 6) and never on the splash
            // screen's own thread.
            if ((Environment.OSVersion.Version.Major < 6)
                && (Splash != null)
                && Thread.CurrentThread.Name.CompareTo("ENG SplashScreen Thread") != 0
                )
            {
                Splash.AdjustTopMost(true);
            }

            if (this._windowManager != null)
            {
                this._windowManager.OnApplicationLeaveThreadModal();
            }

            // Re-installs the thread exception handler on this thread after the modal loop.
            // Removing it first keeps it from being attached twice.
            Application.ThreadException -= _threadExceptionEventHandler;
            Application.ThreadException += _threadExceptionEventHandler;
        }

        protected override void OnApplicationEnterThreadModal()
        {
            base.OnApplicationEnterThreadModal();
            if (this._windowManager != null)
            {
                this._windowManager.OnApplicationEnterThreadModal();
            }
        }

        /// <summary>
        /// Called when the UPS shutdown window is activated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void OnUPSActivated(Object sender, EventArgs args)
        {
            this.UPSShutdownWindowActive = true;
        }

        /// <summary>
        /// Called when the DFL Window is asked to display an exception.
        /// </summary>
        /// <param name="args">The <see cref="ExceptionReportEventArgs"/> instance containing the event data.</param>
        [
        SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Code contract.")
        ]
        private void DoReportException(ExceptionReportEventArgs args)
        {
            // Invoke blocks the reporting thread until the dialog has been closed on the UI
            // thread.
            if (this.InvokeRequired)
            {
                ExceptionReportDelegate exceptionReportDelegate = new ExceptionReportDelegate(ShowException);
                this.Invoke(exceptionReportDelegate, new object[] { args, this._modalFormOwner });
            }
            else
            {
                ShowException(args, this._modalFormOwner);
            }
        }

        private static void ShowException(ExceptionReportEventArgs args, IWin32Window mainWin)
        {
            // Mono: the splash screen's thread reads the X events of the display too, and a text
            // box of the dialog that scrolls waits for one of them (ScrollWindow) and hangs. So a
            // start-up error is shown once the splash screen's message loop has ended (its thread
            // then clears the instance); a splash thread that is itself blocked is waited for a
            // few seconds only.
            if (Splash != null)
            {
                Splash.CloseSplash();
                for (int wait = 0; wait < 100 && Splash != null; wait++)
                {
                    Thread.Sleep(50);
                }
            }
            ExceptionDialog exceptionDialog = new ExceptionDialog();
            exceptionDialog.SetException(args.Exception);
            exceptionDialog.SetExtraText(args.ExtraText);
            // Modal, owned by the frame window.
            exceptionDialog.ShowDialog(mainWin);
        }

        // delegate for the Exception Handler
        private delegate void ExceptionReportDelegate(ExceptionReportEventArgs exArgs, IWin32Window mainWin);

        /// <summary>
        /// This method is called when the form is closing
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs args)
        {
            // _inOnClosing is true only while base.OnClosing runs, so applications unloading
            // during that time do not update the layout infos.
            this._inOnClosing = true;
            base.OnClosing(args);
            this._inOnClosing = false;
        }

        private void desktopApplicationManager_DesktopApplicationUnLoading(object sender, DesktopApplicationUnLoadingEventArgs args)
        {
            // Outside closing, unloading an application updates the infos of the current layout.
            if (!_inOnClosing && _desktopLayoutManager != null)
            {
                _desktopLayoutManager.UpdateLayoutInfos(_desktopLayoutManager.LayoutID);
            }
        }

        private void desktopApplicationManager_DesktopApplicationInitializing(object sender, DesktopApplicationInitializingEventArgs args)
        {
            // Update the splash screen when an application is being initialized
            if (args.DesktopApplication != null)
            {
                this.SetProgressText("Initializing %1", args.DesktopApplication.GetType().Name);
            }
        }

        /// <summary>
        /// Also attached to OSShutdown, so shutdown and log off set the same flag.
        /// </summary>
        private static void desktopFrameManager_OSUserLogOff(object sender, EventArgs e)
        {
            ENGDesktopLayoutManager.UserLogOff = true;
        }
        #endregion DFLFrameWindowEventHandling

        #region managers
        /// <summary>
        /// Entry method for setting up all the managers needed for our frame. Besides setting up the manager objects,
        /// we must also assign them to the singleton interface so they are globally accessible.
        /// </summary>
        protected override void CreateFactory()
        {
            long timerId = 0;
            if (PerformanceManager.IsInitialized)
            {
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "CreateFactory", "");
            }
            //
            // Create the factory
            //
            ENGFactory factory = new ENGFactory(this);
            //
            // Save a static interface to the factory to make
            // it globally accessible
            //
            DesktopObjectFactory.Instance = factory;
            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
            }
        }

        /// <summary>
        /// This method creates and initializes all the manager-objects.
        /// </summary>
        protected override void CreateManagers()
        {
            // Creates the managers in dependency order. The persistence manager comes before the
            // configuration loader that takes it, and every manager is created before the loader
            // is initialized. The window manager is created after the docking and tabbed MDI
            // managers, which StartUpSequence builds first.
            long timerId = 0;
            if (PerformanceManager.IsInitialized)
            {
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "FactoryHookManager", "");
            }
            // Create the hook manager
            //
            // This SHOULD NOT BE REMOVED - IT SUBSCRIBES TO CONTROL CREATION
            //
            this.factoryHookManager = new DFLFactoryHookManager();
       
            // Manager for executing real code on worker thread
            this.threadSafeEventManager = new DFLThreadSafeEventManager(this.dflWindowsMessenger);
        
            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "ActionManager", "");
            }

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "NamespaceManager", "");
            }
        
            // Create helper for maintaining the desktop object pool
            this.desktopObjectPoolManager = new DFLDesktopObjectPoolManager();

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "CustomiseManager", "");
            }
        
            CreateResourceDescription("Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources", Assembly.GetExecutingAssembly().GetName().Name);

            this._customiseManager = new ENGCustomiseManager(this);

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "persistenceManager", "");
            }

            
            // Create the persistence manager object
            this.persistenceManager = new DFLPersistenceManager(this.desktopFrameManager);
            // The bars follow the ScreenTip settings of the Options dialog, now and after each save.
            this.ApplyScreenTipSettings();
            DFLLayoutControl.SettingsSaved += new EventHandler(this.LayoutControl_SettingsSaved);

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "configuration file loader", "");
            }

            // create the Assembly Manager
            CommandLineHelper commandLineHelper = CommandLineHelper.GetInstance();
            this._assembliesManager = new DFLAssembliesManager(commandLineHelper.ContainsCommandArg("CreateStartAssembly", true), "ENG");

            // Create the configuration loader
            this.configurationFileLoader = new ENGConfigurationFileLoader(this.persistenceManager, SpecificLoadingSequenceFile, SpecificLoadingSequenceWildcard, this.EngConfigFile, !this._assembliesManager.UseMergedLoadingSequence);

            // This runs after the configuration loader is created but before it is initialized and
            // loads settings, so a new desktop reads only the kept sections.
            if (this._persistenceFileCopied)
            {
                // Only these three persistence sections survive in a copied persistence file.
                // Everything else the source desktop stored is removed, and the pruned result is
                // written at once. The third key is the one SaveFrameSettings writes the frame
                // settings under.
                List<string> sectionsToKeep = new List<string>();
                sectionsToKeep.Add("{027ACB65-CAFD-41a7-8D2F-0759E3BECACC}"); // restore tool windows
                sectionsToKeep.Add("44317D74-92ED-4c40-9962-AE31203722B6"); // restore customization
                sectionsToKeep.Add("0D0157BF-69A0-472f-96DA-6767299AF878"); // restore frame settings

                this.persistenceManager.RemoveAllSectionsExcept(sectionsToKeep);
                this.persistenceManager.Flush();
            }

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "desktop layout manager", "");
            }
        
            // create the desktop layout manager
            this._desktopLayoutManager = new ENGDesktopLayoutManager(this);

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "ActionContainer Manager", "");
            }

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "KeyStroke Manager", "");
            }

            // We need this hook to listen the keyboard events. 
            // IT SHOULD NOT BE REMOVED unless the keyboard events like Ctrl-Z etc are not needed. 

            // create KeyStrokeManager
            this.keyStrokeManager = new DFLKeyStrokeManager(this.keyboardHook, this);

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "Initialize Managers #1", "");
            }

            // Key information is loaded only after the keystroke manager is initialized.
            this.keyStrokeManager.Initialize();
            this.keyStrokeManager.LoadKeyInfo();

            this.desktopFrameManager.Initialize();

            this._customiseManager.Initialize();

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "Create remaining Managers", "");
            }

            // Create the desktop application manager
            this.desktopApplicationManager = new DFLDesktopApplicationManager();
 
            // Create the status bar manager
            this.statusBarManager = new DFLStatusbarManager();

            // Create the context manager
            this.contextManager = new DFLContextManager();
		
            // When we have a UPS startup - file, we should use this
            this.desktopFrameManager.UPSActivated += new EventHandler(this.OnUPSActivated);

            this.desktopFrameManager.OSUserLogOff += new EventHandler(desktopFrameManager_OSUserLogOff);
            this.desktopFrameManager.OSShutdown += new EventHandler(desktopFrameManager_OSUserLogOff);

            // We need a core object modal form manager
            this.modalFormManager = new DFLModalFormManager();

            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "Initialize Managers #2", "");
            }
            // When all managers are created, we can load the configuration file and have everything set-
            // up. Notice that we are initializing the manager we have created,
            // so that desktopframemanager's persistencefile has been properly loaded
            // and thus ready to load the .xml-file.
            this.configurationFileLoader.Initialize(this.desktopFrameManager);
            this.configurationFileLoader.LoadConfigurationSettings();
           
            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "load persisted KeyStroke information", "");
            }
            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
                timerId = PerformanceManager.GetInstance().Start("EngineeringDesktop", "CreateManagers", "Window Manager", "");
            }
            // Create the window manager - must be created after desktop frame manager as it needs the mdi container
            this._windowManager = new ENGWindowManager(this, this._dockingManager, this._tabbedMDIManager);
            // Built with the current docking and tabbed MDI managers. ReinitializeDockingManager
            // later attaches it to a replacement docking manager.
            this._windowManager.Initialize();

            this._engDefaultPerspective = new ENGDefaultPerspective(this.frameWindowDesktopObjectPool, this._langResMan);

            // Initialize the desktop layout manager
            this._desktopLayoutManager.Initialize();
            
            this._winListManager = new ENGWindowListManager();

            this._winListManager.Create();
            if (PerformanceManager.IsInitialized)
            {
                PerformanceManager.GetInstance().Stop(timerId);
            }
        }

        /// <summary>
        /// Gives the bar manager the ScreenTip settings saved by the Menus and Windows page of the
        /// Options dialog; while none are saved it keeps its own.
        /// </summary>
        private void ApplyScreenTipSettings()
        {
            string settings = this.persistenceManager.RestoreXMLInfo(DFLLayoutControl._persistGuid);
            if (settings == string.Empty)
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            document.LoadXml(settings);
            this._dotNetBarManager.ShowToolTips = bool.Parse(document.SelectSingleNode("OptionsSettings/ShowToolTips").InnerText);
            this._dotNetBarManager.ShowShortcutKeysInToolTips = bool.Parse(document.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips").InnerText);
        }

        private void LayoutControl_SettingsSaved(object sender, EventArgs e)
        {
            // Each desktop runs on its own thread: the page of another desktop is not for this one.
            if (!this.InvokeRequired)
            {
                this.ApplyScreenTipSettings();
            }
        }
        #endregion managers
        #endregion viper-frame-control

        #region EngineeringDesktop-UpdateSegments

        /// <summary>
        /// Fires all editors registered in the document windows to update their attribute values. This in order to
        /// avoid data inconsistency, as editors may have alternative ways of getting updated information, for instance
        /// i/o signals on a timer basis
        /// </summary>
        private static void FireDocumentWindowResizeEvents()
        {
            IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager ;
            IDocumentWindowList windowList = documentWindowManager.Documents ;
            for (Int32 i = 0 ; i < windowList.Count ; i++)
            {
                // Entries that are not ENGDocumentWindow are skipped.
                ENGDocumentWindow window = windowList.GetAt(i) as ENGDocumentWindow;

                if (window != null)
                {
                    window.FireResize();
                }
            }
        }

        #endregion EngineeringDesktop-UpdateSegments

        #region documentwindowmanager

        /// <summary>
        /// Shared by all desktop threads and keyed by desktop id; every access takes _lockObject.
        /// </summary>
        protected static readonly Dictionary<string, IntPtr> _ddpMainWindowHandles = new Dictionary<string, IntPtr>();
        private static readonly object _lockObject = new object();
        private readonly object _preFullScreenChangeSyncObj = new object();
        /// <summary>
        /// Empty until full screen has been entered once.
        /// </summary>
        private string _currentNonFullScreenLayout = string.Empty;

        protected string _desktopId = MultiDesktopConstants.DefaultDesktopId;
        internal long _ddpMainTickCount;
        /// <summary>
        /// Equals _ddpMainTickCount unless a positive tickcount argument overrides it.
        /// </summary>
        internal long _ddpStartTickCount;

        #region Shutdown

        /// <summary>
        /// ShutDown Sequence of the Desktop Framework
        /// </summary>
        public override void ShutDownSequence()
        {
            try
            {
                try
                {
                    _shuttingDown = true;
                    this.OnDesktopShutdown();
                    if (this._windowManager != null)
                    {
                        this._windowManager.Dispose();
                    }
                    DFLDesktopObjectPoolManager.IsInShutdownSequence = true;
                    this.SuspendFramePaint();
                    if (this._windowManager != null)
                    {
                        this._windowManager.Freeze = true;
                    }
                    // During startup the layout is not saved and persistence is not flushed, so a
                    // half-built layout never replaces the stored one.
                    if (this.IsInStartUpSequence)
                    {
                        this.configurationFileLoader.RestoreLayout = false;
                    }
                    if (this._desktopLayoutManager != null && this.configurationFileLoader.RestoreLayout)
                    {
                        // Saved under the id for the current mode, which is the id StartUpSequence
                        // restores from.
                        if (this._inFullScreenMode)
                        {
                            ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastFullScreenLayoutID);
                        }
                        else
                        {
                            ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastLayoutID);
                        }
                    }
                    if (this._windowManager != null)
                    {
                        this._windowManager.SaveFocusedWindows();
                    }
                    // The frame settings (MDI style, window state and position) are restored at the next start.
                    if (!this.IsInStartUpSequence)
                    {
                        this.SaveFrameSettings(true);
                    }
                    // Unhooked before the base shutdown unloads applications, so unloading no
                    // longer rewrites layout infos after the layout was saved.
                    this.desktopApplicationManager.DesktopApplicationUnLoading -= new DesktopApplicationUnLoadingEventHandler(this.desktopApplicationManager_DesktopApplicationUnLoading);
                    base.ShutDownSequence();
                    if (!this.IsInStartUpSequence && this.persistenceManager != null)
                    {
                        this.persistenceManager.Flush();
                    }
                    PerformanceManager performanceManager = PerformanceManager.GetInstance();
                    performanceManager.Close();
                    PerformanceManager.GetInstance().Close();
                }
                catch (Exception e)
                {
                    // Any failure is wrapped in ShutDownException. The finally block still clears
                    // the UPS flag and processes pending messages.
                    throw new ShutDownException(e);
                }
            }
            finally
            {
                this.UPSShutdownWindowActive = false;
                Application.DoEvents();
            }
        }

        public override bool CanDocumentsClose()
        {
            return this._windowManager.CanCloseDocuments();
        }

        protected override void SaveCurrentLayout()
        {
            base.SaveCurrentLayout();
            // Nothing is saved while minimized or while layout restore is off.
            if (this.WindowState != FormWindowState.Minimized && this.configurationFileLoader.RestoreLayout)
            {
                if (this._inFullScreenMode)
                {
                    ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastFullScreenLayoutID);
                    return;
                }
                ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastLayoutID);
            }
        }

        /// <summary>
        /// Saves the settings of the frame window (MDI style, window state and position)
        /// </summary>
        /// <param name="shutdownSave">
        /// Indicates whether the settings are saved during shutdown
        /// </param>
        protected void SaveFrameSettings(bool shutdownSave)
        {
            const string frameSettingsKey = "0D0157BF-69A0-472f-96DA-6767299AF878";
            StringBuilder sb = new StringBuilder();
            Xml frameSettings;

            NativeAPI.WINDOWPLACEMENT placement = new NativeAPI.WINDOWPLACEMENT();
            // GetWindowPlacement needs the length member to hold the structure size before the
            // call.
            placement.length = Marshal.SizeOf(typeof(NativeAPI.WINDOWPLACEMENT));
            NativeAPI.GetWindowPlacement(this.Handle, ref placement);
            // rcNormalPosition is the restored position, so a maximized or minimized frame still
            // saves its normal bounds.
            int left = placement.rcNormalPosition.Left;
            int top = placement.rcNormalPosition.Top;
            int width = placement.rcNormalPosition.Width;
            int height = placement.rcNormalPosition.Height;

            // A minimized frame saves the state it had before minimizing, so the next start does
            // not open minimized. Example: maximized, then minimized, saves "Maximized".
            string windowState = (this.WindowState != FormWindowState.Minimized)
                ? this.WindowState.ToString()
                : this.previousFormWindowState.ToString();

            IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
            string persistedSettings = this.persistenceManager.RestoreXMLInfo(frameSettingsKey);
            // With nothing persisted yet, the block is built from scratch. Example: tabbed MDI in
            // normal state at left 20, top 10, size 800 by 600 gives MDIStyle 0, WindowState
            // Normal and Position top='10' left='20' width='800' height='600'.
            if (persistedSettings == string.Empty)
            {
                sb.Append("<OptionsSettings persistenceGuid='0D0157BF-69A0-472f-96DA-6767299AF878'>");
                sb.Append("<MDIStyle>");
                if (documentWindowManager.MDIStyle == DocumentWindowMDIStyle.SimpleMDI)
                {
                    sb.Append("1</MDIStyle>");
                }
                else
                {
                    sb.Append("0</MDIStyle>");
                }
                sb.Append("<WindowState>").Append(windowState).Append("</WindowState>");
                sb.Append("<Position top='").Append(top.ToString()).Append("' left='").Append(left.ToString()).Append("' width='").Append(width.ToString()).Append("' height='").Append(height.ToString()).Append("'/>");
                sb.Append("</OptionsSettings>");
                frameSettings = new Xml();
                frameSettings.LoadXml(sb.ToString());
            }
            else
            {
                frameSettings = new Xml();
                frameSettings.LoadXml(persistedSettings);
                if (documentWindowManager != null)
                {
                    frameSettings.FindChild("MDIStyle").Content = (documentWindowManager.MDIStyle == DocumentWindowMDIStyle.SimpleMDI) ? "1" : "0";
                }
                frameSettings.FindChild("WindowState").Content = windowState;
                frameSettings.FindChild("Position").UpdateAttribute("top", top.ToString());
                frameSettings.FindChild("Position").UpdateAttribute("left", left.ToString());
                frameSettings.FindChild("Position").UpdateAttribute("height", height.ToString());
                frameSettings.FindChild("Position").UpdateAttribute("width", width.ToString());
            }

            // If the layout is not restored, do not keep the frame settings after shutdown
            if (!this.configurationFileLoader.RestoreLayout && shutdownSave)
            {
                // With layout restore off, a shutdown save empties the stored values but keeps the
                // elements. The next start finds the structure with no position or state in it.
                if (frameSettings.FindChild("MenubarVisible") != null)
                {
                    frameSettings.FindChild("MenubarVisible").Content = string.Empty;
                }
                if (frameSettings.FindChild("Position") != null)
                {
                    frameSettings.FindChild("Position").UpdateAttribute("top", string.Empty);
                    frameSettings.FindChild("Position").UpdateAttribute("left", string.Empty);
                    frameSettings.FindChild("Position").UpdateAttribute("height", string.Empty);
                    frameSettings.FindChild("Position").UpdateAttribute("width", string.Empty);
                }
                if (frameSettings.FindChild("WindowState") != null)
                {
                    frameSettings.FindChild("WindowState").Content = string.Empty;
                }
            }

            // IgnoreUpdate brackets only this save, the same way it brackets FinalizeWindows
            // during startup.
            this.desktopFrameManager.IgnoreUpdate = true;
            this.persistenceManager.SaveXMLInfo(frameSettingsKey, frameSettings.GetXml());
            this.desktopFrameManager.IgnoreUpdate = false;
        }
        #endregion Shutdown

        #region FullScreenMode

        /// <summary>
        /// Method to be overriden depending upon the derived classes. This allows the derived classes to take own steps before full 
        /// screen mode occurs
        /// </summary>
        /// <param name="changing2FullScreen">
        /// Indicates whether the current change is to Full screen mode or not
        /// </param>
        public override void PreFullScreenChange(bool changing2FullScreen)
        {
            // Keeps full-screen changes on this window one at a time. PostFullScreenChange runs
            // outside this lock.
            lock (this._preFullScreenChangeSyncObj)
            {
                try
                {
                    // The wait cursor set here is reset in PostFullScreenChange, or in the catch
                    // below on failure. Each successful call is therefore expected to be followed
                    // by PostFullScreenChange.
                    Cursor.Current = Cursors.WaitCursor;
                    // dfl
                    base.PreFullScreenChange(changing2FullScreen);

                    // Saved under the id of the layout being left: "<MDI>1</MDI>" for simple MDI,
                    // "<MDI>0</MDI>" otherwise. PostFullScreenChange reads it back when that mode
                    // is entered again, so each mode returns to the MDI style it had when it was
                    // last left.
                    string persistenceKeyMdiStyle = "<MDI>";

                    if (this._windowManager.MDIStyle == DocumentWindowMDIStyle.SimpleMDI)
                    {
                        persistenceKeyMdiStyle += "1</MDI>";
                    }
                    else
                    {
                        persistenceKeyMdiStyle += "0</MDI>";
                    }


                    // The current layout is saved under the id of the mode being left before
                    // _inFullScreenMode changes, because layout ids elsewhere are chosen from that
                    // flag.
                    if (changing2FullScreen)
                    {
                        ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastLayoutID);
                        this._inFullScreenMode = true;


                        this.HideToolBars();

                        this.desktopFrameManager.ShowFacadeWindow(true);

                        this.HideToolWindowsBeforeFullScreen();

                        ShowActiveStatusBar(true);

                        this.persistenceManager.SaveXMLInfo(ENGDesktopLayoutManager.LastLayoutID, persistenceKeyMdiStyle);

                        // We must set the m_windowsManager.FullScreenMode to true, because we do not hide the toolbar, so that
                        // it will appear in the position where it was taken from when we return from fulscreenmode.
                        this._windowManager.ShowFullScreenToolbar(true);
                    }
                    else
                    {
                        ((IDesktopLayoutManager)this._desktopLayoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastFullScreenLayoutID);
                        this._inFullScreenMode = false;

                        this.desktopFrameManager.ShowFacadeWindow(true);

                        this.persistenceManager.SaveXMLInfo(ENGDesktopLayoutManager.LastFullScreenLayoutID, persistenceKeyMdiStyle);
                    }
                }
                catch (Exception e)
                {
                    // On failure the cursor is reset, the facade window hidden and all windows
                    // shown again before the exception is wrapped.
                    Cursor.Current = Cursors.Default;
                    this._inFullScreenMode = !changing2FullScreen;
                    this.desktopFrameManager.ShowFacadeWindow(false);
                    Win32APIHelper.ShowAllWindows();
                    throw new FullScreenChangeException(e);
                }
            }
        }

        /// <summary>
        /// Method to be overriden depending upon the derived classes. This allows the derived classes to take own steps after full 
        /// screen mode is done
        /// </summary>
        /// <param name="changing2FullScreen">
        /// Indicates whether the change is to Full screen mode or not
        /// </param>
        public override void PostFullScreenChange(bool changing2FullScreen)
        {
            try
            {
                // dfl
                base.PostFullScreenChange(changing2FullScreen);

                string mdiStyleRestoreId;
                if (!changing2FullScreen)
                {

                    ShowActiveStatusBar(false);

                    // Leaving full screen returns to the layout that was active when full screen
                    // was entered. Before the first entry that value is empty, and LastLayoutID is
                    // used instead.
                    mdiStyleRestoreId = string.IsNullOrEmpty(this._currentNonFullScreenLayout) ? ENGDesktopLayoutManager.LastLayoutID : this._currentNonFullScreenLayout;

                    // Restore the layout - we can then assume that the layout ID is "_Latest"
                    this._desktopLayoutManager.RestoreLayoutForScreenChange(mdiStyleRestoreId);
                }
                else
                {
                    if (base.ConfigurationFileLoader.RestoreLayout)
                    {
                        // The default full-screen layout is written once, on a background thread,
                        // and only while layout restore is on. _inFullScreenMode is already true
                        // from PreFullScreenChange, so the thread saves under the full-screen id.
                        if (!this._desktopLayoutManager.CheckIfLayoutExists(ENGDesktopLayoutManager.DefaultFullScreenLayoutID, true, true))
                        {
                            this.StartSaveDefaultLayoutInThread();
                        }
                    }

                    // Recorded before the full-screen layout is restored, so that leaving full
                    // screen can return to it.
                    this._currentNonFullScreenLayout = this._desktopLayoutManager.LayoutID;

                    this._desktopLayoutManager.RestoreLayoutForScreenChange(ENGDesktopLayoutManager.LastFullScreenLayoutID);
                    mdiStyleRestoreId = ENGDesktopLayoutManager.LastFullScreenLayoutID;
                }

                string persistenceKeyMdiStyle = this.persistenceManager.RestoreXMLInfo(mdiStyleRestoreId);
                // If nothing is persisted for this id, the MDI style stays as it is. Content other
                // than "1" or "0" also leaves it unchanged.
                if (persistenceKeyMdiStyle != string.Empty)
                {
                    Xml persistenceObjectMdiStyle = new Xml();
                    persistenceObjectMdiStyle.LoadXml(persistenceKeyMdiStyle);

                    if (persistenceObjectMdiStyle.Content == "1"
                        && (this._windowManager.MDIStyle != DocumentWindowMDIStyle.SimpleMDI))
                    {
                        this._windowManager.MDIStyle = DocumentWindowMDIStyle.SimpleMDI;
                    }
                    else if (persistenceObjectMdiStyle.Content == "0"
                        && (this._windowManager.MDIStyle != DocumentWindowMDIStyle.TabbedMDI))
                    {
                        this._windowManager.MDIStyle = DocumentWindowMDIStyle.TabbedMDI;
                    }
                }

                this.desktopFrameManager.ShowFacadeWindow(false);
                Win32APIHelper.ShowAllWindows();
                Cursor.Current = Cursors.Default;
                // Posted rather than sent, so the focus is set after the current message has been
                // handled.
                this.dflWindowsMessenger.PostWindowsMessage(this._setFocusMessage, IntPtr.Zero);
            }
            catch (Exception e)
            {
                this.desktopFrameManager.ShowFacadeWindow(false);
                Win32APIHelper.ShowAllWindows();
                Cursor.Current = Cursors.Default;
                throw new FullScreenChangeException(e);
            }
        }
        #endregion FullScreenMode

        /// <summary>
        /// Applies the form window's text.
        /// </summary>
        /// <param name="text">The text.</param>
        protected override void ApplyWindowText(string text)
        {
            // Only a live, undisposed handle receives the text.
            if (this.IsHandleCreated && !this.IsDisposed)
            {
                NativeAPI.SetWindowText(new System.Runtime.InteropServices.HandleRef(this, this.Handle), text);
            }
        }
        #endregion documentwindowmanager

        #region authorisation

        protected override bool HoldsFocus
        {
            get
            {
                // Also true when focus is inside a floating ENGToolWindow; docked tool windows are
                // not checked here.
                if (base.HoldsFocus)
                {
                    return true;
                }
                IToolWindowManager toolWindowManager = ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID) as IToolWindowManager;

                if (toolWindowManager != null)
                {
                    IToolWindowList toolWindows = toolWindowManager.ToolWindows;
                    if (toolWindows != null)
                    {
                        for (int i = 0; i < toolWindows.Count; i++)
                        {
                            ENGToolWindow toolWindow = toolWindows.GetAt(i) as ENGToolWindow;
                            if (toolWindow != null && toolWindow.Docked == false)
                            {
                                if (toolWindow.ContainsFocus)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }
        #endregion authorisation

        #region FormAccess
        /// <summary>
        /// Shows or Hides the Floating (Non-Docked) toolwindows depending on the flag - Used in the Window menu
        /// </summary>
        /// <param name="show">
        /// Shows floating Windows - true - else false
        /// </param>
        internal void ShowFloatingWindows(bool show)
        {
            this._windowManager.ShowFloatingWindows(show);
        }

        #region StartupHandling

        public new FormBorderStyle FormBorderStyle
        {
            set
            {
                this.ApplyFormBorderStyle(value);
            }
            get
            {
               return base.FormBorderStyle;
            }
        }

        internal void BringSplashToFront()
        {
            if (Splash != null)
            {
                // The splash may belong to another thread, so activation is posted to it without
                // waiting.
                if (Splash.InvokeRequired)
                {
                    Splash.BeginInvoke(new MethodInvoker(Splash.Activate));
                }
                else
                {
                    Splash.Activate();
                }
            }
            // Set even when there is no splash; StartupSequenceFinish then activates the frame.
            this._splashActivateDone = true;
        }

        /// <summary>
        /// StartUp Sequence of the Desktop Framework
        /// </summary>
        protected override void StartUpSequence()
        {
            try
            {

                // startingUp stays true on every failure path below.
                startingUp = true;
                this._startupFlags.StartupRunning = true;
                suppressFireResizeEvent = true;

                // Reset in MakesFinalAdjustments once startup has completed.
                DFLFocusHook.IgnoreFocusEvents = true;

                this._startupPerformanceLoggingHelper = new ENGStartUpPerformanceLoggingHelper(this._ddpMainTickCount, this._ddpStartTickCount);
                this._startupPerformanceLoggingHelper.StartTotal();

                // Initialize and set values for the instance variables
                this._startupPerformanceLoggingHelper.StartDetailed("Initialize some variables");
                this._langResMan = new ResourceManager("Callalor.DDP.EngineeringDesktop.EngineeringDesktopResources", Assembly.GetExecutingAssembly());

                // FrameManagerShutdown is checked at three points. Each return leaves startup
                // unfinished without throwing.
                if (this.FrameManagerShutdown)
                {
                    return;
                }

                this.SetProgressText("Creating Internal Managers");
                // Create all the managers

                // we need to initialize the docking and the mdi manager before 'CreateFactory'.
                // if we initialize the docking manager after that, we will get NullReference exceptions while resuming 
                // docking manager update (ResumeFramePaint called by MakesFinalAdjustemnts) in the last startup sequence,
                // as the docking manager becomes null afterwards.
                // Same applieS for the tabbed MDI manager, as we get NullReferenceExceptions soon after startup.
                this._startupPerformanceLoggingHelper.StartDetailed("Initialize Docking Manager");
                this.InitializeDockingManager();
                this._startupPerformanceLoggingHelper.StartDetailed("Initialize TabbedMDI Manager");
                this.InitializeTabbedMdiManager();
                
                this._startupPerformanceLoggingHelper.StartDetailed("CreateFactory");
                this.CreateFactory();
                this._startupPerformanceLoggingHelper.StartDetailed("CreateManagers");
                this.CreateManagers();

                if (this.FrameManagerShutdown)
                {
                    return;
                }

                this._startupPerformanceLoggingHelper.StartDetailed("Setup GUI");
                // The frame stays hidden while the GUI is set up.
                this.ShouldHideTheFrame = true;
                this.configurationFileLoader.SetUpGUI(true, true);


                this.ShouldHideTheFrame = false;

                if (this.FrameManagerShutdown)
                {
                    return;
                }

                this.ShowBitmapAtStartup();


                // We wait for our thread to exit
                this._startupPerformanceLoggingHelper.StartDetailed("Wait Thread");
                // The construct thread has been running in parallel with manager creation and GUI
                // setup. It must finish, or the wait time out, before applications load.
                this.WaitConstructInThread();

                // Set a couple of variables required
                this._startupPerformanceLoggingHelper.StartDetailed("Initialize some variables (2)");
                string layoutId = ENGDesktopLayoutManager.LastLayoutID;
                if (this._inFullScreenMode)
                {
                    layoutId = ENGDesktopLayoutManager.LastFullScreenLayoutID;
                }
                this._desktopLayoutManager.LayoutID = layoutId;
                this._windowManager.SuppressEvents = true;

                // Attached only while applications load, to show their type names on the splash.
                this.desktopApplicationManager.DesktopApplicationInitializing += this.desktopApplicationManager_DesktopApplicationInitializing;
                // Load the loading sequence and start loading the applications
                this._startupPerformanceLoggingHelper.StartDetailed("StartLoadingSequence / Load Applications");
                this.StartLoadingSequence();

                this.desktopApplicationManager.DesktopApplicationInitializing -= this.desktopApplicationManager_DesktopApplicationInitializing;

                if (this.IsFrameClosing())
                {  // check frame state - could be set if MessageBox did close while Source Library was booting up.
                    return;
                }

                this._startupPerformanceLoggingHelper.StartDetailed("AddFullScreenToolbar");
                this._windowManager.AddFullScreenToolbar();
               
                // Attached only after loading completes; ShutDownSequence removes it.
                this.desktopApplicationManager.DesktopApplicationUnLoading += this.desktopApplicationManager_DesktopApplicationUnLoading;

                this._startupPerformanceLoggingHelper.StartDetailed("Call StartupSequenceFinish");
                this.StartupSequenceFinish();
               
            }
            catch (FileNotFoundException)
            {

                // A missing file ends the application without a StartUpException.
                this._crashOnLoadMethod = true;
                startingUp = true;
                Application.Exit();
            }
            catch (Exception e)
            {
                if(this._startupPerformanceLoggingHelper != null)
                {
                    this._startupPerformanceLoggingHelper.StopDetailed();
                    this._startupPerformanceLoggingHelper.StopTotal();
                }
                

                this.startingUp = true;
                this.Enabled = true;
                this.DestroySplashScreen();
                // Other failures are wrapped after timing has stopped, the frame has been
                // re-enabled and the splash closed.
                throw new StartUpException(e);
            }
        }
        #endregion StartupHandling
        #endregion FormAccess
        #region XMLLogPathHandling

        protected void HideToolWindowsBeforeFullScreen()
        {
            // Loop through the toolWindow collection
            for (int i = 0; i < this._windowManager.WindowCollection.Count; i++)
            {
                if (this._windowManager.WindowCollection[i] is ENGToolWindowCreator)
                {
                    ENGToolWindowCreator creator = this._windowManager.WindowCollection[i] as ENGToolWindowCreator;
                    if (creator != null)
                    {
                        ENGToolWindow window = creator.Window as ENGToolWindow;
                        if (window != null)
                        {
                            // Only active tool windows are hidden, through their creator; inactive
                            // ones are left as they are.
                            if (window.Active)
                            {
                                creator.Hide();
                            }
                        }
                    }
                }
            }
        }
        #endregion XMLLogPathHandling

        /// <summary>
        /// Displays status if the current window is a document window
        /// </summary>
        protected void ShowActiveStatusBar(bool fullScreenMode)
        {
            if (this.statusBarManager != null)
            {
                this.statusBarManager.FullScreenMode = fullScreenMode;
            }
        }

        protected void HideToolBars()
        {
            this._dotNetBarManager.HideAllToolbars();
        }
        #endregion UserCodeAfterInitializeEngFrameWindow
    }
}
