/*
 * An attachment item that stores a resource id and a list of file names. It measures its size by
 * asking the item's Context, when that is an IResourceProvider, for the length of the resource.
 */
using System; using MelbeNix; using Solratra;
using System.Xml.Serialization;

namespace RalviRo
{
	public class Attachment : Item
	{
		private readonly ResourceLink m_resource;
		private readonly StringArrayContainer m_fileNames;

		public Attachment()
		{
			m_resource = new ResourceLink();
			m_fileNames = new StringArrayContainer();
			Register("Resource", m_resource, typeof(Attachment));
			Register("FileNames", m_fileNames, typeof(Attachment));
		}

		public string ResourceId
		{
			get{return m_resource.Value;}
			set{m_resource.Value = value;}
		}
		public string[] FileNames
		{
			get{return m_fileNames.Value;}
			set{m_fileNames.Value = value;}
		}		

		public IResourceProvider ResourceProvider
		{
			get
			{
				return Context as IResourceProvider;
			}
		}
		public DataWeight Weight
		{
			get
			{
				// The weight is zero when Context is not an IResourceProvider. Otherwise it is the
				// provider's length for ResourceId, cast to DataWeight.
				return (DataWeight)((ResourceProvider != null) ? ResourceProvider.GetLength(ResourceId) : 0);
			}
		}
	}
}
