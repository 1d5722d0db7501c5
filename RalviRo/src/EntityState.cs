/*
 * Records the stored state of one entity in containers registered on the NodeTree base: identity
 * and revision, type key, check-in and publish times, display name, token and usage counters.
 * Read-only properties derive TypeName, formatted dates, IsPublished, the entity URL and a
 * combined account-entity Guid from these containers. Account and ServerState are found by
 * searching the node's ancestors, so Url and Guid depend on the state sitting under an
 * AccountState. RuntimeSessions and Source are plain members outside the registered set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Solratra;
using MelbeNix;

namespace RalviRo
{
	public class EntityState : NodeTree
	{
		#region Private Fields

		private readonly DataWeightContainer m_weight = new DataWeightContainer();
		private readonly ByteArrayContainer m_checksum = new ByteArrayContainer();
		private readonly StringContainer m_id = new StringContainer();
		private readonly StringContainer m_entityId = new StringContainer();
		private readonly StringContainer m_entityRev = new StringContainer();
		private readonly StringContainer m_typeKey = new StringContainer();
		private readonly DateTimeContainer m_modified = new DateTimeContainer();
		private readonly DateTimeContainer m_firstCheckedIn = new DateTimeContainer();
		private readonly DateTimeContainer m_checkedIn = new DateTimeContainer();
		private readonly DateTimeContainer m_published = new DateTimeContainer();
		private readonly StringContainer m_displayName = new StringContainer();
		private readonly StringContainer m_token = new StringContainer();
		private readonly Int32Container m_comments = new Int32Container();
		private readonly Int32Container m_requests = new Int32Container();
		private readonly Int32ListContainer m_sessionsPerMonth = new Int32ListContainer();
		private readonly DateTimeContainer m_firstSession = new DateTimeContainer();
		/// <summary>
		/// Created lazily by RuntimeSessions and never registered, unlike the containers above.
		/// </summary>
		private Dictionary<String, SessionInfo> m_runtimeSessions;

		#endregion

		/// <summary>
		/// A registration name may differ from its field name: m_sessionsPerMonth is registered as
		/// "Sessions".
		/// </summary>
		public EntityState()
		{
			Register("Id", m_id, typeof(EntityState));
			Register("EntityId", m_entityId, typeof(EntityState));
			Register("EntityRev", m_entityRev, typeof(EntityState));
			Register("DisplayName", m_displayName, typeof(EntityState));
			Register("TypeKey", m_typeKey, typeof(EntityState));
			Register("Modified", m_modified, typeof(EntityState));
			Register("Weight", m_weight, typeof(EntityState));
			Register("FirstCheckedIn", m_firstCheckedIn, typeof(EntityState));
			Register("CheckedIn", m_checkedIn, typeof(EntityState));
			Register("Published", m_published, typeof(EntityState));
			Register("Token", m_token, typeof(EntityState));
			Register("Comments", m_comments, typeof(EntityState));
			Register("Requests", m_requests, typeof(EntityState));
			Register("Sessions", m_sessionsPerMonth, typeof(EntityState));
			Register("FirstSession", m_firstSession, typeof(EntityState));
		}

		#region Properties

		public string Id
		{
			get { return m_id.Value; }
			set { m_id.Value = value; }
		}

		public string EntityId
		{
			get { return m_entityId.Value; }
			set { m_entityId.Value = value; }
		}

		public string EntityRev
		{
			get { return m_entityRev.Value; }
			set { m_entityRev.Value = value; }
		}

		public string DisplayName
		{
			get { return m_displayName.Value; }
			set { m_displayName.Value = value; }
		}

		public DataWeight Weight
		{
			get { return m_weight.Value; }
			set { m_weight.Value = value; }
		}

		public string TypeKey
		{
			get { return m_typeKey.Value; }
			set { m_typeKey.Value = value; }
		}

		public string TypeName
		{
			// Derived from TypeKey by the After helper at the '/' character. It is not stored, so
			// it follows every change to TypeKey.
			get { return TypeKey.After('/', true); }
		}

		public DateTime? Modified
		{
			get { return m_modified.Value; }
			set { m_modified.Value = value; }
		}

		public DateTime? FirstCheckedIn
		{
			get { return m_firstCheckedIn.Value; }
			set { m_firstCheckedIn.Value = value; }
		}

		public DateTime CheckedIn
		{
			// An unset check-in time reads as DateTime.MinValue, which CheckedInToString then
			// formats like any other date.
			get { return m_checkedIn.Value ?? DateTime.MinValue; }
			set { m_checkedIn.Value = value; }
		}

		public DateTime? Published
		{
			get { return m_published.Value; }
			set { m_published.Value = value; }
		}

		public string CheckedInToString
		{
			get { return CheckedIn.ToString("g"); }
		}

		public string PublishedToString
		{
			// Null means not published and shows as "No". Otherwise the current culture's "g"
			// short date and time pattern is used.
			get { return Published == null ? "No" : Published.Value.ToString("g"); }
		}

		public String Token
		{
			get { return m_token.Value; }
			set { m_token.Value = value; }
		}

		public Boolean IsPublished
		{
			// Any non-null Published time counts as published.
			get { return Published.HasValue; }
		}

		public Int32 Comments
		{
			get { return m_comments.Value ?? 0; }
			set { m_comments.Value = value; }
		}

		public ObservableCollection<int> SessionsPerMonth
		{
			get { return m_sessionsPerMonth.Value; }
			set { m_sessionsPerMonth.Value = value; }
		}

		public DateTime? FirstSession
		{
			get { return m_firstSession.Value; }
			set { m_firstSession.Value = value; }
		}

		public Int32 Requests
		{
			get { return m_requests.Value ?? 0; }
			set { m_requests.Value = value; }
		}

		public AccountState Account
		{
			// Returns the first AccountState among the ancestors in their enumeration order, or
			// null if there is none.
			get { return Ancestors.OfType<AccountState>().FirstOrDefault(); }
		}

		public ServerState ServerState
		{
			get { return Ancestors.OfType<ServerState>().FirstOrDefault(); }
		}


		public ElementSource<Entity> Source { get; set; }

		public Uri Url
		{
			get { return Account != null ? new Uri(Account.Url, String.Format("{0}/", Token)) : null; }
		}

		public Uri MakeUrl(String targetId)
		{
			// Appends "targetId/" to Url in the same way, so it needs a non-null Url because the
			// Uri constructor rejects a null base.
			return new Uri(Url, String.Format("{0}/", targetId));
		}

		public Dictionary<String, SessionInfo> RuntimeSessions
		{
			// Created on first access and held only in memory.
			get { return m_runtimeSessions ?? (m_runtimeSessions = new Dictionary<string, SessionInfo>()); }
		}

		public String Guid
		{
			// Joins the account id and this id with a hyphen, so account 7 and id 42 give "7-42".
			// It needs an AccountState ancestor.
			get { return String.Format("{0}-{1}", Account.Id, Id); }
		}

		#endregion
	}

	public class SessionInfo
	{
		public String Lang { get; set; }

		public String Ip { get; set; }

		public DateTime Timestamp { get; set; }
	}

}
