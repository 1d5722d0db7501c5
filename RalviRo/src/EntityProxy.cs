/*
 * Stands in for one entity of a MarkupSet, so the entity's XML package part can stay unread until
 * it is needed. Until the entity is loaded, the summary properties come from ItemInfo, which is
 * read from the part's stream. Reading Entity loads it on demand through Preload, and Preload and
 * the Entity setter share a lock. Once an entity is loaded, LoadEntity wires up its Dirty,
 * PropertyChanged and NodeDirty events, so its edits mark this proxy and the set dirty. Save
 * writes only a dirty entity, and it creates the part first if there is none. Revert reads the
 * part again.
 */
using System;using MelbeNix;using System.Windows;using Solratra;
using System.Linq;
using System.IO.Packaging;
using System.IO;
using System.ComponentModel;

namespace RalviRo
{
	public class EntityProxy : Notifier
	{
		/// <summary>
		/// Proxy for an entity stored in the package. The Id is the part's file name without its
		/// extension, so a part "/x/abc.xml" gives "abc". Only the header info is read here, and
		/// the entity itself waits until it is asked for.
		/// </summary>
		public EntityProxy(MarkupSet host, PackagePart part)
		{
		    MarkupSet = host;
		    Part = part;
		    Id = System.IO.Path.GetFileNameWithoutExtension(part.Uri.OriginalString);
            using (var s = part.GetStream())
				Info = ItemInfo.TryGetInfo(s);
		}

		/// <summary>
		/// Proxy for an in-memory entity that has no part yet. Assigning through the Entity setter
		/// marks a non-null entity's proxy and set dirty, so the next Save creates its part.
		/// </summary>
		public EntityProxy(MarkupSet host, string id, Entity entity)
		{
			Id = id;
		    MarkupSet = host;
		    Entity = entity;
		}

		/// <summary>
		/// Header data read from the part. It is used only while no entity is loaded, and it is
		/// unset when the proxy was built from an in-memory entity.
		/// </summary>
		ItemInfo Info{get;set;}

		public string Id{get; private set;}

		public string Revision
		{
			get {return (m_entity != null) ? m_entity.Revision : Info.Revision;} 
		}
		public DateTime? Modified
		{
            get { return (m_entity != null) ? m_entity.Modified : Info.Modified; } 
		}
		public string DisplayName
		{
			get {return (m_entity != null) ? m_entity.DisplayName : Info.DisplayName;} 
		}
		public string TypeKey
		{
			get {return (m_entity != null) ? m_entity.TypeKey : Info.TypeKey;} 
		}

		public MarkupSet MarkupSet{get; private set;}

		/// <summary>
		/// Display name with a trailing "*" while dirty, such as "Report*".
		/// </summary>
		public string FormTitle
		{
			get
			{
				return string.Format("{0}{1}", DisplayName, IsDirty ? "*" : ""); 
			}
		}

		private bool m_isDirty;
		public bool IsDirty
		{
			get
			{
				return m_isDirty;
			}
			private set
			{
				// FormTitle is raised only when SetPropertyValue reports that the value changed.
				if (SetPropertyValue(ref m_isDirty, value, "IsDirty"))
				{
					OnPropertyChanged("FormTitle");
				}
			}
		}

