/*
 * Shows a text box prefilled with a value and enables OK only while the optional predicate accepts
 * the current text; callers read Value once the dialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalviRo {
    /// <summary>
    /// Interaction logic for EditStringDialog.xaml
    /// </summary>
    public partial class EditStringDialog : Window {
        private Predicate<string> m_validate;

        public EditStringDialog(string value, Predicate<string> validate) {
            InitializeComponent();
            uiString.Text = value;
            m_validate = validate;
            // Runs before any edit so that OK starts disabled if the initial value already fails.
            Validate();
            uiString.Focus();
            uiString.SelectAll();
        }

        public string Value {
            get { return uiString.Text; }
        }

        private void OnOK(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

         private void uiString_TextChanged(object sender, TextChangedEventArgs e) {
            Validate();
        }

        private void Validate() {
            // A null predicate accepts any text.
            uiOk.IsEnabled = m_validate == null || m_validate(Value);
        }
    }
}
