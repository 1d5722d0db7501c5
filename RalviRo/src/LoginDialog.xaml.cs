/*
 * A WPF modal dialog that collects a username and password and logs in through the shared
 * AccountManager singleton. On load it fills in the last username, puts a placeholder in the
 * password box if a hash is cached for that name, and starts a server ping. The ping events may
 * arrive off the UI thread, so they are moved onto the Dispatcher, then either close the dialog
 * with false or refresh the login button. Login picks which hash to send, calls
 * AccountManager.Login synchronously, and on success may cache the hash and sets DialogResult
 * true.
 */
namespace RalviRo {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using Solratra;

    public partial class LoginDialog : Window {
        /// <summary>
        /// When false, the username box is disabled and a newly created account does not overwrite
        /// the username.
        /// </summary>
        bool m_canChangeUsername;

        /// <summary>
        /// Defaults to letting the user edit the username.
        /// </summary>
        public LoginDialog() : this(true) { }

        public LoginDialog(bool canChangeUsername) {
            this.m_canChangeUsername = canChangeUsername;
            // Set before InitializeComponent so the elements it builds inherit the current
            // culture's language.
            this.Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);
            InitializeComponent();

            if (!this.m_canChangeUsername) {
                this.textBoxUsername.IsEnabled = false;
            }

            Loaded += OnlineView_Loaded;
            Closed += AccountView_Closed;
            // These handlers stay on the singleton until AccountView_Closed removes them, so a
            // closed dialog stops reacting to ping results.
            AccountManager.Instance.AsyncPingSucceeded += Instance_AsyncPingSucceeded;
            AccountManager.Instance.AsyncPingFailed += Instance_AsyncPingFailed;
        }

        private void AccountView_Closed(object sender, EventArgs e) {
            AccountManager.Instance.AsyncPingSucceeded -= Instance_AsyncPingSucceeded;
            AccountManager.Instance.AsyncPingFailed -= Instance_AsyncPingFailed;
        }

        private void Instance_AsyncPingFailed() {
            // If called on a worker thread, it runs itself again synchronously on the UI thread
            // and the worker call returns.
            if (!Dispatcher.CheckAccess()) {
                Dispatcher.Invoke(new Action(Instance_AsyncPingFailed));
                return;
            }

            MessageBox.Show(this, "The server is not responding! Internet access may be unavailable or the server is offline.");
            // Setting DialogResult closes the dialog; WPF only allows this when the window was
            // opened with ShowDialog.
            this.DialogResult = false;
        }

        private void Instance_AsyncPingSucceeded() {
            if (!Dispatcher.CheckAccess()) {
                Dispatcher.Invoke(new Action(Instance_AsyncPingSucceeded));
                return;
            }

            // The button is refreshed first, because HasState may only now be true.
            UpdateLoginButton();

            if (!AccountManager.Instance.State.IsLoginEnabled) {
                MessageBox.Show(this, "Login has been disabled for the moment. Please try again later.");
                this.DialogResult = false;
                return;
            }
        }

        void OnlineView_Loaded(object sender, RoutedEventArgs e) {
            this.textBoxUsername.Focus();

            if (!string.IsNullOrEmpty(App.CurrentApp.Settings.LastUsername)) {
                this.textBoxUsername.Text = App.CurrentApp.Settings.LastUsername;
                this.passwordBoxPassword.Focus();
            }

            // The literal "password" is a marker that Login reads as "use the cached hash"; the
            // hash itself never goes into the box.
            if (!string.IsNullOrEmpty(App.CurrentApp.Settings.GetCachedPassword(this.textBoxUsername.Text))) {
                this.passwordBoxPassword.Password = "password";
                this.buttonLogin.Focus();
            }

            // The result comes back later through AsyncPingSucceeded or AsyncPingFailed.
            AccountManager.BeginPing();
        }

        private void textBoxUsername_TextChanged(object sender, TextChangedEventArgs e) {
            // Any placeholder or typed password belongs to the previous name, so it is cleared.
            this.passwordBoxPassword.Clear();
            UpdateLoginButton();
        }

