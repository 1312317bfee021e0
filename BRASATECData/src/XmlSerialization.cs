/*
 * Both methods turn an XML file or string into an object whose type is chosen at run time. The
 * name of the document's last top-level node is matched against the short names of types in the
 * calling assembly, and exactly one match is needed. An XmlSerializer for that type then parses
 * the same content a second time to build the object.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BRASATEC.Data
{
    /// <summary>
    /// Provides a wrapper around the most common file serialization
    /// handling code that BRASATEC does in its applications
    /// </summary>
    public static class XmlSerialization
    {
        /// <summary>
        /// Read an object that has a semantic versioning appended to the Tag of the XML file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static object ReadVersionedObjectFromFile(string file)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external resources are not fetched while the document loads.
            document.XmlResolver = null;
            document.Load(file);

            // GetCallingAssembly means the type must be declared in the assembly of the caller,
            // not this one; names are compared without namespaces, so two same-named types also
            // fail.
            var type = Assembly.GetCallingAssembly().GetTypes().Where(t => t.Name == document.LastChild.Name).ToArray();
            if (type.Length != 1)
            {
                throw new Exception("The type in the file could not be found.");
            }

            XmlSerializer serializer = new XmlSerializer(type.First(), new XmlAttributeOverrides(),
                new Type[] { },
                new XmlRootAttribute(),
                String.Empty);

            using (var reader = new XmlTextReader(file))
            {
                // Same resolver rule as the first parse.
                reader.XmlResolver = null;
                return serializer.Deserialize(reader);
            }
        }

        public static object ReadVersionedObjectFromString(string content)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(content);

            var type = Assembly.GetCallingAssembly().GetTypes().Where(t => t.Name == document.LastChild.Name).ToArray();
            if (type.Length != 1)
            {
                throw new Exception("The type in the file could not be found.");
            }

            XmlSerializer serializer = new XmlSerializer(type.First(), new XmlAttributeOverrides(),
                new Type[] { },
                new XmlRootAttribute(),
                String.Empty);

            // The string is parsed again here, as the file is in the method above.
            using (var reader = new StringReader(content))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
