using System;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopObjectPools
{
	/// <summary>
	/// Pool of the desktop objects of a desktop built on this layer. Desktops derive their own
	/// pool from it; their factory creates it where a DesktopObjectPool is asked for.
	/// </summary>
	public class DFLDesktopObjectPool : DesktopObjectPool
	{
		#region construction
		/// <summary>
		/// Pools are made by the desktop-object factory (DesktopObjectPool.NewDesktopObjectPool).
		/// </summary>
		protected internal DFLDesktopObjectPool()
		{
		}
		#endregion
	}
}
