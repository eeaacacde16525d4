using System.Windows;
using System.Windows.Input;

namespace Da.Views
{
    /// <summary>The open-project dialog; its DataContext is the view model of DatasetManagement.bindings.</summary>
    public partial class OpenProjectWindow : Window
    {
        public OpenProjectWindow()
        {
            InitializeComponent();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] paths && DataContext != null)
            {
                ICommand dropFiles = ((dynamic)DataContext).DropFiles;
                if (dropFiles.CanExecute(paths))
                {
                    dropFiles.Execute(paths);
                }
            }
        }
    }
}
