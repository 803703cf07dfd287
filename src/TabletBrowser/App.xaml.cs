using System.Windows;

namespace TabletBrowser
{
    public partial class App : Application
    {
        /// <summary>
        /// The command-line arguments; MainWindow opens the first one when it looks like an address.
        /// </summary>
        public static string[] mArgs;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            mArgs = e.Args;
        }
    }
}
