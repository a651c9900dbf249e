namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	using Callalor.DDP.DesktopFoundationLayer.Exceptions;
	using Callalor.DDP.DesktopServices.ConfigurationFileManager;
	using Callalor.DDP.DesktopServices.DesktopLayoutManager;
	using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
	using Callalor.DDP.DesktopServices.DocumentWindowManager;
	using Callalor.DDP.EngineeringDesktop.FrameWindow;
	using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
	using Callalor.DDP.FoundationObjects.Exceptions;
	using Callalor.DDP.FoundationObjects.Services;

	using Syncfusion.Runtime.Serialization;

	#region ENGDesktopLayoutManager
	/// <summary>
	/// The desktop layout manager of the Engineering Desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// A layout is where the tool windows are (docked, floating, shown or hidden) and how the tabbed
	/// document windows are grouped. Each layout is a file "&lt;layout id&gt;.xml" in the folder of
	/// the active perspective below the layout directory of the desktop. The desktop keeps a default
	/// layout (saved at the first start, used by the reset of the tool window layout), the last
	/// layout (saved at shutdown, applied at the next start) and the same two for the full-screen
	/// mode.
	/// </remarks>
	public class ENGDesktopLayoutManager : IDesktopLayoutManager
	{
		#region Public methods

		/// <summary>Id of the layout saved at the first start.</summary>
		public static readonly string DefaultLayoutID = "_Default";

		/// <summary>Id of the full-screen layout saved the first time full-screen mode is entered.</summary>
		public static readonly string DefaultFullScreenLayoutID = "_DefaultFullScreen";

		/// <summary>Id of the layout saved at shutdown and when full-screen mode is entered.</summary>
		public static readonly string LastLayoutID = "_Latest";

		/// <summary>Id of the full-screen layout saved when full-screen mode is left.</summary>
		public static readonly string LastFullScreenLayoutID = "_LatestFullScreen";

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frameWindow">The frame window whose layout is managed.</param>
		public ENGDesktopLayoutManager(ENGFrameWindow frameWindow)
		{
			_frameWindow = frameWindow;
			ServiceManager.GetInstance().RegisterService(DesktopLayoutManagerService.GUID, this);
		}

		/// <summary>
		/// Set when the user logs off or the system shuts down.
		/// </summary>
		public static bool UserLogOff
		{
			get{return _userLogOff;}
			set{_userLogOff = value;}
		}

		/// <summary>
		/// The id of the layout in use.
		/// </summary>
		public string LayoutID
		{
			get{return _layoutID;}
			set{_layoutID = value;}
		}

		/// <summary>
		/// Creates the layout folder of the active perspective.
		/// </summary>
		public void Initialize()
		{
			string directory = GetLayoutDirectory();
			if (directory != null && !Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
		}

		/// <summary>
		/// Tells whether a layout has been saved.
		/// </summary>
		/// <param name="layoutID">The layout id.</param>
		/// <param name="inActivePerspective">True to look in the folder of the active perspective, false for the default perspective.</param>
		/// <param name="checkContent">True to count an empty file as missing.</param>
		public bool CheckIfLayoutExists(string layoutID, bool inActivePerspective, bool checkContent)
		{
			string fileName = GetLayoutFileName(layoutID, inActivePerspective);
			if (fileName == null || !File.Exists(fileName))
			{
				return false;
			}
			return !checkContent || new FileInfo(fileName).Length > 0;
		}

		/// <summary>
		/// Saves the layout as the default layout, unless a default layout exists.
		/// </summary>
		public void SaveDefaultLayout(string layoutID)
		{
			if (!CheckIfLayoutExists(layoutID, true, true))
			{
				((IDesktopLayoutManager)this).SaveCurrentLayout(layoutID);
			}
		}

		/// <summary>
		/// Applies the layout the start sequence set in <see cref="LayoutID"/> (the last layout),
		/// if layouts are restored and it exists.
		/// </summary>
		/// <returns>False when the desktop cannot go on.</returns>
		public bool ApplyLayoutFromStartSequence()
		{
			try
			{
				if (_frameWindow.ConfigurationFileLoader.RestoreLayout && CheckIfLayoutExists(_layoutID, true, true))
				{
					ApplyLayout(_layoutID);
				}
			}
			catch (Exception exception)
			{
				// A damaged layout file leaves the configured layout in place.
				ExceptionReport.DoReport(new DesktopLayoutManagerException(exception));
			}
			return true;
		}

		/// <summary>
		/// Takes the applied layout over into the tool windows.
		/// </summary>
		public void FinalizeLayout()
		{
			ENGWindowManager windowManager = _frameWindow.WindowManager;
			if (windowManager != null)
			{
				windowManager.SynchronizeToolWindows();
			}
		}

		/// <summary>
		/// Saves the current state into a layout that exists (e.g. after an application was unloaded).
		/// </summary>
		public void UpdateLayoutInfos(string layoutID)
		{
			if (!string.IsNullOrEmpty(layoutID) && CheckIfLayoutExists(layoutID, true, false))
			{
				((IDesktopLayoutManager)this).SaveCurrentLayout(layoutID);
			}
		}

		/// <summary>
		/// Applies the layout of the screen mode just entered: the stored layout, or for a
		/// full-screen layout never stored the default full-screen layout. The toolbars and the
		/// full-screen toolbar follow the mode.
		/// </summary>
		public void RestoreLayoutForScreenChange(string layoutID)
		{
			_layoutID = layoutID;
			if (CheckIfLayoutExists(layoutID, true, true))
			{
				ApplyLayout(layoutID);
			}
			else if (layoutID == LastFullScreenLayoutID && CheckIfLayoutExists(DefaultFullScreenLayoutID, true, true))
			{
				ApplyLayout(DefaultFullScreenLayoutID);
			}
			else if (layoutID == LastLayoutID && CheckIfLayoutExists(DefaultLayoutID, true, true))
			{
				ApplyLayout(DefaultLayoutID);
			}

			bool fullScreen = _frameWindow.InFullScreenMode;
			if (!fullScreen && _frameWindow.GuiBarManager != null)
			{
				_frameWindow.GuiBarManager.ShowAllToolbars();
			}
			if (_frameWindow.WindowManager != null)
			{
				_frameWindow.WindowManager.ShowFullScreenToolbar(fullScreen);
			}
		}

		/// <summary>
		/// Applies a saved layout: the tool windows are placed as stored and, in tabbed MDI, the
		/// tab groups are formed again.
		/// </summary>
		/// <returns>False when the layout does not exist.</returns>
		public bool ApplyLayout(string layoutID)
		{
			string fileName = GetLayoutFileName(layoutID, true);
			ENGWindowManager windowManager = _frameWindow.WindowManager;
			if (fileName == null || !File.Exists(fileName) || windowManager == null)
			{
				return false;
			}
			AppStateSerializer serializer = new AppStateSerializer(SerializeMode.XMLFile, fileName);
			_frameWindow.SuspendFramePaint();
			try
			{
				if (windowManager.DockingManager != null)
				{
					windowManager.DockingManager.ENGLoadDockState(serializer);
				}
				if (windowManager.IsTabbedMDI)
				{
					windowManager.TabbedMDIManager.ENGLoadTabGroupStates(serializer);
				}
				windowManager.SynchronizeToolWindows();
			}
			finally
			{
				_frameWindow.ResumeFramePaint();
			}
			_layoutID = layoutID;
			return true;
		}

		#endregion

		#region IDesktopLayoutManager

		/// <summary>
		/// Saves the current layout under an id.
		/// </summary>
		void IDesktopLayoutManager.SaveCurrentLayout(string layoutID)
		{
			// The default layout may be saved from a worker thread; the controls are read on
			// their own thread.
			if (_frameWindow.InvokeRequired)
			{
				_frameWindow.Invoke(new SaveLayoutDelegate(SaveLayout), new object[] { layoutID });
				return;
			}
			SaveLayout(layoutID);
		}

		/// <summary>
		/// Resets the menu bar and the toolbars: every toolbar is shown again in its place.
		/// </summary>
		void IDesktopLayoutManager.ResetMenuAndToolbarLayout()
		{
			if (_frameWindow.GuiBarManager != null)
			{
				_frameWindow.GuiBarManager.ShowAllToolbars();
				_frameWindow.GuiBarManager.RefreshDockSites();
			}
		}

		/// <summary>
		/// Returns the tool windows to the default layout of the current screen mode.
		/// </summary>
		void IDesktopLayoutManager.ResetToolWindowLayout()
		{
			string layoutID = _frameWindow.InFullScreenMode ? DefaultFullScreenLayoutID : DefaultLayoutID;
			if (!ApplyLayout(layoutID) && _frameWindow.WindowManager != null)
			{
				_frameWindow.WindowManager.RestoreDefaultActiveStateOfToolWindows();
			}
		}

		#endregion

		#region Private methods

		private delegate void SaveLayoutDelegate(string layoutID);

		private void SaveLayout(string layoutID)
		{
			string fileName = GetLayoutFileName(layoutID, true);
			ENGWindowManager windowManager = _frameWindow.WindowManager;
			if (fileName == null || windowManager == null)
			{
				return;
			}
			try
			{
				string directory = Path.GetDirectoryName(fileName);
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
				// Only the current state is written, whatever the former file held: the serializer
				// would read it first.
				File.Delete(fileName);
				AppStateSerializer serializer = new AppStateSerializer(SerializeMode.XMLFile, fileName);
				if (windowManager.DockingManager != null)
				{
					windowManager.DockingManager.ENGSaveDockState(serializer);
				}
				if (windowManager.IsTabbedMDI)
				{
					windowManager.TabbedMDIManager.ENGSaveTabGroupStates(serializer);
				}
				serializer.PersistNow();
			}
			catch (Exception exception)
			{
				throw new DesktopLayoutManagerException(exception);
			}
		}

		/// <summary>
		/// The layout folder of the active (or the default) perspective; null without a
		/// configuration file manager.
		/// </summary>
		private static string GetLayoutDirectory(bool inActivePerspective)
		{
			IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configurationFileManager == null || string.IsNullOrEmpty(configurationFileManager.LayoutDirectoryPath))
			{
				return null;
			}
			string perspectiveID = PerspectivesConstants.DefaultPerspectiveID;
			ENGPerspectiveManager perspectiveManager = ServiceManager.GetInstance().QueryService(PerspectiveManagerService.GUID) as ENGPerspectiveManager;
			if (inActivePerspective && perspectiveManager != null && !string.IsNullOrEmpty(perspectiveManager.ActivePerspective))
			{
				perspectiveID = perspectiveManager.ActivePerspective;
			}
			return Path.Combine(configurationFileManager.LayoutDirectoryPath, perspectiveID);
		}

		private static string GetLayoutDirectory()
		{
			return GetLayoutDirectory(true);
		}

		private static string GetLayoutFileName(string layoutID, bool inActivePerspective)
		{
			string directory = GetLayoutDirectory(inActivePerspective);
			return directory == null ? null : Path.Combine(directory, layoutID + ".xml");
		}

		#endregion

		#region Private fields
		private static bool _userLogOff;
		private readonly ENGFrameWindow _frameWindow;
		private string _layoutID = LastLayoutID;
		#endregion
	}
	#endregion
}
