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
        // The start: the application, the AppManager, then the Elmish program on the main window,
        // whose first message is the licence check (a refused check ends the program through Exit).
        [STAThread]
        public static int Main(string[] argv)
        {
            Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(application.Dispatcher));
            AppManager appManager = new AppManager(Products.SDA, "0.12.0", "Belrovel Delay Analyzer", "https://belrovel.example/support");
            return runMainWindow(appManager);
        }
    }
}
