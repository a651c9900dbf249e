namespace Callalor.DDP.EngineeringDesktop.StatusbarImplementation
{
	using Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation;
	#region Documentation
	#endregion
	#region STSStatusbar
	/// <remarks>
	/// <b>Version:</b> 1.0.000<br></br><br></br>
	/// <b>Creation date:</b> 16th Sep 2004<br></br>
	/// <b>Short description:</b> Encapsulation of Syncfusion.Windows.Forms.Tools.Statusbar (ToolBarContainer)
	/// </remarks>
	public class ENGStatusbar : DFLStatusbar
	{
	}
	#endregion
}
