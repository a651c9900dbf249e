
namespace Callalor.DDP.DesktopServices.DesktopLayoutManager
{
    /// <summary>
    /// The GUID under which the desktop layout manager (IDesktopLayoutManager) is registered in the ServiceManager.
    /// </summary>
    public class DesktopLayoutManagerService
    {
        public static readonly string GUID = "{0A8AECD7-7346-482E-AB9C-2F78FBD77AEC}";
    }
}
