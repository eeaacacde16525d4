using System;
using System.ComponentModel;
using System.Windows.Input;

namespace KeyLibrary {

	public class DelegateCommand : ICommand {

		private readonly Action<object> executeDelegate;
		private readonly Predicate<object> canExecuteDelegate;

		public DelegateCommand(Action<object> executeDelegate) {
			if (executeDelegate == null) {
				throw new ArgumentNullException("executeDelegate");
			}

			this.executeDelegate = executeDelegate;
			canExecuteDelegate = new Predicate<object>(canAlwaysExecute);
		}

		public DelegateCommand(Action<object> executeDelegate,
		                       Predicate<object> canExecuteDelegate, INotifyPropertyChanged canExecuteContext) {
			if (executeDelegate == null) {
				throw new ArgumentNullException("executeDelegate");
			}
			if (canExecuteDelegate == null) {
				throw new ArgumentNullException("canExecuteDelegate");
			}
			if (canExecuteContext == null) {
				throw new ArgumentNullException("canExecuteContext");
			}

			this.executeDelegate = executeDelegate;
			this.canExecuteDelegate = canExecuteDelegate;

			canExecuteContext.PropertyChanged += triggerCanExecute;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter) {
			return canExecuteDelegate.Invoke(parameter);
		}

		public void Execute(object parameter) {
			executeDelegate.Invoke(parameter);
		}

		private void triggerCanExecute(object sender, PropertyChangedEventArgs args) {
			if (CanExecuteChanged != null) {
				CanExecuteChanged(this, EventArgs.Empty);
			}
		}

		private bool canAlwaysExecute(object param) {
			return true;
		}

	}

}
