using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Da.Views
{
    /// <summary>
    /// The main window; its DataContext is the view model of Program.bindings. Closing it sends the
    /// program's Exit (logs flushed, AppManager closed, then shut down) instead of closing at once.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel && DataContext != null && !Application.Current.Dispatcher.HasShutdownStarted)
            {
                ICommand exit = ((dynamic)DataContext).Exit;
                e.Cancel = true;
                exit.Execute(null);
            }
        }
    }
}
