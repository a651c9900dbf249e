using System.Diagnostics;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// File info entry of a file that is not a .NET assembly (a COM server found by its ProgID or
    /// a plain file): the version resource of the file.
    /// </summary>
    public class DDPCOMComponentInfo : DDPComponentInfo
    {
        #region member data

        protected string progID;
        protected string originalFilename;
        protected string date;
        protected FileVersionInfo fileInfo;

        #endregion

        #region overrides

        /// <summary>
        /// The ProgID (or file) in square brackets, then the file version and the date.
        /// </summary>
        public override string GetFormattedInfo(bool reduced)
        {
            string strFormatted = "[" + (string.IsNullOrEmpty(progID) ? originalFilename : progID) + "]\r\n";
            if (!string.IsNullOrEmpty(FileVersion))
            {
                strFormatted += FileVersion + "\r\n";
            }
            if (!reduced && !string.IsNullOrEmpty(date))
            {
                strFormatted += date + "\r\n";
            }
            return strFormatted;
        }

        /// <summary>
        /// ProgID and original file name decide equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            DDPCOMComponentInfo other = obj as DDPCOMComponentInfo;
            if (other == null)
            {
                return false;
            }
            return other.progID == this.progID && other.originalFilename == this.originalFilename;
        }

        public override int GetHashCode()
        {
            return (progID ?? string.Empty).GetHashCode();
        }

        #endregion

        #region public properties

        public string ProgID
        {
            get { return progID; }
            set { progID = value; }
        }

        public string OriginalFilename
        {
            get { return originalFilename; }
            set { originalFilename = value; }
        }

        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string Comments { get { return Read(fileInfo == null ? null : fileInfo.Comments); } }
        public string InternalName { get { return Read(fileInfo == null ? null : fileInfo.InternalName); } }
        public string ProductVersion { get { return Read(fileInfo == null ? null : fileInfo.ProductVersion); } }
        public string FileVersion { get { return Read(fileInfo == null ? null : fileInfo.FileVersion); } }
        public string ProductName { get { return Read(fileInfo == null ? null : fileInfo.ProductName); } }
        public string Company { get { return Read(fileInfo == null ? null : fileInfo.CompanyName); } }
        public string SpecialBuildDescription { get { return Read(fileInfo == null ? null : fileInfo.SpecialBuild); } }
        public string PrivateBuildDescription { get { return Read(fileInfo == null ? null : fileInfo.PrivateBuild); } }
        public string LegalTrademarks { get { return Read(fileInfo == null ? null : fileInfo.LegalTrademarks); } }

        #endregion

        #region public methods

        /// <summary>
        /// Takes the version resource of the file; the original file name is taken from it when
        /// none was set.
        /// </summary>
        public void AddFileInfo(FileVersionInfo info)
        {
            fileInfo = info;
            if (string.IsNullOrEmpty(originalFilename) && info != null)
            {
                originalFilename = info.FileName;
            }
        }

        #endregion

        #region private methods

        // The file info list filters exact empty strings only, so a missing value reads as empty.
        private static string Read(string value)
        {
            return value ?? string.Empty;
        }

        #endregion
    }
}
