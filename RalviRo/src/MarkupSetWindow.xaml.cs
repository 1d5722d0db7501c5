/*
 * Hosts one MarkupSet as its DataContext and lists its entity proxies in listViewEntities, routing
 * WPF commands, menu clicks and drag-and-drop to the set, the account manager and per-entity
 * editor windows. A static Windows collection holds every open instance: the constructor adds each
 * one, its Closed handler removes it, and lookups by set reference or file path search it. Each
 * instance keeps EntityWindows keyed by proxy Id, so an entity opens in at most one editor per
 * window. Closing always goes through CloseMarkupSet, which closes those editors, asks about
 * unsaved changes and can veto the close. Drops import account states by check-out or copy proxies
 * from other sets along with their resources, and a Shift-drag within one set reorders it.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Markup;
using MelbeNix;
using Solratra;
using System.Linq;
using System.Collections.Generic;

namespace RalviRo
{
    public partial class MarkupSetWindow : Window
    {
        /// <summary>
        /// Commands left null here are created with their keyboard gestures in the static
        /// constructor; the ones created inline carry no gesture and no text.
        /// </summary>
        public static RoutedUICommand RevertCommand;
        public static RoutedUICommand LogoutCommand = new RoutedUICommand();
        public static RoutedUICommand ExitCommand = new RoutedUICommand();
        public static RoutedUICommand RemoveCommand;
        public static RoutedUICommand LoginCommand;
        public static RoutedUICommand CheckInCommand;
        public static RoutedUICommand TogglePublishCommand;
        public static RoutedUICommand NavigateCommand = new RoutedUICommand();
        public static RoutedUICommand AdminCommand;
        public static RoutedUICommand AddCommand = new RoutedUICommand();
        public static RoutedUICommand PurgeCommand = new RoutedUICommand();
        public static RoutedUICommand OpenEntityCommand;
        /// <summary>
        /// Editor windows opened from this window, keyed by proxy Id. ShowEntityWindow adds an
        /// entry and the editor's Closed event removes it, so the map holds only editors that are
        /// still open.
        /// </summary>
        public readonly Dictionary<string, EntityWindow> EntityWindows = new Dictionary<string, EntityWindow>();
        /// <summary>
        /// Every constructed MarkupSetWindow, in creation order. CloseAllWindows, the static
        /// lookups and CoerceWindowBounds all read this list.
        /// </summary>
        public static readonly ObservableCollection<MarkupSetWindow> Windows = new ObservableCollection<MarkupSetWindow>();

        /// <summary>
        /// Runs once before any instance exists, so every CommandBinding made in the instance
        /// constructor finds a non-null command. Each command gets its own gesture collection
        /// because a RoutedUICommand takes its gestures when it is constructed.
        /// </summary>
        static MarkupSetWindow()
        {
            var removeGestures = new InputGestureCollection();
            removeGestures.Add(new KeyGesture(Key.Delete));
            RemoveCommand = new RoutedUICommand("Remove", "Remove", typeof(MarkupSetWindow), removeGestures);

            var loginGestures = new InputGestureCollection();
            loginGestures.Add(new KeyGesture(Key.L, ModifierKeys.Control));
            LoginCommand = new RoutedUICommand("Login", "Login", typeof(MarkupSetWindow), loginGestures);

            var revertGestures = new InputGestureCollection();
            revertGestures.Add(new KeyGesture(Key.R, ModifierKeys.Control));
            RevertCommand = new RoutedUICommand("Revert", "Revert", typeof(MarkupSetWindow), revertGestures);

            var checkInGestures = new InputGestureCollection();
            checkInGestures.Add(new KeyGesture(Key.H, ModifierKeys.Control));
            CheckInCommand = new RoutedUICommand("Check In", "Check In", typeof(MarkupSetWindow), checkInGestures);

            var togglePublishGestures = new InputGestureCollection();
            togglePublishGestures.Add(new KeyGesture(Key.J, ModifierKeys.Control));
            TogglePublishCommand = new RoutedUICommand("Toggle Publish", "Toggle Publish", typeof(MarkupSetWindow), togglePublishGestures);

            var adminGestures = new InputGestureCollection();
            adminGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control));
            AdminCommand = new RoutedUICommand("Admin", "Admin", typeof(MarkupSetWindow), adminGestures);

            var openEntityGestures = new InputGestureCollection();
            openEntityGestures.Add(new KeyGesture(Key.Enter));
            OpenEntityCommand = new RoutedUICommand("Open", "Open", typeof(MarkupSetWindow), openEntityGestures);
        }

        /// <summary>
        /// Closes windows from the front of the list and stops at the first one that stays open,
        /// for example when its save prompt is cancelled. A window that does close removes itself
        /// from Windows in its Closed handler, which is what lets the loop advance. A window
        /// already inside its Closing handler is not closed a second time, but it still ends the
        /// loop with false if it is not yet closed.
        /// </summary>
        public static bool CloseAllWindows()
        {
            bool allClosed = true;
            while (Windows.Count > 0)
            {
                var window = Windows[0];
                if (!window.IsClosing) 
                {
                    window.Close();
                }
                if (!window.IsClosed)
                {
                    allClosed = false;
                    break;
                }
            }
            return allClosed;
        }

        /// <summary>
        /// Matches by reference, not by path, so two MarkupSet objects loaded from the same file
        /// count as different sets. Returns null when no window shows the set.
        /// </summary>
        public static MarkupSetWindow FindWindow(MarkupSet mset)
        {
            return Windows.FirstOrDefault(w => object.ReferenceEquals(w.MarkupSet, mset));
        }

        /// <summary>
        /// Compares paths case-insensitively with the invariant culture and skips windows that have
        /// no set. Because the comparison is on plain strings, two different spellings of a path to
        /// the same file do not match.
        /// </summary>
        public static MarkupSetWindow FindWindowByFilePath(string filePath)
        {
            return Windows.FirstOrDefault(w => w.MarkupSet != null && string.Equals(w.MarkupSet.FilePath, filePath, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Brings any window to the front. It shows the window if hidden, for instance after
        /// hide-on-minimize, and restores it if minimized. It then focuses and activates the
        /// window. A null window is ignored.
        /// </summary>
        public static void Show(Window window)
        {
            if (window == null) return;

            if (!window.IsVisible)
            {
                window.Show();
            }

            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }

            window.Focus();
            window.Activate();
        }

        /// <summary>
        /// Shifts a proposed position so it does not sit exactly on the top-left corner of an open
        /// window. Each hit moves the rectangle 10 px right and down from that window and restarts
        /// the scan, because the new spot may match another window. Example: with windows at
        /// (100,100) and (110,110), a proposal of (100,100) becomes (110,110) and then (120,120).
        /// Only exact corner matches count, and the size is kept.
        /// </summary>
        private static Rect CoerceWindowBounds(Rect bounds)
        {
            bool moved;

            do
            {
                moved = false;
                foreach (Window window in Windows)
                {
                    if (bounds.Left == window.Left && bounds.Top == window.Top)
                    {
                        bounds = new Rect(window.Left + 10, window.Top + 10, bounds.Width, bounds.Height);
                        moved = true;
                        break;
                    }
                }
            } while (moved);

            return bounds;
        }


        /// <summary>
        /// Returns null for an unknown Id instead of throwing. The Id must not be null, because
        /// Dictionary rejects null keys.
        /// </summary>
        public EntityWindow FindWindow(string proxyId)
        {
            if (!EntityWindows.ContainsKey(proxyId))
            {
                return null;
            }

            return EntityWindows[proxyId];
        }


        /// <summary>
        /// Opens an empty window. The New and Open commands can then load a set into it in place.
        /// </summary>
        public MarkupSetWindow() : this(null) { }

        public MarkupSetWindow(MarkupSet mset)
        {
            // WPF uses en-US for formatting in bindings by default; setting Language from the
            // current culture makes bound dates and numbers follow the user's locale.
            this.Language = XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);

            InitializeComponent();

            // Closing can veto the close through CloseMarkupSet; Closed does the final cleanup and
            // unregisters the window from Windows.
            Closing += this.EntitySourceWindow_Closing;
            this.Closed += this.EntitySourceWindow_Closed;
            this.StateChanged += this.MarkupSetWindow_StateChanged;

            // Each static command is routed to the handler pair named after it. WPF re-queries the
            // CanExecute handlers, and the list's mouse-down handler forces a re-query after the
            // selection changes.
            this.CommandBindings.Add(new CommandBinding(LoginCommand, this.Login_Executed, this.Login_CanExecute));
            this.CommandBindings.Add(new CommandBinding(LogoutCommand, this.Logout_Executed, this.Logout_CanExecute));
            this.CommandBindings.Add(new CommandBinding(CheckInCommand, this.CheckIn_Executed, this.CheckIn_CanExecute));
            this.CommandBindings.Add(new CommandBinding(TogglePublishCommand, this.TogglePublish_Executed, this.TogglePublish_CanExecute));
            this.CommandBindings.Add(new CommandBinding(NavigateCommand, this.Navigate_Executed, this.Navigate_CanExecute));
            this.CommandBindings.Add(new CommandBinding(ExitCommand, this.Exit_Executed, this.Exit_CanExecute));
            this.CommandBindings.Add(new CommandBinding(AdminCommand, this.Admin_Executed, this.Admin_CanExecute));
            this.CommandBindings.Add(new CommandBinding(RemoveCommand, this.Remove_Executed, this.Remove_CanExecute));
            this.CommandBindings.Add(new CommandBinding(AddCommand, this.Add_Executed, this.Add_CanExecute));
            this.CommandBindings.Add(new CommandBinding(PurgeCommand, this.Purge_Executed, this.Purge_CanExecute));
            this.CommandBindings.Add(new CommandBinding(RevertCommand, this.Revert_Executed, this.Revert_CanExecute));
            this.CommandBindings.Add(new CommandBinding(OpenEntityCommand, this.OpenEntity_Executed, this.OpenEntity_CanExecute));

            // Starts from the saved window size. The position is adjusted before this window is
            // added to Windows, so it is never compared against itself. BeginInit and EndInit
            // group the four property sets.
            Rect bounds = CoerceWindowBounds(App.GetWindowBounds(App.CurrentApp.Settings.MarkupSetWindowSize));
            this.BeginInit();
            this.Left = bounds.Left;
            this.Top = bounds.Top;
            this.Width = bounds.Width;
            this.Height = bounds.Height;
            this.EndInit();
            // Subscribed only after the initial bounds are applied, so applying them does not
            // write back to the setting.
            this.SizeChanged += this.MarkupSetWindow_SizeChanged;

            // Registered before the set is assigned. Assigning the set sets the DataContext, which
            // drives the window's bindings.
            Windows.Add(this);
            this.MarkupSet = mset;
            this.listViewEntities.Focus();
        }

        /// <summary>
        /// On the first minimize with no stored preference, this asks once and saves the answer in
        /// settings; later minimizes simply follow the stored choice. The hint about restoring from
        /// the tray icon appears only on the minimize that asked the question.
        /// </summary>
        private void MarkupSetWindow_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
            {
                bool prompted = false;
                // The setting is a nullable bool, and null means the question has not been asked
                // yet.
                if (App.CurrentApp.Settings.HideOnMinimize == null)
                {
                    prompted = true;
                    App.CurrentApp.Settings.HideOnMinimize = MessageBox.Show(this, "Hide windows when minimized?", "Hiding", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                }
                if (App.CurrentApp.Settings.HideOnMinimize == true)
                {
                    if (prompted)
                    {
                        MessageBox.Show(this, "Show all hidden windows again by double-clicking on the app-icon in the bottom right corner.", "Information");
                    }
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Every resize stores the latest size, and the constructor opens new windows at that size.
        /// </summary>
        private void MarkupSetWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            App.CurrentApp.Settings.MarkupSetWindowSize = new Size(this.Width, this.Height);
        }

        /// <summary>
        /// Does nothing when no set is open. The properties dialog is modal and owned by this
        /// window.
        /// </summary>
        public void ShowProperties()
        {
            if (this.MarkupSet != null)
            {
                new EntityPropertiesWindow(this.MarkupSet) { Owner = this }.ShowDialog();
            }
        }

        /// <summary>
        /// Backed by DataContext, so assigning a value switches every binding in the window to the
        /// new set, and null clears them. Reading returns null if the DataContext holds anything
        /// other than a MarkupSet.
        /// </summary>
        public MarkupSet MarkupSet
        {
            get { return this.DataContext as MarkupSet; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// IsClosed is set in the Closed handler. IsClosing is set during Closing and cleared again
        /// when the close is vetoed. CloseAllWindows reads both.
        /// </summary>
        public bool IsClosed { get; private set; }
        public bool IsClosing { get; private set; }

        /// <summary>
        /// Marks the window as closing first, so CloseAllWindows does not call Close on it again.
        /// If the set cannot be closed, the close is vetoed and the flag is restored.
        /// </summary>
        void EntitySourceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.IsClosing = true;
            if (!this.CloseMarkupSet())
            {
                e.Cancel = true;
                this.IsClosing = false;
            }
        }

        /// <summary>
        /// Iterates over a snapshot, because each editor's Closed handler removes its own entry
        /// from EntityWindows, which would otherwise change the dictionary during enumeration.
        /// </summary>
        void CloseOpenEntityWindows()
        {
            foreach (var pair in this.EntityWindows.ToArray())
            {
                pair.Value.Close();
            }
        }

        /// <summary>
        /// Normally the Closing handler has already closed the set and set MarkupSet to null; the
        /// null check covers the case where a set is still attached. Removing the window from
        /// Windows is what lets CloseAllWindows move on.
        /// </summary>
        void EntitySourceWindow_Closed(object sender, EventArgs e)
        {
            this.IsClosed = true;
            if (this.MarkupSet != null)
            {
                this.MarkupSet.Close();
                this.MarkupSet = null;
            }
            Windows.Remove(this);
        }

        /// <summary>
        /// Requires an open set. A file-backed set is saved in place, with a backup if the setting
        /// enables one, and the method returns true unless Save throws. A set with no file goes
        /// through SaveAs, and its result is returned so PromptSaveChanges can abort when the user
        /// cancels.
        /// </summary>
        public bool Save()
        {
            if (this.MarkupSet.IsFile)
            {
                this.MarkupSet.Save(App.CurrentApp.Settings.IsBackupEnabled);
                return true;
            }
            else
            {
                return this.SaveAs();
            }
        }

        /// <summary>
        /// Asks only when HasAllEntitiesBeenLoaded is true. HasUnreferencedResources is compared
        /// with true, so a null or false value means no prompt, and only a Yes answer removes
        /// anything.
        /// </summary>
        void PromptRemoveUnreferencedResources()
        {
            if (this.MarkupSet.HasAllEntitiesBeenLoaded && this.MarkupSet.HasUnreferencedResources == true)
            {
                if (MessageBoxDialog.Show("Unreferenced resources found!", "Remove unreferenced resources?",  MessageBoxButton.YesNo, App.QuestionIcon) == true)
                {
                    this.MarkupSet.RemoveUnreferencedResources();
                }
            }
        }

        /// <summary>
        /// An empty or cancelled path returns false and changes nothing. On success the window
        /// switches to the set returned by MarkupSet.SaveAs before closing the old one, so the
        /// DataContext never points at a closed set, and the path is added to the recent-file list.
        /// The finally block returns focus to the list on every exit, including when an exception
        /// escapes.
        /// </summary>
        public bool SaveAs()
        {
            try
            {
                var filePath = App.CurrentApp.GetSaveFilePath();
                if (string.IsNullOrEmpty(filePath)) return false;

                var mset = this.MarkupSet.SaveAs(filePath);
                if (mset != null)
                {
                    App.CurrentApp.AddRecentFile(filePath);
                    var oldMset = this.MarkupSet;
                    this.MarkupSet = mset;
                    oldMset.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                this.listViewEntities.Focus();
            }
        }

        /// <summary>
        /// Save is enabled only while there are unsaved changes.
        /// </summary>
        private void Save_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null && this.MarkupSet.IsDirty);
        }

        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Save();
        }

        private void New_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Returns true when the set may be discarded: nothing is dirty, the user answered No, or
        /// the user answered Yes and the save succeeded. A null answer is treated as Cancel and
        /// returns false, and so does a save that fails or whose Save As dialog is cancelled. The
        /// window is activated first so the question appears over it.
        /// </summary>
        bool PromptSaveChanges()
        {
            if (this.MarkupSet != null && this.MarkupSet.IsDirty)
            {
                this.Activate();
                bool? save = App.CurrentApp.ShowMessageBox("Save changes? (" + (this.MarkupSet.FilePath ?? "new file") + ")", "Saving", MessageBoxButton.YesNoCancel, App.QuestionIcon);
                if (save == true)
                {
                    if (!this.Save()) return false;
                }
                else if (save == null) // cancel
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An empty window loads the new set itself. Otherwise the new set opens in a fresh window,
        /// so the current set stays open.
        /// </summary>
        private void New_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.MarkupSet == null)
            {
                this.MarkupSet = new MarkupSet();
            }
            else
            {
                var mset = new MarkupSet();
                var w = new MarkupSetWindow(mset);
                Show(w);
            }
        }

        private void Open_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OnOpen();
        }

        /// <summary>
        /// An empty window lets the user pick a file and loads it here. With a set open, the
        /// application's entity-open dialog is shown instead, starting in the current set's folder.
        /// </summary>
        private void OnOpen()
        {
            string initialDirectory = this.MarkupSet != null ? this.MarkupSet.FileDir : null;
            if (this.MarkupSet == null)
            {
                string filePath;
                if (App.CurrentApp.ShowOpenDialog(initialDirectory, out filePath) == System.Windows.Forms.DialogResult.OK)
                {
                    this.Open(filePath);
                }
            }
            else
            {
                App.CurrentApp.ShowOpenEntityDialog(initialDirectory);
            }
        }

        /// <summary>
        /// If any window already shows this file, that window is brought forward instead of loading
        /// a second copy. Otherwise the current set is closed first; that may prompt to save, and a
        /// cancel aborts the open. If App.Open returns null, the window is left empty.
        /// </summary>
        private void Open(string filePath)
        {
            var w = MarkupSetWindow.FindWindowByFilePath(filePath);
            if (w != null)
            {
                MarkupSetWindow.Show(w);
            }
            else
            {
                if (!this.CloseMarkupSet()) return;

                var mset = App.CurrentApp.Open(filePath);
                if (mset != null)
                {
                    this.MarkupSet = mset;
                    this.listViewEntities.Focus();
                }
            }
        }

        private void SaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null);
        }

        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.SaveAs();
        }

        private void Properties_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null);
        }

        private void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.ShowProperties();
        }

        private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null);
        }

        /// <summary>
        /// The result is ignored, so a cancelled save prompt simply leaves the set open.
        /// </summary>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.CloseMarkupSet();
        }

        /// <summary>
        /// Returns true once no set remains open. Editor windows are closed before the save prompt,
        /// even when the user then cancels and the set stays open. For a file-backed set, its path
        /// is stored as a Uri in LastMarkupSet before the set is closed and detached.
        /// </summary>
        bool CloseMarkupSet()
        {
            if (this.MarkupSet == null) return true; // already closed

            this.CloseOpenEntityWindows();

            if (!this.PromptSaveChanges()) return false;

            if (this.MarkupSet.IsFile)
            {
                App.CurrentApp.Settings.LastMarkupSet = new Uri(this.MarkupSet.FilePath);
            }

            this.MarkupSet.Close();
            this.MarkupSet = null;
            return true;
        }


        /// <summary>
        /// Login and Logout are mutually exclusive, both keyed on IsAuthenticated.
        /// </summary>
        void Login_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !AccountManager.Instance.IsAuthenticated;
        }

        void Login_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            App.CurrentApp.ShowLoginDialog();
        }

        void Logout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AccountManager.Instance.IsAuthenticated;
        }

        void Logout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AccountManager.Logout();
        }

        private void Add_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null);
        }

        /// <summary>
        /// The entities from the dialog are added between BeginUpdate and EndUpdate on the set's
        /// Metadata. Each AddEntity selects its proxy, so the last added entity ends up selected.
        /// Cancelling the dialog adds nothing but still returns focus to the list.
        /// </summary>
        private void Add_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var dlg = new NewEntityDialog();
            dlg.Owner = this;
            if (dlg.ShowDialog() == true)
            {
                this.MarkupSet.Metadata.BeginUpdate();
                foreach (var entity in dlg.Entities)
                {
                    AddEntity(entity);
                }
                this.MarkupSet.Metadata.EndUpdate();
            }
            this.listViewEntities.Focus();
        }

        private void Remove_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null && this.listViewEntities.SelectedItem != null);
        }

        /// <summary>
        /// This is the Delete-key path, and it asks for confirmation before removing.
        /// </summary>
        private void Remove_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            RemoveEntity(this.SelectedEntityProxy, true);
        }

        private void OpenEntity_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null && this.SelectedEntityProxy != null);
        }

        private void OpenEntity_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ShowEntityWindow(this.SelectedEntityProxy); 
        }

        /// <summary>
        /// Only a selected entity with unsaved changes can be reverted.
        /// </summary>
        private void Revert_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null && this.SelectedEntityProxy != null && this.SelectedEntityProxy.IsDirty);
        }

        /// <summary>
        /// Only an explicit Yes reverts; No and Cancel both leave the entity alone. After the proxy
        /// reloads its saved state, any open editor for it is given the proxy's current Entity so
        /// it shows the reverted data.
        /// </summary>
        private void Revert_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MessageBox.Show(this, "Revert this entity to it's saved state? Current changes will be lost.", "Reverting entity", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.SelectedEntityProxy.Revert();

                var ew = this.FindWindow(this.SelectedEntityProxy.Id);
                if (ew != null)
                {
                    ew.Entity = this.SelectedEntityProxy.Entity;
                }
            }
        }

        /// <summary>
        /// Enabled whenever the set has any resources, referenced or not. The executed handler
        /// reports how many were actually removed.
        /// </summary>
        private void Purge_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null) && this.MarkupSet.Resources.Count() > 0;
        }

        /// <summary>
        /// Counts resources before and after removal and reports only when the count dropped.
        /// Example: 7 before and 4 after gives "3 unreferenced resource(s) was removed!". The
        /// removal happens in memory; the set must be saved to keep it.
        /// </summary>
        private void Purge_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            int beforeCount = this.MarkupSet.Resources.Count();
            this.MarkupSet.RemoveUnreferencedResources();
            int afterCount = this.MarkupSet.Resources.Count();
            if (afterCount < beforeCount)
            {
                MessageBox.Show(this, string.Format("{0} unreferenced resource(s) was removed! Save file to commit.", beforeCount - afterCount));
            }
        }

        private void Print_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.MarkupSet != null && this.SelectedEntityProxy != null);
        }

        /// <summary>
        /// Does nothing when the selected proxy has no Entity; otherwise it previews a one-entity
        /// array in a modal dialog.
        /// </summary>
        private void Print_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.SelectedEntityProxy.Entity != null)
            {
                var dlg = new PrintPreviewDialog(new Entity[] { this.SelectedEntityProxy.Entity }) { Owner = this };
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Requires a set, a selection, and an authenticated account that has state. Check-in is
        /// enabled when the account has no record of the entity or when its stored revision differs
        /// from the local one; an equal revision disables it.
        /// </summary>
        private void CheckIn_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MarkupSet != null && this.SelectedEntityProxy != null && AccountManager.Instance.AccountState != null && AccountManager.Instance.IsAuthenticated)
            {
                var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
                e.CanExecute = (eState == null || eState.EntityRev != this.SelectedEntityProxy.Revision);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// When the account already holds the entity, only a Yes answer overwrites it. The question
        /// is tagged "(newer)" when the stored copy's Modified time is later than the local
        /// entity's. A first check-in needs no confirmation.
        /// </summary>
        private void CheckIn_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
            bool isNewer = (eState != null && eState.Modified > this.SelectedEntityProxy.Entity.Modified);
            if (eState != null && App.CurrentApp.ShowMessageBox("Overwrite existing " + (isNewer ? "(newer) " : "") + "entity?", "Overwriting", MessageBoxButton.YesNoCancel, App.QuestionIcon) != true)
            {
                return;
            }

            EntityHelper.CheckInEntity(this.SelectedEntityProxy.Id, this.SelectedEntityProxy.Entity);
        }

        /// <summary>
        /// Publishing can be toggled only for entities the account already has a record of.
        /// </summary>
        private void TogglePublish_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MarkupSet != null && this.SelectedEntityProxy != null && AccountManager.Instance.AccountState != null && AccountManager.Instance.IsAuthenticated)
            {
                var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
                e.CanExecute = (eState != null);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Asks the account to set the opposite of eState.IsPublished. NavigateTo runs only if that
        /// call returns true and eState.IsPublished, read again after the call, is false.
        /// </summary>
        private void TogglePublish_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
            if (AccountManager.SetPublished(this.SelectedEntityProxy.Id, !eState.IsPublished) && !eState.IsPublished)
            {
                AccountManager.NavigateTo(eState);
            }
        }

        /// <summary>
        /// Enabled only for entities whose account record is marked published.
        /// </summary>
        private void Navigate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.MarkupSet != null && this.SelectedEntityProxy != null && AccountManager.Instance.IsAuthenticated)
            {
                var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
                e.CanExecute = (eState != null && eState.IsPublished);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void Navigate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var eState = AccountManager.Instance.AccountState.GetEntityState(this.SelectedEntityProxy.Id);
            AccountManager.NavigateTo(eState);
        }

        /// <summary>
        /// Disabled while the app reports that it is exiting.
        /// </summary>
        private void Exit_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !App.CurrentApp.IsExiting;
        }

        private void Exit_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            App.CurrentApp.ExitApp();
        }

        private void Admin_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Admin_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            App.CurrentApp.ShowAccountManagerView();
        }


        void OnAboutClicked(object sender, RoutedEventArgs e)
        {
            var aboutDlg = new AboutDialog { Owner = this };
            aboutDlg.ShowDialog();
        }

        void OnContactClicked(object sender, RoutedEventArgs e)
        {
            var dlg = new ContactDialog { Owner = this };
            dlg.ShowDialog();
        }

        /// <summary>
        /// The sender's Tag holds the entity Type, and an instance is created through its
        /// parameterless constructor. The new entity is added and selected, opened in an editor,
        /// and FirstOpen is called on that editor.
        /// </summary>
        void OnAddEntity(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            Type type = fe.Tag as Type;
            Entity tmpEntity = Activator.CreateInstance(type) as Entity;
            var proxy = this.AddEntity(tmpEntity);
            var ew = ShowEntityWindow(proxy);
            ew.FirstOpen();
        }

        /// <summary>
        /// The set wraps the entity in a new proxy. That proxy is selected in the list and
        /// returned.
        /// </summary>
        EntityProxy AddEntity(Entity entity)
        {
            var proxy = this.MarkupSet.AddEntity(entity);
            this.listViewEntities.SelectedItem = proxy;
            return proxy;
        }

        /// <summary>
        /// Null when nothing is selected or when the selected item is not an EntityProxy.
        /// </summary>
        EntityProxy SelectedEntityProxy
        {
            get { return this.listViewEntities.SelectedItem as EntityProxy; }
        }

        /// <summary>
        /// A null proxy does nothing. With ask set, only Yes removes the entity. Any open editor
        /// for it is closed before the proxy leaves the set, and the editor's Closed handler drops
        /// it from EntityWindows.
        /// </summary>
        void RemoveEntity(EntityProxy proxy, bool ask)
        {
            if (proxy != null)
            {
                if (ask) 
                {
                    if (App.CurrentApp.ShowMessageBox("Remove this entity?", "Removing", MessageBoxButton.YesNoCancel, App.QuestionIcon) != true) return;
                }
                var window = FindWindow(proxy.Id);
                if (window != null) window.Close();
                this.MarkupSet.Entities.Remove(proxy);
            }
        }

        void Window_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// The clicked item's DataContext is a StringContainer that holds the path. An empty window
        /// loads the file in place; otherwise the path goes to App.OpenAndShow and the current set
        /// stays put.
        /// </summary>
        private void OnRecentClicked(object sender, RoutedEventArgs e)
        {
            var recentFilePath = ((e.OriginalSource as MenuItem).DataContext as StringContainer).Value;
            if (this.MarkupSet == null)
            {
                this.Open(recentFilePath);
            }
            else
            {
                App.CurrentApp.OpenAndShow(recentFilePath);
            }
        }

        /// <summary>
        /// Position of a single left-button press in list coordinates. Mouse-down sets it; mouse-up
        /// and a finished drag clear it. MouseMove needs it to start a drag.
        /// </summary>
        private Point? m_mouseDownPoint = null;
        /// <summary>
        /// True while DoDragDrop runs, so mouse moves raised during the drag do not start a second
        /// drag.
        /// </summary>
        private bool m_dragging = false;
        /// <summary>
        /// Item container under the cursor at mouse-down. PreviewDragOver uses it as the source row
        /// when reordering.
        /// </summary>
        private ListViewItem m_draggingItem = null;
        /// <summary>
        /// Selects the row under the cursor, or clears the selection over empty space, before the
        /// ListView handles the press, so commands and dragging see the right item. A left
        /// double-click opens the editor and marks the event handled. A single left click records
        /// the start point for a drag.
        /// </summary>
        private void listViewEntities_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.listViewEntities.Focus();
            m_mouseDownPoint = null;

            var lvi = Solratra.CommonWpf.GetContainerUnderCursor(this.listViewEntities);
            if (lvi != null)
            {
                lvi.IsSelected = true;
                lvi.Focus();
                if (e.ClickCount == 2)
                {
                    var proxy = lvi.DataContext as EntityProxy;
                    if (e.ChangedButton == MouseButton.Left && proxy != null)
                    {
                        ShowEntityWindow(proxy);
                        e.Handled = true;
                    }
                }
            }
            else
            {
                this.listViewEntities.SelectedItem = null;
            }

            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
            {
                m_mouseDownPoint = e.GetPosition(this.listViewEntities);
                m_draggingItem = lvi;
            }

            // Forces WPF to re-run every CanExecute handler now that the selection may have
            // changed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Reuses an editor already open for the proxy's Id; otherwise creates and wires a new one.
        /// Its Closed event drops it from the map, Commit saves the whole set rather than one
        /// entity, and Revert reloads the proxy and hands the editor the fresh entity. The handlers
        /// capture proxy and w, so they act on the proxy this editor was opened for.
        /// </summary>
        private EntityWindow ShowEntityWindow(EntityProxy proxy)
        {
            var w = this.FindWindow(proxy.Id);
            if (w == null)
            {
                w = new EntityWindow(proxy.Entity);
                this.EntityWindows.Add(proxy.Id, w);
                w.Closed += (c, e) => this.EntityWindows.Remove(proxy.Id);
                w.Commit += (c, e) => this.MarkupSet.Save(App.CurrentApp.Settings.IsBackupEnabled);
                w.Revert += (c, e) => { proxy.Revert(); w.Entity = proxy.Entity; };
            }
            Show(w);
            return w;
        }

        /// <summary>
        /// A drag starts once the pointer is more than 10 px, as a straight-line distance, from the
        /// press point while a proxy is selected and the list can capture the mouse. Example: a
        /// press at (50,20) and a move to (58,27) give √(64+49) ≈ 10.6, so the drag begins.
        /// DoDragDrop blocks until the drop ends; afterwards the press point is cleared, so another
        /// drag needs a new press.
        /// </summary>
        private void listViewEntities_MouseMove(object sender, MouseEventArgs e)
        {
            var proxy = this.SelectedEntityProxy;
            if (!m_dragging && m_mouseDownPoint.HasValue && proxy != null)
            {
                if ((m_mouseDownPoint.Value - e.GetPosition(this.listViewEntities)).Length > 10 && this.listViewEntities.CaptureMouse())
                {
                    m_dragging = true;
                    DragDrop.DoDragDrop(this.listViewEntities, proxy, (DragDropEffects.Copy | DragDropEffects.Move));
                    m_mouseDownPoint = null;
                    m_dragging = false;
                    this.listViewEntities.ReleaseMouseCapture();
                }
            }
        }

        void listViewEntities_Drop(object sender, DragEventArgs e)
        {
            // Drops from another set arrive as Move in the drag-over effect, yet only Copy is
            // acted on here; whatever the effect flags hold decides whether anything is imported.
            // A window with no set open imports nothing.
            if (this.MarkupSet != null && e.Effects.IsFlagSet(DragDropEffects.Copy))
            {
                // An account state is checked out only when the set has no proxy with that Id or
                // holds a different revision; a matching revision imports nothing.
                if (e.Data.GetDataPresent(typeof(EntityState)))
                {
                    var state = e.Data.GetData(typeof(EntityState)) as EntityState;
                    if (state != null)
                    {
                        var proxy = this.MarkupSet.GetEntityProxy(state.Id);
                        if (proxy == null || proxy.Revision != state.EntityRev)
                        {
                            if (proxy != null)
                            {
                                // The overwrite question is tagged "(newer)" when the local proxy
                                // was modified after the stored state. Any answer other than Yes
                                // ends the drop as handled.
                                bool isNewer = (proxy != null && proxy.Modified > state.Modified);
                                var result = App.CurrentApp.ShowMessageBox("Overwrite existing " + (isNewer ? "(newer) " : "") + "entity?", "Overwriting", MessageBoxButton.YesNoCancel, App.QuestionIcon);
                                if (result != true)
                                {
                                    e.Handled = true;
                                    return;
                                }
                            }

                            DataBlock[] resources;
                            // CheckOutEntity receives the Ids of the resources already in the set
                            // and hands back resource data through the out parameter. Each block
                            // is stored with SetResource before the entity is attached.
                            var entity = EntityHelper.CheckOutEntity(state, this.MarkupSet.Resources.Select(res => res.Id).ToArray(), out resources);
                            if (resources != null)
                            {
                                foreach (var resource in resources)
                                {
                                   this.MarkupSet.SetResource(resource.ContentType, resource.Data);
                                }
                            }
                            // A null entity leaves the list unchanged, though any returned
                            // resources have already been stored.
                            if (entity != null)
                            {
                                if (proxy != null)
                                {
                                    // An existing proxy keeps its place in the list and takes the
                                    // new entity; otherwise a proxy is added under the state's Id.
                                    proxy.Entity = entity;
                                }
                                else
                                {
                                    proxy = this.MarkupSet.AddEntity(state.Id, entity);
                                }
                                this.listViewEntities.SelectedItem = proxy;
                                this.listViewEntities.Focus();
                            }
                        }
                    }
                }
                else if (e.Data.GetDataPresent(typeof(EntityProxy)))
                {
                    var proxy = e.Data.GetData(typeof(EntityProxy)) as EntityProxy;

                    // Proxies from the same set are ignored here; reordering within a set happens
                    // in PreviewDragOver instead.
                    if (proxy != null && proxy.MarkupSet != this.MarkupSet)
                    {
                        var target = this.MarkupSet.GetEntityProxy(proxy.Id);
                        // The entity is copied when the target set has no proxy with that Id, or
                        // when the entity Id or revision differs. An identical entity is skipped.
                        if (target == null || target.Entity.Id != proxy.Entity.Id || target.Entity.Revision != proxy.Entity.Revision)
                        {
                            if (target != null)
                            {
                                var result = App.CurrentApp.ShowMessageBox("Overwrite existing entity?", "Overwriting", MessageBoxButton.YesNoCancel, App.QuestionIcon);
                                if (result != true)
                                {
                                    e.Handled = true;
                                    return;
                                }
                            }

                            // Every referenced resource that exists in the source set is copied
                            // into this set before the entity is added, so the copy's references
                            // resolve here. Ids the source does not contain are skipped.
                            foreach (string resId in proxy.Entity.GetReferencedResourceIds())
                            {
                                if (proxy.MarkupSet.ContainsResource(resId))
                                {
                                    var ct = proxy.MarkupSet.GetContentType(resId);
                                    var resBytes = proxy.MarkupSet.GetResource(resId);
                                    this.MarkupSet.SetResource(ct, resBytes);
                                }
                            }
                            
                            if (target != null)
                            {
                                target.Entity = (proxy.Entity.Clone() as Entity); // clone, so no equality crossover
                            }
                            else
                            {
                                target = this.MarkupSet.AddEntity(proxy.Id, (proxy.Entity.Clone() as Entity)); // clone, so no equality crossover
                            }
                            this.listViewEntities.SelectedItem = target;
                            this.listViewEntities.Focus();

                            // An editor open here for that Id is switched to the newly copied
                            // entity.
                            var window = FindWindow(proxy.Id);
                            if (window != null)
                            {
                                window.Entity = target.Entity;
                            }
                        }
                    }
                }
            }

            // Marked handled on every path that reaches this point, including drops that were
            // ignored.
            e.Handled = true;
        }

        /// <summary>
        /// Runs repeatedly during a drag. Account states are offered as Copy and proxies as Move;
        /// anything else is refused. With Shift held over another row of the same set, the dragged
        /// row moves to the hovered row's index, so the list reorders live. Move shifts the rows in
        /// between rather than swapping: dragging A over C in A,B,C,D gives B,C,A,D.
        /// </summary>
        void listViewEntities_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(EntityState)))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(typeof(EntityProxy)))
            {
                e.Effects = DragDropEffects.Move;

                var proxy = (e.Data.GetData(typeof(EntityProxy)) as EntityProxy);
                if (proxy.MarkupSet == this.MarkupSet && Keyboard.Modifiers.IsFlagSet(ModifierKeys.Shift))
                {
                    var lvi = Solratra.CommonWpf.GetContainerUnderCursor(this.listViewEntities);
                    if (lvi != null && lvi != m_draggingItem)
                    {
                        var oldIndex = this.MarkupSet.Entities.IndexOf(m_draggingItem.DataContext as EntityProxy);
                        var newIndex = this.MarkupSet.Entities.IndexOf(lvi.DataContext as EntityProxy);
                        this.MarkupSet.Entities.Move(oldIndex, newIndex);
                    }
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        /// <summary>
        /// For an account state, or for a proxy from another set, selects the local proxy with the
        /// same Id, or clears the selection when there is none. A proxy from this set leaves the
        /// selection alone.
        /// </summary>
        void listViewEntities_PreviewDragEnter(object sender, DragEventArgs e)
        {
            // A window with no set open takes no drop.
            if (this.MarkupSet == null)
            {
                e.Effects = DragDropEffects.None;
            }
            else if (e.Data.GetDataPresent(typeof(EntityState)))
            {
                e.Effects = DragDropEffects.Copy;
                var state = e.Data.GetData(typeof(EntityState)) as EntityState;
                var existProxy = this.MarkupSet.GetEntityProxy(state.Id);
                this.listViewEntities.SelectedItem = existProxy;
            }
            else if (e.Data.GetDataPresent(typeof(EntityProxy)))
            {
                e.Effects = DragDropEffects.Move;
                var proxy = e.Data.GetData(typeof(EntityProxy)) as EntityProxy;
                if (proxy.MarkupSet != this.MarkupSet)
                {
                    var existProxy = this.MarkupSet.GetEntityProxy(proxy.Id);
                    this.listViewEntities.SelectedItem = existProxy;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        void listViewEntities_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button cancels any drag that was about to start.
            m_mouseDownPoint = null;
        }

        private void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.SelectedEntityProxy != null);
        }

        private void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EntityHelper.Copy(new Entity[] { this.SelectedEntityProxy.Entity });
        }

        private void Cut_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (this.SelectedEntityProxy != null);
        }

        /// <summary>
        /// Puts the entity on the clipboard first, then removes it without asking. Any open editor
        /// for it is closed.
        /// </summary>
        private void Cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EntityHelper.Copy(new Entity[] { this.SelectedEntityProxy.Entity });
            this.RemoveEntity(this.SelectedEntityProxy, false);
        }
        
        private void Paste_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled by any clipboard text. Whether the text really holds entities is only found
            // out when pasting.
            e.CanExecute = (this.MarkupSet != null && System.Windows.Clipboard.ContainsText());
        }

        /// <summary>
        /// Resources from the clipboard are stored before the entities are added. Every pasted
        /// entity is added, and the last one stays selected. An empty result only shows a message
        /// and changes nothing.
        /// </summary>
        private void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DataBlock[] resources;
            var entities = EntityHelper.Paste(out resources);
            if (entities.Length > 0)
            {
                foreach (var resource in resources)
                {
                    this.MarkupSet.SetResource(resource.ContentType, resource.Data);
                }
                var proxy = (EntityProxy)null;
                foreach (var entity in entities)
                {
                    proxy = AddEntity(entity);
                }
                this.listViewEntities.SelectedItem = proxy;
            }
            else
            {
                MessageBox.Show("Clipboard-text was not entity-data!");
            }

            e.Handled = true;
        }



        /// <summary>
        /// Shows a WinForms save dialog starting in the last-used folder, and disposes it
        /// afterwards. On OK it stores the chosen folder as LastDir and returns the full path;
        /// otherwise it returns null.
        /// </summary>
        public string GetSaveFilePath(string title, string filter)
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.InitialDirectory = App.CurrentApp.Settings.LastDir;
                saveFileDialog.Title = title;
                saveFileDialog.Filter = filter;
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    App.CurrentApp.Settings.LastDir = Path.GetDirectoryName(saveFileDialog.FileName);
                    return saveFileDialog.FileName;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Exports the selected entity with ElementSerializer. A null path means the dialog was
        /// cancelled and nothing happens; on failure, the exception message is shown with its type
        /// name as the caption.
        /// </summary>
        private void ExportToXml(object sender, RoutedEventArgs e)
        {
            string filePath = GetSaveFilePath("Export As...", "XML Files|*.xml");
            Exception error;
            if (filePath != null && !ElementSerializer.Save(this.SelectedEntityProxy.Entity, filePath, out error))
            {
                MessageBox.Show(this, error.Message, error.GetType().FullName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Works like the XML export but goes through ExportCvs.
        /// </summary>
        private void ExportToCsv(object sender, RoutedEventArgs e)
        {
            string filePath = GetSaveFilePath("Export As...", "CSV Files|*.csv");
            Exception error;
            if (filePath != null && !this.ExportCvs(this.SelectedEntityProxy.Entity, filePath, out error))
            {
                MessageBox.Show(this, error.Message, error.GetType().FullName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Writes a header row, then one semicolon-separated row for each Entity in the given
        /// entity's DescendantsAndSelf, ordered by Created, with CRLF line ends. Encoding.UTF8
        /// makes StreamWriter write a byte-order mark first. Title and Text are quoted with inner
        /// quotes doubled, so Say "hi" becomes "Say ""hi""". Id, revision and dates use their
        /// default string form. Any exception is returned in error along with false.
        /// </summary>
        public bool ExportCvs(Entity entity, string filePath, out Exception error)
        {
            FileStream stream = null;
            try
            {
                // Creates the target folder if it is missing, so export into a new subfolder
                // works.
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                stream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
                var writer = new StreamWriter(stream, System.Text.Encoding.UTF8);
                writer.Write("Id");
                writer.Write(';');
                writer.Write("Revision");
                writer.Write(';');
                writer.Write("Created");
                writer.Write(';');
                writer.Write("Modified");
                writer.Write(';');
                writer.Write("Title");
                writer.Write(';');
                writer.Write("Text");
                writer.Write("\r\n");
                // OrderBy is a stable sort, so entities with equal Created values keep their
                // DescendantsAndSelf order.
                foreach (var e in entity.DescendantsAndSelf.OfType<Entity>().OrderBy(_e => _e.Created))
                {
                    writer.Write(e.Id);
                    writer.Write(';');
                    writer.Write(e.Revision);
                    writer.Write(';');
                    writer.Write(e.Created);
                    writer.Write(';');
                    writer.Write(e.Modified);
                    writer.Write(';');
                    writer.Write("\"" + e.Title.ReplaceAll("\"", "\"\"") + "\"");
                    writer.Write(';');
                    writer.Write("\"" + e.Text.ReplaceAll("\"", "\"\"") + "\"");
                    writer.Write("\r\n");
                }
                // The writer itself is never disposed, and closing only the stream in finally
                // would lose any text still buffered in the writer, so it is flushed here.
                writer.Flush();
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// The Export item is enabled only when an entity is selected, since both export handlers
        /// read SelectedEntityProxy.Entity.
        /// </summary>
        private void listViewEntities_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            this.menuItemExport.IsEnabled = this.SelectedEntityProxy != null;
        }
    }
}
