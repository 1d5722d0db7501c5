/*
 * Lets a logged-in user change their password. Each edit in any of the three password boxes reruns
 * Validate, which unlocks the fields in order. The new-password box opens only once the current
 * password hashes to the stored passcode. The repeat box opens only once the new password passes
 * the rules, and the Change button only once the repeat matches. OnChange then sends both hashes
 * to AccountManager.ChangePasscode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialog.xaml
    /// </summary>
    public partial class ChangePasswordDialog : Window
    {
        /// <summary>
        /// Focus starts in the current-password box, the first field the validation chain checks.
        /// </summary>
        public ChangePasswordDialog()
        {
            InitializeComponent();
            textBoxCurrentPassword.Focus();
        }

        /// <summary>
        /// The button is disabled first so repeated clicks cannot start a second change, and it is
        /// re-enabled only on failure; on success, setting DialogResult closes the dialog.
        /// </summary>
        private void OnChange(object sender, RoutedEventArgs e)
        {
            buttonChange.IsEnabled = false;
            // Both passwords are hashed with the stripped username, so ChangePasscode receives
            // only hashes, never the plain passwords.
            string currentHash = Common.GenerateHash(textBoxCurrentPassword.Password, AccountManager.Instance.AccountState.StrippedUsername);
            string newHash = Common.GenerateHash(textBoxNewPassword.Password, AccountManager.Instance.AccountState.StrippedUsername);
            if (AccountManager.ChangePasscode(currentHash, newHash))
            {
                MessageBox.Show(this, "Password changed successfuly!");
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(this, "Password could not be changed!");
                buttonChange.IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets every field to disabled and clears the message, then walks the checks in order
        /// and returns at the first failure, so only the stage reached is unlocked. For example, a
        /// correct current password plus a new password that fails IsValidPassword leaves the new
        /// box enabled, keeps the repeat box and button disabled, and shows "New password is not
        /// valid!".
        /// </summary>
        void Validate()
        {
            textBoxNewPassword.IsEnabled = false;
            textBoxRepeatNewPassword.IsEnabled = false;
            buttonChange.IsEnabled = false;
            textBlockInfo.Text = "";

            // An empty current password leaves everything disabled with no message.
            if (!string.IsNullOrEmpty(textBoxCurrentPassword.Password))
            {
                string currentHash = Common.GenerateHash(textBoxCurrentPassword.Password, AccountManager.Instance.AccountState.StrippedUsername);
                // The old password is checked locally against the stored passcode hash, before any
                // change request is made.
                if (string.Equals(currentHash, AccountManager.Instance.AccountState.Passcode))
                {
                    textBoxNewPassword.IsEnabled = true;
                    if (!string.IsNullOrEmpty(textBoxNewPassword.Password))
                    {
                        if (!AccountManager.Instance.State.IsValidPassword(textBoxNewPassword.Password))
                        {
                            textBlockInfo.Text = "New password is not valid!";
                            return;
                        }
                        // This compares the plain strings exactly and case-sensitively.
                        if (textBoxNewPassword.Password == textBoxCurrentPassword.Password)
                        {
                            textBlockInfo.Text = "Same password as before!";
                            return;
                        }
                        // Both sides pass through Strip and are compared ignoring case, so a
                        // password that matches the username except in letter case is still
                        // rejected.
                        if (string.Equals(AccountState.Strip(textBoxNewPassword.Password), AccountManager.Instance.AccountState.StrippedUsername, StringComparison.InvariantCultureIgnoreCase))
                        {
                            textBlockInfo.Text = "Can't use same password as username!";
                            return;
                        }
                        textBoxRepeatNewPassword.IsEnabled = true;
                        if (!string.IsNullOrEmpty(textBoxRepeatNewPassword.Password))
                        {
                            if (string.Equals(textBoxRepeatNewPassword.Password, textBoxNewPassword.Password))
                            {
                                buttonChange.IsEnabled = true;
                            }
                            else
                            {
                                textBlockInfo.Text = "Repeated password does not match the first!";
                            }
                        }
                    }
                }
                else
                {
                    textBlockInfo.Text = "Old password is not correct!";
                }
            }
        }

        /// <summary>
        /// All three handlers rerun the full Validate, so editing an earlier box re-locks later
        /// stages once it no longer passes.
        /// </summary>
        private void textBoxCurrentPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Validate();
        }

        private void textBoxNewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Validate();
        }

        private void textBoxRepeatNewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            Validate();
        }
    }
}
