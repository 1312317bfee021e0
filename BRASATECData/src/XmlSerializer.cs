/*
 * Wraps the framework XmlSerializer for a single type T, serializing to and from files and
 * strings. Each call builds a new serializer from T, an array of extra known types, empty
 * attribute overrides and the given default namespace. Each overload without types passes an empty
 * array to the full overload.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace BRASATEC.Data
{
	public static class XmlSerializer<T>
	{
		public static void WriteToFile(string strFile, T t, string strDefaultNamespace = "")
		{
			WriteToFile(strFile, t, new Type[0], strDefaultNamespace);
		}
		
		public static void WriteToFile(string strFile, T t, Type[] types, string strDefaultNamespace = "")
		{
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), new XmlAttributeOverrides(), types, new XmlRootAttribute(), strDefaultNamespace);
			// Files are written as indented UTF-8.
			XmlTextWriter writer = new XmlTextWriter(strFile, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			serializer.Serialize(writer, t);
			writer.Close();
		}

		public static T ReadFromFile(string strFile, string strDefaultNamespace = "")
		{
			return ReadFromFile(strFile, new Type[0], strDefaultNamespace);
		}
		
		public static T ReadFromFile(string strFile, Type[] types, string strDefaultNamespace = "")
		{
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), new XmlAttributeOverrides(), types, new XmlRootAttribute(), strDefaultNamespace);
			
			XmlTextReader reader = new XmlTextReader(strFile);
			// With no resolver, the reader does not fetch external resources the document refers
			// to, such as a DTD.
			reader.XmlResolver = null;
			T retValue = (T)serializer.Deserialize(reader);
			reader.Close();

			return retValue;
		}

		public static string WriteToString(T t, string strDefaultNamespace = "")
		{
			return WriteToString(t, new Type[0], strDefaultNamespace);
		}

		public static string WriteToString(T t, Type[] types, string strDefaultNamespace = "")
		{
			var writer = new StringWriter();
			System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), new XmlAttributeOverrides(), types, new XmlRootAttribute(), strDefaultNamespace);
			serializer.Serialize(writer, t);
			// StringWriter reports UTF-16, so the serializer writes an encoding="utf-16"
			// declaration; Replace changes only that declaration text to read utf-8.
			return writer.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
		}

		public static T ReadFromString(string strXml, string strDefaultNamespace = "")
		{
			return ReadFromString(strXml, new Type[0], strDefaultNamespace);
		}
		
		public static T ReadFromString(string strXml, Type[] types, string strDefaultNamespace = "")
    {
      using (var stringReader = new StringReader(strXml))
      {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), new XmlAttributeOverrides(), types, new XmlRootAttribute(), strDefaultNamespace);
        return (T)serializer.Deserialize(stringReader);
      }
    }
	}
}
