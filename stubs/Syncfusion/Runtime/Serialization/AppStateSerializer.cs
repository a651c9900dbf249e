// Stand-in for Syncfusion.Runtime.Serialization.AppStateSerializer (Syncfusion Essential Tools, not available here):
// keeps keyed string values and writes them to / reads them from one XML file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Syncfusion.Runtime.Serialization
{
    /// <summary>
    /// Where an AppStateSerializer keeps its data: an XML file.
    /// </summary>
    public enum SerializeMode
    {
        XMLFile
    }

    /// <summary>
    /// Keyed store of application state. Values are kept as strings; a value is written with
    /// SerializeObject, read with DeserializeObject and saved to the file by PersistNow.
    /// </summary>
    public class AppStateSerializer
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// Creates the serializer; an existing file at persistPath is read at once.
        /// </summary>
        public AppStateSerializer(SerializeMode mode, object persistPath)
        {
            _path = persistPath as string;
            if (!string.IsNullOrEmpty(_path) && File.Exists(_path))
            {
                Load();
            }
        }

        /// <summary>Stores a value under key; null removes the key.</summary>
        public void SerializeObject(string key, object obj)
        {
            if (obj == null)
            {
                _values.Remove(key);
                return;
            }
            _values[key] = Convert.ToString(obj, CultureInfo.InvariantCulture);
        }

        /// <summary>Returns the value stored under key, or null.</summary>
        public object DeserializeObject(string key)
        {
            string value;
            return _values.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>Removes all values.</summary>
        public void ResetSerializer()
        {
            _values.Clear();
        }

        /// <summary>Writes the values to the file.</summary>
        public void PersistNow()
        {
            if (string.IsNullOrEmpty(_path))
            {
                return;
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(_path));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            using (XmlWriter writer = XmlWriter.Create(_path, settings))
            {
                writer.WriteStartElement("AppState");
                foreach (KeyValuePair<string, string> pair in _values)
                {
                    writer.WriteStartElement("Entry");
                    writer.WriteAttributeString("Key", pair.Key);
                    writer.WriteString(pair.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        private void Load()
        {
            XmlDocument document = new XmlDocument();
            document.Load(_path);
            foreach (XmlNode node in document.SelectNodes("/AppState/Entry"))
            {
                XmlAttribute key = node.Attributes["Key"];
                if (key != null)
                {
                    _values[key.Value] = node.InnerText;
                }
            }
        }
    }
}
