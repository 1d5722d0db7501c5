/*
 * Holds a nullable Guid, converted to and from text by the shared NullableGuid converter. The
 * implicit operator lets a Guid? be assigned directly, and the explicit cast reads it back.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Guid values.
    /// </summary>
    [ElementType(Name = "Guid", ElementName = "Guid")]
    public class GuidContainer : Container<Guid?>
    {
        public GuidContainer()
            : base(StaticConverters.NullableGuid)
        {
        }

        public GuidContainer(Guid? value)
            : base(StaticConverters.NullableGuid, value)
        {
        }

        public static implicit operator GuidContainer(Guid? value)
        {
            return new GuidContainer(value);
        }

        public static explicit operator Guid?(GuidContainer node)
        {
            return node.Value;
        }
    }
}
