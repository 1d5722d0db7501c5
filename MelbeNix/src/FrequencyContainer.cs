/*
 * Holds a nullable Int32 sample frequency through the shared NullableInt32 converter. Its display
 * text carries a Hz unit, and an int? converts to it implicitly.
 */
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing a sample frequency of some kind.
    /// </summary>
    [ElementType(Name = "Frequency", ElementName = "Freq")]
    public sealed class FrequencyContainer : Container<int?>
    {
        public FrequencyContainer()
            : base(StaticConverters.NullableInt32)
        {
        }

        public FrequencyContainer(int? value)
            : base(StaticConverters.NullableInt32, value)
        {
        }

        public static implicit operator FrequencyContainer(int? value)
        {
            return new FrequencyContainer(value);
        }

        public static explicit operator int?(FrequencyContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // A null frequency displays as an empty string.
            if (!this.Value.HasValue) {

                return string.Empty;
            }

            // For example, 44100 yields "44100 Hz".
            return string.Format("{0} Hz", this.Value);
        }
    }
}
