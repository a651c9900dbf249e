namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System.Resources;

	using Callalor.DDP.DesktopObjects.DesktopObjectPools;
	using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;

	#region ENGDefaultPerspective
	/// <summary>
	/// The default perspective of the Engineering Desktop: the arrangement the desktop starts with.
	/// </summary>
	/// <remarks>
	/// <b>Description:</b>
	/// The frame window registers it at the end of the start sequence; it is registered under
	/// <see cref="PerspectivesConstants.DefaultPerspectiveID"/> and may always be activated at
	/// the start.
	/// </remarks>
	public class ENGDefaultPerspective : IPerspective
	{
		#region Public methods

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="desktopObjectPool">The desktop-object pool of the frame window.</param>
		/// <param name="languageResources">The language resources of the desktop (name of the perspective).</param>
		public ENGDefaultPerspective(DesktopObjectPool desktopObjectPool, ResourceManager languageResources)
		{
			_languageResources = languageResources;
		}

		/// <summary>
		/// The display name of the perspective.
		/// </summary>
		public string Name
		{
			get
			{
				string name = (_languageResources == null) ? null : _languageResources.GetString("DefaultPerspectiveName");
				return string.IsNullOrEmpty(name) ? "Default" : name;
			}
		}

		/// <summary>
		/// The default perspective can always be activated at the start.
		/// </summary>
		public bool CanBeActivatedOnStartup()
		{
			return true;
		}

		/// <summary>
		/// Registers the perspective with the perspective manager of the desktop.
		/// </summary>
		public void Register()
		{
			ENGPerspectiveManager.GetInstance().RegisterPerspective(PerspectivesConstants.DefaultPerspectiveID, this);
		}

		#endregion

		#region Private fields
		private readonly ResourceManager _languageResources;
		#endregion
	}
	#endregion
}
