using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Framework;
using KeyLibrary;

namespace Da
{
    public static partial class Program
    {
        // The start: the licence check first; a passed check opens the main window, a refused one ends
        // the program. (The Elmish program replaces the empty main window once it compiles.)
        [STAThread]
        public static int Main(string[] argv)
        {
            Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(application.Dispatcher));
            AppManager appManager = new AppManager(Products.SDA, "0.12.0", "Belrovel Delay Analyzer", "https://belrovel.example/support");
            if (!appManager.CheckLicense(null, false, true))
            {
                appManager.Close(5000).GetAwaiter().GetResult();
                return 0;
            }
            Window mainWindow = new Window { Title = "Belrovel Delay Analyzer 0.12.0" };
            application.ShutdownMode = ShutdownMode.OnMainWindowClose;
            application.MainWindow = mainWindow;
            int exitCode = application.Run(mainWindow);
            appManager.Close(5000).GetAwaiter().GetResult();
            return exitCode;
        }
    }
}
