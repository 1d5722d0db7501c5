/*
 * Holds a nullable unsigned 32-bit integer, converted to and from text by the shared
 * NullableUInt32 converter. The implicit operator lets a uint? be assigned directly, and the
 * explicit cast reads it back.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing UInt32 values.
    /// </summary>
    [ElementType(Name = "Long", ElementName = "Int32")]
    public sealed class UInt32Container : Container<uint?>
    {
        public UInt32Container()
            : base(StaticConverters.NullableUInt32)
        {
        }

        public UInt32Container(uint? value)
            : base(StaticConverters.NullableUInt32, value)
        {
        }

        public static implicit operator UInt32Container(uint? value)
        {
            return new UInt32Container(value);
        }

        public static explicit operator uint?(UInt32Container node)
        {
            return node.Value;
        }
    }
}
