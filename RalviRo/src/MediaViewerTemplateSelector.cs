using System.Windows;
using System.Windows.Controls;
using Solratra;

namespace RalviRo
{
    /// <summary>
    /// Represents a template selector that selects datatemplate based on media.
    /// </summary>
    public class MediaViewerTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Any RenderableMedia, including subclasses, gets a RenderableMediaViewer whose
            // DataContext is the item. Returning null for anything else leaves the choice to WPF.
            if (item is RenderableMedia)
            {
                // The template is keyed to the item's runtime type and is built anew on each call.
                DataTemplate template = new DataTemplate(item.GetType());
                template.VisualTree = new FrameworkElementFactory(typeof(RenderableMediaViewer));
                return template;
            }

            return null;
        }
    }
}
