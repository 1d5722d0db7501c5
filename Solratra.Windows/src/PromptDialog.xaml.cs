using System;
using System.Windows;
using System.Windows.Controls;

namespace Solratra
{
    /// <summary>
    /// Asks for one line of text, or several when multiline; OK stays enabled only while the
    /// validator accepts the text (a null validator accepts all).
    /// </summary>
    public partial class PromptDialog : Window
    {
        private Func<string, bool> m_validator;

        public PromptDialog(string title, string prompt, string initialValue, bool multiline, Func<string, bool> validator)
        {
            InitializeComponent();
            Title = title;
            textBlockPrompt.Text = prompt;
            m_validator = validator;
            if (multiline)
            {
                textBoxValue.AcceptsReturn = true;
                textBoxValue.TextWrapping = TextWrapping.Wrap;
                textBoxValue.Height = 100;
            }
            textBoxValue.Text = initialValue ?? string.Empty;
            Validate();
            textBoxValue.Focus();
        }

        public string Value
        {
            get { return textBoxValue.Text; }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void textBoxValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            buttonOK.IsEnabled = m_validator == null || m_validator(Value);
        }
    }
}
