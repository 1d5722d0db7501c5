/*
 * Dialog for one entity's settings, token and publish state. It edits a clone of the given
 * settings and shows the entity through DataContext. On each AccountManager state change it
 * fetches the entity again by Id and replaces State. If the entity is gone and no commit is
 * running, it ends with a false result. OnOK applies settings, then the token, then the publish
 * flag, and stops at the first failure, so the earlier steps stay applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for EntityStateDialog.xaml
    /// </summary>
    public partial class EntityStateDialog : Window
    {
        // Fields
        bool m_committing = false;

        /// <summary>
        /// Initializes a new instance of EntityStateDialog
        /// </summary>
        public EntityStateDialog(EntityState state, EntitySettings settings)
        {
            // Colour edits change only this clone; they reach the account through SaveSettings.
            NewSettings = settings.Clone() as EntitySettings;

            InitializeComponent();
            Closed += new EventHandler(EntityStateDialog_Closed);

            State = state;

            // Initial properties
            AccountManager.Instance.StateChanged += new EventHandler(Instance_StateChanged);

            // These two controls are filled once here. Replacing State later changes DataContext
            // but does not reset them, so the user's edits survive a refresh.
            checkBoxPublish.IsChecked = State.IsPublished;
            textBoxToken.Text = State.Token;
        }

        // Properties
        public EntitySettings NewSettings { get; private set; }

        #region Event handlers

        /// <summary>
        /// Called when the dialog is closed.
        /// </summary>
        void EntityStateDialog_Closed(object sender, EventArgs e)
        {
            AccountManager.Instance.StateChanged -= new EventHandler(Instance_StateChanged);
        }

        /// <summary>
        /// Called when this account manager state has changed.
        /// </summary>
        void Instance_StateChanged(object sender, EventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                // This moves the call synchronously to the UI thread, where the call that runs
                // again does the work.
                Dispatcher.Invoke(new EventHandler(Instance_StateChanged), sender, e);
                return;
            }

            // Update UI
            EntityState state = AccountManager.Instance.AccountState == null ? null : AccountManager.Instance.AccountState.GetEntityState(State.Id);

            // Still memeber of view?
            if (state != null)
            {
                // The entity still exists, so its fresh copy becomes the DataContext; the Id of
                // the old State links the two.
                State = state;
                return;
            }

            // Reset authentication?
            if (!m_committing)
                DialogResult = false;
        }

        /// <summary>
        /// Gets or sets state of this dialog.
        /// </summary>
        public EntityState State
        {
            // State lives only in DataContext, so it reads null whenever DataContext holds
            // anything other than an EntityState.
            get { return DataContext as EntityState; }
            private set { DataContext = value; }
        }
        #endregion
        #region User interface
        /// <summary>
        /// Called when user wants to save settings.
        /// </summary>
        void OnSaveSettingsClicked(object sender, RoutedEventArgs e)
        {
            // This saves without closing and without checking IsDirty, unlike OnOK.
            if (!AccountManager.SaveSettings(State.Id, NewSettings))
                MessageBox.Show(this, "Failed saving settings!");
        }

        void buttonColor1_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dlg = new ColorPickerDialog(NewSettings.Color1, true);
            dlg.Owner = this;
            // ShowDialog returns bool?, so only an explicit true applies the picked colour.
            if (dlg.ShowDialog() == true)
                NewSettings.Color1 = dlg.Color;
        }

        void buttonColor2_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dlg = new ColorPickerDialog(NewSettings.Color2, true);
            dlg.Owner = this;
            if (dlg.ShowDialog() == true)
                NewSettings.Color2 = dlg.Color;

        }

        void buttonColor3_Click(object sender, RoutedEventArgs e)
        {
            ColorPickerDialog dlg = new ColorPickerDialog(NewSettings.Color3, true);
            dlg.Owner = this;
            if (dlg.ShowDialog() == true)
                NewSettings.Color3 = dlg.Color;
        }

        void OnOK(object sender, RoutedEventArgs e)
        {
            m_committing = true;
            try
            {
                // Update settings
                if (NewSettings.IsDirty && !AccountManager.SaveSettings(State.Id, NewSettings))
                {
                    // Returning skips DialogResult, so the dialog stays open; the finally block
                    // still runs.
                    MessageBox.Show(this, "Failed saving settings!");
                    return;
                }

                // Update token
                string token = Common.MakeToken(textBoxToken.Text, '/');
                if (string.IsNullOrEmpty(token))
                {
                    MessageBox.Show("Token cannot be empty!");
                    return;
                }
                // The checks run in order: format, then whether another entity in this account
                // already resolves to the path, then the server update. An entity found under the
                // token that has this entity's own Id is accepted.
                if (token != State.Token)
                {
                    if (!AccountManager.Instance.State.IsValidToken(token))
                    {
                        MessageBox.Show("This token is not in a valid format!");
                        return;
                    }
                    EntityState state = State.Account.GetEntityByPath(token);
                    if (state != null && state.Id != State.Id)
                    {
                        MessageBox.Show("This token is used by another entity!");
                        return;
                    }
                    if (!AccountManager.SetToken(State.Id, token))
                    {
                        MessageBox.Show("Failed updating token!");
                        return;
                    }
                }

                // Publish
                if (State.IsPublished && checkBoxPublish.IsChecked == false)
                {
                    if (!AccountManager.SetPublished(State.Id, false))
                    {
                        MessageBox.Show("Unpublish failed!");
                        return;
                    }
                }
                // The checkbox counts only when it is explicitly true or false against
                // IsPublished, so an indeterminate null changes nothing. A successful publish also
                // navigates to the entity.
                if (!State.IsPublished && checkBoxPublish.IsChecked == true)
                {
                    if (AccountManager.SetPublished(State.Id, true))
                        AccountManager.NavigateTo(State);
                    else
                    {
                        MessageBox.Show("Publish failed!");
                        return;
                    }
                }

                // Done!
                DialogResult = true;
            }
            finally
            {
                // The flag is cleared first so that StateChanged can end the dialog again. Losing
                // authentication during the commit forces a false result even when every step
                // succeeded.
                m_committing = false;

                // Committed or reauthenticated?
                if (!AccountManager.Instance.IsAuthenticated)
                    DialogResult = false;
            }
        }

        void OnNavigateTo(object sender, RequestNavigateEventArgs e)
        {
            AccountManager.NavigateTo(State);
        }
        #endregion
    }
}
