/*
 * Keeps a case-insensitive map from string keys to child nodes alongside the ordered child list of
 * NodeCollection. A node enters the list only after its key is in the map, so Add(key, node) is
 * the way in, and the inherited Add without a key inserts nothing. Removal, clearing and
 * replacement keep the map in step and raise KeyRemoved. ChangeKey renames an entry and raises
 * KeyChanged, and the XML methods carry a key with each child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Solratra;
using System.Collections;


namespace MelbeNix
{
    /// <summary>
    /// Provides keys for child nodes.
    /// </summary>
    public class NodeDictionary<T> : NodeCollection<T>, INodeDictionary where T : Node
    {
        /// <summary>Occurs when a <see cref="Node"/>'s key is changed.</summary>
        public event EventHandler<PropertyChangedEventArgs<string>> KeyChanged;
        /// <summary>Occurs when a <see cref="Node"/> is removed and its key needs to be removed.</summary>
        public event EventHandler<PropertyChangedEventArgs<string>> KeyRemoved;

        /// <summary>
		/// Returns a <see cref="T">Node</see>, which Key property corresponds the specified value.
		/// </summary>
		/// <param name="key">A value identifying the Node to find.</param>
        /// <returns>A <see cref="T"/> corresponding to the specified Key.</returns>
        public T this[string key]
        {
            // Throws KeyNotFoundException for a missing key. Lookup ignores case, so "Alpha" and
            // "ALPHA" find the same node, but spaces around the key are not trimmed here.
            get { return m_dict[key]; }
        }

        /// <summary>Converts the collection to dictionary.</summary>
		/// <returns>Dictionary of all named nodes.</returns>
		/// <remarks>Anonymous nodes are skipped.</remarks>
        public Dictionary<string, T> ToDictionary()
        {
            var dict = new Dictionary<string, T>();
            string key;
            foreach (T node in this)
            {
                key = GetKeyByNode(node);
                // Nodes without a key are left out. The returned dictionary uses the default
                // comparer, so its lookups are case-sensitive, unlike the internal map.
                if (!string.IsNullOrEmpty(key)) dict.Add(key, node);
            }
            return dict;
        }

        private Dictionary<string, T> m_dict = new Dictionary<string, T>(StringComparer.InvariantCultureIgnoreCase);

        public bool Contains(string key)
        {
            // Null or empty keys are never contained. The key is trimmed before lookup, so " a"
            // matches a node stored under "A".
            if (string.IsNullOrEmpty(key)) return false;
            return m_dict.ContainsKey(key.Trim());
        }

        public void Add(string key, T node)
        {
            // The map entry goes in first because InsertItem accepts only nodes already present as
            // map values; a duplicate key throws here before the node is added to the list.
            m_dict.Add(key, node);
            this.Add(node);
        }

        public void Remove(string key)
        {
            this.Remove(m_dict[key]);
        }

        void OnKeyRemoved(string key)
        {
            var keyRemoved = this.KeyRemoved;
            if (keyRemoved != null)
                keyRemoved(this, new PropertyChangedEventArgs<string>(key, null));
        }

        protected override void InsertItem(int index, T node)
        {
            // Nodes arriving through the inherited Add, Insert or AddRange without a prior
            // Add(key, node) are dropped silently.
            if (!this.m_dict.ContainsValue(node)) return;    
            base.InsertItem(index, node);
        }

        protected override void RemoveItem(int index)
        {
            // The key is found and removed from the map before the list removal, and KeyRemoved
            // carries it as the old value with null as the new one.
            var key = GetKeyByNode(this[index]);
            this.m_dict.Remove(key);
            OnKeyRemoved(key);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            string key;
            foreach (var item in this)
            {
                // Each key leaves the map and is announced before the base clear disconnects the
                // nodes.
                key = GetKeyByNode(item);
                m_dict.Remove(key);
                OnKeyRemoved(key);
            }
            base.ClearItems();
        }

        protected override void SetItem(int index, T node)
        {
            // The replacement node takes over, in the map, the key of the node it replaces.
            this.m_dict[this.GetKeyByNode(this[index])] = node;
            base.SetItem(index, node);
        }

        public override void Import(Node node)
        {
            var collection = node as INodeDictionary;
            if (collection != null)
            {
                // Each clone keeps the key its source has in the source dictionary, read through
                // the source node's Key property.
                foreach (var item in collection.OfType<T>())
                    this.Add(item.Key, item.Clone() as T);
            }
        }

        public string GetKeyByNode(Node node)
        {
            // Scans the map by reference, so the cost grows with the number of keys; a node not in
            // the map gives null.
            var matchingNode = m_dict.Where((kvp) => ReferenceEquals(kvp.Value, node)).Select((kvp) => kvp.Key);
            return matchingNode.FirstOrDefault();
        }

        public bool ChangeKey(Node node, string newKey)
        {
            string oldKey = this.GetKeyByNode(node);
            // Fails when the node has no key or the new key is already used, compared ignoring
            // case: renaming "a" to "A" returns false because "A" already matches "a".
            if (string.IsNullOrEmpty(oldKey) || m_dict.ContainsKey(newKey)) return false;
            m_dict.Remove(oldKey);
            m_dict.Add(newKey, node as T);
            var keyChanged = this.KeyChanged;
            if (keyChanged != null)
                keyChanged(this, new PropertyChangedEventArgs<string>(oldKey, newKey));
            return true;
        }

        public void RemoveRange(IEnumerable<string> keys)
        {
            // Missing keys are skipped. The update closes with EndUpdate(false), which through
            // NodeCollection raises one Reset for all the removals.
            this.BeginUpdate();
            foreach (string key in keys)
            {
                if (this.Contains(key)) this.Remove(key.Trim());
            }
            this.EndUpdate(false);
        }

        #region Xml

        protected override void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader.IsEmptyElement) return;
            while (reader.Read() && reader.IsStartElement())
            {
                // The key is read from the Key attribute in the MelbeNix namespace; elements with
                // no key or a duplicate key are skipped whole, up to their end element.
                string key = reader["Key", Element.Namespace];
                if (!string.IsNullOrEmpty(key) && !this.Contains(key))
                {
                    var node = ElementSerializer.Instance.Deserialize(reader) as T;
                    if (node != null) this.Add(key, node);
                }
                else reader.ReadSubtree().Close();
            }
        }

        protected override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Each node is written with its key passed to the serializer. Unlike the base
            // WriteXml, this does not consult IncludeList or HasAnythingToSerialize.
            foreach (T node in this)
                ElementSerializer.Instance.Serialize(writer, node, GetKeyByNode(node));
        }

        #endregion
    }

}
