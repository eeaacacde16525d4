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

        /// <summary>A section chosen in the report's table of contents: the report goes to it.</summary>
        private void OnReportSectionChosen(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ReportToc.IsKeyboardFocusWithin && ReportToc.SelectedItem is Controls.SuperListBox.Row row && ReportToc.DataContext != null)
            {
                ICommand goToSection = ((dynamic)ReportToc.DataContext).NavigateToSectionCommand;
                if (goToSection.CanExecute(row.Item.id))
                {
                    goToSection.Execute(row.Item.id);
                }
            }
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
