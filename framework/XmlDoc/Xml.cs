using System;
using System.Xml;

namespace Callalor.DDP.XmlDoc
{
    /// <summary>
    /// A simple view of an XML element: load a document, walk to child elements by name, read and
    /// change their text and attributes, and write the document back as text. After loading, the
    /// object stands for the root element of the document.
    /// </summary>
    public class Xml
    {
        #region Fields
        private XmlDocument _document;
        private XmlElement _element;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes an empty instance; load a document with <see cref="LoadXml"/> or <see cref="LoadXmlFile"/>.
        /// </summary>
        public Xml()
        {
        }

        private Xml(XmlDocument document, XmlElement element)
        {
            _document = document;
            _element = element;
        }
        #endregion

        #region Loading and writing
        /// <summary>
        /// Loads a document from its text.
        /// </summary>
        /// <param name="xml">The XML text.</param>
        /// <exception cref="XmlException">The text is not well formed.</exception>
        public void LoadXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            _document = document;
            _element = document.DocumentElement;
        }

        /// <summary>
        /// Loads a document from a file.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <exception cref="XmlException">The file is not well formed.</exception>
        public void LoadXmlFile(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            _document = document;
            _element = document.DocumentElement;
        }

        /// <summary>
        /// Returns the root element of the document, or null when nothing is loaded.
        /// </summary>
        public Xml GetRoot()
        {
            if (_document == null || _document.DocumentElement == null)
            {
                return null;
            }
            return new Xml(_document, _document.DocumentElement);
        }

        /// <summary>
        /// Returns the text of this element with its children (outer XML); empty when nothing is loaded.
        /// </summary>
        public string GetXml()
        {
            return _element == null ? string.Empty : _element.OuterXml;
        }
        #endregion

        #region Children, content and attributes
        /// <summary>
        /// Returns the first direct child element of a name.
        /// </summary>
        /// <param name="name">The element name.</param>
        /// <returns>The child, or null when there is none.</returns>
        public Xml FindChild(string name)
        {
            if (_element == null)
            {
                return null;
            }
            foreach (XmlNode node in _element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child != null && child.Name == name)
                {
                    return new Xml(_document, child);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the text of the first direct child element of a name.
        /// </summary>
        /// <param name="name">The element name.</param>
        /// <returns>The text, or an empty string when there is no such child.</returns>
        public string GetChildContent(string name)
        {
            Xml child = FindChild(name);
            return child == null ? string.Empty : child.Content;
        }

        /// <summary>
        /// Gets or sets the text of this element; setting replaces its children by the text.
        /// </summary>
        public string Content
        {
            get { return _element == null ? string.Empty : _element.InnerText; }
            set
            {
                if (_element != null)
                {
                    _element.InnerText = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns the value of an attribute of this element.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <returns>The value, or an empty string when the attribute is absent.</returns>
        public string GetAttrValue(string name)
        {
            return _element == null ? string.Empty : _element.GetAttribute(name);
        }

        /// <summary>
        /// Sets an attribute of this element, adding it when it is absent.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The new value.</param>
        public void UpdateAttribute(string name, string value)
        {
            if (_element != null)
            {
                _element.SetAttribute(name, value ?? string.Empty);
            }
        }
        #endregion
    }
}
