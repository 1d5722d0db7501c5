using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solratra;

namespace RalviRo
{
    public partial class RenderableMediaViewer : UserControl
    {
        /// <summary>
        /// Initializes a new instance of RenderableMediaViewer
        /// </summary>
        public RenderableMediaViewer()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(VisualMediaViewer_Loaded);
            DataContextChanged += new DependencyPropertyChangedEventHandler(RenderableMediaViewer_DataContextChanged);
        }

        /// <summary>
        /// An image with Aspect below 0.5 gets a vertical scroll bar instead of being shrunk to fit
        /// the height; other media get the disabled bar back.
        /// </summary>
        void RenderableMediaViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Media is ImageMedia && (Media as ImageMedia).Aspect < 0.5)
                uiScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible; 
            else
                uiScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
        }

        void VisualMediaViewer_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateUI();
        }

        // Properties
        public RenderableMedia Media { get { return DataContext as RenderableMedia; } }

        #region User interface
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            // The image is treated as centred in uiGrid, so x and y are half the leftover space;
            // for example, grid width 800 and image width 600 give x = 100.
            double x = (uiGrid.ActualWidth - uiImage.ActualWidth) / 2;
            double y = (uiGrid.ActualHeight - uiImage.ActualHeight) / 2;

            // Capping each label at the image width keeps the overlays from spilling past the
            // image's sides.
            uiCaptured.MaxWidth = uiImage.ActualWidth;
            uiCopyright.MaxWidth = uiImage.ActualWidth;
            uiTitle.MaxWidth = uiImage.ActualWidth;
            uiText.MaxWidth = uiImage.ActualWidth;

            uiCaptured.SetValue(Canvas.LeftProperty, x);
            uiCaptured.SetValue(Canvas.TopProperty, uiImage.ActualHeight + y - uiCaptured.ActualHeight - uiCopyright.ActualHeight);

            uiCopyright.SetValue(Canvas.LeftProperty, x);
            uiCopyright.SetValue(Canvas.TopProperty, uiImage.ActualHeight + y - uiCopyright.ActualHeight);

            uiTitle.SetValue(Canvas.LeftProperty, x);
            uiTitle.SetValue(Canvas.TopProperty, y);

            uiText.SetValue(Canvas.LeftProperty, x);
            uiText.SetValue(Canvas.TopProperty, y + uiTitle.ActualHeight);
        }

        void OnLayoutUpdated(object sender, System.EventArgs e)
        {
            // This runs on every layout pass, so the positions use the latest ActualHeight of
            // labels whose text wraps.
            UpdateUI();
        }


        #endregion

        void OnNavigate(object sender, RoutedEventArgs e)
        {
            IActivatable activatable = Media as IActivatable;
            if (activatable != null && activatable.CanActivate)
            {
                // Only media that implement IActivatable and report CanActivate are started.
                Process.Start(activatable.GetActivatableInfo());
            }
        }

        void OnEdit(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && Media != null)
            {
                // The editor's owner is the window that hosts this control, so it stays modal over
                // that window.
                MediaEditorDialog dlg = new MediaEditorDialog(Media);
                dlg.Owner = Window.GetWindow(this);
                dlg.ShowDialog();
            }
        }
    }
}
