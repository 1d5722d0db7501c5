namespace MelbeNix
{
	/// <summary>
	/// Represents a mapped dictionary.
	/// </summary>
	public interface INodeDictionary : INodeCollection
	{
		/// <summary>
		/// Gets the key that mapps the specified node.
		/// </summary>
		string GetKeyByNode(Node node);

		/// <summary>
		/// Changes the key reference.
		/// </summary>
		bool ChangeKey(Node node, string newKey);
	}
}
