
namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
    /// <summary>
    /// The GUID under which the desktop object pool manager (IDesktopObjectPoolManager) is registered in the ServiceManager.
    /// </summary>
    public class DesktopObjectPoolManagerService
    {
        public static readonly string GUID = "{256727A2-E215-4350-BF2A-FF6D401B8549}";
    }
}
