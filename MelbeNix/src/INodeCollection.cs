/*
 * Declares a node list that reports dirtiness, property and collection changes, adds and removes
 * nodes in batches, and exposes a context object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Solratra;

namespace MelbeNix
{
	/// <summary>
	/// Represents a sequence of mapped nodes.
	/// </summary>
	public interface INodeCollection : IList, INotifyDirty, INotifyPropertyChanged, INotifyCollectionChanged
	{
		void AddRange(IEnumerable<Node> nodes);
		void RemoveRange(IEnumerable<Node> nodes);

		object Context { get; }
	}
}
