
namespace Callalor.DDP.DesktopServices.ConfigurationFileManager
{
    /// <summary>
    /// Finds the configuration files and directories of the desktop.
    /// </summary>
    public interface IConfigurationFileManager
    {
        /// <summary>The full path of the named configuration file, or null when there is none.</summary>
        string GetConfigurationFile(string fileName);

        /// <summary>A value of the application settings file, or null.</summary>
        string GetAppSetting(string key);

        string BinPath { get; }

        string ConfigDirectoryPath { get; }

        string SchemaDirectoryPath { get; }

        string UserDirectoryPath { get; }

        string UserConfigDirectoryPath { get; }

        string LayoutDirectoryPath { get; }

        /// <summary>Creates the directory when it does not exist and returns its path.</summary>
        string CheckAndCreateValidDirectory(string path);
    }
}
