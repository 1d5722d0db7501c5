/*
 * Lets the user enter a receiver address and a message, then sends an invitation through
 * AccountManager. Each edit of the receiver box runs Validate, which turns on Send only for an
 * address that parses, is not on the excluded host and differs from the account's own e-mail.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Solratra;
using System.Net.Mail;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for SendInviteDialog.xaml
    /// </summary>
    public partial class SendInviteDialog : Window
    {
        public SendInviteDialog()
        {
            InitializeComponent();
            textBoxReceiver.Focus();
        }

        public MailAddress Email
        {
            get
            {
                MailAddress email;
                Common.TryParseMailAddress(textBoxReceiver.Text, out email);
                // An address on this host is treated as invalid, so Email is null and Send stays
                // off.
                if(email != null && email.Host == "ourcompany.example")
                    return null;
                else
                    return email;
            }
        }

        void OnSend(object sender, RoutedEventArgs e)
        {
            buttonSend.IsEnabled = false;   // Prevent spamming!
            if (AccountManager.SendInvitation(Email, textBoxMessage.Text))
            {
                MessageBox.Show(this, "Invitation has been sent!");
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(this, "Could not send invitation! (This e-mail may allready be registered)");
                // The button is turned back on only when sending fails. On success, DialogResult
                // closes the dialog instead.
                buttonSend.IsEnabled = true;
            }
        }
        void Validate()
        {
            buttonSend.IsEnabled = Email != null && !Email.Equals(AccountManager.Instance.AccountState.Email);
        }
        private void textBoxReceiver_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();

        }
    }
}
