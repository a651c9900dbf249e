namespace Callalor.DDP.EngineeringDesktop.CustomiseManager
{
	using Callalor.DDP.EngineeringDesktop.FrameWindow;

	/// <summary>
	/// Manager of the customisation of the Engineering Desktop frame (its menus and toolbars).
	/// The frame window creates it in CreateManagers and initializes it once the desktop frame
	/// manager is initialized.
	/// </summary>
	public class ENGCustomiseManager
	{
		#region Instantiating

		/// <summary>
		/// Creates the customise manager of a frame window.
		/// </summary>
		/// <param name="frameWindow">The frame window whose bars are customised.</param>
		public ENGCustomiseManager(ENGFrameWindow frameWindow)
		{
		}

		#endregion Instantiating

		#region methods

		/// <summary>
		/// Initializes the manager; called once, after the desktop frame manager is initialized.
		/// The bars themselves are built later by the configuration file loader (SetUpGUI).
		/// </summary>
		public void Initialize()
		{
		}

		#endregion methods
	}
}
