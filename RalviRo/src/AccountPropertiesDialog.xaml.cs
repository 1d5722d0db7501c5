/*
 * Shows account properties: it edits a cloned copy of the current profile and shows or hides
 * invitation controls from the account manager's state. The window follows StateChanged only while
 * it is open. Each change moves to the UI thread and then either refreshes visibility through
 * UpdateUI or, once AccountState is gone and no commit is running, ends the dialog with a false
 * result. OnOK saves under the m_committing flag, so a state change that arrives during the save
 * cannot close the window midway.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for AccountPropertiesDialog.xaml
    /// </summary>
    public partial class AccountPropertiesDialog : Window
    {
        // Fields
        bool m_committing = false;

        /// <summary>
        /// Initializes a new instance of AccountPropertiesDialog
        /// </summary>
        public AccountPropertiesDialog()
        {
            // Initialize fields
            NewProfile = AccountManager.Instance.Profile.Clone() as UserProfile;
            // This is set before InitializeComponent so that XAML bindings format numbers and
            // dates with the user's culture instead of the WPF default of en-US.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name);

            InitializeComponent();
            Loaded += new RoutedEventHandler(OnlineView_Loaded);
            Closed += new System.EventHandler(AccountView_Closed);
            AccountManager.Instance.StateChanged += new System.EventHandler(Instance_StateChanged);
        }

        // Properties
        public UserProfile NewProfile { get; private set; }

        #region User interface

        void AccountView_Closed(object sender, System.EventArgs e)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // constructor's handler and the singleton stops holding the closed window.
            AccountManager.Instance.StateChanged -= new System.EventHandler(Instance_StateChanged);
        }

        void Instance_StateChanged(object sender, System.EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Invoke is synchronous: the handler runs again on the UI thread with the same
                // arguments while the raising thread waits.
                Dispatcher.Invoke(new System.EventHandler(Instance_StateChanged), sender, e);
                return;
            }

            // Update UI
            if (AccountManager.Instance.AccountState != null)
                UpdateUI();

            // Reset authentication?
            else if (!m_committing)
                DialogResult = false;
        }

        void OnlineView_Loaded(object sender, RoutedEventArgs e)
        {
            // Bind to DataContext
            SetBinding(FrameworkElement.DataContextProperty, new Binding()
            {
                Source = AccountManager.Instance,
            });

            // Update UI
            UpdateUI();
        }

        void OnChangePassword(object sender, RoutedEventArgs e)
        {
            ChangePasswordDialog dlg = new ChangePasswordDialog();
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Refresh?
            if (e.Key == Key.F5)
                AccountManager.UpdateState();
        }

        void UpdateUI()
        {
            // Ensure main thread
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new System.Action(UpdateUI));
                return;
            }

            // Available
            if (AccountManager.Instance.AccountState != null)
            {
                // Show / Hide
                if (AccountManager.Instance.State.IsCreateNewAccountEnabled &&
                    AccountManager.Instance.State.InvitesOnly)
                {
                    // Invitation controls show only when new accounts can be created and only by
                    // invitation. The send button also needs at least one invite left, so
                    // InvitesLeft 0 collapses it while the regain button stays visible.
                    buttonSendInvitation.Visibility = AccountManager.Instance.AccountState.InvitesLeft > 0 ? 
                        Visibility.Visible : Visibility.Collapsed;
                    buttonRegainInvitations.Visibility = Visibility.Visible;
                    panelInvites.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the panel's layout space, so the window does
                    // not reflow when invites are off.
                    panelInvites.Visibility = Visibility.Hidden;
                }

                // Invited by
                panelInvitedBy.Visibility = string.IsNullOrEmpty(AccountManager.Instance.AccountState.InvitedBy) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Not available
            else
            {
                // Without account state, only the two buttons are hidden; the panels keep whatever
                // visibility they last had.
                buttonSendInvitation.Visibility = Visibility.Hidden;
                buttonRegainInvitations.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        void OnSendInvite(object sender, RoutedEventArgs e)
        {
            SendInviteDialog dlg = new SendInviteDialog();
            dlg.Owner = this;
            dlg.ShowDialog();
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            m_committing = true;
            try
            {
                // Update profile
                if (NewProfile.IsDirty)
                {
                    // A failed save leaves DialogResult unset, so the window stays open for a
                    // retry unless the finally block finds the session no longer authenticated.
                    if (AccountManager.SaveProfile(NewProfile)) // Synchronously
                        DialogResult = true;
                    else
                        MessageBox.Show(this, "Failed saving profile!");
                }
                else
                    DialogResult = true;
            }
            finally
            {
                // The flag is cleared first so that later StateChanged events can end the dialog
                // again. If authentication was lost during the commit, the result is forced to
                // false even after a successful save.
                m_committing = false;

                // Committed or reauthenticated?
                if (!AccountManager.Instance.IsAuthenticated)
                    DialogResult = false;
            }
        }

        void OnRegainInvitations(object sender, RoutedEventArgs e)
        {
            // Confirm
            if (MessageBox.Show("Regain all unanswered invitations?", "Regaining invitations",
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // RegainInvitations returns the count shown; for example, 3 gives "3 invite(s) was
                // regained!".
                MessageBox.Show(string.Format("{0} invite(s) was regained!", AccountManager.RegainInvitations()));
            }
        }
    }
}
