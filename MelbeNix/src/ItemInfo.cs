/*
 * Reads a summary of an item from its XML start tag without building the Element. The summary
 * holds the namespace, tag name, Name and Item.* attributes, and the created and modified dates.
 * Overloads funnel from a path, bytes or a stream down to the XmlReader overload, and failures
 * there give null. TypeKey lets FindType look the tag up in the serializer's index.
 */
using Solratra;
using System;
using System.IO;
using System.Xml;

namespace MelbeNix
{
    public sealed class ItemInfo : Notifier
    {
        public ItemInfo()
        {
        }

        public static ItemInfo TryGetInfo(string filePath)
        {
            try
            {
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return TryGetInfo(fs);
                }
            }
            catch
            {
                return null;
            }
        }


        public static ItemInfo TryGetInfo(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return TryGetInfo(stream);
            }
        }

        public static ItemInfo TryGetInfo(Stream stream)
        {
            return TryGetInfo(stream, null);

        }

        /// <summary>
        /// Any exception, including reading Length on a stream that cannot seek, gives null.
        /// </summary>
        public static ItemInfo TryGetInfo(Stream stream, string id)
        {
            try 
            {
                var info = new ItemInfo();
                info.Weight = (DataWeight)stream.Length;

                using (XmlReader reader = XmlReader.Create(stream))
                {
                    return TryGetInfo(reader, id);
                }
            }
            catch(Exception)
            {
                return null;
            }
        }

        public static ItemInfo TryGetInfo(XmlReader reader)
        {
            return TryGetInfo(reader, null);
        }

        /// <summary>
        /// With an id, scans forward to the first element whose Item.Id attribute matches; if none
        /// is found, the fields are read at wherever the reader stops.
        /// </summary>
        public static ItemInfo TryGetInfo(XmlReader reader, string id)
        {
            try
            {

                // Without an id, MoveToContent places the reader on the root element. Item.Id is
                // looked up as an unqualified attribute.
                if (!String.IsNullOrEmpty(id))
                {
                    while (reader.Read())
                    {
                        if (reader.IsStartElement() && reader["Item.Id"] == id)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    reader.MoveToContent();
                }

                // Absent attributes read as null. DisplayName comes from Name in
                // Element.Namespace, while the Item.* attributes are unqualified.
                return new ItemInfo()
                {
                    Namespace = reader.NamespaceURI,
                    ElementName = reader.Name,
                    DisplayName = reader["Name", Element.Namespace],
                    Id = reader["Item.Id"],
                    Revision = reader["Item.Rev"],
                    Created = StaticConverters.DateTime.TryConvertFromString(reader["Item.Created"]),
                    Modified = StaticConverters.NullableDateTime.TryConvertFromString(reader["Item.Modified"]),
                    Title = reader["Item.Title"],
                    Text = reader["Item.Text"]
                };



            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Properties
        public string Namespace { get; private set; }
        public string ElementName { get; private set; }
        public string TypeKey
        { get { return String.Format("{0}/{1}", Namespace, ElementName); } }
        public DataWeight Weight { get; private set; }
        public string Id { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public string DisplayName { get; private set; }
        public string Revision { get; private set; }
        public DateTime Created { get; private set; }
        public DateTime? Modified { get; private set; }

        #endregion


        public Type FindType()
        {
            // Gives null when no registered type has this key.
            return ElementSerializer.Instance.FindElementType(this.TypeKey);
        }
    }
}
