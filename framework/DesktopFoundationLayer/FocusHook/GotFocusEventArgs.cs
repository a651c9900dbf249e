/*
 * Event data for GotFocus, holding the info string registered for the focused window.
 */
using System;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	public class GotFocusEventArgs : System.EventArgs
	{
		public string Info { get { return info; } }

		private readonly string info = string.Empty;

		public GotFocusEventArgs(string info)
		{
			this.info = info;
		}
	}
}
