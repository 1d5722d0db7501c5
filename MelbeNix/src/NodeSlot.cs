/*
 * Holds at most one child node of type T and keeps the base ChildrenInternal in step with it.
 * Setting Node removes the old child, adds the new one, and raises NodeChanged only when
 * SetPropertyValue reports a change. INodeSlot exposes the slot untyped for code that doesn't know
 * T. In XML the child is written as its own registered element and read back by tag through
 * ElementSerializer.
 */
using Solratra;
using System;

namespace MelbeNix
{
    public class NodeSlot<T> : Node, INodeSlot where T : Node
    {
        #region Fields

        private T m_node;
        private EventHandler<PropertyChangedEventArgs<T>> m_nodeChanged;

        #endregion

        #region Constructors

        public NodeSlot()
        {
        }

        /// <summary>
        /// Sets the field directly, so no NodeChanged is raised for the initial child.
        /// </summary>
        public NodeSlot(T node)
        {
            if (node != null)
            {
                m_node = node;
                ChildrenInternal.Add(m_node);
            }
        }

        public event EventHandler<PropertyChangedEventArgs<T>> NodeChanged
        {
            add { m_nodeChanged += value; }
            remove { m_nodeChanged -= value; }
        }

        #endregion

        #region INodeSlot Members

        public Type GetNodeType()
        {
            return typeof(T);
        }

        public Node GetNode()
        {
            return Node;
        }

        public void SetNode(Node node)
        {
            // Null fails the is T test, so SetNode cannot clear the slot; clearing uses Node =
            // null or TryRemove.
            if (node is T)
            {
                Node = node as T;
            }
        }

        #endregion

        #region Methods

        public override bool TryRemove(Node child)
        {
            // Only the same instance matches; an equal but distinct node is not removed.
            if (Node != null && child != null && Object.ReferenceEquals(Node, child))
            {
                Node = null;
                return true;
            }

            return false;
        }

        public override void Import(Node node)
        {
            var slot = node as INodeSlot;
            if (slot != null && slot.GetNode() != null)
            {
                // Takes a Clone() of the source's child rather than the child itself. An empty
                // source slot leaves this slot as it is.
                Node = slot.GetNode().Clone() as T;
            }
        }

        #endregion

        #region Properties

        public T Node
        {
            get { return m_node; }
            set
            {
                var oldValue = m_node;

                // ChildrenInternal is updated before SetPropertyValue runs. Assigning the current
                // node again removes it and adds it back, with no NodeChanged.
                if (oldValue != null)
                {
                    ChildrenInternal.Remove(oldValue);
                }

                if (value != null)
                {
                    ChildrenInternal.Add(value);
                }

                if (SetPropertyValue(ref m_node, value))
                {
                    if (m_nodeChanged != null)
                    {
                        m_nodeChanged(this, new PropertyChangedEventArgs<T>(oldValue, m_node));
                    }
                }
            }
        }



        public override bool HasAnythingToSerialize
        {
            get { return Node != null; }
        }

        #endregion

        #region Serialization

        protected sealed override void ReadXml(System.Xml.XmlReader reader)
        {
            // An empty element leaves Node unchanged.
            if (reader.IsEmptyElement) return;

            while (reader.Read())
            {
                // IsStartElement skips whitespace, so the loop ends at the slot's end tag. Each
                // child is looked up by tag, and unknown or non-T children are skipped. When
                // several children match, the last one is kept.
                if (!reader.IsStartElement()) return;

                var node = ElementSerializer.Instance.Deserialize(reader) as T;
                if (node != null)
                {
                    Node = node;
                }
            }
        }

        protected sealed override void WriteXml(System.Xml.XmlWriter writer)
        {
            if (Node != null)
            {
                // Writes the child as a full element under its registered tag and namespace. An
                // empty slot writes nothing.
                ElementSerializer.Instance.Serialize(writer, Node);
            }
        }

        #endregion
    }
}
