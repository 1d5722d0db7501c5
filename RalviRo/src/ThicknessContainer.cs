/*
 * Holds a nullable WPF Thickness and converts it to and from text through a nullable thickness
 * converter. Implicit conversions let a container stand in where a Thickness? is expected, and the
 * reverse.
 */
using MelbeNix;
using Solratra;
using System.Windows;

namespace RalviRo
{
    [ElementTypeAttribute(Name = "Thickness", ElementName = "Thickness")]
    public class ThicknessContainer : Container<Thickness?>
    {
        public ThicknessContainer()
            : base(new NullableConverter<Thickness>(new Solratra.ThicknessConverter()))
        {
        }

        public ThicknessContainer(Thickness? value)
            : base(new NullableConverter<Thickness>(new Solratra.ThicknessConverter()), value)
        { }

        public static implicit operator Thickness?(ThicknessContainer container)
        {
            return container.Value;
        }

        /// <summary>
        /// Each conversion creates a new container holding the given value, which may be null.
        /// </summary>
        public static implicit operator ThicknessContainer(Thickness? value)
        {
            return new ThicknessContainer(value);
        }
    }
}
