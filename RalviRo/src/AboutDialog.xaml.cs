/*
 * About window that shows the application version once loaded, opens clicked hyperlinks in the
 * system's default handler, and copies a contact address to the clipboard.
 */
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Documents;
using System.Diagnostics;
namespace RalviRo
{
	/// <summary>
	/// Interaction logic for AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : Window
	{
		public AboutDialog()
		{
			InitializeComponent();
			Loaded += new RoutedEventHandler(AboutDialog_Loaded);
		}

		void AboutDialog_Loaded(object sender, RoutedEventArgs e)
		{
			runVersion.Text = App.CurrentApp.AppVersion.ToString(3);
		}

		private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Hyperlink link = e.OriginalSource as Hyperlink;
			try
			{
				// Any failure to start the external handler is ignored.
				Process.Start(link.NavigateUri.AbsoluteUri);
			}
			catch
			{
			}
		}

		private void OnCopyMailToClipboard(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText("info@vendor.example");
		}

	}
}
