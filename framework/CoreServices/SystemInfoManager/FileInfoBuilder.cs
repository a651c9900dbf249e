/*
 * Lists the files in the configuration directory and in the bin directory as text.
 * GatherInformation takes a snapshot of the file names in both directories and reports their total
 * as the progress quantity. GetFormattedInfo then reads each file's current metadata and writes
 * one block of padded label/value lines per file. It calls OnProgressStatus once per file, so
 * progress runs up to total/total and a cancel returns an empty string. Without a prior
 * GatherInformation call the result is empty.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.CoreServices.SystemInfoManager
{
    /// <summary>
    /// Class for building the config files info.
    /// </summary>
    public class FileInfoBuilder : InfoBuilder
    {
        public FileInfoBuilder()
        {
        }

        public override bool GatherInformation()
        {
            IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (ifm == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            } // eof if (ifm == null)

            // Only files directly in each directory are listed; subdirectories are not searched.
            this._configFiles = Directory.GetFiles(ifm.ConfigDirectoryPath);
            this._runtimeFiles = Directory.GetFiles(ifm.BinPath);

            // One progress step per file, matching the one OnProgressStatus call per file in
            // GetFormattedInfo.
            base.OnReportQuantity(this._configFiles.Length + this._runtimeFiles.Length);

            return true;
        } // eof GatherInformation()


        public override string GetFormattedInfo()
        {
            // Both arrays are set only by GatherInformation, so formatting before gathering
            // returns nothing.
            if (this._configFiles == null || this._runtimeFiles == null)
            {
                return string.Empty;
            }

            StringBuilder strFormatted = new StringBuilder();

            IConfigurationFileManager ifm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (ifm == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");
            } // eof if (ifm == null)


            string title = "Files in " + ifm.ConfigDirectoryPath;
            strFormatted.Append(title);
            strFormatted.Append("\r\n");
            // Underline of '=' characters exactly as long as the heading text.
            title = string.Empty.PadRight(title.Length, '=');
            strFormatted.Append(title);
            strFormatted.Append("\r\n");

            // The widest label is "Version" with 7 characters, plus 3 gives 10, so every value
            // starts at column 11, e.g. "Size      1024".
            int columnWidth = -1;
            columnWidth = Math.Max("File".Length, columnWidth);
            columnWidth = Math.Max("Size".Length, columnWidth);
            columnWidth = Math.Max("Date".Length, columnWidth);
            columnWidth = Math.Max("Version".Length, columnWidth);
            columnWidth = columnWidth + 3;

            foreach (string configFile in this._configFiles)
            {
                // Size and date are read from disk now, not when the names were gathered.
                FileInfo fi = new FileInfo(configFile);

                string strInfo = "File";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                strInfo = strInfo + fi.Name + "\r\n";
                strFormatted.Append(strInfo);

                strInfo = "Size";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                strInfo = strInfo + fi.Length + "\r\n";
                strFormatted.Append(strInfo);

                strInfo = "Date";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                // Short date and time use the current culture's formats.
                strInfo = strInfo + fi.LastWriteTime.ToShortDateString() + " " + fi.LastWriteTime.ToShortTimeString() + "\r\n";
                strFormatted.Append(strInfo);
                strFormatted.Append("\r\n");


                // Cancelling discards everything built so far and returns an empty string.
                if (base.OnProgressStatus() == true)
                {
                    return string.Empty;
                }
            }

            title = "Files in " + ifm.BinPath;
            strFormatted.Append(title);
            strFormatted.Append("\r\n");
            title = string.Empty.PadRight(title.Length, '=');
            strFormatted.Append(title);
            strFormatted.Append("\r\n");

            foreach (string runtimeFile in this._runtimeFiles)
            {
                FileInfo fi = new FileInfo(runtimeFile);
                // For a file without a version resource, FileVersion is null and the concatenation
                // below prints an empty value.
                FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(runtimeFile);


                string strInfo = "File";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                strInfo = strInfo + fi.Name + "\r\n";
                strFormatted.Append(strInfo);

                strInfo = "Version";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                strInfo = strInfo + fvi.FileVersion + "\r\n";
                strFormatted.Append(strInfo);

                strInfo = "Date";
                strInfo = strInfo.PadRight(columnWidth, ' ');
                strInfo = strInfo + fi.LastWriteTime.ToShortDateString() + " " + fi.LastWriteTime.ToShortTimeString() + "\r\n";
                strFormatted.Append(strInfo);
                strFormatted.Append("\r\n");


                if (base.OnProgressStatus() == true)
                {
                    return string.Empty;
                }
            }

            return strFormatted.ToString();
        } // eof GetFormattedInfo()


        // Collection of FileInfos.
        string[] _configFiles;
        string[] _runtimeFiles;
    } // eof class FileInfoBuilder
}
