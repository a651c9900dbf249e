
namespace Callalor.DDP.DesktopServices.ThreadSafeEventManager
{
    /// <summary>
    /// The GUID under which the thread-safe event manager (IThreadSafeEventManager) is registered in the ServiceManager.
    /// </summary>
    public class ThreadSafeEventManagerService
    {
        public static readonly string GUID = "{0E234C06-98AD-44DC-BED5-DC951B8CEAF2}";
    }
}
