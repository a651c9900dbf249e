namespace Callalor.DDP.EngineeringDesktop
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;

	using Callalor.DDP.BarInterface;
	using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
	using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
	using Callalor.DDP.DesktopFoundationLayer.Exceptions;
	using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
	using Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation;
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.DesktopObjects.Actions;
	using Callalor.DDP.DesktopObjects.DesktopObjectPools;
	using Callalor.DDP.DesktopServices.ConfigurationFileManager;
	using Callalor.DDP.DesktopServices.DesktopFrameManager;
	using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
	using Callalor.DDP.DesktopServices.DocumentWindowManager;
	using Callalor.DDP.EngineeringDesktop.FrameWindow;
	using Callalor.DDP.FoundationObjects.Exceptions;
	using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Loader of the configuration files of the Engineering Desktop. It reads the desktop's
	/// configuration file (e.g. DDP.ENGConfig.xml): its settings, and the desktop-object pools
	/// of the frame with their actions, menus, toolbars, windows and status bar. It sets up the
	/// GUI of the frame from them and restores the frame settings saved at the last shutdown.
	/// The loading sequence files are read through the base class.
	/// </summary>
	/// <remarks>
	/// <code>
	/// &lt;ENGConfig RestoreLayout="true" DefaultMDIWindowState="Maximized"&gt;
	///   &lt;OptionsSettings&gt; ... frame settings of a first start ... &lt;/OptionsSettings&gt;
	///   &lt;DesktopObjectPool Name="..."&gt; ... desktop objects ... &lt;/DesktopObjectPool&gt;
	/// &lt;/ENGConfig&gt;
	/// </code>
	/// </remarks>
	public class ENGConfigurationFileLoader : DFLConfigurationFileLoader
	{
		#region constants

		/// <summary>
		/// Persistence section of the frame settings (written by ENGFrameWindow.SaveFrameSettings).
		/// </summary>
		private const string FrameSettingsSection = "0D0157BF-69A0-472f-96DA-6767299AF878";

		private const string ExitActionName = "FileExit";
		private const string FullScreenActionName = "ViewFullScreen";
		private const string NewDesktopWindowActionName = "WindowNewDesktopWindow";
		private const string ShowFloatingWindowsActionName = "WindowShowFloatingWindows";

		#endregion constants

		#region attributes

		private readonly DFLPersistenceManager _persistenceManager;
		private readonly string _configFile;
		private readonly List<DesktopObjectPool> _desktopObjectPools = new List<DesktopObjectPool>();
		private ENGFrameWindow _frameWindow;
		private XmlElement _defaultFrameSettings;
		private Rectangle? _restoredBounds;
		private FormWindowState? _restoredWindowState;

		#endregion attributes

		#region Instantiating

		/// <summary>
		/// Creates the loader of a desktop.
		/// </summary>
		/// <param name="persistenceManager">The persistence manager of the desktop (frame settings).</param>
		/// <param name="loadingSequenceFile">The loading sequence file, e.g. DDP.ENGLoadingSequence.xml.</param>
		/// <param name="loadingSequenceWildcard">The wildcard of the further loading sequence files.</param>
		/// <param name="configFile">The configuration file, e.g. DDP.ENGConfig.xml.</param>
		/// <param name="useSpecificLoadingSequences">Whether the files of the wildcard are read too.</param>
		public ENGConfigurationFileLoader(DFLPersistenceManager persistenceManager, string loadingSequenceFile, string loadingSequenceWildcard, string configFile, bool useSpecificLoadingSequences)
			: base(loadingSequenceFile, loadingSequenceWildcard, useSpecificLoadingSequences)
		{
			_persistenceManager = persistenceManager;
			_configFile = configFile;
		}

		#endregion Instantiating

		#region properties

		/// <summary>
		/// The desktop-object pools read from the configuration file, in file order.
		/// </summary>
		public IList<DesktopObjectPool> DesktopObjectPools
		{
			get { return _desktopObjectPools.AsReadOnly(); }
		}

		#endregion properties

		#region DFLConfigurationFileLoader

		/// <summary>
		/// Called when all managers exist: remembers the frame window of the desktop.
		/// </summary>
		public override void Initialize(IDesktopFrameManager desktopFrameManager)
		{
			base.Initialize(desktopFrameManager);
			_frameWindow = ((DFLDesktopFrameManager)desktopFrameManager).FrameWindow as ENGFrameWindow;
		}

		/// <summary>
		/// Reads the configuration file: the settings, then the desktop-object pools, which are
		/// created through the desktop-object pool manager. The frame's own actions are connected
		/// and the saved position and state of the frame are restored.
		/// </summary>
		public override void LoadConfigurationSettings()
		{
			IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			string fileName = (configurationFileManager != null) ? configurationFileManager.GetConfigurationFile(_configFile) : null;
			if (fileName == null)
			{
				throw new ConfigFileException(_configFile);
			}

			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(fileName);
			}
			catch (XmlException e)
			{
				throw new ConfigFileException(e);
			}
			XmlElement root = document.DocumentElement;
			if (root.HasAttribute("RestoreLayout"))
			{
				this.RestoreLayout = XmlConvert.ToBoolean(root.GetAttribute("RestoreLayout"));
			}
			if (root.HasAttribute("DefaultMDIWindowState"))
			{
				this.DefaultMDIWindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), root.GetAttribute("DefaultMDIWindowState"), true);
			}
			_defaultFrameSettings = root.SelectSingleNode("OptionsSettings") as XmlElement;

			IDesktopObjectPoolManager desktopObjectPoolManager = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
			foreach (XmlNode node in root.ChildNodes)
			{
				XmlElement poolElement = node as XmlElement;
				if (poolElement == null || poolElement.Name != "DesktopObjectPool")
				{
					continue;
				}
				DesktopObjectPool desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
				using (XmlReader reader = XmlReader.Create(new StringReader(poolElement.OuterXml)))
				{
					reader.MoveToContent();
					desktopObjectPool.Load(reader);
				}
				desktopObjectPoolManager.CreateDesktopObjectPool(desktopObjectPool);
				_desktopObjectPools.Add(desktopObjectPool);
			}

			// The status bars are shown by the status bar manager at the end of the start-up.
			DFLStatusbarManager statusbarManager = ServiceManager.GetInstance().QueryService(DFLStatusbarManager.GUID) as DFLStatusbarManager;
			if (statusbarManager != null)
			{
				foreach (DesktopObjectPool desktopObjectPool in _desktopObjectPools)
				{
					statusbarManager.AddStatusbars(desktopObjectPool);
				}
			}

			ConnectFrameActions();
			RestoreFrameSettings();
		}

		/// <summary>
		/// Builds the menu bar (groups of style MainMenu) and the toolbars (style Toolbar) of the
		/// desktop-object pools through the bar manager of the frame, and applies the saved MDI
		/// style.
		/// </summary>
		public override void SetUpGUI(bool createMenus, bool createToolbars)
		{
			IBarGUIManager barManager = (_frameWindow != null) ? _frameWindow.GuiBarManager : null;
			if (barManager != null)
			{
				foreach (DesktopObjectPool desktopObjectPool in _desktopObjectPools)
				{
					foreach (DesktopObject child in desktopObjectPool)
					{
						ActionGroup actionGroup = child as ActionGroup;
						if (actionGroup == null)
						{
							continue;
						}
						if ((createMenus && actionGroup.Style == ActionGroupStyle.MainMenu)
							|| (createToolbars && actionGroup.Style == ActionGroupStyle.Toolbar))
						{
							barManager.CreateBar(actionGroup);
						}
					}
				}
			}
			RestoreMDIStyle();
		}

		#endregion DFLConfigurationFileLoader

		#region frame actions

		/// <summary>
		/// Connects the actions of the frame window, found by name in the pools.
		/// </summary>
		private void ConnectFrameActions()
		{
			CommandAction exitAction = FindAction(ExitActionName) as CommandAction;
			if (exitAction != null)
			{
				exitAction.Click += new EventHandler(OnExit);
			}
			ToggleStateAction fullScreenAction = FindAction(FullScreenActionName) as ToggleStateAction;
			if (fullScreenAction != null)
			{
				fullScreenAction.CurrentStateChanged += new EventHandler(OnFullScreenStateChanged);
			}
			CommandAction newDesktopWindowAction = FindAction(NewDesktopWindowActionName) as CommandAction;
			if (newDesktopWindowAction != null)
			{
				newDesktopWindowAction.Click += new EventHandler(OnNewDesktopWindow);
			}
			ToggleStateAction showFloatingWindowsAction = FindAction(ShowFloatingWindowsActionName) as ToggleStateAction;
			if (showFloatingWindowsAction != null)
			{
				showFloatingWindowsAction.CurrentStateChanged += new EventHandler(OnShowFloatingWindowsStateChanged);
			}
		}

		private DesktopObject FindAction(string name)
		{
			foreach (DesktopObjectPool desktopObjectPool in _desktopObjectPools)
			{
				DesktopObject action = desktopObjectPool.FindChild(name);
				if (action != null)
				{
					return action;
				}
			}
			return null;
		}

		private void OnExit(object sender, EventArgs e)
		{
			if (_frameWindow != null)
			{
				_frameWindow.Close();
			}
		}

		private void OnFullScreenStateChanged(object sender, EventArgs e)
		{
			ToggleStateAction action = (ToggleStateAction)sender;
			if (_frameWindow != null && _frameWindow.FullScreen != action.CurrentState)
			{
				_frameWindow.FullScreen = action.CurrentState;
			}
		}

		private void OnNewDesktopWindow(object sender, EventArgs e)
		{
			ENGFrameWindow.StartNewDDMainWindow(null);
		}

		private void OnShowFloatingWindowsStateChanged(object sender, EventArgs e)
		{
			if (_frameWindow != null && _frameWindow.WindowManager != null)
			{
				_frameWindow.ShowFloatingWindows(((ToggleStateAction)sender).CurrentState);
			}
		}

		#endregion frame actions

		#region frame settings

		/// <summary>
		/// Reads the frame settings saved at the last shutdown; before any was saved (first start)
		/// those of the configuration file, or null when it has none.
		/// </summary>
		private XmlDocument ReadFrameSettings()
		{
			string settings = _persistenceManager.RestoreXMLInfo(FrameSettingsSection);
			if (string.IsNullOrEmpty(settings))
			{
				if (_defaultFrameSettings == null)
				{
					return null;
				}
				settings = _defaultFrameSettings.OuterXml;
			}
			XmlDocument document = new XmlDocument();
			document.LoadXml(settings);
			return document;
		}

		/// <summary>
		/// Gives the frame the position and window state saved at the last shutdown, when it is
		/// loaded (after the form has scaled itself). Empty values (saved while the layout is not
		/// restored) leave the frame as it is.
		/// </summary>
		private void RestoreFrameSettings()
		{
			XmlDocument settings = ReadFrameSettings();
			if (settings == null || _frameWindow == null || !this.RestoreLayout)
			{
				return;
			}
			XmlElement position = settings.SelectSingleNode("OptionsSettings/Position") as XmlElement;
			int left, top, width, height;
			if (position != null
				&& int.TryParse(position.GetAttribute("left"), NumberStyles.Integer, CultureInfo.InvariantCulture, out left)
				&& int.TryParse(position.GetAttribute("top"), NumberStyles.Integer, CultureInfo.InvariantCulture, out top)
				&& int.TryParse(position.GetAttribute("width"), NumberStyles.Integer, CultureInfo.InvariantCulture, out width)
				&& int.TryParse(position.GetAttribute("height"), NumberStyles.Integer, CultureInfo.InvariantCulture, out height)
				&& width > 0 && height > 0)
			{
				_restoredBounds = new Rectangle(left, top, width, height);
			}
			XmlNode windowState = settings.SelectSingleNode("OptionsSettings/WindowState");
			if (windowState != null && windowState.InnerText.Length > 0)
			{
				FormWindowState state = (FormWindowState)Enum.Parse(typeof(FormWindowState), windowState.InnerText, true);
				if (state != FormWindowState.Minimized)
				{
					_restoredWindowState = state;
				}
			}
			_frameWindow.Load += new EventHandler(FrameWindow_Load);
		}

		private void FrameWindow_Load(object sender, EventArgs e)
		{
			_frameWindow.Load -= new EventHandler(FrameWindow_Load);
			if (_restoredBounds.HasValue)
			{
				_frameWindow.StartPosition = FormStartPosition.Manual;
				_frameWindow.Bounds = _restoredBounds.Value;
			}
			if (_restoredWindowState.HasValue)
			{
				_frameWindow.WindowState = _restoredWindowState.Value;
			}
		}

		/// <summary>
		/// Gives the document window manager the MDI style saved at the last shutdown (1 = simple
		/// MDI, 0 = tabbed MDI).
		/// </summary>
		private void RestoreMDIStyle()
		{
			XmlDocument settings = ReadFrameSettings();
			IDocumentWindowManager documentWindowManager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			if (settings == null || documentWindowManager == null || !this.RestoreLayout)
			{
				return;
			}
			XmlNode mdiStyle = settings.SelectSingleNode("OptionsSettings/MDIStyle");
			if (mdiStyle == null)
			{
				return;
			}
			DocumentWindowMDIStyle style = (mdiStyle.InnerText == "1") ? DocumentWindowMDIStyle.SimpleMDI : DocumentWindowMDIStyle.TabbedMDI;
			if (documentWindowManager.MDIStyle != style)
			{
				documentWindowManager.MDIStyle = style;
			}
		}

		#endregion frame settings
	}
}
