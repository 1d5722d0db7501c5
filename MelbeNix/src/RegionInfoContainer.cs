/*
 * Holds a RegionInfo, converted to and from text by the shared RegionInfo converter. The implicit
 * operator lets a RegionInfo be assigned directly, and the explicit cast reads it back.
 */
using System.Globalization;
using Solratra;

namespace MelbeNix
{
    [ElementType(Name = "Region", ElementName = "Region")]
    public sealed class RegionInfoContainer : Container<RegionInfo>
    {
        public RegionInfoContainer()
            : base(StaticConverters.RegionInfo)
        {
        }

        public RegionInfoContainer(RegionInfo value)
            : base(StaticConverters.RegionInfo, value)
        {
        }

        public static implicit operator RegionInfoContainer(RegionInfo value)
        {
            return new RegionInfoContainer(value);
        }

        public static explicit operator RegionInfo(RegionInfoContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // DisplayName is read straight from Value, so this requires a non-null region.
            return this.Value.DisplayName;
        }
    }
}
