/*
 * Holds the invites and downloads of a server as node collections, with lookups that return the
 * first match or null. An Invite records the sender, the recipient address, a code, a message and
 * an optional expiry.
 */
using System; using MelbeNix; using Solratra;
using System.Xml.Serialization;
using System.Net.Mail;
using System.Net.Mime;
using System.Linq;


namespace RalviRo
{
	public class ServerData : NodeTree
	{
		public ServerData()
		{
			Register("Invites", m_invites, typeof(ServerData));
			Register("Downloads", m_downloads, typeof(ServerData));
		}

		readonly NodeCollection<Invite> m_invites = new NodeCollection<Invite>();
		public NodeCollection<Invite> Invites
		{
			get{return m_invites;}
		}
		readonly NodeCollection<Download> m_downloads = new NodeCollection<Download>();
		public NodeCollection<Download> Downloads
		{
			get{return m_downloads;}
		}

		/// <summary>
		/// True when some invite has this exact code, which GetInviteByCode finds.
		/// </summary>
		public bool Contains(string code)
		{
			return GetInviteByCode(code) != null;
		}
		/// <summary>
		/// Returns the first invite with an equal code, or null. Duplicate codes are not prevented,
		/// so later duplicates are never returned.
		/// </summary>
		public Invite GetInviteByCode(string code)
		{
			return Invites.FirstOrDefault(i => (i.Code == code));
		}
		/// <summary>
		/// Returns the first download with an equal token, or null.
		/// </summary>
		public Download GetDownloadByToken(string token)
		{
			return Downloads.FirstOrDefault(d => (d.Token == token));
		}
		/// <summary>
		/// Returns the first download with an equal Id, or null.
		/// </summary>
		public Download GetDownload(string id)
		{
			return Downloads.FirstOrDefault(d => (d.Id == id));
		}
	}

	public class Invite : NodeTree
	{
		/// <summary>
		/// Chains to the full constructor with every field null, for use when the node is created
		/// without values.
		/// </summary>
		public Invite()
			: this(null, null, null, null, null)
		{}
		public Invite(string from, MailAddress to, string code, string message, DateTime? expires)
		{
			// The values are stored in the containers before they are registered under their keys.
			m_from.Value = from;
			m_to.Value = to;
			m_code.Value = code;
			m_message.Value = message;
			m_expires.Value = expires;

			Register("From", m_from, typeof(Invite));
			Register("To", m_to, typeof(Invite));
			Register("Code", m_code, typeof(Invite));
			Register("Message", m_message, typeof(Invite));
			Register("Expires", m_expires, typeof(Invite));
		}

		readonly StringContainer m_from = new StringContainer(), m_code = new StringContainer(), m_message = new StringContainer();
		readonly DateTimeContainer m_expires = new DateTimeContainer();
		readonly EmailContainer m_to = new EmailContainer(true);

		public string From
		{
			get{return m_from.Value;}
			set{m_from.Value = value;}
		}
		public string Code
		{
			get{return m_code.Value;}
			set{m_code.Value = value;}
		}
		public string Message
		{
			get{return m_message.Value;}
			set{m_message.Value = value;}
		}

		public MailAddress To
		{
			get{return m_to.Value;}
			set{m_to.Value = value;}
		}
		public DateTime? Expires
		{
			get{return m_expires.Value;}
			set{m_expires.Value = value;}
		}
	}
}
