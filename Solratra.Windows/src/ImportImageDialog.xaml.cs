/*
 * A dialog that loads an image file and may scale it and re-encode it as JPEG. The chosen bytes,
 * frame, format and MIME type are published through the Data, Frame, Format and ContentType
 * properties. On Loaded the file is read and decoded once into the m_original fields. The resize
 * check box and both sliders then call Resize, which draws a scaled copy on white and encodes it
 * as JPEG. That copy is kept only if it is smaller than the file. OnOK records the slider values
 * and sets DialogResult.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solratra
{
    public partial class ImportImageDialog : Window
    {
        /// <summary>
        /// Resized widths snap to multiples of this many pixels.
        /// </summary>
        const double ResolutionSnap = 32;

        string m_filePath;

        byte[] m_originalData;
        string m_originalContentType;
        ImageFormats m_originalFormat;
        BitmapFrame m_originalFrame;

        /// <summary>
        /// Setting slider values and the check box during loading raises change events; while this
        /// is true, ResizeIfReady ignores them.
        /// </summary>
        bool           m_initializing = true;

        double         m_defResolution;
        double         m_defQuality;
        int            m_resizeThreshold;
        string         m_defCopyright;
        /// <summary>
        /// The scale factor from the last resolution change, snapped so the width is a multiple of
        /// ResolutionSnap. It is written back to the slider on mouse release.
        /// </summary>
        double         m_resolution;

        public ImportImageDialog(string filePath, double defResolution, double defQuality, int resizeThreshold, string defCopyright)
        {
            InitializeComponent();

            m_defResolution = defResolution;
            m_defQuality = defQuality;
            m_resizeThreshold = resizeThreshold;
            m_defCopyright = defCopyright ;

            m_filePath = filePath;

            Loaded += ImportImageDialog_Loaded;
        }

        public byte[] Data { get; private set; }
        public string ContentType { get; private set; }
        public ImageFormats Format { get; private set; }
        public BitmapFrame  Frame { get; private set; }

        void ImportImageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var info = new FileInfo(m_filePath);
            // Files over 100 MB are refused before any bytes are read.
            if (info.Length > 100 * DataWeight.MEGABYTE_SIZE)
            {
                MessageBox.Show("Image to large!");
                Close();
                return;
            }

            FileStream fs = null;
            try
            {
                fs = File.Open(m_filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                // The file stays fully in memory, and Data starts as the same array as
                // m_originalData.
                Data = m_originalData = Common.ReadAllBytes(fs);

                Frame =
                    m_originalFrame = BitmapFrame.Create(new MemoryStream(Data));


                Format =
                    m_originalFormat = ImageFormat.GetImageFormat(Frame);
                ContentType =
                    m_originalContentType = ImageFormat.GetMimeType(Format);

                if (m_originalFrame != null)
                {
                    sliderResolution.Value = m_defResolution;
                    sliderQuality.Value = m_defQuality;

                    // The resolution slider holds a scale factor of the original width. With a
                    // width of 1600, the step is 32 / 1600 = 0.02, so one key step changes the
                    // width by 32 pixels.
                    var step = ResolutionSnap / m_originalFrame.PixelWidth;

                    sliderResolution.SmallChange = step;
                    sliderResolution.LargeChange = step;

                    // Resizing is preselected when the file exceeds the threshold in bytes or its
                    // format is unrecognized. The box is disabled for unrecognized formats, so
                    // they always pass through Resize.
                    checkBoxResize.IsChecked = Data.Length > m_resizeThreshold || Format == ImageFormats.Undefined;
                    checkBoxResize.IsEnabled = Format != ImageFormats.Undefined;

                    // Cleared just before the first Resize so that this call and later events take
                    // effect.
                    m_initializing = false;

                    Resize();

                    UpdateUI();
                }
            }
            catch (Exception)
            {
                // A file that cannot be read or decoded closes the dialog unaccepted.
                MessageBox.Show("Unable to read image!");
                Close();
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        void UpdateUI()
        {
            imageFrame.Source = Frame;

            textBlockResolution.Text = string.Format("Resolution: {0} x {1} px", Frame.PixelWidth, Frame.PixelHeight);
            textBlockWeight.Text = string.Format("Weight: {0}", (DataWeight)Data.LongLength);
            // The ratio of current to original size, as a percentage: 250000 of 1000000 bytes
            // shows 25.0 percent.
            textBlockWeightReduction.Text = string.Format("Original: {0:p1}", (double)Data.Length / m_originalData.Length);
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            // These are the raw slider values, which can differ from the snapped m_resolution.
            Resolution = sliderResolution.Value;
            Quality = sliderQuality.Value;
            DialogResult = true;
        }

        public double Resolution { get; private set; }
        public double Quality { get; private set; }

        /// <summary>
        /// Does nothing while the box is unchecked. Otherwise the target size is the scale times
        /// the original dimensions, passed through CommonWpf.SnapToPixels. At 0.5, a 1600 x 1200
        /// image asks for 800 x 600.
        /// </summary>
        void Resize()
        {
            if (checkBoxResize.IsChecked == false)
                return;

            var resolution = sliderResolution.Value;
            var quality = sliderQuality.Value;
            var size = CommonWpf.SnapToPixels(new Size(resolution * m_originalFrame.PixelWidth, resolution * m_originalFrame.PixelHeight));

            var drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                var rect = new Rect(new Point(), size);
                // The white fill goes under the image so that transparent areas come out white,
                // because JPEG keeps no alpha.
                drawingContext.DrawRectangle(Brushes.White, null, rect);
                drawingContext.DrawImage(m_originalFrame, rect);
            }

            var rtb = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Default);
            rtb.Render(drawingVisual);
            // The bitmap is frozen before it is wrapped in a frame for encoding.
            rtb.Freeze();

            // metadata; only JPEG metadata suits the JPEG encoder
            BitmapMetadata metadata;
            var originalMetadata = m_originalFrame.Metadata as BitmapMetadata;
            // Metadata from the source is reused only if it is already JPEG metadata; otherwise a
            // blank JPEG container is made.
            if (originalMetadata != null && originalMetadata.Format == "jpg")
                metadata = originalMetadata.Clone();
            else
                metadata = new BitmapMetadata("jpg");

            try
            {
                if (string.IsNullOrEmpty(metadata.Copyright))
                    metadata.Copyright = m_defCopyright;
            }
            catch { }
            // end metadata

            var bf = BitmapFrame.Create(rtb, null, metadata, null);

            var encoder = new JpegBitmapEncoder();
            // The quality slider is read as a fraction: 0.8 becomes QualityLevel 80.
            encoder.QualityLevel = (int)(quality * 100);

            var ms = new MemoryStream();
            encoder.Frames.Add(bf);
            encoder.Save(ms);

            var data = ms.ToArray();
            // The JPEG is kept only when it is strictly smaller. Otherwise the original is
            // restored, so a small PNG that would grow as JPEG stays PNG.
            if (data.Length < m_originalData.Length)
            {
                Data = data;
 
                // The stream is rewound so the preview frame decodes the new JPEG bytes and shows
                // the compression result.
                ms.Seek(0, SeekOrigin.Begin);
                Frame =
                    BitmapFrame.Create(ms);
                Format = ImageFormats.Jpeg;
                ContentType = ImageFormat.GetMimeType(Format);
                UpdateUI();
            }
            else
            {
                Data = m_originalData;
                Frame = m_originalFrame;
                Format = m_originalFormat;
                ContentType = m_originalContentType;
                UpdateUI();
            }
        }

        void checkBoxResize_Checked(object sender, RoutedEventArgs e)
        {
            ResizeIfReady();

            // The notice depends only on the source format. It still shows when Resize falls back
            // to the original.
            if (m_originalFormat != ImageFormats.Jpeg)
                textBlockInfo.Text = "This image will be converted to JPEG-format!";
        }

        /// <summary>
        /// Unchecking drops any resized result and restores the original file's data and frame.
        /// </summary>
        void checkBoxResize_Unchecked(object sender, RoutedEventArgs e)
        {
            Data = m_originalData;
            ContentType = m_originalContentType;
            Format = m_originalFormat;
            Frame = m_originalFrame;
            UpdateUI();

            textBlockInfo.Text = string.Empty;
        }

        void ResizeIfReady()
        {
            if (m_initializing)
                return;
            Resize();
        }

        /// <summary>
        /// Dragging skips the re-encode; on release the snapped scale is written back to the slider
        /// and one resize runs.
        /// </summary>
        void slider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_originalFrame != null)
            {
                sliderResolution.Value = m_resolution;
                ResizeIfReady();
            }
        }

        void sliderResolution_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (m_originalFrame != null)
            {
                var value = sliderResolution.Value;
                var pixels = value * m_originalFrame.PixelWidth;

                // snap to pixels
                pixels = (int)Math.Round(pixels / ResolutionSnap) * ResolutionSnap;
                m_resolution = pixels / m_originalFrame.PixelWidth;

                // The label previews the snapped size at once, without encoding.
                textBlockResolution.Text = string.Format("Resolution: {0:f0} x {1:f0} px", m_originalFrame.PixelWidth * m_resolution, m_originalFrame.PixelHeight * m_resolution);
            }

            // While the thumb is dragged, mouse capture sits inside this slider, so the costly
            // re-encode waits for the mouse-up handler.
            if (Mouse.Captured is DependencyObject && CommonWpf.FindAncestor<Slider>(Mouse.Captured as DependencyObject) == sliderResolution)
                return;

            ResizeIfReady();
        }

        void sliderQuality_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same drag deferral as the resolution slider, for quality changes.
            if (Mouse.Captured is DependencyObject && CommonWpf.FindAncestor<Slider>(Mouse.Captured as DependencyObject) == sliderQuality)
                return;

            ResizeIfReady();
        }
    }
}
