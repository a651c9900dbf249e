// Stands in for the FDT frame runtime's DTM catalogue records (OEMFDTContainer.Runtime.DTMCatalogData).
// The stand-in catalogue (DTMCatalog) fills them from its XML file of device types.
using System;

namespace OEMFDTContainer.Runtime.DTMCatalogData
{
    /// <summary>
    /// One device type of a DTM in the catalogue.
    /// </summary>
    [Serializable]
    public class DeviceTypeInfo
    {
        public string Name { get; internal set; }
        public string Version { get; internal set; }
        public string Date { get; internal set; }
        /// <summary>Path of the device type's .ico file; empty when it has none.</summary>
        public string DeviceIcon { get; internal set; }
        public DeviceVendorInfo Vendor { get; internal set; }
        public DTMType DTMType { get; internal set; }
        public DTMInfo DTM { get; internal set; }
        public DeviceClassificationInfo Classification { get; internal set; }
        public HelpInfo[] HelpInfos { get; internal set; }
        public ProtocolInfo[] SupportedProtocols { get; internal set; }
        public ProtocolInfo[] RequiredProtocols { get; internal set; }
        /// <summary>The communication channels a DTM of this type offers (stand-in data).</summary>
        internal ChannelDefinition[] Channels { get; set; }
    }

    /// <summary>
    /// A communication channel of a device type: its ID and the protocols it supports.
    /// </summary>
    [Serializable]
    internal class ChannelDefinition
    {
        internal string ChannelID;
        internal ProtocolInfo[] SupportedProtocols;
    }

    /// <summary>
    /// A DTM (the driver software) with the device types it serves.
    /// </summary>
    [Serializable]
    public class DTMInfo
    {
        public string Name { get; internal set; }
        public string Date { get; internal set; }
        public string Version { get; internal set; }
        public DTMVendorInfo Vendor { get; internal set; }
        public string FDTVersion { get; internal set; }
        public DeviceTypeInfo[] DeviceTypes { get; internal set; }
        /// <summary>The DTM's program identifier (stand-in data).</summary>
        internal string ProgID { get; set; }
    }

    /// <summary>
    /// The maker of a DTM.
    /// </summary>
    [Serializable]
    public class DTMVendorInfo
    {
        public string Name { get; internal set; }
    }

    /// <summary>
    /// The maker of devices, with its device types.
    /// </summary>
    [Serializable]
    public class DeviceVendorInfo
    {
        public string Name { get; internal set; }
        public DeviceTypeInfo[] DeviceTypes { get; internal set; }
    }

    /// <summary>
    /// A device classification, with its device types.
    /// </summary>
    [Serializable]
    public class DeviceClassificationInfo
    {
        public string ClassificationID { get; internal set; }
        public DeviceTypeInfo[] DeviceTypes { get; internal set; }

        public override string ToString()
        {
            return ClassificationID;
        }
    }

    /// <summary>
    /// A bus protocol, with the device types requiring and supporting it.
    /// </summary>
    [Serializable]
    public class ProtocolInfo
    {
        public string ProtocolID { get; internal set; }
        public string Name { get; internal set; }
        public DeviceTypeInfo[] DevicesRequiringProtocol { get; internal set; }
        public DeviceTypeInfo[] DevicesSupportingProtocol { get; internal set; }
    }

    /// <summary>
    /// A DTM type (communication, gateway, module, device, block), with its device types.
    /// </summary>
    [Serializable]
    public class DTMTypeInfo
    {
        /// <summary>The type's name as a DTMType member, e.g. "Communication".</summary>
        public string Type { get; internal set; }
        public DeviceTypeInfo[] DeviceTypes { get; internal set; }
    }
}
