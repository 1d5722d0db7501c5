using Solratra;
using System.Windows;

namespace MelbeNix
{
    /// <summary>
    /// Wraps System.Windows.RectConverter through StringTypeConverter for Rect values.
    /// </summary>
    public sealed class RectConverter : StringTypeConverter<Rect>
    {
        public RectConverter() : base(new System.Windows.RectConverter()) { }
    }
}
