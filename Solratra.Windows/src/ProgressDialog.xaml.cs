using System;
using System.Windows;

namespace Solratra
{
    /// <summary>
    /// Shows that Butler is working and closes when Butler completes; Cancel drops the work not
    /// yet started.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog(string title, bool canCancel)
        {
            InitializeComponent();
            Title = title;
            buttonCancel.Visibility = canCancel ? Visibility.Visible : Visibility.Collapsed;
            Butler.Instance.Completed += Butler_Completed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The work may already be done by the time the dialog shows.
            if (!Butler.Instance.IsBusy) Close();
        }

        private void Butler_Completed(object sender, ButlerCompletedArgs e)
        {
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Butler.Instance.Cancel();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            Butler.Instance.Completed -= Butler_Completed;
        }
    }
}
