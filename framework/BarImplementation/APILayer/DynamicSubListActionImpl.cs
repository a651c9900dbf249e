using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.BarImplementation.APILayer
{
	/// <summary>
	/// The live dynamic sub-list action of the bar layer: the desktop factory creates it for every
	/// DynamicSubListAction. Before the menu holding it opens, the bar layer asks the listeners to
	/// fill the list (FireBeforeExpand); a click on one of the entries of the list is passed on with
	/// its index (FireSubItemClicked).
	/// </summary>
	public class DynamicSubListActionImpl : DynamicSubListAction
	{
		#region Public methods
		/// <summary>
		/// Empties the sub-item list and raises BeforeExpand, whose listeners fill it.
		/// </summary>
		public void FireBeforeExpand()
		{
			OnBeforeExpand();
		}

		/// <summary>
		/// Raises SubItemClicked for the entry at this index of the sub-item list (only when the
		/// action is enabled).
		/// </summary>
		public void FireSubItemClicked(int index)
		{
			if (Enabled)
				OnSubItemClicked(index);
		}
		#endregion
	}
}