        private void passwordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e) {
            UpdateLoginButton();
        }

        private void OnDownloadLatestVersion(object sender, RoutedEventArgs e) {
            try {
                // Any exception from starting the process is ignored, and the event is marked
                // handled so it does not keep routing.
                Process.Start(App.CurrentApp.DownloadUrl.AbsoluteUri);
            }
            catch {
            }

            e.Handled = true;
        }

        private void OnResetPassword(object sender, RoutedEventArgs e) {
            var dialog = new ResetPasswordDialog();
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        private void OnCreateNewAccount(object sender, RoutedEventArgs e) {
            var dlg = new NewAccountDialog();
            dlg.Owner = this;

            // The username is replaced only if the user confirmed the new-account dialog.
            if (dlg.ShowDialog() == true) {
                if (this.m_canChangeUsername) {
                    this.textBoxUsername.Text = dlg.Username;
                }

                this.passwordBoxPassword.Clear();
                this.passwordBoxPassword.Focus();
            }
        }

        private void buttonLogin_Click(object sender, RoutedEventArgs e) {
            Login();
        }

        void UpdateLoginButton() {
            // The button is enabled only when the ping state is loaded and login is allowed. Each
            // field must also pass its validator or equal its literal marker, "username" or
            // "password".
            this.buttonLogin.IsEnabled = (AccountManager.Instance.HasState && AccountManager.Instance.State.IsLoginEnabled && (AccountManager.Instance.State.IsValidUsername(this.textBoxUsername.Text) || this.textBoxUsername.Text == "username") && (AccountManager.Instance.State.IsValidPassword(this.passwordBoxPassword.Password) || this.passwordBoxPassword.Password == "password"));
        }

        void Login() {
            string hash;
            var username = AccountState.Strip(this.textBoxUsername.Text);
            var cachedPassword = App.CurrentApp.Settings.GetCachedPassword(username);
            var rememberPassword = false;

            // There are three cases. The marker plus a cached hash sends the cached hash. A
            // username of "username" sends the password text unchanged. Otherwise the password is
            // hashed with the stripped username.
            if (this.passwordBoxPassword.Password == "password" && !String.IsNullOrEmpty(cachedPassword)) {
                hash = cachedPassword;
            }
            else if (this.textBoxUsername.Text == "username") {
                hash = this.passwordBoxPassword.Password;
            }
            else {
                hash = Common.GenerateHash(this.passwordBoxPassword.Password, username);
                // Only a freshly computed hash is offered for caching, so a cached or literal
                // value is never stored again.
                rememberPassword = true;
            }

            var result = AccountManager.Login(hash, App.CurrentApp.AppId, App.CurrentApp.AppVersion);
            switch (result) {
                case AccountServiceReference.LoginResult.Successful:
                    if (rememberPassword && MessageBox.Show(this, "Remember this password?", "Adding Credentials to Cache", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.Yes) {
                        App.CurrentApp.Settings.SetCachedPassword(username, hash);
                    }

                    // The stored name comes from the server's account state, not from the typed
                    // text.
                    App.CurrentApp.Settings.LastUsername = AccountManager.Instance.AccountState.Username;
                    this.DialogResult = true;
                    break;

                case AccountServiceReference.LoginResult.AccountClosed:
                    MessageBox.Show(this, "This account has been closed! Login is not allowed!", "Login failed!");
                    break;

                case AccountServiceReference.LoginResult.Disabled:
                    MessageBox.Show(this, "Login has been disabled for the moment. Please try again later.", "Login disabled");
                    break;

                case AccountServiceReference.LoginResult.Error:
                    MessageBox.Show(this, "An error has occured!", "Login failed!");
                    break;

                case AccountServiceReference.LoginResult.Failed:
                    MessageBox.Show(this, "User not found or wrong password", "Login failed!");
                    break;

                case AccountServiceReference.LoginResult.WrongAppId:
                    MessageBox.Show(this, "Wrong app-id!", "Login failed!");
                    break;

                case AccountServiceReference.LoginResult.OldAppVersion:
                    MessageBox.Show(this, "This app-version is to old! Update application and try again.", "Login failed!");
                    break;

                default:
                    MessageBox.Show("Unknown Error!");
                    break;
            }

            // This runs after every result, including success, so the box never keeps the marker
            // or a typed password.
            this.passwordBoxPassword.Clear();
            this.passwordBoxPassword.Focus();
        }

        void OnClear(object sender, RoutedEventArgs e) {
            // Only Yes clears; No and Cancel leave the cache as it is. The whole credential cache
            // is cleared, not just the current user's entry.
            if (MessageBox.Show(this, "Remove all stored melbenix-passwords on this windows-account?", "Clearing password memory", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes) {
                this.passwordBoxPassword.Clear();
                App.CurrentApp.Settings.CredentialCache.Clear();
            }
        }

        private void passwordBoxPassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // Selecting all lets typing replace the marker at once.
            this.passwordBoxPassword.SelectAll();
        }

        private void textBoxUsername_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            var password = App.CurrentApp.Settings.GetCachedPassword(this.textBoxUsername.Text);
            if (!string.IsNullOrEmpty(password)) {
                // The marker is set without moving focus, unlike OnlineView_Loaded.
                this.passwordBoxPassword.Password = "password";
            }
        }
    }
}
