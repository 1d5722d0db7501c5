/*
 * Renders ink strokes over a solid background colour. Its size comes from the strokes' bounding
 * box, passed through CommonWpf.Fit with a 2048 by 2048 limit, and Render scales and shifts the
 * strokes so that box fills the reported size.
 */
using Solratra;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows;
using System.Net.Mime;
using MelbeNix;

namespace RalviRo
{
	[ElementType(Name = "Drawing Media", ElementName = "DrawingMedia")]
	public class DrawingMedia : RenderableMedia
	{
		/// <summary>
		/// The default background is transparent; ImageMedia passes white instead.
		/// </summary>
		public DrawingMedia() : this(Colors.Transparent) { }

		readonly ColorContainer m_background = new ColorContainer();
		readonly StrokeCollectionContainer m_strokes = new StrokeCollectionContainer();
		public DrawingMedia(Color background)
		{
			m_background.Value = background;
			m_strokes.Value = new StrokeCollection();

			Register("Background", m_background, typeof(DrawingMedia));
			Register("Strokes", m_strokes, typeof(DrawingMedia));
		}

		public StrokeCollection Strokes { get { return m_strokes.Value; } set { m_strokes.Value = value; } }
		public Color Background
		{
			get { return m_background.Value ?? Colors.Transparent; }
			set { m_background.Value = value; }
		}

		public override bool HasAnythingToRender { get { return Strokes != null && Strokes.Count > 0; } }
		public override Size GetSize()
		{
			return CommonWpf.Fit(Strokes.GetBounds().Size, new Size(2048, 2048));
		}
		public override void Render(DrawingContext dc)
		{
			if (Strokes != null)
			{
				Size siz = GetSize();
				Rect targetBounds = Strokes.GetBounds();
				// The scale is uniform and taken from the width ratio. Stroke bounds 100 wide at
				// (10,20) with a reported width of 200 give a scale of 2.
				double scale = siz.Width / targetBounds.Width;
				dc.PushTransform(new ScaleTransform(scale, scale));
				dc.DrawRectangle(new SolidColorBrush(Background), null, new Rect(0, 0, targetBounds.Width, targetBounds.Height));
				// The translate is pushed inside the scale, so stroke point (10,20) maps to the
				// origin. That lines the strokes up with the background rectangle already drawn at
				// 0,0.
				dc.PushTransform(new TranslateTransform(-targetBounds.Left, -targetBounds.Top));
				Strokes.Draw(dc);
				// The two pops undo the translate and then the scale, leaving dc as it was.
				dc.Pop();
				dc.Pop();
			}
		}


		public override ImageFormats GetFormat() { return ImageFormats.XamlCanvas; }
	}
}
