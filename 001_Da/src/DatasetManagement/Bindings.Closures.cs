/*
 * Function objects over a (parent, OpenProjectModel) pair that read fields of the
 * dataset-management model, decide whether commands may run, and turn user input into Msg values.
 * Each class overrides Invoke and holds one shared static Instance, so a single object is reused
 * instead of being allocated per call. The getters ignore the parent element and read only Item2,
 * the model. Command classes take an untyped parameter first and return ValueNone when that
 * parameter has the wrong type or the model holds an error. Nested entries (opened snapshots,
 * opened dataset nodes, stored datasets) carry the outer pair with them, and the factory classes
 * take Unit and call snapshotBindings, openedDatasetNodeBindings or storedDatasetBindings to build
 * binding lists.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Collections.Extensions;
using Elmish.WPF;
using Da.Shared;

namespace Da {
  public static partial class DatasetManagement {

    [Serializable] internal sealed partial class SnapshotWithParent<TParent> : FSharpFunc<Tuple<Tuple<Tuple<TParent,OpenProjectModel>,IOpenedDatasetNode>,OpenedSnapshot>,Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot>> { public override Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot> Invoke (Tuple<Tuple<Tuple<TParent,OpenProjectModel>,IOpenedDatasetNode>,OpenedSnapshot> tupledArg) {
      // The input nests three levels, (((parent, model), node), snapshot). Only the outer (parent,
      // model) pair is kept and the node is dropped, so the result pairs the snapshot directly
      // with the model that owns it.
      var nodeEntry = tupledArg.Item1; var snapshot = tupledArg.Item2;
      return new Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot>(nodeEntry.Item1,snapshot);
    }
      /// <summary>
      /// The class has no fields, so one object serves every call; being generic, there is a
      /// separate Instance for each TParent.
      /// </summary>
      internal static readonly SnapshotWithParent<TParent> Instance = new SnapshotWithParent<TParent>(); }

    /// <summary>
    /// Reads the signature of a snapshot in the pair shape SnapshotWithParent produces. The model
    /// part is never read, so two snapshots with the same signature give the same int whatever
    /// model they belong to.
    /// </summary>
    [Serializable] internal sealed class SnapshotSignature<TParent> : FSharpFunc<Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot>,int> { public override int Invoke (Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot> tupledArg) {
      var snapshot = tupledArg.Item2;
      return snapshot.id;
    }
      internal static readonly SnapshotSignature<TParent> Instance = new SnapshotSignature<TParent>(); }

    /// <summary>
    /// Drops the int of an (int, Msg) pair and returns the Msg unchanged; for example (3,
    /// RemoveNode 7) gives RemoveNode 7.
    /// </summary>
    [Serializable] internal sealed class IndexedMsg : FSharpFunc<Tuple<int,Msg>,Msg> { public override Msg Invoke (Tuple<int,Msg> tupledArg) {
      var msg = tupledArg.Item2;
      return msg;
    }
      internal static readonly IndexedMsg Instance = new IndexedMsg(); }

    /// <summary>
    /// Calls snapshotBindings only when invoked with unit, and calls it again on every Invoke, so
    /// the list is built afresh each time and is not cached here.
    /// </summary>
    [Serializable] internal sealed class SnapshotBindingsFactory<TParent> : FSharpFunc<Unit,FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot>,Msg>>> { public override FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,OpenedSnapshot>,Msg>> Invoke (Unit b) {
      return snapshotBindings<TParent> ();
    }
      internal static readonly SnapshotBindingsFactory<TParent> Instance = new SnapshotBindingsFactory<TParent>(); }

    /// <summary>
    /// StoredDatasetId, StoredDatasetName and StoredDatasetLastModified each read one field of the
    /// StoredDataset in Item2 and ignore the parent.
    /// </summary>
    [Serializable] internal sealed class StoredDatasetId<TParent> : FSharpFunc<Tuple<TParent,StoredDataset>,Guid> { public override Guid Invoke (Tuple<TParent,StoredDataset> tupledArg) {
      var sd = tupledArg.Item2;
      return sd.id;
    }
      internal static readonly StoredDatasetId<TParent> Instance = new StoredDatasetId<TParent>(); }

    [Serializable] internal sealed class StoredDatasetName<TParent> : FSharpFunc<Tuple<TParent,StoredDataset>,string> { public override string Invoke (Tuple<TParent,StoredDataset> tupledArg) {
      var sd = tupledArg.Item2;
      return sd.name;
    }
      internal static readonly StoredDatasetName<TParent> Instance = new StoredDatasetName<TParent>(); }

    [Serializable] internal sealed class StoredDatasetLastModified<TParent> : FSharpFunc<Tuple<TParent,StoredDataset>,DateTime> { public override DateTime Invoke (Tuple<TParent,StoredDataset> tupledArg) {
      var sd = tupledArg.Item2;
      return sd.lastLoad;
    }
      internal static readonly StoredDatasetLastModified<TParent> Instance = new StoredDatasetLastModified<TParent>(); }

    /// <summary>
    /// model.processingMessage is an FSharpOption&lt;string&gt;, and F# represents None as null, so a non-null
    /// reference means an error message is present.
    /// </summary>
    [Serializable] internal sealed class HasError<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.processingMessage != null;
    }
      internal static readonly HasError<TParent> Instance = new HasError<TParent>(); }

    /// <summary>
    /// Returns the model's isBusy flag as stored; no other field affects it.
    /// </summary>
    [Serializable] internal sealed class IsEditingMeasurementModel<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.isBusy;
    }
      internal static readonly IsEditingMeasurementModel<TParent> Instance = new IsEditingMeasurementModel<TParent>(); }

    /// <summary>
    /// HasNoError, CanAddDataset and CanQuickLoad all test the same condition, that no error is
    /// set. They are separate classes, so changing one of these gates leaves the other two as they
    /// are.
    /// </summary>
    [Serializable] internal sealed class HasNoError<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.processingMessage == null;
    }
      internal static readonly HasNoError<TParent> Instance = new HasNoError<TParent>(); }

    [Serializable] internal sealed class CanAddDataset<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.processingMessage == null;
    }
      internal static readonly CanAddDataset<TParent> Instance = new CanAddDataset<TParent>(); }

    [Serializable] internal sealed class CanQuickLoad<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.processingMessage == null;
    }
      internal static readonly CanQuickLoad<TParent> Instance = new CanQuickLoad<TParent>(); }

    /// <summary>
    /// Turns a drop into a DropFiles message. The parameter arrives untyped, so the cast decides
    /// whether it counts as a file drop.
    /// </summary>
    [Serializable] internal sealed class DropFilesCommand<TParent> : OptimizedClosures.FSharpFunc<object,Tuple<TParent,OpenProjectModel>,FSharpValueOption<Msg>> { public override FSharpValueOption<Msg> Invoke (object param, Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // The as-cast gives null for any object that is not a string array, and also for a null
      // parameter.
      var fileDropList = param as string[];
      // Both conditions must hold: a non-string-array drop gives ValueNone, and so does a valid
      // file list while an error is set.
      if (fileDropList != null && model.processingMessage == null) {
        return FSharpValueOption<Msg>.NewValueSome(Msg.NewDropFiles(fileDropList));
      }
      return FSharpValueOption<Msg>.ValueNone;
    }
      internal static readonly DropFilesCommand<TParent> Instance = new DropFilesCommand<TParent>(); }

    /// <summary>
    /// Returns the model's own array reference, not a copy.
    /// </summary>
    [Serializable] internal sealed class OpenedDatasetNodes<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,IOpenedDatasetNode[]> { public override IOpenedDatasetNode[] Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.rootNodes;
    }
      internal static readonly OpenedDatasetNodes<TParent> Instance = new OpenedDatasetNodes<TParent>(); }

    /// <summary>
    /// Reads Id straight from the node; the class is not generic because its input carries no
    /// parent.
    /// </summary>
    [Serializable] internal sealed class OpenedDatasetNodeId : FSharpFunc<IOpenedDatasetNode,int> { public override int Invoke (IOpenedDatasetNode node) { return node.Id; }
      internal static readonly OpenedDatasetNodeId Instance = new OpenedDatasetNodeId(); }

    /// <summary>
    /// Like SnapshotBindingsFactory, this calls openedDatasetNodeBindings anew on every Invoke.
    /// </summary>
    [Serializable] internal sealed class OpenedDatasetNodeBindingsFactory<TParent> : FSharpFunc<Unit,FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,IOpenedDatasetNode>,Msg>>> { public override FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,IOpenedDatasetNode>,Msg>> Invoke (Unit b) {
      return openedDatasetNodeBindings<TParent> ();
    }
      internal static readonly OpenedDatasetNodeBindingsFactory<TParent> Instance = new OpenedDatasetNodeBindingsFactory<TParent>(); }

    [Serializable] internal sealed class HasOpenedDatasetNodes<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // An empty array gives false. The Length read expects openedDatasetNodes to be a non-null
      // array.
      return model.rootNodes.Length > 0;
    }
      internal static readonly HasOpenedDatasetNodes<TParent> Instance = new HasOpenedDatasetNodes<TParent>(); }

    [Serializable] internal sealed class RemoveNodeCommand<TParent> : OptimizedClosures.FSharpFunc<object,Tuple<TParent,OpenProjectModel>,FSharpValueOption<Msg>> { public override FSharpValueOption<Msg> Invoke (object param, Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // Only a boxed int passes this test; a string such as "7" or a boxed long gives ValueNone.
      if (param is int) {
        var ID = (int) param;
        // Unlike RemoveStoredDatasetCommand, this does not check the sign of the id, so a negative
        // id still produces RemoveNode as long as no error is set.
        if (model.processingMessage == null) {
          return FSharpValueOption<Msg>.NewValueSome(Msg.NewRemoveNode(ID));
        }
      }
      return FSharpValueOption<Msg>.ValueNone;
    }
      internal static readonly RemoveNodeCommand<TParent> Instance = new RemoveNodeCommand<TParent>(); }

    /// <summary>
    /// IsProcessing and ShowProgress both return isProcessing(model), so these two values always
    /// agree.
    /// </summary>
    [Serializable] internal sealed class IsProcessing<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return (isProcessing (model));
    }
      internal static readonly IsProcessing<TParent> Instance = new IsProcessing<TParent>(); }

    /// <summary>
    /// Returns the option itself, which is null (None) when no error is present.
    /// </summary>
    [Serializable] internal sealed class ErrorText<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,FSharpOption<string>> { public override FSharpOption<string> Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.processingMessage;
    }
      internal static readonly ErrorText<TParent> Instance = new ErrorText<TParent>(); }

    [Serializable] internal sealed class FilesCompleted<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,int> { public override int Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.nodeStats.numActiveSnapshots;
    }
      internal static readonly FilesCompleted<TParent> Instance = new FilesCompleted<TParent>(); }

    [Serializable] internal sealed class LogOutputCount<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,int> { public override int Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // Gives the number of active snapshots sharing a data date.
      return model.nodeStats.snapshotsWithDuplicateDataDates.Count;
    }
      internal static readonly LogOutputCount<TParent> Instance = new LogOutputCount<TParent>(); }

    [Serializable] internal sealed class FilesTotal<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,int> { public override int Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.nodeStats.numActiveNodesWithStorageErrors;
    }
      internal static readonly FilesTotal<TParent> Instance = new FilesTotal<TParent>(); }

    [Serializable] internal sealed class SnapshotsCompleted<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,int> { public override int Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.nodeStats.numActiveSnapshotsWithDataErrors;
    }
      internal static readonly SnapshotsCompleted<TParent> Instance = new SnapshotsCompleted<TParent>(); }

    /// <summary>
    /// Picks one caption by testing conditions in a fixed order, and the first match wins. With an
    /// error set, the result is ErrorLabel whatever the progress counters hold.
    /// </summary>
    [Serializable] internal sealed class Caption<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,OpenProjectCaption> { public override OpenProjectCaption Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      if (model.processingMessage != null) {
        return OpenProjectCaption.ErrorLabel;
      }
      else if (model.nodeStats.numActiveNodesWithStorageErrors > 0) {
        return OpenProjectCaption.PreparingLabel;
      }
      else if (model.nodeStats.numActiveSnapshots < 2 && model.rootNodes.Length > 0) {
        return OpenProjectCaption.ParsingLabel;
      }
      else if (model.nodeStats.snapshotsWithDuplicateDataDates.Count > 0) {
        return OpenProjectCaption.LogLabel;
      }
      else if (model.nodeStats.numActiveSnapshotsWithDataErrors > 0) {
        return OpenProjectCaption.CreatingSnapshotsLabel;
      }
      else if (model.nodeStats.numActiveSnapshots >= 2) {
        return OpenProjectCaption.ReadingFilesLabel;
      }
      else {
        return OpenProjectCaption.IdleLabel;
      }
    }
      internal static readonly Caption<TParent> Instance = new Caption<TParent>(); }

    [Serializable] internal sealed class ShowProgress<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return (isProcessing (model));
    }
      internal static readonly ShowProgress<TParent> Instance = new ShowProgress<TParent>(); }

    /// <summary>
    /// Returns the model's stored dataset array reference as is.
    /// </summary>
    [Serializable] internal sealed class StoredDatasets<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,StoredDataset[]> { public override StoredDataset[] Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.storedDatasets;
    }
      internal static readonly StoredDatasets<TParent> Instance = new StoredDatasets<TParent>(); }

    /// <summary>
    /// Reads the Guid id of a bare StoredDataset, with no parent attached.
    /// </summary>
    [Serializable] internal sealed class StoredDatasetKey : FSharpFunc<StoredDataset,Guid> { public override Guid Invoke (StoredDataset sd) { return sd.id; }
      internal static readonly StoredDatasetKey Instance = new StoredDatasetKey(); }

    [Serializable] internal sealed class StoredDatasetBindingsFactory<TParent> : FSharpFunc<Unit,FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,StoredDataset>,Msg>>> { public override FSharpList<Binding<Tuple<Tuple<TParent,OpenProjectModel>,StoredDataset>,Msg>> Invoke (Unit b) {
      // Passes the whole (parent, model) pair as the parent type argument. Each stored dataset
      // entry therefore has the shape ((parent, model), StoredDataset), which is exactly what
      // StoredDatasetId and its siblings read through Item2.
      return storedDatasetBindings<Tuple<TParent,OpenProjectModel>,Msg> ();
    }
      internal static readonly StoredDatasetBindingsFactory<TParent> Instance = new StoredDatasetBindingsFactory<TParent>(); }

    [Serializable] internal sealed class RemoveStoredDatasetCommand<TParent> : OptimizedClosures.FSharpFunc<object,Tuple<TParent,OpenProjectModel>,FSharpValueOption<Msg>> { public override FSharpValueOption<Msg> Invoke (object param, Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      if (param is int) {
        var ID = (int) param;
        // Refuses negative ids, and refuses any id while an error is set; 0 is accepted.
        if (ID >= 0 && model.processingMessage == null) {
          return FSharpValueOption<Msg>.NewValueSome(Msg.NewRemoveStoredDataset(ID));
        }
      }
      return FSharpValueOption<Msg>.ValueNone;
    }
      internal static readonly RemoveStoredDatasetCommand<TParent> Instance = new RemoveStoredDatasetCommand<TParent>(); }

    [Serializable] internal sealed class HasStoredDatasets<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.storedDatasets.Length > 0;
    }
      internal static readonly HasStoredDatasets<TParent> Instance = new HasStoredDatasets<TParent>(); }

    [Serializable] internal sealed class NoOpenJobInProgress<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,bool> { public override bool Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // selectedStoredDatasetIdx is an option, null when None. The result is true only when
      // no open job is recorded.
      return model.selectedStoredDatasetIdx == null;
    }
      internal static readonly NoOpenJobInProgress<TParent> Instance = new NoOpenJobInProgress<TParent>(); }

    /// <summary>
    /// A true flag gives OpenNewDataset and false gives NoOp; the model argument is never read.
    /// </summary>
    [Serializable] internal sealed class OpenNewDatasetMsg<TParent> : OptimizedClosures.FSharpFunc<bool,Tuple<TParent,OpenProjectModel>,Msg> { public override Msg Invoke (bool isCreating, Tuple<TParent,OpenProjectModel> _model) {
      if (isCreating) {
        return Msg.OpenNewDataset;
      }
      return Msg.NoOp;
    }
      internal static readonly OpenNewDatasetMsg<TParent> Instance = new OpenNewDatasetMsg<TParent>(); }

    [Serializable] internal sealed class OpenJobIndex<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,int> { public override int Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      // None yields -1, and Some 4 yields 4. OpenDatasetMsg reads -1 back as a request for a new
      // dataset.
      return UtilFs.Option.getOrElse<int>(-(1),model.selectedStoredDatasetIdx);
    }
      internal static readonly OpenJobIndex<TParent> Instance = new OpenJobIndex<TParent>(); }

    /// <summary>
    /// Reverses OpenJobIndex: -1 maps to OpenNewDataset, and any other index maps to
    /// OpenStoredDataset with that index. This includes other negative values, so -2 gives
    /// OpenStoredDataset -2.
    /// </summary>
    [Serializable] internal sealed class OpenDatasetMsg<TParent> : OptimizedClosures.FSharpFunc<int,Tuple<TParent,OpenProjectModel>,Msg> { public override Msg Invoke (int idx, Tuple<TParent,OpenProjectModel> tupledArg) {
      if (idx == -1) {
        return Msg.OpenNewDataset;
      }
      return Msg.NewOpenStoredDataset(idx);
    }
      internal static readonly OpenDatasetMsg<TParent> Instance = new OpenDatasetMsg<TParent>(); }

    /// <summary>
    /// Returns the name string stored in the model, unchanged.
    /// </summary>
    [Serializable] internal sealed class AnalysisSetName<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,string> { public override string Invoke (Tuple<TParent,OpenProjectModel> tupledArg) {
      var model = tupledArg.Item2;
      return model.analysisSetName;
    }
      internal static readonly AnalysisSetName<TParent> Instance = new AnalysisSetName<TParent>(); }

    /// <summary>
    /// Wraps the given name in UpdateAnalysisSetName with no trimming or checks, and never reads
    /// the model.
    /// </summary>
    [Serializable] internal sealed class UpdateAnalysisSetNameMsg<TParent> : OptimizedClosures.FSharpFunc<string,Tuple<TParent,OpenProjectModel>,Msg> { public override Msg Invoke (string name, Tuple<TParent,OpenProjectModel> _model) {
      return Msg.NewUpdateAnalysisSetName(name);
    }
      internal static readonly UpdateAnalysisSetNameMsg<TParent> Instance = new UpdateAnalysisSetNameMsg<TParent>(); }

    /// <summary>
    /// Ignores the model entirely and always returns RequestQuickLoad, even while an error is set.
    /// </summary>
    [Serializable] internal sealed class RequestQuickLoadMsg<TParent> : FSharpFunc<Tuple<TParent,OpenProjectModel>,Msg> { public override Msg Invoke (Tuple<TParent,OpenProjectModel> m) { return Msg.RequestQuickLoad; }
      internal static readonly RequestQuickLoadMsg<TParent> Instance = new RequestQuickLoadMsg<TParent>(); }
  }
}
