using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Registry of the core services, one per desktop. A core service is created on first request
    /// from the type that the file DDP.CoreServices.xml beside the executable names for its GUID:
    /// <code>&lt;CoreServices&gt;&lt;CoreService GUID="{..}" Type="Full.Type.Name" /&gt;&lt;/CoreServices&gt;</code>
    /// Every core service exists at most once per desktop, so that the services it registers
    /// (e.g. the progress bar manager) are found in the desktop that loaded it.
    /// </summary>
    public class CoreServiceManager
    {
        #region Constants
        /// <summary>
        /// The name of the file that maps core service GUIDs to types.
        /// </summary>
        public const string ConfigurationFileName = "DDP.CoreServices.xml";
        #endregion

        #region Fields
        private static readonly object _lock = new object();

        /// <summary>The loaded services, keyed by normalized GUID.</summary>
        private readonly Dictionary<string, object> _services = new Dictionary<string, object>();
        /// <summary>The type names of the configuration file, keyed by normalized GUID; read once.</summary>
        private Dictionary<string, string> _typeNames;
        #endregion

        #region Constructors
        private CoreServiceManager()
        {
        }

        /// <summary>
        /// Returns the registry of the calling thread's desktop.
        /// </summary>
        public static CoreServiceManager GetInstance()
        {
            return MultiDesktopServiceInstancesManager.GetManager(() => new CoreServiceManager());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the core service of a GUID, creating it on first request.
        /// </summary>
        /// <param name="guid">The GUID of the service, with or without braces.</param>
        /// <returns>The service, or null when no type is configured for the GUID.</returns>
        public object GetCoreService(string guid)
        {
            return LoadCoreService(guid);
        }

        /// <summary>
        /// Loads (creates once) the core service of a GUID and returns it.
        /// </summary>
        /// <param name="guid">The GUID of the service, with or without braces.</param>
        /// <returns>The service, or null when no type is configured for the GUID or it cannot be created.</returns>
        public object LoadCoreService(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return null;
            }
            string key = GuidHelper.NormalizeGUID(guid);
            lock (_lock)
            {
                object service;
                if (_services.TryGetValue(key, out service))
                {
                    return service;
                }
                string typeName;
                if (!GetTypeNames().TryGetValue(key, out typeName))
                {
                    return null;
                }
                Type type = FindType(typeName);
                if (type == null)
                {
                    return null;
                }
                service = Activator.CreateInstance(type, true);
                _services[key] = service;
                return service;
            }
        }

        /// <summary>
        /// Reads the GUID to type table of the configuration file; a missing or unreadable file
        /// gives an empty table.
        /// </summary>
        private Dictionary<string, string> GetTypeNames()
        {
            if (_typeNames != null)
            {
                return _typeNames;
            }
            _typeNames = new Dictionary<string, string>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationFileName);
            if (!File.Exists(path))
            {
                return _typeNames;
            }
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                foreach (XmlElement element in document.SelectNodes("/CoreServices/CoreService"))
                {
                    string guid = element.GetAttribute("GUID");
                    string type = element.GetAttribute("Type");
                    if (guid.Length > 0 && type.Length > 0)
                    {
                        _typeNames[GuidHelper.NormalizeGUID(guid)] = type;
                    }
                }
            }
            catch (XmlException)
            {
            }
            return _typeNames;
        }

        /// <summary>
        /// Finds a type by its full name in this assembly, then in the loaded assemblies, then as an
        /// assembly qualified name.
        /// </summary>
        private static Type FindType(string typeName)
        {
            Type type = typeof(CoreServiceManager).Assembly.GetType(typeName, false);
            if (type != null)
            {
                return type;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }
            return Type.GetType(typeName, false);
        }
        #endregion
    }
}
