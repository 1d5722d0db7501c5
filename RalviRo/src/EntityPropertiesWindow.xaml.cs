/*
 * Opens a MarkupSet for editing by making it the window's DataContext, so the XAML bindings read
 * and write it directly; OK closes with DialogResult true.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for EntityPropertiesWindow.xaml
    /// </summary>
    public partial class EntityPropertiesWindow : Window
    {
        public EntityPropertiesWindow(MarkupSet mset)
        {
            // This is set before InitializeComponent so that bindings format values with the
            // current culture rather than WPF's default en-US.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.Name);
            InitializeComponent();
            MarkupSet = mset;
        }

        public MarkupSet MarkupSet
        {
            // Returns null if DataContext holds anything other than a MarkupSet.
            get { return DataContext as MarkupSet; }
            set { DataContext = value; }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
