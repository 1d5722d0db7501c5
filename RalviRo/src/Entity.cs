/*
 * Abstract base for items that carry a props dictionary, attachments and media, each registered
 * with the node tree. Changes to these collections, to dirty state and to the display name are
 * turned into change notifications for the derived HasProps, HasAttachments, HasMedia,
 * HasMultipleMedia and FormTitle. A revision change on the Item base raises the check-in state
 * properties. Resource ids can be gathered from all ResourceLink nodes beneath the entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solratra;
using MelbeNix;

namespace RalviRo
{
    /// <summary>
    /// Describes an entity with properties, attachments and accompanying media objects
    /// (@see <see cref="RalviRo.Media"/>).
    /// </summary>
    public abstract class Entity : Item
    {
        protected readonly NodeDictionary<ContainerBase> m_props;
        protected readonly NodeCollection<Attachment> m_attachments;
        protected readonly NodeCollection<Media> m_media;
        #region Constructor

        protected Entity()
        {
            m_props = new NodeDictionary<ContainerBase>();
            m_attachments = new NodeCollection<Attachment>();
            m_media = new NodeCollection<Media>();
            // The Has* properties are computed from collection counts, so each collection change
            // must announce them; a media change affects both HasMedia and HasMultipleMedia.
            m_props.CollectionChanged += (c, d) => OnPropertyChanged("HasProps");
            m_attachments.CollectionChanged += (c, d) => OnPropertyChanged("HasAttachments");
            m_media.CollectionChanged += (c, d) =>
                {
                    OnPropertyChanged("HasMedia");
                    OnPropertyChanged("HasMultipleMedia");
                };

            Register("Props", m_props, typeof(Entity));
            Register("Media", m_media, typeof(Entity));
            Register("Attachments", m_attachments, typeof(Entity));

            NodeDirty += Entity_NodeDirty;
            DisplayNameChanged += (c, d) => OnPropertyChanged("FormTitle");
        }

        /// <summary>
        /// Also raises FormTitle when IsDirty changes, because the title carries a dirty marker.
        /// The nested call passes "FormTitle", which does not match "IsDirty", so it does not
        /// recurse again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // FormTitle should change if is dirty or display nam has changed
            if (propertyName == "IsDirty")
                OnPropertyChanged("FormTitle");
        }

        private void Entity_NodeDirty(object sender, NodeDirtyEventArgs e)
        {
            // Reacts only to "Rev" changes owned by Item; dirty events from other containers are
            // ignored.
            if (e.OwnerType.Equals(typeof(Item)) && e.Name == "Rev")
            {
                OnPropertyChanged("IsCheckedInSameRev");
                OnPropertyChanged("IsCheckedInDiffRev");
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the parent entity.
        /// </summary>
        public Entity ParentEntity
        {
            // The nearest Entity ancestor, or null for a top-level entity.
            get { return Ancestors.OfType<Entity>().FirstOrDefault(); }
        }

        public NodeDictionary<ContainerBase> Props { get { return m_props; } }
        public bool HasProps { get { return Props.Count > 0; } }

        /// <summary>
        /// Gets all attachments.
        /// </summary>
        public NodeCollection<Attachment> Attachments
        {
            get { return m_attachments; }
        }

        public bool HasAttachments
        {
            get { return Attachments.Count > 0; }
        }

        /// <summary>
        /// Gets the resource ids referenced in this entity
        /// </summary>
        public IEnumerable<string> GetReferencedResourceIds()
        {
            // Collects the distinct non-null values of every descendant ResourceLink. The query is
            // lazy, so it re-reads the tree each time it is enumerated.
            return Descendants.OfType<ResourceLink>().Where(r => r.Value != null).Select(r => r.Value).Distinct();
        }

        public IResourceProvider ResourceProvider
        {
            // Null when the Context does not implement IResourceProvider.
            get { return Context as IResourceProvider; }
        }
        #endregion

        #region Media
        public NodeCollection<Media> Media { get { return m_media; } }
        public bool HasMedia { get { return m_media.Count > 0; } }
        public bool HasMultipleMedia { get { return m_media.Count > 1; } }
        #endregion

        public string FormTitle
        {
            // For example, a dirty entity named "Draft" shows "Draft*".
            get { return DisplayName + (IsDirty ? "*" : ""); }
        }
    }
}
