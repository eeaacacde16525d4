// Stand-in for the Elmish.WPF library (no package registry here serves it).
// The Binding functions in the curried form 001_Da calls them: each takes the getters/setters and
// returns a function from the binding name to a Binding. Written from the call sites in
// DatasetManagement/Commands.cs, Program/DatasetBindings.cs, Program/Closures.Bindings.cs, Program/ViewState.cs and Program/Bindings.Closures.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Elmish.WPF
{
    /// <summary>One named member of a view model: what the view reads (and may write) under Name.</summary>
    public sealed class Binding<TModel, TMsg>
    {
        internal Binding(string name, Func<Func<TModel>, Action<TMsg>, Entry<TModel>> create)
        {
            Name = name;
            this.create = create;
        }

        public string Name { get; }

        /// <summary>Makes the live entry for a view model, given its current model and its dispatch.</summary>
        internal readonly Func<Func<TModel>, Action<TMsg>, Entry<TModel>> create;
    }

    /// <summary>Whether a sub-model window is shown, and for which model.</summary>
    public sealed class WindowState<T>
    {
        internal WindowState(bool isVisible, T model)
        {
            IsVisible = isVisible;
            Model = model;
        }

        internal readonly bool IsVisible;
        internal readonly T Model;
    }

    public static class WindowState
    {
        /// <summary>ValueSome m: the window is shown for m; ValueNone: the window is closed.</summary>
        public static WindowState<T> ofVOption<T>(FSharpValueOption<T> model) =>
            model.IsSome ? new WindowState<T>(true, model.Value) : new WindowState<T>(false, default);
    }

    public static class Binding
    {
        static FSharpFunc<string, Binding<TModel, TMsg>> named<TModel, TMsg>(Func<Func<TModel>, Action<TMsg>, Entry<TModel>> create) =>
            FuncConvert.FromFunc<string, Binding<TModel, TMsg>>(name => new Binding<TModel, TMsg>(name, create));

        static TMsg invoke2<T, TModel, TMsg>(FSharpFunc<T, FSharpFunc<TModel, TMsg>> f, T arg, TModel model) =>
            FSharpFunc<T, TModel>.InvokeFast(f, arg, model);

        /// <summary>A value the view writes comes as the view's type (e.g. text); convert it to T.</summary>
        static bool tryConvert<T>(object value, out T result)
        {
            if (value is T t || (value == null && default(T) == null))
            {
                result = value == null ? default : (T)value;
                return true;
            }
            try
            {
                result = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(null, CultureInfo.CurrentCulture, value);
                return true;
            }
            catch (Exception)
            {
                result = default;
                return false;
            }
        }

        public static FSharpFunc<string, Binding<TModel, TMsg>> oneWay<TModel, T, TMsg>(FSharpFunc<TModel, T> get) =>
            named<TModel, TMsg>((model, dispatch) => new ValueEntry<TModel>(m => get.Invoke(m), null));

        /// <summary>None is shown as null.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> oneWayOpt<TModel, T, TMsg>(FSharpFunc<TModel, FSharpOption<T>> get) =>
            named<TModel, TMsg>((model, dispatch) => new ValueEntry<TModel>(m =>
            {
                FSharpOption<T> v = get.Invoke(m);
                return FSharpOption<T>.get_IsSome(v) ? v.Value : null;
            }, null));

        /// <summary>ValueNone is shown as null.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> oneWayOpt<TModel, T, TMsg>(FSharpFunc<TModel, FSharpValueOption<T>> get) =>
            named<TModel, TMsg>((model, dispatch) => new ValueEntry<TModel>(m =>
            {
                FSharpValueOption<T> v = get.Invoke(m);
                return v.IsSome ? v.Value : null;
            }, null));

        /// <summary>A value the view writes is sent as set value model. The callers pass null for options; none are offered.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> twoWay<TModel, T, TMsg>(
            FSharpFunc<TModel, T> get, FSharpFunc<T, FSharpFunc<TModel, TMsg>> set, object options = null) =>
            named<TModel, TMsg>((model, dispatch) => new ValueEntry<TModel>(m => get.Invoke(m), value =>
            {
                if (!tryConvert(value, out T v))
                    return false;
                dispatch(invoke2(set, v, model()));
                return true;
            }));

        /// <summary>As twoWay; ValueNone is shown as null and null written by the view is sent as ValueNone.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> twoWayOpt<TModel, T, TMsg>(
            FSharpFunc<TModel, FSharpValueOption<T>> get, FSharpFunc<FSharpValueOption<T>, FSharpFunc<TModel, TMsg>> set, object options = null) =>
            named<TModel, TMsg>((model, dispatch) => new ValueEntry<TModel>(m =>
            {
                FSharpValueOption<T> v = get.Invoke(m);
                return v.IsSome ? v.Value : null;
            }, value =>
            {
                FSharpValueOption<T> v = FSharpValueOption<T>.ValueNone;
                if (value != null)
                {
                    if (!tryConvert(value, out T t))
                        return false;
                    v = FSharpValueOption<T>.NewValueSome(t);
                }
                dispatch(invoke2(set, v, model()));
                return true;
            }));

        /// <summary>An ICommand sending exec model; it can execute while canExec model holds (always when null).</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> cmd<TModel, TMsg>(FSharpFunc<TModel, TMsg> exec, FSharpFunc<TModel, bool> canExec = null) =>
            named<TModel, TMsg>((model, dispatch) => new CommandEntry<TModel>(
                p => dispatch(exec.Invoke(model())),
                p => canExec == null || canExec.Invoke(model())));

        /// <summary>An ICommand sending exec parameter model; it can execute while canExec parameter model holds (always when null).</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> cmdParam<TModel, TMsg>(
            FSharpFunc<object, FSharpFunc<TModel, TMsg>> exec, FSharpFunc<object, FSharpFunc<TModel, bool>> canExec = null) =>
            named<TModel, TMsg>((model, dispatch) => new CommandEntry<TModel>(
                p => dispatch(invoke2(exec, p, model())),
                p => canExec == null || invoke2(canExec, p, model())));

        /// <summary>An ICommand that can execute when exec parameter model gives a message, and sends it. The callers pass null for options; none are offered.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> cmdParamIf<TModel, TMsg>(
            FSharpFunc<object, FSharpFunc<TModel, FSharpValueOption<TMsg>>> exec, object options = null, object moreOptions = null) =>
            named<TModel, TMsg>((model, dispatch) => new CommandEntry<TModel>(
                p =>
                {
                    FSharpValueOption<TMsg> msg = invoke2(exec, p, model());
                    if (msg.IsSome)
                        dispatch(msg.Value);
                },
                p => invoke2(exec, p, model()).IsSome));

        /// <summary>As cmdParamIf, for an exec giving an FSharpOption.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> cmdParamIf<TModel, TMsg>(
            FSharpFunc<object, FSharpFunc<TModel, FSharpOption<TMsg>>> exec, object options = null, object moreOptions = null) =>
            named<TModel, TMsg>((model, dispatch) => new CommandEntry<TModel>(
                p =>
                {
                    FSharpOption<TMsg> msg = invoke2(exec, p, model());
                    if (FSharpOption<TMsg>.get_IsSome(msg))
                        dispatch(msg.Value);
                },
                p => FSharpOption<TMsg>.get_IsSome(invoke2(exec, p, model()))));

        /// <summary>A nested view model over (model, get model), with the bindings given; its messages go up unchanged.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> subModel<TModel, TSubModel, TMsg>(
            FSharpFunc<TModel, TSubModel> get, FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TMsg>>> bindings) =>
            named<TModel, TMsg>((model, dispatch) => new SubModelEntry<TModel, Tuple<TModel, TSubModel>, TMsg>(
                m => Tuple.Create(m, get.Invoke(m)), bindings, dispatch));

        /// <summary>As subModel; while get gives ValueNone the member is null.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> subModelOpt<TModel, TSubModel, TMsg>(
            FSharpFunc<TModel, FSharpValueOption<TSubModel>> get, FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TMsg>>> bindings) =>
            named<TModel, TMsg>((model, dispatch) => new SubModelEntry<TModel, Tuple<TModel, TSubModel>, TMsg>(m =>
            {
                FSharpValueOption<TSubModel> sub = get.Invoke(m);
                return sub.IsSome ? Tuple.Create(m, sub.Value) : null;
            }, bindings, dispatch));

        /// <summary>
        /// A collection of nested view models, one per element of getSubModels model, each over
        /// toBindingModel (model, element) and kept by getId of it; a message of an element is sent
        /// as toMsg (id, message).
        /// </summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> subModelSeq<TModel, TSeq, TSubModel, TBindingModel, TId, TSubMsg, TMsg>(
            FSharpFunc<TModel, TSeq> getSubModels,
            FSharpFunc<Tuple<TModel, TSubModel>, TBindingModel> toBindingModel,
            FSharpFunc<TBindingModel, TId> getId,
            FSharpFunc<Tuple<TId, TSubMsg>, TMsg> toMsg,
            FSharpFunc<Unit, FSharpList<Binding<TBindingModel, TSubMsg>>> bindings)
            where TSeq : IEnumerable<TSubModel> =>
            named<TModel, TMsg>((model, dispatch) => new SubModelSeqEntry<TModel, TBindingModel, TId, TSubMsg>(
                m =>
                {
                    var items = new List<TBindingModel>();
                    foreach (TSubModel sub in getSubModels.Invoke(m))
                        items.Add(toBindingModel.Invoke(Tuple.Create(m, sub)));
                    return items;
                },
                getId.Invoke,
                bindings,
                (id, msg) => dispatch(toMsg.Invoke(Tuple.Create(id, msg)))));

        /// <summary>As above, each element over (model, element), kept by getId of the element; its messages go up unchanged.</summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> subModelSeq<TModel, TSeq, TSubModel, TId, TMsg>(
            FSharpFunc<TModel, TSeq> getSubModels,
            FSharpFunc<TSubModel, TId> getId,
            FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TMsg>>> bindings)
            where TSeq : IEnumerable<TSubModel> =>
            named<TModel, TMsg>((model, dispatch) => new SubModelSeqEntry<TModel, Tuple<TModel, TSubModel>, TId, TMsg>(
                m =>
                {
                    var items = new List<Tuple<TModel, TSubModel>>();
                    foreach (TSubModel sub in getSubModels.Invoke(m))
                        items.Add(Tuple.Create(m, sub));
                    return items;
                },
                bm => getId.Invoke(bm.Item2),
                bindings,
                (id, msg) => dispatch(msg)));

        /// <summary>
        /// A window of its own over (model, sub-model): getWindow makes it when getState first gives a
        /// visible state, it is shown with a nested view model as its DataContext, and it is closed when
        /// getState gives a closed state. The user cannot close it while the model keeps it visible.
        /// Its messages are sent as toMsg message. The member is the window's view model, or null.
        /// getWindow must give a Window; TWindow is left unconstrained so that this class loads
        /// where WPF does not (the tests).
        /// </summary>
        public static FSharpFunc<string, Binding<TModel, TMsg>> subModelWin<TModel, TSubModel, TSubMsg, TMsg, TWindow>(
            FSharpFunc<TModel, WindowState<TSubModel>> getState,
            FSharpFunc<TSubMsg, TMsg> toMsg,
            FSharpFunc<Unit, FSharpList<Binding<Tuple<TModel, TSubModel>, TSubMsg>>> bindings,
            FSharpFunc<Unit, TWindow> getWindow) =>
            named<TModel, TMsg>((model, dispatch) => new SubModelWinEntry<TModel, TSubModel, TSubMsg>(
                getState.Invoke, bindings, () => (Window)(object)getWindow.Invoke(null), msg => dispatch(toMsg.Invoke(msg))));
    }
}
