/*
 * Builds the data shown in the device and project property dialogs, and stores the project
 * description. Device data comes from one of two sources. A catalog DeviceTypeInfo is copied over
 * directly. An IDTMListItem supplies the device fields from its type info and the DTM fields from
 * the XML that the opened DTM returns. The project description is an array of lines. It is
 * serialized with BinaryFormatter, written as three decimal digits per byte, and kept in one
 * custom attribute of the project. Loading reverses this, using a binder that admits only string
 * and string[] types. DeviceProperties and ProjectProperties are structs, so the helpers take them
 * by ref to fill them in.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Jigfdt.Fdt100;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Controls
{
    /// <summary>
    /// A dialog based implementation of IPropertiesManager.
    /// </summary>
    public class DialogPropertiesManager : IPropertiesManager
    {
        #region Public members

        #region IPropertiesManager

        /// <summary>
        /// Copies catalog data straight into DeviceProperties without opening the DTM. The title is
        /// the device type name, a space and a localized suffix.
        /// </summary>
        void IPropertiesManager.DisplayDeviceProperties ( bool readOnly, DeviceTypeInfo deviceTypeInfo, IWin32Window owner )
        {
            UtilityManager.CheckForNullParameter( deviceTypeInfo, "deviceTypeInfo" );

            // Collect information to display.
            DeviceProperties deviceProperties = GetDeviceProperties( deviceTypeInfo );

            // Create the device properties dialog.
            string titleBase = new StringBuilder( deviceTypeInfo.Name ).
                Append( " " ).
                Append( UtilityManager.LoadString( "PropertiesManagement_DeviceTypePropertiesTitle" ) ).
                ToString();

            using ( DevicePropertiesDialog dialog = new DevicePropertiesDialog() )
            {
                // Show dialog.
                dialog.ShowDialog( readOnly, deviceProperties, owner, titleBase );
            }
        }

        /// <summary>
        /// Unlike the catalog overload, this path opens the DTM to read its version information,
        /// and the dialog is given the list item itself. The title starts with the item's TAG.
        /// </summary>
        void IPropertiesManager.DisplayDeviceProperties ( bool readOnly, IDTMListItem dtmItem, IWin32Window owner )
        {
            UtilityManager.CheckForNullParameter( dtmItem, "dtmItem" );

            // Collect information to display.
            DeviceProperties deviceProperties = GetDeviceProperties( dtmItem );

            // Create the device properties dialog.
            string titleBase = new StringBuilder( dtmItem.TAG ).
                Append( " " ).
                Append( UtilityManager.LoadString( "PropertiesManagement_DtmPropertiesTitle" ) ).
                ToString();

            using ( DevicePropertiesDialog dialog = new DevicePropertiesDialog( dtmItem ) )
            {
                // Show dialog.
                dialog.ShowDialog( readOnly, deviceProperties, owner, titleBase );
            }
        }

        /// <summary>
        /// Changes reach the project only when the dialog returns OK. On Cancel the loaded
        /// properties are discarded.
        /// </summary>
        void IPropertiesManager.DisplayProjectProperties ( bool readOnly, IFrameProject frameProject, IWin32Window owner )
        {
            UtilityManager.CheckForNullParameter( frameProject, "frameProject" );

            // Load data for project properties.
            IPropertiesManager propertiesManager = (IPropertiesManager)this;
            // GetProjectProperties is an explicit interface implementation, so it can only be
            // reached through the cast above.
            ProjectProperties projectProperties = propertiesManager.GetProjectProperties( frameProject );

            using ( ProjectPropertiesDialog dialog = new ProjectPropertiesDialog() )
            {
                // The dialog replaces projectProperties.m_projectDescription with the edited lines
                // only on OK, which is why this same struct is then saved.
                DialogResult result = dialog.ShowDialog( readOnly, frameProject, ref projectProperties, owner );

                if ( result == DialogResult.OK )
                {
                    // Save properties data.
                    SaveProjectProperties( ref projectProperties, frameProject );
                }
            }
        }

        ProjectProperties IPropertiesManager.GetProjectProperties ( IFrameProject frameProject )
        {
            UtilityManager.CheckForNullParameter( frameProject, "frameProject" );

            // Starts with a null description, which stays null when the project holds no stored
            // description.
            ProjectProperties projectProperties = new ProjectProperties( null );
            LoadProjectProperties( ref projectProperties, frameProject );

            return projectProperties;
        }

        public DeviceProperties GetDeviceProperties ( DeviceTypeInfo deviceTypeInfo )
        {
            UtilityManager.CheckForNullParameter( deviceTypeInfo, "deviceTypeInfo" );

            // get DTM info
            DTMInfo info = deviceTypeInfo.DTM;
           
            // get device icon
            System.Drawing.Icon deviceIcon = null;
            // If the icon cannot be constructed, the exception is swallowed and deviceIcon stays
            // null instead of failing the whole property lookup.
            try
            {
                deviceIcon = new System.Drawing.Icon(deviceTypeInfo.DeviceIcon);
            }
            catch
            {
            }
            
            // The last argument marks block type managers. The FDT version here comes from the DTM
            // info, not from the device type.
            DeviceProperties deviceProperties = new DeviceProperties(deviceTypeInfo.Date,
                deviceTypeInfo.Name,
                deviceTypeInfo.Vendor.Name,
                deviceTypeInfo.Version,
                deviceTypeInfo.Classification.ClassificationID,
                deviceTypeInfo.HelpInfos,
                deviceIcon,
                info.Date,
                info.Name,
                info.Vendor.Name,
                info.Version,
                info.FDTVersion.ToString(),
                deviceTypeInfo.DTMType == DTMType.BTM);

            return deviceProperties;
        }

        public DeviceProperties GetDeviceProperties ( IDTMListItem dtmItem )
        {
            UtilityManager.CheckForNullParameter( dtmItem, "dtmItem" );

            // Device fields are filled first from the type info. The DTM step may fail, but it
            // clears only the DTM fields, so the device data still reaches the dialog.
            DeviceProperties deviceProperties = new DeviceProperties();
            GetDeviceInfoProperties( ref deviceProperties, dtmItem );
            GetDTMInfoProperties( ref deviceProperties, dtmItem );

            return deviceProperties;
        }

        #endregion


        #endregion


        #region Private members

        /// <summary>
        /// Key of the project custom attribute that holds the compacted description. Loading and
        /// saving must use the same key.
        /// </summary>
        const string m_attributeName = "CXProfibus_ProjectProperties";

        /// <summary>
        /// Restricts deserialization of stored project data to string arrays.
        /// </summary>
        private sealed class StringArrayBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves types by name only. string[] and string are the only names accepted, and
            /// any other type in the stream throws SerializationException, so InflateData fails
            /// instead of building other objects.
            /// </summary>
            public override Type BindToType ( string assemblyName, string typeName )
            {
                if ( typeName == typeof( string[] ).FullName )
                {
                    return typeof( string[] );
                }

                if ( typeName == typeof( string ).FullName )
                {
                    return typeof( string );
                }

                throw new SerializationException( "Unexpected type in project properties data." );
            }
        }

        /// <summary>
        /// Encodes each serialized byte as exactly three decimal digits, so the result holds only
        /// digits and is three times the byte count in length. For example, bytes 7 and 255 become
        /// "007255". InflateData depends on this fixed width.
        /// </summary>
        private string CompactData ( string[] data )
        {
            IFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            Byte[] buffer;
            string result;

            try
            {
                formatter.Serialize( stream, data );
                buffer = stream.ToArray();
                StringBuilder builder = new StringBuilder();

                foreach ( byte current in buffer )
                {
                    builder.AppendFormat( "{0:000}", current );
                }

                result = builder.ToString();
            }
            finally
            {
                // Closing in finally releases the stream even if serialization throws. The
                // exception still propagates to the caller.
                stream.Close();
            }

            return result;
        }

        /// <summary>
        /// Writes into the caller's struct through ref. The icon comes from the list item, not from
        /// the type info.
        /// </summary>
        private void GetDeviceInfoProperties ( ref DeviceProperties deviceProperties, IDTMListItem dtmItem )
        {
            DTMDeviceTypeInfo dtmDeviceTypeInfo = dtmItem.DTMDeviceTypeInfo;
            deviceProperties.m_deviceDate = dtmDeviceTypeInfo.Date;
            deviceProperties.m_deviceName = dtmDeviceTypeInfo.Name;
            deviceProperties.m_deviceVendor = dtmDeviceTypeInfo.Vendor;
            deviceProperties.m_deviceVersion = dtmDeviceTypeInfo.Version;
            deviceProperties.m_deviceClassification = dtmDeviceTypeInfo.Classification.ToString();
            deviceProperties.m_availableHelp = dtmDeviceTypeInfo.HelpInfos;
            deviceProperties.m_deviceIcon = dtmItem.DeviceIcon;
            deviceProperties.m_isBTM = dtmDeviceTypeInfo.DTMType == DTMType.BTM;
        }

        /// <summary>
        /// Any failure while opening the DTM, casting it, getting its information or parsing the
        /// XML is caught, and the four DTM fields are set to null. m_fdtVersion keeps the value set
        /// before the failure.
        /// </summary>
        private void GetDTMInfoProperties ( ref DeviceProperties deviceProperties, IDTMListItem dtmItem )
        {
            try
            {
                deviceProperties.m_fdtVersion = dtmItem.DTMDeviceTypeInfo.SupportedFDTVersion.ToString();

                // The proxy is disposed when the using block ends, including when parsing throws.
                using ( IDTMProxy proxy = dtmItem.OpenDTM() )
                {
                    IDtm dtm = proxy.FDTDTM;
                    string dtmInformation;

                    // Block type managers are cast to IBtmInformation and all others to
                    // IDtmInformation. The same flag is passed to ParseXmlForTmInfo, so it
                    // searches for the matching root element.
                    if ( dtmItem.DTMDeviceTypeInfo.DTMType == DTMType.BTM )
                    {
                        IBtmInformation dtmInformationInstance = ( IBtmInformation ) dtm;
                        dtmInformation = dtmInformationInstance.GetInformation();
                    }
                    else
                    {
                        IDtmInformation dtmInformationInstance = ( IDtmInformation ) dtm;
                        dtmInformation = dtmInformationInstance.GetInformation();
                    }

                    ParseXmlForTmInfo( ref deviceProperties, dtmInformation, dtmItem.DTMDeviceTypeInfo.DTMType == DTMType.BTM );
                }
            }
            catch ( Exception )
            {
                deviceProperties.m_dtmDate = null;
                deviceProperties.m_dtmName = null;
                deviceProperties.m_dtmVendor = null;
                deviceProperties.m_dtmVersion = null;
            }
        }

        /// <summary>
        /// Reverses CompactData by reading length / 3 groups of three digits, so characters past
        /// the last full group are ignored. For example, "007255" gives bytes 7 and 255. A group
        /// above 255 or containing non-digits makes byte.Parse throw.
        /// </summary>
        private string[] InflateData ( string data )
        {
            string[] result;
            int length = data.Length;
            int byteCount = length / 3;
            byte[] buffer = new byte[byteCount];

            for ( int i = 0; i < byteCount; i++ )
            {
                string current = data.Substring( i * 3, 3 );
                buffer[i] = byte.Parse( current );
            }

            IFormatter formatter = new BinaryFormatter();
            // The binder limits what Deserialize may build to strings and string arrays.
            formatter.Binder = new StringArrayBinder();
            MemoryStream stream = new MemoryStream( buffer );

            try
            {
                result = ( string[] ) formatter.Deserialize( stream );
            }
            finally
            {
                stream.Close();
            }

            return result;
        }

        private void LoadProjectProperties ( ref ProjectProperties projectProperties, IFrameProject frameProject )
        {
            ICustomAttributes customAttributes = frameProject.CustomAttributes;

            // A missing attribute yields a null description. An attribute that exists but has a
            // null value leaves the description as it was passed in.
            if ( ! customAttributes.Exists( m_attributeName ) )
            {
                projectProperties.m_projectDescription = null;
                return;
            }

            string attribute = customAttributes[m_attributeName];

            if ( attribute != null )
            {
                projectProperties.m_projectDescription = InflateData( attribute );
            }
        }

        private void ParseXmlForTmInfo ( ref DeviceProperties deviceProperties, string xml, bool isBlock )
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external resources referenced by the XML.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml( xml );

            XmlNamespaceManager manager = new XmlNamespaceManager( xmlDoc.NameTable );
            // XPath matches elements by namespace URI, not by the prefix text in the document, so
            // these URIs must equal the ones the DTM's XML uses.
            manager.AddNamespace( "ns", "x-schema:DTMProtocolsSchema.xml" );
            manager.AddNamespace( "fdt", "x-schema:FDTDataTypesSchema.xml" );
            manager.AddNamespace( "info", "x-schema:DTMInformationSchema.xml" );
            XmlNode root = null;

            if ( isBlock )
            {
                manager.AddNamespace( "btminfo", "x-schema:BtmInformationSchema.xml" );
                // The // axis finds the info element at any depth in the document.
                root = xmlDoc.SelectSingleNode( "//btminfo:BtmInfo", manager );
            }
            else
            {
                root = xmlDoc.SelectSingleNode( "//info:DtmInfo", manager );
            }

            XmlNode nodeVersionInfo = root.SelectSingleNode( "fdt:VersionInformation", manager );

            // Without a VersionInformation child, the DTM fields keep their prior values, which
            // are null for a struct created with new DeviceProperties(). The same holds for each
            // missing date, vendor or version attribute below.
            if ( nodeVersionInfo != null )
            {
                XmlAttributeCollection attributes = nodeVersionInfo.Attributes;
                XmlAttribute attributeDate = attributes["date"];
                XmlAttribute attributeName = attributes["name"];
                XmlAttribute attributeVersion = attributes["version"];
                XmlAttribute attributeVendor = attributes["vendor"];

                if ( attributeDate != null )
                {
                    deviceProperties.m_dtmDate = attributeDate.Value;
                }

                deviceProperties.m_dtmName = attributeName.Value;

                if ( attributeVendor != null )
                {
                    deviceProperties.m_dtmVendor = attributeVendor.Value;
                }

                if ( attributeVersion != null )
                {
                    deviceProperties.m_dtmVersion = attributeVersion.Value;
                }
            }
        }

        private void SaveProjectProperties ( ref ProjectProperties projectProperties, IFrameProject frameProject )
        {
            // The whole description, encoded by CompactData, replaces any previously stored value.
            string value = CompactData( projectProperties.m_projectDescription );

            ICustomAttributes customAttributes = frameProject.CustomAttributes;
            // Updates the attribute in place if it exists, otherwise adds it.
            if ( customAttributes.Exists( m_attributeName ) )
            {
                customAttributes[m_attributeName] = value;
            }
            else
            {
                customAttributes.Add( m_attributeName, value, true );
            }
        }

        #endregion
    }

    /// <summary>
    /// Encapsulates the properties of a device (i.e. a DTM and the device type it handles)
    /// that may be shown to the user.
    /// </summary>
    public struct DeviceProperties
    {
        #region Public members
        /// <summary>
        /// The DialogPropertiesManager helpers assign these public fields directly through ref
        /// parameters.
        /// </summary>
        public string m_deviceDate, m_deviceName, m_deviceVendor, m_deviceVersion, m_deviceClassification;
        public string m_dtmDate, m_dtmName, m_dtmVendor, m_dtmVersion;
        public string m_fdtVersion;
        public HelpInfo[] m_availableHelp;
        public System.Drawing.Icon m_deviceIcon;
        public bool m_isBTM;
        #endregion


        #region Constructors
        public DeviceProperties ( string deviceDate, string deviceName, string deviceVendor, string deviceVersion , string deviceClassification, HelpInfo [] availableHelpInfos, System.Drawing.Icon deviceIcon, string dtmDate, string dtmName, string dtmVendor, string dtmVersion, string fdtVersion, bool isBtm )
        {
            m_deviceDate = deviceDate;
            m_deviceName = deviceName;
            m_deviceVendor = deviceVendor;
            m_deviceVersion = deviceVersion;
            m_deviceClassification = deviceClassification;
            m_availableHelp = availableHelpInfos;
            m_deviceIcon = deviceIcon;
            m_dtmDate = dtmDate;
            m_dtmName = dtmName;
            m_dtmVendor = dtmVendor;
            m_dtmVersion = dtmVersion;
            m_fdtVersion = fdtVersion;
            m_isBTM = isBtm;
        }
        #endregion
    }

    /// <summary>
    /// Encapsulates project properties that may be displayed to the user.
    /// </summary>
    public struct ProjectProperties
    {
        #region Public members
        /// <summary>
        /// Each element is one line of the project comment, matching TextBox.Lines in
        /// ProjectPropertiesDialog. Null means nothing is stored.
        /// </summary>
        public string [] m_projectDescription;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectProperties( string [] projectDescription )
        {
            m_projectDescription = projectDescription;
        }
        #endregion
    }
}
