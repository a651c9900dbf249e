using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.XmlHelper
{  
    /// <summary>
    /// Class for processing xml elements.
    /// </summary>
    public class XmlDocumentElementHelper : XmlHelperBase
    {
        #region Public Methods
        /// <summary>
        /// Find in the current document element the child element given by the element parameter.
        /// This method will search from the root.
        /// </summary>
        /// <param name="currentElement">The root element, used as a starting point.</param>
        /// <param name="element">The element name we want to search for.</param>
        /// <returns>THe xml element specified by the element parameter in the xml tree.</returns>
        public XmlElement FindDocumentElement(XmlElement currentElement, string element)
        {
            // The prefix "ns" is bound to the element's own namespace URI because an unprefixed
            // XPath name only matches elements with no namespace. The relative path "ns:name"
            // looks only at direct children and returns the first match in document order.
            if (currentElement != null && !string.IsNullOrEmpty(element) &&
                 currentElement.OwnerDocument != null)
            {
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(currentElement.OwnerDocument.NameTable);
                namespaceManager.AddNamespace("ns", currentElement.NamespaceURI);

                return currentElement.SelectSingleNode("ns:" + element, namespaceManager) as XmlElement;
            }

            return null;
        }

        /// <summary>
        /// Find in the current document element the child element given by the element parameter.
        /// This method will search the direct childs of the current element.
        /// </summary>
        /// <param name="currentElement">The parent element.</param>
        /// <param name="element">The element name we want to search for.</param>
        /// <returns>A XmlNodeList containing all childs of the parent matching the element parameter.</returns>
        public XmlNodeList FindDirectChildElements(XmlElement currentElement, string element)
        {
            // Same namespace binding as FindDocumentElement. Every direct child with the name is
            // returned, in document order.
            if (currentElement != null && !string.IsNullOrEmpty(element) &&
                 currentElement.OwnerDocument != null)
            {
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(currentElement.OwnerDocument.NameTable);
                namespaceManager.AddNamespace("ns", currentElement.NamespaceURI);

                return currentElement.SelectNodes("ns:" + element, namespaceManager);
            }

            return null;
        }

        /// <summary>
        /// Find in the current document element the child element given by the element parameter.
        /// This method will search the direct childs of the current element.
        /// </summary>
        /// <param name="currentElement">The parent element.</param>
        /// <param name="element">The element name we want to search for.</param>
        /// <returns>THe xml element specified by the element parameter in the childs of the parent.</returns>
        public XmlElement FindDirectChildElement(XmlElement currentElement, string element)
        {
            if (currentElement != null && currentElement.OwnerDocument != null &&
                 !string.IsNullOrEmpty(element))
            {
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(currentElement.OwnerDocument.NameTable);
                namespaceManager.AddNamespace("ns", currentElement.NamespaceURI);

                return currentElement.SelectSingleNode("ns:" + element, namespaceManager) as XmlElement;
            }

            return null;
        }

        /// <summary>
        /// Find the first Child Element of the parent.
        /// This method will check if the element has childs and
        /// return the first one, otherwise null.
        /// </summary>
        /// <param name="currentElement">The parent element.</param>
        /// <returns>The first child as an XmlElement otherwise null.</returns>
        public XmlElement FindFirstChildElement(XmlElement currentElement)
        {
            // Only the very first child node is tested. If it is text, whitespace or a comment,
            // the result is null even when element children follow.
            if (currentElement != null && currentElement.ChildNodes.Count > 0)
            {
                return currentElement.ChildNodes[0] as XmlElement;
            }

            return null;
        }

        /// <summary>
        /// Find in the current document element the child element given by the element parameter
        /// and an attribute. If the node element has no childs it is checked by its attribute.
        /// </summary>
        /// <param name="currentElement">The parent element.</param>
        /// <param name="element">The element name we want to search for.</param>
        /// <param name="attribute">The attribute we want to search for.</param>
        /// <param name="attributeValue">The attribute value we search for.</param>
        /// <returns>THe xml element specified by the element parameter in the childs and has the attribute of the parent.</returns>
        public XmlElement FindChildElementByAttribute(XmlElement currentElement, string element, string attribute, string attributeValue)
        {
            if (currentElement != null && currentElement.OwnerDocument != null &&
                 !string.IsNullOrEmpty(element))
            {
                // The first child with the element name decides the path taken. If it has no such
                // attribute, it is returned without looking at attributeValue.
                XmlElement xmlElement = FindDirectChildElement(currentElement, element);
                if (xmlElement == null)
                {
                    return null;
                }
                string currentValue = ReadStringAttribute(attribute, xmlElement, null);
                if (currentValue == null)
                {
                    return xmlElement;
                }
                // Otherwise a second query looks for any child of that name whose attribute equals
                // attributeValue, which may be a later sibling. For example, element "Item",
                // attribute "Name" and value "A" give ns:Item[attribute::Name="A"].
                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(currentElement.OwnerDocument.NameTable);
                namespaceManager.AddNamespace("ns", currentElement.NamespaceURI);

                // The attribute name goes into the path unquoted and must be a valid XML name.
                // Only the value is quoted, by ToXPathLiteral.
                string elementSearch = "ns:" + element + "[attribute::" + attribute + "=" + ToXPathLiteral(attributeValue) + "]";
                return currentElement.SelectSingleNode(elementSearch, namespaceManager) as XmlElement;
            }
            return null;
        }

        /// <summary>
        /// Read in an xml element (currentElement) the value of a boolean attribute
        /// (attribute) and if it does not exist return its default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">Xml element which should be searched for the boolean attribute.</param>
        /// <param name="defaultValue">If no value for boolean attribute was found, this value will be returned.</param>
        /// <returns></returns>
        public bool ReadBooleanAttribute(string attribute, XmlElement currentElement, bool defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // Convert.ToBoolean accepts "true"/"false" in any case with surrounding spaces. A
                // present but other value, such as "1", throws FormatException instead of falling
                // back to defaultValue.
                return Convert.ToBoolean(currentElement.GetAttribute(attribute));
            }

            return defaultValue;
        }

        /// <summary>
        /// Write an xml element with given attribute name.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">The xml writer object for writing the attribute.</param>
        /// <param name="valueToWrite">The value to write.</param>
        /// <param name="defaultValue">Default value.</param>
        public void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite, string defaultValue)
        {
            //if null, do not write
            if (xmlWriter == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(attribute))
            {
                return;
            }

            //not write when setting is default
            if (valueToWrite == defaultValue)
            {
                return;
            }

            WriteAttribute(attribute, xmlWriter, valueToWrite);
        }

        /// <summary>
        /// Write an xml element with given attribute name.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">The xml writer object for writing the attribute.</param>
        /// <param name="valueToWrite">The value.</param>
        public void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite)
        {
            //if null, do not write
            if (xmlWriter == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(attribute))
            {
                return;
            }

            // An empty value is never written, so an empty string cannot be stored. Reading it
            // back yields the reader's default.
            if (string.IsNullOrEmpty(valueToWrite))
            {
                return;
            }

            xmlWriter.WriteAttributeString(attribute, valueToWrite);
        }

        /// <summary>
        /// Write an xml element with given attribute name.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">The xml writer object for writing the attribute.</param>
        /// <param name="valueToWrite">The value.</param>
        public void WriteBooleanAttribute(string attribute, XmlWriter xmlWriter, bool valueToWrite)
        {
            // XmlConvert writes "true"/"false", which ReadBooleanAttribute reads back.
            WriteAttribute(attribute, xmlWriter, XmlConvert.ToString(valueToWrite));
        }

        /// <summary>
        /// Read in an xml element (currentElement) the value of a string attribute
        /// (attribute) and if it does not exist return its default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">Xml element which should be searched for the string attribute.</param>
        /// <param name="defaultValue">If no value for string attribute was found, this value will be returned.</param>
        /// <returns></returns>
        public string ReadStringAttribute(string attribute, XmlElement currentElement, string defaultValue)
        {
            string result = defaultValue;
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // A present but empty attribute returns "", not defaultValue.
                result = currentElement.GetAttribute(attribute);
            }

            // Reached with null only when the attribute is missing and defaultValue is null, so
            // null is returned.
            if (result == null)
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Read in an xml element (currentElement) the value of a string attribute
        /// (attribute), that is handled as a filename and if it does not exist return
        /// its default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">Xml element which should be searched for the string attribute.</param>
        /// <param name="defaultValue">If no value for string attribute was found, this value will be returned.</param>
        /// <returns></returns>
        public string ReadFilenameAttribute(string attribute, XmlElement currentElement, string defaultValue)
        {
            string result = defaultValue;
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                result = currentElement.GetAttribute(attribute);
            }

            if (result == null)
            {
                return defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Read in an xml element (currentElement) the value of an integer attribute
        /// (attribute) and if it does not exist return its default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">Xml element which should be searched for the boolean attribute.</param>
        /// <param name="defaultValue">If no value for boolean attribute was found, this value will be returned.</param>
        /// <returns></returns>
        public int ReadIntegerAttribute(string attribute, XmlElement currentElement, int defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // Parsed with the current culture. A present but non-numeric or out-of-range value
                // throws instead of returning defaultValue.
                return Convert.ToInt32(currentElement.GetAttribute(attribute));
            }

            return defaultValue;
        }

        /// <summary>
        /// Read a given Point in an xml element.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Current element.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Read position.</returns>
        public Point ReadPointAttribute(string attribute, XmlElement currentElement, Point defaultValue)
        {
            // X and Y are read independently, and a missing one keeps the default's coordinate.
            // For example, LocationX="10" alone with default (5,7) gives (10,7). With neither
            // attribute present, defaultValue is returned unchanged.
            if (currentElement != null && (currentElement.HasAttribute(attribute + "X") || currentElement.HasAttribute(attribute + "Y")))
            {
                Point result = defaultValue.IsEmpty ? new Point(0, 0) : defaultValue;

                if (currentElement.HasAttribute(attribute + "X"))
                {
                    result.X = this.ReadIntegerAttribute(attribute + "X", currentElement, result.X);
                }

                if (currentElement.HasAttribute(attribute + "Y"))
                {
                    result.Y = this.ReadIntegerAttribute(attribute + "Y", currentElement, result.Y);
                }

                return result;
            }

            // return the default value otherwise
            return defaultValue;
        }

        /// <summary>
        /// Write a given point into an xml element
        /// for attribute X using <attribute>X"
        /// for attribute Y using <attribute>Y"
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">The writer for writing the result.</param>
        /// <param name="pointValue">Point value to be written.</param>
        public void WritePointAttribute(string attribute, XmlWriter xmlWriter, Point pointValue)
        {
            // XmlConvert formats culture-invariantly. Zero is written as "0", so both attributes
            // are always present.
            WriteAttribute(attribute + "X",xmlWriter, XmlConvert.ToString(pointValue.X));
            WriteAttribute(attribute + "Y", xmlWriter, XmlConvert.ToString(pointValue.Y));
        }

        /// <summary>
        /// Read a size from an xml element.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Current xml element.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Read size.</returns>
        public Size ReadSizeAttribute(string attribute, XmlElement currentElement, Size defaultValue)
        {
            // Same rule as ReadPointAttribute: a missing Width or Height keeps the default's
            // value.
            if (currentElement != null && (currentElement.HasAttribute(attribute + "Width") || currentElement.HasAttribute(attribute + "Height")))
            {
                Size result = defaultValue.IsEmpty ? new Size(0, 0) : defaultValue;

                if (currentElement.HasAttribute(attribute + "Width"))
                {
                    result.Width = this.ReadIntegerAttribute(attribute + "Width", currentElement, result.Width);
                }

                if (currentElement.HasAttribute(attribute + "Height"))
                {
                    result.Height = this.ReadIntegerAttribute(attribute + "Height", currentElement, result.Height);
                }

                return result;
            }

            // return the default value otherwise
            return defaultValue;
        }

        /// <summary>
        /// Write a given size to an xml element for attribute
        /// using <attribute>Width for width of the size
        /// using <attribute>Height for height of the size
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">Target xml writer.</param>
        /// <param name="sizeValue">Value to write.</param>
        public void WriteSizeAttribute(string attribute, XmlWriter xmlWriter, Size sizeValue)
        {
            WriteAttribute(attribute + "Width", xmlWriter, sizeValue.Width.ToString());
            WriteAttribute(attribute + "Height", xmlWriter, sizeValue.Height.ToString());
        }

        /// <summary>
        /// Write color object to xml element.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="xmlWriter">Target xml writer.</param>
        /// <param name="colorValue">Color value.</param>
        public void WriteColorAttribute(string attribute, XmlWriter xmlWriter, Color colorValue)
        {
            // Known colors are written by name, for example Color.Red as "Red", which
            // StringToColor reads back through Color.FromName.
            this.WriteAttribute(attribute, xmlWriter, colorValue.Name);
        }

        /// <summary>
        /// Read in an xml element (currentXmlElement) the value of an icon
        /// attribute (attribute) and if it does not exist return the icon default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">XmlElement which should be searched for the icon attribute.</param>
        /// <param name="defaultValue">If no value for color attribute was found,
        /// this icon will be returned.</param>
        /// <returns>Icon which corresponds to the keyword in the attribute (attribute)
        /// or defaultValue if no value was found.</returns>
        public Icon ReadIconAttribute(string attribute, XmlElement currentElement, Icon defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // The value may be a file path or Base64 text, as decided by StringToIcon. An
                // empty attribute falls back to defaultValue.
                string iconValue = ReadStringAttribute(attribute, currentElement, string.Empty);
                if (!string.IsNullOrEmpty(iconValue))
                {
                    return StringToIcon(iconValue);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Write a new value for a given icon attribute.
        /// </summary>
        /// <param name="attribute">Attribute to write the value to.</param>
        /// <param name="xmlWriter">The xml writer for document processing.</param>
        /// <param name="valueToWrite">Icon value.</param>
        public void WriteConstantIconAttribute(string attribute, XmlWriter xmlWriter, Icon valueToWrite)
        {
            if (valueToWrite == null)
            {
                return;
            }

            // Always written as Base64, so an icon that was loaded from a file is stored as
            // embedded data when saved again.
            WriteAttribute(attribute, xmlWriter, SerializeIcon(valueToWrite));
        }

        /// <summary>
        /// Read in an xml element (currentXmlElement) the value of an image
        /// attribute (attribute) and if it does not exist return the image default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">XmlElement which should be searched for the image attribute.</param>
        /// <param name="defaultValue">If no value for color attribute was found,
        /// this image will be returned.</param>
        /// <returns>Image which corresponds to the keyword in the attribute (attribute)
        /// or defaultValue if no value was found.</returns>
        public Image ReadImageAttribute(string attribute, XmlElement currentElement, Image defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // The value may be a file path or Base64 text, as decided by StringToImage. An
                // empty attribute falls back to defaultValue.
                string imageValue = ReadFilenameAttribute(attribute, currentElement, string.Empty);
                if (!string.IsNullOrEmpty(imageValue))
                {
                    return StringToImage(imageValue);
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Write a new value for a given image attribute.
        /// </summary>
        /// <param name="attribute">Attribute to write the value to.</param>
        /// <param name="xmlWriter">The xml writer for document processing.</param>
        /// <param name="valueToWrite">Image value.</param>
        public void WriteConstantImageAttribute(string attribute, XmlWriter xmlWriter, Image valueToWrite)
        {
            if (valueToWrite == null)
            {
                return;
            }

            // Always written as Base64 PNG, even when the image was loaded from a file path.
            WriteAttribute(attribute, xmlWriter, SerializeImage(valueToWrite));
        }

        /// <summary>
        /// Read in an xml element (currentXmlElement) the value of a color
        /// attribute (attribute) and if it does not exist return the icon default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">XmlElement which should be searched for the color attribute.</param>
        /// <param name="defaultValue">If no value for color attribute was found,
        /// this icon will be returned.</param>
        /// <returns>Color which corresponds to the keyword in the attribute (attribute)
        /// or defaultValue if no value was found.</returns>
        public Color ReadColorAttribute(string attribute, XmlElement currentElement, Color defaultValue)
        {
            string colorValue = ReadStringAttribute(attribute, currentElement, string.Empty);

            if (!string.IsNullOrEmpty(colorValue))
            {
                Color result = StringToColor(colorValue);
                // Only a result of Color.Empty falls back to defaultValue.
                if (result != Color.Empty)
                {
                    return result;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Read in an xml element (currentXmlElement) the value of a BorderStyle
        /// attribute (attribute) and if it does not exist return the icon default value (defaultValue).
        /// </summary>
        /// <param name="attribute">Attribute which should be searched for.</param>
        /// <param name="currentElement">XmlElement which should be searched for the color attribute.</param>
        /// <param name="defaultValue">If no value for color attribute was found,
        /// this icon will be returned.</param>
        /// <returns>BorderStyle which corresponds to the keyword in the attribute (attribute)
        /// or defaultValue if no value was found.</returns>
        public BorderStyle ReadBorderStyleAttribute(string attribute, XmlElement currentElement, BorderStyle defaultValue)
        {
            string borderStyleValue = ReadStringAttribute(attribute, currentElement, string.Empty);
            // A non-empty but unrecognised value gives BorderStyle.None, not defaultValue.
            return !string.IsNullOrEmpty(borderStyleValue) ? StringToBorderStyle(borderStyleValue) : defaultValue;
        }

        /// <summary>
        /// Read a key code string in the currentElement and return
        /// the corresponding keys value.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Xml element to get data from.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Read value.</returns>
        public Keys ReadKeyCode(string attribute, XmlElement currentElement, Keys defaultValue)
        {
            string stringValue = ReadStringAttribute(attribute, currentElement, string.Empty);

            if (!string.IsNullOrEmpty(stringValue))
            {
                // An unparseable value gives Keys.None, not defaultValue.
                return StringToKeyStroke(stringValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads a value from xml determining if the keystroke
        /// should be intercepted.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Parent element to read from.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Read value.</returns>
        public bool ReadFilterKeyStroke(string attribute, XmlElement currentElement, bool defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                return ReadBooleanAttribute(attribute, currentElement, defaultValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// Read an uri value.
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Xml element.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Uri.</returns>
        public Uri ReadUriAttribute(string attribute, XmlElement currentElement, Uri defaultValue)
        {
            if (currentElement != null && currentElement.HasAttribute(attribute))
            {
                // A present attribute must hold an absolute URI. A relative or empty value makes
                // the Uri constructor throw.
                return new Uri(ReadStringAttribute(attribute, currentElement, string.Empty));
            }

            return defaultValue;
        }

        /// <summary>
        /// Read a font from an xml element.
        /// </summary>
        /// <param name="currentElement">Xml element.</param>
        /// <param name="fontName">Font name.</param>
        /// <param name="defaultFont">Default font.</param>
        /// <returns>Read font.</returns>
        public Font ReadFont(XmlElement currentElement, string fontName, Font defaultFont)
        {
            // When the font element is missing, defaultFont is returned as is, even if null.
            // Otherwise defaultFont must not be null, because its size and family are read below.
            XmlElement fontElement = this.FindDirectChildElement(currentElement, fontName);

            if (fontElement == null)
            {
                return defaultFont;
            }

            // read font style settings first.
            int size = this.ReadIntegerAttribute("Size", fontElement, (int)Math.Ceiling(defaultFont.SizeInPoints));

            // Font Style
            FontStyle fontStyle = FontStyle.Regular;

            // Missing style flags count as off, so the style of defaultFont is not inherited.
            bool fontStyleBold = this.ReadBooleanAttribute("FontStyleBold", fontElement, false);
            if (fontStyleBold)
            {
                fontStyle = fontStyle | FontStyle.Bold;  
            }

            bool fontStyleItalic = this.ReadBooleanAttribute("FontStyleItalic", fontElement, false);
            if (fontStyleItalic)
            {
                fontStyle = fontStyle | FontStyle.Italic;
            }

            bool fontStyleUnderline = this.ReadBooleanAttribute("FontStyleUnderline", fontElement, false);
            if (fontStyleUnderline)
            {
                fontStyle = fontStyle | FontStyle.Underline;
            }

            bool fontStyleStrikeout = this.ReadBooleanAttribute("FontStyleStrikeout", fontElement, false);
            if (fontStyleStrikeout)
            {
                fontStyle = fontStyle | FontStyle.Strikeout;
            }

            // Font Family
            FontFamily defaultFamily = defaultFont.FontFamily;
            // Only the family name of defaultFont is used as the fallback. The size is rounded up
            // to whole points, for example 8.25 becomes 9.
            string family = this.ReadStringAttribute("FontFamily", fontElement, defaultFamily.Name);

            // Complete
            return new Font(family, size, fontStyle);
        }

        /// <summary>
        /// Returns an object for the given attribute and applies bool, int
        /// conversion.
        /// Values for attribute:
        /// true, false, int, string(default value if no int/bool value found)
        /// </summary>
        /// <param name="attribute">Attribute name.</param>
        /// <param name="currentElement">Xml element.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>Read object.</returns>
        public object ReadTypeFromXml(string attribute, XmlElement currentElement, object defaultValue)
        {
            if((currentElement != null) && currentElement.HasAttribute(attribute))
            {
                // An attribute that is present but empty comes back as the empty string.
                return StringToBoolIntString(ReadStringAttribute(attribute,currentElement,string.Empty));
            }

            return defaultValue;
        }
        #endregion

        /// <summary>
        /// Quotes a value as an XPath string literal.
        /// </summary>
        /// <param name="value">Value to quote.</param>
        /// <returns>XPath literal representing the value.</returns>
        private static string ToXPathLiteral(string value)
        {
            // XPath 1.0 literals have no escape character, so the quote style is chosen from the
            // value's content.
            if (value == null)
            {
                return "\"\"";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            // When the value holds both quote kinds, it is split at each double quote. For
            // example, a"b'c becomes concat("a", '"', "b'c").
            return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
        }
    }
}
