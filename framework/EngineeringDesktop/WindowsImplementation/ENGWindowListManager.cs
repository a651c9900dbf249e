namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;

	using Callalor.DDP.Constants;
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.DesktopObjects.Actions;
	using Callalor.DDP.DesktopObjects.DesktopObjectPools;
	using Callalor.DDP.DesktopServices.PersistenceManager;
	using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Keeps the document list of the Window menu: one entry per open document window, at most as
	/// many as the options allow ("DisplayedWindowsInMenu"); choosing an entry activates its window.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The list is the dynamic sub list action "WindowDocumentList" of the frame's desktop objects.
	/// Its entries are filled before the menu opens and whenever the window manager reports a
	/// change (<see cref="UpdateWindowList"/>).
	/// </remarks>
	public class ENGWindowListManager
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public ENGWindowListManager()
		{
		}

		/// <summary>
		/// Finds the document list action and connects to it.
		/// </summary>
		public void Create()
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager == null)
			{
				return;
			}
			ENGConfigurationFileLoader configurationFileLoader = windowManager.FrameWindow.ConfigurationFileLoader as ENGConfigurationFileLoader;
			if (configurationFileLoader == null)
			{
				return;
			}
			foreach (DesktopObjectPool desktopObjectPool in configurationFileLoader.DesktopObjectPools)
			{
				_documentListAction = desktopObjectPool.FindChild(DocumentListActionName) as DynamicSubListAction;
				if (_documentListAction != null)
				{
					break;
				}
			}
			if (_documentListAction != null)
			{
				_documentListAction.BeforeExpand += new EventHandler(DocumentListAction_BeforeExpand);
				_documentListAction.SubItemClicked += new SubItemClicked(DocumentListAction_SubItemClicked);
				UpdateWindowList();
			}
		}

		/// <summary>
		/// Fills the document list again from the open document windows.
		/// </summary>
		public void UpdateWindowList()
		{
			if (_documentListAction == null)
			{
				return;
			}
			_documentListAction.SubItemsList.Clear();
			FillList();
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// The number of documents the Window menu shows, from the options (4 to 16, 10 by default).
		/// </summary>
		internal static int GetDisplayedWindowsInMenu()
		{
			int count = DDPConstants.DocWindowMenu_DefaultCount;
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager != null)
			{
				count = persistenceManager.RestoreParameterInfo(DDPConstants.DocWindowListSection, DDPConstants.DocWindowCount, DDPConstants.DocWindowMenu_DefaultCount);
			}
			return Math.Max(DDPConstants.DocWindowMenu_DefaultCountMin, Math.Min(DDPConstants.DocWindowMenu_DefaultCountMax, count));
		}

		#endregion

		#region Private methods

		private void FillList()
		{
			_listedWindows.Clear();
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager == null)
			{
				return;
			}
			int maximum = GetDisplayedWindowsInMenu();
			foreach (ENGDocumentWindow window in windowManager.OpenDocuments)
			{
				if (_listedWindows.Count >= maximum)
				{
					break;
				}
				_listedWindows.Add(window);
				string marker = (window == windowManager.ActiveDocumentWindow) ? "* " : string.Empty;
				_documentListAction.SubItemsList.Add(string.Format(CultureInfo.CurrentCulture, "&{0} {1}{2}",
					_listedWindows.Count, marker, ENGDocumentWindowControlHost.GetTitle(window)));
			}
		}

		private void DocumentListAction_BeforeExpand(object sender, EventArgs e)
		{
			// The action has already emptied its list.
			FillList();
		}

		private void DocumentListAction_SubItemClicked(object sender, int index)
		{
			ENGWindowManager windowManager = ENGWindowManager.GetInstance();
			if (windowManager != null && index >= 0 && index < _listedWindows.Count)
			{
				windowManager.ActiveDocument = _listedWindows[index];
			}
		}

		#endregion

		#region Private fields
		/// <summary>
		/// Name of the dynamic sub list action of the Window menu.
		/// </summary>
		private const string DocumentListActionName = "WindowDocumentList";
		private DynamicSubListAction _documentListAction;
		private readonly List<ENGDocumentWindow> _listedWindows = new List<ENGDocumentWindow>();
		#endregion
	}
}
