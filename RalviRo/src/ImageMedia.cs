/*
 * Describes a raster image held as a resource of an IResourceProvider, with recorded pixel size,
 * format, an optional crop and ink annotations from DrawingMedia. CreateImageMedia decodes the
 * resource once to fill in size, format and metadata. Render later fetches the bitmap again
 * through Source and GetImage, then paints the background, the image and the strokes, shifted by
 * the crop when one is set. The reported size is the crop size when cropped, otherwise Width by
 * Height.
 */
using System;
using System.Net.Mime;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Solratra;
using MelbeNix;
using System.IO;

namespace RalviRo
{
	[ElementType(Name="Image Media", ElementName="ImageMedia")]
	public class ImageMedia : DrawingMedia
	{
		public const int HIGH_RES = 1310720;
		public const int MID_RES = 786432;
		public const int LOW_RES = 307200;

		readonly EnumContainer<ImageFormats> m_format;
		readonly Int32Container m_width;
		readonly Int32Container m_height;
		readonly ResourceLink m_imageRes;
		readonly RectContainer m_crop;

		public ImageMedia() :
			base(Colors.White)
		{
			m_format = new EnumContainer<ImageFormats>(ImageFormats.Undefined);
			m_width = new Int32Container();
			m_height = new Int32Container();
			m_imageRes = new ResourceLink();
			m_crop= new RectContainer();
			Register("Format", m_format, typeof(ImageMedia));
			Register("Width", m_width, typeof(ImageMedia));
			Register("Height", m_height, typeof(ImageMedia));
			Register("Resource", m_imageRes, typeof(ImageMedia), "ImageRes");
			Register("Crop", m_crop, typeof(ImageMedia));
		}
		public ImageFormats Format
		{
			get { return m_format.Value; }
			set { m_format.Value = value; }
		}
		/// <summary>
		/// Width over height, so 800 by 600 gives about 1.333. Falls back to 1 when either side is
		/// zero or negative.
		/// </summary>
		public double Aspect { get { return Width <= 0 || Height <= 0 ? 1 : (double)Width / Height; } }
		public int Width
		{
			get { return m_width.Value ?? 0; }
			set { m_width.Value = value; }
		}
		public int Height
		{
			get { return m_height.Value ?? 0; }
			set { m_height.Value = value; }
		}
		public Rect CropRect
		{
			// With no stored crop, the getter returns the full Width by Height rect, because
			// GetSize then ignores Crop. The setter stores null when CommonWpf.Area reports 0,
			// while Crop below stores any value as given.
			get { return m_crop.Value ?? new Rect(new Point(), this.GetSize()); }
			set { m_crop.Value = CommonWpf.Area(value) == 0 ? (Rect?)null : value; }
		}
		public Rect? Crop
		{
			get { return m_crop.Value; }
			set { m_crop.Value = value; }
		}
		public string ImageRes
		{
			get { return m_imageRes.Value; }
			set { m_imageRes.Value = value; }
		}
		/// <summary>
		/// Each read calls GetImage anew. When the root context is not an IResourceProvider it
		/// yields null, and Render then draws only an outline.
		/// </summary>
		public BitmapFrame Source { get { return GetImage((Root.Context as IResourceProvider), ImageRes); } }
		public static BitmapFrame GetImage(IResourceProvider p, string id)
		{
			if (p == null || !p.ContainsResource(id) || !p.GetContentType(id).StartsWith("image")) return null;
			// The trailing separator stops the prefix test below from accepting a sibling folder
			// whose name merely begins with the temp folder's name.
			string tempDir = Path.GetFullPath(Path.GetTempPath());
			if (!tempDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				tempDir += Path.DirectorySeparatorChar;
			string fileName = Path.GetFullPath(Path.Combine(tempDir, id));
			// An id that resolves outside the temp folder, for example through "..", is decoded
			// from memory and never written to disk.
			if (!fileName.StartsWith(tempDir, StringComparison.OrdinalIgnoreCase))
				return BitmapFrame.Create(new MemoryStream(p.GetResource(id)), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
			// A file already present is reused, so the resource is written only on the first call
			// for that id. OnLoad reads the whole image during Create.
			if (!File.Exists(fileName))
				File.WriteAllBytes(fileName, p.GetResource(id));
            return BitmapFrame.Create(new Uri(fileName), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
		}

		public bool HasAnnotations { get { return Strokes != null && Strokes.Count > 0; } }


		/// <summary>
		/// Unlike DrawingMedia, strokes are ignored here: any image with a positive size counts,
		/// even when no bitmap can be loaded.
		/// </summary>
		public override bool HasAnythingToRender { get { return CommonWpf.Area(GetSize()) > 0; } }
		/// <summary>
		/// A stored crop takes precedence over Width and Height.
		/// </summary>
		public override Size GetSize() { return Crop != null ? Crop.Value.Size : new Size(Width, Height); }
		public override ImageFormats GetFormat() { return Format; }
		public override void Render(DrawingContext dc)
		{
			// Every exception in the body is swallowed. A failed draw keeps whatever was painted
			// so far and never reaches the caller.
			try
			{
				Rect r = new Rect(new Point(), GetSize());
				dc.DrawRectangle(new SolidColorBrush(Background), null, r);
                Pen pen;
				if (Source != null)
				{
					if (Crop != null)
					{
						// Shifting by the crop's top-left and drawing the full bitmap at its pixel
						// size places the crop region at the origin. Strokes are drawn inside the
						// same transform, so they stay in image coordinates.
						dc.PushTransform(new TranslateTransform(-Crop.Value.Left, -Crop.Value.Top));
						dc.DrawImage(Source, new Rect(0, 0, Source.PixelWidth, Source.PixelHeight));
						if (HasAnnotations) Strokes.Draw(dc);
						dc.Pop();
					}
					else
					{
						dc.DrawImage(Source, r);
						if (HasAnnotations) Strokes.Draw(dc);
					}
				}
				else
				{
					// Without a bitmap, an outline marks the area using a pen 0.5% of the width,
					// for example 4 for an 800-wide image.
					pen = new Pen(Brushes.Black, r.Width * 0.005);
					dc.DrawRectangle(null, pen, r);
				}
			}
			catch { }
		}

		
		/// <summary>
		/// Wildcard patterns for the accepted image file extensions.
		/// </summary>
		public static string[] ImageFileTypes = new string[] { "*.jpg", "*.jpeg", "*.gif", "*.png", "*.bmp" };

		public static ImageMedia CreateImageMedia(IResourceProvider p, string resId)
		{
			return CreateImageMedia<ImageMedia>(p, resId);
		}
		public static T CreateImageMedia<T>(IResourceProvider p, string resId) where T : ImageMedia, new()
		{
			T m = new T();
			// Format comes from the resource's content type, while Width and Height come from the
			// decoded pixel size.
			string type = p.GetContentType(resId);
			BitmapFrame bm = GetImage(p, resId);
			m.BeginInit();
			m.Width = bm.PixelWidth;
			m.Height = bm.PixelHeight;
			m.Format = ImageFormat.GetImageFormat(type);
			m.ImageRes = resId;
			BitmapMetadata meta = bm.Metadata as BitmapMetadata;
			if (meta != null)
			{
				// A NotSupportedException while reading metadata is ignored. Fields assigned
				// before it keep their values, and the rest stay unset.
				try
				{
					m.Captured = CommonWpf.GetDateTaken(bm);
					m.Copyright = meta.Copyright;
					m.Title = meta.Title;
					m.Text = meta.Comment;
				}
				catch (NotSupportedException) { }
			}
			m.EndInit();
			return m;
		}
	}
}
