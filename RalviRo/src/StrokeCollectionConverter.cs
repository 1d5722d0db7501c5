using System;
using System.IO;
using System.Windows.Ink;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Strokes as base64 text of their Ink Serialized Format, which keeps each stroke's drawing
    /// attributes and property data (id, timestamp).
    /// </summary>
    public sealed class StrokeCollectionConverter : StringConverter<StrokeCollection>
    {
        public override string ConvertToString(StrokeCollection value)
        {
            if (value == null) return null;
            using (var stream = new MemoryStream())
            {
                value.Save(stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public override StrokeCollection ConvertFromString(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            using (var stream = new MemoryStream(Convert.FromBase64String(value)))
            {
                return new StrokeCollection(stream);
            }
        }
    }
}
