using System;

namespace Callalor.DDP.DesktopFoundationLayer.FactoryHookManagerImplementation
{
	/// <summary>
	/// The factory hook manager of a desktop. The frame creates it first among its managers; the
	/// key strokes of the desktop objects are hooked up by the desktop-object pool manager when a
	/// pool is created, so no further factory hook is installed here.
	/// </summary>
	public class DFLFactoryHookManager
	{
		#region construction
		/// <summary>
		/// Creates the factory hook manager of the calling thread's desktop.
		/// </summary>
		public DFLFactoryHookManager()
		{
		}
		#endregion
	}
}
