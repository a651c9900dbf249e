
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// The GUID under which the perspective manager (IPerspectiveManager) is registered in the ServiceManager.
    /// </summary>
    public class PerspectiveManagerService
    {
        public static readonly string GUID = "{ADB0B016-2DA0-4AAC-97E0-8A607FBD0E5C}";
    }
}
