using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Callalor.DDP.CoreServices.SystemInfoManager;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Reads the about XMLs of the configuration folder (through the system info component
    /// builder) into the main component and the components of the about box, and shows the about
    /// box. Also holds the localized strings of the about box dialogs.
    /// </summary>
    public class AboutBoxManager
    {
        #region member data

        private static readonly ResourceManager _resources = new ResourceManager(typeof(AboutBoxManager));

        private readonly ArrayList _components = new ArrayList();
        private readonly DDPAssemblyComponentInfo _mainComponent;

        #endregion

        #region constructor

        /// <summary>
        /// Reads the about XMLs: the desktop's own DDP.ENGAbout*.xml (or DDP.OPDAbout*.xml) and
        /// the general DDP.About*.xml below the configuration folder. Invalid files are reported
        /// by the loader and skipped.
        /// </summary>
        public AboutBoxManager()
        {
            ComponentInfoBuilder builder = new ComponentInfoBuilder();
            builder.GatherInformation();

            if (builder.MainComponent != null)
            {
                _mainComponent = CreateComponentInfo(builder.MainComponent);
            }
            foreach (AssemblyComponentInfo info in builder.Components)
            {
                _components.Add(CreateComponentInfo(info));
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the components (DDPAssemblyComponentInfo), normal and advanced, in the order of
        /// the about XMLs.
        /// </summary>
        public IEnumerable Components
        {
            get { return _components; }
        }

        /// <summary>
        /// Gets the main component, or null when no about XML names one.
        /// </summary>
        public DDPAssemblyComponentInfo MainComponent
        {
            get { return _mainComponent; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns the localized string of the about box for a key.
        /// </summary>
        public static string LoadString(string key)
        {
            return _resources.GetString(key);
        }

        /// <summary>
        /// Shows the about box modal to the owner.
        /// </summary>
        public void ShowAboutBox(IWin32Window owner)
        {
            using (DDPAboutBox aboutBox = new DDPAboutBox(this))
            {
                aboutBox.ShowDialog(owner);
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds the about box entry of a component read from an about XML: an invalid one keeps
        /// only its file, a valid one takes the attributes and file version of its assembly.
        /// </summary>
        private static DDPAssemblyComponentInfo CreateComponentInfo(AssemblyComponentInfo info)
        {
            DDPAssemblyComponentInfo result = new DDPAssemblyComponentInfo();
            result.File = info.File;
            result.Advanced = info.Advanced;
            result.ExtraInfo = info.ExtraInfo;
            result.IsValid = info.IsValid;
            if (info.IsValid)
            {
                // Loaded already by the loader, so this returns the same assembly.
                Assembly assembly = Assembly.LoadFrom(info.File);
                foreach (object attribute in assembly.GetCustomAttributes(true))
                {
                    result.AddAttribute(attribute);
                }
                result.Version = FileVersionInfo.GetVersionInfo(info.File).FileVersion;
                foreach (string file in info.GetAssociatedFiles())
                {
                    result.AddAssociatedFile(file);
                }
            }
            return result;
        }

        #endregion
    }
}
