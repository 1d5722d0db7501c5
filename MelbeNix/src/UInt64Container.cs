/*
 * Holds a nullable unsigned 64-bit integer, converted to and from text by the shared
 * NullableUInt64 converter. The implicit operator lets a ulong? be assigned directly, and the
 * explicit cast reads it back.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing UInt64 values.
    /// </summary>
    [ElementType(Name = "Long", ElementName = "Int64")]
    public sealed class UInt64Container : Container<ulong?>
    {
        public UInt64Container()
            : base(StaticConverters.NullableUInt64)
        {
        }

        public UInt64Container(ulong? value)
            : base(StaticConverters.NullableUInt64, value)
        {
        }

        public static implicit operator UInt64Container(ulong? value)
        {
            return new UInt64Container(value);
        }

        public static explicit operator ulong?(UInt64Container node)
        {
            return node.Value;
        }
    }
}
