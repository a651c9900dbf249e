using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.AssembliesManagerImplementation
{
	/// <summary>
	/// Loads the assemblies of the desktop applications listed in the loading sequence and
	/// creates the applications.
	/// </summary>
	/// <remarks>
	/// With the command-line argument CreateStartAssembly, the applications read from all
	/// loading sequence files are written into one merged loading sequence
	/// ("DDP." + desktop name + "LoadingSequenceMerged.xml" in the user configuration directory).
	/// While that file exists, later starts read only it (UseMergedLoadingSequence).
	/// </remarks>
	public class DFLAssembliesManager
	{
		#region private members
		private readonly bool _createStartAssembly;
		private readonly string _mergedLoadingSequenceFile;
		#endregion

		#region construction
		/// <summary>
		/// A manager for the desktop of the given short name (e.g. "ENG").
		/// </summary>
		public DFLAssembliesManager(bool createStartAssembly, string desktopName)
		{
			_createStartAssembly = createStartAssembly;
			IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configurationFileManager != null)
			{
				_mergedLoadingSequenceFile = Path.Combine(configurationFileManager.UserConfigDirectoryPath, "DDP." + desktopName + "LoadingSequenceMerged.xml");
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// True when the merged loading sequence is read in place of the loading sequence files.
		/// </summary>
		public bool UseMergedLoadingSequence
		{
			get { return !_createStartAssembly && _mergedLoadingSequenceFile != null && File.Exists(_mergedLoadingSequenceFile); }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Reads the loading sequence and hands each desktop application created from it to the
		/// application manager, in the order listed. An entry listed twice is created once.
		/// </summary>
		public void StartUp(DFLDesktopApplicationManager desktopApplicationManager, DFLConfigurationFileLoader configurationFileLoader)
		{
			string[] files = UseMergedLoadingSequence
				? new string[] { _mergedLoadingSequenceFile }
				: configurationFileLoader.GetLoadingSequenceFiles();

			List<KeyValuePair<string, string>> applications = new List<KeyValuePair<string, string>>();
			foreach (string file in files)
			{
				ReadLoadingSequence(file, applications);
			}
			if (_createStartAssembly && _mergedLoadingSequenceFile != null)
			{
				WriteMergedLoadingSequence(applications);
			}
			foreach (KeyValuePair<string, string> application in applications)
			{
				desktopApplicationManager.AddDesktopApplication(CreateApplication(application.Key, application.Value));
			}
		}
		#endregion

		#region private methods
		private static void ReadLoadingSequence(string file, List<KeyValuePair<string, string>> applications)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(file);
			}
			catch (Exception e)
			{
				throw new ConfigFileException(file + ": " + e.Message);
			}
			foreach (XmlElement element in document.SelectNodes("/LoadingSequence/DesktopApplication"))
			{
				KeyValuePair<string, string> application = new KeyValuePair<string, string>(element.GetAttribute("Assembly"), element.GetAttribute("Type"));
				if (!applications.Contains(application))
				{
					applications.Add(application);
				}
			}
		}

		private void WriteMergedLoadingSequence(List<KeyValuePair<string, string>> applications)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("LoadingSequence");
			document.AppendChild(root);
			foreach (KeyValuePair<string, string> application in applications)
			{
				XmlElement element = document.CreateElement("DesktopApplication");
				element.SetAttribute("Assembly", application.Key);
				element.SetAttribute("Type", application.Value);
				root.AppendChild(element);
			}
			document.Save(_mergedLoadingSequenceFile);
		}

		private static object CreateApplication(string assemblyName, string typeName)
		{
			try
			{
				Assembly assembly = string.IsNullOrEmpty(assemblyName) ? Assembly.GetExecutingAssembly() : Assembly.Load(assemblyName);
				Type type = assembly.GetType(typeName, true);
				return Activator.CreateInstance(type);
			}
			catch (Exception e)
			{
				throw new ApplicationLoadException(typeName + " (" + assemblyName + ")", e);
			}
		}
		#endregion
	}
}
