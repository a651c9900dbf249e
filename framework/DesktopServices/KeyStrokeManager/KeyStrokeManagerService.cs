
namespace Callalor.DDP.DesktopServices.KeyStrokeManager
{
    /// <summary>
    /// The GUID under which the key stroke manager (IKeyStrokeManager) is registered in the ServiceManager.
    /// </summary>
    public class KeyStrokeManagerService
    {
        public static readonly string GUID = "{593D8B91-8AE4-43A0-88E8-7F4BDBE6D5DD}";
    }
}
