using System;

namespace MelbeNix
{
	/// <summary>
	/// This interface must be implemented in objects that wish to be owner of a node slot.
	/// Each node will only belong to one instance implementing this interface. 
	/// </summary>
	public interface INodeSlot
	{
		/// <summary>
		/// Returns the acceptable type.
		/// </summary>
		Type GetNodeType();

		/// <summary>
		/// Returns the current node.
		/// </summary>
		Node GetNode();

		/// <summary>
		/// Sets the node object.
		/// </summary>
		void SetNode(Node node);
	}
}
