using System; using MelbeNix; using System.Windows; using System.Windows.Media; using Solratra;
using System.Windows.Media.Imaging;

namespace RalviRo
{
    public abstract class Media : Item
    {
        readonly DateTimeContainer m_captured;
        readonly StringContainer m_copyright;

        protected Media()
        {
            m_captured = new DateTimeContainer();
            m_copyright = new StringContainer();
            // The extra names are the derived properties computed from this value.
            Register("Captured", m_captured, typeof(Media), "IsCaptured", "CopyrightText", "CapturedString");
            Register("Copyright", m_copyright, typeof(Media), "IsCopyrighted", "CopyrightText");
        }

        public DateTime? Captured
        {
            get { return m_captured.Value; }
            set { m_captured.Value = value; }
        }
        public string CapturedString
        {
            get { return m_captured.ValueString; }
            // Setting goes through ValueStringWithExceptions rather than ValueString.
            set { m_captured.ValueStringWithExceptions = value; }
        }
        public bool IsCaptured
        {
            get { return Captured != null; }
        }
        public string Copyright
        {
            get { return m_copyright.Value; }
            set { m_copyright.Value = value; }
        }
        /// <summary>
        /// This is "©", the capture year, a space, then the holder. Without a capture date the year
        /// is empty, which leaves "© " followed by the holder. Without a holder the result is
        /// empty.
        /// </summary>
        public string CopyrightText
        {
            get
            {
                return IsCopyrighted ? string.Format("©{0} {1}", 
                    Captured != null ? Captured.Value.Year.ToString() : "",
                    Copyright) : "";
            }
        }
        public bool IsCopyrighted
        {
            get { return !string.IsNullOrEmpty(Copyright); }
        }
        /// <summary>
        /// Only content types starting with "image/" produce media, through ImageMedia. Any other
        /// type, or a null type, returns null.
        /// </summary>
        public static Media Create(IResourceProvider p, string resId)
        {
            Media media = null;
            string ct = p.GetContentType(resId);
            if (ct != null && ct.StartsWith("image/"))
            {
                media = ImageMedia.CreateImageMedia(p, resId);
            }
            return media;
        }
    }

    public abstract class RenderableMedia : Media, IRenderable
    {
        protected RenderableMedia()
        {
            Dirty += RenderableMedia_Dirty;
        }
        /// <summary>
        /// Subclasses can override InvalidateImageOnDirty to keep their cached bitmaps when the
        /// item changes.
        /// </summary>
        void RenderableMedia_Dirty(object sender, EventArgs e)
        {
            if (InvalidateImageOnDirty)
                InvalidateImage();
        }
        protected virtual bool InvalidateImageOnDirty{get{return true;}}
        /// <summary>
        /// All four caches are cleared together, and their change notifications make bound views
        /// fetch them again, which renders new bitmaps.
        /// </summary>
        public void InvalidateImage()
        {
            m_preview = null;
            m_thumbnail = null;
            m_fullSize = null;
            m_large = null;
            OnPropertyChanged("Preview");
            OnPropertyChanged("Thumbnail");
            OnPropertyChanged("Large");
            OnPropertyChanged("FullSize");
        }

        public virtual ImageFormats GetFormat()
        {
            return ImageFormats.Default;
        }
        public virtual bool HasAnythingToRender
        {
            get { return false; }
        }
        public virtual Size GetSize()
        {
            return new Size(0, 0);
        }
        public virtual void Render(DrawingContext dc)
        {
        }
        /// <summary>
        /// Id and Revision are joined with no separator.
        /// </summary>
        public virtual string GetHash()
        {
            return Id + Revision;
        }
        BitmapSource m_preview, m_thumbnail, m_large, m_fullSize;
        public System.Windows.Media.Imaging.BitmapSource Preview
        {
            get
            {
                // The bitmap is rendered on first read and cached until InvalidateImage runs.
                if (m_preview == null)
                {
                    m_preview = RenderImage(this, new Size(512, 1024));
                }
                return m_preview;
            }
        }
        public System.Windows.Media.Imaging.BitmapSource Thumbnail
        {
            get
            {
                if (m_thumbnail == null)
                {
                    m_thumbnail = RenderImage(this, new Size(256, 512));
                }
                return m_thumbnail;
            }
        }
        public System.Windows.Media.Imaging.BitmapSource Large
        {
            get
            {
                if (m_large == null)
                {
                    m_large = RenderImage(this, new Size(1024, 2048));
                }
                return m_large;
            }
        }
        public System.Windows.Media.Imaging.BitmapSource FullSize
        {
            get
            {
                if (m_fullSize == null)
                {
                    // This uses the default limit of 2048 by 8192.
                    m_fullSize = RenderImage(this);
                }
                return m_fullSize;
            }
        }
        static public BitmapSource RenderImage(IRenderable renderable)
	    {
	        return RenderImage(renderable, new Size(2048, 8192));
	    }
		/// <summary>
		/// Returns null when there is nothing to render. The drawing is scaled by the ratio of the
		/// limited width to the original width. For example, if Limit turns a width of 4000 into
		/// 1024, the scale is 0.256 on both axes. The bitmap takes its pixel size from the limited
		/// size, at 96 DPI.
		/// </summary>
		public static BitmapSource RenderImage(IRenderable renderable, Size limit)
        {
            BitmapSource bmp = null;
            if (renderable.HasAnythingToRender)
            {
                Size size = renderable.GetSize();
                CommonWpf.Aspect(size);
                double unscaled = size.Width;

                size = CommonWpf.Limit(size, limit); // Limit preview to a set size.
                double pvScale = size.Width / unscaled;

				DrawingVisual drw = new DrawingVisual();
                using (DrawingContext ctx = drw.RenderOpen())
                {
                    ctx.PushTransform(new ScaleTransform(pvScale, pvScale));
                    renderable.Render(ctx);
                    ctx.Pop();
                }

				bmp = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96d, 96d, PixelFormats.Default);
				(bmp as RenderTargetBitmap).Render(drw);
				// Freezing makes the bitmap immutable, so WPF lets it be used from threads other
				// than the one that created it.
				bmp.Freeze();
            }
            return bmp;
        }
    }
}
