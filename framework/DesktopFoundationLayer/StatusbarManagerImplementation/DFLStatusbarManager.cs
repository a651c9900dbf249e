namespace Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Manages the status bars of a desktop. Status bar desktop objects are added during start-up;
	/// their controls are made late, by Finalize at the end of the start-up, and placed at the
	/// bottom of the frame's status bar container. In full-screen mode the status bars are hidden.
	/// </summary>
	public class DFLStatusbarManager
	{
		/// <summary>
		/// The service id the status bar manager of a desktop is registered under.
		/// </summary>
		public static readonly string GUID = "{F9FF10B6-78FC-4B3C-9350-65F0A595A717}";

		#region Members
		private readonly DFLManagedStatusbarCollection managedStatusbars = new DFLManagedStatusbarCollection();
		/// <summary>
		/// The key of each status bar, in the order they were added.
		/// </summary>
		private readonly List<string> keys = new List<string>();
		private readonly Dictionary<string, DFLStatusbar> statusbarControls = new Dictionary<string, DFLStatusbar>();
		private Control statusbarContainer;
		private bool fullScreenMode;
		#endregion

		#region Constructors
		/// <summary>
		/// Creates the status bar manager of the desktop and registers it as service.
		/// </summary>
		public DFLStatusbarManager()
		{
			ServiceManager.GetInstance().RegisterService(GUID, this);
		}
		#endregion

		#region Properties
		/// <summary>
		/// In full-screen mode the status bars are hidden; leaving it shows them again.
		/// </summary>
		public bool FullScreenMode
		{
			get { return fullScreenMode; }
			set
			{
				fullScreenMode = value;
				foreach (DFLStatusbar statusbarControl in statusbarControls.Values)
				{
					statusbarControl.Visible = !fullScreenMode;
				}
			}
		}

		/// <summary>
		/// True once the status bar controls were made (Finalize).
		/// </summary>
		public bool IsFinalized
		{
			get { return statusbarContainer != null; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Adds a status bar and returns its key. After Finalize its control is shown at once.
		/// </summary>
		public string AddStatusbar(Statusbar statusbar)
		{
			string key = managedStatusbars.Add(statusbar);
			keys.Add(key);
			if (IsFinalized)
			{
				ShowStatusbar(key);
			}
			return key;
		}

		/// <summary>
		/// Adds every status bar among the children of the container (e.g. a desktop-object pool);
		/// nested collections are searched too.
		/// </summary>
		public void AddStatusbars(DesktopObject container)
		{
			IEnumerable children = container as IEnumerable;
			if (children == null)
				return;
			foreach (DesktopObject child in children)
			{
				Statusbar statusbar = child as Statusbar;
				if (statusbar != null)
					AddStatusbar(statusbar);
				else if (child is IEnumerable)
					AddStatusbars(child);
			}
		}

		/// <summary>
		/// Makes the controls of the status bars and places them in the status bar container of
		/// the frame window (late, at the end of the start-up, to save start-up time).
		/// </summary>
		public new void Finalize()
		{
			DFLDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as DFLDesktopFrameManager;
			if (desktopFrameManager == null || desktopFrameManager.FrameWindow == null)
				return;
			Finalize(desktopFrameManager.FrameWindow.StatusBarContainer);
		}

		/// <summary>
		/// Makes the controls of the status bars and places them at the bottom of the container.
		/// </summary>
		public void Finalize(Control container)
		{
			statusbarContainer = container;
			foreach (string key in keys)
			{
				if (!statusbarControls.ContainsKey(key))
					ShowStatusbar(key);
			}
		}
		#endregion

		#region Helpers
		private void ShowStatusbar(string key)
		{
			DFLStatusbar statusbarControl = CreateStatusbarControl();
			statusbarControl.Attach(managedStatusbars.GetStatusbar(key));
			statusbarControl.Visible = !fullScreenMode;
			statusbarControls.Add(key, statusbarControl);
			statusbarContainer.Controls.Add(statusbarControl);
		}

		/// <summary>
		/// The control of a status bar.
		/// </summary>
		protected virtual DFLStatusbar CreateStatusbarControl()
		{
			return new DFLStatusbar();
		}
		#endregion
	}
}
