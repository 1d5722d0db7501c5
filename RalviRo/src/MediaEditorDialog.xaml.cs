/*
 * Dialog that uses a Media object as its data context, plus a template selector that renders
 * DrawingMedia items with a DrawingMediaControl.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalviRo
{
	/// <summary>
	/// Interaction logic for MediaEditorDialog.xaml
	/// </summary>
	public partial class MediaEditorDialog : Window
	{
		public MediaEditorDialog(Media resource)
		{
			InitializeComponent();
			DataContext = resource;
		}
	}


	public class MediaEditTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			DrawingMedia dm = item as DrawingMedia;
			if (dm != null)
			{
				// DataTemplate's DataType is set to the item's runtime type.
				return new DataTemplate(item.GetType()) { VisualTree = new FrameworkElementFactory(typeof(DrawingMediaControl)) };
			}
			// Null for any other item means the selector supplies no template.
			return null;
		}
	}

}
