/*
 * Builds a tree of nodes in which each node owns an observable list of children and holds a link
 * to its parent. Children enter and leave only through ChildCollection, whose overrides call the
 * host's Connect and Disconnect, so the Parent link, the connect and disconnect events and the
 * dirty flag stay in step with the list. Property changes, events and messages travel up by
 * bubbling through Parent and down by tunnelling through Children; dirtiness climbs to ancestors,
 * while clearing it descends to children. NodeCollection exposes the child list as a typed IList,
 * batching change notifications between BeginUpdate and EndUpdate and optionally capping its size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Solratra;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace MelbeNix
{
    /// <summary>A Node.</summary>
    public abstract class Node : Element
    {
        /// <summary>Occurs when [bubble property changed].</summary>
        public event Action<Node, string> BubblePropertyChanged;
        
        /// <summary>Occurs when [connecting].</summary>
        public event EventHandler<NodeEventArgs> Connecting;
        /// <summary>Occurs when [connected].</summary>
        public event EventHandler<NodeEventArgs> Connected;

        /// <summary>Occurs when [disconnecting].</summary>
        public event EventHandler<NodeEventArgs> Disconnecting;
        /// <summary>Occurs when [disconnected].</summary>
        public event EventHandler<NodeEventArgs> Disconnected;

        /// <summary>Occurs when [node parent changed].</summary>
        public event EventHandler<NodeEventArgs> ParentChanged;

        /// <summary>Initializes a new instance of the <see cref="Node" /> class.</summary>
        protected Node()
            : base()
        {
            // Any Dirty raised by the base class sets IsDirty, the flag that callers read and that
            // clearing pushes down the subtree.
            base.Dirty += Node_Dirty;
        }

        void Node_Dirty(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        /// <summary>
        /// The key lives in a parent implementing INodeDictionary; with any other parent, or none,
        /// the getter returns null and the setter does nothing.
        /// </summary>
        public string Key
        {
            get
            {
                var dictionary = this.Parent as INodeDictionary;
                if (dictionary != null)
                    return dictionary.GetKeyByNode(this);
                return null;
            }
            set
            {
                var dictionary = this.Parent as INodeDictionary;
                if (dictionary != null)
                {
                    // Raises the change, and marks the node dirty so the new key is saved,
                    // only when the dictionary accepted the new key.
                    if (dictionary.ChangeKey(this, value))
                    {
                        OnPropertyChanged("Key");
                        OnDirty();
                    }
                }
            }
        }

        public event EventHandler<PropertyChangedEventArgs<NodeContext>> ContextChanged;

        protected virtual void OnContextChanged(NodeContext oldValue, NodeContext newValue)
        {
            var ev = this.ContextChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs<NodeContext>(oldValue, newValue));
        }

        /// <summary>
        /// Dirtiness climbs to the parent, so a change deep in the tree marks each ancestor in
        /// turn; it is not passed up while this node IsUpdating.
        /// </summary>
        protected override void OnDirty()
        {
            base.OnDirty();
            if (this.Parent != null && this.IsUpdating == false)
                this.Parent.OnDirty();
        }
        
        bool m_isDirty;
        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                SetPropertyValue(ref m_isDirty, value, "IsDirty", true);
                // Clearing the flag cascades through Children, so marking a node clean marks its
                // whole subtree clean; setting it true leaves the children as they are.
                if (value == false)
                {
                    //Propagating to child nodes
                    foreach (Node node in Children) node.IsDirty = false;
                }
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // Changes made while the node is being read from XML raise neither PropertyChanged nor
            // the bubbling event.
            if (this.IsDeserialising) return;
            base.OnPropertyChanged(propertyName);
            OnBubblePropertyChanged(this, propertyName);
        }

        /// <summary>
        /// Each ancestor's BubblePropertyChanged fires with the node where the change began, so one
        /// handler on a root sees changes anywhere below it.
        /// </summary>
        protected virtual void OnBubblePropertyChanged(Node node, string propertyName)
        {
            var bubbling = this.BubblePropertyChanged;
            if (bubbling != null) bubbling(node, propertyName);
            //Propagating to parent
            if (this.Parent != null)
                this.Parent.OnBubblePropertyChanged(node, propertyName);
        }

        /// <summary>
        /// Tunnel methods visit the subtree depth first; the base versions only forward, and
        /// subclasses override them to react.
        /// </summary>
        protected virtual void OnTunnelPropertyChanged(Node node, string propertyName)
        {
            //Propagating to children
            foreach (Node child in this.Children)
                child.OnTunnelPropertyChanged(node, propertyName);
        }

        /// <summary>
        /// The handled flag is passed up unchanged by the base version; only an override can act on
        /// it.
        /// </summary>
        protected virtual void OnBubbleEvent(Node node, EventType eventType, bool handled)
        {
            //Propagating to parent
            if (this.Parent != null)            
                this.Parent.OnBubbleEvent(node, eventType, handled);            
        }

        protected virtual void OnTunnelEvent(Node node, EventType eventType)
        {
            //Propagating to children
            foreach (Node child in this.Children)
                child.OnTunnelEvent(node, eventType);
        }

        protected virtual void OnBubbleMessage(Node node, string message, object e)
        {
            //Propagating to parent
            if (this.Parent != null)
                this.Parent.OnBubbleMessage(node, message, e);
        }

        protected virtual void OnTunnelMessage(Node node, string message, object e)
        {
            //Propagating to children
            foreach (Node child in this.Children)
                child.OnTunnelMessage(node, message, e);
        }

        /// <summary>
        /// Assigned only by Connect and Disconnect. ParentChanged fires only when SetPropertyValue
        /// returns true, and it carries the new parent, which is null after a disconnect.
        /// </summary>
        Node m_parent;
        public Node Parent
        {
            get
            {
                return m_parent;
            }
            private set
            {
                if (SetPropertyValue(ref m_parent, value, "Parent", true))
                {
                    var handler = this.ParentChanged;
                    if (handler != null) handler(this, new NodeEventArgs(m_parent));
                }
            }
        }

        public Node GrandParent
        {
            get
            {
                if (this.Parent == null) return null;
                return this.Parent.Parent;
            }
        }

        /// <summary>
        /// Climbs recursively, so the cost grows with the depth of the node; a node with no parent
        /// is its own root.
        /// </summary>
        public Node Root
        {
            get
            {
                if (this.Parent == null) return this;
                return this.Parent.Root;
            }
        }

        /// <summary>
        /// True exactly when Parent is null, since only then does Root return the node itself.
        /// </summary>
        public bool IsRoot { get { return object.ReferenceEquals(this, this.Root); } }

        /// <summary>
        /// Created on first use and bound to this node as host; the writable list is protected, so
        /// outside code sees only the read-only Children wrapper.
        /// </summary>
        protected ChildCollection ChildrenInternal
        {
            get
            {
                if (m_childrenInternal == null) m_childrenInternal = new ChildCollection(this);
                return m_childrenInternal;
            }
        }
        ChildCollection m_childrenInternal;

        public ReadOnlyChildCollection Children
        {
            get
            {
                // The read-only wrapper is a live view over ChildrenInternal, so one instance is
                // built and then reused.
                if (m_children == null) m_children = new ReadOnlyChildCollection(ChildrenInternal);
                return m_children;
            }
        }
        ReadOnlyChildCollection m_children;

        public IEnumerable<Node> Ancestors { get { return GetAncestors(false); } }
        public IEnumerable<Node> AncestorsAndSelf { get { return GetAncestors(true); } }

        public IEnumerable<Node> Descendants { get { return GetDescendants(false); } }
        public IEnumerable<Node> DescendantsAndSelf { get { return GetDescendants(true); } }

        /// <summary>
        /// A node without a parent returns -1.
        /// </summary>
        public int Index { get { return (this.Parent == null ? -1 : this.Parent.Children.IndexOf(this)); } }
        public IEnumerable<Node> PrecedingSiblings
        {
            get
            {
                if (this.Parent == null) return Enumerable.Empty<Node>();
                // Index is read inside the filter, so it is recomputed for every sibling each time
                // the sequence is enumerated; for a node at index 2 this yields the children at 0
                // and 1.
                return this.Parent.ChildrenInternal.Where((n, i) => i < Index);
            }
        }
        public IEnumerable<Node> FollowingSiblings
        {
            get
            {
                if (this.Parent == null) return Enumerable.Empty<Node>();
                return this.Parent.ChildrenInternal.Where((n, i) => i > Index);
            }
        }


        private IEnumerable<Node> GetAncestors(bool andSelf)
        {
            if(andSelf) yield return this;
            Node p = this.Parent;
            while (p != null)
            {
                yield return p;
                p = p.Parent;
            }
        }


        /// <summary>
        /// Yields in depth-first pre-order, so each child comes before its own descendants, and the
        /// subtree is walked lazily through nested iterators.
        /// </summary>
        private IEnumerable<Node> GetDescendants(bool andSelf)
        {
            if(andSelf) yield return this;
            foreach (Node child in this.Children)
                foreach (Node descendant in child.GetDescendants(true))
                    yield return descendant;
        }

        public enum EventType
        {
            /// <summary>
            /// There is no Disconnecting member; Disconnect sends only Disconnected along the
            /// bubble and tunnel routes.
            /// </summary>
            Connecting, Connected, Disconnected
        }

        /// <summary>
        /// Called by ChildCollection before the list changes, so a false result keeps the node out
        /// of the list. The Connecting bubble starts at this host because the node has no parent
        /// yet. The node's own stored context is dropped, since Context is read from the root of
        /// the tree it joins. The Connected bubble then starts at the node and, with Parent now
        /// set, reaches this host and its ancestors, and the tunnel reaches the node's own subtree.
        /// </summary>
        private bool Connect(Node node)
        {
            if (!CanConnect(node)) return false;
            this.OnBubbleEvent(node, EventType.Connecting, false);
            node.OnConnecting(this);
            node.m_context = null;
            node.Parent = this;
            node.OnConnected(this);
            node.OnBubbleEvent(node, EventType.Connected, false);
            node.OnTunnelEvent(node, EventType.Connected);
            return true;
        }

        /// <summary>
        /// Rejects null, a node that already has a parent, and the root of this tree. Together
        /// these rule out cycles: every ancestor of this node except the root already has a parent,
        /// and this node itself is either the root or has a parent.
        /// </summary>
        private bool CanConnect(Node node)
        {
            return node != null && node.Parent == null && !object.ReferenceEquals(this.Root, node);
        }

        /// <summary>
        /// Returns false without any event for a node that has no parent. The parent is cleared
        /// before the Disconnected bubble, so that bubble runs on the detached node without
        /// climbing to the former parent, and the tunnel then reaches the node's subtree.
        /// </summary>
        private bool Disconnect(Node node)
        {
            if (node.Parent == null) return false;
            node.OnDisconnecting(this);
            node.Parent = null;
            node.OnDisconnected(this);
            node.OnBubbleEvent(node, EventType.Disconnected, false);
            node.OnTunnelEvent(node, EventType.Disconnected);
            return true;
        }

        /// <summary>Tries to remove this node</summary>
		/// <returns>True if node was removed, false if not</returns>
		public virtual bool TryRemove(Node child)
        {
            // The base Node refuses every removal; NodeCollection overrides this to remove the
            // child from its own list.
            return false;
        }

        public bool TryRemove()
        {
            // Asks the parent to remove this node; a node without a parent returns false.
            return (this.Parent != null && this.Parent.TryRemove(this));
        }

        /// <summary>
        /// Replaces the XML round trip of Element with a fresh instance filled by Import.
        /// Activator.CreateInstance needs a public parameterless constructor on the runtime type,
        /// and Import runs inside an update scope that is closed with EndUpdate(true).
        /// </summary>
        public sealed override Element Clone()
        {
            var node = Activator.CreateInstance(this.GetType()) as Node;
            node.BeginUpdate();
            node.Import(this);
            node.EndUpdate(true);
            return node;
        }
        public abstract void Import(Node node);

        protected virtual void OnConnecting(Node parent)
        {
            var handler = this.Connecting;
            if (handler != null) handler(this, new NodeEventArgs(parent));
        }
        protected virtual void OnConnected(Node parent)
        {
            var handler = this.Connected;
            if (handler != null) handler(this, new NodeEventArgs(parent));
        }

        protected virtual void OnDisconnecting(Node parent)
        {
            var handler = this.Disconnecting;
            if (handler != null) handler(this, new NodeEventArgs(parent));
        }

        protected virtual void OnDisconnected(Node parent)
        {
            var handler = this.Disconnected;
            if (handler != null) handler(this, new NodeEventArgs(parent));
        }

        /// <summary>Gets or sets the Context.</summary>
        public object Context
        {
            get
            {
                // Every node of one tree shares the context stored on its root, and the setter
                // ignores writes made on any non-root node.
                return this.Root.m_context;
            }
            set
            {
                if (this.IsRoot)
                    m_context = value;
            }
        }
        object m_context;

        public sealed class ReadOnlyChildCollection : ReadOnlyObservableCollection<Node>
        {
            internal ReadOnlyChildCollection(ChildCollection children)
                : base(children) { }
        }

        public sealed class ChildCollection : ObservableCollection<Node>
        {
            private Node m_host;

            internal ChildCollection(Node host)
            {
                m_host = host;
            }

            /// <summary>
            /// Every list change, moves included, also calls OnDirty on the host, which then climbs
            /// to its ancestors.
            /// </summary>
            protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                base.OnCollectionChanged(e);
                m_host.OnDirty();
            }

            protected override void InsertItem(int index, Node child)
            {
                // A node that Connect rejects is not inserted and raises no collection event, so
                // an add can return without adding anything.
                if (m_host.Connect(child))
                    base.InsertItem(index, child);
            }

            protected override void RemoveItem(int index)
            {
                // The child leaves the list only after Disconnect succeeds; a child with no parent
                // stays in the list.
                if (m_host.Disconnect(this[index]))
                    base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                // Items are removed one at a time so that each child is disconnected and its
                // events are raised. The host's update scope brackets the loop, and one Reset
                // follows the per-item Remove notifications.
                m_host.BeginUpdate();
                while (this.Count > 0) RemoveItem(0);
                m_host.EndUpdate();
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            /// <summary>
            /// If the new node cannot be connected, the old one stays connected in the list.
            /// </summary>
            protected override void SetItem(int index, Node node)
            {
                if (m_host.CanConnect(node) && m_host.Disconnect(this[index]) && m_host.Connect(node))
                    base.SetItem(index, node);
            }
        }
    }

    /// <summary>
    /// Typed list view over the node's children. Its IList members reach ChildrenInternal, whose
    /// overrides do the connecting and disconnecting, and CollectionChanged on this class relays
    /// the children's notifications with batching.
    /// </summary>
    public class NodeCollection<T> : Node, IList<T>, INodeCollection where T : Node
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public NodeCollection()
            : this(-1)
        {
        }

        /// <summary>
        /// A negative size means no limit; with a limit of 3, a fourth insert is dropped without
        /// error.
        /// </summary>
        int m_maxSize = -1;

        public NodeCollection(int maxSize)
        {
            m_maxSize = maxSize;
            // Subscribes in the constructor so that each child list change is relayed or, during
            // an update, recorded for one Reset at EndUpdate.
            ChildrenInternal.CollectionChanged += OnChildrenCollectionChanged;
            IncludeList = new Collection<T>();
        }

        public override void Import(Node node)
        {
            var collection = node as INodeCollection;
            if (collection != null)
            {
                // Clones each item of type T in the source and adds the copies. Items of other
                // types are skipped, and the size limit still applies.
                foreach (var item in collection.OfType<T>())
                    Add(item.Clone() as T);
            }
        }

        public Collection<T> IncludeList { get; private set; }

        /// <summary>
        /// An empty collection reports nothing to write, so a parent NodeCollection's WriteXml
        /// leaves it out.
        /// </summary>
        public override bool HasAnythingToSerialize { get { return this.Count > 0; } }

        bool m_collectionHasChanged;
        private void OnChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // During an update the individual notifications are dropped and only the fact of a
            // change is kept.
            if (IsUpdating)
                m_collectionHasChanged = true;
            else
                OnCollectionChanged(e);
        }

        public override void EndUpdate(bool suppressDirty)
        {
            // Node.Clone's EndUpdate(true) lands here, so a collection filled by Import raises one
            // Reset if its inserts were recorded during the update.
            this.EndUpdate(suppressDirty, false);
        }

        public void EndUpdate(bool suppressDirty, bool suppressCollectionReset)
        {
            // The base scope is closed first. Then one Reset stands for all changes recorded
            // during the update, unless suppressCollectionReset is set because the caller raises
            // its own notification. The recorded flag is cleared either way, so the next update
            // starts fresh.
            base.EndUpdate(suppressDirty);
            if (!m_collectionHasChanged) return;
            m_collectionHasChanged = false;
            if (!suppressCollectionReset)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                //Workaround for collection views that does not implement the case when multiple items are added/removed at once
                if (
                        (e.NewItems != null && e.NewItems.Count > 1) ||
                        (e.OldItems != null && e.OldItems.Count > 1)
                    )
                {
                    // Each handler is served separately: a handler whose target is an
                    // ICollectionView gets Refresh instead of the event, and every other handler
                    // gets the event unchanged. AddRange with 3 nodes, for example, raises one Add
                    // event with 3 NewItems and takes this path.
                    foreach (var item in CollectionChanged.GetInvocationList())
                    {
                        var itemHandler = (NotifyCollectionChangedEventHandler)item;
                        if (itemHandler.Target is ICollectionView)
                            ((ICollectionView)itemHandler.Target).Refresh();
                        else
                            itemHandler(this, e);
                    }
                }
                else
                    CollectionChanged(this, e);
            }
        }


        protected override void ReadXml(XmlReader reader)
        {
            // An empty element has no children to read. Otherwise each child start element is
            // handed to the serializer, results that are not T are dropped, and reading stops at
            // the first node that is not a start element, such as the parent's end tag.
            if (reader.IsEmptyElement) return;
            while (reader.Read() && reader.IsStartElement())
            {
                var node = ElementSerializer.Instance.Deserialize(reader) as T;
                if (node != null)
                    Add(node);
            }
        }

        protected override void WriteXml(XmlWriter writer)
        {
            foreach (T node in this)
            {
                // An empty IncludeList writes every child, but once it has entries only the listed
                // children are written. Children with nothing to serialize are skipped in both
                // cases.
                if (IncludeList.Count == 0 || IncludeList.Contains(node))
                    if(node.HasAnythingToSerialize)
                        ElementSerializer.Instance.Serialize(writer, node);
            }
        }

        void INodeCollection.AddRange(IEnumerable<Node> nodes)
        {
            this.AddRange(nodes.OfType<T>());
        }

        public void AddRange(IEnumerable<T> nodes)
        {
            // The per-item notifications are held back by the update, which closes without its
            // Reset, and then one Add event lists the passed nodes. The sequence is enumerated
            // three times (to count, to add and to build the array), so it must yield the same
            // items each time; an empty sequence returns before any update.
            if (nodes.Count() == 0) return;
            this.BeginUpdate();
            foreach (var node in nodes)
                this.Add(node);
            this.EndUpdate(false, true);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, nodes.ToArray()));
        }

        void INodeCollection.RemoveRange(IEnumerable<Node> nodes)
        {
            this.RemoveRange(nodes.OfType<T>());
        }

        public void RemoveRange(IEnumerable<T> nodes)
        {
            // Mirrors AddRange: one Remove event listing the passed nodes replaces the per-item
            // notifications.
            if (nodes.Count() == 0) return;
            this.BeginUpdate();
            foreach (var node in nodes)
                this.Remove(node);
            this.EndUpdate(false, true);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, nodes.ToArray()));
        }

        public override bool TryRemove(Node child)
        {
            // A child that is not T becomes null, is not found, and yields false.
            return Remove(child as T);
        }

        public void MoveUp(T node)
        {
            // MoveUp on the first item calls MoveTo(0, -1), which fails the bounds check and
            // leaves the list unchanged; MoveDown on the last item likewise does nothing.
            if (Contains(node)) this.Move(IndexOf(node), -1);
        }

        public void MoveDown(T node)
        {
            if (Contains(node)) this.Move(IndexOf(node), 1);
        }

        public void Move(int index, int offset)
        {
            MoveTo(index, index + offset);
        }

        public bool MoveTo(int oldIndex, int newIndex)
        {
            // Both indices must lie in 0..Count-1. The move goes through
            // ObservableCollection.Move, which raises one Move notification, and ChildCollection
            // then calls OnDirty.
            if (oldIndex < 0 || oldIndex >= this.Count || newIndex < 0 || newIndex >= this.Count) return false;
            this.ChildrenInternal.Move(oldIndex, newIndex);
            return true;
        }

        /// <summary>Clears the items.</summary>
        protected virtual void ClearItems()
        {
            this.ChildrenInternal.Clear();
        }

        /// <summary>Inserts the item.</summary>
        /// <param name="index">The index.</param>
        /// <param name="node">The node.</param>
        protected virtual void InsertItem(int index, T node)
        {
            // Add, Insert and the IList Add and Insert all reach this method, so the size limit
            // and subclass checks apply to each; a full collection drops the node silently.
            if (m_maxSize < 0 || this.Count < m_maxSize)
                this.ChildrenInternal.Insert(index, node);
        }

        /// <summary>Removes the item.</summary>
        /// <param name="index">The index.</param>
        protected virtual void RemoveItem(int index)
        {
            this.ChildrenInternal.RemoveAt(index);
        }

        /// <summary>Sets the item.</summary>
        /// <param name="index">The index.</param>
        /// <param name="node">The node.</param>
        protected virtual void SetItem(int index, T node)
        {
            this.ChildrenInternal[index] = node;
        }

        public int IndexOf(T node)
        {
            return this.ChildrenInternal.IndexOf(node);
        }

        public void Insert(int index, T node)
        {
            this.InsertItem(index, node);
        }

        public void RemoveAt(int index)
        {
            this.RemoveItem(index);
        }

        public T this[int index]
        {
            get
            {
                return this.ChildrenInternal[index] as T;
            }
            set
            {
                this.SetItem(index, value);
            }
        }

        public void Add(T node)
        {
            this.InsertItem(this.Count, node);
        }

        public void Clear()
        {
            this.ClearItems();
        }

        public bool Contains(T node)
        {
            return this.ChildrenInternal.Contains(node);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.ChildrenInternal.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.ChildrenInternal.Count; }
        }

        public bool Remove(T node)
        {
            int index = IndexOf(node);
            if (index >= 0)
            {
                this.RemoveItem(index);
                return true;
            }
            return false;
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return ((ICollection<Node>)this.ChildrenInternal).IsReadOnly; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.ChildrenInternal.Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.ChildrenInternal.GetEnumerator();
        }


        #region IList

        int IList.Add(object value)
        {
            this.InsertItem(this.Count, (T)value);
            // Returns the index after insertion, or -1 when the size limit or Connect refused the
            // node.
            return this.IndexOf((T)value);
        }
        void IList.Clear()
        {
            this.ClearItems();
        }
        bool IList.Contains(object value)
        {
            return ((IList)this.ChildrenInternal).Contains(value);
        }
        int IList.IndexOf(object value)
        {
            return ((IList)this.ChildrenInternal).IndexOf(value);
        }
        void IList.Insert(int index, object value)
        {
            this.InsertItem(index, (T)value);
        }
        bool IList.IsFixedSize
        {
            get { return ((IList)this.ChildrenInternal).IsFixedSize; }
        }
        bool IList.IsReadOnly
        {
            get { return ((IList)this.ChildrenInternal).IsReadOnly; }
        }
        void IList.Remove(object value)
        {
            // The cast throws for a value that is not T before any lookup is made.
            int index = this.IndexOf((T)value);
            if (index >= 0)
                RemoveItem(index);
        }
        void IList.RemoveAt(int index)
        {
            this.RemoveItem(index);
        }
        object IList.this[int index]
        {
            get
            {
                return ((IList)this.ChildrenInternal)[index];
            }
            // Writes to ChildrenInternal directly, so this path does not go through the SetItem of
            // this class or its subclasses.
            set
            {
                ((IList)this.ChildrenInternal)[index] = value;
            }
        }

        #endregion

        #region ICollection

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.ChildrenInternal).CopyTo(array, index);
        }
        int ICollection.Count
        {
            get { return ((ICollection)this.ChildrenInternal).Count; }
        }
        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)this.ChildrenInternal).IsSynchronized; }
        }
        object ICollection.SyncRoot
        {
            get { return ((ICollection)this.ChildrenInternal).SyncRoot; }
        }

        #endregion


    }

}
