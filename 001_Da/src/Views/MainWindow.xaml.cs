using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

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
                Execute(((dynamic)ReportToc.DataContext).NavigateToSectionCommand, row.Item.id);
        }

        /// <summary>A vertex chosen in the network's rows: the vertex is clicked (its activity is selected).</summary>
        private void OnNetworkVertexChosen(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (NetworkVertices.IsKeyboardFocusWithin && NetworkVertices.SelectedIndex >= 0)
                Execute(((dynamic)NetworkVertices.DataContext).SelectNodeCommand, new Da.Shared.NodeClickParameters(NetworkVertices.SelectedIndex, Da.Shared.NodeClickType.Select));
        }

        /// <summary>A vertex double-clicked: the second kind of click (its activity shown in the Gantt view).</summary>
        private void OnNetworkVertexDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (NetworkVertices.SelectedIndex >= 0)
                Execute(((dynamic)NetworkVertices.DataContext).SelectNodeCommand, new Da.Shared.NodeClickParameters(NetworkVertices.SelectedIndex, Da.Shared.NodeClickType.GoToGantt));
        }

        /// <summary>A bar chosen in the Gantt's rows: its row goes to the find command (the activity found in the network).</summary>
        private void OnGanttBarChosen(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (GanttBars.IsKeyboardFocusWithin && GanttBars.SelectedIndex >= 0)
                Execute(((dynamic)GanttBars.DataContext).FindNodeCommand, GanttBars.SelectedIndex);
        }

        private static void Execute(ICommand command, object parameter)
        {
            if (command.CanExecute(parameter))
                command.Execute(parameter);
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

    /// <summary>A view colour (Da.Shared.Color) as the brush that paints it.</summary>
    public sealed class ColorBrush : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Da.Shared.Color color ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.r, color.g, color.b)) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
