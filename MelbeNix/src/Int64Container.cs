/*
 * Holds a nullable 64-bit integer, converted to and from text by the shared NullableInt64
 * converter. The implicit operator lets a long? be assigned directly, and the explicit cast reads
 * it back.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Int64 values.
    /// </summary>
    [ElementType(Name = "Long", ElementName = "Int64")]
    public sealed class Int64Container : Container<long?>
    {
        public Int64Container()
            : base(StaticConverters.NullableInt64)
        {
        }

        public Int64Container(long? value)
            : base(StaticConverters.NullableInt64, value)
        {
        }

        public static implicit operator Int64Container(long? value)
        {
            return new Int64Container(value);
        }

        public static explicit operator long?(Int64Container node)
        {
            return node.Value;
        }
    }
}
