// Stands in for DevComponents DotNetBar's Bars collection (DotNetBarManager.Bars): adding a bar
// docks it in the manager's dock site of its side.
using System.Collections;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// The bars of a DotNetBarManager.
	/// </summary>
	public class Bars : CollectionBase
	{
		private readonly DotNetBarManager _owner;

		internal Bars(DotNetBarManager owner)
		{
			_owner = owner;
		}

		public int Add(Bar bar)
		{
			return List.Add(bar);
		}

		public void Remove(Bar bar)
		{
			List.Remove(bar);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			_owner.OnBarAdded((Bar)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			_owner.OnBarRemoved((Bar)value);
		}

		protected override void OnClear()
		{
			foreach (Bar bar in List)
				_owner.OnBarRemoved(bar);
			base.OnClear();
		}
	}
}
