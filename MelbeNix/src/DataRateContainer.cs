/*
 * Holds a nullable Int32 bitrate, stored and parsed through the shared NullableInt32 converter.
 * ToString appends a kbit/s unit for display.
 */
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing bitrates (for instance used by audio tracks, etc).
    /// </summary>
    [ElementType(Name = "DataRate", ElementName = "DataRate")]
    public sealed class DataRateContainer : Container<int?>
    {
        public DataRateContainer()
            : base(StaticConverters.NullableInt32)
        {
        }

        public DataRateContainer(int? value)
            : base(StaticConverters.NullableInt32, value)
        {
        }

        /// <summary>
        /// Takes a plain int, so a null int? cannot be converted implicitly; use the int?
        /// constructor for that.
        /// </summary>
        public static implicit operator DataRateContainer(int value)
        {
            return new DataRateContainer(value);
        }

        public static explicit operator int?(DataRateContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // A null rate displays as an empty string rather than as a bare unit.
            if (!this.Value.HasValue) {

                return string.Empty;
            }

            // For example, a value of 128 yields "128 kbit/s".
            return string.Format("{0} kbit/s", this.Value);
        }
    }
}
