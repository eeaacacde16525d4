// Stand-in for the Elmish.WPF library (no package registry here serves it).
// The view model WPF data binding reads: a DynamicObject whose members are the binding names,
// with INotifyPropertyChanged; each binding lives in it as an entry that follows the model.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using System.Windows;
using System.Windows.Input;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Elmish.WPF
{
    /// <summary>A binding inside a view model: the value the view reads, refreshed from each new model.</summary>
    internal abstract class Entry<TModel>
    {
        internal object Value;

        /// <summary>Reads the new model; true when Value is another object, so the view must read it again.</summary>
        internal abstract bool Update(TModel model);

        /// <summary>A value written by the view; false when this binding takes none.</summary>
        internal virtual bool TrySet(object value) => false;
    }

    public sealed class ViewModel<TModel, TMsg> : DynamicObject, INotifyPropertyChanged
    {
        TModel model;
        readonly Dictionary<string, Entry<TModel>> entries = new Dictionary<string, Entry<TModel>>();

        internal ViewModel(TModel model, Action<TMsg> dispatch, FSharpList<Binding<TModel, TMsg>> bindings)
        {
            this.model = model;
            foreach (Binding<TModel, TMsg> binding in bindings)
            {
                Entry<TModel> entry = binding.create(() => this.model, dispatch);
                entry.Update(model);
                entries[binding.Name] = entry;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void UpdateModel(TModel newModel)
        {
            model = newModel;
            foreach (KeyValuePair<string, Entry<TModel>> entry in entries)
            {
                if (entry.Value.Update(newModel))
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(entry.Key));
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            bool found = entries.TryGetValue(binder.Name, out Entry<TModel> entry);
            result = found ? entry.Value : null;
            return found;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value) =>
            entries.TryGetValue(binder.Name, out Entry<TModel> entry) && entry.TrySet(value);

        public override IEnumerable<string> GetDynamicMemberNames() => entries.Keys;
    }

    /// <summary>oneWay, oneWayOpt, twoWay, twoWayOpt: a value read from the model; set, when given, takes what the view writes.</summary>
    internal sealed class ValueEntry<TModel> : Entry<TModel>
    {
        readonly Func<TModel, object> get;
        readonly Func<object, bool> set;

        internal ValueEntry(Func<TModel, object> get, Func<object, bool> set)
        {
            this.get = get;
            this.set = set;
        }

        internal override bool Update(TModel model)
        {
            object old = Value;
            Value = get(model);
            return !(ReferenceEquals(old, Value) || Equals(old, Value));
        }

        /// <summary>Holds what the view wrote, so the view reads the model again if the model keeps another value.</summary>
        internal override bool TrySet(object value)
        {
            if (set == null)
                return false;
            Value = value;
            return set(value);
        }
    }

    internal sealed class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;

        internal Command(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute(parameter);

        public void Execute(object parameter) => execute(parameter);

        internal void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>cmd, cmdParam, cmdParamIf: the same ICommand throughout; the view asks again whether it can execute after each model.</summary>
    internal sealed class CommandEntry<TModel> : Entry<TModel>
    {
        readonly Command command;

        internal CommandEntry(Action<object> execute, Func<object, bool> canExecute)
        {
            command = new Command(execute, canExecute);
            Value = command;
        }

        internal override bool Update(TModel model)
        {
            command.RaiseCanExecuteChanged();
            return false;
        }
    }

    /// <summary>subModel, subModelOpt: a nested view model over get model, or null while get gives null.</summary>
    internal sealed class SubModelEntry<TModel, TSubModel, TMsg> : Entry<TModel> where TSubModel : class
    {
        readonly Func<TModel, TSubModel> get;
        readonly FSharpFunc<Unit, FSharpList<Binding<TSubModel, TMsg>>> bindings;
        readonly Action<TMsg> dispatch;
        ViewModel<TSubModel, TMsg> viewModel;

        internal SubModelEntry(Func<TModel, TSubModel> get, FSharpFunc<Unit, FSharpList<Binding<TSubModel, TMsg>>> bindings, Action<TMsg> dispatch)
        {
            this.get = get;
            this.bindings = bindings;
            this.dispatch = dispatch;
        }

        internal override bool Update(TModel model)
        {
            TSubModel sub = get(model);
            if (sub == null)
            {
                if (viewModel == null)
                    return false;
                viewModel = null;
                Value = null;
                return true;
            }
            if (viewModel == null)
            {
                viewModel = new ViewModel<TSubModel, TMsg>(sub, dispatch, bindings.Invoke(null));
                Value = viewModel;
                return true;
            }
            viewModel.UpdateModel(sub);
            return false;
        }
    }

    /// <summary>subModelSeq: one nested view model per element, kept by id, in the order of the elements.</summary>
    internal sealed class SubModelSeqEntry<TModel, TBindingModel, TId, TSubMsg> : Entry<TModel>
    {
        readonly Func<TModel, List<TBindingModel>> getItems;
        readonly Func<TBindingModel, TId> getId;
        readonly FSharpFunc<Unit, FSharpList<Binding<TBindingModel, TSubMsg>>> bindings;
        readonly Action<TId, TSubMsg> dispatch;
        readonly ObservableCollection<ViewModel<TBindingModel, TSubMsg>> items = new ObservableCollection<ViewModel<TBindingModel, TSubMsg>>();
        Dictionary<TId, ViewModel<TBindingModel, TSubMsg>> byId = new Dictionary<TId, ViewModel<TBindingModel, TSubMsg>>();

        internal SubModelSeqEntry(Func<TModel, List<TBindingModel>> getItems, Func<TBindingModel, TId> getId,
            FSharpFunc<Unit, FSharpList<Binding<TBindingModel, TSubMsg>>> bindings, Action<TId, TSubMsg> dispatch)
        {
            this.getItems = getItems;
            this.getId = getId;
            this.bindings = bindings;
            this.dispatch = dispatch;
            Value = items;
        }

        internal override bool Update(TModel model)
        {
            var next = new Dictionary<TId, ViewModel<TBindingModel, TSubMsg>>();
            var order = new List<ViewModel<TBindingModel, TSubMsg>>();
            foreach (TBindingModel item in getItems(model))
            {
                TId id = getId(item);
                if (byId.TryGetValue(id, out ViewModel<TBindingModel, TSubMsg> viewModel))
                    viewModel.UpdateModel(item);
                else
                    viewModel = new ViewModel<TBindingModel, TSubMsg>(item, msg => dispatch(id, msg), bindings.Invoke(null));
                next[id] = viewModel;
                order.Add(viewModel);
            }
            byId = next;
            for (int i = 0; i < order.Count; i++)
            {
                if (i < items.Count && ReferenceEquals(items[i], order[i]))
                    continue;
                int at = items.IndexOf(order[i]);
                if (at > i)
                    items.Move(at, i);
                else
                    items.Insert(i, order[i]);
            }
            while (items.Count > order.Count)
                items.RemoveAt(items.Count - 1);
            return false;
        }
    }

    /// <summary>subModelWin: a window shown while the state is visible, with a nested view model as its DataContext.</summary>
    internal sealed class SubModelWinEntry<TModel, TSubModel, TSubMsg> : Entry<TModel>
    {
        readonly Func<TModel, WindowState<TSubModel>> getState;
        readonly FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TSubMsg>>> bindings;
        readonly Func<Window> getWindow;
        readonly Action<TSubMsg> dispatch;
        Window window;
        ViewModel<Tuple<TModel, TSubModel>, TSubMsg> viewModel;

        internal SubModelWinEntry(Func<TModel, WindowState<TSubModel>> getState,
            FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TSubMsg>>> bindings,
            Func<Window> getWindow, Action<TSubMsg> dispatch)
        {
            this.getState = getState;
            this.bindings = bindings;
            this.getWindow = getWindow;
            this.dispatch = dispatch;
        }

        internal override bool Update(TModel model)
        {
            WindowState<TSubModel> state = getState(model);
            if (state.IsVisible)
            {
                Tuple<TModel, TSubModel> sub = Tuple.Create(model, state.Model);
                if (window != null)
                {
                    viewModel.UpdateModel(sub);
                    return false;
                }
                viewModel = new ViewModel<Tuple<TModel, TSubModel>, TSubMsg>(sub, dispatch, bindings.Invoke(null));
                window = getWindow();
                window.DataContext = viewModel;
                window.Closing += KeepOpenWhileVisible;
                window.Show();
                Value = viewModel;
                return true;
            }
            if (window == null)
                return false;
            Window closing = window;
            window = null;
            viewModel = null;
            Value = null;
            closing.Close();
            return true;
        }

        void KeepOpenWhileVisible(object sender, CancelEventArgs e)
        {
            if (ReferenceEquals(sender, window))
                e.Cancel = true;
        }
    }
}
