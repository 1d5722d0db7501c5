using Solratra;
using System.Windows;

namespace MelbeNix
{
    /// <summary>
    /// Wraps System.Windows.SizeConverter through StringTypeConverter for Size values.
    /// </summary>
    public sealed class SizeConverter : StringTypeConverter<Size>
    {
        public SizeConverter() : base(new System.Windows.SizeConverter()) { }
    }
}
