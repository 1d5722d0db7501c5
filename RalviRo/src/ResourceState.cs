/*
 * A serializable node, stored as the element "ResState", that describes a resource known to a
 * server. It holds the resource's id, content type, weight, compressed weight and a reviewed flag.
 * It finds its account and server state among its ancestors, and uses them to build a thumbnail
 * URL.
 */
using System; using MelbeNix; using Solratra;
using System.Xml.Serialization;
using System.Linq;

namespace RalviRo
{
	[ElementType(Name="Resource State", ElementName="ResState")]
	public class ResourceState : NodeTree
	{
		public ResourceState()
		{
			Register("Id", m_id, typeof(ResourceState));
			Register("Weight", m_weight, typeof(ResourceState));
			Register("CompWeight", m_compWeight, typeof(ResourceState));
			Register("Mime", m_mime, typeof(ResourceState));
			// The reviewed flag is stored under the key "Rev".
			Register("Rev", m_reviewed, typeof(ResourceState));
		}

		private readonly StringContainer m_id = new StringContainer();
	    private readonly DataWeightContainer m_weight = new DataWeightContainer(), m_compWeight = new DataWeightContainer();
	    private readonly StringContainer m_mime = new StringContainer();
	    private readonly BooleanContainer m_reviewed = new BooleanContainer();

		public string Id
		{
			get{return m_id.Value;}
			set{m_id.Value = value;}
		}
		public bool IsReviewed
		{
			// An unset value reads as false.
			get{return m_reviewed.Value ?? false;}
			set{m_reviewed.Value = value;}
		}
		public string ContentType
		{
			get{return m_mime.Value;}
			set{m_mime.Value = value;}
		}
		public DataWeight Weight
		{
			get{return m_weight.Value;}
			set{m_weight.Value = value;}
		}
		public DataWeight CompressedWeight
		{
			get{return m_compWeight.Value;}
			set{m_compWeight.Value = value;}
		}

		/// <summary>
		/// The nearest AccountState ancestor, or null when there is none.
		/// </summary>
		public AccountState Account
		{
			get{return Ancestors.OfType<AccountState>().FirstOrDefault();}
		}
		public ServerState ServerState
		{
			get{return Ancestors.OfType<ServerState>().FirstOrDefault();}
		}
		/// <summary>
		/// Null when no account ancestor exists. For account "a1" and resource "r9", the relative
		/// part "RenderImageResource.ashx?account=a1&amp;res=r9" is resolved against the server's
		/// BaseUrl.
		/// </summary>
		public Uri ThumbnailUrl
		{
			get
			{
				if (Account == null)
					return null;
				return new Uri(ServerState.BaseUrl, string.Format("RenderImageResource.ashx?account={0}&res={1}", Account.Id, Id));
			}
		}
	}
}
