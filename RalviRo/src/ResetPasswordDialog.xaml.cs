/*
 * Asks for an e-mail address and requests a password reset for it; the send button is enabled only
 * while the text parses as an address, and on failure the inputs are re-enabled for another try.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalviRo
{
	public partial class ResetPasswordDialog : Window
	{
		public ResetPasswordDialog()
		{
			InitializeComponent();
			textBoxEmail.Focus();
		}


		/// <summary>
		/// Parsed again on each read; null when the text is not a valid address.
		/// </summary>
		System.Net.Mail.MailAddress		MailAddress		{
			get {
				System.Net.Mail.MailAddress		_mail;
				Solratra.Common.TryParseMailAddress( textBoxEmail.Text, out _mail );
				return _mail;
			}
		}


		private void textBoxEmail_TextChanged( object sender, TextChangedEventArgs e )
		{
			buttonSend.IsEnabled = MailAddress != null;
		}

		private void OnSendNewPassword( object sender, RoutedEventArgs e )
		{
			textBoxEmail.IsEnabled	= false;
			buttonSend.IsEnabled	= false;

			if (AccountManager.ResetPassword( MailAddress )) {
				MessageBox.Show( "An e-mail has been sent to your address!" );
				DialogResult = true;
				return;
			}

			MessageBox.Show( @"Reset failed! The specified e-mail may not be registered." );
			textBoxEmail.IsEnabled	= true;
			buttonSend.IsEnabled	= true;
		}
	}
}
