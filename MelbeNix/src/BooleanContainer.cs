/*
 * Wraps a nullable Boolean in a node whose text form goes through the shared NullableBoolean
 * converter. The implicit operator lets a bool? be assigned directly, and the explicit cast reads
 * it back, null included.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node represening boolean (true/false) values.
    /// </summary>
    [ElementType(Name = "Boolean", ElementName = "Bool")]
    public sealed class BooleanContainer : Container<bool?>
    {
        public BooleanContainer()
            : base(StaticConverters.NullableBoolean)
        {
        }

        public BooleanContainer(bool? value)
            : base(StaticConverters.NullableBoolean, value)
        {
        }

        public static implicit operator BooleanContainer(bool? value)
        {
            return new BooleanContainer(value);
        }

        /// <summary>
        /// The node itself must not be null, because its Value is read directly.
        /// </summary>
        public static explicit operator bool?(BooleanContainer node)
        {
            return node.Value;
        }
    }
}
