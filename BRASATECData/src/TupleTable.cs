/*
 * Keys are TKey arrays held in the MultikeyDictionary base, and Sources adds one source entry per
 * key element. WriteXml emits a KeyLength attribute, a Sources element, then one KeyValuePair
 * element per key holding Key and Value children. ReadXml consumes that same shape in the same
 * order, so the two methods must change together.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BRASATEC.Data
{
    /// <summary>
    /// A key-value pair relating a number of categorical variable strings to specimen IDs
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class TupleTable<TKeySourceType, TKey, TValue> : MultikeyDictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Source column names for categorical variable codes of each key element.
        /// </summary>
        public TKeySourceType[] Sources
        {
            get;
            set;
        }

        #region Constructors
        
        /// <summary>
        /// Create a data table for variable codes with values
        /// </summary>
        public TupleTable()
        {
        }

        /// <summary>
        /// Create a data table for variable codes with values
        /// </summary>
        /// <param name="sources"></param>
        public TupleTable(TKeySourceType[] sources)
            : base(sources.Length)
        {
            // The base constructor gets the sources count, so the key length follows the number of
            // sources.
            this.Sources = sources;
        }

        #endregion
        
        #region XML Serialization
        
        public XmlSchema GetSchema()
        {
            // No schema is offered; callers that ask for one get null.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            var keylengthValue = reader.GetAttribute("KeyLength");
            // Convert.ToInt32 turns a missing attribute (null) into 0, so an absent KeyLength
            // yields a key length of 0 rather than an error.
            this.KeyLength = Convert.ToInt32(keylengthValue);

            var keyarrayserializer = new XmlSerializer(typeof(TKey[]));
            var valueserializer = new XmlSerializer(typeof(TValue));

            // IsEmptyElement must be read before ReadStartElement moves past the start tag; a
            // self-closing element has no end tag, so returning early skips the ReadEndElement
            // calls that would otherwise fail, and Sources keeps its earlier value.
            var empty = reader.IsEmptyElement;
            reader.ReadStartElement();

            if (empty == true) return;

            var sourceserializer = new XmlSerializer(typeof(TKeySourceType[]));
            // Sources is read first because WriteXml writes it before any pair.
            reader.ReadStartElement("Sources");
            this.Sources = (TKeySourceType[])sourceserializer.Deserialize(reader);
            reader.ReadEndElement();
            reader.MoveToContent();

            // MoveToContent skips whitespace, so this check sees either the next KeyValuePair or
            // the wrapper's closing tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("KeyValuePair");
                
                reader.ReadStartElement("Key");
                var key = (TKey[])keyarrayserializer.Deserialize(reader);
                reader.ReadEndElement();
                
                reader.ReadStartElement("Value");
                var value = (TValue)valueserializer.Deserialize(reader);
                reader.ReadEndElement();

                this[key] = value;

                reader.ReadEndElement();

                reader.MoveToContent();
            }
            // Closes the wrapper element opened by the ReadStartElement above.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            // The attribute has to go out before any child element is started.
            writer.WriteAttributeString("KeyLength", this.KeyLength.ToString());

            var keyarrayserializer = new XmlSerializer(typeof(TKey[]));
            var valueserializer = new XmlSerializer(typeof(TValue));
            var sourceserializer = new XmlSerializer(typeof(TKeySourceType[]));

            writer.WriteStartElement("Sources");
            sourceserializer.Serialize(writer, this.Sources);
            writer.WriteEndElement();

            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("KeyValuePair");

                writer.WriteStartElement("Key");
                keyarrayserializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                valueserializer.Serialize(writer, this[key]);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
