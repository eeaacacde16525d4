using System;
using System.IO;
using Framework;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// The Elmish program on the main window: init (whose first message is the licence check),
        /// update over the application context, the bindings, loop errors to the log, and the
        /// timeline list's user selections as messages. Returns the application's exit code.
        /// </summary>
        internal static int runMainWindow(AppManager appManager)
        {
            var mainWindow = new Da.Views.MainWindow();
            var appCtx = new Types.ApplicationContext(appManager, mainWindow, Path.Combine(appManager.AppDirectory, "data"));
            return Elmish.WPF.Program.runWindow(mainWindow, InitFactory.Instance, new UpdateFunc(appCtx), BindingsFactory.Instance,
                LogLoopError.Instance,
                FuncConvert.FromFunc((Model m) => Elmish.Cmd.ofSub(new SubscribeTimelineSelection(m.timelineListBox))));
        }
    }
}
