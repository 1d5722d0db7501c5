/*
 * Adds to the node collection base an abstract lookup from a key to a node.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace MelbeNix
{
	public abstract class KeyedNodeCollection<TKey,TNode> : NodeCollection<TNode>
        where TNode : Node
	{
        protected abstract TNode GetKeyByItem(TKey key);
	}
}
