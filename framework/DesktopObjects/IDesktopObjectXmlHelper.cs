using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// Reads the attributes of the current element of an XmlReader and writes attributes, for the
    /// XML persistence of the desktop objects. A missing attribute gives the default value.
    /// </summary>
    public interface IDesktopObjectXmlHelper
    {
        string ReadStringAttribute(string attribute, XmlReader reader, string defaultValue);

        bool ReadBooleanAttribute(string attribute, XmlReader reader, bool defaultValue);

        int ReadIntegerAttribute(string attribute, XmlReader reader, int defaultValue);

        Point ReadPointAttribute(string attribute, XmlReader reader, Point defaultValue);

        Size ReadSizeAttribute(string attribute, XmlReader reader, Size defaultValue);

        Keys ReadKeyCode(string attribute, XmlReader reader, Keys defaultValue);

        void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite, string defaultValue);

        void WriteAttribute(string attribute, XmlWriter xmlWriter, string valueToWrite);

        void WriteBooleanAttribute(string attribute, XmlWriter xmlWriter, bool valueToWrite);

        void WritePointAttribute(string attribute, XmlWriter xmlWriter, Point pointValue);

        void WriteSizeAttribute(string attribute, XmlWriter xmlWriter, Size sizeValue);

        void WriteKeyCode(string attribute, XmlWriter xmlWriter, Keys keys);
    }
}
