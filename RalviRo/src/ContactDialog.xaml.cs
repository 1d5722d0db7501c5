/*
 * Contact form window: it pings the server and reveals the form only when the ping succeeds, while
 * a failed ping reports the problem and closes the window. The ping results arrive through two
 * AccountManager events, which are subscribed in the constructor and removed on Closed, and each
 * handler runs itself again on the UI thread. Sending uses the authenticated contact call when
 * logged in and the anonymous one otherwise.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for ContactDialog.xaml
    /// </summary>
    public partial class ContactDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of ContactDialog
        /// </summary>
        public ContactDialog()
        {
            InitializeComponent();

            // Register for events
            Loaded += new RoutedEventHandler(ContactDialog_Loaded);
            Closed += new EventHandler(ContactDialog_Closed);
            AccountManager.Instance.AsyncPingSucceeded += new Action(Instance_AsyncPingSucceeded);
            AccountManager.Instance.AsyncPingFailed += new Action(Instance_AsyncPingFailed);
        }

        void ContactDialog_Closed(object sender, EventArgs e)
        {
            AccountManager.Instance.AsyncPingSucceeded -= new Action(Instance_AsyncPingSucceeded);
            AccountManager.Instance.AsyncPingFailed -= new Action(Instance_AsyncPingFailed);
        }

        void ContactDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The ping starts after loading, so the result handlers find progressBar and
            // contactForm already built.
            AccountManager.BeginPing();
        }

        void Instance_AsyncPingFailed()
        {
            // Ensure main thread
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke blocks the raising thread until the message box is dismissed and the
                // window has closed.
                this.Dispatcher.Invoke(new Action(Instance_AsyncPingFailed));
                return;
            }

            // Update UI
            MessageBox.Show("The server is not responding! Internet access may be unavailable or the server is offline. Please try again later.");
            Close();
        }

        void Instance_AsyncPingSucceeded()
        {
            // Ensure main thread
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(Instance_AsyncPingSucceeded));
                return;
            }

            // Update UI
            progressBar.Visibility = Visibility.Collapsed;
            contactForm.Visibility = Visibility.Visible;
        }

        void textBoxMessage_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        void Validate()
        {
            // Any non-empty text, whitespace included, enables Send; the topic in comboBoxAbout
            // plays no part.
            buttonSend.IsEnabled = !string.IsNullOrEmpty(textBoxMessage.Text);
        }

        #region UI events
        /// <summary>
        /// Called when user clicks send.
        /// </summary>
        void OnSendClicked(object sender, RoutedEventArgs e)
        {
            // Login needed?
            if (!AccountManager.Instance.IsAuthenticated &&
                MessageBox.Show("You need to be logged in to receive a respons. Do you want to login now?",
                    "Login", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // If the user declines the prompt or the login does not complete, the code falls
                // through to the anonymous send below rather than cancelling.
                App.CurrentApp.ShowLoginDialog();
            }

            bool success;

            // Authenticated?
            if (AccountManager.Instance.IsAuthenticated)
            {
                // IsAuthenticated is read again here, so a login made just above switches this
                // send to the authenticated call.
                success = AccountManager.ContactAuthenticated(comboBoxAbout.Text, textBoxMessage.Text);
            }
            else
            {
                success = AccountManager.ContactAnonymous(
                    comboBoxAbout.Text,
                    textBoxMessage.Text);
            }

            // Report
            if (success)
            {
                MessageBox.Show("Message sent successfully!");
                DialogResult = true;
            }
            else
            {
                // DialogResult stays unset on failure, which leaves the form open with its text so
                // the user can retry.
                MessageBox.Show("Message could not be sent! Please try again later.");
            }
        }
        #endregion
    }
}
