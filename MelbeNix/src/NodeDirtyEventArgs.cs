/*
 * Data for NodeTree.NodeDirty: the name given to Register, the child that raised Dirty, and its
 * owner type.
 */
using System;

namespace MelbeNix
{
    public class NodeDirtyEventArgs : EventArgs
    {
        public NodeDirtyEventArgs(string name, Node node, Type ownerType)
        {
            Name = name;
            Node = node;
            OwnerType = ownerType;
        }

        public string Name { get; private set; }
        public Node Node { get; private set; }
        public Type OwnerType { get; private set; }
    }
}
