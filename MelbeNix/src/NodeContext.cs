/*
 * Keeps a registry of nodes without duplicates and exposes it read-only. Registered or
 * Unregistered is raised only when a call actually changes membership. Register and Unregister are
 * internal, so nodes enter and leave only through code in this assembly. Message lets subclasses
 * pass text and an argument to listeners.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solratra;

namespace MelbeNix
{
	/// <summary>
	/// Represents a node model.
	/// </summary>
	public class NodeContext : Notifier
	{
		public event EventHandler<NodeContextMessage> Message;
		public event EventHandler<NodeEventArgs> Registered;
		public event EventHandler<NodeEventArgs> Unregistered;

		private ObservableCollection<Node> m_nodes = new ObservableCollection<Node>();

		public NodeContext()
		{
			// The read-only wrapper reflects later changes to m_nodes, so Nodes stays current
			// without being rebuilt.
			Nodes = new ReadOnlyObservableCollection<Node>(m_nodes);
		}

		protected virtual void OnMessage(string message, object arg)
		{
			if (Message != null)
				Message(this, new NodeContextMessage(message, arg));
		}

		public ReadOnlyObservableCollection<Node> Nodes { get; private set; }

		#region Internal

		protected virtual void OnNodeRegistered(Node node)
		{
			if (Registered != null)
				Registered(this, new NodeEventArgs(node));
		}

		protected virtual void OnNodeUnregistered(Node node)
		{
			if (Unregistered != null)
				Unregistered(this, new NodeEventArgs(node));
		}

		internal virtual void Register(Node node)
		{
			// Contains is a linear scan, so each registration takes time proportional to the node
			// count.
			if (!m_nodes.Contains(node))
			{
				m_nodes.Add(node);
				OnNodeRegistered(node);
			}
		}

		internal virtual void Unregister(Node node)
		{
			if (m_nodes.Contains(node))
			{
				m_nodes.Remove(node);
				OnNodeUnregistered(node);
			}
		}

		#endregion

		/// <summary>
		/// Determines whether the specified node is registered.
		/// </summary>
		public bool Contains(Node node)
		{
			return m_nodes.Contains(node);
		}

		public override string ToString()
		{
			return base.ToString() + " (" + Nodes.Count + ")";
		}
	}
}
