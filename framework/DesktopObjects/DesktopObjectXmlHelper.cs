/*
 * Reads desktop-object attributes from an XmlReader, falling back to defaults, and writes key
 * combinations; callers share one instance through Instance. Every typed reader goes through
 * ReadStringAttribute, so a null reader or a missing attribute yields the caller's default, and
 * the boolean, integer and key readers also return it for an empty attribute. A Point or Size is
 * split over two suffixed attributes, each read on its own. WriteKeyCode writes the text form that
 * ReadKeyCode turns back into keys through StringToKeyStroke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.XmlHelper;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// The XmlReader side of the XmlHelper element helper: the same attribute conventions
    /// (Point as NameX/NameY, Size as NameWidth/NameHeight, keys as "Ctrl+Shift+F5").
    /// Use it as a singleton through <see cref="Instance"/>.
    /// </summary>
    public class DesktopObjectXmlHelper : XmlDocumentElementHelper, IDesktopObjectXmlHelper
    {
        #region Singleton

        /// <summary>
        /// Built once when the type is first used; the protected constructor stops other code from
        /// making further instances except through subclasses.
        /// </summary>
        private static readonly DesktopObjectXmlHelper _instance = new DesktopObjectXmlHelper();

        protected DesktopObjectXmlHelper()
        {
        }

        public static IDesktopObjectXmlHelper Instance
        {
            get { return _instance; }
        }

        #endregion

        #region Reading

        public string ReadStringAttribute(string attribute, XmlReader reader, string defaultValue)
        {
            // A null reader is handled like a missing attribute, so the default comes back.
            string value = (reader != null) ? reader.GetAttribute(attribute) : null;
            return value ?? defaultValue;
        }

        public bool ReadBooleanAttribute(string attribute, XmlReader reader, bool defaultValue)
        {
            string value = ReadStringAttribute(attribute, reader, null);
            // Only null or empty text falls back; anything else must read as true or false after
            // Trim, or Convert.ToBoolean throws FormatException.
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            // "true"/"false" in any case, as the XmlHelper element helper reads them.
            return Convert.ToBoolean(value.Trim());
        }

        public int ReadIntegerAttribute(string attribute, XmlReader reader, int defaultValue)
        {
            string value = ReadStringAttribute(attribute, reader, null);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            // XmlConvert reads the culture-independent XML integer form, e.g. "42" or "-7";
            // non-numeric text throws FormatException and values outside Int32 throw
            // OverflowException.
            return XmlConvert.ToInt32(value.Trim());
        }

        public Point ReadPointAttribute(string attribute, XmlReader reader, Point defaultValue)
        {
            // Example: attribute "Location" reads LocationX and LocationY; a missing half keeps
            // that coordinate of the default, so only LocationX="10" with default (0,5) gives
            // (10,5).
            return new Point(ReadIntegerAttribute(attribute + "X", reader, defaultValue.X),
                ReadIntegerAttribute(attribute + "Y", reader, defaultValue.Y));
        }

        public Size ReadSizeAttribute(string attribute, XmlReader reader, Size defaultValue)
        {
            // Same scheme with Width and Height suffixes, e.g. "Size" reads SizeWidth and
            // SizeHeight.
            return new Size(ReadIntegerAttribute(attribute + "Width", reader, defaultValue.Width),
                ReadIntegerAttribute(attribute + "Height", reader, defaultValue.Height));
        }

        public Keys ReadKeyCode(string attribute, XmlReader reader, Keys defaultValue)
        {
            string value = ReadStringAttribute(attribute, reader, null);
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return StringToKeyStroke(value);
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes keys in the form StringToKeyStroke reads ("Ctrl+Shift+F5"); Keys.None is not
        /// written.
        /// </summary>
        public void WriteKeyCode(string attribute, XmlWriter xmlWriter, Keys keys)
        {
            // Keys.None writes no attribute at all, so reading it back yields the reader's
            // default.
            if (keys == Keys.None)
                return;
            string text = string.Empty;
            // Modifiers are written in the fixed order Ctrl, Shift, Alt, e.g. Control|Shift|F5
            // gives "Ctrl+Shift+F5".
            if ((keys & Keys.Control) == Keys.Control)
                text += "Ctrl+";
            if ((keys & Keys.Shift) == Keys.Shift)
                text += "Shift+";
            if ((keys & Keys.Alt) == Keys.Alt)
                text += "Alt+";
            // Masking with KeyCode strips the modifier bits, leaving only the key name such as
            // "F5".
            text += (keys & Keys.KeyCode).ToString();
            WriteAttribute(attribute, xmlWriter, text);
        }

        #endregion
    }
}
