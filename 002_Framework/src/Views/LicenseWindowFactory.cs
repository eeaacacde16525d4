using System.Windows;

namespace Framework.Views {
	// opens the licence dialog modally and closes it when the view model is done
	public class LicenseWindowFactory {
		private LicenseWindow? window;

		internal void ShowDialog(LicenseViewModel vm, object? ownerWindow) {
			window = new LicenseWindow { DataContext = vm };
			if (ownerWindow is Window { IsLoaded: true } owner) window.Owner = owner;
			try {
				window.ShowDialog();
			}
			finally {
				window = null;
			}
		}

		public void Close() {
			window?.Close();
		}
	}
}
