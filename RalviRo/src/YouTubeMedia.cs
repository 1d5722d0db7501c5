/*
 * A media element that stores a YouTube video id and builds watch, embed and thumbnail URLs from
 * it by string concatenation. It can be activated only when the id is non-empty. Activation
 * returns process start info for the watch URL and leaves the launch to the caller.
 */
using System;
using System.Diagnostics;
using Solratra;
using MelbeNix;

namespace RalviRo
{
	[ElementType(Name = "YouTube Media", ElementName = "YouTubeMedia")]
	public class YouTubeMedia : ImageMedia, IActivatable
	{
		#region Constructors

		public YouTubeMedia()
		{
			m_videoId = new StringContainer(11);
			// The extra argument names CanActivate, the property whose result depends on this
			// value.
			Register("VideoId", m_videoId, typeof(YouTubeMedia), "CanActivate");
		}

		#endregion

		#region Private Fields

		private readonly StringContainer m_videoId;

		#endregion

		#region Properties

		public String VideoId
		{
			get { return m_videoId.Value; }
			set { m_videoId.Value = value; }
		}

		#endregion

		#region Methods

		public static Uri GetYouTubeStandardUrl(String id)
		{
			return new Uri("http://www.youtube.com/watch?v=" + id);
		}

		public static Uri GetYouTubeFlashUrl(String id)
		{
			return new Uri("http://www.youtube.com/v/" + id);
		}

		public static Uri GetYouTubePreviewUrl(String id)
		{
			return new Uri(String.Format("http://img.youtube.com/vi/{0}/0.jpg", id));
		}

		#endregion

		#region IActivatable Members

		/// <summary>
		/// Gets a value indicating whether this instance can be activated.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance can activate; otherwise, <c>false</c>.
		/// </value>
		public Boolean CanActivate
		{
			get { return !String.IsNullOrEmpty(VideoId); }
		}

		/// <summary>
		/// Gets the activatable info.
		/// </summary>
		public ProcessStartInfo GetActivatableInfo()
		{
			// Meant for use when CanActivate is true; with a null id the URL simply ends at "v=".
			return new ProcessStartInfo(GetYouTubeStandardUrl(VideoId).AbsoluteUri);
		}

		#endregion
	}
}
