/*
 * Image control that reloads its icon from the application's by-type lookup, passing 0, each time
 * its data context changes.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace RalviRo
{
	/// <summary>
	/// Renders a large resolution icon for an entity or entity type.
	/// </summary>
	public class LargeEntityIcon : Image
	{
		public LargeEntityIcon()
		{
			Stretch = Stretch.None;
			SnapsToDevicePixels = true;

			DataContextChanged += (s,e) => {
				if (DataContext is Entity) {
					// An Entity is looked up by its runtime type, while proxies and states supply
					// their own TypeKey; any other context leaves Source as it was.
					Source = App.CurrentApp.GetIconByType( DataContext.GetType(), 0 );
					return;
				}
				if (DataContext is EntityProxy) {
					var p = DataContext as EntityProxy;
					Source = App.CurrentApp.GetIconByType( p.TypeKey, 0 );
					return;
				}
				if (DataContext is EntityState) {
					var p = DataContext as EntityState;
					Source = App.CurrentApp.GetIconByType( p.TypeKey, 0 );
					return;
				}
			};
		}
	}
}
