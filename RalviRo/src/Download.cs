/*
 * Describes a downloadable entry as an Item whose values all live in typed containers instead of
 * plain fields. The constructor hands each container to Register under a name with Download as the
 * owning type. The public properties read and write those same container objects. Nullable number
 * and flag containers are shown to callers as 0 or false when unset.
 */
using System;
using MelbeNix;

namespace RalviRo
{
	public class Download : Item
	{
		/// <summary>
		/// Each container is created once and kept readonly, so the instance passed to Register in
		/// the constructor stays the one the properties use.
		/// </summary>
		readonly StringContainer m_token = new StringContainer();
		readonly DateTimeContainer m_firstDownload = new DateTimeContainer();
		readonly DateTimeContainer m_lastDownload = new DateTimeContainer();
		readonly Int32Container m_numOfDownloads = new Int32Container();
		readonly Int32Container m_downloadOffset = new Int32Container();
		readonly StringContainer m_file = new StringContainer();
		readonly StringContainer m_screenshots = new StringContainer();
		readonly StringContainer m_videoId = new StringContainer();
		readonly StringContainer m_features = new StringContainer();
		readonly BooleanContainer m_requiresDotNet3_5 = new BooleanContainer();
		readonly BooleanContainer m_enabled = new BooleanContainer();
		readonly BooleanContainer m_visible = new BooleanContainer();
		readonly BooleanContainer m_isFeatured = new BooleanContainer();

		public Download()
		{
			// Registered names do not always match the property names. m_enabled and m_visible go
			// under "Enabled" and "Visible", while the properties are IsEnabled and IsVisible;
			// m_videoId goes under "YouTubeVideoId".
			Register("Token", m_token, typeof(Download));
			Register("File", m_file, typeof(Download));
			Register("FirstDownload", m_firstDownload, typeof(Download));
			Register("LastDownload", m_lastDownload, typeof(Download));
			Register("NumOfDownloads", m_numOfDownloads, typeof(Download));
			Register("DownloadOffset", m_downloadOffset, typeof(Download));
			Register("RequiresDotNet3_5", m_requiresDotNet3_5, typeof(Download));
			Register("Screenshots", m_screenshots, typeof(Download));
			Register("YouTubeVideoId", m_videoId, typeof(Download));
			Register("Features", m_features, typeof(Download));
			Register("Enabled", m_enabled, typeof(Download));
			Register("Visible", m_visible, typeof(Download));
			Register("IsFeatured", m_isFeatured, typeof(Download));
		}

		/// <summary>
		/// String and DateTime properties pass null through unchanged, so an unset value reads as
		/// null.
		/// </summary>
		public string Token { get { return m_token.Value; } set { m_token.Value = value; } }
		public string File { get { return m_file.Value; } set { m_file.Value = value; } }
		public string YouTubeVideoId { get { return m_videoId.Value; } set { m_videoId.Value = value; } }
		public DateTime? FirstDownload { get { return m_firstDownload.Value; } set { m_firstDownload.Value = value; } }
		public DateTime? LastDownload { get { return m_lastDownload.Value; } set { m_lastDownload.Value = value; } }
		/// <summary>
		/// Unset counts read as 0 rather than null. Assigning 0 still stores a value, so reading
		/// cannot tell an explicit 0 from one never set.
		/// </summary>
		public int NumOfDownloads { get { return m_numOfDownloads.Value ?? 0; } set { m_numOfDownloads.Value = value; } }
		public int DownloadOffset { get { return m_downloadOffset.Value ?? 0; } set { m_downloadOffset.Value = value; } }
		public string Screenshots { get { return m_screenshots.Value; } set { m_screenshots.Value = value; } }
		public string Features { get { return m_features.Value; } set { m_features.Value = value; } }
		/// <summary>
		/// Unset flags read as false, so a new Download is not enabled, visible or featured until
		/// these are assigned.
		/// </summary>
		public bool RequiresDotNet3_5 { get { return m_requiresDotNet3_5.Value ?? false; } set { m_requiresDotNet3_5.Value = value; } }
		public bool IsEnabled { get { return m_enabled.Value ?? false; } set { m_enabled.Value = value; } }
		public bool IsVisible { get { return m_visible.Value ?? false; } set { m_visible.Value = value; } }
		public bool IsFeatured { get { return m_isFeatured.Value ?? false; } set { m_isFeatured.Value = value; } }
	}
}
