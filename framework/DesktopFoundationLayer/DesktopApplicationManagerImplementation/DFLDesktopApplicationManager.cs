using System;
using System.Collections.Generic;

using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation
{
	/// <summary>
	/// Keeps the desktop applications of a desktop: those the assemblies manager created from the
	/// loading sequence are initialized in that order at start and unloaded in reverse order at
	/// shutdown.
	/// </summary>
	public class DFLDesktopApplicationManager
	{
		#region private members
		private readonly List<object> _loadedApplications = new List<object>();
		private readonly List<object> _createdApplications = new List<object>();
		#endregion

		#region events
		/// <summary>
		/// Raised for each desktop application as it is initialized.
		/// </summary>
		public event DesktopApplicationInitializingEventHandler DesktopApplicationInitializing;

		/// <summary>
		/// Raised for each desktop application as it is unloaded.
		/// </summary>
		public event DesktopApplicationUnLoadingEventHandler DesktopApplicationUnLoading;
		#endregion

		#region public methods
		/// <summary>
		/// Adds a desktop application loaded from the loading sequence.
		/// </summary>
		public void AddDesktopApplication(object desktopApplication)
		{
			if (desktopApplication != null && !_loadedApplications.Contains(desktopApplication))
			{
				_loadedApplications.Add(desktopApplication);
			}
		}

		/// <summary>
		/// Initializes the loaded desktop applications in their loading order: listeners of
		/// DesktopApplicationInitializing are told about each one.
		/// </summary>
		public void CreateLoadedApplications()
		{
			foreach (object desktopApplication in _loadedApplications.ToArray())
			{
				if (_createdApplications.Contains(desktopApplication))
				{
					continue;
				}
				try
				{
					DesktopApplicationInitializingEventHandler handler = DesktopApplicationInitializing;
					if (handler != null)
					{
						handler(this, new DesktopApplicationInitializingEventArgs(desktopApplication));
					}
				}
				catch (Exception e)
				{
					throw new DesktopApplicationLoadException(e);
				}
				_createdApplications.Add(desktopApplication);
			}
		}

		/// <summary>
		/// Unloads the desktop applications in reverse order: listeners of
		/// DesktopApplicationUnLoading are told, then an application that is disposable is
		/// disposed. A failure is reported after all were unloaded.
		/// </summary>
		public void UnLoadApplications()
		{
			Exception failure = null;
			for (int i = _createdApplications.Count - 1; i >= 0; i--)
			{
				object desktopApplication = _createdApplications[i];
				try
				{
					DesktopApplicationUnLoadingEventHandler handler = DesktopApplicationUnLoading;
					if (handler != null)
					{
						handler(this, new DesktopApplicationUnLoadingEventArgs());
					}
					IDisposable disposable = desktopApplication as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				catch (Exception e)
				{
					if (failure == null)
					{
						failure = e;
					}
				}
			}
			_createdApplications.Clear();
			_loadedApplications.Clear();
			if (failure != null)
			{
				throw new DesktopApplicationUnLoadException(failure);
			}
		}
		#endregion
	}
}
