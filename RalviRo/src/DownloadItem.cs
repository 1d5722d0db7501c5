using System;
using System.Windows;
using System.Windows.Controls;
using Solratra;

namespace RalviRo
{
	/// <summary>
	/// Represents a file to be downloaded.
	/// </summary>
	public abstract class DownloadItem
	{
		/// <summary>
		/// Size of file, in bytes.
		/// </summary>
		public abstract Int64 CompressedWeight { get; }
	}

	/// <summary>
	/// Represents an entity file download item.
	/// </summary>
	public class EntityDownloadItem : DownloadItem
	{
		/// <summary>
		/// Wraps a stored entity; its weight is only an estimate, which the download dialog
		/// replaces once the real size is known.
		/// </summary>
		public EntityDownloadItem(EntityState state)
		{
			this.State = state;
		}

		public EntityState State { get; private set; }

		public string StateId { get { return this.State.Id; } }

		public override Int64 CompressedWeight
		{
			get { return this.State.Weight; } 
		}
	}

	/// <summary>
	/// Represents an resource download item.
	/// </summary>
	public class ResourceDownloadItem : DownloadItem
	{
		/// <summary>
		/// Wraps a stored resource; its compressed weight is taken as the exact byte count to
		/// fetch.
		/// </summary>
		public ResourceDownloadItem(ResourceState state)
		{
			this.State = state;
		}

		public ResourceState State { get; private set; }

		public string Id { get { return this.State.Id; } }

		/// <summary>
		/// The compressed size of the resource.
		/// </summary>
		public override Int64 CompressedWeight
		{
			get { return this.State.CompressedWeight; }
		}
	}
}
