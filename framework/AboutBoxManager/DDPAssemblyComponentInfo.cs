using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;

using Callalor.DDP.DesktopServices.AboutBoxManager;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// About box entry of a .NET assembly: the standard assembly attributes, the four about box
    /// lines, icon and main image of the AboutInfo1-4, AboutIcon and AboutMainImage attributes, and
    /// the associated file lists of the about XML.
    /// </summary>
    public class DDPAssemblyComponentInfo : DDPComponentInfo
    {
        #region member data

        protected string assemblyFile;
        // Empty until an attribute sets them: the file info skips empty values.
        protected string assemblyTitle = string.Empty;
        protected string assemblyDesc = string.Empty;
        protected string assemblyConfig = string.Empty;
        protected string assemblyCompany = string.Empty;
        protected string assemblyProduct = string.Empty;
        protected string assemblyCopyright = string.Empty;
        protected string assemblyTrademark = string.Empty;
        protected string assemblyVersion = string.Empty;
        protected string assemblyLastWriteDate;
        protected string extraInfoType = string.Empty;
        protected bool advancedComponent;
        protected bool isDDPAssembly;
        protected string[] aboutBoxInfos;
        protected string aboutBoxIcon;
        protected Image aboutBoxIconImage;
        protected Image mainImage;
        protected ArrayList associatedFiles;
        protected IExtraInfo extraInfoInstance;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the DDPAssemblyComponentInfo class with four empty about
        /// box lines.
        /// </summary>
        public DDPAssemblyComponentInfo()
        {
            aboutBoxInfos = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
            associatedFiles = new ArrayList();
        }

        #endregion

        #region overrides

        /// <summary>
        /// The file in square brackets, then each non-empty about box line, each followed by CRLF.
        /// </summary>
        public override string GetFormattedInfo(bool reduced)
        {
            string strFormatted = "[" + this.File + "]\r\n";
            foreach (string strInfo in this.aboutBoxInfos)
            {
                if (strInfo.Length > 0)
                {
                    strFormatted += strInfo + "\r\n";
                }
            }
            if (!reduced && !string.IsNullOrEmpty(this.Version))
            {
                strFormatted += this.Version + "\r\n";
            }
            return strFormatted;
        }

        /// <summary>
        /// File, title and company decide equality, so an entry listed by several XML files or
        /// file lists is shown once.
        /// </summary>
        public override bool Equals(object obj)
        {
            DDPAssemblyComponentInfo other = obj as DDPAssemblyComponentInfo;
            if (other == null)
            {
                return false;
            }
            return other.assemblyFile == this.assemblyFile
                && other.assemblyTitle == this.assemblyTitle
                && other.assemblyCompany == this.assemblyCompany;
        }

        public override int GetHashCode()
        {
            return (assemblyFile ?? string.Empty).GetHashCode();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the assembly file; setting it takes the file's last write date.
        /// </summary>
        public string File
        {
            get { return assemblyFile; }
            set
            {
                assemblyFile = value;
                assemblyLastWriteDate = new FileInfo(assemblyFile).LastWriteTime.ToShortDateString();
            }
        }

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        public string Version
        {
            get { return assemblyVersion; }
            set { assemblyVersion = value; }
        }

        /// <summary>
        /// Gets or sets whether the entry is shown only with the advanced components.
        /// </summary>
        public bool Advanced
        {
            get { return advancedComponent; }
            set { advancedComponent = value; }
        }

        /// <summary>
        /// Gets or sets (part of) the full name of the IExtraInfo class of the component.
        /// </summary>
        public string ExtraInfo
        {
            get { return extraInfoType; }
            set { extraInfoType = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the created IExtraInfo instance, cached by the about box.
        /// </summary>
        public IExtraInfo ExtraInfoInstance
        {
            get { return extraInfoInstance; }
            set { extraInfoInstance = value; }
        }

        /// <summary>
        /// Gets whether the assembly carries one of the about box line attributes.
        /// </summary>
        public bool IsDDPAssembly
        {
            get { return isDDPAssembly; }
        }

        /// <summary>
        /// Gets the legal statement (the assembly trademark).
        /// </summary>
        public string LegalStatement
        {
            get { return assemblyTrademark; }
        }

        /// <summary>
        /// Gets the main image of the AboutMainImage attribute.
        /// </summary>
        public Image MainImage
        {
            get { return mainImage; }
        }

        /// <summary>
        /// Gets the icon named by the AboutIcon attribute ("resources base name.key" in the
        /// component's assembly); null when there is none or it cannot be read.
        /// </summary>
        public Image Icon
        {
            get
            {
                if (aboutBoxIconImage == null && !string.IsNullOrEmpty(aboutBoxIcon) && assemblyFile != null)
                {
                    int keyStart = aboutBoxIcon.LastIndexOf('.');
                    try
                    {
                        Assembly assembly = Assembly.LoadFrom(assemblyFile);
                        ResourceManager resources = new ResourceManager(aboutBoxIcon.Substring(0, keyStart), assembly);
                        object icon = resources.GetObject(aboutBoxIcon.Substring(keyStart + 1));
                        aboutBoxIconImage = (icon is Icon) ? ((Icon)icon).ToBitmap() : icon as Image;
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is IOException || ex is ArgumentException || ex is BadImageFormatException || ex is MissingManifestResourceException))
                        {
                            throw;
                        }
                    }
                }
                return aboutBoxIconImage;
            }
        }

        public string Title { get { return assemblyTitle; } }
        public string Description { get { return assemblyDesc; } }
        public string Configuration { get { return assemblyConfig; } }
        public string Product { get { return assemblyProduct; } }
        public string Copyright { get { return assemblyCopyright; } }

        /// <summary>
        /// Gets the last write date of the file (short date).
        /// </summary>
        public string Date
        {
            get { return assemblyLastWriteDate; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Returns one of the four about box lines (index 0 to 3).
        /// </summary>
        public string GetAboutBoxInfo(int index)
        {
            return aboutBoxInfos[index];
        }

        /// <summary>
        /// Returns the associated file lists (locations relative to BinPath).
        /// </summary>
        public string[] GetAssociatedFiles()
        {
            return (string[])associatedFiles.ToArray(typeof(string));
        }

        /// <summary>
        /// Adds an associated file list.
        /// </summary>
        public void AddAssociatedFile(string file)
        {
            associatedFiles.Add(file);
        }

        /// <summary>
        /// Takes the information of a custom attribute of the assembly; returns false for an
        /// attribute that carries none.
        /// </summary>
        public bool AddAttribute(object attribute)
        {
            if (attribute is AssemblyTitleAttribute)
                assemblyTitle = ((AssemblyTitleAttribute)attribute).Title;
            else if (attribute is AssemblyDescriptionAttribute)
                assemblyDesc = ((AssemblyDescriptionAttribute)attribute).Description;
            else if (attribute is AssemblyConfigurationAttribute)
                assemblyConfig = ((AssemblyConfigurationAttribute)attribute).Configuration;
            else if (attribute is AssemblyCompanyAttribute)
                assemblyCompany = ((AssemblyCompanyAttribute)attribute).Company;
            else if (attribute is AssemblyProductAttribute)
                assemblyProduct = ((AssemblyProductAttribute)attribute).Product;
            else if (attribute is AssemblyCopyrightAttribute)
                assemblyCopyright = ((AssemblyCopyrightAttribute)attribute).Copyright;
            else if (attribute is AssemblyTrademarkAttribute)
                assemblyTrademark = ((AssemblyTrademarkAttribute)attribute).Trademark;
            else if (attribute is AboutInfo1)
                SetAboutBoxInfo(((AboutInfo1)attribute).AttributeValue, 0);
            else if (attribute is AboutInfo2)
                SetAboutBoxInfo(((AboutInfo2)attribute).AttributeValue, 1);
            else if (attribute is AboutInfo3)
                SetAboutBoxInfo(((AboutInfo3)attribute).AttributeValue, 2);
            else if (attribute is AboutInfo4)
                SetAboutBoxInfo(((AboutInfo4)attribute).AttributeValue, 3);
            else if (attribute is AboutIcon)
                aboutBoxIcon = ((AboutIcon)attribute).AttributeValue;
            else if (attribute is AboutMainImage)
                mainImage = ((AboutMainImage)attribute).AttributeValue;
            else
                return false;

            return true;
        }

        #endregion

        #region private methods

        private void SetAboutBoxInfo(string info, int index)
        {
            aboutBoxInfos[index] = info;
            isDDPAssembly = true;
        }

        #endregion
    }
}
