using System;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary> Event data of the WindowListControl.ActiveItemChangedEvent: the item the user has clicked</summary>
	public class ActiveItemChangedEventArgs : EventArgs
	{
		private readonly int _activeItem;

		/// <summary> Constructor</summary>
		public ActiveItemChangedEventArgs(int activeItem)
		{
			_activeItem=activeItem;
		}

		/// <summary> The index of the new active item</summary>
		public int ActiveItem
		{
			get
			{
				return _activeItem;
			}
		}
	}
}
