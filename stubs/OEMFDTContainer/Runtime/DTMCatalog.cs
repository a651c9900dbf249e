// Stands in for the FDT frame runtime's DTM catalogue (OEMFDTContainer.Runtime). The catalogue is
// read from FdtDeviceCatalog.xml beside this assembly; the queries take ADO.NET filter and sort
// expressions and are answered through DataTable.Select. Update re-reads the file on a worker
// thread with progress, as a scan of the installed DTMs would.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    public delegate void DTMCatalogUpdatedEventHandler(object sender, string message);
    public delegate void DTMCatalogChangedEventHandler(object sender);

    /// <summary>
    /// The events of a DTM catalogue. They may be raised on a worker thread.
    /// </summary>
    public class DTMCatalogEvents
    {
        public event DTMCatalogUpdatedEventHandler Updated;
        public event ProgressEventHandler Progress;
        public event DTMCatalogChangedEventHandler Changed;

        internal void RaiseUpdated(object sender, string message)
        {
            DTMCatalogUpdatedEventHandler handler = Updated;
            if (handler != null)
                handler(sender, message);
        }

        internal void RaiseProgress(object sender, ProgressEventArgs args)
        {
            ProgressEventHandler handler = Progress;
            if (handler != null)
                handler(sender, args);
        }
    }

    /// <summary>
    /// The catalogue of installed DTMs and their device types.
    /// </summary>
    public interface IDTMCatalog : IDisposable
    {
        DTMCatalogEvents Events { get; }
        /// <summary>Rescans the installed DTMs; Progress and then Updated follow.</summary>
        void Update();
        void StopUpdate();
        void Save();
        DTMTypeInfo[] DTMTypeQuery(string filter, string sort);
        DeviceVendorInfo[] DeviceVendorQuery(string filter, string sort);
        DeviceClassificationInfo[] DeviceClassificationQuery(string filter, string sort);
        ProtocolInfo[] ProtocolQuery(string filter, string sort);
        DTMInfo[] DTMInfoQuery(string filter, string sort);
        DeviceTypeInfo[] DeviceTypeQuery(string filter, string sort);
        DeviceTypeInfo[] DeviceTypeRequiringProtocolQuery(BusProtocolInfo protocol);
    }

    /// <summary>
    /// The catalogue read from the XML file of device types.
    /// </summary>
    internal class DTMCatalog : IDTMCatalog
    {
        private const int c_updateStepMilliseconds = 150;
        private readonly string m_fileName;
        private readonly DTMCatalogEvents m_events = new DTMCatalogEvents();
        private DataSet m_tables;
        private Thread m_updateThread;
        private volatile bool m_stopUpdate;

        internal DTMCatalog(string fileName)
        {
            m_fileName = fileName;
            m_tables = Load(fileName);
        }

        public DTMCatalogEvents Events
        {
            get { return m_events; }
        }

        #region Queries
        public DTMTypeInfo[] DTMTypeQuery(string filter, string sort)
        {
            return Select<DTMTypeInfo>("DTMType", filter, sort);
        }

        public DeviceVendorInfo[] DeviceVendorQuery(string filter, string sort)
        {
            return Select<DeviceVendorInfo>("Vendor", filter, sort);
        }

        public DeviceClassificationInfo[] DeviceClassificationQuery(string filter, string sort)
        {
            return Select<DeviceClassificationInfo>("Classification", filter, sort);
        }

        public ProtocolInfo[] ProtocolQuery(string filter, string sort)
        {
            return Select<ProtocolInfo>("Protocol", filter, sort);
        }

        public DTMInfo[] DTMInfoQuery(string filter, string sort)
        {
            return Select<DTMInfo>("DTM", filter, sort);
        }

        public DeviceTypeInfo[] DeviceTypeQuery(string filter, string sort)
        {
            return Select<DeviceTypeInfo>("DeviceType", filter, sort);
        }

        public DeviceTypeInfo[] DeviceTypeRequiringProtocolQuery(BusProtocolInfo protocol)
        {
            ProtocolInfo[] protocols = ProtocolQuery("ProtocolID = '" + protocol.FdtUUID.Replace("'", "''") + "'", string.Empty);
            return protocols.Length == 0 ? new DeviceTypeInfo[0] : protocols[0].DevicesRequiringProtocol;
        }

        private T[] Select<T>(string table, string filter, string sort)
        {
            DataRow[] rows;
            lock (this)
                rows = m_tables.Tables[table].Select(filter, sort);
            T[] result = new T[rows.Length];
            for (int i = 0; i < rows.Length; i++)
                result[i] = (T)rows[i]["Object"];
            return result;
        }
        #endregion

        #region Update
        public void Update()
        {
            StopUpdate();
            m_stopUpdate = false;
            m_updateThread = new Thread(UpdateWorker);
            m_updateThread.IsBackground = true;
            m_updateThread.Start();
        }

        /// <summary>
        /// Stops a running update; no event of it follows once this returns.
        /// </summary>
        public void StopUpdate()
        {
            m_stopUpdate = true;
            Thread thread = m_updateThread;
            if (thread != null && thread != Thread.CurrentThread)
                thread.Join();
            m_updateThread = null;
        }

        private void UpdateWorker()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(m_fileName);
                XmlNodeList deviceTypes = document.SelectNodes("/DTMCatalog/DTM/DeviceType");
                for (int i = 0; i < deviceTypes.Count; i++)
                {
                    if (m_stopUpdate)
                        return;
                    string name = ((XmlElement)deviceTypes[i]).GetAttribute("Name");
                    m_events.RaiseProgress(this, new ProgressEventArgs(i * 100 / deviceTypes.Count, name, true));
                    Thread.Sleep(c_updateStepMilliseconds);
                }
                DataSet tables = Load(m_fileName);
                if (m_stopUpdate)
                    return;
                lock (this)
                    m_tables = tables;
                m_events.RaiseProgress(this, new ProgressEventArgs(100, string.Empty, false));
                m_events.RaiseUpdated(this, string.Empty);
            }
            catch (Exception exc)
            {
                if (!m_stopUpdate)
                    m_events.RaiseUpdated(this, exc.Message);
            }
        }
        #endregion

        /// <summary>
        /// The stand-in keeps no catalogue cache: the file itself is the catalogue.
        /// </summary>
        public void Save()
        {
        }

        public void Dispose()
        {
            StopUpdate();
        }

        #region Loading
        /// <summary>
        /// Reads the XML file into one table per query; column "Object" holds the record.
        /// </summary>
        private static DataSet Load(string fileName)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);

            Dictionary<string, ProtocolInfo> protocols = new Dictionary<string, ProtocolInfo>();
            Dictionary<ProtocolInfo, List<DeviceTypeInfo>> requiring = new Dictionary<ProtocolInfo, List<DeviceTypeInfo>>();
            Dictionary<ProtocolInfo, List<DeviceTypeInfo>> supporting = new Dictionary<ProtocolInfo, List<DeviceTypeInfo>>();
            foreach (XmlElement element in document.SelectNodes("/DTMCatalog/Protocol"))
            {
                ProtocolInfo protocol = new ProtocolInfo();
                protocol.ProtocolID = element.GetAttribute("ID");
                protocol.Name = element.GetAttribute("Name");
                protocols.Add(protocol.ProtocolID, protocol);
                requiring.Add(protocol, new List<DeviceTypeInfo>());
                supporting.Add(protocol, new List<DeviceTypeInfo>());
            }

            Dictionary<string, List<DeviceTypeInfo>> vendors = new Dictionary<string, List<DeviceTypeInfo>>();
            Dictionary<string, List<DeviceTypeInfo>> classifications = new Dictionary<string, List<DeviceTypeInfo>>();
            Dictionary<string, List<DeviceTypeInfo>> types = new Dictionary<string, List<DeviceTypeInfo>>();
            Dictionary<string, DeviceVendorInfo> vendorInfos = new Dictionary<string, DeviceVendorInfo>();
            Dictionary<string, DeviceClassificationInfo> classificationInfos = new Dictionary<string, DeviceClassificationInfo>();

            DataSet tables = new DataSet("DTMCatalog");
            DataTable deviceTable = AddTable(tables, "DeviceType", "Name", "Type", "Vendor", "Version", "Date", "Classification", "DTM");
            DataTable dtmTable = AddTable(tables, "DTM", "Name", "Vendor", "Version", "Date");

            foreach (XmlElement dtmElement in document.SelectNodes("/DTMCatalog/DTM"))
            {
                DTMInfo dtm = new DTMInfo();
                dtm.Name = dtmElement.GetAttribute("Name");
                dtm.Version = dtmElement.GetAttribute("Version");
                dtm.Date = dtmElement.GetAttribute("Date");
                dtm.FDTVersion = dtmElement.GetAttribute("FDTVersion");
                dtm.ProgID = dtmElement.GetAttribute("ProgID");
                dtm.Vendor = new DTMVendorInfo();
                dtm.Vendor.Name = dtmElement.GetAttribute("Vendor");
                List<DeviceTypeInfo> dtmDevices = new List<DeviceTypeInfo>();

                foreach (XmlElement element in dtmElement.SelectNodes("DeviceType"))
                {
                    DeviceTypeInfo device = new DeviceTypeInfo();
                    device.Name = element.GetAttribute("Name");
                    device.Version = element.GetAttribute("Version");
                    device.Date = element.GetAttribute("Date");
                    device.DeviceIcon = element.GetAttribute("Icon");
                    device.DTM = dtm;
                    string type = element.GetAttribute("Type");
                    device.DTMType = (DTMType)Enum.Parse(typeof(DTMType), type);
                    device.Vendor = GetShared(vendorInfos, element.GetAttribute("Vendor"), delegate(string name) { DeviceVendorInfo v = new DeviceVendorInfo(); v.Name = name; return v; });
                    device.Classification = GetShared(classificationInfos, element.GetAttribute("Classification"), delegate(string id) { DeviceClassificationInfo c = new DeviceClassificationInfo(); c.ClassificationID = id; return c; });
                    device.SupportedProtocols = GetProtocols(protocols, element.GetAttribute("Supported"));
                    device.RequiredProtocols = GetProtocols(protocols, element.GetAttribute("Required"));

                    List<ChannelDefinition> channels = new List<ChannelDefinition>();
                    foreach (XmlElement channelElement in element.SelectNodes("Channel"))
                    {
                        ChannelDefinition channel = new ChannelDefinition();
                        channel.ChannelID = channelElement.GetAttribute("ID");
                        channel.SupportedProtocols = GetProtocols(protocols, channelElement.GetAttribute("Protocols"));
                        channels.Add(channel);
                    }
                    device.Channels = channels.ToArray();

                    List<HelpInfo> helpInfos = new List<HelpInfo>();
                    foreach (XmlElement helpElement in element.SelectNodes("Help"))
                        helpInfos.Add(new HelpInfo(helpElement.GetAttribute("Label"), helpElement.InnerText.Trim()));
                    device.HelpInfos = helpInfos.ToArray();

                    foreach (ProtocolInfo protocol in device.RequiredProtocols)
                        requiring[protocol].Add(device);
                    foreach (ProtocolInfo protocol in device.SupportedProtocols)
                        supporting[protocol].Add(device);
                    AddToGroup(vendors, device.Vendor.Name, device);
                    AddToGroup(classifications, device.Classification.ClassificationID, device);
                    AddToGroup(types, type, device);
                    dtmDevices.Add(device);
                    deviceTable.Rows.Add(device.Name, type, device.Vendor.Name, device.Version, device.Date, device.Classification.ClassificationID, dtm.Name, device);
                }
                dtm.DeviceTypes = dtmDevices.ToArray();
                dtmTable.Rows.Add(dtm.Name, dtm.Vendor.Name, dtm.Version, dtm.Date, dtm);
            }

            DataTable protocolTable = AddTable(tables, "Protocol", "ProtocolID", "Name");
            foreach (ProtocolInfo protocol in protocols.Values)
            {
                protocol.DevicesRequiringProtocol = requiring[protocol].ToArray();
                protocol.DevicesSupportingProtocol = supporting[protocol].ToArray();
                protocolTable.Rows.Add(protocol.ProtocolID, protocol.Name, protocol);
            }
            DataTable vendorTable = AddTable(tables, "Vendor", "Name");
            foreach (KeyValuePair<string, List<DeviceTypeInfo>> pair in vendors)
            {
                vendorInfos[pair.Key].DeviceTypes = pair.Value.ToArray();
                vendorTable.Rows.Add(pair.Key, vendorInfos[pair.Key]);
            }
            DataTable classificationTable = AddTable(tables, "Classification", "ClassificationID");
            foreach (KeyValuePair<string, List<DeviceTypeInfo>> pair in classifications)
            {
                classificationInfos[pair.Key].DeviceTypes = pair.Value.ToArray();
                classificationTable.Rows.Add(pair.Key, classificationInfos[pair.Key]);
            }
            DataTable typeTable = AddTable(tables, "DTMType", "Type");
            foreach (KeyValuePair<string, List<DeviceTypeInfo>> pair in types)
            {
                DTMTypeInfo typeInfo = new DTMTypeInfo();
                typeInfo.Type = pair.Key;
                typeInfo.DeviceTypes = pair.Value.ToArray();
                typeTable.Rows.Add(pair.Key, typeInfo);
            }
            return tables;
        }

        private static DataTable AddTable(DataSet tables, string name, params string[] columns)
        {
            DataTable table = tables.Tables.Add(name);
            foreach (string column in columns)
                table.Columns.Add(column, typeof(string));
            table.Columns.Add("Object", typeof(object));
            return table;
        }

        private static T GetShared<T>(Dictionary<string, T> shared, string key, Func<string, T> create)
        {
            T value;
            if (!shared.TryGetValue(key, out value))
            {
                value = create(key);
                shared.Add(key, value);
            }
            return value;
        }

        private static void AddToGroup(Dictionary<string, List<DeviceTypeInfo>> groups, string key, DeviceTypeInfo device)
        {
            List<DeviceTypeInfo> group;
            if (!groups.TryGetValue(key, out group))
            {
                group = new List<DeviceTypeInfo>();
                groups.Add(key, group);
            }
            group.Add(device);
        }

        /// <summary>
        /// Protocol IDs separated by spaces, e.g. "PB-DP HART".
        /// </summary>
        private static ProtocolInfo[] GetProtocols(Dictionary<string, ProtocolInfo> protocols, string ids)
        {
            List<ProtocolInfo> result = new List<ProtocolInfo>();
            foreach (string id in ids.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                result.Add(protocols[id]);
            return result.ToArray();
        }
        #endregion
    }
}
