// Stands in for DevComponents DotNetBar's SubItemsCollection: the items of a bar or of a menu
// item. Adding and removing items places and removes their WinForms tool-strip items.
using System.Collections;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// The items of a bar or item.
	/// </summary>
	public class SubItemsCollection : CollectionBase
	{
		private readonly Bar _ownerBar;
		private readonly BaseItem _ownerItem;

		internal SubItemsCollection(Bar owner)
		{
			_ownerBar = owner;
		}

		internal SubItemsCollection(BaseItem owner)
		{
			_ownerItem = owner;
		}

		public BaseItem this[int index]
		{
			get { return (BaseItem)List[index]; }
		}

		public int Add(BaseItem item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Inserts the item at this position.
		/// </summary>
		public void Insert(int index, BaseItem item)
		{
			List.Insert(index, item);
		}

		public int IndexOf(BaseItem item)
		{
			return List.IndexOf(item);
		}

		public void Remove(BaseItem item)
		{
			List.Remove(item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			if (_ownerBar != null)
				_ownerBar.OnItemAdded((BaseItem)value, index);
			else
				_ownerItem.OnSubItemAdded((BaseItem)value, index);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if (_ownerBar != null)
				_ownerBar.OnItemRemoved((BaseItem)value);
			else
				_ownerItem.OnSubItemRemoved((BaseItem)value);
		}

		protected override void OnClear()
		{
			// Clear does not call OnRemoveComplete: the strip items are released here.
			foreach (BaseItem item in List)
			{
				if (_ownerBar != null)
					_ownerBar.OnItemRemoved(item);
				else
					_ownerItem.OnSubItemRemoved(item);
			}
			base.OnClear();
		}
	}
}
