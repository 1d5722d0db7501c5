using System.Windows;
using System.Windows.Media;

namespace Solratra
{
    /// <summary>
    /// Picks a colour by its red, green and blue parts, and its opacity unless the colour must be
    /// opaque.
    /// </summary>
    public partial class ColorPickerDialog : Window
    {
        /// <summary>
        /// Setting the sliders in the constructor raises ValueChanged. Until m_loaded is set, the
        /// handler would build a colour from sliders not yet given their values.
        /// </summary>
        private bool m_loaded;
        private Color m_color;

        public ColorPickerDialog(Color color, bool opaque)
        {
            InitializeComponent();
            if (opaque)
            {
                // ToRgb sets alpha to 255, so the hidden alpha slider holds 255 and the result
                // stays opaque.
                color = color.ToRgb();
                textBlockAlpha.Visibility = Visibility.Collapsed;
                sliderAlpha.Visibility = Visibility.Collapsed;
            }
            sliderRed.Value = color.R;
            sliderGreen.Value = color.G;
            sliderBlue.Value = color.B;
            sliderAlpha.Value = color.A;
            m_loaded = true;
            Color = color;
        }

        public Color Color
        {
            get { return m_color; }
            private set
            {
                m_color = value;
                borderPreview.Background = new SolidColorBrush(value);
            }
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_loaded) return;
            // The byte casts truncate, so slider values are expected within 0 to 255.
            Color = Color.FromArgb((byte)sliderAlpha.Value, (byte)sliderRed.Value, (byte)sliderGreen.Value, (byte)sliderBlue.Value);
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
