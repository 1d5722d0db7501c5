/*
 * Gives serializable elements XML round-tripping through IXmlSerializable and the shared
 * ElementSerializer. The explicit ReadXml and WriteXml wrap the abstract ReadXml and WriteXml that
 * subclasses implement, and call the custom-attribute and lifecycle hooks around them in a fixed
 * order. Clone and ToXml both serialize into a memory stream. Clone reads that stream back into a
 * new instance of the same runtime type, while ToXml returns its text.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Text;
using Solratra;
using System.Runtime.CompilerServices;

namespace MelbeNix
{
    public abstract class Element : Notifier, IXmlSerializable
    {
        /// <summary>
        /// Subclasses read and write only their own content here; the explicit interface methods
        /// below add the hooks and the namespace declaration around these calls.
        /// </summary>
        protected abstract void ReadXml(XmlReader reader);
        protected abstract void WriteXml(XmlWriter writer);

        protected Element()
        { }

        public string TypeKey { get { return ElementSerializer.Instance.GetTypeKey(this.GetType()); } }

        /// <summary>
        /// Copies by a full serialize-then-deserialize round trip, so only state that the subclass
        /// writes in WriteXml survives into the copy.
        /// </summary>
        public virtual Element Clone()
        {
            using(var stream = new System.IO.MemoryStream())
            {
                ElementSerializer.Instance.Serialize(stream, this);
                // The stream must be rewound to its start before reading, otherwise
                // deserialization would begin at the end of what was just written.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return ElementSerializer.Instance.Deserialize(stream, this.GetType());
            }
        }

        public virtual bool CanSerializeAsAttribute { get { return false; } }
        public virtual bool HasAnythingToSerialize { get { return true; } }
        public static string Namespace { get { return ElementSerializer.GetNamespace(typeof(MelbeNix.Element)); } }

        /// <summary>
        /// True only while the explicit ReadXml is running, so subclasses can tell values being
        /// loaded apart from later edits.
        /// </summary>
        protected bool IsDeserialising { get; private set; }

        System.Xml.Schema.XmlSchema System.Xml.Serialization.IXmlSerializable.GetSchema()
        {
            return null;
        }

        void System.Xml.Serialization.IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // The flag and the update scope are opened before any hook runs, and the finally block
            // closes them even when reading throws, so a failed load does not leave the element in
            // deserializing mode.
            IsDeserialising = true;
            BeginUpdate();
            try
            {
                OnDeserializing();
                ReadCustomXmlAttributes(reader);
                ReadXml(reader);
                OnDeserialized();
            }
            finally
            {
                EndUpdate(true);
                IsDeserialising = false;
            }
        }

        void System.Xml.Serialization.IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            OnSerializing();

            // Declares the x prefix for the element namespace only when the writer's current scope
            // does not already map it, so nested elements reuse the declaration made by an
            // ancestor.
            if (writer.LookupPrefix(Namespace) != "x")
                writer.WriteAttributeString("xmlns", "x", null, Namespace);

            WriteCustomXmlAttributes(writer);
            WriteXml(writer);
            OnSerialized();
        }

        protected virtual void ReadCustomXmlAttributes(System.Xml.XmlReader reader) { }
        protected virtual void WriteCustomXmlAttributes(System.Xml.XmlWriter writer) { }

        protected virtual void OnSerializing() { }
        protected virtual void OnSerialized() { }
        protected virtual void OnDeserializing() { }
        protected virtual void OnDeserialized() { }

        public XElement ToXElement()
        {
            return XElement.Parse(this.ToXml());
        }

        public string ToXml()
        {
            try
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    var settings = new XmlWriterSettings()
                    {
                        CloseOutput = true,
                        Indent = false,
                        Encoding = System.Text.UnicodeEncoding.Unicode,
                        OmitXmlDeclaration = true
                    };

                    using (var writer = XmlWriter.Create(stream, settings))
                        ElementSerializer.Instance.Serialize(writer, this);

                    stream.Flush();
                    // An empty buffer means nothing was written and yields null.
                    var buffer = stream.ToArray();
                    if (buffer.Length == 0) return null;
                    // The UTF-16 output of the XmlWriter begins with a two-byte byte order mark,
                    // which is skipped here so the string starts at the first element.
                    return UnicodeEncoding.Unicode.GetString(buffer, 2, buffer.Length - 2);
                }
            }
            catch (Exception ex)
            {
                // Serialization failures come back as an error element string instead of an
                // exception, so ToXElement still parses; the text is escaped for that.
                return new XElement("error", ex.ToString()).ToString();
            }
        }
    }

}
