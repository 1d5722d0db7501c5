using System.Windows;
using System.Windows.Media;

namespace Solratra
{
    /// <summary>
    /// Colours as text, e.g. "#FF0080C0".
    /// </summary>
    public sealed class ColorConverter : StringTypeConverter<Color>
    {
        public ColorConverter() : base(new System.Windows.Media.ColorConverter()) { }
    }

    /// <summary>
    /// Solid brushes as the text of their colour.
    /// </summary>
    public sealed class BrushConverter : StringConverter<SolidColorBrush>
    {
        private static readonly ColorConverter m_colorConverter = new ColorConverter();

        public override string ConvertToString(SolidColorBrush value)
        {
            if (value == null) return null;
            return m_colorConverter.ConvertToString(value.Color);
        }

        public override SolidColorBrush ConvertFromString(string value)
        {
            if (string.IsNullOrEmpty(value)) return null;
            return new SolidColorBrush(m_colorConverter.ConvertFromString(value));
        }
    }

    /// <summary>
    /// Thicknesses as text, e.g. "1,2,3,4".
    /// </summary>
    public sealed class ThicknessConverter : StringTypeConverter<Thickness>
    {
        public ThicknessConverter() : base(new System.Windows.ThicknessConverter()) { }
    }
}
