/*
 * Holds a nullable System.Windows.Rect. Each instance wraps a new RectConverter in a
 * NullableConverter, so null has a text form too. Implicit operators convert in both directions.
 */
using System.Windows;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing System.Windows.Rect values.
    /// </summary>
    [ElementType(Name = "Rectangle", ElementName = "Rect")]
    public class RectContainer : Container<Rect?>
    {
        public RectContainer()
            : base(new NullableConverter<Rect>(new RectConverter()))
        {
        }

        public RectContainer(Rect? value)
            : base(new NullableConverter<Rect>(new RectConverter()), value)
        {
        }

        public static implicit operator Rect?(RectContainer container)
        {
            return container.Value;
        }

        public static implicit operator RectContainer(Rect? value)
        {
            return new RectContainer(value);
        }
    }
}
