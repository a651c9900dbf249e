// Stands in for the FDT frame runtime's project (OEMFDTContainer.Runtime): the DTM list, topology
// and custom attributes of a project, kept in memory and saved to an XML file of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// Named string attributes.
    /// </summary>
    internal class CustomAttributes : ICustomAttributes
    {
        private readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public bool Exists(string name)
        {
            return m_values.ContainsKey(name);
        }

        /// <summary>Null for a missing attribute; setting adds it.</summary>
        public string this[string name]
        {
            get
            {
                string value;
                return m_values.TryGetValue(name, out value) ? value : null;
            }
            set { m_values[name] = value; }
        }

        public void Add(string name, string value, bool persistent)
        {
            m_values.Add(name, value);
        }

        internal Dictionary<string, string> Values
        {
            get { return m_values; }
        }
    }

    /// <summary>
    /// The communication channels an environment offers, each with the protocols it supports.
    /// A host that has channels of its own hands one of these out as its EnvironmentCommChannels.
    /// </summary>
    public class EnvironmentCommChannels : IEnvironmentCommChannels
    {
        private readonly Dictionary<string, BusProtocolInfo[]> m_channels = new Dictionary<string, BusProtocolInfo[]>();

        /// <summary>Adds a channel supporting the given protocol IDs.</summary>
        public void AddChannel(string channelId, params string[] protocolIds)
        {
            BusProtocolInfo[] protocols = new BusProtocolInfo[protocolIds.Length];
            for (int i = 0; i < protocolIds.Length; i++)
                protocols[i] = new BusProtocolInfo(protocolIds[i]);
            m_channels.Add(channelId, protocols);
        }

        internal Dictionary<string, BusProtocolInfo[]> Channels
        {
            get { return m_channels; }
        }
    }

    /// <summary>
    /// The DTMs of a stand-in project.
    /// </summary>
    internal class DTMList : IDTMList
    {
        private readonly FrameProject m_project;
        private readonly List<DTMListItem> m_items = new List<DTMListItem>();
        private readonly DTMListEvents m_events = new DTMListEvents();
        private int m_lastId;

        internal DTMList(FrameProject project)
        {
            m_project = project;
        }

        public IDTMListItem this[string dtmId]
        {
            get { return Find(dtmId); }
        }

        public DTMListEvents Events
        {
            get { return m_events; }
        }

        internal List<DTMListItem> Items
        {
            get { return m_items; }
        }

        public IDTMListItem AddDTM(DTMDeviceTypeInfo deviceTypeInfo)
        {
            return Add(null, deviceTypeInfo, string.Empty);
        }

        public IDTMListItem ImportDTM(DTMImportExportData data)
        {
            DTMListItem item = Add(null, data.DTMDeviceTypeInfo, data.Tag);
            for (int i = 0; i < data.AttributeNames.Length; i++)
                item.Attributes[data.AttributeNames[i]] = data.AttributeValues[i];
            return item;
        }

        public DTMImportExportData ExportDTM(string dtmId)
        {
            DTMListItem item = Get(dtmId);
            string[] names = new string[item.Attributes.Values.Count];
            string[] values = new string[names.Length];
            item.Attributes.Values.Keys.CopyTo(names, 0);
            item.Attributes.Values.Values.CopyTo(values, 0);
            return new DTMImportExportData(item.DTMDeviceTypeInfo, item.TAG, names, values);
        }

        /// <summary>
        /// Closes the DTM's user interface and removes it from the project.
        /// </summary>
        public void RemoveDTM(string dtmId, bool rollback)
        {
            DTMListItem item = Get(dtmId);
            item.Shutdown(true);
            m_items.Remove(item);
        }

        internal DTMListItem Add(string dtmId, DTMDeviceTypeInfo deviceTypeInfo, string tag)
        {
            if (dtmId == null)
                dtmId = "DTM" + (++m_lastId).ToString(System.Globalization.CultureInfo.InvariantCulture);
            DTMListItem item = new DTMListItem(m_project, dtmId, deviceTypeInfo, tag);
            m_items.Add(item);
            return item;
        }

        internal void NoteId(string dtmId)
        {
            int number;
            if (dtmId.StartsWith("DTM", StringComparison.Ordinal) && int.TryParse(dtmId.Substring(3), out number))
                m_lastId = Math.Max(m_lastId, number);
        }

        private DTMListItem Find(string dtmId)
        {
            foreach (DTMListItem item in m_items)
                if (item.DTMID == dtmId)
                    return item;
            return null;
        }

        private DTMListItem Get(string dtmId)
        {
            DTMListItem item = Find(dtmId);
            if (item == null)
                throw new KeyNotFoundException("No DTM " + dtmId + " in the project");
            return item;
        }
    }

    /// <summary>
    /// A stand-in project, created and opened through RuntimeFrame.OpenProject.
    /// </summary>
    internal class FrameProject : IFrameProject
    {
        private readonly string m_fileName;
        private readonly DTMList m_dtms;
        private readonly Topology m_topology;
        private readonly CustomAttributes m_attributes = new CustomAttributes();
        private readonly FrameProjectEvents m_events = new FrameProjectEvents();

        internal FrameProject(string fileName, IEnvironment environment, DataAccessModeEnum dataAccessMode)
        {
            m_fileName = fileName;
            Environment = environment;
            DataAccessMode = dataAccessMode;
            m_dtms = new DTMList(this);
            m_topology = new Topology(this, environment == null ? null : environment.EnvironmentCommChannels as EnvironmentCommChannels);
        }

        public IDTMList DTMs
        {
            get { return m_dtms; }
        }

        public ITopology Topology
        {
            get { return m_topology; }
        }

        public ICustomAttributes CustomAttributes
        {
            get { return m_attributes; }
        }

        public DataAccessModeEnum DataAccessMode { get; private set; }

        public FrameProjectEvents Events
        {
            get { return m_events; }
        }

        /// <summary>The environment the project's DTMs run in.</summary>
        internal IEnvironment Environment { get; private set; }

        internal DTMList DTMList
        {
            get { return m_dtms; }
        }

        /// <summary>
        /// Writes the project file, with progress per DTM.
        /// </summary>
        public void SaveProject(bool saveAll)
        {
            if (DataAccessMode != DataAccessModeEnum.ReadWrite)
                throw new InvalidOperationException("The project is open read-only.");
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("FdtProject");
            document.AppendChild(root);
            WriteAttributes(root, m_attributes);
            List<string[]> placements = m_topology.GetPlacements();
            for (int i = 0; i < placements.Count; i++)
            {
                m_events.RaiseProgress(this, new ProgressEventArgs(i * 100 / placements.Count, placements[i][0], true));
                DTMListItem item = (DTMListItem)m_dtms[placements[i][0]];
                DTMInfo dtm = item.DTMDeviceTypeInfo.CatalogEntry.DTM;
                XmlElement element = document.CreateElement("DTM");
                element.SetAttribute("ID", item.DTMID);
                element.SetAttribute("ProgID", dtm.ProgID);
                element.SetAttribute("DeviceType", item.DTMDeviceTypeInfo.Name);
                element.SetAttribute("TAG", item.TAG);
                if (placements[i][1] != null)
                    element.SetAttribute("Parent", placements[i][1]);
                if (placements[i][2] != null)
                    element.SetAttribute("Channel", placements[i][2]);
                WriteAttributes(element, item.Attributes);
                root.AppendChild(element);
            }
            document.Save(m_fileName);
            m_events.RaiseProgress(this, new ProgressEventArgs(0, string.Empty, false));
        }

        /// <summary>
        /// Closes the project. Open DTM user interfaces refuse it unless closeGuis is set, which
        /// closes them.
        /// </summary>
        public void DisposeRequest(bool closeGuis)
        {
            if (!closeGuis)
            {
                foreach (DTMListItem item in m_dtms.Items)
                    if (item.IsGUIOpened)
                        throw new InvalidOperationException("The user interface of " + item.DTMDeviceTypeInfo.Name + " is still open.");
            }
            foreach (DTMListItem item in m_dtms.Items)
                item.Shutdown(closeGuis);
        }

        /// <summary>
        /// Reads the project file written by SaveProject, finding the device types in the catalogue.
        /// </summary>
        internal void Load(IDTMCatalog catalog)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(m_fileName);
            ReadAttributes(document.DocumentElement, m_attributes);
            List<XmlElement> pending = new List<XmlElement>();
            foreach (XmlElement element in document.DocumentElement.SelectNodes("DTM"))
            {
                DeviceTypeInfo deviceType = FindDeviceType(catalog, element.GetAttribute("ProgID"), element.GetAttribute("DeviceType"));
                DTMListItem item = m_dtms.Add(element.GetAttribute("ID"), new DTMDeviceTypeInfo(deviceType), element.GetAttribute("TAG"));
                m_dtms.NoteId(item.DTMID);
                ReadAttributes(element, item.Attributes);
                pending.Add(element);
            }
            // Parents before their children.
            while (pending.Count > 0)
            {
                int count = pending.Count;
                foreach (XmlElement element in pending.ToArray())
                {
                    string parent = element.HasAttribute("Parent") ? element.GetAttribute("Parent") : null;
                    if (parent == null || ContainsNode(parent))
                    {
                        string channel = element.HasAttribute("Channel") ? element.GetAttribute("Channel") : null;
                        m_topology.AddDTM(element.GetAttribute("ID"), parent, channel, false);
                        pending.Remove(element);
                    }
                }
                if (pending.Count == count)
                    throw new InvalidDataException("The project file places a DTM under a missing parent.");
            }
        }

        private bool ContainsNode(string nodeId)
        {
            foreach (ITopologyNode node in m_topology.AllNodes)
                if (node.NodeID == nodeId)
                    return true;
            return false;
        }

        private static DeviceTypeInfo FindDeviceType(IDTMCatalog catalog, string progId, string name)
        {
            foreach (DeviceTypeInfo deviceType in catalog.DeviceTypeQuery("Name = '" + name.Replace("'", "''") + "'", string.Empty))
                if (deviceType.DTM.ProgID == progId)
                    return deviceType;
            throw new InvalidDataException("The DTM catalogue has no device type " + name + " of " + progId + ".");
        }

        private static void WriteAttributes(XmlElement element, CustomAttributes attributes)
        {
            foreach (KeyValuePair<string, string> pair in attributes.Values)
            {
                XmlElement attribute = element.OwnerDocument.CreateElement("Attribute");
                attribute.SetAttribute("Name", pair.Key);
                attribute.InnerText = pair.Value ?? string.Empty;
                element.AppendChild(attribute);
            }
        }

        private static void ReadAttributes(XmlElement element, CustomAttributes attributes)
        {
            foreach (XmlElement attribute in element.SelectNodes("Attribute"))
                attributes[attribute.GetAttribute("Name")] = attribute.InnerText;
        }
    }
}
