using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
    /// <summary>
    /// Creates and destroys the pools of desktop objects of the desktop.
    /// </summary>
    public interface IDesktopObjectPoolManager
    {
        /// <summary>Creates the pool and all its objects and keeps it.</summary>
        void CreateDesktopObjectPool(DesktopObjectPool desktopObjectPool);

        /// <summary>Destroys the pool and all its objects.</summary>
        void DestroyDesktopObjectPool(DesktopObjectPool desktopObjectPool);
    }
}
