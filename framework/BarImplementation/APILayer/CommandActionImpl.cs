using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.BarImplementation.APILayer
{
	/// <summary>
	/// The live command action of the bar layer: the desktop factory creates it for every
	/// CommandAction. A click on its menu entry or toolbar button, and its key stroke, run
	/// ExecuteCommand and then FireClickEvent.
	/// </summary>
	public class CommandActionImpl : CommandAction
	{
		#region Constructors
		protected internal CommandActionImpl()
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Runs the command of the action itself. Derived live actions override it; the base has
		/// no command of its own, its work is done by the Click listeners.
		/// </summary>
		public virtual void ExecuteCommand()
		{
		}

		/// <summary>
		/// Raises Click for the listeners of the action (only when it is enabled).
		/// </summary>
		public void FireClickEvent()
		{
			OnClick();
		}
		#endregion
	}
}
