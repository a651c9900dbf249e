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

		public Bar this[int index]
		{
			get { return (Bar)List[index]; }
		}

		/// <summary>
		/// The bar with this name, or null.
		/// </summary>
		public Bar this[string name]
		{
			get
			{
				foreach (Bar bar in List)
				{
					if (bar.Name == name)
						return bar;
				}
				return null;
			}
		}

		public int Add(Bar bar)
		{
			return List.Add(bar);
		}

		public void Remove(Bar bar)
		{
			List.Remove(bar);
		}

		public bool Contains(Bar bar)
		{
			return List.Contains(bar);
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
