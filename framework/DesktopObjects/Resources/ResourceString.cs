using System.Xml;

namespace Callalor.DDP.DesktopObjects.Resources
{
    /// <summary>
    /// A localisable text (element <c>ResourceString</c>): the string stored under ID in the
    /// described resources in the current UI culture, else the literal Text.
    /// </summary>
    public class ResourceString : ResourceItem
    {
        #region Members

        private string _text = string.Empty;

        #endregion

        #region Constructors

        protected internal ResourceString()
        {
        }

        protected internal ResourceString(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The text to show. Setting it sets the literal text.
        /// </summary>
        public string Text
        {
            get
            {
                string text = GetResourceObject() as string;
                return text ?? _text;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (_text == value)
                    return;
                _text = value;
                OnResourceItemChanged();
            }
        }

        #endregion

        #region XMLSerializer

        protected internal override void CopyTo(DesktopObject destination)
        {
            ((ResourceString)destination)._text = _text;
            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            Text = _xmlHelper.ReadStringAttribute("Text", reader, _text);
            base.Deserialize(reader);
        }

        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            _xmlHelper.WriteAttribute("Text", xmlWriter, _text, string.Empty);
            WriteDescription(xmlWriter);
        }

        /// <summary>
        /// A string without ID and literal text is not written.
        /// </summary>
        protected internal override bool HasPropertiesToWrite()
        {
            return ID != string.Empty || _text != string.Empty || ResourceDescription.ReferenceGUID != string.Empty;
        }

        protected internal override string GetXmlElement()
        {
            return "ResourceString";
        }

        #endregion
    }
}
