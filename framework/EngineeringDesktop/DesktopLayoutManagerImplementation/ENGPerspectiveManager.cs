namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System;
	using System.Collections.Generic;

	using Callalor.DDP.DesktopFoundationLayer.Exceptions;
	using Callalor.DDP.DesktopServices.DesktopLayoutManager;
	using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
	using Callalor.DDP.DesktopServices.PersistenceManager;
	using Callalor.DDP.FoundationObjects.Services;

	#region ENGPerspectiveManager
	/// <summary>
	/// The perspective manager of the Engineering Desktop.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// A perspective is a named arrangement of the desktop with layouts of its own (a layout folder
	/// per perspective). The manager keeps the registered perspectives, the default and the active
	/// one. Activating a perspective saves the last layout of the perspective left, remembers the
	/// new one in the persistence (it is activated again at the next start) and applies its last
	/// layout.
	/// </remarks>
	public class ENGPerspectiveManager : IPerspectiveManager
	{
		#region Public methods

		/// <summary>
		/// Constructor; registers the manager as perspective manager of the desktop.
		/// </summary>
		public ENGPerspectiveManager()
		{
			_activePerspective = PerspectivesConstants.DefaultPerspectiveID;
			ServiceManager.GetInstance().RegisterService(PerspectiveManagerService.GUID, this);
		}

		/// <summary>
		/// The perspective manager of the current desktop, created when there is none yet.
		/// </summary>
		public static ENGPerspectiveManager GetInstance()
		{
			ENGPerspectiveManager perspectiveManager = ServiceManager.GetInstance().QueryService(PerspectiveManagerService.GUID) as ENGPerspectiveManager;
			if (perspectiveManager == null)
			{
				perspectiveManager = new ENGPerspectiveManager();
			}
			return perspectiveManager;
		}

		/// <summary>
		/// The id of the perspective used when no other is asked for.
		/// </summary>
		public string DefaultPerspective
		{
			get{return _defaultPerspective;}
			set{_defaultPerspective = value;}
		}

		/// <summary>
		/// The id of the active perspective.
		/// </summary>
		public string ActivePerspective
		{
			get{return _activePerspective;}
		}

		/// <summary>
		/// Registers a perspective under its id (a registered id is replaced).
		/// </summary>
		public void RegisterPerspective(string perspectiveID, IPerspective perspective)
		{
			_perspectives[perspectiveID] = perspective;
		}

		/// <summary>
		/// The perspective of an id; null when it is not registered.
		/// </summary>
		public IPerspective QueryPerspective(string perspectiveID)
		{
			IPerspective perspective;
			if (perspectiveID != null && _perspectives.TryGetValue(perspectiveID, out perspective))
			{
				return perspective;
			}
			return null;
		}

		/// <summary>
		/// Activates a registered perspective and applies its last layout.
		/// </summary>
		public void ActivatePerspective(string perspectiveID)
		{
			if (QueryPerspective(perspectiveID) == null)
			{
				throw new DesktopLayoutManagerException(new ArgumentException("Unknown perspective " + perspectiveID, "perspectiveID"));
			}
			if (perspectiveID == _activePerspective)
			{
				return;
			}
			ENGDesktopLayoutManager layoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as ENGDesktopLayoutManager;
			if (layoutManager != null)
			{
				((IDesktopLayoutManager)layoutManager).SaveCurrentLayout(ENGDesktopLayoutManager.LastLayoutID);
			}
			_activePerspective = perspectiveID;
			IPersistenceManager persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
			if (persistenceManager != null)
			{
				persistenceManager.SaveParameterInfo(PerspectivesConstants.PersistenceSectionID, PerspectivesConstants.LastActivePerspectiveParamID, perspectiveID);
			}
			if (layoutManager != null)
			{
				layoutManager.Initialize();
				if (!layoutManager.ApplyLayout(ENGDesktopLayoutManager.LastLayoutID))
				{
					layoutManager.ApplyLayout(ENGDesktopLayoutManager.DefaultLayoutID);
				}
				layoutManager.SaveDefaultLayout(ENGDesktopLayoutManager.DefaultLayoutID);
			}
		}

		#endregion

		#region Private fields
		private readonly Dictionary<string, IPerspective> _perspectives = new Dictionary<string, IPerspective>();
		private string _defaultPerspective = string.Empty;
		private string _activePerspective;
		#endregion
	}
	#endregion
}
