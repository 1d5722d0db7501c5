/*
 * Holds a tree of comments, in which each Comment can hold nested Answers. It looks up comments by
 * id, by target, or by the last one from a given host address. A comment records its author, host
 * address, the target item and its revision, and a notified flag.
 */
using System; using MelbeNix; using Solratra;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace RalviRo
{
	public class Feedback : NodeTree
	{
		public Feedback()
		{
			Register("Comments", m_comments, typeof(Feedback));
		}

		readonly NodeCollection<Comment> m_comments = new NodeCollection<Comment>();
		public NodeCollection<Comment> Comments
		{
			get{return m_comments;}
		}
		/// <summary>
		/// This walks Descendants of the top-level collection rather than the collection itself,
		/// and keeps only Comment nodes, so matches can come from below the top level.
		/// </summary>
		public IEnumerable<Comment> GetAllComment()
		{
			return m_comments.Descendants.OfType<Comment>();
		}
		/// <summary>
		/// Returns the first comment whose Id matches, or null.
		/// </summary>
		public Comment GetComment(string commentId)
		{
			return GetAllComment().FirstOrDefault(c => (c.Id == commentId));
		}
        public IEnumerable<Comment> GetComments(string targetId)
        {
            return GetAllComment().Where(c => (c.TargetId == targetId));
        }
        /// <summary>
        /// A null or empty address returns null at once. Otherwise this searches the collection
        /// directly rather than its Descendants, and returns the last match in collection order, or
        /// null if none matches.
        /// </summary>
        public Comment GetLastComment(string hostAddress)
        {
            if (string.IsNullOrEmpty(hostAddress))
                return null;
            return m_comments.Where(c => (c.HostAddress == hostAddress)).LastOrDefault();
        }
    }

	public class Comment : Item
	{
		public Comment()
		{
			Register("UserId", m_userId, typeof(Comment));
            Register("HostAddress", m_hostAddress, typeof(Comment));
			Register("TargetId", m_targetId, typeof(Comment));
			Register("TargetRev", m_targetRev, typeof(Comment));
            Register("Notified", m_notified, typeof(Comment));
			Register("Answers", m_answers, typeof(Comment));
		}

		readonly StringContainer m_userId = new StringContainer(), m_hostAddress = new StringContainer(36), m_targetId = new StringContainer(), m_targetRev = new StringContainer();
		public string UserId
		{
			get{return m_userId.Value;}
			set{m_userId.Value = value;}
		}
        public string HostAddress
        {
            get{return m_hostAddress.Value;}
            set{m_hostAddress.Value = value;}
        }
        
        readonly BooleanContainer m_notified = new BooleanContainer();
		/// <summary>
		/// An unset value reads as false.
		/// </summary>
		public bool Notified
		{
			get{return m_notified.Value ?? false;}
            set { m_notified.Value = value; }
		}
        public string TargetId
        {
            get{return m_targetId.Value;}
            set{m_targetId.Value = value;}
        }
        public string TargetRevision
        {
            get{return m_targetRev.Value;}
            set{m_targetRev.Value = value;}
        }

        readonly NodeCollection<Comment> m_answers = new NodeCollection<Comment>();
		public NodeCollection<Comment> Answers
		{
			get{return m_answers;}
		}
	}
}
