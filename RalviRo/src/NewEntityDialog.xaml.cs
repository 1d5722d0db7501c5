using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RalviRo
{
    /// <summary>
    /// Lets the user pick entity types and gives a new entity of each picked type.
    /// </summary>
    public partial class NewEntityDialog : Window
    {
        public NewEntityDialog()
        {
            InitializeComponent();
            listBoxTypes.ItemsSource = App.CurrentApp.GetEntityTypeInfos();
        }

        public IEnumerable<Entity> Entities
        {
            get
            {
                return listBoxTypes.SelectedItems.Cast<EntityTypeInfo>()
                    .Select(info => (Entity)Activator.CreateInstance(info.Type)).ToArray();
            }
        }

        /// <summary>
        /// With nothing picked the dialog closes as cancelled, so nothing is added.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = listBoxTypes.SelectedItems.Count > 0;
        }
    }
}
