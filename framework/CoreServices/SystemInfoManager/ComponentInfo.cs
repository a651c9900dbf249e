using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Drawing;
using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
    /// <summary>
    /// Abstract member class for objects that hold information for parts of the DDP system
    /// that contains of one or more assemblies, for example a base application.
    /// </summary>
    public abstract class ComponentInfo
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        protected ComponentInfo() { }

        /// <summary>
        /// Creates a formatted string from the captued data. Implemented in derived classes.
        /// </summary>
        /// <param name="reduced">The formatting shall be done in a "reduced" way.</param>
        /// <returns>Formatted string form contained data.</returns>
        public abstract string GetFormattedInfo(bool reduced);

        #region public properties

        /// <summary>
        /// Starts true; the loader clears it when the component's assembly could not be loaded, and
        /// such an entry is still listed with only its path.
        /// </summary>
        protected bool isValidComponent = true;
        /// <summary>
        /// Sets or returns a value that indicates if the component info is valid.
        /// </summary>
        public bool IsValid
        {
            set
            {
                isValidComponent = value;
            }
            get
            {
                return (isValidComponent);
            }
        }

        #endregion
    } // eof class ComponentInfo


    /// <summary>
    /// Concrete member class for objects that hold information for parts of the DDP system
    /// that have 1 associated assembly.
    /// </summary>
    public class AssemblyComponentInfo : ComponentInfo
    {
        #region member data

        protected string assemblyFile;
        protected string assemblyTitle;
        protected string assemblyDesc;
        protected string assemblyConfig;
        protected string assemblyCompany;
        protected string assemblyProduct;
        protected string assemblyCopyright;
        protected string assemblyTrademark;
        protected string assemblyVersion;

        protected string assemblyLastWriteDate;
        protected string extraInfoType;
        protected bool advancedComponent = false;
        protected string[] aboutBoxInfos;
        protected string aboutBoxIcon;
        protected Bitmap mainImage;

        protected ArrayList associatedFiles;

        protected IExtraInfo extraInfoInstance;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssemblyComponentInfo()
        {
            advancedComponent = false;
            // Four slots, one per about-box line, so AddAboutBoxInfo accepts indexes 0 to 3. Each
            // slot starts as String.Empty because GetFormattedInfo reads the Length of every slot,
            // and an empty slot is left out of the output.
            aboutBoxInfos = new String[4];
            aboutBoxInfos[0] = String.Empty;
            aboutBoxInfos[1] = String.Empty;
            aboutBoxInfos[2] = String.Empty;
            aboutBoxInfos[3] = String.Empty;
            associatedFiles = new ArrayList();

        } // eof AssemblyComponentInfo()

        #endregion

        #region overrides

        /// <summary>
        /// Creates a formatted string from the captued data. 
        /// </summary>
        /// <param name="reduced">The formatting shall be done in a "reduced" way.</param>
        /// <returns>Formatted string form contained data.</returns>
        public override string GetFormattedInfo(bool reduced)
        {
            // Example: File C:\App\Bin\Foo.dll with lines "A", "", "B", "" gives the path in
            // square brackets, then A, then B, each followed by CRLF. Lines keep slot order.
            string strFormatted = string.Empty;
            strFormatted += "[" + this.File + "]";
            strFormatted += "\r\n";

            foreach (string strInfo in this.aboutBoxInfos)
            {
                if (strInfo.Length > 0)
                {
                    strFormatted += strInfo;
                    strFormatted += "\r\n";
                }
            }

            return strFormatted;
        } // eof GetFormattedInfo()

        #endregion

        #region public properties

        /// <summary>
        /// Sets or returns wether the associated component is an normal or "advanced" component.
        /// </summary>
        public bool Advanced
        {
            set
            {
                advancedComponent = value;
            }
            get
            {
                return advancedComponent;
            }
        }

        /// <summary>
        /// Gets or sets the assembly file.
        /// </summary>
        public string File
        {
            get { return assemblyFile; }
            set
            {
                assemblyFile = value;

                // The date is taken once, when File is set, and is not refreshed later. A null
                // path throws ArgumentNullException and an empty one ArgumentException from
                // FileInfo. A path to a missing file is accepted.
                FileInfo infoAssembly = new FileInfo(assemblyFile);
                assemblyLastWriteDate = infoAssembly.LastWriteTime.ToShortDateString();
            }
        }

        /// <summary>
        /// Gets or sets the extraInfo xml node.
        /// </summary>
        public string ExtraInfo
        {
            get { return extraInfoType; }
            set { extraInfoType = value; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds the information conained in a custom attribute.
        /// </summary>
        /// <param name="attribute">The custom attribute object.</param>
        /// <returns>True if the attribute contained relevant information.</returns>
        public bool AddAttribute(object attribute)
        {
            if (attribute == null)
            {
                return false;
            }

            // Each branch matches the exact attribute type or a subclass of it, and the first
            // match wins. A recognised attribute overwrites any value stored earlier for the same
            // field. Null and unrecognised types return false and leave the object unchanged.
            Type typeOfAttribute = attribute.GetType();

            if (typeOfAttribute == typeof(AssemblyTitleAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyTitleAttribute)))
            {
                AssemblyTitleAttribute titleAttribute = attribute as AssemblyTitleAttribute;
                if (titleAttribute != null)
                {
                    this.assemblyTitle = titleAttribute.Title;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyDescriptionAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyDescriptionAttribute)))
            {
                AssemblyDescriptionAttribute descriptionAttribute = attribute as AssemblyDescriptionAttribute;
                if (descriptionAttribute != null)
                {
                    this.assemblyDesc = descriptionAttribute.Description;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyConfigurationAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyConfigurationAttribute)))
            {
                AssemblyConfigurationAttribute configurationAttribute = attribute as AssemblyConfigurationAttribute;
                if (configurationAttribute != null)
                {
                    this.assemblyConfig = configurationAttribute.Configuration;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyCompanyAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyCompanyAttribute)))
            {
                AssemblyCompanyAttribute companyAttribute = attribute as AssemblyCompanyAttribute;
                if (companyAttribute != null)
                {
                    this.assemblyCompany = companyAttribute.Company;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyProductAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyProductAttribute)))
            {
                AssemblyProductAttribute productAttribute = attribute as AssemblyProductAttribute;
                if (productAttribute != null)
                {
                    this.assemblyProduct = productAttribute.Product;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyCopyrightAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyCopyrightAttribute)))
            {
                AssemblyCopyrightAttribute copyrightAttribute = attribute as AssemblyCopyrightAttribute;
                if (copyrightAttribute != null)
                {
                    this.assemblyCopyright = copyrightAttribute.Copyright;
                }
            }
            else if (typeOfAttribute == typeof(AssemblyTrademarkAttribute) || typeOfAttribute.IsSubclassOf(typeof(AssemblyTrademarkAttribute)))
            {
                AssemblyTrademarkAttribute trademarkAttribute = attribute as AssemblyTrademarkAttribute;
                if (trademarkAttribute != null)
                {
                    this.assemblyTrademark = trademarkAttribute.Trademark;
                }
            }
            else if (typeOfAttribute == typeof(AboutInfo1) || typeOfAttribute.IsSubclassOf(typeof(AboutInfo1)))
            {
                AboutInfo1 info = attribute as AboutInfo1;
                if (info != null)
                {
                    // AboutInfo1 to AboutInfo4 fill slots 0 to 3, the order in which
                    // GetFormattedInfo prints them.
                    AddAboutBoxInfo(info.AttributeValue, 0);
                }
            }
            else if (typeOfAttribute == typeof(AboutInfo2) || typeOfAttribute.IsSubclassOf(typeof(AboutInfo2)))
            {
                AboutInfo2 info = attribute as AboutInfo2;
                if (info != null)
                {
                    AddAboutBoxInfo(info.AttributeValue, 1);
                }
            }
            else if (typeOfAttribute == typeof(AboutInfo3) || typeOfAttribute.IsSubclassOf(typeof(AboutInfo3)))
            {
                AboutInfo3 info = attribute as AboutInfo3;
                if (info != null)
                {
                    AddAboutBoxInfo(info.AttributeValue, 2);
                }
            }
            else if (typeOfAttribute == typeof(AboutInfo4) || typeOfAttribute.IsSubclassOf(typeof(AboutInfo4)))
            {
                AboutInfo4 info = attribute as AboutInfo4;
                if (info != null)
                {
                    AddAboutBoxInfo(info.AttributeValue, 3);
                }
            }
            else if (typeOfAttribute == typeof(AboutIcon) || typeOfAttribute.IsSubclassOf(typeof(AboutIcon)))
            {
                AboutIcon icon = attribute as AboutIcon;
                if (icon != null)
                {
                    this.aboutBoxIcon = icon.AttributeValue;
                }
            }
            else if (typeOfAttribute == typeof(AboutMainImage) || typeOfAttribute.IsSubclassOf(typeof(AboutMainImage)))
            {
                AboutMainImage image = attribute as AboutMainImage;
                if (image != null)
                {
                    this.mainImage = image.AttributeValue;
                }
            }
            else
            {
                return false;
            }

            return true;
        } // eof AddAttribute()

        /// <summary>
        /// Adds a text "line" to the AssemblyInfo.
        /// </summary>
        /// <param name="info">The text to be added.</param>
        /// <param name="index">A numerical value between 0 and 3.</param>
        public void AddAboutBoxInfo(string info, int index)
        {
            // The bounds come from the array itself, so after construction the valid range is 0 to
            // 3. An index of 4 or -1 throws ArgumentOutOfRangeException carrying the rejected
            // value.
            if (this.aboutBoxInfos.GetLowerBound(0) > index || index > this.aboutBoxInfos.GetUpperBound(0))
            {
                throw (new ArgumentOutOfRangeException("index", index, "AssemblyComponentInfo:AddAboutBoxInfo"));
            }

            this.aboutBoxInfos.SetValue(info, index);
        } // eof AddAboutBoxInfo()

        /// <summary>
        /// Adds a file association to the AssemblyInfo.
        /// </summary>
        /// <param name="file">The file to be added.</param>
        public void AddAssociatedFile(string file)
        {
            // Entries are kept in call order, and duplicates are not filtered.
            this.associatedFiles.Add(file);
        } // eof AddAssociatedFile()

        /// <summary>
        /// Returns the associated files.
        /// </summary>
        public string[] GetAssociatedFiles()
        {
            return (string[])this.associatedFiles.ToArray(typeof(string));
        }

        /// <summary>
        /// Overrides the Object.Equals method for the purpose of 
        /// supressing duplicate entries.
        /// </summary>
        /// <param name="obj">The other object to check against.</param>
        /// <returns>true if equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Only file, title and company are compared, ordinally and case-sensitively. Entries
            // that differ only in description or about-box lines count as equal, so the builder
            // keeps the first one it met. Two null fields count as equal.
            AssemblyComponentInfo other = obj as AssemblyComponentInfo;
            // can't compare different types
            if (other == null)
            {
                return false;
            }
            bool bRetVal = (other.assemblyFile == this.assemblyFile);
            bRetVal = bRetVal && (other.assemblyTitle == this.assemblyTitle);
            bRetVal = bRetVal && (other.assemblyCompany == this.assemblyCompany);
            return bRetVal;

        } // eof Equals()

        #endregion
    } // eof class AssemblyComponentInfo


    /// <summary>
    /// Class for building the products and components info.
    /// </summary>
	public class ComponentInfoBuilder : InfoBuilder
	{
		/// <summary>
		/// New lists are created on each call, so gathering again does not pile up entries.
		/// _mainComponent is not cleared here, so a main component found by an earlier call is
		/// kept. Returns false when cancelled.
		/// </summary>
		public override bool GatherInformation()
		{
			this._componentInfos = new List<AssemblyComponentInfo>();
			this._normalComponentInfos = new List<ComponentInfo>();
			this._advancedComponentInfos = new List<ComponentInfo>();
			return this.ReadConfigurationFiles();
		} // eof GatherInformation()


		/// <summary>
		/// GatherInformation must have run first, since the lists are created there. When any
		/// progress step reports cancellation, the text built so far is dropped and an empty string
		/// is returned.
		/// </summary>
		public override string GetFormattedInfo()
		{
		    // The main component is a step too, so the progress ends at 1.
		    base.OnReportQuantity(this._normalComponentInfos.Count + this._advancedComponentInfos.Count + (this._mainComponent != null ? 1 : 0));

			StringBuilder strFormatted = new StringBuilder();

			if (this._mainComponent != null)
			{
				strFormatted.Append("Main Component");
				strFormatted.Append("\r\n");
				strFormatted.Append("==============");
				strFormatted.Append("\r\n");
				strFormatted.Append(this._mainComponent.GetFormattedInfo(true));
				strFormatted.Append("\r\n");

				if (base.OnProgressStatus() == true)
				{
					return string.Empty;
				}
			}

			strFormatted.Append("Products and Components");
			strFormatted.Append("\r\n");
			strFormatted.Append("=======================");
			strFormatted.Append("\r\n");

			foreach (ComponentInfo aboutInfo in this._normalComponentInfos)
			{
				strFormatted.Append(aboutInfo.GetFormattedInfo(true));
				strFormatted.Append("\r\n");

				if (base.OnProgressStatus() == true)
				{
					return string.Empty;
				}
			}
			// Each entry already ends in CRLF and gets one more, so entries are separated by a
			// blank line. This extra line also separates the normal block from the advanced one.
			strFormatted.Append("\r\n");

			foreach (ComponentInfo aboutInfo in this._advancedComponentInfos)
			{
				strFormatted.Append(aboutInfo.GetFormattedInfo(true));
				strFormatted.Append("\r\n");

				if (base.OnProgressStatus() == true)
				{
					return string.Empty;
				}
			}
			strFormatted.Append("\r\n");

			return strFormatted.ToString();
		} // eof GetFormattedInfo()


		/// <summary>
		/// Search is depth first: subdirectories are searched before the directory's own files, so
		/// deeper matches come first in results. Errors such as an inaccessible directory are not
		/// caught here and leave GatherInformation.
		/// </summary>
		private static void FindFiles(System.IO.DirectoryInfo dirInfo,
									 string wildCard,
									 ArrayList results)
		{
			System.IO.DirectoryInfo[] dirSubDirs = dirInfo.GetDirectories();

			foreach (System.IO.DirectoryInfo dirInfoSub in dirSubDirs)
			{
				FindFiles(dirInfoSub, wildCard, results);
			}

			System.IO.FileInfo[] fiFiles = dirInfo.GetFiles(wildCard);
			foreach (System.IO.FileInfo fiFileMatch in fiFiles)
			{
				results.Add(fiFileMatch.FullName);
			}
		}


		/// <summary>
		/// Reads the about box xml files.
		/// </summary>
		private bool ReadConfigurationFiles()
		{
			ArrayList fileArray = new ArrayList();
			IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (ifm == null)
			{
				throw new DDPApplicationException("IConfigurationFileManager not available !");
			}

			string strPath = ifm.ConfigDirectoryPath;

			// Get the list of standardabout configuration files.

			IDesktopFrameManager idfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			// Only one of the two desktop-specific sets is read, chosen by the running desktop
			// implementation.
			string strSearchPattern = (idfm.DesktopImplementation.Id == Callalor.DDP.DesktopServices.DesktopFrameManager.DesktopImplementationId.ENG) ? "DDP.ENGAbout*.xml" : "DDP.OPDAbout*.xml";

			DirectoryInfo dirInfo = new DirectoryInfo(strPath);
			FindFiles(dirInfo, strSearchPattern, fileArray);

			// Get the list of exceptional about configurations files.
			dirInfo = new DirectoryInfo(strPath);
			// The general set is searched after the desktop-specific one, so when both hold a main
			// component, the desktop-specific one wins.
			FindFiles(dirInfo, "DDP.About*.xml", fileArray);

			// One progress step per file found.
			base.OnReportQuantity(fileArray.Count);

			// Iterate over all files found, and add the component information.
			foreach (string file in fileArray)
			{
				// A fresh loader per file loads the schema again each time and starts with an
				// empty component list. A missing schema file throws FileNotFoundException from
				// the constructor and ends the gathering.
				ComponentsConfigurationLoader ccLoader = new ComponentsConfigurationLoader();
				try
				{
					// LoadConfiguration reports its own errors in a message box. A file that fails
					// part way still contributes the components read before the failure.
					ccLoader.LoadConfiguration(file);
				}
				catch (XmlException xmlEx)
				{
					MessageBox.Show(xmlEx.Message,
									SystemInfoResourceManager.LoadString("SystemInfoErrorTitle"),
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
					continue;
				}

                // The first file that yields a main component decides it; main components in later
                // files are ignored.
                if (_mainComponent == null)
                {
                    _mainComponent = ccLoader.MainComponent;
                }
 
				// Add component information but prevent duplicates.

				foreach (AssemblyComponentInfo newAssemblyInfo in ccLoader.Components)
				{
					bool bAddAssemblyInfo = true;

					// Linear search per new entry using the three-field Equals; the first
					// occurrence keeps its place.
					foreach (AssemblyComponentInfo storedAssemblyInfo in _componentInfos)
					{
						if (newAssemblyInfo.Equals(storedAssemblyInfo))
						{
							bAddAssemblyInfo = false;
							break;
						}
					}
                    
					// Do not add a component that equals the main component.
                    
                    if (_mainComponent != null && newAssemblyInfo.Equals(_mainComponent))
					{
						bAddAssemblyInfo = false;
					}

					if (bAddAssemblyInfo == true)
					{
						_componentInfos.Add(newAssemblyInfo);
						// _componentInfos holds both kinds in discovery order; Advanced only
						// decides the report section.
						if (newAssemblyInfo.Advanced == true)
						{
							_advancedComponentInfos.Add(newAssemblyInfo);
						}
						else
						{
							_normalComponentInfos.Add(newAssemblyInfo);
						}
					}
				} // eof foreach (AssemblyComponentInfo newAssemblyInfo in ccLoader.Components)

				// Cancelling returns false, with the lists holding what was read so far.
				if (base.OnProgressStatus() == true)
				{
					return false;
				}
			} // eof foreach (string file in fileArray)

			return true;
		} // eof ReadConfigurationFiles()


		/// <summary>
		/// Returns the list of builded components.
		/// </summary>
		public AssemblyComponentInfo[] Components
		{
			get
			{
				// Returns a new array, so callers cannot change the stored list through it.
				int count = this._componentInfos.Count;
				AssemblyComponentInfo[] arComponentInfo = new AssemblyComponentInfo[count];
				for (int i = 0; i < count; i++)
				{
					arComponentInfo[i] = this._componentInfos[i];
				}
				return arComponentInfo;
			}  // eof get
		}


		/// <summary>
		/// Returns the main component
		/// </summary>
		public AssemblyComponentInfo MainComponent
		{
			get
			{
				return this._mainComponent;
			}  // eof get
		} // eof property MainComponent


		// Collection of AssemblyInfos.
		private List<AssemblyComponentInfo> _componentInfos;
        private AssemblyComponentInfo _mainComponent;
		private List<ComponentInfo> _normalComponentInfos;
		private List<ComponentInfo> _advancedComponentInfos;
	} // eof class ComponentInfoBuilder
}
