/*
 * Extends Dictionary with hand-written XML reading and writing so that XmlSerializer can handle
 * it. Each entry becomes a KeyValuePair element holding a Key and a Value element, and the key and
 * value inside them are written and read by separate XmlSerializers built for TKey and TValue.
 * ReadXml adds the entries to whatever the dictionary already holds and expects the same layout
 * WriteXml produces.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BRASATEC
{
    /// <summary>
    /// Under XmlSerializer the outer element is named Dictionary; WriteXml writes only the entries
    /// inside it.
    /// </summary>
    [XmlRoot("Dictionary")]
    public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region constructors
        public SerializableDictionary() { }
        public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        public SerializableDictionary(IDictionary<TKey, TValue> dic) : base(dic) { }
        public SerializableDictionary(IDictionary<TKey, TValue> dic, IEqualityComparer<TKey> comparer) : base(dic, comparer) { }

        #endregion

        /// <summary>
        /// A shallow copy: keys and values are assigned as they are, so reference-type values are
        /// shared with the source.
        /// </summary>
        public SerializableDictionary<TKey, TValue> Clone()
        {
            var result = new SerializableDictionary<TKey, TValue>();
            foreach (var key in this.Keys)
                result[key] = this[key];

            return result;
        }

        #region IXmlSerializable Members
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keyserializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valserializer = new XmlSerializer(typeof(TValue));

            // An empty element such as <Dictionary/> has no end tag, so this must be read before
            // ReadStartElement consumes it, and the method returns without reading further.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty) return;

            // Loops until the wrapper's end tag; each pass consumes one full KeyValuePair element.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("KeyValuePair");
                reader.ReadStartElement("Key");
                TKey key = (TKey)keyserializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TValue val = (TValue)valserializer.Deserialize(reader);
                reader.ReadEndElement();
                // Dictionary.Add throws on a key already present, including one that was in the
                // dictionary before ReadXml was called.
                this.Add(key, val);
                reader.ReadEndElement();
                // Skips whitespace between entries so the NodeType test sees the next element or
                // the end tag.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Entries are written in the order in which the dictionary enumerates its keys.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keyserializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valserializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("KeyValuePair");
                writer.WriteStartElement("Key");
                keyserializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                valserializer.Serialize(writer, this[key]);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
