/*
 * Adds a second resource link, for Shockwave content, to an image media item.
 */
using Solratra;
using MelbeNix;

namespace RalviRo
{
	[ElementType]
	public class ShockwaveMedia : ImageMedia
	{
		readonly ResourceLink m_shockwaveRes;
		public ShockwaveMedia()
		{
			m_shockwaveRes= new ResourceLink();
			// Also registered as "Resource", with property name ShockwaveRes.
			Register("Resource", m_shockwaveRes, typeof(ShockwaveMedia), "ShockwaveRes");
		}
        public string ShockwaveRes
		{
			get { return m_shockwaveRes.Value; }
			set { m_shockwaveRes.Value = value; }
		}
	}
}
