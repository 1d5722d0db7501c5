/*
 * Shows an exception's type, message and full text, then lets the user continue, close, or send a
 * report. Continue sets DialogResult true after advising a restart. Any other close asks once
 * whether to exit without saving. Send asks for an optional description and reports it together
 * with environment details through AccountManager.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RalviRo
{
    public partial class ErrorDialog : Window
    {
        /// <summary>
        /// May be null; the title and texts then keep their XAML defaults and Send stays disabled,
        /// which keeps SendError from reading a null exception.
        /// </summary>
        private Exception m_error;
        /// <summary>
        /// Becomes true after the first Closing event, so later close attempts skip the
        /// confirmation even if the first one was cancelled.
        /// </summary>
        private bool m_closing = false;

        public ErrorDialog(Exception error)
        {
            InitializeComponent();

            this.Closing += new System.ComponentModel.CancelEventHandler(ErrorDialog_Closing);

            m_error = error;

            if (m_error != null)
            {
                this.Title = "An error of type '" + m_error.GetType().FullName + "' has occured!";
                textBlockMessage.Text = m_error.Message;
                textBoxException.Text = m_error.ToString();
            }

            buttonSend.IsEnabled = (m_error != null);
        }

        private void ErrorDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_closing)
            {
                // A true DialogResult set by Continue closes the window without asking; otherwise,
                // answering No cancels the close.
                if (!(DialogResult ?? false) && MessageBox.Show("Exit RalviRo directly without saving any unsaved data?", "Exiting without saving", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                }
                m_closing = true;
            }
        }

        private void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            Solratra.PromptDialog diag = new Solratra.PromptDialog("Description", "Please provide a description of how the error occurred (optional):", "", true, null);
            diag.Owner = this;

            // Cancelling the prompt sends nothing. After OK, the button stays disabled even if
            // sending fails, so at most one report leaves this dialog.
            if (diag.ShowDialog() ?? false)
            {
                buttonSend.IsEnabled = false;
                SendError(diag.Value);
            }
        }

        private void SendError(string m)
        {
            try
            {
                // Builds a plain-text report made of the user's description, then app and runtime
                // details, then the exception type, message, any inner exception, and the full
                // exception text.
                string message = "";
                message += ("\nUser message: " + m);
                message += ("\n");
                message += ("\nApp: " + App.CurrentApp.AppName);
                message += ("\nVersion: " + App.CurrentApp.AppVersion);
                message += ("\nHasShutdownStarted: " + Environment.HasShutdownStarted);
                message += ("\nOSVersion: " + Environment.OSVersion);
                message += ("\nCLR Version: " + Environment.Version);
                message += ("\nWorkingSet: " + Environment.WorkingSet);
                message += ("\n");
                message += ("\nException Type: " + m_error.GetType().FullName);
                message += ("\nMessage: " + m_error.Message);
                if (m_error.InnerException != null)
                {
                    message += ("\nInnerException: " + m_error.InnerException.ToString());
                    message += ("\n");
                }
                message += ("\nException: " + m_error.ToString());

                bool result;
                // Logged-in users report through the authenticated contact call and everyone else
                // anonymously, both under the "EXCEPTION" category.
                if (AccountManager.Instance.IsAuthenticated)
                    result = AccountManager.ContactAuthenticated("EXCEPTION", message);
                else
                    result = AccountManager.ContactAnonymous("EXCEPTION", message);

                if (result)
                    {
                        MessageBox.Show(this, "Report sent successfully!");
                    }
                else
                {
                    MessageBox.Show(this, "Report could not be sent!");
                }
            }
            catch
            {
                // Any exception while building or sending is shown the same way as a false result.
                MessageBox.Show(this, "Report could not be sent!");
            }
        }

        /// <summary>
        /// Closes via DialogResult true, which lets the Closing handler skip its exit prompt.
        /// </summary>
        private void OnContinue(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("It is recommended that you restart the application as soon as possible.");
            this.DialogResult = true;
        }
    }
}
