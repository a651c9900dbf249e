
namespace Callalor.DDP.DesktopServices.ConfigurationFileManager
{
    /// <summary>
    /// The GUID under which the configuration file manager (IConfigurationFileManager) is registered in the ServiceManager.
    /// </summary>
    public class ConfigurationFileManagerService
    {
        public static readonly string GUID = "{B2D800E2-26AD-4036-830F-1F4B5028ACA9}";
    }
}
