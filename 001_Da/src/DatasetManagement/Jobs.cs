/*
 * Small function objects and step machines that run dataset persistence work for DatasetManagement
 * and turn the results into Msg values. Jobs that load the project model, open a stored dataset or
 * save one are wrapped as Func<CancellationToken, Task<...>> and handed to debouncers. A debouncer
 * Result is kept only when IsFresh and is otherwise mapped to None. Steps that must not overlap
 * with pending writes first await a debouncer's processing task before calling the next stage:
 * either the whole saveStoredDatasetDebouncer or saveDatasetDebouncer for one dataset id. Each
 * such wait continues synchronously when the awaiter is already completed. Otherwise it returns an
 * Await step, and a matching continuation class repeats the same call after GetResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FSharp.Control;
using FSharp.Control.Tasks;
using static FSharp.Control.Tasks.TaskBuilder;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Da.Cs;

namespace Da
{
    /// <summary>
    /// Dataset management.
    /// </summary>
public static partial class DatasetManagement
{
    internal sealed partial class DatasetLoadedToMsg : FSharpFunc<System.Tuple<string, DelayCalculation.LoadedDataset>, Msg>
    {
        /// <summary>
        /// Repackages the pair as an external DatasetLoaded message, keeping Item1 and Item2 in
        /// that order; the object holds no state, so the shared Instance serves every call.
        /// </summary>
        public override Msg Invoke(System.Tuple<string, DelayCalculation.LoadedDataset> x)
        {
            return Msg.NewExternal(ExternalMsg.NewDatasetLoaded(x.Item1, x.Item2));
        }

        internal static readonly DatasetLoadedToMsg Instance = new DatasetLoadedToMsg();
    }

    /// <summary>
    /// Turns any exception into an external ErrorOccurred message, so a failed dataset task is
    /// delivered as an ordinary Msg value instead of being thrown further.
    /// </summary>
    [Serializable]
    internal sealed class ErrorToMsg : FSharpFunc<System.Exception, Msg>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal ErrorToMsg() { }

        public override Msg Invoke(Exception exn)
        {
            return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
        }

        internal static readonly ErrorToMsg Instance = new ErrorToMsg();
    }

    /// <summary>
    /// Deferred async that merges the per-project problems of a load failure into the model;
    /// nothing runs until Invoke is called with unit, and each Invoke starts a new mergeDataErrors
    /// task from the same captured model and failure info.
    /// </summary>
    [Serializable]
    internal sealed class MergeDataErrorsAsync : FSharpFunc<Unit, FSharpAsync<OpenProjectModel>>
    {
        /// <summary>
        /// Model and failure info are captured at construction and read only when Invoke runs.
        /// </summary>
        public OpenProjectModel model;
        public DelayCalculation.LoadFailureInfo loadFailureInfo;

        [System.Diagnostics.DebuggerNonUserCode]
        internal MergeDataErrorsAsync(OpenProjectModel model, DelayCalculation.LoadFailureInfo loadFailureInfo)
        {
            this.model = model;
            this.loadFailureInfo = loadFailureInfo;
        }

        public override FSharpAsync<OpenProjectModel> Invoke(Unit x)
        {
            // Only problemsByProject is taken from loadFailureInfo; AwaitTask adapts the returned
            // Task to an FSharpAsync.
            return FSharpAsync.AwaitTask(mergeDataErrors(loadFailureInfo.problemsByProject, model));
        }
    }

    /// <summary>
    /// Wraps the finished model in an OperationCompleted message; unlike the error and dataset
    /// mappers it is not wrapped in an External message.
    /// </summary>
    [Serializable]
    internal sealed class OperationCompletedToMsg : FSharpFunc<OpenProjectModel, Msg>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal OperationCompletedToMsg() { }

        public override Msg Invoke(OpenProjectModel arg0)
        {
            return Msg.NewOperationCompleted(arg0);
        }

        internal static readonly OperationCompletedToMsg Instance = new OperationCompletedToMsg();
    }

    /// <summary>
    /// Maps an exception to the same external ErrorOccurred message that ErrorToMsg produces.
    /// </summary>
    [Serializable]
    internal sealed class OperationErrorToMsg : FSharpFunc<Exception, Msg>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal OperationErrorToMsg() { }

        public override Msg Invoke(Exception exn)
        {
            return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
        }

        internal static readonly OperationErrorToMsg Instance = new OperationErrorToMsg();
    }

    /// <summary>
    /// Debouncer job that reads the open project model from the application's data directory.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Runtime.CompilerServices.SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class LoadOpenProjectModelJob
    {
        public Types.ApplicationContext appCtx;

        public LoadOpenProjectModelJob(Types.ApplicationContext appCtx)
        {
            this.appCtx = appCtx;
        }

        /// <summary>
        /// The debouncer's cancellation token is not passed on, so a started load runs to the end;
        /// whether its result is used is decided by IsFresh in FreshLoadResultToOption.
        /// </summary>
        internal Task<OpenProjectModel> Invoke(CancellationToken _arg1)
        {
            return Persistence.loadOpenProjectModel(appCtx.dataDir);
        }
    }

    /// <summary>
    /// Keeps a debounced load result only when it is fresh: IsFresh gives Some(Value), and any
    /// other result gives None, dropping its Value.
    /// </summary>
    [Serializable]
    internal sealed class FreshLoadResultToOption : FSharpFunc<TaskDebouncer<OpenProjectModel>.Result, Step<FSharpOption<OpenProjectModel>>>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal FreshLoadResultToOption() { }

        public override Step<FSharpOption<OpenProjectModel>> Invoke(TaskDebouncer<OpenProjectModel>.Result _arg1)
        {
            FSharpOption<OpenProjectModel> a;
            if ((_arg1).IsFresh)
            {
                a = FSharpOption<OpenProjectModel>.Some(_arg1.Value);
            }
            else
            {
                // null is how FSharpOption represents None.
                a = null;
            }

            return Step<FSharpOption<OpenProjectModel>>.NewReturn(a);
        }

        internal static readonly FreshLoadResultToOption Instance = new FreshLoadResultToOption();
    }

    /// <summary>
    /// Entry step that submits a project-model load to loadDatasetsDebouncer and continues with
    /// FreshLoadResultToOption once the debouncer's task finishes.
    /// </summary>
    [Serializable]
    internal sealed class LoadDatasetsStep : FSharpFunc<Unit, Step<FSharpOption<OpenProjectModel>>>
    {
        public Types.ApplicationContext appCtx;

        [System.Diagnostics.DebuggerNonUserCode]
        internal LoadDatasetsStep(Types.ApplicationContext appCtx)
        {
            this.appCtx = appCtx;
        }

        public override Step<FSharpOption<OpenProjectModel>> Invoke(Unit unitVar)
        {
            // A new LoadOpenProjectModelJob is built on each call, so the job always reads the
            // appCtx captured by this step.
            Task<TaskDebouncer<OpenProjectModel>.Result> a = loadDatasetsDebouncer.TryExecute(new Func<CancellationToken, Task<OpenProjectModel>>(new LoadOpenProjectModelJob(appCtx).Invoke));
            FSharpFunc<TaskDebouncer<OpenProjectModel>.Result, Step<FSharpOption<OpenProjectModel>>> b = FreshLoadResultToOption.Instance;
            // The bind operator chains the debouncer task into the mapper, giving a step whose
            // final value is the option.
            return BindS.op_GreaterGreaterEquals<TaskDebouncer<OpenProjectModel>.Result, FSharpOption<OpenProjectModel>>(BindS.Priority1, a).Invoke(b);
        }
    }

    /// <summary>
    /// Resumes SaveProcessingStep after the stored-dataset save had to be awaited, doing the same
    /// work as that step's synchronous branch.
    /// </summary>
    [Serializable]
    internal sealed class SaveDatasetAwaitContinuation : FSharpFunc<Unit, Step<Unit>>
    {
        public Task saveDatasetProcessing;
        /// <summary>
        /// The awaiter is kept so Invoke can call GetResult on the one that completed.
        /// </summary>
        public System.Runtime.CompilerServices.TaskAwaiter awt;

        [System.Diagnostics.DebuggerNonUserCode]
        internal SaveDatasetAwaitContinuation(Task saveDatasetProcessing, System.Runtime.CompilerServices.TaskAwaiter awt)
        {
            this.saveDatasetProcessing = saveDatasetProcessing;
            this.awt = awt;
        }

        public override Step<Unit> Invoke(Unit unitVar0)
        {
            Task a = saveDatasetProcessing;
            // GetResult rethrows if the awaited save faulted or was cancelled, so
            // waitForSaveDataset is reached only after a successful wait.
            awt.GetResult();
            return waitForSaveDataset(a, null);
        }
    }

    /// <summary>
    /// Waits for two save pipelines in a fixed order: the stored-dataset save task first, then the
    /// dataset save task via waitForSaveDataset.
    /// </summary>
    [Serializable]
    internal sealed class SaveProcessingStep : FSharpFunc<Unit, Step<Unit>>
    {
        public Task saveStoredDatasetProcessing;
        public Task saveDatasetProcessing;

        [System.Diagnostics.DebuggerNonUserCode]
        internal SaveProcessingStep(Task saveStoredDatasetProcessing, Task saveDatasetProcessing)
        {
            this.saveStoredDatasetProcessing = saveStoredDatasetProcessing;
            this.saveDatasetProcessing = saveDatasetProcessing;
        }

        public override Step<Unit> Invoke(Unit unitVar)
        {
            IComparable a = BindS.Priority1;
            System.Runtime.CompilerServices.TaskAwaiter b = saveStoredDatasetProcessing.GetAwaiter();
            // Fast path: an already completed task is consumed in place without suspending;
            // otherwise an Await step hands the awaiter and a continuation to the task runner,
            // which calls it once the awaiter completes.
            if (b.IsCompleted)
            {
                Task c = saveDatasetProcessing;
                b.GetResult();
                return waitForSaveDataset(c, null);
            }

            return Step<Unit>.NewAwait(b, new SaveDatasetAwaitContinuation(saveDatasetProcessing, b));
        }
    }

    /// <summary>
    /// Resumes OpenStoredDatasetStep after the pending save for the chosen dataset finishes,
    /// carrying model, index and token across the suspension.
    /// </summary>
    [Serializable]
    internal sealed class OpenStoredDatasetAwaitContinuation : FSharpFunc<Unit, Step<OpenProjectModel>>
    {
        public OpenProjectModel model;
        public int idx;
        public CancellationToken ct;
        public System.Runtime.CompilerServices.TaskAwaiter awt;

        [System.Diagnostics.DebuggerNonUserCode]
        internal OpenStoredDatasetAwaitContinuation(OpenProjectModel model, int idx, CancellationToken ct, System.Runtime.CompilerServices.TaskAwaiter awt)
        {
            this.model = model;
            this.idx = idx;
            this.ct = ct;
            this.awt = awt;
        }

        public override Step<OpenProjectModel> Invoke(Unit unitVar0)
        {
            OpenProjectModel a = model;
            int b = idx;
            CancellationToken c = ct;
            awt.GetResult();
            return loadStoredDatasetUnlessCancelled(a, b, c, null);
        }
    }

    /// <summary>
    /// Before loading the stored dataset at idx, waits for whatever saveDatasetDebouncer is
    /// processing under that dataset's id, so the load does not start while that save is still
    /// running.
    /// </summary>
    [Serializable]
    internal sealed class OpenStoredDatasetStep : FSharpFunc<Unit, Step<OpenProjectModel>>
    {
        public OpenProjectModel model;
        public int idx;
        public CancellationToken ct;

        [System.Diagnostics.DebuggerNonUserCode]
        internal OpenStoredDatasetStep(OpenProjectModel model, int idx, CancellationToken ct)
        {
            this.model = model;
            this.idx = idx;
            this.ct = ct;
        }

        public override Step<OpenProjectModel> Invoke(Unit unitVar)
        {
            // idx must be a valid index into model.storedDatasets; an out-of-range value throws
            // here before any waiting starts.
            Task a = saveDatasetDebouncer.ProcessingForKey(model.storedDatasets[idx].id);
            IComparable b = BindS.Priority1;
            System.Runtime.CompilerServices.TaskAwaiter c = a.GetAwaiter();
            if (c.IsCompleted)
            {
                OpenProjectModel d = model;
                int e = idx;
                CancellationToken f = ct;
                c.GetResult();
                // The token reaches loadStoredDatasetUnlessCancelled only after the save wait; the
                // wait on the save task itself does not observe it.
                return loadStoredDatasetUnlessCancelled(d, e, f, null);
            }

            return Step<OpenProjectModel>.NewAwait(c, new OpenStoredDatasetAwaitContinuation(model, idx, ct, c));
        }
    }

    /// <summary>
    /// Adapts the open step to the debouncer's job shape: given the debouncer's token, run executes
    /// the step machine and yields the opened model as a Task.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Runtime.CompilerServices.SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class OpenStoredDatasetJob
    {
        public OpenProjectModel model;
        public int idx;

        public OpenStoredDatasetJob(OpenProjectModel model, int idx)
        {
            this.model = model;
            this.idx = idx;
        }

        /// <summary>
        /// A fresh OpenStoredDatasetStep is created for each run, so the model, idx and token of
        /// one run never leak into another.
        /// </summary>
        internal Task<OpenProjectModel> Invoke(CancellationToken ct)
        {
            return run(new OpenStoredDatasetStep(model, idx, ct));
        }
    }

    /// <summary>
    /// Same fresh-or-None filter as the load path, applied to results of
    /// openStoredDatasetDebouncer.
    /// </summary>
    [Serializable]
    internal sealed class FreshOpenResultToOption : FSharpFunc<TaskDebouncer<OpenProjectModel>.Result, Step<FSharpOption<OpenProjectModel>>>
    {
        [System.Diagnostics.DebuggerNonUserCode]
        internal FreshOpenResultToOption() { }

        public override Step<FSharpOption<OpenProjectModel>> Invoke(TaskDebouncer<OpenProjectModel>.Result _arg5)
        {
            FSharpOption<OpenProjectModel> a;
            if ((_arg5).IsFresh)
            {
                a = FSharpOption<OpenProjectModel>.Some(_arg5.Value);
            }
            else
            {
                a = null;
            }

            return Step<FSharpOption<OpenProjectModel>>.NewReturn(a);
        }

        internal static readonly FreshOpenResultToOption Instance = new FreshOpenResultToOption();
    }

    /// <summary>
    /// Submits the opening of the stored dataset at idx to openStoredDatasetDebouncer; the token
    /// that debouncer supplies is the one OpenStoredDatasetStep receives.
    /// </summary>
    [Serializable]
    internal sealed class OpenStoredDatasetDebouncedStep : FSharpFunc<Unit, Step<FSharpOption<OpenProjectModel>>>
    {
        public OpenProjectModel model;
        public int idx;

        [System.Diagnostics.DebuggerNonUserCode]
        internal OpenStoredDatasetDebouncedStep(OpenProjectModel model, int idx)
        {
            this.model = model;
            this.idx = idx;
        }

        public override Step<FSharpOption<OpenProjectModel>> Invoke(Unit unitVar)
        {
            // Model and idx are copied into the job here, so the job opens the dataset chosen when
            // this step ran.
            Task<TaskDebouncer<OpenProjectModel>.Result> a = openStoredDatasetDebouncer.TryExecute(new Func<CancellationToken, Task<OpenProjectModel>>(new OpenStoredDatasetJob(model, idx).Invoke));
            FSharpFunc<TaskDebouncer<OpenProjectModel>.Result, Step<FSharpOption<OpenProjectModel>>> b = FreshOpenResultToOption.Instance;
            return BindS.op_GreaterGreaterEquals<TaskDebouncer<OpenProjectModel>.Result, FSharpOption<OpenProjectModel>>(BindS.Priority1, a).Invoke(b);
        }
    }

    /// <summary>
    /// Debouncer job that persists one stored dataset.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [System.Runtime.CompilerServices.SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SaveStoredDatasetJob
    {
        public StoredDataset newStoredDataset;

        public SaveStoredDatasetJob(StoredDataset newStoredDataset)
        {
            this.newStoredDataset = newStoredDataset;
        }

        /// <summary>
        /// The token is ignored, so a started save is not interrupted through it and always returns
        /// its own unit task.
        /// </summary>
        internal Task<Unit> Invoke(CancellationToken _arg2)
        {
            return Persistence.saveStoredDataset(newStoredDataset);
        }
    }

    /// <summary>
    /// Resumes LoadDatasetStep once the stored-dataset save work has been awaited, then continues
    /// to waitForSaveDatasetThenPromote.
    /// </summary>
    [Serializable]
    internal sealed class LoadDatasetAwaitContinuation : FSharpFunc<Unit, Step<System.Tuple<string, DelayCalculation.LoadedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public OpenProjectModel model;
        public DelayCalculation.LoadedDataset loadedDataset;
        public System.Runtime.CompilerServices.TaskAwaiter awt;

        [System.Diagnostics.DebuggerNonUserCode]
        internal LoadDatasetAwaitContinuation(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset, System.Runtime.CompilerServices.TaskAwaiter awt)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.loadedDataset = loadedDataset;
            this.awt = awt;
        }

        public override Step<System.Tuple<string, DelayCalculation.LoadedDataset>> Invoke(Unit unitVar0)
        {
            Types.ApplicationContext a = appCtx;
            OpenProjectModel b = model;
            DelayCalculation.LoadedDataset c = loadedDataset;
            awt.GetResult();
            return waitForSaveDatasetThenPromote(a, b, c, null);
        }
    }

    /// <summary>
    /// Starts the chain that yields a (string, LoadedDataset) pair, the shape DatasetLoadedToMsg
    /// turns into a message; it first waits for all stored-dataset save work.
    /// </summary>
    [Serializable]
    internal sealed class LoadDatasetStep : FSharpFunc<Unit, Step<System.Tuple<string, DelayCalculation.LoadedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public OpenProjectModel model;
        public DelayCalculation.LoadedDataset loadedDataset;

        [System.Diagnostics.DebuggerNonUserCode]
        internal LoadDatasetStep(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.loadedDataset = loadedDataset;
        }

        public override Step<System.Tuple<string, DelayCalculation.LoadedDataset>> Invoke(Unit unitVar)
        {
            // Processing covers the whole saveStoredDatasetDebouncer, not one key, unlike the
            // per-id wait used when opening a stored dataset.
            Task a = saveStoredDatasetDebouncer.Processing;
            IComparable b = BindS.Priority1;
            System.Runtime.CompilerServices.TaskAwaiter c = a.GetAwaiter();
            if (c.IsCompleted)
            {
                Types.ApplicationContext d = appCtx;
                OpenProjectModel e = model;
                DelayCalculation.LoadedDataset f = loadedDataset;
                c.GetResult();
                return waitForSaveDatasetThenPromote(d, e, f, null);
            }

            return Step<System.Tuple<string, DelayCalculation.LoadedDataset>>.NewAwait(c, new LoadDatasetAwaitContinuation(appCtx, model, loadedDataset, c));
        }
    }

    /// <summary>
    /// Generic resumption for a unit-valued wait: GetResult surfaces any failure of the awaited
    /// task, and only then does the step finish with unit.
    /// </summary>
    [Serializable]
    internal sealed class AwaitUnitContinuation : FSharpFunc<Unit, Step<Unit>>
    {
        public System.Runtime.CompilerServices.TaskAwaiter awt;

        [System.Diagnostics.DebuggerNonUserCode]
        internal AwaitUnitContinuation(System.Runtime.CompilerServices.TaskAwaiter awt)
        {
            this.awt = awt;
        }

        public override Step<Unit> Invoke(Unit unitVar0)
        {
            awt.GetResult();
            // null is the value of F# unit here.
            return Step<Unit>.NewReturn(null);
        }
    }

    /// <summary>
    /// Resumption that calls promoteCurrentDataset once an awaited task has completed, using the
    /// captured context, model and dataset.
    /// </summary>
    [Serializable]
    internal sealed class SavedDatasetAwaitContinuation : FSharpFunc<Unit, Step<System.Tuple<string, DelayCalculation.LoadedDataset>>>
    {
        public Types.ApplicationContext appCtx;
        public OpenProjectModel model;
        public DelayCalculation.LoadedDataset loadedDataset;
        public System.Runtime.CompilerServices.TaskAwaiter awt;

        [System.Diagnostics.DebuggerNonUserCode]
        internal SavedDatasetAwaitContinuation(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset, System.Runtime.CompilerServices.TaskAwaiter awt)
        {
            this.appCtx = appCtx;
            this.model = model;
            this.loadedDataset = loadedDataset;
            this.awt = awt;
        }

        public override Step<System.Tuple<string, DelayCalculation.LoadedDataset>> Invoke(Unit unitVar0)
        {
            Types.ApplicationContext a = appCtx;
            OpenProjectModel b = model;
            DelayCalculation.LoadedDataset c = loadedDataset;
            // GetResult comes before the call, so a faulted wait throws and promoteCurrentDataset
            // is not reached.
            awt.GetResult();
            return promoteCurrentDataset(a, b, c, null);
        }
    }

    [Serializable]
    internal sealed partial class LoadDatasetContinuation : FSharpFunc<OpenProjectModel, Step<System.Tuple<string, DelayCalculation.LoadedDataset>>>
    {
        /// <summary>
        /// State for a continuation that receives an OpenProjectModel and yields the (string,
        /// LoadedDataset) pair; model and loadedDataset are fixed at construction.
        /// </summary>
        public OpenProjectModel model;
        public DelayCalculation.LoadedDataset loadedDataset;

        [System.Diagnostics.DebuggerNonUserCode]
        internal LoadDatasetContinuation(OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset)
        {
            this.model = model;
            this.loadedDataset = loadedDataset;
        }
    }
}
}
