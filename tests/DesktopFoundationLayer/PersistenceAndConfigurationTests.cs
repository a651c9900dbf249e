/*
 * Tests the persistence manager and the configuration file manager against a temporary per-user
 * folder. TemporaryUserFolder gives each test a fresh directory through XDG_CONFIG_HOME and a
 * desktop id of its own for the calling thread, and undoes both on dispose. Because the
 * environment variable belongs to the whole process, every test class that uses it joins one
 * collection that xUnit runs without parallelism. The tests write settings, create new managers
 * that read them back, and check which paths and files the configuration manager picks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace Callalor.DDP.Tests.DesktopFoundationLayer
{
	/// <summary>
	/// Tests that change the user's application data folder (XDG_CONFIG_HOME under Mono) run one
	/// at a time.
	/// </summary>
	[CollectionDefinition("DFL user folder", DisableParallelization = true)]
	public class UserFolderCollection
	{
	}

	/// <summary>
	/// Points the application data folder to a fresh temporary directory while a test runs, and
	/// gives the calling thread a desktop of its own (its own services).
	/// </summary>
	internal sealed class TemporaryUserFolder : IDisposable
	{
		private readonly string _previous;
		/// <summary>
		/// A fresh id per instance, so each test gets services of its own and, as the configuration
		/// test shows, its own Desktops/&lt;id&gt; layout folder.
		/// </summary>
		private readonly string _desktopId = "dfltest-" + Guid.NewGuid().ToString("N");

		public TemporaryUserFolder()
		{
			// Ties the calling thread to the new desktop id before any manager is created in the
			// test.
			MultiDesktopServiceInstancesManager.RegisterThreadId(_desktopId);
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dfl-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			_previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
			// The previous value is kept, even when it is null, so Dispose can restore it.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path);
		}

		public string Path { get; private set; }

		public string DesktopId
		{
			get { return _desktopId; }
		}

		public void Dispose()
		{
			// The desktop's managers are released before its id is unregistered.
			MultiDesktopServiceInstancesManager.ReleaseManagers(_desktopId);
			MultiDesktopServiceInstancesManager.UnRegisterThreadId(_desktopId);
			// A null previous value removes the variable again.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previous);
			try
			{
				// A failure to delete the folder with an IOException is ignored, so cleanup cannot
				// fail the test.
				Directory.Delete(Path, true);
			}
			catch (IOException)
			{
			}
		}
	}

	[Collection("DFL user folder")]
	public class PersistenceAndConfigurationTests
	{
		[Fact]
		public void PersistenceIsReadBackByANewManagerAndSectionsAreRemoved()
		{
			using (TemporaryUserFolder folder = new TemporaryUserFolder())
			{
				DFLConfigurationFileManager configurationFileManager = new DFLConfigurationFileManager("DDP.DFLTestAppSettings.xml");
				ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, configurationFileManager);

				DFLPersistenceManager first = new DFLPersistenceManager(null);
				// Content is stored under its key as given; the plain string below, which is not
				// XML, comes back unchanged.
				first.SaveXMLInfo("0D0157BF-69A0-472f-96DA-6767299AF878", "<OptionsSettings persistenceGuid='0D0157BF'><MDIStyle>1</MDIStyle></OptionsSettings>");
				first.SaveXMLInfo("Plain", "not <xml");
				first.SaveParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 12);
				first.SaveParameterInfo("Perspectives", "LastActive", "{42}");
				first.Flush();
				// The settings file lies inside the temporary folder.
				Assert.StartsWith(folder.Path, first.FileName);

				// Each new manager reads back what the earlier one flushed.
				DFLPersistenceManager second = new DFLPersistenceManager(null);
				XmlDocument settings = new XmlDocument();
				settings.LoadXml(second.RestoreXMLInfo("0D0157BF-69A0-472f-96DA-6767299AF878"));
				Assert.Equal("1", settings.DocumentElement["MDIStyle"].InnerText);
				Assert.Equal("not <xml", second.RestoreXMLInfo("Plain"));
				Assert.Equal(12, second.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10));
				Assert.Equal("{42}", second.RestoreParameterInfo("Perspectives", "LastActive", string.Empty));
				// Missing entries give the caller's default for parameters and an empty string for
				// XML info.
				Assert.Equal(10, second.RestoreParameterInfo("DocWindowList", "Missing", 10));
				Assert.Equal(string.Empty, second.RestoreXMLInfo("Missing"));

				// Only the DocWindowList section survives: after the flush, the third manager
				// finds neither the XML info nor the Perspectives parameter.
				second.RemoveAllSectionsExcept(new List<string> { "DocWindowList" });
				second.Flush();
				DFLPersistenceManager third = new DFLPersistenceManager(null);
				Assert.Equal(string.Empty, third.RestoreXMLInfo("0D0157BF-69A0-472f-96DA-6767299AF878"));
				Assert.Equal(string.Empty, third.RestoreParameterInfo("Perspectives", "LastActive", string.Empty));
				Assert.Equal(12, third.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10));
			}
		}

		[Fact]
		public void ConfigurationFileManagerResolvesDirectoriesAndFiles()
		{
			using (TemporaryUserFolder folder = new TemporaryUserFolder())
			{
				DFLConfigurationFileManager manager = new DFLConfigurationFileManager("DDP.DFLTestAppSettings.xml");
				string userDirectory = Path.Combine(Path.Combine(Path.Combine(folder.Path, "Callalor"), "DDP"), "DFLTest");
				Assert.Equal(userDirectory, manager.UserDirectoryPath);
				Assert.Equal(Path.Combine(userDirectory, "Config"), manager.UserConfigDirectoryPath);
				// A desktop other than the default one keeps its layouts below Desktops/<id>.
				string desktopDirectory = Path.Combine(Path.Combine(manager.UserConfigDirectoryPath, "Desktops"), folder.DesktopId);
				Assert.Equal(Path.Combine(desktopDirectory, "layouts"), manager.LayoutDirectoryPath);
				// Once its path has been read, the layout directory exists on disk.
				Assert.True(Directory.Exists(manager.LayoutDirectoryPath));
				Assert.Equal(manager.BinPath, manager.ConfigDirectoryPath);
				// A setting that is not given yields null.
				Assert.Null(manager.GetAppSetting("NativeExceptionHandling"));

				// A file of the bin directory is found there, the user's copy wins over it, and an
				// unknown file gives null.
				string binFile = "DDP.DFLTest" + Guid.NewGuid().ToString("N") + ".xml";
				// The random name keeps this file in the shared bin directory from clashing with
				// other files. The finally block removes it, while the user copy goes away with
				// the temporary folder.
				File.WriteAllText(Path.Combine(manager.BinPath, binFile), string.Empty);
				try
				{
					Assert.Equal(Path.Combine(manager.BinPath, binFile), manager.GetConfigurationFile(binFile));
					string userCopy = Path.Combine(manager.UserConfigDirectoryPath, binFile);
					File.WriteAllText(userCopy, string.Empty);
					Assert.Equal(userCopy, manager.GetConfigurationFile(binFile));
					Assert.Null(manager.GetConfigurationFile("DDP.NoSuchFile.xml"));
				}
				finally
				{
					File.Delete(Path.Combine(manager.BinPath, binFile));
				}
			}
		}

		[Fact]
		public void AppSettingsFileSetsValues()
		{
			using (TemporaryUserFolder folder = new TemporaryUserFolder())
			{
				// This first manager only supplies the bin path; the settings file is written
				// there before the manager that reads it is created.
				string binPath = new DFLConfigurationFileManager("DDP.DFLSettingsTestAppSettings.xml").BinPath;
				string settingsFile = Path.Combine(binPath, "DDP.DFLSettingsTestAppSettings.xml");
				File.WriteAllText(settingsFile,
					"<configuration><appSettings>" +
					"<add key=\"NativeExceptionHandling\" value=\"True\"/>" +
					"</appSettings></configuration>");
				try
				{
					DFLConfigurationFileManager manager = new DFLConfigurationFileManager("DDP.DFLSettingsTestAppSettings.xml");
					Assert.Equal("True", manager.GetAppSetting("NativeExceptionHandling"));
				}
				finally
				{
					// The file lies in the shared bin directory, outside the temporary folder, so
					// it has to be deleted here.
					File.Delete(settingsFile);
				}
			}
		}
	}
}
