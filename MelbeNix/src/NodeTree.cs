/*
 * Base for nodes made of named children that subclasses register. Register stores each child under
 * a key and adds it to the children. It also forwards the child's Dirty event as NodeDirty and as
 * property-change notifications. In XML, attribute-capable children registered by the exact
 * runtime type become attributes; all others become child elements. SkipOnce leaves chosen keys
 * out of the next write only.
 */
using Solratra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MelbeNix
{
	public abstract class NodeTree : Node
	{
        #region Fields
        private EventHandler<NodeDirtyEventArgs> m_nodeDirty;
            #endregion

        #region Constructors
        protected NodeTree()
		{
		}

        public event EventHandler<NodeDirtyEventArgs> NodeDirty
        {
            add { m_nodeDirty += value; }
            remove { m_nodeDirty -= value; }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Dictionary.Add throws when the same key is registered twice.
        /// </summary>
        protected Dictionary<string, Node> m_nodes = new Dictionary<string, Node>();
		private System.Collections.ObjectModel.Collection<string> SkipOnceList = new System.Collections.ObjectModel.Collection<string>();

		public Node this[string key]
		{
			get
			{
				// An unknown key gives null. A null key throws from ContainsKey.
				if (!m_nodes.ContainsKey(key)) return null;
				return m_nodes[key];
			}
		}

		public string[] Keys
		{
			get	{ return m_nodes.Keys.ToArray() ; }
		}

        #endregion

        #region Methods

        public void SkipOnce(params string[] keys)
		{
			foreach (var key in keys)
			{
				// A key asked for twice is still skipped only once.
				if (!SkipOnceList.Contains(key)) SkipOnceList.Add(key);
			}
		}

        #endregion

        #region Properties

        public override bool HasAnythingToSerialize
		{
			get { return m_nodes.Count > 0; }
		}

        #endregion

        #region Methods

        protected void Register(string name, Node node, Type ownerType, params string[] extraTriggers)
		{
			BeginUpdate();
			string key;
			// With ownerType Foo and name "Size", a Foo instance uses the key "Size". On a
			// subclass instance the key becomes "Foo.Size", which is always written as an element.
			if (node.CanSerializeAsAttribute && this.GetType().Equals(ownerType))
			{
				key = name;
			}
			else
			{
				key = String.Format("{0}.{1}", ElementSerializer.Instance.GetElementName(ownerType), name);
			}

			m_nodes.Add(key, node);
			ChildrenInternal.Add(node);
			// Notifications use the plain name, not the key. extraTriggers lets dependent
			// properties refresh on the same change.
			node.Dirty += (s, e) =>
			{
				if (m_nodeDirty != null)
				{
                    m_nodeDirty(this, new NodeDirtyEventArgs(name, node, ownerType));
				}

				OnPropertyChanged(name);

				foreach (var trigger in extraTriggers)
				{
					OnPropertyChanged(trigger);
				}
			};
			EndUpdate(true);
		}
        #endregion

        #region Serialization
        protected sealed override void ReadXml(System.Xml.XmlReader reader)
		{
			if (!reader.IsStartElement()) return;
			var attrList = new List<string>();

			while (reader.MoveToNextAttribute()) 
			{
				// Attributes in Element.Namespace belong to the element itself and are passed
				// over. Names read here are recorded so that a child element with the same name is
				// ignored later.
				if (reader.NamespaceURI != Element.Namespace && m_nodes.ContainsKey(reader.Name)) 
				{
					attrList.Add(reader.Name);
					((IXmlSerializable)m_nodes[reader.Name]).ReadXml(reader);
				}
			}

			// Returns from the attributes to the element, which IsEmptyElement and Read need.
			reader.MoveToElement();

			if (reader.IsEmptyElement) return;
			while (reader.Read()) {
				if (!reader.IsStartElement()) return;
				if (m_nodes.ContainsKey(reader.Name) && !attrList.Contains(reader.Name))
				{
					((IXmlSerializable)m_nodes[reader.Name]).ReadXml(reader);
				}
				else
				{
					// Unknown child elements are skipped whole, up to their end element, so their
					// descendants are never taken for keys of this tree.
					reader.ReadSubtree().Close();
				}
			}
		}

		protected sealed override void WriteXml(System.Xml.XmlWriter writer)
		{
			// Attributes go first, because XmlWriter accepts attributes only before any element
			// content.
			foreach (var kvp in m_nodes.Where(item => item.Value.CanSerializeAsAttribute))
			{
				if (SkipOnceList.Contains(kvp.Key))
				{
					// A skipped key is consumed and nothing is written for it. Later writes
					// include it again.
					SkipOnceList.Remove(kvp.Key);
				}
				else
				{
					if (!kvp.Value.HasAnythingToSerialize) continue;
					writer.WriteStartAttribute(kvp.Key);
					((IXmlSerializable)kvp.Value).WriteXml(writer);
					writer.WriteEndAttribute();
				}
			}

			foreach (var kvp in m_nodes.Where(item => !item.Value.CanSerializeAsAttribute))
			{
				if (SkipOnceList.Contains(kvp.Key))
				{
					SkipOnceList.Remove(kvp.Key);
				}
				else
				{
					if (!kvp.Value.HasAnythingToSerialize) continue;
					writer.WriteStartElement(kvp.Key);
					((IXmlSerializable)kvp.Value).WriteXml(writer);
					writer.WriteEndElement();
				}
			}
		}
        #endregion

        #region Methods

        public override void Import(Node node)
		{
			var tree = node as NodeTree;
			if (tree != null)
			{
				// Children are matched by key. Keys present in only one of the two trees are
				// ignored.
				foreach (var key in tree.Keys)
				{
					if (m_nodes.ContainsKey(key))
					{
						m_nodes[key].Import(tree[key]);
					}
				}
			}
		}
        #endregion
    }
}
