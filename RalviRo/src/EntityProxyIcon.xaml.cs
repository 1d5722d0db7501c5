/*
 * Shows an entity proxy's type icon and overlays up to four status badges that compare the shared
 * account state's record of the entity with the proxy's own revision and modified time. Setting
 * the data context picks the icon and subscribes to the proxy's PropertyChanged. Revision changes
 * and the manager's StateChanged both end in UpdateUI. The manager subscription exists only while
 * the control is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for EntityProxyIcon.xaml
    /// </summary>
    public partial class EntityProxyIcon : UserControl
    {
        public EntityProxyIcon()
        {
            InitializeComponent();

            Loaded+=EntityProxyIcon_Loaded;
            Unloaded+=EntityProxyIcon_Unloaded;
            DataContextChanged+=EntityProxyIcon_DataContextChanged;
            // No data context exists yet, so this call collapses every badge.
            UpdateUI();
        }

        void EntityProxyIcon_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaching the old proxy stops a replaced data context from still refreshing this
            // icon.
            if (e.OldValue is EntityProxy)
                (e.OldValue as EntityProxy).PropertyChanged-=proxy_PropertyChanged;
            EntityProxy proxy=DataContext as EntityProxy;
            if (proxy!=null)
            {
                imageEntity.Source=App.CurrentApp.GetIconByType(proxy.TypeKey);
                proxy.PropertyChanged+=proxy_PropertyChanged;
            }
            else
            {
                imageEntity.Source=null;
            }
            UpdateUI();
        }

        void proxy_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Revision change refreshes the badges; other property changes are ignored.
            if (e.PropertyName=="Revision")
                UpdateUI();
        }

        void EntityProxyIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribing on load and unsubscribing on unload keeps the shared manager and the
            // proxy from holding unloaded icons. The proxy is let go first, so a subscription
            // made when the data context was set is not doubled.
            AccountManager.Instance.StateChanged+=Instance_StateChanged;
            EntityProxy proxy=DataContext as EntityProxy;
            if (proxy!=null)
            {
                proxy.PropertyChanged-=proxy_PropertyChanged;
                proxy.PropertyChanged+=proxy_PropertyChanged;
            }
        }

        void EntityProxyIcon_Unloaded(object sender, RoutedEventArgs e)
        {
            AccountManager.Instance.StateChanged-=Instance_StateChanged;
            EntityProxy proxy=DataContext as EntityProxy;
            if (proxy!=null)
                proxy.PropertyChanged-=proxy_PropertyChanged;
        }

        void Instance_StateChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Note: when this is called by the event, the event is occurring on a different thread.
            // Marshal this back to the UI thread.
            if (!Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until UpdateUI has run on the UI thread, and
                // the return keeps the badges from being touched off-thread.
                Dispatcher.Invoke(new Action(UpdateUI));
                return;
            }
            EntityProxy entity=DataContext as EntityProxy;
            // Without a proxy or an account state, every badge is collapsed.
            if (entity!=null && AccountManager.Instance.AccountState!=null)
            {
                EntityState state=AccountManager.Instance.AccountState.GetEntityState(entity.Id);
                imagePublished.Visibility=state != null && state.IsPublished
                    ? Visibility.Visible : Visibility.Collapsed;
                // When a state exists, exactly one of these two badges shows: with EntityRev 3, a
                // proxy Revision of 3 shows checked-in and 4 shows the different-revision badge.
                // With no state, both stay collapsed.
                imageCheckedIn.Visibility=state!=null && state.EntityRev==entity.Revision
                    ? Visibility.Visible : Visibility.Collapsed;
                imageCheckedInDiffRev.Visibility=state!=null && state.EntityRev!=entity.Revision
                    ? Visibility.Visible : Visibility.Collapsed;
                // This badge is decided separately and can appear together with either revision
                // badge.
                imageCheckedInNewer.Visibility=state!=null && state.Modified>entity.Modified
                    ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                imagePublished.Visibility=Visibility.Collapsed;
                imageCheckedIn.Visibility=Visibility.Collapsed;
                imageCheckedInDiffRev.Visibility=Visibility.Collapsed;
                imageCheckedInNewer.Visibility=Visibility.Collapsed;
            }
        }
    }
}
