/*
 * Event data for LostFocus, holding the info string of the window that lost focus.
 */
using System;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	public class LostFocusEventArgs : System.EventArgs
	{
		public string Info { get { return info; } }

		private readonly string info = string.Empty;

		public LostFocusEventArgs(string info)
		{
			this.info = info;
		}
	}
}
