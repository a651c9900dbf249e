using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;

namespace Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation
{
	/// <summary>
	/// Knows the directories of the desktop and finds its configuration files.
	/// </summary>
	/// <remarks>
	/// The app settings file (e.g. DDP.ENGAppSettings.xml) lies beside the executable and holds
	/// <c>&lt;add key="..." value="..."/&gt;</c> entries (as in an appSettings section).
	/// <list type="bullet">
	/// <item>bin: the directory of the executable.</item>
	/// <item>config and schema: the bin directory.</item>
	/// <item>user: &lt;application data&gt;/Callalor/DDP/&lt;desktop configuration name&gt;.</item>
	/// <item>user config: &lt;user&gt;/Config; each further desktop (id other than the default)
	/// keeps its own files in &lt;user config&gt;/Desktops/&lt;id&gt; (DesktopDirectoryPath).</item>
	/// <item>layout: &lt;desktop directory&gt;/layouts, one subdirectory per perspective.</item>
	/// </list>
	/// </remarks>
	public class DFLConfigurationFileManager : IConfigurationFileManager
	{
		#region private members
		private readonly Dictionary<string, string> _appSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly string _binPath;
		private readonly string _userDirectoryPath;
		private readonly string _desktopId;
		#endregion

		#region construction
		/// <summary>
		/// Reads the app settings file of the given name from the bin directory (a missing file
		/// means no settings) and resolves the directories of the calling thread's desktop.
		/// </summary>
		public DFLConfigurationFileManager(string appSettingsFileName)
		{
			_binPath = GetExecutableDirectory();
			_desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
			ReadAppSettings(Path.Combine(_binPath, appSettingsFileName));
			string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			if (string.IsNullOrEmpty(applicationData))
			{
				applicationData = Path.GetTempPath();
			}
			// "DDP.ENGAppSettings.xml" gives the configuration name "ENG".
			string configurationName = Path.GetFileNameWithoutExtension(appSettingsFileName);
			if (configurationName.StartsWith("DDP.") && configurationName.EndsWith("AppSettings"))
			{
				configurationName = configurationName.Substring(4, configurationName.Length - 4 - "AppSettings".Length);
			}
			_userDirectoryPath = Path.Combine(Path.Combine(Path.Combine(applicationData, "Callalor"), "DDP"), configurationName);
		}

		#endregion

		#region IConfigurationFileManager
		/// <summary>
		/// The directory of the executable.
		/// </summary>
		public string BinPath
		{
			get { return _binPath; }
		}

		/// <summary>
		/// The directory of the configuration files.
		/// </summary>
		public string ConfigDirectoryPath
		{
			get { return _binPath; }
		}

		/// <summary>
		/// The directory of the XML schemas.
		/// </summary>
		public string SchemaDirectoryPath
		{
			get { return _binPath; }
		}

		/// <summary>
		/// The user's own directory of this desktop configuration (created on first use).
		/// </summary>
		public string UserDirectoryPath
		{
			get { return CheckAndCreateValidDirectory(_userDirectoryPath); }
		}

		/// <summary>
		/// The user's configuration directory, shared by all desktops (created on first use).
		/// </summary>
		public string UserConfigDirectoryPath
		{
			get { return CheckAndCreateValidDirectory(Path.Combine(_userDirectoryPath, "Config")); }
		}

		/// <summary>
		/// The directory of the user files of this desktop: the user configuration directory for
		/// the default desktop, Desktops/&lt;id&gt; below it for the others.
		/// </summary>
		public string DesktopDirectoryPath
		{
			get
			{
				string path = Path.Combine(_userDirectoryPath, "Config");
				if (!string.IsNullOrEmpty(_desktopId) && _desktopId != MultiDesktopConstants.DefaultDesktopId)
				{
					path = Path.Combine(Path.Combine(path, "Desktops"), _desktopId);
				}
				return CheckAndCreateValidDirectory(path);
			}
		}

		/// <summary>
		/// The directory of the saved layouts of this desktop, one subdirectory per perspective.
		/// </summary>
		public string LayoutDirectoryPath
		{
			get { return CheckAndCreateValidDirectory(Path.Combine(DesktopDirectoryPath, "layouts")); }
		}

		/// <summary>
		/// Returns the full path of a configuration file: the user's copy of this desktop first,
		/// then the shared user copy, then the configuration directory, then the bin directory.
		/// A rooted name is returned when it exists. Null when the file is nowhere.
		/// </summary>
		public string GetConfigurationFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			if (Path.IsPathRooted(fileName))
			{
				return File.Exists(fileName) ? fileName : null;
			}
			string[] directories = new string[]
			{
				Path.Combine(_userDirectoryPath, "Config"),
				_binPath
			};
			string desktopPath = DesktopDirectoryPath;
			if (desktopPath != directories[0])
			{
				string candidate = Path.Combine(desktopPath, fileName);
				if (File.Exists(candidate))
				{
					return candidate;
				}
			}
			foreach (string directory in directories)
			{
				string candidate = Path.Combine(directory, fileName);
				if (File.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the value of a key of the app settings file, or null when it is not set.
		/// </summary>
		public string GetAppSetting(string key)
		{
			string value;
			if (key != null && _appSettings.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// Creates the directory when it does not exist yet and returns it.
		/// </summary>
		public string CheckAndCreateValidDirectory(string directory)
		{
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			return directory;
		}
		#endregion

		#region private methods
		private static string GetExecutableDirectory()
		{
			// The desktop's own assembly (the exe), where it was loaded from: under a test host the
			// entry assembly lies elsewhere and the assembly may run from a shadow copy.
			string location = new Uri(typeof(DFLConfigurationFileManager).Assembly.CodeBase).LocalPath;
			return Path.GetDirectoryName(Path.GetFullPath(location));
		}

		private void ReadAppSettings(string fileName)
		{
			if (!File.Exists(fileName))
			{
				return;
			}
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(fileName);
				foreach (XmlNode node in document.SelectNodes("//add[@key]"))
				{
					XmlAttribute value = node.Attributes["value"];
					_appSettings[node.Attributes["key"].Value] = (value != null) ? value.Value : string.Empty;
				}
			}
			catch (XmlException e)
			{
				throw new ConfigFileException(e);
			}
		}
		#endregion
	}
}
