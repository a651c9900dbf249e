
namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
    /// <summary>
    /// The GUID under which the desktop frame manager (IDesktopFrameManager) is registered in the ServiceManager.
    /// </summary>
    public class DesktopFrameManagerService
    {
        public static readonly string GUID = "{3700C538-E547-4920-B7C3-EA612614B70B}";
    }
}
