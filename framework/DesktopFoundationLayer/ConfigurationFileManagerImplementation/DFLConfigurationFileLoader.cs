using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation
{
	/// <summary>
	/// Base class of the loader of a desktop's configuration files (its desktop objects, menus,
	/// toolbars and windows, and its loading sequence). The derived loader of each desktop reads
	/// its own files; the frame window and the assemblies manager use the members here.
	/// </summary>
	public abstract class DFLConfigurationFileLoader
	{
		#region protected members
		protected IDesktopFrameManager desktopFrameManager;
		protected string loadingSequenceFile;
		protected string loadingSequenceWildcard;
		protected bool useSpecificLoadingSequences;
		private bool _restoreLayout = true;
		private FormWindowState _defaultMDIWindowState = FormWindowState.Normal;
		#endregion

		#region construction
		/// <summary>
		/// A loader with the loading sequence file of the desktop, the wildcard of its additional
		/// loading sequence files and whether those are read as well.
		/// </summary>
		protected DFLConfigurationFileLoader(string loadingSequenceFile, string loadingSequenceWildcard, bool useSpecificLoadingSequences)
		{
			this.loadingSequenceFile = loadingSequenceFile;
			this.loadingSequenceWildcard = loadingSequenceWildcard;
			this.useSpecificLoadingSequences = useSpecificLoadingSequences;
		}
		#endregion

		#region properties
		/// <summary>
		/// Whether the last layout is restored at start and saved at shutdown.
		/// </summary>
		public bool RestoreLayout
		{
			get { return _restoreLayout; }
			set { _restoreLayout = value; }
		}

		/// <summary>
		/// The window state a document window gets in simple MDI.
		/// </summary>
		public FormWindowState DefaultMDIWindowState
		{
			get { return _defaultMDIWindowState; }
			set { _defaultMDIWindowState = value; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Called when all managers exist.
		/// </summary>
		public virtual void Initialize(IDesktopFrameManager desktopFrameManager)
		{
			this.desktopFrameManager = desktopFrameManager;
		}

		/// <summary>
		/// Reads the configuration files.
		/// </summary>
		public abstract void LoadConfigurationSettings();

		/// <summary>
		/// Builds the menus and toolbars of the frame from the configuration.
		/// </summary>
		public abstract void SetUpGUI(bool createMenus, bool createToolbars);

		/// <summary>
		/// The full paths of the loading sequence files, in reading order: the desktop's loading
		/// sequence file, then (when they are used) the files matching the wildcard, sorted by
		/// name. Files are searched as the configuration file manager finds them; missing ones are
		/// left out.
		/// </summary>
		/// <remarks>
		/// A loading sequence file lists the desktop applications to create, in order:
		/// <code>
		/// &lt;LoadingSequence&gt;
		///   &lt;DesktopApplication Assembly="DDP.EngineeringDesktop" Type="Full.Type.Name"/&gt;
		/// &lt;/LoadingSequence&gt;
		/// </code>
		/// </remarks>
		public virtual string[] GetLoadingSequenceFiles()
		{
			List<string> files = new List<string>();
			IConfigurationFileManager configurationFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configurationFileManager == null)
			{
				return files.ToArray();
			}
			string mainFile = configurationFileManager.GetConfigurationFile(loadingSequenceFile);
			if (mainFile != null)
			{
				files.Add(mainFile);
			}
			if (useSpecificLoadingSequences && !string.IsNullOrEmpty(loadingSequenceWildcard)
				&& Directory.Exists(configurationFileManager.ConfigDirectoryPath))
			{
				string[] specificFiles = Directory.GetFiles(configurationFileManager.ConfigDirectoryPath, loadingSequenceWildcard);
				Array.Sort(specificFiles, StringComparer.Ordinal);
				files.AddRange(specificFiles);
			}
			return files.ToArray();
		}
		#endregion
	}
}
