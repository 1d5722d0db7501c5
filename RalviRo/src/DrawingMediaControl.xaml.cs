/*
 * Hosts an InkCanvas for drawing over the DrawingMedia taken from the DataContext, with toolbar
 * toggles for inking, erasing, selecting and, for ImageMedia, cropping. A middle-button drag
 * previews a pan, a Shift zoom or an Alt rotation through a render transform built from the press
 * point. On release that matrix is applied to the strokes themselves and the render transform is
 * reset. A left drag in crop mode builds a whole-pixel rectangle in image coordinates, shows it
 * live through the "crop" resource geometry and stores it in ImageMedia.CropRect on release.
 * Sliders and colour dialogs edit either the default pen or the selected strokes, with opacity
 * kept on a 0 to 10 scale.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Linq;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for DrawingMediaControl.xaml
    /// </summary>
    public partial class DrawingMediaControl : UserControl
    {
        /// <summary>
        /// Render transform on inkCanvas that shows a middle-button gesture as a preview until it
        /// is baked into the strokes.
        /// </summary>
        MatrixTransform m_transform = new MatrixTransform();
        /// <summary>
        /// Transform for the current drag. It is rebuilt from identity on every move relative to
        /// m_point, so it describes the whole gesture since the press rather than one step.
        /// </summary>
        Matrix m_matrix;
        /// <summary>
        /// Accumulated zoom. It is not reset after a gesture, so m_minScale and m_maxScale bound
        /// the total zoom across all Shift drags, not just one drag.
        /// </summary>
        double m_scale = 1;
        double m_maxScale = 10;
        double m_minScale = 0.1;
        /// <summary>
        /// Press position in gridRoot coordinates, used as the origin of every drag delta.
        /// </summary>
        Point m_point;
        /// <summary>
        /// Value of m_scale at the press; each move multiplies this rather than m_scale, so the
        /// zoom does not compound once per mouse event.
        /// </summary>
        double m_scaleBuffer;
        bool m_mouseDown;
        /// <summary>
        /// Crop rectangle in the image element's coordinates, truncated to whole pixels.
        /// </summary>
        Rect m_crop;
        /// <summary>
        /// Set while SelectionChanged pushes the selection's values into the sliders, so their
        /// ValueChanged handlers don't write those values back onto every selected stroke.
        /// </summary>
        bool m_ignoreValueChanged;

        public DrawingMediaControl()
        {
            InitializeComponent();
            inkCanvas.RenderTransform = m_transform;
        }

        /// <summary>
        /// Null when the DataContext is not a DrawingMedia.
        /// </summary>
        public DrawingMedia DrawingMedia { get { return DataContext as DrawingMedia; } }

        void inkCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(gridRoot);

            // Here image is the named image element. Crop dragging is handled only while the crop
            // toggle is on.
            if (buttonCrop.IsChecked == true && image != null)
            {
                if (m_mouseDown)
                {
                    Point imagePoint = gridRoot.TranslatePoint(p, image);
                    double left = m_crop.Left;
                    double top = m_crop.Top;
                    double width = m_crop.Width;
                    double height = m_crop.Height;
                    // Right is clamped between the crop's left edge and the image width. With left
                    // 100 and width 400, a pointer at 450 gives 400, and a pointer at 60 gives
                    // 100, which is zero width.
                    double right = imagePoint.X > left ? (imagePoint.X < image.Width ? imagePoint.X : image.Width) : left;
                    double bottom = imagePoint.Y > top ? (imagePoint.Y < image.Height ? imagePoint.Y : image.Height) : top;

                    // Holding Space moves the rectangle instead of resizing it. The size is kept,
                    // right and bottom become the new far corner, and left and top are clamped so
                    // the rectangle stays inside the image. With width 50, image width 400 and
                    // right 300, left becomes 250.
                    if (Keyboard.IsKeyDown(Key.Space))
                    {
                        left = right - width;
                        left = left < 0 ? 0 : (left > image.Width - width ? image.Width - width : left);
                        top = bottom - height;
                        top = top < 0 ? 0 : (top > image.Height - height ? image.Height - height : top);
                    }
                    else
                    {
                        width = right - left;
                        height = bottom - top;
                    }

                    // The int casts drop fractional pixels.
                    m_crop = new Rect((int)left, (int)top, (int)width, (int)height);

                    RectangleGeometry crop = Resources["crop"] as RectangleGeometry;

                    // A zero-area rectangle, such as a click without a drag, shows the full image
                    // in the preview geometry instead of an empty region.
                    if (CommonWpf.Area(m_crop) == 0)
                    {
                        crop.Rect = new Rect(new Point(0, 0), new Size(image.Width, image.Height));
                    }
                    else
                    {
                        crop.Rect = m_crop;
                    }
                }
            }
            else
            {
                // Pan, zoom and rotate apply only to media that is not ImageMedia. m_mouseDown is
                // set here only by a middle-button press.
                if (m_mouseDown && !(this.DrawingMedia is ImageMedia))
                {
                    Vector diff = p - m_point;

                    if (diff.Length > 0)
                    {
                        m_matrix = Matrix.Identity;

                        if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                        {
                            // Dragging down shrinks and dragging up enlarges. A drag 100 px down
                            // gives delta 0.9, so a press at scale 1 previews scale 0.9.
                            double delta = 1 - diff.Y / 1000;

                            m_scale = m_scaleBuffer * delta;

                            // When the limit is hit, delta is recomputed so the preview stops
                            // exactly at it. For example, a scale of 1 at the press and a drag 950
                            // px down give 0.05, which is clamped to 0.1 with delta 0.1.
                            if (m_scale < m_minScale)
                            {
                                m_scale = m_minScale;
                                delta = m_scale / m_scaleBuffer;
                            }
                            else if (m_scale > m_maxScale)
                            {
                                m_scale = m_maxScale;
                                delta = m_scale / m_scaleBuffer;
                            }

                            // Zoom and rotation both pivot on the centre of the canvas.
                            m_matrix.ScaleAt(delta, delta, inkCanvas.ActualWidth / 2, inkCanvas.ActualHeight / 2);
                        }
                        else if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
                        {
                            // Rotation is half a degree per horizontal pixel, so a drag 90 px
                            // right rotates 45 degrees.
                            m_matrix.RotateAt(diff.X / 2, inkCanvas.ActualWidth / 2, inkCanvas.ActualHeight / 2);
                        }
                        else
                        {
                            // Each move applies only one action, checked in the order Shift, then
                            // Alt. Changing modifiers in the middle of a drag replaces the preview
                            // with the other kind of transform.
                            m_matrix.Translate(diff.X, diff.Y);
                        }

                        m_transform.Matrix = m_matrix;
                    }
                }
            }
        }

        void inkCanvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Recorded for every button, so each drag measures from its own press point.
            m_point = e.GetPosition(gridRoot);

            if (buttonCrop.IsChecked == true)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    Point imagePoint = gridRoot.TranslatePoint(m_point, image);
                    // The crop starts with zero size at the press point, and MouseMove grows it
                    // from there.
                    m_crop = new Rect((int)imagePoint.X, (int)imagePoint.Y, 0, 0);

                    // Capture keeps MouseMove and MouseUp arriving at the canvas even when the
                    // pointer leaves it.
                    inkCanvas.CaptureMouse();
                    m_mouseDown = true;
                }
            }
            else
            {
                if (e.ChangedButton == MouseButton.Middle)
                {
                    m_scaleBuffer = m_scale;
                    inkCanvas.CaptureMouse();
                    m_mouseDown = true;
                }
            }
        }

        void inkCanvas_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (buttonCrop.IsChecked == true)
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    inkCanvas.ReleaseMouseCapture();
                    m_mouseDown = false;
                    // The crop reaches the media, which renders it; a zero-area crop clears it.
                    (DrawingMedia as ImageMedia).CropRect = m_crop;
                }
            }
            else
            {
                if (e.ChangedButton == MouseButton.Middle)
                {
                    inkCanvas.ReleaseMouseCapture();
                    
                    // An identity matrix means nothing moved, so the strokes are left untouched.
                    if (m_matrix != Matrix.Identity)
                    {
                        DrawingMedia.BeginUpdate();
                        // Bakes the previewed transform into the stroke points. Passing true also
                        // transforms the stylus tip, so stroke widths scale with the zoom.
                        inkCanvas.Strokes.Transform(m_matrix, true);
                        DrawingMedia.EndUpdate();
                        m_matrix = Matrix.Identity;
                        // The preview transform is cleared because the strokes now carry the
                        // change; keeping it would show them transformed twice.
                        m_transform.Matrix = m_matrix;
                        // Only the per-drag baseline is cleared; m_scale keeps the total zoom.
                        m_scaleBuffer = 0;
                    }

                    m_mouseDown = false;
                }
            }
        }

        void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            // Only Yes clears the strokes; No and Cancel both leave them in place.
            if (MessageBox.Show("Clear all strokes?", "Clearing", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                inkCanvas.Strokes.Clear();
            }
        }

        void buttonDraw_Checked(object sender, RoutedEventArgs e)
        {
            // Each tool's Checked handler unchecks the other three tools, so at most one tool is
            // active at a time.
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;
            buttonErase.IsChecked = false;
            buttonEdit.IsChecked = false;
            buttonCrop.IsChecked = false;
            panelDrawSettings.Visibility = System.Windows.Visibility.Visible;
        }

        void buttonDraw_Unchecked(object sender, RoutedEventArgs e)
        {
            panelDrawSettings.Visibility = System.Windows.Visibility.Collapsed;
        }

        void buttonErase_Checked(object sender, RoutedEventArgs e)
        {
            // While this mode is active, holding Ctrl switches it to point erasing through
            // UserControl_KeyDown.
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByStroke;
            buttonDraw.IsChecked = false;
            buttonEdit.IsChecked = false;
            buttonCrop.IsChecked = false;
        }

        void buttonEdit_Checked(object sender, RoutedEventArgs e)
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.Select;
            buttonDraw.IsChecked = false;
            buttonErase.IsChecked = false;
            buttonCrop.IsChecked = false;
        }

        void buttonCrop_Checked(object sender, RoutedEventArgs e)
        {
            // None stops the InkCanvas from inking or selecting, so left drags reach the crop
            // logic instead.
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
            buttonDraw.IsChecked = false;
            buttonErase.IsChecked = false;
            buttonEdit.IsChecked = false;
        }

        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Pen defaults are set before the slider values below, so the pen size and opacity
            // then arrive through the sliders' ValueChanged handlers whenever those values change.
            inkCanvas.DefaultDrawingAttributes.Color = Colors.Black;
            inkCanvas.DefaultDrawingAttributes.FitToCurve = true;
            inkCanvas.DefaultDrawingAttributes.IgnorePressure = true;
            inkCanvas.DefaultDrawingAttributes.StylusTip = StylusTip.Ellipse;
            inkCanvas.SelectionChanged += inkCanvas_SelectionChanged;

            var image = DrawingMedia as ImageMedia;

            if (image != null)
            {
                // For an image, the canvas is moved into gridImage and given the image's size, so
                // the strokes and the crop share the image's coordinate space.
                gridRoot.Children.Remove(inkCanvas);
                gridImage.Children.Add(inkCanvas);
                inkCanvas.Width = image.Width;
                inkCanvas.Height = image.Height;
                this.image.Width = image.Width;
                this.image.Height = image.Height;
                imageCropped.Width = image.Width;
                imageCropped.Height = image.Height;
                (Resources["crop"] as RectangleGeometry).Rect = image.CropRect;
                // The crop tool is shown only when the media is an ImageMedia.
                buttonCrop.Visibility = System.Windows.Visibility.Visible;

                // When Aspect is below 0.5, the vertical scroll bar is always shown.
                if (image.Aspect < 0.5)
                {
                    scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
            }

            // Starts in draw mode, which also shows the pen settings panel.
            buttonDraw.IsChecked = true;
            sliderPenSize.Value = 5;
            sliderPenOpacity.Value = 10;
        }

        void inkCanvas_SelectionChanged(object sender, EventArgs e)
        {
            StrokeCollection strokes = inkCanvas.GetSelectedStrokes();

            if (strokes.Count > 0)
            {
                // The panel shows the first stroke's values: the first distinct ToRgb colour, the
                // first width, and the first alpha rescaled to 0 to 10. For example, an alpha of
                // 255 gives 10, and 51 gives 2.
                var colors = strokes.Select(s => s.DrawingAttributes.Color.ToRgb()).Distinct();
                var color = colors.FirstOrDefault();
                var size = strokes.Select(s => s.DrawingAttributes.Width).FirstOrDefault();
                var opacity = (double)strokes.Select(s => s.DrawingAttributes.Color.A).FirstOrDefault() / 255d * 10d;

                m_ignoreValueChanged = true;

                comboBoxSelectionColor.Background = new SolidColorBrush(color);
                sliderSelectionPenSize.Value = size;
                sliderSelectionPenOpacity.Value = opacity;

                m_ignoreValueChanged = false;

                panelSelectionSettings.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                panelSelectionSettings.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        void button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press as handled on an already checked toggle stops the click from
            // unchecking it, so one tool stays selected.
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                e.Handled = true;
            }
        }

        void button_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Applies the same rule to keyboard activation.
            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked == true)
            {
                e.Handled = true;
            }
        }

        void sliderPenSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Width and height are kept equal so the elliptical tip stays round.
            inkCanvas.DefaultDrawingAttributes.Width = sliderPenSize.Value;
            inkCanvas.DefaultDrawingAttributes.Height = sliderPenSize.Value;
        }

        void sliderPenOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Maps the 0 to 10 slider onto alpha 0 to 255. A value of 5 gives 127.5, which is
            // truncated to 127.
            byte alpha = (byte)(sliderPenOpacity.Value / 10d * 0xff);
            Color color = inkCanvas.DefaultDrawingAttributes.Color.ToArgb(alpha);

            inkCanvas.DefaultDrawingAttributes.Color = color;
        }

        void sliderSelectionPenSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_ignoreValueChanged)
            {
                // Every selected stroke gets the slider width, even when the selected strokes had
                // different widths.
                foreach (var stroke in inkCanvas.GetSelectedStrokes())
                {
                    stroke.DrawingAttributes.Width = sliderSelectionPenSize.Value;
                    stroke.DrawingAttributes.Height = sliderSelectionPenSize.Value;
                }
            }
        }

        void sliderSelectionPenOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_ignoreValueChanged)
            {
                // Uses the same 0 to 10 to alpha mapping as the pen opacity slider.
                byte alpha = (byte)(sliderSelectionPenOpacity.Value / 10d * 0xff);

                foreach (var stroke in inkCanvas.GetSelectedStrokes())
                {
                    stroke.DrawingAttributes.Color = stroke.DrawingAttributes.Color.ToArgb(alpha);
                }
            }
        }

        void buttonBackground_Click(object sender, RoutedEventArgs e)
        {
            // The dialog opens on the current background colour, and Background changes only when
            // ShowDialog returns true.
            ColorPickerDialog dialog = new ColorPickerDialog(DrawingMedia.Background, false);
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                DrawingMedia.Background = dialog.Color;
            }
        }

        void comboBoxColor_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dialog = new ColorPickerDialog(inkCanvas.DefaultDrawingAttributes.Color, false);
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                // The chosen colour is combined with the alpha from the pen opacity slider.
                byte alpha = (byte)(sliderPenOpacity.Value / 10d * 0xff);
                inkCanvas.DefaultDrawingAttributes.Color = dialog.Color.ToArgb(alpha);
            }
        }

        void comboBoxSelectionColor_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the swatch colour that SelectionChanged or OnSelectColor last
            // set.
            ColorPickerDialog dialog = new ColorPickerDialog((comboBoxSelectionColor.Background as SolidColorBrush).Color, false);
            dialog.Owner = Window.GetWindow(this);

            if (dialog.ShowDialog() == true)
            {
                byte alpha = (byte)(sliderSelectionPenOpacity.Value / 10d * 0xff);
                Color color = dialog.Color.ToArgb(alpha);

                foreach (var stroke in inkCanvas.GetSelectedStrokes())
                {
                    stroke.DrawingAttributes.Color = color;
                }
            }
        }

        void panelControls_MouseEnter(object sender, MouseEventArgs e)
        {
            // On hover the panel becomes fully opaque within 10 ms; when the pointer leaves, it
            // fades to 0.1 over two seconds.
            DoubleAnimation animation = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(10)));
            panelControls.BeginAnimation(OpacityProperty, animation);
        }

        void panelControls_MouseLeave(object sender, MouseEventArgs e)
        {
            DoubleAnimation animation = new DoubleAnimation(0.1, new Duration(TimeSpan.FromSeconds(2)));
            panelControls.BeginAnimation(OpacityProperty, animation);
        }

        void OnSelectColor(object sender, RoutedEventArgs e)
        {
            // Swatch buttons use the pen opacity slider, not the selection slider. They update the
            // default pen, the selection swatch and all selected strokes together.
            byte alpha = (byte)(sliderPenOpacity.Value / 10d * 0xff);
            Color color = ((SolidColorBrush)((Button)sender).Background).Color.ToArgb(alpha);

            inkCanvas.DefaultDrawingAttributes.Color = color;
            
            comboBoxSelectionColor.Background = new SolidColorBrush(color);

            foreach (var stroke in inkCanvas.GetSelectedStrokes())
            {
                stroke.DrawingAttributes.Color = color;
            }
        }

        void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Holding Ctrl changes the current tool: the stroke eraser becomes the point eraser,
            // and ink becomes a highlighter.
            if (Common.IsFlagSet(Keyboard.Modifiers, ModifierKeys.Control) && inkCanvas.EditingMode == InkCanvasEditingMode.EraseByStroke)
            {
                inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;
            }
            else if (Common.IsFlagSet(Keyboard.Modifiers, ModifierKeys.Control) && inkCanvas.EditingMode == InkCanvasEditingMode.Ink)
            {
                inkCanvas.DefaultDrawingAttributes.IsHighlighter = true;
            }
        }

        void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any key, not only Ctrl, reverts both Ctrl modes.
            if (inkCanvas.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                inkCanvas.EditingMode = InkCanvasEditingMode.EraseByStroke;
            }
            else if (inkCanvas.EditingMode == InkCanvasEditingMode.Ink)
            {
                inkCanvas.DefaultDrawingAttributes.IsHighlighter = false;
            }
        }

        void gridImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // In crop mode, a left press on the image grid resets the preview geometry to the
            // whole image; m_crop itself is reset by inkCanvas_PreviewMouseDown.
            if (buttonCrop.IsChecked == true && e.ChangedButton == MouseButton.Left)
            {
                RectangleGeometry crop = Resources["crop"] as RectangleGeometry;
                crop.Rect = new Rect(new Point(0, 0), new Size(image.Width, image.Height));
            }
        }
    }
}
