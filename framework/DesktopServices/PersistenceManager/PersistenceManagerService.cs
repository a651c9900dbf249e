
namespace Callalor.DDP.DesktopServices.PersistenceManager
{
    /// <summary>
    /// The GUID under which the persistence manager (IPersistenceManager) is registered in the ServiceManager.
    /// </summary>
    public class PersistenceManagerService
    {
        public static readonly string GUID = "{7861AEC9-F4D5-46CA-9682-CB3619CD0613}";
    }
}
