/*
 * Describes a user control by an assembly name and a type name, two strings kept non-null that
 * travel together through copying, XML reading and XML writing.
 */
using System.Xml;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
    /// <summary>
    /// A user control given by assembly and type name (element <c>HostedUserControlDescription</c>,
    /// attributes AssemblyName and ControlTypeName).
    /// </summary>
    public class HostedUserControlDescription : HostedControlDescription
    {
        #region Member Fields

        /// <summary>
        /// Both fields start empty and their setters turn null into an empty string, so neither is
        /// ever null.
        /// </summary>
        protected string assemblyName = string.Empty;

        protected string controlTypeName = string.Empty;

        #endregion

        #region Constructors

        protected internal HostedUserControlDescription()
        {
        }

        #endregion

        #region Properties

        public string AssemblyName
        {
            get { return assemblyName; }
            set { assemblyName = value ?? string.Empty; }
        }

        public string ControlTypeName
        {
            get { return controlTypeName; }
            set { controlTypeName = value ?? string.Empty; }
        }

        #endregion

        #region XMLSerializer

        /// <summary>
        /// The destination must be a HostedUserControlDescription or the cast throws
        /// InvalidCastException; both names are copied before the base part.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            HostedUserControlDescription description = (HostedUserControlDescription)destination;
            description.assemblyName = assemblyName;
            description.controlTypeName = controlTypeName;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // Each read uses the current value as its default, so an element with only one of the
            // two attributes changes only that one, e.g. only AssemblyName present leaves
            // ControlTypeName as it was.
            AssemblyName = _xmlHelper.ReadStringAttribute("AssemblyName", reader, assemblyName);
            ControlTypeName = _xmlHelper.ReadStringAttribute("ControlTypeName", reader, controlTypeName);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            // The base attributes come first, then AssemblyName and ControlTypeName in that order.
            _xmlHelper.WriteAttribute("AssemblyName", xmlWriter, assemblyName, string.Empty);
            _xmlHelper.WriteAttribute("ControlTypeName", xmlWriter, controlTypeName, string.Empty);
        }

        protected internal override string GetXmlElement()
        {
            return "HostedUserControlDescription";
        }

        #endregion
    }
}
