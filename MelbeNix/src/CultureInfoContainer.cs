/*
 * Holds a CultureInfo, converted to and from text by the shared CultureInfo converter. Both
 * conversion operators are explicit, and the display text is the culture's DisplayName.
 */
using System.Globalization;
using Solratra;

namespace MelbeNix
{
    [ElementType(Name = "Culture", ElementName = "Culture")]
    public sealed class CultureInfoContainer : Container<CultureInfo>
    {
        /// <summary>
        /// Starts with a null culture, so a value must be set before ToString is called.
        /// </summary>
        public CultureInfoContainer()
            : this(null)
        {
        }

        public CultureInfoContainer(CultureInfo value)
            : base(StaticConverters.CultureInfo, value)
        {
        }

        public static explicit operator CultureInfoContainer(CultureInfo value)
        {
            return new CultureInfoContainer(value);
        }

        public static explicit operator CultureInfo(CultureInfoContainer node)
        {
            return node.Value;
        }

        public override string ToString()
        {
            // DisplayName is read straight from Value, so this requires a non-null culture.
            return this.Value.DisplayName;
        }
    }
}
