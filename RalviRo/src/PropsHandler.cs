/*
 * Keeps every entity's Props in a collection aligned with a shared dictionary of common props.
 * Renaming or removing a common key is applied to each entity directly. Other changes to the
 * common props, and a reset of the collection, rebuild all entities, while added entities are
 * rebuilt one by one. A rebuild puts the common keys first in common order, keeps local values
 * where it can, and appends any extra local props. BeginUpdate and EndUpdate bracket each batch of
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MelbeNix;

namespace RalviRo
{
    /// <summary>
    /// Handles the Common parts of the Props/CommonProps
    /// </summary>
    public sealed class PropsHandler
    {
        public PropsHandler(NodeDictionary<ContainerBase> commonProps, INodeCollection collection)
        {
            m_commonProps = commonProps;
            m_commonProps.CollectionChanged += m_commonProps_CollectionChanged;
            m_commonProps.KeyChanged += m_commonProps_KeyChanged;
            m_commonProps.KeyRemoved += m_commonProps_KeyRemoved;
            m_collection = collection;
            m_collection.CollectionChanged += m_collection_CollectionChanged;
        }

        private void m_commonProps_KeyRemoved(object sender, Solratra.PropertyChangedEventArgs<string> e)
        {
            m_collection.BeginUpdate();
            foreach (Entity entity in m_collection)
                entity.Props.Remove(e.OldValue);
            m_collection.EndUpdate();
        }

        /// <summary>
        /// Expects every entity to already hold a prop under the old key.
        /// </summary>
        private void m_commonProps_KeyChanged(object sender, Solratra.PropertyChangedEventArgs<string> e)
        {
            m_collection.BeginUpdate();
            foreach (Entity entity in m_collection)
                entity.Props[e.OldValue].Key = e.NewValue;
            m_collection.EndUpdate();
        }

        private void m_commonProps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A removal triggers no rebuild; entities lose a removed key only through KeyRemoved.
            if (e.Action != NotifyCollectionChangedAction.Remove)
                RefreshProps();
        }

        void m_collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_commonProps.Count == 0)
                return;


            // Only Add and Replace rebuild the new items, and Reset rebuilds all; Remove and Move
            // leave props alone.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var entity in e.NewItems.OfType<Entity>())
                    RefreshProps(entity);
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
                RefreshProps();
        }

        public void RefreshProps()
        {
            m_collection.BeginUpdate();

            foreach (Entity entity in m_collection)
                RefreshProps(entity);
            
            m_collection.EndUpdate();
        }

        /// <summary>
        /// Leaves the entity untouched when its first N props match the N common props in order, by
        /// key ignoring case and by container type. Extra props after them are allowed, so common
        /// [Name, Size] matches local [name, Size, Note].
        /// </summary>
        private void RefreshProps(Entity entity)
        {
            bool matches = true;
            for (int i = 0; i < m_commonProps.Count; i++)
                if (
                    entity.Props.Count <= i || !string.Equals(entity.Props[i].Key, m_commonProps[i].Key, StringComparison.InvariantCultureIgnoreCase)
                    ||
                    entity.Props[i].GetType() != m_commonProps[i].GetType())
                {
                    matches = false;
                    break;
                }

            if (matches)
                return;

            //Copy local props to a dictionary
            var localProps = entity.Props.ToDictionary();

            //Clear everything, and re-add
            entity.Props.BeginUpdate();

            entity.Props.Clear();

            foreach (var pair in m_commonProps.ToDictionary())
            {
                if (localProps.ContainsKey(pair.Key))
                {
                    // A local node of the matching type is kept as it is, with its value.
                    ContainerBase node = localProps[pair.Key];

                    if (node.GetType() != pair.Value.GetType())
                    {

                        // On a type mismatch, a clone of the common template takes the local text
                        // value, unless that text is empty.
                        node = pair.Value.Clone() as ContainerBase;
                        if (!string.IsNullOrEmpty(localProps[pair.Key].ValueString))
                            node.ValueString = localProps[pair.Key].ValueString;
                    }

                    entity.Props.Add(pair.Key, node);
                }
                else
                    entity.Props.Add(pair.Key, pair.Value.Clone() as ContainerBase);
            }

            // Local props with no common key are added back after all common ones.
            foreach (var pair in localProps)
                if (!entity.Props.Contains(pair.Key))
                    entity.Props.Add(pair.Key, pair.Value);

            entity.Props.EndUpdate();
        }

        NodeDictionary<ContainerBase> m_commonProps;
        INodeCollection m_collection;

        /// <summary>
        /// Passes each prop's value, fetched with "?", as a positional format argument, so {0} -
        /// {1} with values A and B gives A - B. Any failure, such as an index past the prop count,
        /// returns an empty string.
        /// </summary>
        public static string FormatProps(Entity entity, string format)
        {
            try
            {
                return string.Format(format, entity.Props
                    .Select(n => (object)n.GetValue("?")).ToArray()).Trim();
            }
            catch { return string.Empty; }
        }


    }
}
