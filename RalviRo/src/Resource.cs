using System;
using System.Windows;
using Solratra;
using MelbeNix;

namespace RalviRo
{
	/// <summary>
	/// Maps content types to file extensions; comparison is exact and case-sensitive, so
	/// "image/JPEG" or a type with parameters returns null.
	/// </summary>
	public static class Resource
	{
		#region Methods

		public static String GetExtensionByContentType(String contentType)
		{
			switch(contentType)
			{
				case "image/jpeg":
					return ".jpg";
				case "image/gif":
					return ".gif";
				case "image/png":
					return ".png";
				case "image/bmp":
					return ".bmp";
				case "application/x-director":
					return ".dcr";
				case "application/zip":
					return ".zip";
				default:
					// Callers must handle null for any type not listed.
					return null;
			}
		}

		#endregion
	}

	/// <summary>
	/// A string holding a resource id, looked up through the provider of the node context it is
	/// attached to.
	/// </summary>
	[ElementType(Name = "Resource Link", ElementName = "ResourceLink")]
	public class ResourceLink : StringContainer
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceLink"/> class.
		/// </summary>
		public ResourceLink(): this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceLink"/> class.
		/// </summary>
		public ResourceLink(String id): base(id)
		{
			// ResourceExists depends on both the id and the context, so it is refreshed whenever
			// either changes.
			ContextChanged += ResourceLink_ContextChanged;
			ValueChanged += ResourceLink_ValueChanged;
		}

		void ResourceLink_ContextChanged(object sender, PropertyChangedEventArgs<NodeContext> e)
		{
			if(e.OldValue != null)
			{
				// Unsubscribing from the old context keeps a detached link from reacting to, and
				// being kept alive by, the old context.
				e.OldValue.Message -= Context_Message;
			}
			if(e.NewValue != null)
			{
				e.NewValue.Message += Context_Message;
			}
			OnPropertyChanged("ResourceProvider");
			OnPropertyChanged("ResourceExists");
		}

		void Context_Message(object sender, NodeContextMessage e)
		{
			// A resource added after the link was set can turn ResourceExists to true without the
			// value changing, so the context message is watched for matching ids.
			if(e.Message == "ResourceAdded")
			{
				if ((String)e.Argument == Value)
					OnPropertyChanged("ResourceExists");
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the resource provider.
		/// </summary>
		/// <value>The resource provider.</value>
		public IResourceProvider ResourceProvider
		{
			// Null when the context does not provide resources; the members below then return
			// false, null or 0 rather than throwing.
			get { return Context as IResourceProvider; }
		}

		/// <summary>
		/// Gets the resource exists.
		/// </summary>
		/// <value>The resource exists.</value>
		public Boolean ResourceExists
		{
			get { return ResourceProvider == null ? false : ResourceProvider.ContainsResource(Value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the content type.
		/// </summary>
		public String GetContentType()
		{
			return ResourceProvider == null ? null : ResourceProvider.GetContentType(Value);
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		public Int64 GetLength()
		{
			// 0 means either no provider or whatever the provider reports; the two cannot be told
			// apart here.
			return ResourceProvider == null ? 0 : ResourceProvider.GetLength(Value);
		}

		/// <summary>
		/// Gets the resource.
		/// </summary>
		public Byte[] GetResourceData()
		{
			return ResourceProvider == null ? null : ResourceProvider.GetResource(Value);
		}

		private void ResourceLink_ValueChanged(Object sender, PropertyChangedEventArgs<String> e)
		{
			OnPropertyChanged("ResourceExists");
		}

		#endregion
	}
}
