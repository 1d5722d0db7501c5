using System;
using System.Windows;
using System.Windows.Input;
using MelbeNix;

namespace RalviRo
{
    /// <summary>
    /// A window that displays an entity
    /// </summary>
    public partial class EntityWindow : Window
    {
        /// <summary>
        /// Occurs when the user asks to store the current property values of the entity.
        /// </summary>
        public event EventHandler Commit;

        /// <summary>
        /// Occurs when the user asks to revert all properties to the last stored value (or their
        /// default values for properties that were never stored).
        /// </summary>
        public event EventHandler Revert;

        /// <summary>
        /// Creates a new entity window.
        /// </summary>
        public EntityWindow() : this(null)
        {
        }

        /// <summary>
        /// Creates a new entity window for a specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public EntityWindow(Entity entity)
        {
            // Sets the window language from the current culture so bindings format numbers and
            // dates for the user's locale.
            Language=System.Windows.Markup.XmlLanguage.GetLanguage(
                System.Globalization.CultureInfo.CurrentCulture.Name);
            InitializeComponent();
            // The entity must be set before the size lookup below, which reads its type key; a null
            // entity has none and gets the default size and icon.
            Entity=entity;
            Closing+=EntityWindow_Closing;
            Closed+=EntityWindow_Closed;
            // Every resize and move stores the size, so the last normal size is kept per type.
            SizeChanged+=delegate { StoreBounds(); };
            LocationChanged+=delegate { StoreBounds(); };
            CommandBindings.Add(
                new CommandBinding(
                    CopyCommand,
                    Copy_Executed,
                    Copy_CanExecute));
            string typeKey=entity!=null ? entity.TypeKey : null;
            var windowSize=App.CurrentApp.Settings.GetWinSize(typeKey);
            Rect bounds=App.GetWindowBounds(windowSize);
            // BeginInit and EndInit batch the position, size and icon changes into one update.
            BeginInit();
            Left=bounds.Left;
            Top=bounds.Top;
            Width=bounds.Width;
            Height=bounds.Height;
            Icon=App.CurrentApp.GetIconByType(typeKey);
            EndInit();
        }

        void EntityWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the data context on close releases the entity from bindings.
            Entity=null;
        }

        void EntityWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Call to focus on first input control.
        /// </summary>
        public void FirstOpen()
        {
            // Nothing happens.
        }

        #region Private Helper Methods
        private void StoreBounds()
        {
            // Maximised, minimised or off-screen windows are skipped so their sizes are not saved
            // as the normal size, and so is a window without an entity.
            if (Entity==null || WindowState!=WindowState.Normal || Left < 0 || Top < 0)
                return;
            App.CurrentApp.Settings.SetWinSize(Entity.TypeKey, new Size(Width, Height));
        }
        #endregion

        #region Entity Property
        /// <summary>
        /// Gets or sets the entity that this entity window provides for editing.
        /// </summary>
        public Entity Entity
        {
            get { return DataContext as Entity; }
            set { DataContext=value; }
        }
        #endregion

        #region Copy Command
        /// <summary>
        /// Standard Copy Command.
        /// </summary>
        public static RoutedUICommand CopyCommand=new RoutedUICommand();

        private void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute=Entity!=null;
        }

        private void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            EntityHelper.Copy(Entity);
        }
        #endregion

        #region Save Command
        private void Save_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute=Entity!=null && Entity.IsDirty;
        }

        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CommitChanges();
        }

        void CommitChanges()
        {
            if (Commit!=null)
                Commit(this, EventArgs.Empty);
            // The entity is marked clean only after all Commit handlers have run.
            Entity.IsDirty=false;
        }
        #endregion

        #region Revert Command
        private void Revert_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute=Entity!=null && Entity.IsDirty;
        }

        private void Revert_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only raises the event; restoring values is left to subscribers.
            if (Revert!=null)
                Revert(this, EventArgs.Empty);
        }
        #endregion
    }
}
