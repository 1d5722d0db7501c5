/*
 * Shows a title in a window that closes itself only when the given AutoResetEvent is signalled. A
 * thread started on Loaded waits on the event, then invokes Done on the UI thread, which sets
 * m_close and closes the window. Every close attempt before that is cancelled.
 */
using System;
using System.Windows;
using System.Threading;

namespace RalviRo
{
    /// <summary>
    /// Interaction logic for WaitDialog.xaml
    /// </summary>
    public partial class WaitDialog : Window
    {
        AutoResetEvent m_signal;
        Thread m_wait;

        /// <summary>
        /// Set only by Done, so that Done's own Close gets past the Closing handler.
        /// </summary>
        bool m_close;


        public WaitDialog(string title, AutoResetEvent signal)
        {
            InitializeComponent();
            Closing += new System.ComponentModel.CancelEventHandler(ProcessDialog_Closing);

            textBlockTitle.Text = title;

            m_signal = signal;
            ParameterizedThreadStart ptsWait = new ParameterizedThreadStart(Wait);
            m_wait = new Thread(ptsWait);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_wait.Start(m_signal);
        }

        private void Wait(object p)
        {
            AutoResetEvent are = (AutoResetEvent)p;
            are.WaitOne();

            this.Dispatcher.Invoke(new Action(Done));
        }

        private void Done()
        {
            m_close = true;
            Close();
        }

        private void ProcessDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!m_close)
            {
                e.Cancel = true;
            }
        }
    }
}
