namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	#region LayoutOperationContext
	/// <summary>
	/// The state of a tool window before a docking or floating operation.
	/// </summary>
	internal class LayoutOperationContext
	{
	}
	#endregion
}
