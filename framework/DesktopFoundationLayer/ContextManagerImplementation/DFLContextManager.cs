using System;

namespace Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation
{
	/// <summary>
	/// The context manager of a desktop. The frame creates it with the other managers; no
	/// desktop object of this desktop binds properties to a context, so it keeps no context.
	/// </summary>
	public class DFLContextManager
	{
		#region construction
		/// <summary>
		/// Creates the context manager of the calling thread's desktop.
		/// </summary>
		public DFLContextManager()
		{
		}
		#endregion
	}
}
