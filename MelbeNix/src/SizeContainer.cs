/*
 * Holds a nullable System.Windows.Size. Each instance wraps a new SizeConverter in a
 * NullableConverter, so null has a text form too. Implicit operators convert in both directions.
 */
using System.Windows;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.Windows.Size values.
    /// </summary>
    [ElementType(Name = "Size", ElementName = "Size")]
    public class SizeContainer : Container<Size?>
    {
        public SizeContainer()
            : base(new NullableConverter<Size>(new SizeConverter()))
        {
        }

        public SizeContainer(Size? value)
            : base(new NullableConverter<Size>(new SizeConverter()), value)
        {
        }

        public static implicit operator Size?(SizeContainer container)
        {
            return container.Value;
        }

        public static implicit operator SizeContainer(Size? value)
        {
            return new SizeContainer(value);
        }
    }
}
