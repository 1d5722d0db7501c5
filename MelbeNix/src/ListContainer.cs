using System.Collections.ObjectModel;
using Solratra;

namespace MelbeNix
{
    /// <summary>
    /// A node representing an observable list of values.
    /// </summary>
    public abstract class ListContainer<T> : Container<ObservableCollection<T>>
    {
        /// <summary>
        /// The handler is attached before the first collection is assigned so that this initial
        /// list is also watched. A new list starts empty, never null.
        /// </summary>
        protected ListContainer(StringConverter<T> converter)
            : base(new ListConverter<T>(converter))
        {
            this.ValueChanged += this.CollectionContainer_ValueChanged;

            this.UpdateValue(new ObservableCollection<T>());
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, so edits to a
        /// replaced list no longer mark this node dirty.
        /// </summary>
        void CollectionContainer_ValueChanged(object sender, PropertyChangedEventArgs<ObservableCollection<T>> e)
        {
            if (e.OldValue != null) {

                e.OldValue.CollectionChanged -= this.OnCollectionChanged;
            }

            if (e.NewValue != null) {

                e.NewValue.CollectionChanged += this.OnCollectionChanged;
            }
        }

        /// <summary>
        /// Adding, removing or replacing items marks the node dirty even though the list reference
        /// itself does not change.
        /// </summary>
        void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // attach to all containers so that propeties node will be marked dirty
            // when changes occour.

            this.OnDirty();
        }
    }
}
