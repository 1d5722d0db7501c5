/*
 * A WPF ListView that shows the Entity items of an assigned INodeCollection through a sorted
 * ListCollectionView, and raises Activate for the SelectedItem on Return or a left double-click.
 * The constructor binds Cut, Copy, Paste, Delete and Print; all but Paste are enabled only while
 * at least one Entity is selected. Paste adds the clipboard entities to the list and queues them
 * in m_entitiesToSelect, since their item containers may not exist yet. When the
 * ItemContainerGenerator reports generated containers, each queued entity that now has a container
 * is selected and dropped from the queue.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Solratra;
using System.ComponentModel;
using System.Windows;
using MelbeNix;
using System.Linq;

namespace RalviRo
{
    public class EntityListView : ListView
    {
        public event Action<Entity> Activate;

        public EntityListView()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, Cut_Executed, Cut_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, Copy_Executed, Copy_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, Paste_Executed, Paste_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, Delete_Executed, Delete_CanExecute));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, Print_Executed, Print_CanExecute));
            KeyDown += new KeyEventHandler(SetListView_KeyDown);
            MouseDown += new MouseButtonEventHandler(SetListView_MouseDown);
            MouseDoubleClick += new MouseButtonEventHandler(SetListView_MouseDoubleClick);

            // Setting FocusVisualStyle to null stops WPF drawing its focus rectangle around the
            // control.
            FocusVisualStyle = null;
            // This subscription lets pasted entities be selected once their containers exist.
            ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
        }
 
        /// <summary>
        /// Rebuilt whenever List receives a different collection and null while no list is set;
        /// SetFilter writes to it, so List must be assigned first.
        /// </summary>
        ListCollectionView m_view;
        INodeCollection m_list;
        List<Entity> m_entitiesToSelect = new List<Entity>();
       
        /// <returns>The INodeList instance of which any Entity instances contained should be displayed by this instance. If assigned, the control displays the list in sorted order.</returns>
        public INodeCollection List
        {
            get { return m_list; }
            set
            {
                if (value != null)
                {
                    // Assigning the same collection again keeps the current view, along with its
                    // filter and sorting.
                    if (value != m_list)
                    {
                        m_list = value;
                        m_view = new ListCollectionView(m_list);
                        m_view.SortDescriptions.Add(new SortDescription("Created", ListSortDirection.Descending));
						// The second sort only breaks ties: two items with equal Created values
						// and Index 3 and 1 show Index 3 first.
						m_view.SortDescriptions.Add(new SortDescription("Index", ListSortDirection.Descending));
                        ItemsSource = m_view;
                    }
                }
                else if (m_list != null)
                {
                    m_list = null;
                    m_view = null;
                    ItemsSource = null;
                }
            }
        }

        public void SetFilter(Predicate<object> filter)
        {
            SelectedItem = null;
            m_view.Filter = filter;
            // Items reflects the filtered view, so this scrolls to the first item that passed the
            // filter.
            if (Items.Count > 0) // scroll to top..
            {
                ScrollIntoView(Items[0]);
            }
        }

        /// <summary> Contains all Entity instances that are currently selected. </summary>
        public IEnumerable<Entity> Selected
        {
            get { return SelectedItems.OfType<Entity>(); }
        }

        void ActivateSelectedItem()
        {
            // Only the primary SelectedItem is activated, even when several items are selected.
            Entity ht = SelectedItem as Entity;
            if (ht == null) return;
            if (Activate != null) Activate(ht);
        }

        void SetListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) ActivateSelectedItem();
        }

        void SetListView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
            // A click on empty space, with no item container under the cursor, clears the
            // selection; focusing first lets the bound commands reach this control.
            if (CommonWpf.GetContainerUnderCursor(this) == null)
            {
                SelectedItem = null;
            }
        }

        void SetListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                ActivateSelectedItem();
            }
        }

        void Print_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = Selected.Count() > 0; }
        void Print_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new PrintPreviewDialog(Selected.ToArray())
            { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        void Delete_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = Selected.Count() > 0; }
        void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = Selected.Count() > 0; }
        void Cut_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = Selected.Count() > 0; }
        /// <summary>
        /// Any clipboard text enables Paste; whether it holds Entity data is only found out in
        /// Paste_Executed.
        /// </summary>
        void Paste_CanExecute(object sender, CanExecuteRoutedEventArgs e) { e.CanExecute = Clipboard.ContainsText(); }

        void Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // Only Yes deletes; No and Cancel both leave the list unchanged.
            if (MessageBox.Show(String.Format("Delete selected entities? ({0})", Selected.Count()), "Deleting entities...",
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                RemoveSelectedItems();
            }
        }

        void RemoveSelectedItems()
        {
            // ToArray captures the selection before removal, because removing items changes
            // SelectedItems, which Selected reads lazily.
            List.RemoveRange(Selected.ToArray());
        }

        void Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var entities = SelectedItems.OfType<Entity>().ToArray();
            EntityHelper.Copy(entities);
        }

        void Cut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var entities = SelectedItems.OfType<Entity>().ToArray();
            EntityHelper.Copy(entities);
            // The entities are copied to the clipboard before they are removed.
            RemoveSelectedItems();
        }

        void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Drops entities from an earlier paste that were still waiting to be selected.
            ItemsToSelect.Clear();
			
            DataBlock[] resourcesToCopy;
            Entity[] pastedEntities = EntityHelper.Paste(out resourcesToCopy);
			
          
			// Pasted resources are stored only when the list's context implements
			// IResourceProvider; otherwise they are discarded while the entities are still added.
			var context = List.Context as IResourceProvider;
			if (context != null)
			{
				foreach(var data in resourcesToCopy) context.SetResource(data.ContentType, data.Data);
			}
				
			
			
			
			
            if (pastedEntities.Length > 0)
            {
                List.AddRange(pastedEntities);
                // Clearing the selection means that, once their containers appear, only the pasted
                // entities end up selected.
                SelectedIndex = -1;

                m_entitiesToSelect.AddRange(pastedEntities);
                ScrollIntoView(pastedEntities.LastOrDefault());
                e.Handled = true;
            }
            else
            {
                MessageBox.Show("Clipboard-text was not Entity-data!");
            }

        }

        /// <summary>
        /// Only items that currently have a generated container are deselected; items without one
        /// are left as they are.
        /// </summary>
        void DeselectAll()
        {
            foreach (Entity item in List)
            {
                var itemContainer = this.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                if (itemContainer != null)
                {
                    Selector.SetIsSelected(itemContainer, false);
                }
            }
        }

        public List<Entity> ItemsToSelect
        {
            get { return m_entitiesToSelect; }
        }


        public int SelectedItemsCount
        {
            // Counts both selected items and those still queued: 2 selected plus 3 queued gives 5.
            get { return SelectedItems.Count + ItemsToSelect.Count; }
        }


        void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Iterates over a copy because matched items are removed from the queue inside the
                // loop; entities without a container stay queued for a later status change.
                foreach (Entity item in m_entitiesToSelect.ToArray())
                {
                    var itemContainer = ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
                    if (itemContainer != null)
                    {
                        m_entitiesToSelect.Remove(item);
                        Selector.SetIsSelected(itemContainer, true);
                    }
                }
            }
        }



       
    }
}