		Entity m_entity;
		public Entity EntityIfLoaded
		{
			get{return m_entity;}
		}
		public int NumberOfNodes
		{
			get
			{
				return (m_entity != null) ? m_entity.DescendantsAndSelf.Count() : 0; 
			}
		}
		public Entity Entity
		{
			get
			{
				// This passes a local abort flag that is never set, so the getter always loads the
				// part when one exists.
				if (m_entity == null && Part != null)
				{
					bool b=false;
					Preload(ref b);
				}
				return m_entity;
			}
			set
			{
                // Assigning an entity marks both this proxy and the whole set dirty, but only if
                // the entity was accepted. The lock lets a running preload finish first, so it
                // cannot replace the assigned entity afterwards.
                lock (m_lock)
                {
                    if (LoadEntity(value))
                    {
                        MarkupSet.IsDirty = true;
                        IsDirty = true;
                    }
                }
			}
		}
        /// <summary>
        /// This accepts a non-null entity only when none is loaded yet or when the Id matches the
        /// loaded one, and returns false otherwise. Before swapping, it detaches the old entity's
        /// handlers and clears its Context, so the old entity no longer marks this proxy dirty. It
        /// then raises every property that depends on the entity.
        /// </summary>
        bool LoadEntity(Entity entity)
        {
            if (entity != null && (m_entity == null || entity.Id == m_entity.Id))
            {
                if (m_entity != null)
                {
                    m_entity.Context = null;
                    m_entity.Dirty -= Entity_Dirty;
                    m_entity.PropertyChanged -= Entity_PropertyChanged;
                    m_entity.NodeDirty -= Entity_NodeDirty;
                }
                m_entity = entity;
                m_entity.Context = MarkupSet;
                m_entity.Dirty += Entity_Dirty;
                m_entity.PropertyChanged += Entity_PropertyChanged;
                m_entity.NodeDirty += Entity_NodeDirty;
                OnPropertyChanged("EntityIfLoaded");
                OnPropertyChanged("Entity");
                OnPropertyChanged("HasEntity");
                OnPropertyChanged("Revision");
                OnPropertyChanged("Modified");
                OnPropertyChanged("DisplayName");
                OnPropertyChanged("TypeKey");
                OnPropertyChanged("NumberOfNodes");
                return true;
            }
	        return false;
        }

	    void Entity_NodeDirty(object sender, NodeDirtyEventArgs e)
	    {
            // Only nodes owned by Item are relayed. The node "Rev" maps to the Revision property.
            if (e.OwnerType.Equals(typeof(Item)))
            {
                if (e.Name == "Rev")
                    OnPropertyChanged("Revision");
                else if (e.Name == "Modified")
                    OnPropertyChanged("Modified");
                else if (e.Name == "DisplayName")
                    OnPropertyChanged("DisplayName");
            }
	    }

		public bool HasEntity
		{
			get {return (m_entity != null);}
		}
		void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "DisplayName")
			{
				OnPropertyChanged(e.PropertyName);
				OnPropertyChanged("FormTitle");
			}
		}
		void Entity_Dirty(object sender, EventArgs e)
		{
			IsDirty = true;
			MarkupSet.IsDirty = true;
		}
		public PackagePart Part{get;private set;}
		void CreatePart()
		{
			if (m_entity != null)
			{
				var uri = MarkupSet.GetEntityPartUri(Id);
                Part = MarkupSet.Package.CreatePart(uri, "text/xml", CompressionOption.NotCompressed);
			}
		}
		public void DeletePart()
		{
			ClearPart();
		}
		void ClearPart()
		{
			if(Part != null && MarkupSet.Package.PartExists(Part.Uri))
			{
				MarkupSet.Package.DeletePart(Part.Uri);
			}
			// Save then creates a new part for a loaded entity.
			Part = null;
		}
		public void Save()
		{
			if (m_entity != null)
			{
				// Saving clears both this proxy's flag and the entity's own IsDirty flag. A clean
				// entity is not written again.
				if (IsDirty)
				{
					if (Part == null)
						CreatePart();
					using (var stream = Part.GetStream())
					{
						// This truncates the part first, so a shorter serialization leaves no old
						// bytes behind.
						stream.SetLength(0);
						ElementSerializer.Instance.Serialize(stream, m_entity);
					}
					IsDirty = false;
					m_entity.IsDirty = false;
				}
			}
		}

		object m_lock = new object();
		/// <summary>
		/// The entity is always deserialized. The abort flag is read only afterwards, so a caller
		/// that sets it in the meantime keeps the result from being loaded. Inside the lock, the
		/// null check skips the work if another caller already loaded the entity.
		/// </summary>
		public void Preload(ref bool abort)
		{
			lock(m_lock)
			{
				if(m_entity == null && Part != null)
				{
					using (var stream = Part.GetStream())
					{
						var ent = ElementSerializer.Instance.Deserialize(stream) as Entity;
                        if (!abort)
                            LoadEntity(ent);
					}
				}
			}
		}
		/// <summary>
		/// This reloads from the part and clears IsDirty. LoadEntity rejects an entity with a
		/// different Id, so in that case the current entity stays.
		/// </summary>
		public void Revert()
		{
			if (Part != null)
			{
				using (var stream = Part.GetStream())
				{
				    LoadEntity(ElementSerializer.Instance.Deserialize(stream) as Entity);
                    IsDirty = false;
				}
			}
		}
	}
}
