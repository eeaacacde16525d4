/*
 * Provides the small function objects behind the dataset-management message loop. For most
 * operations there is a trio: one object starts the work and returns an FSharpAsync or a Task, one
 * wraps a successful result in a Msg case, and one wraps a thrown exception in Msg.External
 * carrying ExternalMsg.ErrorOccurred. Objects that need inputs, such as the model, an index, paths
 * or the application context, store them in public fields at construction and read them only when
 * Invoke runs. Stateless mappers are shared through a static Instance. The result type of each
 * starter matches the parameter type of its paired mapper, so a caller can chain them, and the
 * nested Msg views give debuggers a readable property for a case's single payload.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Da
{
  public static partial class DatasetManagement
  {
    public partial class Msg : IEquatable<Msg>, IStructuralEquatable
    {
      internal partial class OperationCompletedOrCanceledView
      {
        /// <summary>
        /// Keeps a reference to the case object, so Item reports whatever the wrapped case holds
        /// rather than a snapshot taken here.
        /// </summary>
        [DebuggerNonUserCode]
        public OperationCompletedOrCanceledView(Msg.OperationCompletedOrCanceled obj)
        {
          _obj = obj;
        }
        /// <summary>
        /// The mapping attribute ties this property to field 0 of union case 20, which is that
        /// case's only payload; the optional model is returned unchanged, Some or None.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 20, 0)]
        public FSharpOption<OpenProjectModel> Item
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item;
          }
        }
      }

      /// <summary>
      /// Debugger view for the External case, shaped like the view above but mapped to case 21 and
      /// exposing the wrapped ExternalMsg.
      /// </summary>
      [SpecialName]
      internal class ExternalView
      {
        /// <summary>
        /// Hidden from debugger windows, so only Item appears and not the raw case object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Msg.External _obj;
        [DebuggerNonUserCode]
        public ExternalView(Msg.External obj)
        {
          _obj = obj;
        }
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 21, 0)]
        public ExternalMsg Item
        {
          [DebuggerNonUserCode]
          get
          {
            return _obj.item;
          }
        }
      }
    }

    /// <summary>
    /// Holds a dataset and a model so saveDataset can be started later from a method that takes a
    /// CancellationToken. That token parameter is not used, so cancelling it does not reach
    /// saveDataset.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class SaveStoredDatasetClosure
    {
      public OpenProjectModel newModel;
      public StoredDataset dataset;
      public SaveStoredDatasetClosure(OpenProjectModel newModel, StoredDataset dataset) { this.newModel = newModel; this.dataset = dataset; }
      /// <summary>
      /// saveDataset takes the dataset first and the model second, the reverse of the constructor's
      /// order.
      /// </summary>
      internal Task<Unit> Invoke(CancellationToken _arg1)
      {
        return Persistence.saveDataset(this.dataset, this.newModel);
      }
    }

    /// <summary>
    /// Requests the Task from loadOpenProjectModel as soon as Invoke runs; AwaitTask only waits on
    /// that Task, so the work is begun before the returned FSharpAsync is run.
    /// </summary>
    [Serializable]
    internal sealed class CancelAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<OpenProjectModel>>>
    {
      /// <summary>
      /// Read on each Invoke, so one instance can be invoked again against the same context.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Types.ApplicationContext appCtx;
      [DebuggerNonUserCode]
      internal CancelAsync(Types.ApplicationContext appCtx)
      {
        this.appCtx = appCtx;
      }
      public override FSharpAsync<FSharpOption<OpenProjectModel>> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.loadOpenProjectModel(appCtx, x));
      }
    }

    /// <summary>
    /// Passes the optional model through as is, so the update step receives Some or None exactly as
    /// the load produced it.
    /// </summary>
    [Serializable]
    internal sealed class ToOperationCompletedOrCanceled : FSharpFunc<FSharpOption<OpenProjectModel>, Msg>
    {
      [DebuggerNonUserCode]
      internal ToOperationCompletedOrCanceled()
      {
      }
      public override Msg Invoke(FSharpOption<OpenProjectModel> arg0)
      {
        return Msg.NewOperationCompletedOrCanceled(arg0);
      }

      /// <summary>
      /// The class has no fields, so a single shared instance serves every use.
      /// </summary>
      internal static readonly ToOperationCompletedOrCanceled Instance = new ToOperationCompletedOrCanceled();
    }

    /// <summary>
    /// Every failure mapper in this file, this one included, sends the exception out through
    /// Msg.External wrapped in ExternalMsg.ErrorOccurred. Errors therefore reach whoever handles
    /// External messages rather than a dedicated Msg case.
    /// </summary>
    [Serializable]
    internal sealed class CancelFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal CancelFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly CancelFailed Instance = new CancelFailed();
    }

    /// <summary>
    /// Holds two Task objects created before construction and only hands them to
    /// waitForPendingSaves; invoking it twice passes the same two tasks again.
    /// </summary>
    [Serializable]
    internal sealed class SaveAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
    {
      public Task saveStoredDatasetProcessing;
      public Task saveDatasetProcessing;
      [DebuggerNonUserCode]
      internal SaveAsync(Task saveStoredDatasetProcessing, Task saveDatasetProcessing)
      {
        // The arrays of work are not copied: these are references to the same Task objects the
        // caller holds, so their state is shared with it.
        this.saveStoredDatasetProcessing = saveStoredDatasetProcessing;
        this.saveDatasetProcessing = saveDatasetProcessing;
      }
      public override FSharpAsync<Unit> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.waitForPendingSaves(saveStoredDatasetProcessing, saveDatasetProcessing, x));
      }
    }

    /// <summary>
    /// Ignores the unit result and emits the External CloseDialog message. Paired with SaveAsync,
    /// the dialog is asked to close only after the wait ends without an exception, while a thrown
    /// exception goes to SaveFailed instead.
    /// </summary>
    [Serializable]
    internal sealed class ToCloseDialog : FSharpFunc<Unit, Msg>
    {
      [DebuggerNonUserCode]
      internal ToCloseDialog()
      {
      }
      public override Msg Invoke(Unit unitVar0)
      {
        return Msg.NewExternal(ExternalMsg.CloseDialog);
      }

      internal static readonly ToCloseDialog Instance = new ToCloseDialog();
    }

    [Serializable]
    internal sealed class SaveFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal SaveFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly SaveFailed Instance = new SaveFailed();
    }

    /// <summary>
    /// browseForFiles takes no input, so one shared instance is enough; the result is an optional
    /// string array.
    /// </summary>
    [Serializable]
    internal sealed class BrowseForFilesAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<string[]>>>
    {
      [DebuggerNonUserCode]
      internal BrowseForFilesAsync()
      {
      }
      public override FSharpAsync<FSharpOption<string[]>> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.browseForFiles());
      }

      internal static readonly BrowseForFilesAsync Instance = new BrowseForFilesAsync();
    }

    /// <summary>
    /// Passes the optional array through unchanged, so None or an empty array reaches the update
    /// step exactly as browseForFiles returned it.
    /// </summary>
    [Serializable]
    internal sealed class ToBrowseForFilesCompleted : FSharpFunc<FSharpOption<string[]>, Msg>
    {
      [DebuggerNonUserCode]
      internal ToBrowseForFilesCompleted()
      {
      }
      public override Msg Invoke(FSharpOption<string[]> arg0)
      {
        return Msg.NewBrowseForFilesCompleted(arg0);
      }

      internal static readonly ToBrowseForFilesCompleted Instance = new ToBrowseForFilesCompleted();
    }

    [Serializable]
    internal sealed class BrowseForFilesFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal BrowseForFilesFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly BrowseForFilesFailed Instance = new BrowseForFilesFailed();
    }

    /// <summary>
    /// Same three-part shape as the file-browsing objects, but the result is a single optional
    /// folder path.
    /// </summary>
    [Serializable]
    internal sealed class BrowseForFolderAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<string>>>
    {
      [DebuggerNonUserCode]
      internal BrowseForFolderAsync()
      {
      }
      public override FSharpAsync<FSharpOption<string>> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.browseForFolder());
      }

      internal static readonly BrowseForFolderAsync Instance = new BrowseForFolderAsync();
    }

    [Serializable]
    internal sealed class ToBrowseForFolderCompleted : FSharpFunc<FSharpOption<string>, Msg>
    {
      [DebuggerNonUserCode]
      internal ToBrowseForFolderCompleted()
      {
      }
      public override Msg Invoke(FSharpOption<string> arg0)
      {
        return Msg.NewBrowseForFolderCompleted(arg0);
      }

      internal static readonly ToBrowseForFolderCompleted Instance = new ToBrowseForFolderCompleted();
    }

    [Serializable]
    internal sealed class BrowseForFolderFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal BrowseForFolderFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly BrowseForFolderFailed Instance = new BrowseForFolderFailed();
    }

    /// <summary>
    /// Paths arrive already tagged with a PathType. addFilesAndFolders takes the paths first and
    /// the model second, the reverse of the constructor's order.
    /// </summary>
    [Serializable]
    internal sealed class AddFilesAndFoldersAsync : FSharpFunc<Unit, FSharpAsync<OpenProjectModel>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      /// <summary>
      /// The array reference is stored, not copied, so any change made to the array before Invoke
      /// runs is seen by addFilesAndFolders.
      /// </summary>
      public ValueTuple<string, PathType>[] paths;
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersAsync(OpenProjectModel model, ValueTuple<string, PathType>[] paths)
      {
        this.model = model;
        this.paths = paths;
      }
      public override FSharpAsync<OpenProjectModel> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.addFilesAndFolders(paths, model));
      }
    }

    /// <summary>
    /// Unlike the OrCanceled mappers, this one takes a plain model rather than an option, matching
    /// what addFilesAndFolders yields.
    /// </summary>
    [Serializable]
    internal sealed class ToOperationCompleted : FSharpFunc<OpenProjectModel, Msg>
    {
      [DebuggerNonUserCode]
      internal ToOperationCompleted()
      {
      }
      public override Msg Invoke(OpenProjectModel arg0)
      {
        return Msg.NewOperationCompleted(arg0);
      }

      internal static readonly ToOperationCompleted Instance = new ToOperationCompleted();
    }

    [Serializable]
    internal sealed class AddFilesAndFoldersFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly AddFilesAndFoldersFailed Instance = new AddFilesAndFoldersFailed();
    }

    /// <summary>
    /// Same body as AddFilesAndFoldersAsync, and the second and third trios repeat the first. A
    /// change to how files and folders are added must be made in all three types.
    /// </summary>
    [Serializable]
    internal sealed class AddFilesAndFoldersAsync2 : FSharpFunc<Unit, FSharpAsync<OpenProjectModel>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      public ValueTuple<string, PathType>[] paths;
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersAsync2(OpenProjectModel model, ValueTuple<string, PathType>[] paths)
      {
        this.model = model;
        this.paths = paths;
      }
      public override FSharpAsync<OpenProjectModel> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.addFilesAndFolders(paths, model));
      }
    }

    [Serializable]
    internal sealed class ToOperationCompleted2 : FSharpFunc<OpenProjectModel, Msg>
    {
      [DebuggerNonUserCode]
      internal ToOperationCompleted2()
      {
      }
      public override Msg Invoke(OpenProjectModel arg0)
      {
        return Msg.NewOperationCompleted(arg0);
      }

      internal static readonly ToOperationCompleted2 Instance = new ToOperationCompleted2();
    }

    [Serializable]
    internal sealed class AddFilesAndFoldersFailed2 : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersFailed2()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly AddFilesAndFoldersFailed2 Instance = new AddFilesAndFoldersFailed2();
    }

    /// <summary>
    /// Third copy of the add-files trio; the note on the second copy applies here too.
    /// </summary>
    [Serializable]
    internal sealed class AddFilesAndFoldersAsync3 : FSharpFunc<Unit, FSharpAsync<OpenProjectModel>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      public ValueTuple<string, PathType>[] paths;
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersAsync3(OpenProjectModel model, ValueTuple<string, PathType>[] paths)
      {
        this.model = model;
        this.paths = paths;
      }
      public override FSharpAsync<OpenProjectModel> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.addFilesAndFolders(paths, model));
      }
    }

    [Serializable]
    internal sealed class ToOperationCompleted3 : FSharpFunc<OpenProjectModel, Msg>
    {
      [DebuggerNonUserCode]
      internal ToOperationCompleted3()
      {
      }
      public override Msg Invoke(OpenProjectModel arg0)
      {
        return Msg.NewOperationCompleted(arg0);
      }

      internal static readonly ToOperationCompleted3 Instance = new ToOperationCompleted3();
    }

    [Serializable]
    internal sealed class AddFilesAndFoldersFailed3 : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal AddFilesAndFoldersFailed3()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly AddFilesAndFoldersFailed3 Instance = new AddFilesAndFoldersFailed3();
    }

    /// <summary>
    /// Loads through loadStoredDatasetAt, which yields an optional model. Its mapper builds the
    /// same OperationCompletedOrCanceled case as the CancelAsync path, so None travels the same
    /// route there.
    /// </summary>
    [Serializable]
    internal sealed class StoredDatasetAsync : FSharpFunc<Unit, FSharpAsync<FSharpOption<OpenProjectModel>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      /// <summary>
      /// Passed unchanged to loadStoredDatasetAt and captured together with model, so both describe
      /// the model as it was when this object was built.
      /// </summary>
      public int idx;
      [DebuggerNonUserCode]
      internal StoredDatasetAsync(OpenProjectModel model, int idx)
      {
        this.model = model;
        this.idx = idx;
      }
      public override FSharpAsync<FSharpOption<OpenProjectModel>> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.loadStoredDatasetAt(model, idx, x));
      }
    }

    [Serializable]
    internal sealed class ToOperationCompletedOrCanceled2 : FSharpFunc<FSharpOption<OpenProjectModel>, Msg>
    {
      [DebuggerNonUserCode]
      internal ToOperationCompletedOrCanceled2()
      {
      }
      public override Msg Invoke(FSharpOption<OpenProjectModel> arg0)
      {
        return Msg.NewOperationCompletedOrCanceled(arg0);
      }

      internal static readonly ToOperationCompletedOrCanceled2 Instance = new ToOperationCompletedOrCanceled2();
    }

    [Serializable]
    internal sealed class StoredDatasetFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal StoredDatasetFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly StoredDatasetFailed Instance = new StoredDatasetFailed();
    }

    /// <summary>
    /// Reads appCtx.dataDir when Invoke runs, not at construction, then archives the entry at idx.
    /// The returned model goes to ToRemoveStoredDatasetCompleted, so a successful archive is
    /// reported through the removal-completed case.
    /// </summary>
    [Serializable]
    internal sealed class ArchiveStoredDatasetAsync : FSharpFunc<Unit, FSharpAsync<OpenProjectModel>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Types.ApplicationContext appCtx;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      public int idx;
      [DebuggerNonUserCode]
      internal ArchiveStoredDatasetAsync(Types.ApplicationContext appCtx, OpenProjectModel model, int idx)
      {
        this.appCtx = appCtx;
        this.model = model;
        this.idx = idx;
      }
      public override FSharpAsync<OpenProjectModel> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(Persistence.archiveStoredDataset(appCtx.dataDir, idx, model));
      }
    }

    [Serializable]
    internal sealed class ToRemoveStoredDatasetCompleted : FSharpFunc<OpenProjectModel, Msg>
    {
      [DebuggerNonUserCode]
      internal ToRemoveStoredDatasetCompleted()
      {
      }
      public override Msg Invoke(OpenProjectModel arg0)
      {
        return Msg.NewRemoveStoredDatasetCompleted(arg0);
      }

      internal static readonly ToRemoveStoredDatasetCompleted Instance = new ToRemoveStoredDatasetCompleted();
    }

    [Serializable]
    internal sealed class ArchiveStoredDatasetFailed : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal ArchiveStoredDatasetFailed()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly ArchiveStoredDatasetFailed Instance = new ArchiveStoredDatasetFailed();
    }

    /// <summary>
    /// Runs DelayCalculation.loadDataset synchronously with CancellationToken.None, so no token
    /// from this code can stop a load once it starts.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [SpecialName]
    [CompilationMapping(SourceConstructFlags.Closure)]
    internal sealed class LoadDatasetClosure
    {
      public DelayCalculation.SnapshotToLoad[] snapshotsToLoad;
      public LoadDatasetClosure(DelayCalculation.SnapshotToLoad[] snapshotsToLoad) { this.snapshotsToLoad = snapshotsToLoad; }
      internal FSharpResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo> Invoke()
      {
        return DelayCalculation.loadDataset(CancellationToken.None, this.snapshotsToLoad);
      }
    }

    /// <summary>
    /// Unlike the other starters here, returns a Task rather than an FSharpAsync. The result
    /// carries either a loaded dataset or load-failure details.
    /// </summary>
    [Serializable]
    internal sealed class LoadDatasetTask : FSharpFunc<Unit, Task<FSharpResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo>>>
    {
      public DelayCalculation.SnapshotToLoad[] snapshotsToLoad;
      [DebuggerNonUserCode]
      internal LoadDatasetTask(DelayCalculation.SnapshotToLoad[] snapshotsToLoad)
      {
        this.snapshotsToLoad = snapshotsToLoad;
      }
      public override Task<FSharpResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo>> Invoke(Unit unitVar0)
      {
        // Task.Run moves the synchronous load onto a thread-pool thread. A new closure is built
        // per Invoke, so each call starts an independent load of the same snapshots.
        return Task.Run<FSharpResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo>>(new LoadDatasetClosure(snapshotsToLoad).Invoke);
      }
    }

    /// <summary>
    /// Takes the success value of the load result, while the error value goes to
    /// ToLoadDatasetFailed. Both mappers depend on the caller splitting the FSharpResult first.
    /// </summary>
    [Serializable]
    internal sealed class ToLoadDatasetSucceeded : FSharpFunc<DelayCalculation.LoadedDataset, Msg>
    {
      [DebuggerNonUserCode]
      internal ToLoadDatasetSucceeded()
      {
      }
      public override Msg Invoke(DelayCalculation.LoadedDataset arg0)
      {
        return Msg.NewLoadDatasetSucceeded(arg0);
      }

      internal static readonly ToLoadDatasetSucceeded Instance = new ToLoadDatasetSucceeded();
    }

    /// <summary>
    /// Turns an expected load failure, delivered as the Error side of the result, into
    /// Msg.LoadDatasetFailed without going through External.
    /// </summary>
    [Serializable]
    internal sealed class ToLoadDatasetFailed : FSharpFunc<DelayCalculation.LoadFailureInfo, Msg>
    {
      [DebuggerNonUserCode]
      internal ToLoadDatasetFailed()
      {
      }
      public override Msg Invoke(DelayCalculation.LoadFailureInfo arg0)
      {
        return Msg.NewLoadDatasetFailed(arg0);
      }

      internal static readonly ToLoadDatasetFailed Instance = new ToLoadDatasetFailed();
    }

    /// <summary>
    /// Covers exceptions thrown while the load task runs, which do not arrive as LoadFailureInfo.
    /// An Error value goes to ToLoadDatasetFailed; only a thrown exception comes here.
    /// </summary>
    [Serializable]
    internal sealed class LoadDatasetErrorOccurred : FSharpFunc<Exception, Msg>
    {
      [DebuggerNonUserCode]
      internal LoadDatasetErrorOccurred()
      {
      }
      public override Msg Invoke(Exception exn)
      {
        return Msg.NewExternal(ExternalMsg.NewErrorOccurred(exn));
      }

      internal static readonly LoadDatasetErrorOccurred Instance = new LoadDatasetErrorOccurred();
    }

    /// <summary>
    /// Hands the context, model and just-loaded dataset to promoteCurrentDatasetAfterSave, whose
    /// result pairs a string with a dataset; that pair is the input ToLoadedDatasetMsg takes.
    /// </summary>
    [Serializable]
    internal sealed class LoadedDatasetAsync : FSharpFunc<Unit, FSharpAsync<Tuple<string, DelayCalculation.LoadedDataset>>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Types.ApplicationContext appCtx;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public OpenProjectModel model;
      /// <summary>
      /// The dataset from a successful load, the same value type ToLoadDatasetSucceeded receives.
      /// </summary>
      public DelayCalculation.LoadedDataset loadedDataset;
      [DebuggerNonUserCode]
      internal LoadedDatasetAsync(Types.ApplicationContext appCtx, OpenProjectModel model, DelayCalculation.LoadedDataset loadedDataset)
      {
        this.appCtx = appCtx;
        this.model = model;
        this.loadedDataset = loadedDataset;
      }
      public override FSharpAsync<Tuple<string, DelayCalculation.LoadedDataset>> Invoke(Unit x)
      {
        return FSharpAsync.AwaitTask(DatasetManagement.promoteCurrentDatasetAfterSave(appCtx, model, loadedDataset, x));
      }
    }

    [Serializable]
    internal sealed partial class ToLoadedDatasetMsg : FSharpFunc<Tuple<string, DelayCalculation.LoadedDataset>, Msg>
    {
      /// <summary>
      /// Receives the string-and-dataset pair produced by LoadedDatasetAsync; the class has no
      /// fields, so it is built without arguments.
      /// </summary>
      [DebuggerNonUserCode]
      internal ToLoadedDatasetMsg()
      {
      }
    }
  }
}
