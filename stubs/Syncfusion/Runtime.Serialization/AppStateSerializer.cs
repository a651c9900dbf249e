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
    /// Where an AppStateSerializer keeps its data. Only XMLFile is backed by a file; the other
    /// modes keep the values in memory.
    /// </summary>
    public enum SerializeMode
    {
        IsolatedStorage,
        XMLFile,
        XMLFmtStream,
        BinaryFile,
        BinaryFmtStream
    }

    /// <summary>
    /// Keyed store of application state. Values are kept as strings; a value is written with
    /// SerializeObject, read with DeserializeObject and saved to the file by PersistNow.
    /// </summary>
    public class AppStateSerializer
    {
        private readonly SerializeMode _mode;
        private readonly string _path;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// Creates the serializer; in XMLFile mode an existing file at persistPath is read at once.
        /// </summary>
        public AppStateSerializer(SerializeMode mode, object persistPath)
        {
            _mode = mode;
            _path = persistPath as string;
            if (_mode == SerializeMode.XMLFile && !string.IsNullOrEmpty(_path) && File.Exists(_path))
            {
                Load();
            }
        }

        public SerializeMode SerializationMode
        {
            get { return _mode; }
        }

        public object SerializationPath
        {
            get { return _path; }
        }

        /// <summary>Keys currently held.</summary>
        public ICollection<string> Keys
        {
            get { return _values.Keys; }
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

        /// <summary>Writes the values to the file (XMLFile mode).</summary>
        public void PersistNow()
        {
            if (_mode != SerializeMode.XMLFile || string.IsNullOrEmpty(_path))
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

        /// <summary>Same as PersistNow.</summary>
        public void FlushSerializer()
        {
            PersistNow();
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
