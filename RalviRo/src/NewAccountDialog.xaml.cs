/*
 * Collects the data for a new account: an invite code and username in invite-only mode, otherwise
 * an e-mail and username. Every text change re-runs validation, which enables the create button
 * only when the shown fields pass, and e-mail edits also propose a username derived from the
 * address. Creating calls the account manager and maps the returned flag set to a message, closing
 * the dialog with a true result on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalviRo
{
	public partial class NewAccountDialog : Window
	{
		public NewAccountDialog()
		{
			InitializeComponent();
			// Profile is stored as the DataContext and read back from it, so replacing the
			// DataContext elsewhere changes what Profile returns, and a context that is not a
			// UserProfile makes it null.
			Profile = new UserProfile();

			if (AccountManager.Instance.State.InvitesOnly) {
				textBlockInvitationInfo.Visibility = Visibility.Visible;
				blockInvite.Visibility		= Visibility.Visible;
				textBoxInvite.Focus();
			}
			else {
				blockEmail.Visibility		= Visibility.Visible;
				textBoxEmail.Focus();
			}
		}

		/// <summary>
		/// Parsed again on every read; null means the text is unparseable or rejected below, which
		/// keeps the create button disabled in e-mail mode.
		/// </summary>
		public System.Net.Mail.MailAddress	Email {
			get {
				System.Net.Mail.MailAddress		_mail;
				Solratra.Common.TryParseMailAddress( textBoxEmail.Text, out _mail );
				// reject addresses of the service's own domain
				if (_mail != null && string.Equals( _mail.Host, "service.example", StringComparison.OrdinalIgnoreCase ) )
					 return null;
				return _mail;
			}
		}

		public string	Username	=> textBoxUsername.Text;
		public string	InviteCode	=> textBoxInvite.Text;


		public UserProfile Profile {
			get { return DataContext as UserProfile; }
			private set { DataContext = value; }
		}





		/// <summary>
		/// Disables creation first, then checks the fields in order and stops at the first failure,
		/// leaving its message shown; only when all pass is the button re-enabled and the message
		/// cleared. In invite mode the code is checked with the password-format rule.
		/// </summary>
		private void ValidateCredentials()
		{
			buttonCreate.IsEnabled = false;

			// validity check of users input
			if (AccountManager.Instance.State.InvitesOnly)
			{
				if (!AccountManager.Instance.State.IsValidPassword( InviteCode ))
				{
					message.Text = "Invite code does not have the correct format!";
					return;
				}
			}
			else
			{
				if (Email == null)
				{
					message.Text = "E-mail does not have the correct format!";
					return;
				}
			}
			if (!AccountManager.Instance.State.IsValidUsername( Username ))
			{
				message.Text = "Username does not have the correct format!";
				return;
			}

			buttonCreate.IsEnabled = true;
			message.Text = string.Empty;

		}


		private void buttonCreate_Click( object sender, RoutedEventArgs e )
		{
			buttonCreate.IsEnabled	= false;
			settings.IsEnabled		= false;

			// request new account
			AccountServiceReference.NewAccountReturnCode status;


			if (AccountManager.Instance.State.InvitesOnly) {
				// In invite mode the invite code takes the argument position that the e-mail
				// address takes otherwise.
				status = AccountManager.CreateNewAccount( Username, InviteCode, Profile );			}
			else {
				status = AccountManager.CreateNewAccount( Username, Email.Address, Profile );
			}

			// success?
			if ((status & AccountServiceReference.NewAccountReturnCode.AccountCreatedSuccessfuly) == AccountServiceReference.NewAccountReturnCode.AccountCreatedSuccessfuly)
			{
				MessageBox.Show( this, "An e-mail has been sent with your password!" );

				DialogResult = true;
				return;
			}

			// failed!

			if ((status & AccountServiceReference.NewAccountReturnCode.EMailRejected) == AccountServiceReference.NewAccountReturnCode.EMailRejected) {

				// Failure flags are tested in a fixed order, so when several are set only the
				// first match is reported; AccountAllreadyExists only refines the e-mail and
				// username cases.
				if ((status & AccountServiceReference.NewAccountReturnCode.AccountAllreadyExists) == AccountServiceReference.NewAccountReturnCode.AccountAllreadyExists)
					MessageBox.Show( this, "An account with this e-mail allready exists!" );
				else 
					MessageBox.Show( this, "Invalid e-mail!" );

			}
			else
			if ((status & AccountServiceReference.NewAccountReturnCode.NameRejected) == AccountServiceReference.NewAccountReturnCode.NameRejected) {

				if ((status & AccountServiceReference.NewAccountReturnCode.AccountAllreadyExists) == AccountServiceReference.NewAccountReturnCode.AccountAllreadyExists)
					MessageBox.Show( this, "An account with this username allready exists!" );
				else
					MessageBox.Show( this, "Invalid username!" );

			}
			else
			if ((status & AccountServiceReference.NewAccountReturnCode.PasswordRejected) == AccountServiceReference.NewAccountReturnCode.PasswordRejected) {

				MessageBox.Show( this, "Invalid password!" );

			}
			else
			if ((status & AccountServiceReference.NewAccountReturnCode.NewAccountsRejected) == AccountServiceReference.NewAccountReturnCode.NewAccountsRejected) {

				MessageBox.Show( this, "New accounts disabled!" );

			}
			else
			if (Solratra.Common.IsFlagSet( status, AccountServiceReference.NewAccountReturnCode.InviteCodeRejected ))
			{
				MessageBox.Show( this, "This invite code is not valid!" );
			}
			else
			{
				MessageBox.Show( this, "Unknown Error!" );
			}

			// Controls are re-enabled only on failure, so the user can correct the input and
			// retry.
			settings.IsEnabled		= true;
			buttonCreate.IsEnabled	= true;
		}


		private void textBoxEmail_TextChanged( object sender, TextChangedEventArgs e )
		{
			ValidateCredentials();

			if (Email != null) {
				// Example: a local part Ab_Cd becomes ab.cd, which replaces the username only if
				// it passes the username rule; that assignment raises textBoxUsername_TextChanged
				// and revalidates.
				var u	= Solratra.Common.ReplaceAll( Email.User, "_", "." ).ToLower();
				if (AccountManager.Instance.State.IsValidUsername( u ))
					textBoxUsername.Text = u;
			}

		}

		private void textBoxUsername_TextChanged( object sender, TextChangedEventArgs e )
		{
			ValidateCredentials();
		}

		private void textBoxInvite_TextChanged( object sender, TextChangedEventArgs e )
		{
			ValidateCredentials();
		}
	}
}
