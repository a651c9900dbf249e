// Stands in for the FDT frame runtime (OEMFDTContainer.Runtime): the device type data a project
// keeps for each DTM, the bus protocol IDs, the DTM types and the help entries of a device type.
using System;
using System.Windows.Forms;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// Kinds of DTM. The controls use three generations of names; the aliases share a value.
    /// </summary>
    public enum DTMType
    {
        Communication,
        etCommDevice = Communication,
        CommChannel = Communication,
        Gateway,
        eGatewayDevice = Gateway,
        Field,
        eFieldDevice = Field,
        Device = Field,
        Module,
        eModuleDevice = Module,
        Block,
        eBlockDevice = Block,
        BTM = Block,
        ClassicDevice
    }

    /// <summary>
    /// A bus protocol by its FDT identifier. Two infos with the same identifier are equal.
    /// </summary>
    [Serializable]
    public class BusProtocolInfo
    {
        public BusProtocolInfo(string fdtUUID)
        {
            FdtUUID = fdtUUID;
        }

        public string FdtUUID { get; private set; }

        public override bool Equals(object obj)
        {
            BusProtocolInfo other = obj as BusProtocolInfo;
            return other != null && string.Equals(FdtUUID, other.FdtUUID, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return FdtUUID == null ? 0 : FdtUUID.ToUpperInvariant().GetHashCode();
        }

        internal static BusProtocolInfo[] FromCatalog(ProtocolInfo[] protocols)
        {
            BusProtocolInfo[] result = new BusProtocolInfo[protocols.Length];
            for (int i = 0; i < protocols.Length; i++)
                result[i] = new BusProtocolInfo(protocols[i].ProtocolID);
            return result;
        }
    }

    /// <summary>
    /// The device type of a DTM in a project, taken from a catalogue entry. Also the payload
    /// dragged from a catalogue onto the network.
    /// </summary>
    [Serializable]
    public class DTMDeviceTypeInfo
    {
        public DTMDeviceTypeInfo(DeviceTypeInfo info)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            CatalogEntry = info;
            Name = info.Name;
            Date = info.Date;
            Version = info.Version;
            Vendor = info.Vendor.Name;
            DTMProgID = info.DTM.ProgID;
            Classification = info.Classification.ClassificationID;
            SupportedFDTVersion = info.DTM.FDTVersion;
            HelpInfos = info.HelpInfos;
            DTMType = info.DTMType;
            SupportedProtocols = BusProtocolInfo.FromCatalog(info.SupportedProtocols);
            RequiredProtocols = BusProtocolInfo.FromCatalog(info.RequiredProtocols);
        }

        public string Name { get; private set; }
        public string Date { get; private set; }
        public string Version { get; private set; }
        public string Vendor { get; private set; }
        public string DTMProgID { get; private set; }
        public string Classification { get; private set; }
        public string SupportedFDTVersion { get; private set; }
        public HelpInfo[] HelpInfos { get; private set; }
        public DTMType DTMType { get; private set; }
        public BusProtocolInfo[] SupportedProtocols { get; private set; }
        public BusProtocolInfo[] RequiredProtocols { get; private set; }

        /// <summary>The catalogue entry this was made from.</summary>
        internal DeviceTypeInfo CatalogEntry { get; private set; }
    }

    /// <summary>
    /// A DTM exported from a project (its type, TAG and data), to be imported as a new DTM.
    /// </summary>
    [Serializable]
    public class DTMImportExportData
    {
        internal DTMImportExportData(DTMDeviceTypeInfo deviceTypeInfo, string tag, string[] attributeNames, string[] attributeValues)
        {
            DTMDeviceTypeInfo = deviceTypeInfo;
            Tag = tag;
            AttributeNames = attributeNames;
            AttributeValues = attributeValues;
        }

        public DTMDeviceTypeInfo DTMDeviceTypeInfo { get; private set; }
        internal string Tag { get; private set; }
        internal string[] AttributeNames { get; private set; }
        internal string[] AttributeValues { get; private set; }
    }

    /// <summary>
    /// A documentation entry of a device type. Run shows the document.
    /// </summary>
    [Serializable]
    public class HelpInfo
    {
        internal HelpInfo(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; private set; }
        internal string Text { get; private set; }

        /// <summary>Shows the document in a window of its own.</summary>
        public void Run()
        {
            Form form = new Form();
            form.Text = Label;
            form.Size = new System.Drawing.Size(420, 300);
            form.StartPosition = FormStartPosition.CenterScreen;
            Button close = new Button();
            close.Text = "Close";
            close.Dock = DockStyle.Bottom;
            close.Click += delegate { form.Close(); };
            form.CancelButton = close;
            form.Controls.Add(close);
            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            textBox.Text = Text;
            form.Controls.Add(textBox);
            form.Show();
        }

        /// <summary>Menu handler: runs the entry.</summary>
        public void HandleEvent(object sender, EventArgs e)
        {
            Run();
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
