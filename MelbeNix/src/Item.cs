/*
 * Defines the abstract base for titled text items held in a node tree. Each item gets a random hex
 * id and revision. It registers its id, revision, creation and modification times, title and text
 * as named containers, each followed by extra property names. Any dirty change outside an update
 * batch stamps a new revision and modification time before the notification goes on. Title changes
 * raise DisplayNameChanged, and text changes drop the cached word list. BeginInit and EndInit
 * bracket loading so the values set there do not mark the item changed.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text.RegularExpressions;

namespace MelbeNix
{
	public abstract class Item : NodeTree
	{
		/// <summary>
		/// Ids are six lowercase hex digits and revisions four, for example a1b2c3 and 0f9e.
		/// </summary>
		public const string ID_PATTERN = "^[a-f0-9]{6}$";
		public const string REV_PATTERN = "^[a-f0-9]{4}$";

		/// <summary>
		/// Created defaults to the time the item is constructed.
		/// </summary>
		protected readonly Container<DateTime> m_created = new Container<DateTime>(StaticConverters.DateTime, DateTime.Now);
		protected readonly DateTimeContainer m_modified = new DateTimeContainer();
		protected readonly RegexContainer m_id = new RegexContainer(ID_PATTERN);
		protected readonly RegexContainer m_revision = new RegexContainer(REV_PATTERN);
		protected readonly StringContainer m_title = new StringContainer(100);
		protected readonly StringContainer m_text = new StringContainer(10000);

		protected Item() : base()
		{
			m_id.Value = GenerateId();
			m_revision.Value = GenerateRevision();

			Register("Id", m_id, typeof(Item));
			Register("Rev", m_revision, typeof(Item), "Revision");
			Register("Created", m_created, typeof(Item));
			Register("Modified", m_modified, typeof(Item));
			Register("Title", m_title, typeof(Item), "HasTitle");
			Register("Text", m_text, typeof(Item), "Words", "TextLength", "HasText");

			NodeDirty += new EventHandler<NodeDirtyEventArgs>(Item_NodeDirty);
		}

		#region Initialization

		public static string GenerateId()
		{
			return Solratra.Common.GenerateRandomHex(3);
		}

		public static string GenerateRevision()
		{
			return Solratra.Common.GenerateRandomHex(2);
		}

		public static bool IsValidId(string value)
		{
			// Null or empty returns false before the regex runs.
			if (string.IsNullOrEmpty(value))
				return false;

			return Regex.IsMatch(value, ID_PATTERN);
		}

		#endregion

		#region Data

		public string Id
		{
			get
			{
				return m_id.Value;
			}
			set
			{
				m_id.Value = value;
			}
		}

		public string Revision
		{
			get
			{
				return m_revision.Value;
			}
			set
			{
				m_revision.Value = value;
			}
		}

		public DateTime Created
		{
			get { return m_created.Value; }
			private set { m_created.Value = value; }
		}

		public DateTime? Modified
		{
			get { return m_modified.Value; }
			private set { m_modified.Value = value; }
		}

		#endregion

		#region Display name and initialization

		public virtual string DisplayName
		{
			get { return Title; }
			set { Title = value; }
		}

		public void BeginInit()
		{
			BeginUpdate();
		}

		public void EndInit()
		{
			// Passing true drops the dirty notification held back during initialization, so the
			// values set there do not count as changes.
			EndUpdate(true);
		}

		#endregion

		#region Dirt and display name changes

		/// <summary>
		/// Occurs when the display name has changed.
		/// </summary>
		public event EventHandler DisplayNameChanged;

		protected override void OnDirty()
		{
			if (!IsUpdating)
			{
				// Wrapping the two stamps in an update closed with true keeps them from raising
				// dirty again and re-entering this method. The outer notification still goes out
				// through base.OnDirty.
				BeginUpdate();

				Revision = GenerateRevision();
				Modified = DateTime.Now;

				EndUpdate(true);
			}

			base.OnDirty();
		}

		private void Item_NodeDirty(object sender, NodeDirtyEventArgs e)
		{
			// Only containers registered with owner type Item are handled here; subclass
			// containers with the same names are ignored.
			if (e.OwnerType.Equals(typeof(Item)))
			{
				if (e.Name == "Title")
					OnDisplayNameChanged();
				else if (e.Name == "Text")
					m_words = null;
			}
		}

		/// <summary>
		/// Raises the DisplayNameChanged event.
		/// </summary>
		protected void OnDisplayNameChanged()
		{
			if (DisplayNameChanged != null)
				DisplayNameChanged(this, EventArgs.Empty);

			OnPropertyChanged("DisplayName");
		}

		#endregion

		#region Title

		public bool HasTitle
		{
			get { return !string.IsNullOrEmpty(m_title.Value); }
		}

		public string Title
		{
			get
			{
				// A null or empty title reads as Untitled, so the base DisplayName is never empty.
				if (!HasTitle) return "Untitled";
				return m_title.Value;
			}
			set
			{
				m_title.Value = value;
			}
		}

		#endregion

		#region Text

		/// <summary>
		/// The raw text value of the article.
		/// </summary>
		public string Text
		{
			get
			{
				if (m_text.Value == null) return string.Empty;
				return m_text.Value;
			}
			set
			{
				m_text.Value = value;
			}
		}

		private string[] m_words;

		public string[] Words
		{
			get
			{
				if (m_words == null)
					m_words = m_text.GetWords().ToArray();
				return m_words;
			}
		}

		public bool HasText
		{
			get { return !string.IsNullOrEmpty(m_text.Value); }
		}

		public int TextLength
		{
			get
			{
				if (Text == null)
					return 0;

				return Text.Length;
			}
		}

		#endregion

		#region ToString and XML

		public sealed override string ToString()
		{
			return DisplayName;
		}

		protected override void WriteCustomXmlAttributes(XmlWriter writer)
		{
			// The display name is written as a Name attribute in the element namespace before the
			// base attributes.
			if (!string.IsNullOrEmpty(DisplayName))
				writer.WriteAttributeString("Name", Element.Namespace, DisplayName);

			base.WriteCustomXmlAttributes(writer);
		}

		#endregion
	}
}
