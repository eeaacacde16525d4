using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using KeyLibrary;

namespace Framework {
	// base of the view models the framework's windows bind to
	public abstract class ViewModel : INotifyPropertyChanged {
		public event PropertyChangedEventHandler? PropertyChanged;

		protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? name = null) {
			if (EqualityComparer<T>.Default.Equals(field, value)) return false;
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
			return true;
		}

		protected DelegateCommand Command(Action<object> execute) => new DelegateCommand(execute);
	}
}
