namespace RalviRo
{
  using MelbeNix;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  /// <summary>
  /// Interaction logic for SketchControl.xaml
  /// </summary>
  public partial class SketchControl : UserControl 
  {
    public SketchControl() 
    {
      InitializeComponent();
    }
    public Sketch Sketch {
      get { return DataContext as Sketch;}
      set { DataContext = value;}
    }
    Point m_mouseDownPoint;
    double m_mouseDownHeight = 0;

    private void splitter1_MouseDown(object sender, MouseButtonEventArgs e) {
      if (e.ChangedButton == MouseButton.Left) {
        if (e.ClickCount == 2) {
          // A double-click flips the button, and its Checked/Unchecked handler collapses or shows
          // panelTabs.
          splitterButton1.IsChecked = !splitterButton1.IsChecked;
        } else {
          m_mouseDownPoint = e.GetPosition(dockPanel);
          m_mouseDownHeight = panelTabs.ActualHeight;
          Cursor = Cursors.SizeNS;
          // Capturing keeps MouseMove arriving while the pointer leaves the thin bar mid-drag.
          splitter1.CaptureMouse();
        }
      }
    }

    private void splitter1_MouseMove(object sender, MouseEventArgs e) {
      if (e.LeftButton == MouseButtonState.Pressed) {
        var pt = e.GetPosition(dockPanel);
        var dif = pt - m_mouseDownPoint;
        var newHeight = m_mouseDownHeight + dif.Y;
        // 30 is the splitter bar height from the XAML, so other is the height left for the title
        // box and the drawing below it.
        var other = dockPanel.ActualHeight - 30 - newHeight;
        const double minOther = 50;
        if (other < minOther) { // limit resizing
          newHeight -= minOther - other;
        }
        // Drags while collapsed leave the stored height untouched.
        if (panelTabs.Visibility == Visibility.Visible) {
          panelTabs.Height = newHeight > 0 ? newHeight : 0;
        }
      }
    }
    private void splitter1_MouseUp(object sender, MouseButtonEventArgs e) {
      splitter1.ReleaseMouseCapture();
      Cursor = Cursors.Arrow;
    }

    private void splitterButton1_IsCheckedChanged(object sender, RoutedEventArgs e) {
      panelTabs.Visibility = splitterButton1.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
    }

    private void dockPanel_SizeChanged(object sender, SizeChangedEventArgs e) {
      // 30 is the splitter bar height; e.g. 330 tall gives (330 - 30) / 3 = 100.
      var newHeight = (dockPanel.ActualHeight - 30) / 3; // three splits
      if (newHeight > 0) {
        panelTabs.Height = newHeight;
      }
    }

  }
}
