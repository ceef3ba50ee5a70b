/*
 * Starts the WPF application from a custom Main that shows a splash screen, then on startup hands
 * the command-line arguments to a Bootstrapper and runs it.
 */
using System.Windows;

namespace Valrozo.ReqMan.App.Wpf
{
    public class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var boostrapper = new Bootstrapper(e.Args);
            boostrapper.Run();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        [System.STAThread]
        public static void Main()
        {
            SplashScreen splashScreen = new SplashScreen("splashscreen.png");
            // Passing true closes the splash screen automatically once the application has loaded.
            splashScreen.Show(true);

            App application = new App();

            application.Run();
        }
    }
}
