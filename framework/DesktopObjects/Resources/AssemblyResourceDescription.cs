using System;
using System.Globalization;
using System.Resources;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// Names the .resources of an assembly (element <c>AssemblyResourceDescription</c>, attributes
    /// Assembly and BaseName) from which resource items take their values. Items refer to it by
    /// its GUID.
    /// </summary>
    public class AssemblyResourceDescription : DesktopObject
    {
        #region Members

        private string _assembly = string.Empty;

        private string _baseName = string.Empty;

        private ResourceManager _resourceManager;

        private bool _resourceManagerFailed;

        #endregion

        #region Constructors

        protected internal AssemblyResourceDescription()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The name of the assembly holding the resources.
        /// </summary>
        public string Assembly
        {
            get { return _assembly; }
            set
            {
                _assembly = value ?? string.Empty;
                ResetResourceManager();
            }
        }

        /// <summary>
        /// The manifest base name of the resources (without ".resources").
        /// </summary>
        public string BaseName
        {
            get { return _baseName; }
            set
            {
                _baseName = value ?? string.Empty;
                ResetResourceManager();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a resource string with this ID, owned (and, when this description is created,
        /// created) by this description. Its ResourceDescription is not yet set.
        /// </summary>
        public ResourceString CreateString(string id)
        {
            ResourceString resourceString = new ResourceString(this, id);
            resourceString.ID = id;
            if (IsCreated)
                new Visitors.CreateVisitor(FailureHandler).Visit(resourceString);
            return resourceString;
        }

        /// <summary>
        /// The resource stored under this key in the current UI culture, or null.
        /// </summary>
        public object GetObject(string id)
        {
            ResourceManager manager = GetResourceManager();
            if (manager == null || string.IsNullOrEmpty(id))
                return null;
            try
            {
                return manager.GetObject(id, CultureInfo.CurrentUICulture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>
        /// The resource manager for Assembly and BaseName, or null when the resources cannot be
        /// found.
        /// </summary>
        public ResourceManager GetResourceManager()
        {
            if (_resourceManager == null && !_resourceManagerFailed && _baseName != string.Empty)
            {
                System.Reflection.Assembly assembly = FindAssembly();
                if (assembly != null)
                    _resourceManager = new ResourceManager(_baseName, assembly);
                else
                    _resourceManagerFailed = true;
            }
            return _resourceManager;
        }

        /// <summary>
        /// The assembly named Assembly among the loaded ones, then by loading it; failing that
        /// (the parts of the desktop may be merged into one assembly), the loaded assembly that
        /// holds the resources.
        /// </summary>
        private System.Reflection.Assembly FindAssembly()
        {
            System.Reflection.Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            if (_assembly != string.Empty)
            {
                foreach (System.Reflection.Assembly candidate in loaded)
                {
                    if (candidate.GetName().Name == _assembly)
                        return candidate;
                }
                try
                {
                    return System.Reflection.Assembly.Load(_assembly);
                }
                catch (Exception)
                {
                    // look for the resources in the loaded assemblies below
                }
            }
            string resourceName = _baseName + ".resources";
            foreach (System.Reflection.Assembly candidate in loaded)
            {
                try
                {
                    if (candidate.IsDynamic)
                        continue;
                    if (Array.IndexOf(candidate.GetManifestResourceNames(), resourceName) >= 0)
                        return candidate;
                }
                catch (Exception)
                {
                    // an assembly whose resources cannot be listed does not hold ours
                }
            }
            return null;
        }

        private void ResetResourceManager()
        {
            _resourceManager = null;
            _resourceManagerFailed = false;
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            AssemblyResourceDescription description = (AssemblyResourceDescription)destination;
            description._assembly = _assembly;
            description._baseName = _baseName;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            Assembly = _xmlHelper.ReadStringAttribute("Assembly", reader, _assembly);
            BaseName = _xmlHelper.ReadStringAttribute("BaseName", reader, _baseName);
            base.Deserialize(reader);
        }

        /// <summary>
        /// The strings made by CreateString are not written.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("Assembly", xmlWriter, _assembly, string.Empty);
            _xmlHelper.WriteAttribute("BaseName", xmlWriter, _baseName, string.Empty);
        }

        protected internal override string GetXmlElement()
        {
            return "AssemblyResourceDescription";
        }

        #endregion
    }
}
