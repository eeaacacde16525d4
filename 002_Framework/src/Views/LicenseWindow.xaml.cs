using System.Windows;

namespace Framework.Views {
	public partial class LicenseWindow : Window {
		public LicenseWindow() {
			InitializeComponent();
		}
	}
}
