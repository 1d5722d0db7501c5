/*
 * Shows a modal message box with a caller-supplied title, text, icon and one to three buttons, and
 * turns the click into a nullable bool. Show builds the window, turns off the application menu
 * while it is open and turns it back on in a finally block. The three click handlers set
 * DialogResult, and buttonNull also sets Cancelled so Show can tell Cancel from No.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for MessageBoxDialog.xaml
    /// </summary>
    public partial class MessageBoxDialog : Window
    {
        private MessageBoxDialog(string title, string message, MessageBoxButton buttons, ImageSource icon)
        {
            InitializeComponent();
            Title = title;
            textBlockMessage.Text = message;
            imageIcon.Source = icon;
            // Moves the info panel left by the icon's width plus 5, so a 32-wide icon gives a left
            // margin of -37.
            info.Margin = new Thickness(-icon.Width - 5, 0, 0, 0);

            switch (buttons)
            {
                case MessageBoxButton.OK:
                    // No content is set here, so this button keeps whatever label the markup gives
                    // it.
                    buttonTrue.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.OKCancel:
                    buttonTrue.Visibility = Visibility.Visible;
                    buttonTrue.Content = "OK";
                    buttonFalse.Visibility = Visibility.Visible;
                    buttonFalse.Content = "Cancel";
                    break;
                case MessageBoxButton.YesNo:
                    buttonTrue.Visibility = Visibility.Visible;
                    buttonTrue.Content = "Yes";
                    buttonFalse.Visibility = Visibility.Visible;
                    buttonFalse.Content = "No";
                    break;
                case MessageBoxButton.YesNoCancel:
                    buttonTrue.Visibility = Visibility.Visible;
                    buttonTrue.Content = "Yes";
                    buttonFalse.Visibility = Visibility.Visible;
                    buttonFalse.Content = "No";
                    buttonNull.Visibility = Visibility.Visible;
                    buttonNull.Content = "Cancel";
                    break;
            }
        }

        public static bool? Show(string title, string message, MessageBoxButton buttons, ImageSource icon)
        {
            try 
            {
                App.CurrentApp.IsMenuEnabled = false;
                var dialog = new MessageBoxDialog(title, message, buttons, icon);
                // Closing the window without pressing a button gives false here, the same as
                // buttonFalse.
                var result = dialog.ShowDialog() == true;

                switch (buttons)
                {
                    // OK returns true even when the window is closed some other way. OKCancel
                    // turns anything but OK into null, and YesNo returns the bool as it is.
                    // YesNoCancel uses Cancelled to return null for Cancel and false for No or a
                    // plain close.
                    case MessageBoxButton.OK:
                        return true;
                    case MessageBoxButton.OKCancel:
                        return result ? true : (bool?)null;
                    case MessageBoxButton.YesNo:
                        return result;
                    case MessageBoxButton.YesNoCancel:
                        return result ? true : dialog.Cancelled ? (bool?)null : false;
                }
                return null;
            }
            finally
            {
                App.CurrentApp.IsMenuEnabled = true;
            }
        }

        void buttonTrue_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        void buttonFalse_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        void buttonNull_Click(object sender, RoutedEventArgs e)
        {
            // Cancelled is set before DialogResult, which closes the window, so Show finds it set
            // once ShowDialog returns.
            Cancelled = true;
            DialogResult = false;
        }
        public bool Cancelled { get; private set; }
    }
}
