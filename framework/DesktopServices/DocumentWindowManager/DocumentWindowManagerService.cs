
namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
    /// <summary>
    /// The GUID under which the document window manager (IDocumentWindowManager) is registered in the ServiceManager.
    /// </summary>
    public class DocumentWindowManagerService
    {
        public static readonly string GUID = "{885B82FA-60BB-4F19-9204-A33028BA852A}";
    }
}
