using System.Drawing;
using System.Xml;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// A localisable icon (element <c>ResourceIcon</c>): the Icon stored under ID in the described
    /// resources, else the icon given in File (a file path or Base64, as the XmlHelper reads it).
    /// </summary>
    public class ResourceIcon : ResourceItem
    {
        #region Members

        private string _file = string.Empty;

        private Icon _fileIcon;

        #endregion

        #region Constructors

        protected internal ResourceIcon()
        {
        }

        protected internal ResourceIcon(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The icon, or null when there is none.
        /// </summary>
        public Icon Icon
        {
            get
            {
                Icon icon = GetResourceObject() as Icon;
                if (icon != null)
                    return icon;
                if (_fileIcon == null && _file != string.Empty)
                {
                    try
                    {
                        _fileIcon = ((DesktopObjectXmlHelper)DesktopObjectXmlHelper.Instance).StringToIcon(_file);
                    }
                    catch (System.Exception)
                    {
                        // An unreadable icon counts as no icon.
                        _fileIcon = null;
                    }
                }
                return _fileIcon;
            }
        }

        /// <summary>
        /// The icon file (or Base64 icon) used when the resources hold no icon under ID.
        /// </summary>
        public string File
        {
            get { return _file; }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (_file == value)
                    return;
                _file = value;
                _fileIcon = null;
                OnResourceItemChanged();
            }
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((ResourceIcon)destination)._file = _file;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            File = _xmlHelper.ReadStringAttribute("File", reader, _file);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("File", xmlWriter, _file, string.Empty);
            WriteDescription(xmlWriter);
        }

        protected internal override bool HasPropertiesToWrite()
        {
            return ID != string.Empty || _file != string.Empty || ResourceDescription.ReferenceGUID != string.Empty;
        }

        protected internal override string GetXmlElement()
        {
            return "ResourceIcon";
        }

        #endregion
    }
}
