using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Solratra
{
    /// <summary>
    /// WPF helpers: size arithmetic, the visual tree, images and colours.
    /// </summary>
    public static class CommonWpf
    {
        #region Sizes

        public static double Area(Size size)
        {
            if (size.IsEmpty) return 0;
            return size.Width * size.Height;
        }

        public static double Area(Rect rect)
        {
            if (rect.IsEmpty) return 0;
            return rect.Width * rect.Height;
        }

        /// <summary>
        /// Width over height; 1 when either side is zero.
        /// </summary>
        public static double Aspect(Size size)
        {
            if (Area(size) == 0) return 1;
            return size.Width / size.Height;
        }

        /// <summary>
        /// Scales the size up or down, keeping its aspect, until it just fits in bounds.
        /// </summary>
        public static Size Fit(Size size, Size bounds)
        {
            if (Area(size) == 0) return size;
            double scale = Math.Min(bounds.Width / size.Width, bounds.Height / size.Height);
            return new Size(size.Width * scale, size.Height * scale);
        }

        /// <summary>
        /// Scales the size down, keeping its aspect, when it is larger than limit.
        /// </summary>
        public static Size Limit(Size size, Size limit)
        {
            if (size.Width <= limit.Width && size.Height <= limit.Height) return size;
            return Fit(size, limit);
        }

        /// <summary>
        /// Rounds to whole pixels, at least one each way.
        /// </summary>
        public static Size SnapToPixels(Size size)
        {
            return new Size(Math.Max(1, Math.Round(size.Width)), Math.Max(1, Math.Round(size.Height)));
        }

        #endregion

        #region Visual tree and windows

        /// <summary>
        /// The element itself or its nearest visual ancestor of type T.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element as T;
        }

        /// <summary>
        /// Reads the real cursor position, as Mouse.GetPosition is not updated during DoDragDrop.
        /// </summary>
        public static ListViewItem GetContainerUnderCursor(ListView listView)
        {
            POINT cursor;
            GetCursorPos(out cursor);
            var hit = listView.InputHitTest(listView.PointFromScreen(new Point(cursor.X, cursor.Y))) as DependencyObject;
            return FindAncestor<ListViewItem>(hit);
        }

        struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out POINT point);

        public static bool? ShowDialog(Window owner, Window dialog)
        {
            if (owner != null && owner != dialog) dialog.Owner = owner;
            return dialog.ShowDialog();
        }

        #endregion

        #region Images

        public static BitmapSource CreateBitmapSource(System.Drawing.Image image)
        {
            if (image == null) return null;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Seek(0, SeekOrigin.Begin);
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// The date the picture was taken, from its metadata; null when it has none.
        /// </summary>
        public static DateTime? GetDateTaken(BitmapFrame frame)
        {
            var metadata = frame.Metadata as BitmapMetadata;
            DateTime taken;
            if (metadata == null || !DateTime.TryParse(metadata.DateTaken, CultureInfo.CurrentCulture, DateTimeStyles.None, out taken))
                return null;
            return taken;
        }

        #endregion

        #region Colors

        public static Color ToRgb(this Color color)
        {
            return Color.FromRgb(color.R, color.G, color.B);
        }

        public static Color ToArgb(this Color color, byte alpha)
        {
            return Color.FromArgb(alpha, color.R, color.G, color.B);
        }

        #endregion
    }
}
