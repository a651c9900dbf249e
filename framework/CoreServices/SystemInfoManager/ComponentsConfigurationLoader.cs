/*
 * Reads about-box XML files and turns their entries into AssemblyComponentInfo objects. The
 * constructor loads the DDP.AboutBox.xsd schema from the configuration manager's schema directory,
 * and fails if that file is missing. Each LoadConfiguration call validates one file against that
 * schema while reading it, collecting messages through XMLValidationEventHandler. It then builds
 * the main component and every Component element from the custom attributes of the assemblies they
 * name under the bin path. Results build up in componentArray and mainComponent across calls on
 * the same instance, and any failure inside LoadConfiguration is shown in a message box rather
 * than passed to the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
    /// <summary>
    /// Xml configuration loader for AboutBox information.
    /// </summary>
    public class ComponentsConfigurationLoader
    {
        #region member data

        /// <summary>
        /// Built once by LoadSchemaFile in the constructor and handed to the reader settings of
        /// every LoadConfiguration call.
        /// </summary>
        XmlSchemaSet _xsc = null;
        /// <summary>
        /// Set by the validation handler only for Error severity, and cleared at the start of each
        /// LoadConfiguration call.
        /// </summary>
        bool _validationFailed = false;
        /// <summary>
        /// Warning and error messages in the order the reader raised them, each with a severity
        /// prefix; BuildXMLValidationExceptionList joins them.
        /// </summary>
        readonly List<string> _validationErrors = new List<string>();
        readonly string _schemaFile = string.Empty;

        /// <summary>
        /// Holds one AssemblyComponentInfo per processed Component element in document order,
        /// including ones marked invalid because their assembly could not be loaded.
        /// </summary>
        protected ArrayList componentArray;
       
        /// <summary>
        /// Stays null until a main component assembly loads successfully; a later successful load
        /// replaces it.
        /// </summary>
        protected AssemblyComponentInfo mainComponent;
        #endregion

        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ComponentsConfigurationLoader()
        {
            // Throwing here stops construction before the schema is loaded, so no loader exists
            // without a schema.
            IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (ifm == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            } // eof if (ifm == null)

            _schemaFile = Path.Combine(ifm.SchemaDirectoryPath, "DDP.AboutBox.xsd");

            componentArray = new ArrayList();
            // Throws FileNotFoundException when the schema file is absent, which propagates out of
            // the constructor.
            LoadSchemaFile();

        } // eof ComponentsConfigurationLoader()

        #endregion

        #region public methods

        /// <summary>
        /// Loads, validates and reads one configuration file, adding its components to this loader;
        /// errors are reported in a message box and do not propagate, so components added before a
        /// failure stay in componentArray.
        /// </summary>
        public void LoadConfiguration(string configFile)
        {
            // Without this reset, an error flag from an earlier file would make every later file
            // fail validation.
            _validationFailed = false;

            try
            {
                // Load xml file.

                FileInfo fi = new FileInfo(configFile);

                // Check if the file exists.
                if (fi.Exists == false)
                {
                    // Caught by the catch at the end of this method and shown with the file name.
                    throw new FileNotFoundException(fi.FullName);
                }

                XmlReaderSettings settings = new XmlReaderSettings();
                // With a ValidationEventHandler attached, schema errors go to the handler instead
                // of throwing, so the whole file is read and all messages are gathered before the
                // check below.
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas = _xsc;
                settings.ValidationEventHandler += new ValidationEventHandler(XMLValidationEventHandler);

                // Load and validate the xml file.
                XmlDocument doc = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(fi.FullName, settings))
                {
                    doc.Load(reader);
                }

                // Turns collected validation errors into one exception; the catch below shows them
                // together with the file name.
                if (_validationFailed == true)
                {
                    throw new XmlException(BuildXMLValidationExceptionList());
                }

                // Read components

                XmlNode mainCompNode = doc.SelectSingleNode("DDP/AboutBoxInfo/MainComponent");
                // A file without a MainComponent element leaves mainComponent unchanged.
                if (mainCompNode != null)
                {
                    ProcessMainComponent(mainCompNode);
                }

                // The "//Component" path matches Component elements at any depth of the document,
                // not only under AboutBoxInfo.
                XmlNodeList componentNodeList = doc.SelectNodes("//Component");
                if (componentNodeList != null)
                {
                    foreach (XmlNode componentNode in componentNodeList)
                    {
                        ProcessComponent(componentNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Message is the resource text, the file path and the exception message; the
                // caller gets no signal that the file failed.
                MessageBox.Show(SystemInfoResourceManager.LoadString("InvalidXml") +
                                configFile + "\r\nException details:\r\n" + ex.Message,
                                SystemInfoResourceManager.LoadString("SystemInfoErrorTitle"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        } // eof LoadConfiguration()

        #endregion

        #region public properties

        /// <summary>
        /// Gets the components array.
        /// </summary>
        public AssemblyComponentInfo[] Components
        {
            // Copies the list into a new array each time, so callers cannot change componentArray
            // through it.
            get
            {
                int count = this.componentArray.Count;
                AssemblyComponentInfo[] arComponentInfo = new AssemblyComponentInfo[count];
                for (int i = 0; i < count; i++)
                {
                    arComponentInfo[i] = (this.componentArray[i] as AssemblyComponentInfo);
                }
                return arComponentInfo;
            }
        }

        /// <summary>
        /// Gets the main component.
        /// </summary>
        public AssemblyComponentInfo MainComponent
        {
            get { return this.mainComponent; }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Process a component node.
        /// </summary>
        /// <param name="componentNode">The component node.</param>
        private void ProcessComponent(XmlNode componentNode)
        {
            if (componentNode == null)
            {
                return;
            }

            // The assembly attribute is required; if it is absent GetNamedItem returns null and
            // the resulting NullReferenceException ends LoadConfiguration for this file.
            string componentAssemblyFile = componentNode.Attributes.GetNamedItem("assembly").Value;

            string extraInfoName = string.Empty;
            // The type and advanced attributes are optional and default to empty strings.
            XmlNode attributeNode = componentNode.Attributes.GetNamedItem("type");
            if (attributeNode != null)
            {
                extraInfoName = attributeNode.Value;
            }

            string advancedValue = string.Empty;
            attributeNode = componentNode.Attributes.GetNamedItem("advanced");
            if (attributeNode != null)
            {
                advancedValue = attributeNode.Value;
            }

            // Load the assembly.

            Assembly loadedAssembly;
            try
            {
                IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (ifm == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                // A relative name is resolved against the bin path; Path.Combine returns the
                // second argument unchanged if it is already rooted.
                componentAssemblyFile = Path.Combine(ifm.BinPath, componentAssemblyFile);
                // Only IOException (including a missing file), ArgumentException and
                // BadImageFormatException yield a null assembly here; other exceptions leave this
                // method and abort the rest of the file.
                loadedAssembly = Assembly.LoadFrom(componentAssemblyFile);
            }
            catch (IOException)
            {
                loadedAssembly = null;
            }
            catch (ArgumentException)
            {
                loadedAssembly = null;
            }
            catch (BadImageFormatException)
            {
                loadedAssembly = null;
            }




            AssemblyComponentInfo componentInfo = new AssemblyComponentInfo();
            // Must receive the combined path, since the File setter also reads that file's last
            // write date.
            componentInfo.File = componentAssemblyFile;
            // Case-insensitive match: "True" or "1" give true, while any other text, including an
            // empty or absent attribute, gives false.
            componentInfo.Advanced = (((advancedValue.ToLower() == "true") || (advancedValue.ToLower() == "1")) ? true : false);
            componentInfo.ExtraInfo = extraInfoName;

            if (loadedAssembly != null)
            {
                FillWithAssemblyInfo(loadedAssembly, componentInfo);

                // Associated files are read only for a loaded assembly; each FileList element
                // under AssociatedFiles must carry a location attribute.
                XmlNodeList fileList = componentNode.SelectNodes("AssociatedFiles/FileList");
                if (fileList != null)
                {
                    string strLocation;
                    foreach (XmlNode node in fileList)
                    {
                        strLocation = node.Attributes.GetNamedItem("location").Value;
                        componentInfo.AddAssociatedFile(strLocation);
                    }
                }
            }
            else
            {
                // The component is still added, with only its path, advanced flag and type set, so
                // callers can list it as invalid.
                componentInfo.IsValid = false;
            }
            componentArray.Add(componentInfo);
        } // eof ProcessComponent()


        /// <summary>
        /// Process the main component node.
        /// </summary>
        /// <param name="componentNode">The component node.</param>
        private void ProcessMainComponent(XmlNode componentNode)
        {
            if (componentNode == null)
            {
                return;
            }

            // As for components, a missing assembly attribute throws and ends LoadConfiguration
            // for this file.
            string componentAssemblyFile = componentNode.Attributes.GetNamedItem("assembly").Value;

            // Load the assembly
            Assembly loadedAssembly = null;
            try
            {
                IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (ifm == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                componentAssemblyFile = Path.Combine(ifm.BinPath, componentAssemblyFile);
                loadedAssembly = Assembly.LoadFrom(componentAssemblyFile);
            }
            catch
            {
                MessageBox.Show(SystemInfoResourceManager.LoadString("LoadAssemblyFailed") +
                                " (" + componentAssemblyFile + ")",
                                SystemInfoResourceManager.LoadString("SystemInfoErrorTitle")
                                );
            }

            // On failure mainComponent keeps any value set by an earlier file.
            if (loadedAssembly != null)
            {
                AssemblyComponentInfo componentInfo = new AssemblyComponentInfo();
                componentInfo.File = componentAssemblyFile;
                FillWithAssemblyInfo(loadedAssembly, componentInfo);
                this.mainComponent = componentInfo;
            }

            return;
        } // eof ProcessMainComponent()

        /// <summary>
        /// Fill an assembly component info object.
        /// </summary>
        /// <param name="loadedAssembly">The assembly to read out the information from.</param>
        /// <param name="info">The assembly info object to fill.</param>
        private static void FillWithAssemblyInfo(Assembly loadedAssembly, AssemblyComponentInfo info)
        {
            if (loadedAssembly == null || info == null)
            {
                return;
            }

            // AddAttribute returns false for attribute types it does not recognise, so those are
            // simply skipped.
            object[] attributes = loadedAssembly.GetCustomAttributes(true);
            foreach (Attribute attribute in attributes)
            {
                info.AddAttribute(attribute);
            }
        } // eof FillWithAssemblyInfo()


        /// <summary>
        /// Callback handle
        /// handles XML validation events.
        /// </summary>
        private void XMLValidationEventHandler(Object sender, ValidationEventArgs args)
        {
            // Warnings are recorded for the report but never set _validationFailed.
            if (args.Severity == XmlSeverityType.Warning)
            {
                _validationErrors.Add("WARNING: " + args.Message);
            }
            else if (args.Severity == XmlSeverityType.Error)
            {
                _validationErrors.Add("ERROR: " + args.Message);
                _validationFailed = true;
            }
        }// eof XMLValidationEventHandler()


        /// <summary>
        /// Loads the xml schema.
        /// </summary>
        private void LoadSchemaFile()
        {
            // A fresh set is created, so calling this again discards previously added schemas.
            _xsc = new XmlSchemaSet();

            FileInfo fi = new FileInfo(_schemaFile);
            if (fi.Exists)
            {
                // Load the XML Schema set.
                _xsc.Add(null, fi.FullName);
            }
            else
            {
                string strMessage = SystemInfoResourceManager.LoadString("SchemaNotFound");
                strMessage += ": " + fi.FullName;
                throw new FileNotFoundException(strMessage);
            }
        } // eof LoadSchemaFile()


        /// <summary>
        /// Builds a single string containing all validation exceptions.
        /// </summary>
        private string BuildXMLValidationExceptionList()
        {
            // Each message is preceded by "\n": two errors give "\nERROR: a\nERROR: b", and no
            // messages give an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (string validationError in _validationErrors)
            {
                sb.Append("\n");
                sb.Append(validationError);
            }
            return sb.ToString();
        }// eof BuildXMLValidationExceptionList()


        #endregion
    } // eof class ComponentsConfigurationLoader

}
