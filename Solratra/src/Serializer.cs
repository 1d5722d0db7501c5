using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Solratra
{
    /// <summary>
    /// Singleton class to handle (de)serialization tasks
    /// </summary>
    public sealed class Serializer
    {
        private static readonly Serializer instance;
        private Serializer() {} //Private constructor to make it a singleton

        static Serializer()
        {
            instance = new Serializer();
        }

        public static Serializer Instance {
            get { return instance; }
        }

        /// <summary>
        /// One XmlSerializer is kept per type because building one is costly. The dictionary has no
        /// lock, so concurrent first calls for a type can both try Add and one throws.
        /// </summary>
        private Dictionary<System.Type, XmlSerializer> m_serializers = new Dictionary<System.Type, XmlSerializer>();

        private XmlSerializer GetXmlSerializer(System.Type type)
        {
            if (!m_serializers.ContainsKey(type))
            {
                m_serializers.Add(type, new XmlSerializer(type));
            }
            return m_serializers[type];
        }

        /// <summary>
        /// Objects are serialized into XML with no encoding.
        /// </summary>
        /// <param name="graph"></param>
        /// <returns></returns>
        public string Serialize(object graph)
        {
            // A null graph gives null rather than an empty document.
            if (graph == null) return null;
            // The runtime type is used, not the declared one, so a derived object serializes with
            // its own members.
            XmlSerializer xmlSerializer = GetXmlSerializer(graph.GetType());

            // Writing to a StringBuilder makes the XML declaration say UTF-16, whatever encoding
            // the text is later saved in.
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(sb))
            {
                xmlSerializer.Serialize(xmlWriter, graph);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deserialize unencoded XML string into a object of type <name>T</name>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public T Deserialize<T>(string value) where T : class ,new()
        {
            XmlSerializer xmlSerializer = GetXmlSerializer(typeof (T));

            using (XmlReader xmlReader = XmlReader.Create(new StringReader(value)))
            {
                // If the root element maps to a different type, the cast gives null rather than
                // throwing.
                return xmlSerializer.Deserialize(xmlReader) as T;
            }
        }

    }
}
