/*
 * Holds one entity's display and comment settings in typed MelbeNix containers, each registered on
 * the NodeTree base under a name in the constructor. Public properties are thin wrappers over the
 * containers' values. The boolean, integer and colour properties turn an unset (null) value into
 * false, 0 or White. After deserialization the comment flags are reconciled, so that
 * AllowUnregistered and ReportNewComments cannot stay on while comments are off.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using MelbeNix;

namespace RalviRo
{
	public class EntitySettings : NodeTree
	{
		/// <summary>
		/// Master switch for comments; AllowUnregistered and ReportNewComments are forced off when
		/// this reads false after deserialization.
		/// </summary>
		private readonly BooleanContainer m_isCommentsEnabled = new BooleanContainer();

		private readonly BooleanContainer m_allowUnregistered = new BooleanContainer();

		private readonly BooleanContainer m_reportNewComments = new BooleanContainer();

		/// <summary>
		/// Constructed with 100, but DaysOpenToComments still reads 0 whenever this container's
		/// value is null.
		/// </summary>
		private readonly Int32Container m_daysOpenToComments = new Int32Container(100);

		/// <summary>
		/// Three colour slots, matched by number with the InvertForeground flags and Param strings
		/// below.
		/// </summary>
		private readonly ColorContainer m_color1 = new ColorContainer(false, false, Colors.PowderBlue);

		private readonly ColorContainer m_color2 = new ColorContainer(false, false, Colors.Silver);

		private readonly ColorContainer m_color3 = new ColorContainer(false, false, Colors.Aqua);

		private readonly BooleanContainer m_invertForeground1 = new BooleanContainer();

		private readonly BooleanContainer m_invertForeground2 = new BooleanContainer();

		private readonly BooleanContainer m_invertForeground3 = new BooleanContainer();

		private readonly StringContainer m_param1 = new StringContainer();

		private readonly StringContainer m_param2 = new StringContainer();

		private readonly StringContainer m_param3 = new StringContainer();

		/// <summary>
		/// Starts from the culture that is current when the settings object is constructed, not
		/// when it is read.
		/// </summary>
		private readonly CultureInfoContainer m_culture = new CultureInfoContainer(CultureInfo.CurrentCulture);

		private readonly StringContainer m_description = new StringContainer(200);

		private readonly StringArrayContainer m_keywords = new StringArrayContainer();

		/// <summary>
		/// Each backing field is registered here under a string name with EntitySettings as owner,
		/// and a new container field needs its own Register call to join the tree like the others.
		/// The names are what the tree knows the containers by.
		/// </summary>
		public EntitySettings()
		{
			Register("IsCommentsEnabled", m_isCommentsEnabled, typeof (EntitySettings));
			Register("AllowUnregistered", m_allowUnregistered, typeof (EntitySettings));
			Register("ReportNewComments", m_reportNewComments, typeof (EntitySettings));
			Register("DaysOpenToComments", m_daysOpenToComments, typeof (EntitySettings));
			Register("Color1", m_color1, typeof (EntitySettings));
			Register("Color2", m_color2, typeof (EntitySettings));
			Register("Color3", m_color3, typeof (EntitySettings));
			Register("InvertForeground1", m_invertForeground1, typeof (EntitySettings));
			Register("InvertForeground2", m_invertForeground2, typeof (EntitySettings));
			Register("InvertForeground3", m_invertForeground3, typeof (EntitySettings));
			Register("Param1", m_param1, typeof (EntitySettings));
			Register("Param2", m_param2, typeof (EntitySettings));
			Register("Param3", m_param3, typeof (EntitySettings));
			Register("Culture", m_culture, typeof (EntitySettings));
			Register("Description", m_description, typeof (EntitySettings));
			Register("Keywords", m_keywords, typeof (EntitySettings));
		}

		/// <summary>
		/// Calls the base handler first, then applies the rule that comments must be enabled for
		/// unregistered posting or reporting to be on. Example: if loaded data leaves
		/// IsCommentsEnabled unset, it reads false, so AllowUnregistered and ReportNewComments are
		/// both set false even if the data had them true.
		/// </summary>
		protected override void OnDeserialized()
		{
			base.OnDeserialized();
			if(!IsCommentsEnabled)
			{
				AllowUnregistered = false;
				ReportNewComments = false;
			}
		}

		public CultureInfo Culture
		{
			get { return m_culture.Value; }
			set { m_culture.Value = value; }
		}

		public String Description
		{
			get { return m_description.Value; }
			set { m_description.Value = value; }
		}

		public String[] Keywords
		{
			get { return m_keywords.Value; }
			set { m_keywords.Value = value; }
		}

		/// <summary>
		/// Uses the same keyword container as Keywords, read and written through its string form,
		/// so both properties go through one store.
		/// </summary>
		public String KeywordsString
		{
			get { return m_keywords.ValueString; }
			set { m_keywords.ValueString = value; }
		}

		public Boolean IsCommentsEnabled
		{
			// An unset value counts as disabled.
			get { return m_isCommentsEnabled.Value ?? false; }
			set { m_isCommentsEnabled.Value = value; }
		}

		public Int32 DaysOpenToComments
		{
			get { return m_daysOpenToComments.Value ?? 0; }
			set { m_daysOpenToComments.Value = value; }
		}

		public Boolean AllowUnregistered
		{
			get { return m_allowUnregistered.Value ?? false; }
			set { m_allowUnregistered.Value = value; }
		}

		public Boolean ReportNewComments
		{
			get { return m_reportNewComments.Value ?? false; }
			set { m_reportNewComments.Value = value; }
		}

		public String Param1
		{
			get { return m_param1.Value; }
			set { m_param1.Value = value; }
		}

		public String Param2
		{
			get { return m_param2.Value; }
			set { m_param2.Value = value; }
		}

		public String Param3
		{
			get { return m_param3.Value; }
			set { m_param3.Value = value; }
		}

		public Color Color1
		{
			// Only a null container value falls back to White; the same fallback applies to Color2
			// and Color3.
			get { return m_color1.Value ?? Colors.White; }
			set { m_color1.Value = value; }
		}

		public Color Color2
		{
			get { return m_color2.Value ?? Colors.White; }
			set { m_color2.Value = value; }
		}

		public Color Color3
		{
			get { return m_color3.Value ?? Colors.White; }
			set { m_color3.Value = value; }
		}

		public Boolean InvertForeground1
		{
			get { return m_invertForeground1.Value ?? false; }
			set { m_invertForeground1.Value = value; }
		}

		public Boolean InvertForeground2
		{
			get { return m_invertForeground2.Value ?? false; }
			set { m_invertForeground2.Value = value; }
		}

		public Boolean InvertForeground3
		{
			get { return m_invertForeground3.Value ?? false; }
			set { m_invertForeground3.Value = value; }
		}
	}
}
