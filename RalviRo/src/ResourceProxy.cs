/*
 * Stands in for one binary resource of a MarkupSet. The resource is backed either by a package
 * part, whose bytes load lazily, or by bytes held in memory. The checksum is computed from Data on
 * first use. Save writes in-memory bytes to a new part named after the hex checksum and the
 * content type's extension, so equal content maps to the same part name.
 */
using System;using MelbeNix;using System.Windows;using Solratra;
using System.IO;
using System.IO.Packaging;

namespace RalviRo
{
	public class ResourceProxy : Notifier
	{
		MarkupSet m_host;
		byte[] m_checksum, m_data;
		PackagePart m_part;

		/// <summary>
		/// The Id keeps the file extension, unlike an entity proxy's Id.
		/// </summary>
		public ResourceProxy(MarkupSet host, PackagePart part)
		{
			m_host = host;
			m_part = part;
			ContentType = m_part.ContentType;
		    Id = System.IO.Path.GetFileName(part.Uri.OriginalString);
		}
		/// <summary>
		/// The checksum may be null, in which case it is computed from data when first read.
		/// </summary>
		public ResourceProxy(MarkupSet host, string id, string contentType, byte[] data, byte[] checksum)
		{
		    Id = id;
			m_host = host;
			m_data = data;
			ContentType = contentType;
			m_checksum = checksum;
		}

		/// <summary>
		/// An exact match against six content types. Anything else, including null, is rejected.
		/// </summary>
		public static bool IsValidContentType(string contentType)
		{
            switch (contentType)
			{
			    case "image/jpeg":
			    case "image/gif":
			    case "image/png":
			    case "image/bmp":
			    case "application/zip":
		        case "application/x-director":
			        return true;
			}
	        return false;
	    }

        public string Id
        {
            get;
            private set;
        }
		public string ContentType
		{
			get;
			set;
		}
		public byte[] Checksum
		{
			get
			{
				return m_checksum ?? (m_checksum = Common.ComputeChecksum(Data));
			}
		}
        public string ChecksumToString
        {
			get{return Common.ToHex(Checksum);}
        }
		/// <summary>
		/// Reading the weight loads Data, which reads the whole part if it is not in memory yet.
		/// </summary>
		public DataWeight Weight
		{
		    get { return (DataWeight) Data.Length; }
		}
		public byte[] Data
		{
			get
			{
				if (m_data == null && m_part != null)
				{
                    using (var stream = m_part.GetStream())
                    {
						// The whole part is read into memory, so a part longer than int range
						// cannot be loaded. A read may return fewer bytes than asked for, so
						// reading goes on until the buffer is full.
						m_data = new byte[(int)stream.Length];
						int read = 0, count;
						while (read < m_data.Length && (count = stream.Read(m_data, read, m_data.Length - read)) > 0)
							read += count;
                    }
				}
				return m_data;
			}
			set
			{
				// A null value is ignored, so assigning null keeps the current bytes.
				if (value != null)
					m_data = value;
			}
		}
		public PackagePart Part
		{
			get {return m_part;}
		}
		void CreatePart()
		{
			if (m_data != null && m_part == null)
			{
                // The name is content-addressed, so any existing part with that name is deleted
                // before the new part is created.
                var uri = new Uri("/Resources/" + ChecksumToString + Resource.GetExtensionByContentType(ContentType), UriKind.Relative);
                ClearPart(uri);
				m_part = m_host.Package.CreatePart(uri, ContentType, CompressionOption.NotCompressed);

					using (var stream = m_part.GetStream())
					{
						stream.SetLength(0);
                        stream.Write(m_data, 0, m_data.Length);
					}
			}
		}
		public void DeletePart()
		{
			if (Part != null)
			{
                ClearPart(Part.Uri);
			}
		}
		void ClearPart(Uri uri)
		{
			if(m_host.Package.PartExists(uri))
			{
                m_host.Package.DeletePart(uri);
			}
		}
		public void Save()
        {
            // Only in-memory data without a part is written. A proxy that already has a part is
            // never rewritten.
            if (m_data != null && Part == null)
                CreatePart();
		}
	}
}
