/*
 * Shows the given media object through data binding by making it the window's data context; OK
 * closes the dialog with a true result.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalviRo {
    /// <summary>
    /// Interaction logic for MediaPropertiesDialog.xaml
    /// </summary>
    public partial class MediaPropertiesDialog : Window {

        public MediaPropertiesDialog(Media media) {
            InitializeComponent();
            this.DataContext = media;
        }

        private void OnOK(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
