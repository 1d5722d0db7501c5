/*
 * Holds a nullable WPF Color and converts it to and from text through a nullable color converter.
 * Each new value passes through Coerce, which applies the instance's null and transparency flags.
 */
using MelbeNix;
using Solratra;
using System.Windows.Media;

namespace RalviRo
{
    [ElementTypeAttribute(Name = "Color", ElementName = "Color")]
    public sealed class ColorContainer : Container<Color?>
    {
        bool m_allowTransparency;
        bool m_allowNull;

        public ColorContainer()
            : this(true, true, null)
        {
        }

        public ColorContainer(Color? value)
            : this(true, true, value)
        {
        }

        public ColorContainer(bool allowTransparency, bool allowNull, Color? value)
            : base(new NullableConverter<Color>(new Solratra.ColorConverter()), Coerce)
        {
            // The flags are assigned before UpdateValue, so Coerce sees the chosen flags for the
            // first value instead of their default of false.
            m_allowTransparency = allowTransparency;
            m_allowNull = allowNull;
            UpdateValue(value);
        }

        /// <summary>
        /// Null becomes Colors.White when nulls are barred, and any alpha below 255 is replaced by
        /// ToRgb when transparency is barred; for example, white at alpha 128 with transparency off
        /// is passed through ToRgb.
        /// </summary>
        private static Color? Coerce(Container<Color?> c, Color? oldValue, Color? newValue)
        {
            ColorContainer colorContainer = c as ColorContainer;
            if (newValue == null && !colorContainer.m_allowNull)
                newValue = Colors.White;
            if (newValue != null)
                if (newValue.Value.A < 255 && !colorContainer.m_allowTransparency)
                    newValue = newValue.Value.ToRgb();

            return newValue;
        }
    }
}
