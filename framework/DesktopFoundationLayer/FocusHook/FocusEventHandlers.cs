namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// Handles DFLFocusHook.GotFocus: a registered window got the focus.
	/// </summary>
	public delegate void GotFocusEventHandler(object sender, GotFocusEventArgs e);

	/// <summary>
	/// Handles DFLFocusHook.LostFocus: a registered window lost the focus.
	/// </summary>
	public delegate void LostFocusEventHandler(object sender, LostFocusEventArgs e);
}
