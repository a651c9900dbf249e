// Stands in for the FDT frame runtime (OEMFDTContainer.Runtime): hands out the DTM catalogue,
// read from FdtDeviceCatalog.xml beside this assembly, and opens projects.
using System.IO;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The FDT frame runtime.
    /// </summary>
    public class RuntimeFrame : IRuntimeFrame
    {
        /// <summary>The catalogue file shipped with the runtime, beside its assembly (not a shadow copy).</summary>
        public const string CatalogFileName = "FdtDeviceCatalog.xml";
        private readonly string m_catalogFile;

        public RuntimeFrame()
            : this(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(RuntimeFrame).Assembly.CodeBase).LocalPath), CatalogFileName))
        {
        }

        public RuntimeFrame(string catalogFile)
        {
            m_catalogFile = catalogFile;
        }

        public IDTMCatalog GetDTMCatalog(DataAccessModeEnum dataAccessMode, ILogEventListener logEventListener)
        {
            return new DTMCatalog(m_catalogFile);
        }

        /// <summary>
        /// Opens the project saved in the file, or a new empty one when the file does not exist.
        /// The project's DTMs run in the given environment.
        /// </summary>
        public IFrameProject OpenProject(string fileName, IEnvironment environment, DataAccessModeEnum dataAccessMode)
        {
            FrameProject project = new FrameProject(fileName, environment, dataAccessMode);
            if (File.Exists(fileName))
            {
                using (IDTMCatalog catalog = GetDTMCatalog(DataAccessModeEnum.ReadOnly, null))
                    project.Load(catalog);
            }
            return project;
        }
    }
}
