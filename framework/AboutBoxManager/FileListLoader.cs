/*
 * Reads an XML file list, checks it against a schema from the configuration schema directory, and
 * turns each File element's location into a component description. A location the runtime resolves
 * as a COM ProgID is traced through its CLSID registry entries to a server file. Any other
 * location is treated as a file under the bin directory. If that file loads as an assembly, its
 * custom attributes describe it; if not, its file version resource does. Results accumulate in a
 * list that GetComponents copies out as an array. The constructor must succeed first, because it
 * loads the schema LoadFileList validates against, and both need the configuration file manager
 * service to be registered.
 */
#region Using directive

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using FileVersionInfo=System.Diagnostics.FileVersionInfo; // due to ambiguity with the namespace System.Management
using Microsoft.Win32;

using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

#endregion

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Each instance keeps its own schema set, per-load validation state and component list. Every
    /// LoadFileList call appends to the list, and nothing in this class clears it.
    /// </summary>
    public class FileListLoader
    {
        private const string _schemaFile = "DDP.AboutBoxFileList.xsd";
        /// <summary>
        /// Holds only the results of ProcessProgID or ProcessFilename, because GetComponents casts
        /// each element back to DDPComponentInfo.
        /// </summary>
        protected ArrayList _componentListArray;
        private XmlSchemaSet _xsc;
        /// <summary>
        /// XMLValidationEventHandler sets this while the document loads, and LoadFileList checks it
        /// right after and resets it at the start of each load.
        /// </summary>
        private bool _validationFailed;
        private readonly List<string> _validationErrors = new List<string>();

        public FileListLoader()
        {
            _componentListArray = new ArrayList();

            // Construction throws if the service is absent or the schema file is missing, so no
            // instance exists without a loaded schema set.
            IConfigurationFileManager configFileMan = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (configFileMan == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }

            LoadSchemaFile(Path.Combine(configFileMan.SchemaDirectoryPath, _schemaFile));
        }

        public void LoadFileList(string configFile)
        {
            // Validation state is reset so that messages from a previous load don't leak into this
            // one's result.
            _validationFailed = false;
            _validationErrors.Clear();
            string errorFile = string.Empty;
            try
            {
                IConfigurationFileManager configFileMan = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (configFileMan == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                // configFile is resolved relative to the bin directory. errorFile keeps that path
                // for the error message, and it stays empty if a failure happens before this
                // point.
                errorFile = Path.Combine(configFileMan.BinPath, configFile);
                FileInfo fInfo = new FileInfo(errorFile);
                if (!fInfo.Exists)
                {
                    throw new FileNotFoundException(fInfo.FullName);
                }

                // create XML validation
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas = _xsc;
                // With a handler attached, validation problems go to it instead of throwing on the
                // first one, so every warning and error in the document is collected.
                settings.ValidationEventHandler += new ValidationEventHandler(XMLValidationEventHandler);
                XmlDocument xmlDoc = new XmlDocument();
                using (XmlReader r = XmlReader.Create(fInfo.FullName, settings))
                {
                    //load and parse file list (to be validated)
                    xmlDoc.Load(r);
                }

                // Only errors set the flag. Warnings alone let the load continue, and their text
                // is reported only when an error also occurs.
                if (_validationFailed)
                {
                    throw new XmlException(BuildXMLValidationExceptionList());
                }

                // The query matches File elements at any depth. ProcessFile adds as it goes, so if
                // a later node throws, components from earlier nodes stay in the list.
                XmlNodeList nodes = xmlDoc.SelectNodes("//File");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        ProcessFile(node);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try is rewrapped as an XmlException carrying the
                // localized prefix and the resolved path, with the original as the inner
                // exception. This includes the validation XmlException above and a missing service
                // or file.
                throw new XmlException(AboutBoxManager.LoadString("InvalidXml")+errorFile, ex);
            }
        }

        public DDPComponentInfo[] GetComponents()
        {
            // Each call builds a new array, so changing it doesn't alter the internal list. An
            // empty list gives a zero-length array.
            int componentCount = _componentListArray.Count;
            DDPComponentInfo[] components = new DDPComponentInfo[componentCount];
            for (int i = 0; i < componentCount; i++)
            {
                components[i] = (DDPComponentInfo)_componentListArray[i];
            }
            return components;
        }

        private void ProcessFile(XmlNode fileNode)
        {
            if (fileNode == null)
            {
                return;
            }

            // If the location attribute is absent, GetNamedItem yields null and the Value access
            // throws, which LoadFileList reports as invalid XML.
            string location = fileNode.Attributes.GetNamedItem("location").Value;

            Type type;
            try
            {
                // A non-null type means the location is a registered ProgID; otherwise it is
                // handled as a file name.
                type = Type.GetTypeFromProgID(location);
            }
            catch (NotImplementedException)
            {
                // Mono has no COM and throws here instead of returning null: a plain file entry.
                type = null;
            }

            // ProcessProgID may return null when no server key is found, and such an entry is not
            // stored.
            DDPComponentInfo component = (type != null ? ProcessProgID(location) : ProcessFilename(location));

            // in case of an error information not to store it
            if (component != null)
            {
                _componentListArray.Add(component);
            }
        }

        private static DDPComponentInfo ProcessProgID(string progID)
        {
            DDPCOMComponentInfo result=null;

            Guid guidCLSID;
            // When the native lookup leaves the CLSID as Guid.Empty, the ProgID counts as unknown
            // and an exception is thrown.
            NativeAPI.CLSIDFromProgID(progID, out guidCLSID);
            if (guidCLSID == Guid.Empty)
            {
                throw new Exception(AboutBoxManager.LoadString("ProgIDNotFound")+"("+progID+")");
            }

            // check for registry key to get information
            string regKeyStr = @"CLSID\{" + guidCLSID + @"}\LocalServer32";

            RegistryKey regKey = Registry.ClassesRoot;
            RegistryKey currentKey = regKey.OpenSubKey(regKeyStr);
            if (currentKey == null)
            {
                regKeyStr = @"CLSID\{" + guidCLSID + @"}\LocalServer";
                currentKey = regKey.OpenSubKey(regKeyStr);
            }
            if (currentKey == null)
            {
                regKeyStr = @"CLSID\{" + guidCLSID + @"}\InprocServer32";
                currentKey = regKey.OpenSubKey(regKeyStr);
            }
            if (currentKey == null)
            {
                // A missing server key is not an exception. The user sees a message box, result
                // stays null, and ProcessFile drops the entry while loading continues.
                string msg=String.Format(AboutBoxManager.LoadString("RegistryKeyNotFound"), guidCLSID, progID);
                MessageBox.Show(msg, AboutBoxManager.LoadString("AboutBoxErrorTitle"));
            }
            else
            {
                // The key's default value is taken as the server path, and the key is closed right
                // after reading it.
                object argFileName = currentKey.GetValue("");
                currentKey.Close();
                if (argFileName == null)
                {
                    throw new Exception(AboutBoxManager.LoadString("RegistryKeyDefaultValueNotFound"));
                }

                string executableWithPath = argFileName.ToString();

                // Escaped and plain double quotes are removed, so a quoted path loses its quotes.
                // Anything else in the string stays part of the path checked below.
                executableWithPath = executableWithPath.Replace("\\\"", "");
                executableWithPath = executableWithPath.Replace("\"", "");

                // check if file exists
                if (!File.Exists(executableWithPath))
                {
                    throw new FileNotFoundException(executableWithPath);
                }

                FileInfo info = new FileInfo(executableWithPath);
                FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(executableWithPath);

                result = new DDPCOMComponentInfo();
                result.ProgID = progID;
                result.OriginalFilename = executableWithPath;
                // The date is the file's last write time in the current culture's short date form.
                result.Date = info.LastWriteTime.ToShortDateString();
                result.AddFileInfo(fileInfo);
            }

            return result;
        }

        private static DDPComponentInfo ProcessAssembly(Assembly loadedAssembly, string fileName)
        {
            DDPAssemblyComponentInfo result=null;

            // A null assembly gives a null result.
            if (loadedAssembly != null)
            {
                // result placed here to allow for specialized derivation based on XML information
                result = new DDPAssemblyComponentInfo();
                result.File = fileName;
                FillWithAssemblyInfo(loadedAssembly, result);

                if (File.Exists(fileName))
                {
                    FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(fileName);
                    // The file version is assigned after the attribute pass, so when the file
                    // exists it is the value left in Version.
                    result.Version = fileInfo.FileVersion;
                }
            }

            return result;
        }

        private static DDPComponentInfo ProcessFilename(string fileName)
        {
            DDPComponentInfo result;

            IConfigurationFileManager configFileMan = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (configFileMan == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            }

            string fullPath = Path.Combine(configFileMan.BinPath, fileName);
            Assembly loadedAssembly;

            try
            {
                // Only I/O, argument and bad-image errors count as "not an assembly". A missing
                // file (FileNotFoundException is an IOException) or a native DLL falls through to
                // the file-version branch, while any other exception propagates to LoadFileList.
                loadedAssembly = Assembly.LoadFrom(fullPath);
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

            if (loadedAssembly != null)
            {
                result = ProcessAssembly(loadedAssembly, fullPath);
            }
            else
            {
                FileVersionInfo fileInfo;

                // file not found
                if (!File.Exists(fullPath))
                {
                    // put in component as invalid so display for tech support
                    result = new DDPCOMComponentInfo();
                    result.IsValid = false;
                    ((DDPCOMComponentInfo) result).ProgID = fileName;
                }
                else
                {
                    fileInfo = FileVersionInfo.GetVersionInfo(fullPath);

                    result = new DDPCOMComponentInfo();
                    ((DDPCOMComponentInfo)result).ProgID = fileName;
                    ((DDPCOMComponentInfo)result).AddFileInfo(fileInfo);
                }

                // This runs for both branches, so a missing file still gets a Date; FileInfo
                // doesn't throw for a nonexistent path here.
                FileInfo info = new FileInfo(fullPath);
                ((DDPCOMComponentInfo)result).Date = info.LastWriteTime.ToShortDateString();
            }

            return result;
        }

        private void XMLValidationEventHandler(object sender, ValidationEventArgs args)
        {
            // Warnings are recorded without failing the load. Errors are recorded and set
            // _validationFailed, and other severities are ignored.
            switch (args.Severity)
            {
                case XmlSeverityType.Warning:
                    _validationErrors.Add(@"WARNING: " + args.Message);
                    break;

                case XmlSeverityType.Error:
                    _validationErrors.Add(@"ERROR: " + args.Message);
                    _validationFailed = true;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Each call replaces the schema set.
        /// </summary>
        private void LoadSchemaFile(string fileWithPath)
        {
            _xsc = new XmlSchemaSet();

            FileInfo info = new FileInfo(fileWithPath);
            if (info.Exists)
            {
                // A null target namespace makes the schema set use the schema's own
                // targetNamespace.
                _xsc.Add(null, info.FullName);
            }
            else
            {
                string message=AboutBoxManager.LoadString("SchemaNotFound");
                message=message+@": "+info.FullName;
                // Throwing here aborts the constructor.
                throw(new FileNotFoundException(message));
            }
        }

        private string BuildXMLValidationExceptionList()
        {
            StringBuilder result=new StringBuilder();
            foreach(string str in _validationErrors)
            {
                // Each message is preceded by a newline, so the exception text starts on a new
                // line and lists one message per line; no messages gives an empty string.
                result.Append("\n");
                result.Append(str);
            }
            return result.ToString();
        }

        private static void FillWithAssemblyInfo(Assembly loadedAssembly, DDPAssemblyComponentInfo info)
        {
            if (loadedAssembly == null || info == null)
            {
                return;
            }

            // All custom attributes on the assembly are handed to the info object one at a time
            // through AddAttribute.
            object[] attrList = loadedAssembly.GetCustomAttributes(true);
            foreach (object attribute in attrList)
            {
                info.AddAttribute(attribute);
            }
        }
    }
}
