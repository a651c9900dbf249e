namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Controller of the context menus of the Engineering Desktop. Each frame window registers
	/// one as the service "{04831FD9-BE45-4089-8225-287323B96C60}" of its desktop.
	/// </summary>
	public class ENGContextMenuController
	{
		#region construction

		/// <summary>
		/// Creates the controller.
		/// </summary>
		public ENGContextMenuController()
		{
		}

		#endregion construction
	}
}
