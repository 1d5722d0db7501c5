/*
 * Holds a proxy order and a dictionary of custom nodes as children registered with the NodeTree
 * under fixed names, and exposes each through a property.
 */
using MelbeNix;
using Solratra;

namespace RalviRo
{
    public class MarkupSetMetadata : NodeTree
    {
        readonly NodeDictionary<Node> m_custom = new NodeDictionary<Node>();
        readonly StringArrayContainer m_proxyOrder = new StringArrayContainer();
        public MarkupSetMetadata()
        {
            Register("ProxyOrder", m_proxyOrder, typeof(MarkupSetMetadata));
            Register("Custom", m_custom, typeof(MarkupSetMetadata));
        }

        public NodeDictionary<Node> Custom
        {
            get { return m_custom; }
        }

        public string[] ProxyOrder
        {
            get { return m_proxyOrder.Value; }
            // The array passes straight through to the container, so the caller's array is what
            // gets stored.
            set { m_proxyOrder.Value = value; }
        }
    }
}
