using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

namespace Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation
{
	/// <summary>
	/// Keeps the user's persisted settings of one desktop: XML blocks and named parameters, each
	/// in a section with an id. They are kept in memory and written to the persistence file of the
	/// desktop by Flush.
	/// </summary>
	/// <remarks>
	/// The file is "DDP." + desktop configuration name + "Persistence.xml" in the desktop's user
	/// directory:
	/// <code>
	/// &lt;Persistence&gt;
	///   &lt;Section id="..."&gt;&lt;XmlInfo&gt;...&lt;/XmlInfo&gt;&lt;Parameter name="..." value="..."/&gt;&lt;/Section&gt;
	/// &lt;/Persistence&gt;
	/// </code>
	/// </remarks>
	public class DFLPersistenceManager : IPersistenceManager
	{
		#region private members
		private const string RootElement = "Persistence";
		private const string SectionElement = "Section";
		private const string XmlInfoElement = "XmlInfo";
		private const string ParameterElement = "Parameter";

		private readonly string _fileName;
		private readonly XmlDocument _document = new XmlDocument();
		private readonly object _lock = new object();
		#endregion

		#region construction
		/// <summary>
		/// Loads the persistence file of the calling thread's desktop (an unreadable file is
		/// reported and replaced by an empty one) and registers the persistence manager service.
		/// The file lies in the directory the configuration file manager gives for this desktop.
		/// </summary>
		public DFLPersistenceManager(IDesktopFrameManager desktopFrameManager)
		{
			string directory = null;
			DFLConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as DFLConfigurationFileManager;
			if (configurationFileManager != null)
			{
				directory = configurationFileManager.DesktopDirectoryPath;
			}
			else
			{
				directory = Path.GetTempPath();
			}
			_fileName = Path.Combine(directory, "DDP." + DFLFrameWindow.DesktopConfigurationName + "Persistence.xml");
			Load();
			ServiceManager.GetInstance().RegisterService(PersistenceManagerService.GUID, this);
		}
		#endregion

		#region properties
		/// <summary>
		/// Full path of the persistence file.
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
		}
		#endregion

		#region IPersistenceManager
		/// <summary>
		/// Returns the XML block stored under the key, String.Empty when there is none.
		/// </summary>
		public string RestoreXMLInfo(string key)
		{
			lock (_lock)
			{
				XmlElement section = FindSection(key, false);
				XmlElement info = (section != null) ? section[XmlInfoElement] : null;
				if (info == null)
				{
					return string.Empty;
				}
				return (info.GetAttribute("text") == "true") ? info.InnerText : info.InnerXml;
			}
		}

		/// <summary>
		/// Stores an XML block under the key (text that is not XML is kept as text).
		/// </summary>
		public void SaveXMLInfo(string key, string xml)
		{
			lock (_lock)
			{
				XmlElement section = FindSection(key, true);
				XmlElement info = section[XmlInfoElement];
				if (info == null)
				{
					info = _document.CreateElement(XmlInfoElement);
					section.PrependChild(info);
				}
				info.RemoveAttribute("text");
				try
				{
					info.InnerXml = (xml != null) ? xml : string.Empty;
				}
				catch (XmlException)
				{
					info.InnerText = xml;
					info.SetAttribute("text", "true");
				}
			}
		}

		/// <summary>
		/// Returns the integer parameter of the section, the default when it is not stored or is
		/// no number.
		/// </summary>
		public int RestoreParameterInfo(string section, string name, int defaultValue)
		{
			string value = RestoreParameterInfo(section, name, (string)null);
			int result;
			if (value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return defaultValue;
		}

		/// <summary>
		/// Returns the parameter of the section, the default when it is not stored.
		/// </summary>
		public string RestoreParameterInfo(string section, string name, string defaultValue)
		{
			lock (_lock)
			{
				XmlElement parameter = FindParameter(section, name, false);
				return (parameter != null) ? parameter.GetAttribute("value") : defaultValue;
			}
		}

		/// <summary>
		/// Stores an integer parameter in the section.
		/// </summary>
		public void SaveParameterInfo(string section, string name, int value)
		{
			SaveParameterInfo(section, name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stores a parameter in the section.
		/// </summary>
		public void SaveParameterInfo(string section, string name, string value)
		{
			lock (_lock)
			{
				FindParameter(section, name, true).SetAttribute("value", (value != null) ? value : string.Empty);
			}
		}

		/// <summary>
		/// Writes everything stored to the persistence file.
		/// </summary>
		public void Flush()
		{
			lock (_lock)
			{
				try
				{
					string directory = Path.GetDirectoryName(_fileName);
					if (!Directory.Exists(directory))
					{
						Directory.CreateDirectory(directory);
					}
					string temporaryFile = _fileName + ".tmp";
					_document.Save(temporaryFile);
					if (File.Exists(_fileName))
					{
						File.Delete(_fileName);
					}
					File.Move(temporaryFile, _fileName);
				}
				catch (Exception e)
				{
					throw new PersistenceManagerException(e);
				}
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Removes every section whose id is not in the list (a copied persistence file keeps only
		/// the sections a new desktop may take over).
		/// </summary>
		public void RemoveAllSectionsExcept(List<string> sectionsToKeep)
		{
			lock (_lock)
			{
				List<XmlNode> remove = new List<XmlNode>();
				foreach (XmlNode node in _document.DocumentElement.ChildNodes)
				{
					XmlElement section = node as XmlElement;
					if (section == null || !sectionsToKeep.Contains(section.GetAttribute("id")))
					{
						remove.Add(node);
					}
				}
				foreach (XmlNode node in remove)
				{
					_document.DocumentElement.RemoveChild(node);
				}
			}
		}
		#endregion

		#region private methods
		private void Load()
		{
			_document.RemoveAll();
			if (File.Exists(_fileName))
			{
				try
				{
					_document.Load(_fileName);
					if (_document.DocumentElement != null && _document.DocumentElement.Name == RootElement)
					{
						return;
					}
				}
				catch (XmlException e)
				{
					BaseConfigLoader.BaseConfigLoader.DoReport(new PersistenceManagerException(e));
				}
				_document.RemoveAll();
			}
			_document.AppendChild(_document.CreateElement(RootElement));
		}

		private XmlElement FindSection(string id, bool create)
		{
			foreach (XmlNode node in _document.DocumentElement.ChildNodes)
			{
				XmlElement section = node as XmlElement;
				if (section != null && section.GetAttribute("id") == id)
				{
					return section;
				}
			}
			if (!create)
			{
				return null;
			}
			XmlElement newSection = _document.CreateElement(SectionElement);
			newSection.SetAttribute("id", id);
			_document.DocumentElement.AppendChild(newSection);
			return newSection;
		}

		private XmlElement FindParameter(string sectionId, string name, bool create)
		{
			XmlElement section = FindSection(sectionId, create);
			if (section == null)
			{
				return null;
			}
			foreach (XmlNode node in section.ChildNodes)
			{
				XmlElement parameter = node as XmlElement;
				if (parameter != null && parameter.Name == ParameterElement && parameter.GetAttribute("name") == name)
				{
					return parameter;
				}
			}
			if (!create)
			{
				return null;
			}
			XmlElement newParameter = _document.CreateElement(ParameterElement);
			newParameter.SetAttribute("name", name);
			section.AppendChild(newParameter);
			return newParameter;
		}
		#endregion
	}
}
