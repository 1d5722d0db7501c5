/*
 * Draws two translucent lines, each two pixels wide, that cross at Position and span the adorned
 * element's full width and height. Setting Position redraws the crosshair, and hit testing is
 * turned off so the adorner never takes mouse input.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace RalviRo
{
    public class CursorAdorner : Adorner
    {
        Point m_point;
        Pen m_pen = new Pen(new SolidColorBrush(Color.FromArgb(50, 0, 0, 0)), 2);

        public CursorAdorner(UIElement element)
            : base(element)
        {
            IsHitTestVisible = false;
        }

        public Point Position
        {
            get { return m_point; }
            set
            {
                m_point = value;
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawLine(m_pen, new Point(Position.X, 0), new Point(Position.X, ActualHeight));
            dc.DrawLine(m_pen, new Point(0, Position.Y), new Point(ActualWidth, Position.Y));
        }
    }
}
