/*
 * Holds a nullable decimal, read and written through the shared NullableDecimal converter.
 * Conversion operators let a decimal? be assigned directly and cast back out.
 */
using System;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing Decimal values.
    /// </summary>
    [ElementType(Name = "Decimal", ElementName = "Decimal")]
    public sealed class DecimalContainer : Container<decimal?>
    {
        public DecimalContainer()
            : base(StaticConverters.NullableDecimal)
        {
        }

        public DecimalContainer(decimal? value)
            : base(StaticConverters.NullableDecimal, value)
        {
        }

        /// <summary>
        /// Implicit conversion from nullable decimal.
        /// </summary>
        public static implicit operator DecimalContainer(decimal? value)
        {
            return new DecimalContainer(value);
        }

        public static explicit operator decimal?(DecimalContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            if (!this.Value.HasValue) {

                // A null value displays as an empty string.
                return string.Empty;
            }

            // Uses the current culture, so 1.5 may display as "1,5" under a culture with a comma
            // decimal separator. Persistence goes through the converter instead.
            return this.Value.Value.ToString();
        }
    }
}
