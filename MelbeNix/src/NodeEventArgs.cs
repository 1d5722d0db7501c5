/*
 * Event data carrying a single Node.
 */
using System;

namespace MelbeNix
{
    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node)
        {
            Node = node;
        }
        public Node Node { get; private set; }
    }
}
