using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;

namespace RalviRo
{
    /// <summary>
    /// A DataTemplateSelector for entity forms.
    /// </summary>
    public class EntityFormTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Selects a template based on the data object and the associated dependency object.
        /// </summary>
        /// <param name="item">A data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A new template is built on every call rather than cached.
            return CreateTemplate(item);
        }

        /// <summary>
        /// Creates the template.
        /// </summary>
        /// <param name="item">The item that the template must display.</param>
        /// <returns>A DataTemplate.</returns>
        private static DataTemplate CreateTemplate(object item)
        {
            // Order matters if types derive from one another: the first matching test wins.
            if (item is Notebook)
                return new DataTemplate(typeof(Notebook))
                {
                    VisualTree=new FrameworkElementFactory(typeof(NotebookControl))
                };
            if (item is Note)
                return new DataTemplate(typeof(Note))
                {
                    VisualTree=new FrameworkElementFactory(typeof(NoteControl))
                };
            if (item is Sketch)
                return new DataTemplate(typeof(Sketch))
                {
                    VisualTree=new FrameworkElementFactory(typeof(SketchControl))
                };
            // Any other item gets no template, and the control falls back to default content
            // display.
            return null;
        }
    }
}
