/*
 * Serializes a plain list of nodes to and from XML wrapped in a NodeList element, using the shared
 * element serializer for each child. FromXml returns null when the root is not NodeList, and
 * TryParse also returns null when parsing throws.
 */
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace MelbeNix
{
	/// <summary>
	/// A list of nodes.
	/// </summary>
	public class NodeList : List<Node>, IXmlSerializable
	{
		#region IXmlSerializable Implementation

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.IsEmptyElement) return;

			// Each child start element goes to the serializer. Reading stops at the first node
			// that is not a start element, such as the closing tag, and children that do not
			// deserialize to a Node are skipped.
			while (reader.Read())
			{
				if (!reader.IsStartElement()) break;
				Node node = ElementSerializer.Instance.Deserialize(reader) as Node;
				if (node != null)
					Add(node);
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (Node node in this)
				ElementSerializer.Instance.Serialize(writer, node);
		}

		#endregion

		#region Helpers

		public static NodeList TryParse(string xml)
		{
			try
			{
				return FromXml(xml);
			}
			catch
			{
				return null;
			}
		}

		public static NodeList FromXml(string xml)
		{
			XmlReader reader = XmlReader.Create(new System.IO.StringReader(xml));

			NodeList result = null;
			reader.MoveToContent();
			if (reader.IsStartElement("NodeList"))
			{
				result = new NodeList();
				result.ReadXml(reader);
			}
			reader.Close();

			return result;
		}

		public static string ToXml(NodeList collection)
		{
			StringBuilder builder = new StringBuilder();
			XmlWriter writer = XmlWriter.Create(builder);

			writer.WriteStartElement("NodeList");

			collection.WriteXml(writer); 

			writer.WriteEndElement();
			writer.Close();

			return builder.ToString();
		}

		#endregion
	}
}
