
namespace Callalor.DDP.DesktopServices.PersistenceManager
{
    /// <summary>
    /// Keeps the user's settings between sessions: XML blocks by key and parameters by section
    /// and name.
    /// </summary>
    public interface IPersistenceManager
    {
        /// <summary>The stored XML, or String.Empty when nothing is stored under the key.</summary>
        string RestoreXMLInfo(string key);

        void SaveXMLInfo(string key, string xml);

        int RestoreParameterInfo(string section, string name, int defaultValue);

        string RestoreParameterInfo(string section, string name, string defaultValue);

        void SaveParameterInfo(string section, string name, int value);

        void SaveParameterInfo(string section, string name, string value);

        /// <summary>Writes what is stored to the persistence file.</summary>
        void Flush();
    }
}
