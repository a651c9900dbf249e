using System;

namespace OEMFDTContainer.Controls
{
	/// <summary>
	/// The events a NetworkViewControl offers its host.
	/// </summary>
	public class NetworkViewControlEvents
	{
		/// <summary>
		/// nodePath is the selected node's path as the tree gives it.
		/// </summary>
		public delegate void SelectionChangeEventHandler(object sender, string nodePath);

		public event SelectionChangeEventHandler SelectionChange;

		/// <summary>
		/// Only this assembly can raise the event. If nothing is subscribed, the call does nothing.
		/// </summary>
		internal void OnSelectionChange(object sender, string nodePath)
		{
			if (SelectionChange != null)
			{
				SelectionChange(sender, nodePath);
			}
		}
	}
}
