// Stands in for the FDT frame runtime (OEMFDTContainer.Runtime): access modes, progress events,
// DTM states, the log listener and the XML validator.
using System;
using System.Xml;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// How a project or catalogue is opened.
    /// </summary>
    public enum DataAccessModeEnum
    {
        Offline,
        ReadOnly,
        ReadWrite
    }

    /// <summary>
    /// States of a DTM. States below DialogOpen count as offline.
    /// </summary>
    public enum DTMStateEnum
    {
        Offline,
        DialogOpen,
        Online,
        Busy
    }

    /// <summary>
    /// Receives the runtime's log entries.
    /// </summary>
    public interface ILogEventListener
    {
    }

    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);

    /// <summary>
    /// Progress of a long operation, 0 to 100.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int progress, string message, bool show)
        {
            Progress = progress;
            Message = message;
            Show = show;
        }

        public int Progress { get; private set; }
        public string Message { get; private set; }
        /// <summary>False when the progress display is to be cleared.</summary>
        public bool Show { get; private set; }
    }

    /// <summary>
    /// Loads FDT XML documents. The stand-in parses them without schema validation (the FDT
    /// schemas are not here) and returns a namespace manager for the caller's prefixes.
    /// </summary>
    public class FDTValidator
    {
        public XmlDocument ValidateXmlDataDocument(string xml, out XmlNamespaceManager namespaceManager)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            namespaceManager = new XmlNamespaceManager(document.NameTable);
            return document;
        }
    }
}
