using System.Linq;
using Microsoft.VisualBasic.ApplicationServices;

namespace RalviRo
{
    /// <summary>
    /// Keeps one App per user session with the framework's single-instance support: the first
    /// launch creates and runs the App, a later launch hands its arguments to the running App's
    /// Activate and ends.
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App m_app;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// App_Startup reads the arguments from its StartupEventArgs, which WPF fills from the
        /// command line.
        /// </summary>
        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            m_app = new App();
            m_app.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            m_app.Dispatcher.Invoke(new System.Action(() => m_app.Activate(eventArgs.CommandLine.ToArray())));
        }
    }
}
