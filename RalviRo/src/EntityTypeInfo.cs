/*
 * Wraps a Type for display, resolving its icon through App.CurrentApp and its name through
 * ElementSerializer each time the properties are read.
 */
using System;
using System.Windows.Media;

namespace RalviRo
{
	public class EntityTypeInfo
	{
		public EntityTypeInfo(Type type)
		{
			this.Type = type;
		}

		public ImageSource DisplayIcon
		{
			get { return App.CurrentApp.GetIconByType(this.Type); }
		}

		public string DisplayName
		{
			get { return MelbeNix.ElementSerializer.Instance.GetTypeName(this.Type); }
		}

		public Type Type { get; private set; }
	}
}
