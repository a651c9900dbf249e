
namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
    /// <summary>
    /// The GUID under which the tool window manager (IToolWindowManager) is registered in the ServiceManager.
    /// </summary>
    public class ToolWindowManagerService
    {
        public static readonly string GUID = "{D8F49E37-5CAA-4239-93D7-E2946F8CD765}";
    }
}
