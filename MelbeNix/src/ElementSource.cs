/*
 * Opens data sources over files or streams and reads their cached content as XML. The static Open
 * methods return null instead of throwing when construction fails. Setup wraps Open, creates the
 * target folder and file when needed, applies the auto-save and key settings, then calls Verify.
 * The generic source creates its element serializer on first use and builds an XPath navigator
 * from Cache on demand, dropping it whenever ContentDirty is raised so the next read rebuilds it.
 */
using System;
using System.IO;
using Solratra;
using System.Xml.XPath;

namespace MelbeNix
{
	/// <summary>
	/// Helper for the ElementSource class.
	/// </summary>
	public static class ElementSource
	{
		public static ElementSource<T> Open<T>(string filePath, bool create) where T : Element
		{
			try
			{
				// Passing true creates or truncates the file; false requires the file to exist
				// already.
				return new ElementSource<T>(filePath, create ? FileMode.Create : FileMode.Open);
			}
			catch
			{
				return null;
			}
		}

		public static ElementSource<T> Open<T>(Stream stream) where T : Element
		{
			try
			{
				return new ElementSource<T>(stream);
			}
			catch
			{
				return null;
			}
		}

		public static ElementSource<T> Setup<T>(string filePath, bool autoSave, byte[] encryptionKey = null) where T : Element, new()
		{
			var folder = Path.GetDirectoryName(filePath);
			// A bare file name gives an empty folder, which is left alone.
			if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder)) Directory.CreateDirectory(folder);

			return Setup<T>(File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), autoSave, encryptionKey);
		}

		public static ElementSource<T> Setup<T>(Stream stream, bool autoSave = false, byte[] encryptionKey = null) where T : Element, new()
		{
			var source = Open<T>(stream);
			if (source != null)
			{
				source.AutoSave = autoSave;
				source.EncryptionKey = encryptionKey;
				// Verify loads the content and, if it is not a T, replaces it with a new T and
				// saves it.
				source.Verify<T>();
			}
			return source;
		}
	}

	/// <summary>
	/// Represents the source of an element.
	/// </summary>
	public class ElementSource<T> : DataSource<T> 
		where T : Element
	{
		private IDataSerializer<T> m_serializer;
		private XPathNavigator m_navigator;

		public ElementSource(string filePath, FileMode mode)
			: this(File.Open(filePath, mode, FileAccess.ReadWrite, FileShare.Read))
		{
		}

		private void ElementSource_ContentDirty(object sender, EventArgs e)
		{
			// Clearing the cached navigator makes Navigator rebuild from the current Cache on its
			// next access.
			m_navigator = null;
			OnPropertyChanged("Navigator");
		}

		public ElementSource(Stream stream) 
			: base(stream)
		{
			AutoSave = false;
			// Two seconds between a change and its save; auto-save starts switched off.
			AutoSaveInterval = 2000;
			EncryptionKey = null;

			ContentDirty += new EventHandler(ElementSource_ContentDirty);
		}

		public override bool AutoSave { get; set; }
		public override int AutoSaveInterval { get; set; }
		public override byte[] EncryptionKey { get; set; }

		protected override IDataSerializer<T> Serializer
		{
			get { return m_serializer ?? (m_serializer = new ElementSerializer<T>()); }
		}

		/// <summary>
		/// Checks if the target file contains actual data is type T, and if not creates a new default object.
		/// </summary>
		public void Verify<U>()
			where U : T, new()
		{
			if (Content == null)
				Load();

			if (Content is U) return;

			Content = new U();
			Save();
		}

		public XPathNavigator Navigator
		{
			get
			{
				if (m_navigator == null)
					m_navigator = new XPathDocument(new MemoryStream(Cache)).CreateNavigator();

				return m_navigator;
			}
		}
	}
}
