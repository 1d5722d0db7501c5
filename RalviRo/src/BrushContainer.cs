/*
 * Wraps a WPF SolidColorBrush in a node container that converts through Solratra.BrushConverter,
 * with conversions so a brush can be used where a container is expected, and back.
 */
using Solratra;
using MelbeNix;
using System.Windows.Media;

namespace RalviRo
{
    [ElementType(Name="Solid Color Brush", ElementName="SolidColorBrush")]
    public sealed class BrushContainer : Container<SolidColorBrush>
    {
        public BrushContainer() : base(new Solratra.BrushConverter()) { }
        public BrushContainer(SolidColorBrush value) : base(new Solratra.BrushConverter(), value) { }
        public static implicit operator BrushContainer(SolidColorBrush value)
        {
            return new BrushContainer(value);
        }
        public static explicit operator SolidColorBrush(BrushContainer node)
        {
            return node.Value;
        }
     }
}
