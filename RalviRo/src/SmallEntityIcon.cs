using System.Windows.Controls;
using System.Windows.Media;

namespace RalviRo
{
	/// <summary>
	/// Renders a small icon for an entity or entity type.
	/// </summary>
	public class SmallEntityIcon : Image
	{
		/// <summary>
		/// Icon variant 3 is used here; EntityProxy is not handled, and other types keep the
		/// previous Source.
		/// </summary>
		public SmallEntityIcon()
		{
			Stretch = Stretch.None;
			SnapsToDevicePixels = true;

			DataContextChanged += (s,e) => {
				if (DataContext is Entity) {
					Source = App.CurrentApp.GetIconByType( DataContext.GetType(), 3 );
					return;
				}
				if (DataContext is EntityState) {
					var p = DataContext as EntityState;
					Source = App.CurrentApp.GetIconByType( p.TypeKey, 3 );
					return;
				}
			};
		}
	}
}
