// Stands in for the FDT frame runtime's project interfaces (OEMFDTContainer.Runtime): a project with
// its DTM list, topology and custom attributes, the DTM proxies and their events.
using System;
using OEMFDTContainer.Runtime.Diagnostic;

namespace OEMFDTContainer.Runtime
{
    public delegate void DTMChangedEventHandler(object sender, string dtmId);
    public delegate void DTMParameterChangedEventHandler(object sender, string dtmId);
    public delegate void DTMDownloadFinishedEventHandler(object sender, string dtmId, bool success);
    public delegate void DTMUploadFinishedEventHandler(object sender, string dtmId, bool success);
    public delegate void DTMProgressEventHandler(object sender, string dtmId, int progress, string message, bool show);
    public delegate void DTMStateChangedEventHandler(object sender, string dtmId, DTMStateEnum state, CommunicationError error);
    public delegate void DTMErrorEventHandler(object sender, string dtmId, string message);

    /// <summary>
    /// The runtime that hands out DTM catalogues.
    /// </summary>
    public interface IRuntimeFrame
    {
        /// <summary>A new catalogue on every call; the caller disposes it.</summary>
        IDTMCatalog GetDTMCatalog(DataAccessModeEnum dataAccessMode, ILogEventListener logEventListener);
    }

    /// <summary>
    /// An open project of DTMs.
    /// </summary>
    public interface IFrameProject
    {
        IDTMList DTMs { get; }
        ITopology Topology { get; }
        ICustomAttributes CustomAttributes { get; }
        DataAccessModeEnum DataAccessMode { get; }
        FrameProjectEvents Events { get; }
        void SaveProject(bool saveAll);
        /// <summary>Closes the project; throws to refuse while DTM user interfaces are open, unless closeGuis.</summary>
        void DisposeRequest(bool closeGuis);
    }

    /// <summary>
    /// Events of a project.
    /// </summary>
    public class FrameProjectEvents
    {
        public event ProgressEventHandler Progress;

        internal void RaiseProgress(object sender, ProgressEventArgs args)
        {
            ProgressEventHandler handler = Progress;
            if (handler != null)
                handler(sender, args);
        }
    }

    /// <summary>
    /// Named string attributes of a project or DTM.
    /// </summary>
    public interface ICustomAttributes
    {
        bool Exists(string name);
        string this[string name] { get; set; }
        void Add(string name, string value, bool persistent);
    }

    /// <summary>
    /// The DTMs of a project.
    /// </summary>
    public interface IDTMList
    {
        /// <summary>Null when the project has no DTM with this ID.</summary>
        IDTMListItem this[string dtmId] { get; }
        DTMListEvents Events { get; }
        IDTMListItem AddDTM(DTMDeviceTypeInfo deviceTypeInfo);
        IDTMListItem ImportDTM(DTMImportExportData data);
        DTMImportExportData ExportDTM(string dtmId);
        void RemoveDTM(string dtmId, bool rollback);
    }

    /// <summary>
    /// Errors reported by DTMs.
    /// </summary>
    public class DTMProxyEvents
    {
        public event DTMErrorEventHandler DTMError;

        internal void RaiseDTMError(object sender, string dtmId, string message)
        {
            DTMErrorEventHandler handler = DTMError;
            if (handler != null)
                handler(sender, dtmId, message);
        }
    }

    /// <summary>
    /// Events of the DTMs of a project, raised on the UI thread.
    /// </summary>
    public class DTMListEvents : DTMProxyEvents
    {
        public event DTMChangedEventHandler DTMChanged;
        public event DTMParameterChangedEventHandler DTMParameterChanged;
        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;
        public event DTMUploadFinishedEventHandler DTMUploadFinished;
        public event DTMProgressEventHandler DTMProgress;
        public event DTMStateChangedEventHandler DTMStateChanged;

        internal void RaiseDTMParameterChanged(object sender, string dtmId)
        {
            DTMParameterChangedEventHandler handler = DTMParameterChanged;
            if (handler != null)
                handler(sender, dtmId);
        }

        internal void RaiseTransferFinished(object sender, string dtmId, bool upload, bool success)
        {
            if (upload)
            {
                DTMUploadFinishedEventHandler handler = DTMUploadFinished;
                if (handler != null)
                    handler(sender, dtmId, success);
            }
            else
            {
                DTMDownloadFinishedEventHandler handler = DTMDownloadFinished;
                if (handler != null)
                    handler(sender, dtmId, success);
            }
        }

        internal void RaiseDTMProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            DTMProgressEventHandler handler = DTMProgress;
            if (handler != null)
                handler(sender, dtmId, progress, message, show);
        }

        internal void RaiseDTMStateChanged(object sender, string dtmId, DTMStateEnum state, CommunicationError error)
        {
            DTMStateChangedEventHandler handler = DTMStateChanged;
            if (handler != null)
                handler(sender, dtmId, state, error);
        }
    }

    /// <summary>
    /// A DTM of a project.
    /// </summary>
    public interface IDTMListItem
    {
        string TAG { get; }
        string DTMID { get; }
        DTMDeviceTypeInfo DTMDeviceTypeInfo { get; }
        DTMStateEnum DTMState { get; }
        /// <summary>Null when the device type has no icon.</summary>
        System.Drawing.Icon DeviceIcon { get; }
        ICustomAttributes CustomAttributes { get; }
        /// <summary>A new proxy on every call; the caller disposes it.</summary>
        IDTMProxy OpenDTM();
    }

    /// <summary>
    /// An opened DTM.
    /// </summary>
    public interface IDTMProxy : IDisposable
    {
        string TAG { get; set; }
        DTMDeviceTypeInfo DTMDeviceTypeInfo { get; }
        DTMStateEnum DTMState { get; }
        bool HasCommChannels { get; }
        bool SupportsOnlineFunctions { get; }
        /// <summary>The DTM's functions as FDT function XML.</summary>
        string FDTXmlFunctions { get; }
        ICommChannelProxyList CommChannels { get; }
        Jigfdt.Fdt100.IDtm FDTDTM { get; }
        void OpenGUI();
        void GoOnline();
        void GoOffline(bool forced);
        void UploadParameters();
        void DownloadParameters();
        void CancelOperation();
        void ExecuteFunction(string functionId);
    }

    /// <summary>
    /// State every DTM proxy also offers.
    /// </summary>
    public interface IDTMProxyBase
    {
        bool IsGUIOpened { get; }
    }

    /// <summary>
    /// The communication channels of a DTM.
    /// </summary>
    public interface ICommChannelProxyList
    {
        int Count();
        ICommChannelProxy this[int index] { get; }
    }

    /// <summary>
    /// A communication channel of a DTM.
    /// </summary>
    public interface ICommChannelProxy
    {
        string ChannelID { get; }
        BusProtocolInfo[] SupportedProtocols { get; }
        /// <summary>The channel's functions as FDT channel function XML.</summary>
        string FDTXmlFunctions { get; }
        void ExecuteFunction(string functionId);
    }
}
