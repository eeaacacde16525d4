// Stand-in for the Elmish.WPF library (no package registry here serves it).
// The run entry: the Elmish loop over init, update and bindings on the WPF UI thread.
// A command is an F# list of subscriptions, each taking dispatch (Elmish's Cmd<'msg>).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Elmish.WPF
{
    public static class Program
    {
        /// <summary>
        /// Makes the model and the command from init, sets a view model over bindings as the
        /// window's DataContext and runs the WPF application with the window as main window (making
        /// the Application if there is none). Then the commands of init and of subscribe (when given)
        /// run. Every message, from any thread, goes through update on the window's thread, one at a
        /// time; after each the view model is refreshed and the command update returned runs.
        /// A failing update, refresh or command goes to onError (text, exception). Returns the
        /// application's exit code.
        /// </summary>
        public static int runWindow<TModel, TMsg>(
            Window window,
            FSharpFunc<Unit, Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>>> init,
            FSharpFunc<TMsg, FSharpFunc<TModel, Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>>>> update,
            FSharpFunc<Unit, FSharpList<Binding<TModel, TMsg>>> bindings,
            FSharpFunc<Tuple<string, Exception>, Unit> onError,
            FSharpFunc<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>> subscribe = null)
        {
            Application app = Application.Current ?? new Application();
            var loop = new Loop<TModel, TMsg>(window.Dispatcher, update, onError);
            Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>> start = init.Invoke(null);
            loop.Start(start.Item1, bindings.Invoke(null));
            window.DataContext = loop.viewModel;
            window.Dispatcher.BeginInvoke(new Action(() =>
            {
                loop.Run(start.Item2);
                if (subscribe != null)
                    loop.Run(subscribe.Invoke(start.Item1));
            }));
            return app.Run(window);
        }
    }

    internal sealed class Loop<TModel, TMsg>
    {
        readonly Dispatcher dispatcher;
        readonly FSharpFunc<TMsg, FSharpFunc<TModel, Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>>>> update;
        readonly FSharpFunc<Tuple<string, Exception>, Unit> onError;
        readonly FSharpFunc<TMsg, Unit> dispatch;
        readonly Queue<TMsg> pending = new Queue<TMsg>();
        bool processing;
        TModel model;
        internal ViewModel<TModel, TMsg> viewModel;

        internal Loop(Dispatcher dispatcher,
            FSharpFunc<TMsg, FSharpFunc<TModel, Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>>>> update,
            FSharpFunc<Tuple<string, Exception>, Unit> onError)
        {
            this.dispatcher = dispatcher;
            this.update = update;
            this.onError = onError;
            dispatch = FuncConvert.FromAction<TMsg>(Dispatch);
        }

        internal void Start(TModel initial, FSharpList<Binding<TModel, TMsg>> bindings)
        {
            model = initial;
            viewModel = new ViewModel<TModel, TMsg>(initial, Dispatch, bindings);
        }

        internal void Dispatch(TMsg msg)
        {
            if (!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action(() => Dispatch(msg)));
                return;
            }
            pending.Enqueue(msg);
            if (processing)
                return;
            processing = true;
            try
            {
                while (pending.Count > 0)
                {
                    TMsg next = pending.Dequeue();
                    try
                    {
                        Tuple<TModel, FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>>> result =
                            FSharpFunc<TMsg, TModel>.InvokeFast(update, next, model);
                        model = result.Item1;
                        viewModel.UpdateModel(model);
                        Run(result.Item2);
                    }
                    catch (Exception ex)
                    {
                        onError.Invoke(Tuple.Create("Unable to process the message " + next, ex));
                    }
                }
            }
            finally
            {
                processing = false;
            }
        }

        internal void Run(FSharpList<FSharpFunc<FSharpFunc<TMsg, Unit>, Unit>> cmd)
        {
            foreach (FSharpFunc<FSharpFunc<TMsg, Unit>, Unit> sub in cmd)
            {
                try
                {
                    sub.Invoke(dispatch);
                }
                catch (Exception ex)
                {
                    onError.Invoke(Tuple.Create("Error in a command", ex));
                }
            }
        }
    }
}
