// Stands in for the FDT frame runtime's DTM proxies (OEMFDTContainer.Runtime): an opened DTM with
// its functions (FDT function XML), communication channels and information, driving the DTM.
using System;
using System.Globalization;
using System.Security;
using System.Text;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// An opened stand-in DTM. Disposing it leaves the DTM as it is.
    /// </summary>
    internal class DTMProxy : IDTMProxy, IDTMProxyBase, Jigfdt.Fdt100.IDtm, Jigfdt.Fdt100.IDtmInformation, Jigfdt.Fdt100.IBtmInformation
    {
        internal const string FunctionsNamespace = "x-schema:DTMFunctionsSchema.xml";
        internal const string ChannelFunctionsNamespace = "x-schema:DTMChannelFunctionsSchema.xml";
        private readonly DTMListItem m_item;

        internal DTMProxy(DTMListItem item)
        {
            m_item = item;
        }

        public string TAG
        {
            get { return m_item.TAG; }
            set { m_item.SetTag(value); }
        }

        public DTMDeviceTypeInfo DTMDeviceTypeInfo
        {
            get { return m_item.DTMDeviceTypeInfo; }
        }

        public DTMStateEnum DTMState
        {
            get { return m_item.DTMState; }
        }

        public bool HasCommChannels
        {
            get { return m_item.DTMDeviceTypeInfo.CatalogEntry.Channels.Length > 0; }
        }

        public bool SupportsOnlineFunctions
        {
            get { return true; }
        }

        public bool IsGUIOpened
        {
            get { return m_item.IsGUIOpened; }
        }

        public ICommChannelProxyList CommChannels
        {
            get { return new CommChannelProxyList(m_item); }
        }

        public Jigfdt.Fdt100.IDtm FDTDTM
        {
            get { return this; }
        }

        /// <summary>
        /// Offline and online parameters (standard functions), diagnosis when online, and an
        /// identification dialog among the additional functions.
        /// </summary>
        public string FDTXmlFunctions
        {
            get
            {
                string online = XmlBool(m_item.DTMState == DTMStateEnum.Online);
                string idle = XmlBool(m_item.DTMState != DTMStateEnum.Busy);
                StringBuilder xml = new StringBuilder();
                xml.Append("<FDT xmlns=\"").Append(FunctionsNamespace).Append("\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\">");
                xml.Append("<Functions label=\"Functions\" fdt:name=\"functions\" help=\"\">");
                AppendStandardFunction(xml, "Offline parameter", "Parameter", "fdtOfflineParameterize", idle);
                AppendStandardFunction(xml, "Online parameter", "OnlineParameter", "fdtOnlineParameterize", online);
                AppendFunction(xml, "Diagnosis", "Diagnosis", online);
                xml.Append("<Functions label=\"Additional functions\" fdt:name=\"additional\" help=\"\">");
                AppendFunction(xml, "Identification", "Identify", idle);
                xml.Append("</Functions></Functions></FDT>");
                return xml.ToString();
            }
        }

        public void OpenGUI()
        {
            m_item.OpenGUI("Parameter", m_item.DTMDeviceTypeInfo.Name + " - " + m_item.TAG);
        }

        public void GoOnline()
        {
            m_item.GoOnline();
        }

        public void GoOffline(bool forced)
        {
            m_item.GoOffline();
        }

        public void UploadParameters()
        {
            m_item.StartTransfer(true);
        }

        public void DownloadParameters()
        {
            m_item.StartTransfer(false);
        }

        public void CancelOperation()
        {
            m_item.CancelTransfer();
        }

        public void ExecuteFunction(string functionId)
        {
            switch (functionId)
            {
                case "Parameter":
                    OpenGUI();
                    break;
                case "OnlineParameter":
                    m_item.OpenGUI(functionId, m_item.DTMDeviceTypeInfo.Name + " - " + m_item.TAG + " (online)");
                    break;
                case "Diagnosis":
                    m_item.Project.Environment.EnvironmentGui.ShowDialog(m_item.DTMID,
                        m_item.DTMDeviceTypeInfo.Name + ": device state " + m_item.DTMState + ", no diagnostic events.",
                        "Diagnosis", DTMDialog.MessageButtonsEnum.OK, DTMDialog.MessageTypeEnum.Knowledge,
                        DTMDialog.DefaultMessageButtonsEnum.Ok, null, null);
                    break;
                case "Identify":
                    m_item.OpenDialog("Identification - " + m_item.DTMDeviceTypeInfo.Name);
                    break;
                default:
                    throw new ArgumentException("Unknown function " + functionId, "functionId");
            }
        }

        /// <summary>
        /// The DTM's information: //info:DtmInfo (or //btminfo:BtmInfo) with fdt:VersionInformation.
        /// </summary>
        public string GetInformation()
        {
            DTMInfo dtm = m_item.DTMDeviceTypeInfo.CatalogEntry.DTM;
            bool btm = m_item.DTMDeviceTypeInfo.DTMType == DTMType.BTM;
            string prefix = btm ? "btminfo" : "info";
            StringBuilder xml = new StringBuilder();
            xml.AppendFormat(CultureInfo.InvariantCulture, "<FDT xmlns:{0}=\"x-schema:{1}\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">", prefix, btm ? "BtmInformationSchema.xml" : "DTMInformationSchema.xml");
            xml.AppendFormat(CultureInfo.InvariantCulture, "<{0}:{1}><fdt:VersionInformation name=\"{2}\" date=\"{3}\" version=\"{4}\" vendor=\"{5}\"/></{0}:{1}></FDT>",
                prefix, btm ? "BtmInfo" : "DtmInfo", SecurityElement.Escape(dtm.Name), SecurityElement.Escape(dtm.Date), SecurityElement.Escape(dtm.Version), SecurityElement.Escape(dtm.Vendor.Name));
            return xml.ToString();
        }

        public void Dispose()
        {
        }

        internal static string XmlBool(bool value)
        {
            return value ? "1" : "0";
        }

        private static void AppendStandardFunction(StringBuilder xml, string name, string functionId, string applicationId, string enabled)
        {
            xml.AppendFormat(CultureInfo.InvariantCulture,
                "<StandardFunction fdt:name=\"{0}\" help=\"\" functionId=\"{1}\"><appId:ApplicationId applicationId=\"{2}\"/><Status enabled=\"{3}\" hidden=\"0\" separator=\"0\"/></StandardFunction>",
                name, functionId, applicationId, enabled);
        }

        internal static void AppendFunction(StringBuilder xml, string label, string functionId, string enabled)
        {
            xml.AppendFormat(CultureInfo.InvariantCulture,
                "<Function label=\"{0}\" fdt:name=\"{1}\" help=\"\" functionId=\"{1}\" hasGUI=\"0\"><Status enabled=\"{2}\" hidden=\"0\" separator=\"0\"/></Function>",
                label, functionId, enabled);
        }
    }

    /// <summary>
    /// The channels of a stand-in DTM, from its catalogue entry.
    /// </summary>
    internal class CommChannelProxyList : ICommChannelProxyList
    {
        private readonly DTMListItem m_item;

        internal CommChannelProxyList(DTMListItem item)
        {
            m_item = item;
        }

        public int Count()
        {
            return m_item.DTMDeviceTypeInfo.CatalogEntry.Channels.Length;
        }

        public ICommChannelProxy this[int index]
        {
            get { return new CommChannelProxy(m_item, m_item.DTMDeviceTypeInfo.CatalogEntry.Channels[index]); }
        }
    }

    /// <summary>
    /// A channel of a stand-in DTM. Its one function lists the DTMs connected to it.
    /// </summary>
    internal class CommChannelProxy : ICommChannelProxy
    {
        private readonly DTMListItem m_item;
        private readonly ChannelDefinition m_channel;

        internal CommChannelProxy(DTMListItem item, ChannelDefinition channel)
        {
            m_item = item;
            m_channel = channel;
        }

        public string ChannelID
        {
            get { return m_channel.ChannelID; }
        }

        public BusProtocolInfo[] SupportedProtocols
        {
            get { return BusProtocolInfo.FromCatalog(m_channel.SupportedProtocols); }
        }

        public string FDTXmlFunctions
        {
            get
            {
                StringBuilder xml = new StringBuilder();
                xml.Append("<FDT xmlns=\"").Append(DTMProxy.ChannelFunctionsNamespace).Append("\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\">");
                xml.Append("<Functions label=\"Channel\" fdt:name=\"channel\" help=\"\">");
                DTMProxy.AppendFunction(xml, "Connected devices", "ConnectedDevices", "1");
                xml.Append("</Functions></FDT>");
                return xml.ToString();
            }
        }

        public void ExecuteFunction(string functionId)
        {
            if (functionId != "ConnectedDevices")
                throw new ArgumentException("Unknown function " + functionId, "functionId");
            StringBuilder text = new StringBuilder(m_channel.ChannelID).Append(":");
            int count = 0;
            foreach (ITopologyNode node in m_item.Project.Topology.AllNodes[m_item.DTMID].ChildNodes)
            {
                IDTMTopologyNode child = (IDTMTopologyNode)node;
                if (child.GetCommChannelID(m_item.DTMID) == m_channel.ChannelID)
                {
                    IDTMListItem childItem = m_item.Project.DTMs[child.NodeID];
                    text.Append("\n").Append(childItem.DTMDeviceTypeInfo.Name).Append(" - ").Append(childItem.TAG);
                    count++;
                }
            }
            if (count == 0)
                text.Append("\nno devices");
            m_item.Project.Environment.EnvironmentGui.ShowDialog(m_item.DTMID, text.ToString(), "Connected devices",
                DTMDialog.MessageButtonsEnum.OK, DTMDialog.MessageTypeEnum.Knowledge, DTMDialog.DefaultMessageButtonsEnum.Ok, null, null);
        }
    }
}
