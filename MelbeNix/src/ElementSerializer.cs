/*
 * Converts Element objects to and from XML through one shared instance. Element types are indexed
 * under a key "namespace/elementName". The namespace comes from the DefaultNamespaceAttribute of
 * the type's assembly. The name comes from ElementTypeAttribute.ElementName, or failing that from
 * the type name. Reading maps a start tag's namespace and local name back to such a key, creates
 * the type with its parameterless constructor and passes the reader to the element's ReadXml.
 * Writing emits the start tag and an optional Key attribute, then lets the element write its own
 * content. File, byte-array and string helpers wrap these paths, and most of them turn exceptions
 * into null, false or an out error.
 */
using Solratra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MelbeNix
{

    public sealed class ElementSerializer<T> : IDataSerializer<T> where T : Element
    {
        public byte[] ToByteArray(T item) { return ElementSerializer.Instance.ToByteArray(item); }
        /// <summary>
        /// The as cast makes this return null when the root element is not a T.
        /// </summary>
        public T FromByteArray(byte[] data) { return ElementSerializer.Instance.FromByteArray(data) as T; }
    }

    public sealed class ElementSerializer : IDataSerializer<Element>
    {
        /// <summary>
        /// Maps type keys to concrete Element types. For example, a type Foo with no ElementName,
        /// in an assembly marked with namespace N, is stored under "N/Foo".
        /// </summary>
        public Dictionary<string, Type> ElementTypeIndex = new Dictionary<string, Type>();

        private XmlReaderSettings XmlReaderSettings;

        private XmlWriterSettings XmlWriterSettings;

        private ElementSerializer()
        {
            XmlReaderSettings = new XmlReaderSettings();

            XmlWriterSettings = new XmlWriterSettings();
            XmlWriterSettings.Indent = true;

            // Runs once, when the static instance is built, so Element's own assembly is indexed
            // before any use. Types from other assemblies need a later Register call.
            Register(Assembly.GetAssembly(typeof(Element)));
        }

        private static readonly ElementSerializer instance = new ElementSerializer();

        public static ElementSerializer Instance { get { return instance; } }

        #region Finders

        public Type FindElementType(string typeKey)
        {
            // A null, empty or unregistered key yields null rather than throwing.
            if (String.IsNullOrEmpty(typeKey) || !ElementTypeIndex.ContainsKey(typeKey)) return null;
            return ElementTypeIndex[typeKey];
        }
        #endregion

        #region Registration

        private void RegisterElementTypes(params Type[] elementTypes)
        {
            foreach (Type t in elementTypes) RegisterElementType(t);
        }

        private void RegisterElementType(Type elementType)
        {
            if (!elementType.EqualsOrSubclassOf<Element>()) return;
            // Generic and abstract types are excluded here, because ExtractElementTypes returns
            // them too.
            if (elementType.IsGenericType || elementType.IsAbstract) return;

            var key = GetTypeKey(elementType);
            // When two types share a key, the one registered first is kept and the later one is
            // ignored.
            if (!ElementTypeIndex.ContainsKey(key))
            {
                ElementTypeIndex.Add(key, elementType);
            }
        }

        public void Register(System.Reflection.Assembly assembly)
        {
            RegisterElementTypes(ExtractElementTypes(assembly));
        }

        public Type[] ExtractElementTypes(Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.EqualsOrSubclassOf<Element>()).ToArray();
        }

        public IEnumerable<Type> GetElementTypes()
        {
            // Sorted by CLR type name, not by key.
            return from kvp in ElementTypeIndex select kvp.Value into t orderby t.Name select t;
        }
        #endregion


        #region Deserialization
        public Element Deserialize(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return Deserialize(ms);
            }
        }

        public Element Deserialize(System.IO.Stream stream)
        {
            Element element = null;

            // MoveToContent skips the declaration, comments and whitespace. A document with no
            // root start element gives null.
            using (XmlReader reader = XmlReader.Create(stream, this.XmlReaderSettings))
            {
                reader.MoveToContent();

                if (reader.IsStartElement())
                {
                    element = Deserialize(reader);
                }
            }

            return element;
        }

        public Element Create(string typeKey)
        {
            // Activator needs a public parameterless constructor. A null typeKey throws from
            // ContainsKey.
            if (this.ElementTypeIndex.ContainsKey(typeKey))
            {
                return Activator.CreateInstance(ElementTypeIndex[typeKey]) as Element;
            }
            return null;
        }

        public Element Deserialize(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement()) { return null; }
            // Built to match GetTypeKey. An unprefixed element with no namespace has NamespaceURI
            // "", which gives "/Name", the same as a type whose assembly has no namespace
            // attribute.
            string key = String.Format("{0}/{1}", reader.NamespaceURI, reader.Name.After(':'));

            if (!ElementTypeIndex.ContainsKey(key))
            {
                // Skips the whole unknown element and stops on its end, as a read element does, so
                // the caller's loop continues after it.
                reader.ReadSubtree().Close();
                return null;
            }

            return Deserialize(reader, ElementTypeIndex[key]);
        }
        public Element Deserialize(Stream stream, Type type)
        {
            // With no type, the root tag decides the type through the index.
            if (type == null)
            {
                return Deserialize(stream);
            }

            Element element = null;

            using (XmlReader reader = XmlReader.Create(stream, XmlReaderSettings))
            {
                reader.MoveToContent();

                if (reader.IsStartElement())
                {
                    element = Deserialize(reader, type);
                }
            }

            return element;
        }

        public Element TryDeserialize(XmlReader reader, Type type)
        {
            try
            {
                // Any exception, including one from the element's own ReadXml, becomes null.
                return Deserialize(reader, type);
            }
            catch
            {
                return null;
            }

        }

        public Element Deserialize(XmlReader reader, Type type)
        {
            // The tag name is not compared with type; whatever start element is current is read as
            // that type.
            if (!reader.IsStartElement()) return null;

            var element = Activator.CreateInstance(type) as Element;
            ((IXmlSerializable)element).ReadXml(reader);
            return element;
        }



        public Element Parse(string xml)
        {
            // Null or empty text, malformed XML and unknown root tags all give null.
            if (String.IsNullOrEmpty(xml)) return null;
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml), XmlReaderSettings))
                {
                    reader.MoveToContent();
                    return Deserialize(reader);
                }
            }
            catch
            {
                return null;
            }

        }

        #endregion

        #region Type/Namespace/Key

        public string GetTypeKey(Element element)
        {
            return GetTypeKey(element.GetType());
        }

        public string GetElementName(Element element)
        {
            return GetElementName(element.GetType());
        }

        public string GetTypeKey(Type type)
        {
            // String.Format renders a null namespace as empty, so a type in an assembly without
            // the attribute gets "/Name".
            return String.Format("{0}/{1}", GetNamespace(type), GetElementName(type));
        }


        public string GetElementName(Type type)
        {
            string elementName = null;

            var meta = type.GetAttribute<ElementTypeAttribute>(false);

            if (meta != null)
            {
                elementName = meta.ElementName;
            }

            // An ElementName in the attribute wins. Otherwise the CLR name is used; generic names
            // carry a backtick and arity, as in NodeSlot`1, and are passed through Before('`').
            if (String.IsNullOrEmpty(elementName))
            {
                elementName = type.Name.Before('`');
            }
            return elementName;
        }

        /// <summary>
        /// A display name: ElementTypeAttribute.Name overrides the element name. Keys never use it.
        /// </summary>
        public string GetTypeName(Type type)
        {
            string typeName = GetElementName(type);

            var meta = type.GetAttribute<ElementTypeAttribute>(false);
            if (meta != null)
            {
                if (!String.IsNullOrEmpty(meta.Name))
                {
                    typeName = meta.Name;
                }
            }
            return typeName;
        }
        #endregion

        #region Serialization
        public void Serialize(Stream stream, Element element)
        {
            // The writer is disposed before Flush, which pushes its buffered output into the
            // stream. Under default settings the writer does not close the stream.
            using (XmlWriter writer = XmlWriter.Create(stream, XmlWriterSettings))
            {
                Serialize(writer, element);
            }

            stream.Flush();
        }
        #endregion
        public static string GetNamespace(Element element)
        {
            return GetNamespace(element.GetType());
        }

        public static string GetNamespace(Type type)
        {
            return GetNamespace(type.Assembly);
        }

        public static string GetNamespace(Assembly assembly)
        {
            DefaultNamespaceAttribute attr = assembly.GetAttribute<DefaultNamespaceAttribute>();
            // A null namespace here makes Serialize write the start tag with no namespace.
            if (attr == null) { return null; }

            return attr.Namespace;
        }

        public void Serialize(XmlWriter writer, Element element)
        {
            Serialize(writer, element, null);
        }

        public void Serialize(System.Xml.XmlWriter writer, Element element, string key)
        {
            if (element.GetType().IsGenericType)
            {
                throw new Exception("Generic types can't be serialized!");
            }

            //No types to serialize
            if (!ElementTypeIndex.ContainsValue(element.GetType()))
            {
                return;
            }

            writer.WriteStartElement(this.GetElementName(element), GetNamespace(element));


            if (key != null)
            {
                // The Key attribute is placed in Element.Namespace, keeping it apart from a tree's
                // own unqualified attributes.
                writer.WriteAttributeString("Key", Element.Namespace, key);
            }

            ((IXmlSerializable)element).WriteXml(writer);
            writer.WriteEndElement();
        }

        public  IEnumerable<Type> GetElementTypes<T>() where T : Element
        {
            // Unlike GetElementTypes, the result is in dictionary order, not sorted.
            return from kvp in ElementTypeIndex select kvp.Value into t where t.EqualsOrSubclassOf<T>() select t;
        }

        public static Element Load(string filePath, out Exception error)
        {
            return Instance.LoadCore(filePath, null, out error);
        }

        public static Element Load(string filePath, Type type, out Exception error)
        {
            return Instance.LoadCore(filePath, type, out error);
        }

        public static Element Load(string filePath)
        {
            Exception error;
            return Instance.LoadCore(filePath, null, out error);
        }

        /// <summary>
        /// A missing file is reported through a FileNotFoundException that is created but never
        /// thrown. Every other failure is caught into error, and the stream is closed in finally on
        /// every path.
        /// </summary>
        private Element LoadCore(string filePath, Type type, out Exception error)
        {
            FileStream fs = null;

            try
            {
                if (!File.Exists(filePath))
                {
                    error = new FileNotFoundException();
                    return null;
                }

                fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                Element element = ElementSerializer.Instance.Deserialize(fs, type);

                error = null;
                return element;
            }
            catch (Exception err)
            {
                error = err;
                return null;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        public static bool Save(Element element, string filePath)
        {
            Exception error;
            return Instance.SaveCore(element, filePath, out error);
        }

        public static bool Save(Element element, string filePath, out Exception error)
        {
            return Instance.SaveCore(element, filePath, out error);
        }

        private bool SaveCore(Element element, string filePath, out Exception error)
        {
            FileStream fs = null;
            try
            {
                // A bare file name has an empty directory part, and then no folder is created.
                // File.Create overwrites any existing file.
                if (!String.IsNullOrEmpty(Path.GetDirectoryName(filePath)) && !Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }

                fs = File.Create(filePath);
                ElementSerializer.Instance.Serialize(fs, element);

                error = null;
                return true;
            }
            catch (Exception err)
            {
                error = err;
                return false;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

        }



        public byte[] ToByteArray(Element element)
        {
            // Null gives null. The bytes start with the UTF-8 byte-order mark that the writer's
            // default encoding emits.
            if (element == null) { return null; }

            using (MemoryStream ms = new MemoryStream())
            {
                Serialize(ms, element);
                return ms.ToArray();
            }
        }
        public Element FromByteArray(byte[] data)
        {
            // Null or empty input gives null. Other parsing errors are not caught here and reach
            // the caller.
            if (data == null || data.Length == 0) { return null; }
            return Deserialize(data);
        }

        public string ToString(Element element)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    Serialize(ms, element);
                    // The bytes are decoded as UTF-8 to match the writer's default encoding; the
                    // reader drops the byte-order mark that the writer puts first.
                    ms.Position = 0;
                    using (var reader = new StreamReader(ms, Encoding.UTF8))
                        return reader.ReadToEnd();
                }
            }
            catch
            {
                return null;
            }
        }

        public Element FromString(string value)
        {
            try
            {
                // A null value makes GetBytes throw, which is caught and gives null. The bytes
                // carry no byte-order mark, and the XML reader detects UTF-8 without one.
                return this.Deserialize(Encoding.UTF8.GetBytes(value));
            }
            catch
            {
                return null;
            }
        }

    }
}
