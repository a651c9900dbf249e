[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;

	using Callalor.DDP.Constants;
	using Callalor.DDP.DesktopFoundationLayer.FocusHook;
	using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.DesktopObjects.Actions;
	using Callalor.DDP.DesktopObjects.DesktopObjectPools;
	using Callalor.DDP.DesktopObjects.Windows;
	using Callalor.DDP.DesktopServices.DocumentWindowManager;
	using Callalor.DDP.DesktopServices.PersistenceManager;
	using Callalor.DDP.DesktopServices.ToolWindowManager;
	using Callalor.DDP.EngineeringDesktop.FrameWindow;
	using Callalor.DDP.FoundationObjects;
	using Callalor.DDP.FoundationObjects.Exceptions;
	using Callalor.DDP.FoundationObjects.Services;

	using Syncfusion.Windows.Forms.Tools;

	/// <summary>
	/// The window manager of the Engineering Desktop: the document window manager and the tool
	/// window manager of a desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// Document windows are shown as MDI children of the frame window (simple MDI) or as tabs of
	/// the tabbed MDI manager (tabbed MDI); tool windows are docked or floating in the docking
	/// manager. The manager opens, activates and closes the document windows (asking the window and
	/// the listeners of <see cref="Events"/> before a close), keeps the active window, the frame
	/// title and the window list of the Window menu up to date, and shows and hides the tool
	/// windows for the full-screen mode and the "show floating windows" command.
	/// </remarks>
	public class ENGWindowManager : IDocumentWindowManager, IToolWindowManager, IDisposable
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frameWindow">The frame window; its MDI client shows the document windows.</param>
		/// <param name="dockingManager">The docking manager of the tool windows.</param>
		/// <param name="tabbedMDIManager">The tabbed MDI manager of the document windows.</param>
		public ENGWindowManager(ENGFrameWindow frameWindow, ENGDockingManager dockingManager, ENGTabbedMDIManager tabbedMDIManager)
		{
			_frameWindow = frameWindow;
			_dockingManager = dockingManager;
			_tabbedMDIManager = tabbedMDIManager;
			_windowCreatorManager = new WindowCreatorManager(this);
		}

		/// <summary>
		/// The window manager of the current desktop; null before it is registered.
		/// </summary>
		public static ENGWindowManager GetInstance()
		{
			return ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as ENGWindowManager;
		}

		/// <summary>
		/// Registers the manager as document and tool window manager of the desktop and takes over
		/// the windows created before it existed.
		/// </summary>
		public void Initialize()
		{
			ServiceManager.GetInstance().RegisterService(DocumentWindowManagerService.GUID, this);
			ServiceManager.GetInstance().RegisterService(ToolWindowManagerService.GUID, this);

			AttachToDockingManager(_dockingManager);
			_frameWindow.MdiChildActivate += new EventHandler(FrameWindow_MdiChildActivate);
			SubscribeTabbedMDIManager();
			// Documents are tabbed unless the saved frame settings ask for simple MDI.
			MDIStyle = DocumentWindowMDIStyle.TabbedMDI;

			// Windows created while the configuration was loaded, before this manager existed.
			List<Window> pendingWindows = TakePendingWindows();
			_initialized = true;
			foreach (Window window in pendingWindows)
			{
				AddWindow(window);
			}
		}

		/// <summary>
		/// Stops the focus tracking and leaves the frame window, docking and tabbed MDI managers.
		/// </summary>
		public void Dispose()
		{
			_disposed = true;
			_windowCreatorManager.StopFocusHook();
			_frameWindow.MdiChildActivate -= new EventHandler(FrameWindow_MdiChildActivate);
			if (_tabbedMDIManager != null)
			{
				_tabbedMDIManager.ActiveTabFormChanged -= new EventHandler(TabbedMDIManager_ActiveTabFormChanged);
			}
			// The docking manager is kept: the shutdown saves the layout after this.
			UnsubscribeDockingManager();
			if (_fullScreenToolbar != null)
			{
				_fullScreenToolbar.Dispose();
				_fullScreenToolbar = null;
			}
		}

		#region IDocumentWindowManager

		/// <summary>
		/// The events of the document window manager.
		/// </summary>
		public DocumentWindowManagerEvents Events
		{
			get{return _events;}
		}

		/// <summary>
		/// The open document windows, in the order they were opened.
		/// </summary>
		public IDocumentWindowList Documents
		{
			get
			{
				DFLDocumentWindowCollection documents = new DFLDocumentWindowCollection();
				foreach (ENGDocumentWindow window in _openDocuments)
				{
					documents.Add(window);
				}
				return documents;
			}
		}

		/// <summary>
		/// The active document window; setting it activates an open document window.
		/// </summary>
		public DocumentWindow ActiveDocument
		{
			get{return _activeDocument;}
			set
			{
				ENGDocumentWindow window = value as ENGDocumentWindow;
				if (window != null && _openDocuments.Contains(window))
				{
					ActivateDocumentWindow(window);
				}
			}
		}

		/// <summary>
		/// Simple MDI (MDI children) or tabbed MDI (tabs of the tabbed MDI manager).
		/// </summary>
		public DocumentWindowMDIStyle MDIStyle
		{
			get{return _mdiStyle;}
			set
			{
				if (_mdiStyle == value)
				{
					return;
				}
				ENGDocumentWindow activeDocument = _activeDocument;
				_changingMDIStyle = true;
				try
				{
					if (value == DocumentWindowMDIStyle.TabbedMDI)
					{
						_tabbedMDIManager.ENGAttachToMdiContainer(_frameWindow);
					}
					else
					{
						_tabbedMDIManager.ENGDetachFromMdiContainer(_frameWindow, true);
					}
					_mdiStyle = value;
				}
				finally
				{
					_changingMDIStyle = false;
				}
				if (activeDocument != null && _openDocuments.Contains(activeDocument))
				{
					ActivateDocumentWindow(activeDocument);
				}
				if (!_suppressEvents)
				{
					_events.OnMDIStyleChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// While frozen, the window list and the frame title are not updated.
		/// </summary>
		public bool Freeze
		{
			get{return _freeze;}
			set
			{
				if (_freeze == value)
				{
					return;
				}
				_freeze = value;
				_events.OnFreezeChanged(this, new DocumentWindowManagerFreezeEventArgs(value));
				if (!_freeze)
				{
					UpdateFrameTitle();
					_frameWindow.UpdateWindowListManager();
				}
			}
		}

		#endregion IDocumentWindowManager

		#region IToolWindowManager

		/// <summary>
		/// The tool windows of the desktop.
		/// </summary>
		public IToolWindowList ToolWindows
		{
			get{return new ENGToolWindowList(_toolWindows);}
		}

		#endregion IToolWindowManager

		/// <summary>
		/// A document window got the focus.
		/// </summary>
		public event DocumentWindowGotFocusEventHandler DocumentWindowGotFocus;

		/// <summary>
		/// A document window lost the focus.
		/// </summary>
		public event DocumentWindowLostFocusEventHandler DocumentWindowLostFocus;

		/// <summary>
		/// A tool window got the focus.
		/// </summary>
		public event ToolWindowGotFocusEventHandler ToolWindowGotFocus;

		/// <summary>
		/// A tool window lost the focus.
		/// </summary>
		public event ToolWindowLostFocusEventHandler ToolWindowLostFocus;

		#endregion Public methods

		#region Internal methods (frame window)

		/// <summary>
		/// The frame window of the desktop.
		/// </summary>
		internal ENGFrameWindow FrameWindow
		{
			get{return _frameWindow;}
		}

		/// <summary>
		/// While set (during the start), the manager's events are not raised.
		/// </summary>
		internal bool SuppressEvents
		{
			get{return _suppressEvents;}
			set{_suppressEvents = value;}
		}

		/// <summary>
		/// Keeps track of the focus of the windows.
		/// </summary>
		internal WindowCreatorManager WindowCreatorManager
		{
			get{return _windowCreatorManager;}
		}

		/// <summary>
		/// The creators of the tool windows.
		/// </summary>
		internal ArrayList WindowCollection
		{
			get{return _windowCollection;}
		}

		/// <summary>
		/// True in tabbed MDI.
		/// </summary>
		internal bool IsTabbedMDI
		{
			get{return _mdiStyle == DocumentWindowMDIStyle.TabbedMDI;}
		}

		/// <summary>
		/// The active document window; null when no document is open.
		/// </summary>
		internal ENGDocumentWindow ActiveDocumentWindow
		{
			get{return _activeDocument;}
		}

		/// <summary>
		/// The open document windows in the order they were opened.
		/// </summary>
		internal IList<ENGDocumentWindow> OpenDocuments
		{
			get{return _openDocuments.AsReadOnly();}
		}

		/// <summary>
		/// The docking manager of the tool windows.
		/// </summary>
		internal ENGDockingManager DockingManager
		{
			get{return _dockingManager;}
		}

		/// <summary>
		/// The tabbed MDI manager of the document windows.
		/// </summary>
		internal ENGTabbedMDIManager TabbedMDIManager
		{
			get{return _tabbedMDIManager;}
		}

		/// <summary>
		/// Leaves the docking manager (it is being replaced).
		/// </summary>
		internal void DetachFromDockingManager()
		{
			if (_dockingManager == null)
			{
				return;
			}
			UnsubscribeDockingManager();
			foreach (object creator in _windowCollection)
			{
				ENGToolWindowCreator toolWindowCreator = creator as ENGToolWindowCreator;
				if (toolWindowCreator != null)
				{
					toolWindowCreator.Detach();
				}
			}
			_dockingManager = null;
		}

		/// <summary>
		/// Uses a (new) docking manager; the tool windows are placed in it again.
		/// </summary>
		internal void AttachToDockingManager(ENGDockingManager dockingManager)
		{
			_dockingManager = dockingManager;
			if (_dockingManager == null)
			{
				return;
			}
			_dockingManager.DockStateChanged += new EventHandler<DockStateChangeEventArgs>(DockingManager_DockStateChanged);
			_dockingManager.DockVisibilityChanged += new EventHandler<DockVisibilityChangedEventArgs>(DockingManager_DockVisibilityChanged);
			_dockingManager.DockControlActivated += new EventHandler<DockActivationChangedEventArgs>(DockingManager_DockControlActivated);
			foreach (object creator in _windowCollection)
			{
				ENGToolWindowCreator toolWindowCreator = creator as ENGToolWindowCreator;
				if (toolWindowCreator != null && toolWindowCreator.ControlHost != null)
				{
					toolWindowCreator.Attach(_dockingManager, _frameWindow);
				}
			}
		}

		/// <summary>
		/// Stores the visibility every tool window has by default (from the configuration), once;
		/// a reset of the tool window layout returns to it.
		/// </summary>
		internal void AddDefaultActiveStateOfToolWindows()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			foreach (ENGToolWindow window in _toolWindows)
			{
				string stored = persistenceManager.RestoreParameterInfo(ToolWindowSectionID, window.GUID, string.Empty);
				if (string.IsNullOrEmpty(stored))
				{
					persistenceManager.SaveParameterInfo(ToolWindowSectionID, window.GUID, window.Visible.ToString());
				}
			}
		}

		/// <summary>
		/// Gives the tool windows the visibility stored by AddDefaultActiveStateOfToolWindows.
		/// </summary>
		internal void RestoreDefaultActiveStateOfToolWindows()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			foreach (ENGToolWindow window in _toolWindows)
			{
				string stored = persistenceManager.RestoreParameterInfo(ToolWindowSectionID, window.GUID, string.Empty);
				bool visible;
				if (bool.TryParse(stored, out visible))
				{
					window.Visible = visible;
				}
			}
		}

		/// <summary>
		/// Last adjustments of the windows at the end of the start: the tool windows take over
		/// where the layout put them, the frame title and window list are updated.
		/// </summary>
		internal void FinalizeWindows()
		{
			SynchronizeToolWindows();
			UpdateFrameTitle();
			_frameWindow.UpdateWindowListManager();
		}

		/// <summary>
		/// Activates the last opened document window when none is active.
		/// </summary>
		internal void CheckLastActiveDocumentWindow()
		{
			if (_activeDocument == null && _openDocuments.Count > 0)
			{
				ActivateDocumentWindow(_openDocuments[_openDocuments.Count - 1]);
			}
		}

		/// <summary>
		/// Activates the windows that had the focus at the last shutdown.
		/// </summary>
		internal void RestoreFocusedWindow()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			string documentGuid = persistenceManager.RestoreParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedDocumentWindow, string.Empty);
			ENGDocumentWindow document = _openDocuments.Find(delegate(ENGDocumentWindow w) { return w.GUID == documentGuid; });
			if (document != null)
			{
				ActivateDocumentWindow(document);
			}
			string windowGuid = persistenceManager.RestoreParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedToolWindow, string.Empty);
			string lastFocused = persistenceManager.RestoreParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedWindow, string.Empty);
			ENGToolWindow toolWindow = _toolWindows.Find(delegate(ENGToolWindow w) { return w.GUID == windowGuid; });
			if (toolWindow != null && toolWindow.Active && lastFocused == windowGuid)
			{
				ActivateToolWindow(toolWindow);
			}
		}

		/// <summary>
		/// Stores which windows have the focus, for the next start.
		/// </summary>
		internal void SaveFocusedWindows()
		{
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager == null)
			{
				return;
			}
			string documentGuid = _activeDocument == null ? string.Empty : _activeDocument.GUID;
			string toolWindowGuid = _activeToolWindow == null ? string.Empty : _activeToolWindow.GUID;
			string lastFocused = (_activeWindow == null) ? string.Empty : _activeWindow.GUID;
			persistenceManager.SaveParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedDocumentWindow, documentGuid);
			persistenceManager.SaveParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedToolWindow, toolWindowGuid);
			persistenceManager.SaveParameterInfo(DDPConstants.RestartInfoSection, DDPConstants.RestartInfoLastFocusedWindow, lastFocused);
		}

		/// <summary>
		/// Shows the title of the active document window in the title of the frame window.
		/// </summary>
		internal void UpdateFrameTitle()
		{
			if (_freeze || _frameWindow.IsDisposed)
			{
				return;
			}
			if (_frameTitle == null)
			{
				_frameTitle = _frameWindow.Text;
			}
			string title = _frameTitle;
			if (_activeDocument != null)
			{
				string documentTitle = ENGDocumentWindowControlHost.GetTitle(_activeDocument);
				title = string.IsNullOrEmpty(title) ? documentTitle : title + " - [" + documentTitle + "]";
			}
			_frameWindow.Text = title;
		}

		/// <summary>
		/// A modal loop starts: the floating tool windows are disabled.
		/// </summary>
		internal void OnApplicationEnterThreadModal()
		{
			EnableFloatingWindows(false);
		}

		/// <summary>
		/// A modal loop ended: the floating tool windows are enabled again.
		/// </summary>
		internal void OnApplicationLeaveThreadModal()
		{
			EnableFloatingWindows(true);
		}

		/// <summary>
		/// Asks every open document window and the listeners whether the documents may close (the
		/// desktop shuts down).
		/// </summary>
		/// <returns>False when one of them refused.</returns>
		internal bool CanCloseDocuments()
		{
			foreach (ENGDocumentWindow window in new List<ENGDocumentWindow>(_openDocuments))
			{
				if (!QueryCloseDocumentWindow(window, true))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Creates the small toolbar window that is shown in full-screen mode; its button ends the
		/// full-screen mode.
		/// </summary>
		internal void AddFullScreenToolbar()
		{
			if (_fullScreenToolbar != null)
			{
				return;
			}
			_fullScreenToolbar = new Form();
			_fullScreenToolbar.Name = "FullScreenToolbar";
			_fullScreenToolbar.Text = "Full Screen";
			_fullScreenToolbar.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			_fullScreenToolbar.ShowInTaskbar = false;
			_fullScreenToolbar.StartPosition = FormStartPosition.Manual;
			_fullScreenToolbar.ControlBox = false;
			_fullScreenToolbar.ClientSize = new Size(140, 28);
			Button closeFullScreen = new Button();
			closeFullScreen.Name = "CloseFullScreen";
			closeFullScreen.Text = "Close Full Screen";
			closeFullScreen.Dock = DockStyle.Fill;
			closeFullScreen.Click += new EventHandler(CloseFullScreen_Click);
			_fullScreenToolbar.Controls.Add(closeFullScreen);
		}

		/// <summary>
		/// Shows the full-screen toolbar at the top right of the frame window, or hides it.
		/// </summary>
		internal void ShowFullScreenToolbar(bool show)
		{
			if (_fullScreenToolbar == null)
			{
				return;
			}
			if (show)
			{
				Rectangle frame = _frameWindow.Bounds;
				_fullScreenToolbar.Location = new Point(frame.Right - _fullScreenToolbar.Width - 20, frame.Top + 40);
				if (!_fullScreenToolbar.Visible)
				{
					_fullScreenToolbar.Show(_frameWindow);
				}
			}
			else
			{
				_fullScreenToolbar.Hide();
			}
		}

		/// <summary>
		/// Shows or hides the floating tool windows ("Window" menu); their Visible state is kept.
		/// </summary>
		internal void ShowFloatingWindows(bool show)
		{
			_showFloatingWindows = show;
			foreach (ENGToolWindow window in _toolWindows)
			{
				if (window.Creator == null || window.Creator.ControlHost == null || _dockingManager == null)
				{
					continue;
				}
				Form floatingForm = _dockingManager.GetFloatingForm(window.Creator.ControlHost);
				if (floatingForm != null && window.Active)
				{
					floatingForm.Visible = show;
				}
			}
		}

		/// <summary>
		/// The size of the MDI container changed.
		/// </summary>
		internal void OnMdiContainerSizeChanged()
		{
			if (!_suppressEvents)
			{
				_events.OnMDIContainerSizeChanged(this);
			}
		}

		/// <summary>
		/// Activates the next open document window (Ctrl+Tab).
		/// </summary>
		internal void ActivateNextWindow()
		{
			ActivateDocumentByOffset(1);
		}

		/// <summary>
		/// Activates the previous open document window (Ctrl+Shift+Tab).
		/// </summary>
		internal void ActivatePreviousWindow()
		{
			ActivateDocumentByOffset(-1);
		}

		#endregion Internal methods (frame window)

		#region Internal methods (windows)

		/// <summary>
		/// Registers a document or tool window with the window manager of its desktop. A window
		/// created before the manager was initialized is kept until Initialize.
		/// </summary>
		internal static void RegisterWindow(Window window)
		{
			ENGWindowManager windowManager = GetInstance();
			if (windowManager != null && windowManager._initialized && !windowManager._disposed)
			{
				windowManager.AddWindow(window);
				return;
			}
			string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId() ?? string.Empty;
			lock (_pendingWindows)
			{
				List<Window> windows;
				if (!_pendingWindows.TryGetValue(desktopId, out windows))
				{
					windows = new List<Window>();
					_pendingWindows.Add(desktopId, windows);
				}
				windows.Add(window);
			}
		}

		/// <summary>
		/// Opens a document window: its form is created and shown, the listeners are told, and the
		/// window becomes the active one. An open window is only activated.
		/// </summary>
		internal void OpenDocumentWindow(ENGDocumentWindow window)
		{
			if (_openDocuments.Contains(window))
			{
				ActivateDocumentWindow(window);
				return;
			}
			if (!_documentWindows.Contains(window))
			{
				_documentWindows.Add(window);
			}
			ENGDocumentWindowControlHost controlHost = new ENGDocumentWindowControlHost(window, this);
			window.ControlHost = controlHost;
			_openDocuments.Add(window);
			_opening = true;
			try
			{
				if (IsTabbedMDI)
				{
					// The tab shows the form's content; the form itself stays hidden.
					_tabbedMDIManager.AttachMdiChild(controlHost);
					_tabbedMDIManager.ENGSetTooltip(controlHost, window.ToolTipText.Text);
				}
				else
				{
					controlHost.MdiParent = _frameWindow;
					controlHost.Show();
				}
			}
			finally
			{
				_opening = false;
			}
			_windowCreatorManager.AddObservedWindow(controlHost, window);
			window.SetOpened(true);
			if (!_suppressEvents)
			{
				_events.OnDocumentWindowOpened(this, new DocumentWindowManagerEventArgs(window));
			}
			ActivateDocumentWindow(window);
			_frameWindow.UpdateWindowListManager();
		}

		/// <summary>
		/// Asks the window and the listeners whether a document window may close.
		/// </summary>
		/// <param name="window">The document window.</param>
		/// <param name="shutdown">True while the desktop shuts down.</param>
		/// <returns>True when the window may close.</returns>
		internal bool QueryCloseDocumentWindow(ENGDocumentWindow window, bool shutdown)
		{
			if (!window.QueryClose(shutdown))
			{
				return false;
			}
			DocumentWindowManagerQueryCloseEventArgs args = new DocumentWindowManagerQueryCloseEventArgs(window);
			args.Close = Callalor.DDP.DesktopServices.DocumentWindowManager.CloseDocumentWindow.Ok;
			_events.OnDocumentWindowQueryClose(this, args);
			return args.Close == Callalor.DDP.DesktopServices.DocumentWindowManager.CloseDocumentWindow.Ok;
		}

		/// <summary>
		/// Closes an open document window after asking the window and the listeners.
		/// </summary>
		/// <returns>False when the close was refused.</returns>
		internal bool CloseDocumentWindow(ENGDocumentWindow window, bool shutdown)
		{
			if (!_openDocuments.Contains(window))
			{
				return true;
			}
			if (!QueryCloseDocumentWindow(window, shutdown))
			{
				return false;
			}
			CloseDocumentWindowHost(window);
			return true;
		}

		/// <summary>
		/// Activates an open document window.
		/// </summary>
		internal void ActivateDocumentWindow(ENGDocumentWindow window)
		{
			ENGDocumentWindowControlHost controlHost = window.ControlHost;
			if (controlHost == null || controlHost.IsDisposed)
			{
				return;
			}
			if (IsTabbedMDI)
			{
				_tabbedMDIManager.ActivateTab(controlHost);
			}
			else if (controlHost.MdiParent != null)
			{
				controlHost.Activate();
			}
			SetActiveDocument(window);
		}

		/// <summary>
		/// A document window is destroyed: it is closed without asking.
		/// </summary>
		internal void UnregisterDocumentWindow(ENGDocumentWindow window)
		{
			if (_openDocuments.Contains(window))
			{
				CloseDocumentWindowHost(window);
			}
			_documentWindows.Remove(window);
		}

		/// <summary>
		/// The form of a document window was activated (simple MDI) or got the focus (tabbed MDI).
		/// </summary>
		internal void OnDocumentHostActivated(ENGDocumentWindowControlHost controlHost)
		{
			if (_opening || _closing || _changingMDIStyle)
			{
				return;
			}
			ENGDocumentWindow window = controlHost.DocumentWindow;
			if (_openDocuments.Contains(window))
			{
				SetActiveDocument(window);
				SetActiveWindow(window);
			}
		}

		/// <summary>
		/// The form of a document window was closed by the user, after the window agreed.
		/// </summary>
		internal void OnDocumentHostClosed(ENGDocumentWindowControlHost controlHost)
		{
			ENGDocumentWindow window = controlHost.DocumentWindow;
			if (_openDocuments.Contains(window))
			{
				CloseDocumentWindowHost(window);
			}
		}

		/// <summary>
		/// A tool window is destroyed: its control host is removed.
		/// </summary>
		internal void UnregisterToolWindow(ENGToolWindow window)
		{
			if (window.Creator != null)
			{
				_windowCreatorManager.RemoveObservedWindow(window.Creator.ControlHost);
				_windowCollection.Remove(window.Creator);
				window.Creator.Destroy();
			}
			_toolWindows.Remove(window);
			if (_activeToolWindow == window)
			{
				_activeToolWindow = null;
			}
		}

		/// <summary>
		/// Shows a tool window and gives it the focus.
		/// </summary>
		internal void ActivateToolWindow(ENGToolWindow window)
		{
			if (window.Creator == null || window.Creator.ControlHost == null || _dockingManager == null)
			{
				return;
			}
			window.Visible = true;
			_dockingManager.ActivateControl(window.Creator.ControlHost);
			OnToolWindowActivated(window);
		}

		/// <summary>
		/// A tool window got the focus.
		/// </summary>
		internal void OnToolWindowActivated(ENGToolWindow window)
		{
			if (_activeToolWindow == window && _activeWindow == window)
			{
				return;
			}
			_activeToolWindow = window;
			SetActiveWindow(window);
			ToolWindowGotFocusEventHandler handler = ToolWindowGotFocus;
			if (handler != null)
			{
				handler(this, new ToolWindowGotFocusEventArgs());
			}
		}

		/// <summary>
		/// A tool window lost the focus.
		/// </summary>
		internal void OnToolWindowDeactivated(ENGToolWindow window)
		{
			ToolWindowLostFocusEventHandler handler = ToolWindowLostFocus;
			if (handler != null)
			{
				handler(this, new ToolWindowLostFocusEventArgs());
			}
		}

		/// <summary>
		/// The focus hook saw a window get the focus.
		/// </summary>
		/// <param name="info">The GUID of the window.</param>
		internal void OnFocusHookGotFocus(string info)
		{
			ENGDocumentWindow document = _openDocuments.Find(delegate(ENGDocumentWindow w) { return w.GUID == info; });
			if (document != null)
			{
				SetActiveDocument(document);
				SetActiveWindow(document);
				return;
			}
			ENGToolWindow toolWindow = _toolWindows.Find(delegate(ENGToolWindow w) { return w.GUID == info; });
			if (toolWindow != null)
			{
				OnToolWindowActivated(toolWindow);
			}
		}

		/// <summary>
		/// The focus hook saw a window lose the focus.
		/// </summary>
		/// <param name="info">The GUID of the window.</param>
		internal void OnFocusHookLostFocus(string info)
		{
			ENGDocumentWindow document = _openDocuments.Find(delegate(ENGDocumentWindow w) { return w.GUID == info; });
			if (document != null)
			{
				DocumentWindowLostFocusEventHandler handler = DocumentWindowLostFocus;
				if (handler != null)
				{
					handler(this, new DocumentWindowLostFocusEventArgs());
				}
				return;
			}
			ENGToolWindow toolWindow = _toolWindows.Find(delegate(ENGToolWindow w) { return w.GUID == info; });
			if (toolWindow != null)
			{
				OnToolWindowDeactivated(toolWindow);
			}
		}

		/// <summary>
		/// Takes the place and visibility the docking manager gives each tool window over into the
		/// tool windows.
		/// </summary>
		internal void SynchronizeToolWindows()
		{
			if (_dockingManager == null)
			{
				return;
			}
			foreach (ENGToolWindow window in _toolWindows)
			{
				if (window.Creator == null || window.Creator.ControlHost == null)
				{
					continue;
				}
				Control controlHost = window.Creator.ControlHost;
				window.UpdateDockState(!_dockingManager.IsFloating(controlHost), ENGToolWindowCreator.ToDockStyle(_dockingManager.GetDockStyle(controlHost)));
				window.UpdateVisible(_dockingManager.GetDockVisibility(controlHost));
			}
		}

		#endregion Internal methods (windows)

		#region Private methods

		private static List<Window> TakePendingWindows()
		{
			string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId() ?? string.Empty;
			lock (_pendingWindows)
			{
				List<Window> windows;
				if (_pendingWindows.TryGetValue(desktopId, out windows))
				{
					_pendingWindows.Remove(desktopId);
					return windows;
				}
			}
			return new List<Window>();
		}

		/// <summary>
		/// Takes a created window over: a tool window is placed in the docking manager, a document
		/// window marked opened is opened.
		/// </summary>
		private void AddWindow(Window window)
		{
			ENGToolWindow toolWindow = window as ENGToolWindow;
			if (toolWindow != null)
			{
				if (_toolWindows.Contains(toolWindow))
				{
					return;
				}
				_toolWindows.Add(toolWindow);
				ENGToolWindowCreator creator = new ENGToolWindowCreator(toolWindow);
				_windowCollection.Add(creator);
				try
				{
					creator.Create(_dockingManager, _frameWindow);
				}
				catch (Exception exception)
				{
					ExceptionReport.DoReport(exception);
				}
				_windowCreatorManager.AddObservedWindow(creator.ControlHost, toolWindow);
				return;
			}
			ENGDocumentWindow documentWindow = window as ENGDocumentWindow;
			if (documentWindow != null)
			{
				if (!_documentWindows.Contains(documentWindow))
				{
					_documentWindows.Add(documentWindow);
				}
				if (documentWindow.Opened)
				{
					try
					{
						OpenDocumentWindow(documentWindow);
					}
					catch (Exception exception)
					{
						ExceptionReport.DoReport(exception);
					}
				}
			}
		}

		/// <summary>
		/// Closes the form of a document window and tells the listeners; another document window
		/// becomes active.
		/// </summary>
		private void CloseDocumentWindowHost(ENGDocumentWindow window)
		{
			ENGDocumentWindowControlHost controlHost = window.ControlHost;
			int index = _openDocuments.IndexOf(window);
			_openDocuments.Remove(window);
			_closing = true;
			try
			{
				if (controlHost != null)
				{
					_windowCreatorManager.RemoveObservedWindow(controlHost);
					_frameWindow.HandleMicrosoftMDIChildBug(controlHost);
					if (!controlHost.IsDisposed)
					{
						controlHost.CloseByManager();
					}
				}
			}
			finally
			{
				_closing = false;
			}
			window.ControlHost = null;
			window.SetOpened(false);
			if (!_suppressEvents)
			{
				_events.OnDocumentWindowClosed(this, new DocumentWindowManagerEventArgs(window));
			}
			if (_activeDocument == window)
			{
				_activeDocument = null;
				if (_activeWindow == window)
				{
					_activeWindow = null;
				}
				if (_openDocuments.Count > 0)
				{
					ActivateDocumentWindow(_openDocuments[Math.Max(0, Math.Min(index, _openDocuments.Count) - 1)]);
				}
				else
				{
					SetActiveDocument(null);
				}
			}
			_frameWindow.UpdateWindowListManager();
		}

		/// <summary>
		/// Makes a document window the active one and tells the listeners.
		/// </summary>
		private void SetActiveDocument(ENGDocumentWindow window)
		{
			if (_activeDocument == window && _activeWindow == window)
			{
				return;
			}
			ENGDocumentWindow previous = _activeDocument;
			_activeDocument = window;
			if (!_suppressEvents)
			{
				_events.OnActiveDocumentWindowChanged(this, window);
			}
			SetActiveWindow(window);
			if (previous != null && previous != window)
			{
				DocumentWindowLostFocusEventHandler lostHandler = DocumentWindowLostFocus;
				if (lostHandler != null)
				{
					lostHandler(this, new DocumentWindowLostFocusEventArgs());
				}
			}
			if (window != null)
			{
				DocumentWindowGotFocusEventHandler gotHandler = DocumentWindowGotFocus;
				if (gotHandler != null)
				{
					gotHandler(this, new DocumentWindowGotFocusEventArgs());
				}
			}
			UpdateFrameTitle();
			_frameWindow.UpdateWindowListManager();
		}

		/// <summary>
		/// Makes a document or tool window the active window and tells the listeners.
		/// </summary>
		private void SetActiveWindow(Window window)
		{
			if (_activeWindow == window)
			{
				return;
			}
			_activeWindow = window;
			if (!_suppressEvents)
			{
				_events.OnWindowActivated(this, window);
			}
		}

		private void ActivateDocumentByOffset(int offset)
		{
			List<ENGDocumentWindow> documents = GetDocumentsInDisplayOrder();
			if (documents.Count == 0)
			{
				return;
			}
			int index = (_activeDocument == null) ? -1 : documents.IndexOf(_activeDocument);
			if (index < 0)
			{
				index = offset > 0 ? -1 : 0;
			}
			ENGDocumentWindow next = documents[(index + offset + documents.Count) % documents.Count];
			ActivateDocumentWindow(next);
			if (next.ControlHost != null && next.ControlHost.CanFocus)
			{
				next.ControlHost.Focus();
			}
		}

		/// <summary>
		/// The open document windows in the order of the tabs (tabbed MDI) or of opening.
		/// </summary>
		private List<ENGDocumentWindow> GetDocumentsInDisplayOrder()
		{
			List<ENGDocumentWindow> documents = new List<ENGDocumentWindow>();
			if (IsTabbedMDI)
			{
				foreach (Form form in _tabbedMDIManager.TabbedForms)
				{
					ENGDocumentWindowControlHost controlHost = form as ENGDocumentWindowControlHost;
					if (controlHost != null && _openDocuments.Contains(controlHost.DocumentWindow))
					{
						documents.Add(controlHost.DocumentWindow);
					}
				}
			}
			foreach (ENGDocumentWindow window in _openDocuments)
			{
				if (!documents.Contains(window))
				{
					documents.Add(window);
				}
			}
			return documents;
		}

		private void EnableFloatingWindows(bool enable)
		{
			if (_dockingManager == null)
			{
				return;
			}
			foreach (ENGToolWindow window in _toolWindows)
			{
				if (window.Creator != null && window.Creator.ControlHost != null)
				{
					Form floatingForm = _dockingManager.GetFloatingForm(window.Creator.ControlHost);
					if (floatingForm != null)
					{
						floatingForm.Enabled = enable;
					}
				}
			}
		}

		private void UnsubscribeDockingManager()
		{
			if (_dockingManager != null)
			{
				_dockingManager.DockStateChanged -= new EventHandler<DockStateChangeEventArgs>(DockingManager_DockStateChanged);
				_dockingManager.DockVisibilityChanged -= new EventHandler<DockVisibilityChangedEventArgs>(DockingManager_DockVisibilityChanged);
				_dockingManager.DockControlActivated -= new EventHandler<DockActivationChangedEventArgs>(DockingManager_DockControlActivated);
			}
		}

		private void SubscribeTabbedMDIManager()
		{
			if (_tabbedMDIManager != null)
			{
				_tabbedMDIManager.ActiveTabFormChanged += new EventHandler(TabbedMDIManager_ActiveTabFormChanged);
			}
		}

		private void CloseFullScreen_Click(object sender, EventArgs e)
		{
			// Through the full-screen action of the View menu, so that its state follows.
			ToggleStateAction fullScreenAction = FindFrameAction(FullScreenActionName) as ToggleStateAction;
			if (fullScreenAction != null && fullScreenAction.CurrentState)
			{
				fullScreenAction.SetCurrentState(false);
			}
			_frameWindow.FullScreen = false;
		}

		/// <summary>
		/// Finds an action of the frame's desktop objects by name; null when there is none.
		/// </summary>
		private DesktopObject FindFrameAction(string name)
		{
			ENGConfigurationFileLoader configurationFileLoader = _frameWindow.ConfigurationFileLoader as ENGConfigurationFileLoader;
			if (configurationFileLoader != null)
			{
				foreach (DesktopObjectPool desktopObjectPool in configurationFileLoader.DesktopObjectPools)
				{
					DesktopObject action = desktopObjectPool.FindChild(name);
					if (action != null)
					{
						return action;
					}
				}
			}
			return null;
		}

		private void FrameWindow_MdiChildActivate(object sender, EventArgs e)
		{
			ENGDocumentWindowControlHost controlHost = _frameWindow.ActiveMdiChild as ENGDocumentWindowControlHost;
			if (controlHost != null)
			{
				OnDocumentHostActivated(controlHost);
			}
		}

		private void TabbedMDIManager_ActiveTabFormChanged(object sender, EventArgs e)
		{
			ENGDocumentWindowControlHost controlHost = _tabbedMDIManager.ActiveTabForm as ENGDocumentWindowControlHost;
			if (controlHost != null)
			{
				OnDocumentHostActivated(controlHost);
			}
		}

		private ENGToolWindow FindToolWindow(Control controlHost)
		{
			ENGToolWindowControlHost toolWindowControlHost = controlHost as ENGToolWindowControlHost;
			return toolWindowControlHost == null ? null : toolWindowControlHost.ToolWindow;
		}

		private void DockingManager_DockStateChanged(object sender, DockStateChangeEventArgs e)
		{
			ENGToolWindow window = FindToolWindow(e.Control);
			if (window != null)
			{
				window.UpdateDockState(!e.Floating, ENGToolWindowCreator.ToDockStyle(_dockingManager.GetDockStyle(e.Control)));
				if (e.Floating && !_showFloatingWindows)
				{
					Form floatingForm = _dockingManager.GetFloatingForm(e.Control);
					if (floatingForm != null)
					{
						floatingForm.Visible = false;
					}
				}
			}
		}

		private void DockingManager_DockVisibilityChanged(object sender, DockVisibilityChangedEventArgs e)
		{
			ENGToolWindow window = FindToolWindow(e.Control);
			if (window != null && window.Visible != e.Visible)
			{
				window.UpdateVisible(e.Visible);
			}
		}

		private void DockingManager_DockControlActivated(object sender, DockActivationChangedEventArgs e)
		{
			ENGToolWindow window = FindToolWindow(e.Control);
			if (window != null)
			{
				OnToolWindowActivated(window);
			}
		}

		#endregion Private methods

		#region Private fields

		/// <summary>
		/// Persistence section of the tool windows; it holds their default visibility.
		/// </summary>
		internal const string ToolWindowSectionID = "{027ACB65-CAFD-41a7-8D2F-0759E3BECACC}";

		/// <summary>
		/// Name of the full-screen action of the frame (View menu).
		/// </summary>
		private const string FullScreenActionName = "ViewFullScreen";

		/// <summary>
		/// Windows created before the window manager of their desktop was initialized, by desktop id.
		/// </summary>
		private static readonly Dictionary<string, List<Window>> _pendingWindows = new Dictionary<string, List<Window>>();

		private readonly ENGFrameWindow _frameWindow;
		private ENGDockingManager _dockingManager;
		private readonly ENGTabbedMDIManager _tabbedMDIManager;
		private readonly WindowCreatorManager _windowCreatorManager;
		private readonly DFLDocumentWindowEvents _events = new DFLDocumentWindowEvents();
		private readonly List<ENGDocumentWindow> _documentWindows = new List<ENGDocumentWindow>();
		private readonly List<ENGDocumentWindow> _openDocuments = new List<ENGDocumentWindow>();
		private readonly List<ENGToolWindow> _toolWindows = new List<ENGToolWindow>();
		private readonly ArrayList _windowCollection = new ArrayList();
		private ENGDocumentWindow _activeDocument;
		private ENGToolWindow _activeToolWindow;
		private Window _activeWindow;
		private DocumentWindowMDIStyle _mdiStyle = DocumentWindowMDIStyle.SimpleMDI;
		private bool _suppressEvents;
		private bool _freeze;
		private bool _initialized;
		private bool _disposed;
		private bool _opening;
		private bool _closing;
		private bool _changingMDIStyle;
		private bool _showFloatingWindows = true;
		private string _frameTitle;
		private Form _fullScreenToolbar;

		#endregion Private fields
	}

	/// <summary>
	/// The list of tool windows handed out by <see cref="ENGWindowManager.ToolWindows"/>.
	/// </summary>
	internal class ENGToolWindowList : IToolWindowList
	{
		private readonly List<ENGToolWindow> _windows;

		internal ENGToolWindowList(List<ENGToolWindow> windows)
		{
			_windows = new List<ENGToolWindow>(windows);
		}

		public int Count
		{
			get{return _windows.Count;}
		}

		public ToolWindow GetAt(int index)
		{
			return _windows[index];
		}
	}
}
