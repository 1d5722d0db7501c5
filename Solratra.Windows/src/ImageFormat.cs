/*
 * Converts between the format enum, MIME type strings and WPF's built-in decoders and encoders. A
 * frame's format comes from its decoder's type, and GetMimeType(BitmapFrame) chains that to a
 * string. Only Jpeg, Gif, Png and Bmp map both ways; Undefined, Default and XamlCanvas give null
 * from both GetMimeType and GetDefaultEncoder.
 */
using System.Windows.Media.Imaging;

namespace Solratra
{
    /// <summary>
    /// Undefined covers decoders that are not one of the four listed and frames without a decoder.
    /// Default is the format of media that don't say, XamlCanvas that of drawn strokes.
    /// </summary>
    public enum ImageFormats
    {
        Undefined,
        Jpeg,
        Gif,
        Png,
        Bmp,
        Default,
        XamlCanvas
    };

    public static class ImageFormat
    {
        /// <summary>
        /// Jpeg gets an encoder preset to quality 80; the three other listed formats use encoder
        /// defaults.
        /// </summary>
        public static BitmapEncoder GetDefaultEncoder(ImageFormats format)
        {
            if (format == ImageFormats.Jpeg)
                return new JpegBitmapEncoder() { QualityLevel = 80 };
            if (format == ImageFormats.Png)
                return new PngBitmapEncoder();
            if (format == ImageFormats.Gif)
                return new GifBitmapEncoder();
            if (format == ImageFormats.Bmp)
                return new BmpBitmapEncoder();
            return null;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "image/JPEG" or "image/jpg" come back as
        /// Undefined.
        /// </summary>
        public static ImageFormats GetImageFormat(string mimeType)
        {
            if (mimeType == "image/jpeg")
                return ImageFormats.Jpeg;
            if (mimeType == "image/gif")
                return ImageFormats.Gif;
            if (mimeType == "image/png")
                return ImageFormats.Png;
            if (mimeType == "image/bmp")
                return ImageFormats.Bmp;
            return ImageFormats.Undefined;
        }

        /// <summary>
        /// A frame whose decoder is missing or of another type yields null here.
        /// </summary>
        public static string GetMimeType(BitmapFrame frame)
        {
            return GetMimeType(GetImageFormat(frame));
        }

        public static string GetMimeType(ImageFormats format)
        {
            if (format == ImageFormats.Jpeg)
                return "image/jpeg";
            if (format == ImageFormats.Gif)
                return "image/gif";
            if (format == ImageFormats.Png)
                return "image/png";
            if (format == ImageFormats.Bmp)
                return "image/bmp";
            return null;
        }

        public static ImageFormats GetImageFormat(BitmapFrame frame)
        {
            // Frames built in memory, such as from a RenderTargetBitmap, carry no decoder, so this
            // test must come before the type checks.
            if (frame.Decoder == null || frame.Decoder.CodecInfo == null)
                return ImageFormats.Undefined;
            if (frame.Decoder is JpegBitmapDecoder)
                return ImageFormats.Jpeg;
            if (frame.Decoder is GifBitmapDecoder)
                return ImageFormats.Gif;
            if (frame.Decoder is PngBitmapDecoder)
                return ImageFormats.Png;
            if (frame.Decoder is BmpBitmapDecoder)
                return ImageFormats.Bmp;
            return ImageFormats.Undefined;
        }
    }
}
