using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BRASATEC
{
    /// <summary>
    /// A dictionary that supports multiple keys.
    /// Note, this dictionary DOES support null keys, so indexing with ['B',null] and ['B','IgG'] will return
    /// different values.
    /// </summary>
    /// <typeparam name="TKey">The key type (should be the same for all)</typeparam>
    /// <typeparam name="TValue">The value type</typeparam>
    public class MultikeyDictionary<TKey, TValue> : Dictionary<TKey[], TValue>, IXmlSerializable
    {
        /// <summary>
        /// The number of keys this Dictionary is designed to support (-1 indicates unlimited)
        /// </summary>
        public int KeyLength { get; protected set; }

        /// <summary>
        /// Gets or sets the value with the given keys.
        /// Note that indexing a dictionary with more keys than this dictionary was constructed for will throw an Exception.
        /// </summary>
        /// <param name="key">The keys to use for indexing.</param>
        /// <returns>Returns the given value if present, or the default value otherwise.</returns>
        public new TValue this[params TKey[] key]
        {
            get
            {
                if (KeyLength != -1 && key.Length != KeyLength)
                    throw new Exception("Invalid number of keys");

                TValue val;
                if (this.TryGetValue(key, out val))
                    return val;
                return default(TValue);
            }
            set
            {
                if (KeyLength != -1 && key.Length != KeyLength)
                    throw new Exception("Invalid number of keys");

                base[key] = value;
            }
        }
        internal class KeyEqualityComparer : IEqualityComparer<TKey[]>
        {
            public bool Equals(TKey[] x, TKey[] y)
            {
                return x.Compare(y);
            }

            public int GetHashCode(TKey[] obj)
            {
                return obj.Select(k => k != null ? k.GetHashCode() : 0).Xor();
            }
        }

        /// <summary>
        /// Creates a new Multikey dictionary
        /// </summary>
        public MultikeyDictionary()
            : base(new KeyEqualityComparer()) 
        {
            this.KeyLength = -1; 
        }

        /// <summary>
        /// Creates a new Multikey dictionary with the given number of dimensions
        /// </summary>
        /// <param name="keylength">The number of keys in this dictionary</param>
        public MultikeyDictionary(int keylength) : base(new KeyEqualityComparer()) { this.KeyLength = keylength; }

        /// <summary>
        /// Creates a new Multikey dictionary with the given number of dimensions
        /// </summary>
        /// <param name="keylength">The number of keys in this dictionary</param>
        /// <param name="capacity">The initial capacity of this dictionary</param>
        public MultikeyDictionary(int keylength, int capacity) : base(capacity, new KeyEqualityComparer()) { this.KeyLength = keylength; }

        /// <summary>
        /// Creates a new Multikey dictionary with the given key equality comparer
        /// </summary>
        /// <param name="comparer">The equality comparer to use for key comparisons</param>
        public MultikeyDictionary(IEqualityComparer<TKey[]> comparer) 
            : base(comparer) 
        {
            this.KeyLength = -1; 
        }

        /// <summary>
        /// Creates a new Multikey dictionary with the given number of dimensions, and the given key equality comparer
        /// </summary>
        /// <param name="keylength">The number of keys in this dictionary</param>
        /// <param name="comparer">The equality comparer to use for key comparisons</param>
        public MultikeyDictionary(int keylength, IEqualityComparer<TKey[]> comparer) : base(comparer) { this.KeyLength = keylength; }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            var keylength = reader.GetAttribute("KeyLength");
            
            this.KeyLength = Convert.ToInt32(keylength);
            var keyserializer = new XmlSerializer(typeof(TKey[]));
            var valserializer = new XmlSerializer(typeof(TValue));
            
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty) return;
            
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("KeyValuePair");
                reader.ReadStartElement("Key");
                TKey[] key = (TKey[])keyserializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("Value");
                TValue val = (TValue)valserializer.Deserialize(reader);
                reader.ReadEndElement();
                this.Add(key, val);
                reader.ReadEndElement();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("KeyLength", this.KeyLength.ToString());
            var keyserializer = new XmlSerializer(typeof(TKey[]));
            var valserializer = new XmlSerializer(typeof(TValue));
            foreach (TKey[] key in this.Keys)
            {
                writer.WriteStartElement("KeyValuePair");
                writer.WriteStartElement("Key");
                keyserializer.Serialize(writer, key);
                writer.WriteEndElement();
                writer.WriteStartElement("Value");
                TValue val = this[key];
                valserializer.Serialize(writer, val);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
