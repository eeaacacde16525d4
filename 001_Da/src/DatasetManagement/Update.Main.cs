/*
 * Elmish update logic for a dialog that builds a tree of file and folder nodes and manages stored
 * datasets. Each message yields a new immutable OpenProjectModel plus a command list, and slow
 * work (file pickers, adding paths, opening, archiving and loading snapshots) runs as async or
 * task commands whose outcomes come back as further messages to this same function. Shared static
 * debouncers for loading, opening and saving are cancelled or cleared by the dialog-level
 * messages. The processingMessage and isQuickLoadRequested fields work together: a quick-load
 * request that arrives while a progress message is showing is parked, then replayed as LoadDataset
 * once an operation completes.
 */
using Da.Shared;
using Da.Views;
using Elmish;
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MsgCmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.DatasetManagement.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Returns the next model paired with the commands to run; the incoming model is never
        /// changed in place, so every branch either returns it as is or builds a fresh
        /// OpenProjectModel.
        /// </summary>
        internal static Tuple<OpenProjectModel, MsgCmd> update(Types.ApplicationContext appCtx, Msg msg, OpenProjectModel model, Microsoft.FSharp.Core.Unit unitVar = null)
        {
            // Copies every field except the three status fields, which it replaces in order:
            // isBusy, the quick-load pending flag (isQuickLoadRequested) and the progress text
            // (processingMessage). The constructor is positional, so a field added to the model
            // must be threaded through here too. A null option here is F# None and clears the
            // progress text.
            static OpenProjectModel withStatus(OpenProjectModel source, bool isBusy, bool loadPending, FSharpOption<string> progressMessage) =>
                new OpenProjectModel(source.rootNodes, source.inactiveNodes, source.nextNodeId, source.storageErrors, source.dataErrors, source.hasNameBeenEdited, source.analysisSetName, isBusy, loadPending, progressMessage, source.nodeStats, source.storedDatasets, source.selectedStoredDatasetIdx);

            switch (msg.Tag)
            {
                case Msg.Tags.CancelDialog:
                {
                    // Pending load and open work is simply dropped when the dialog closes, while
                    // save work below is allowed to finish.
                    loadDatasetsDebouncer.Cancel();
                    openStoredDatasetDebouncer.Cancel();
                    Task saveStoredDatasetTask = saveStoredDatasetDebouncer.Processing;
                    Task saveDatasetTask = saveDatasetDebouncer.Processing;
                    // Closing at once is only possible when neither save debouncer has work in
                    // flight; otherwise the dialog stays open as busy until both tasks are
                    // awaited.
                    if (saveStoredDatasetTask.IsCompleted && saveDatasetTask.IsCompleted)
                    {
                        return Tuple.Create(model, Elmish.Cmd.OfFunc.result<Msg>(Msg.NewExternal(ExternalMsg.CloseDialog)));
                    }
                    // Both in-flight save tasks are handed to SaveAsync; success maps to
                    // ToCloseDialog, and a thrown error maps through SaveFailed.
                    return Tuple.Create(
                        withStatus(model, true, model.isQuickLoadRequested, FSharpOption<string>.Some("Saving analysis sets...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit, Msg>(new SaveAsync(saveStoredDatasetTask, saveDatasetTask), null, ToCloseDialog.Instance, SaveFailed.Instance));
                }

                case Msg.Tags.BrowseForFiles:
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<string[]>, Msg>(BrowseForFilesAsync.Instance, null, ToBrowseForFilesCompleted.Instance, BrowseForFilesFailed.Instance));

                case Msg.Tags.BrowseForFolder:
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<string>, Msg>(BrowseForFolderAsync.Instance, null, ToBrowseForFolderCompleted.Instance, BrowseForFolderFailed.Instance));

                case Msg.Tags.BrowseForFilesCompleted:
                {
                    FSharpOption<string[]> files = ((Msg.BrowseForFilesCompleted)msg).Item;
                    // A null option is F# None, meaning the picker was dismissed, so nothing
                    // changes and no command is issued.
                    if (files == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    // Every chosen path starts as PathType.Unknown. Example: three picked files
                    // give three (path, Unknown) pairs and the status text "Processing 3
                    // file(s)/folder(s)...".
                    var paths = Array.ConvertAll(files.Value, file => (file, PathType.Unknown));
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(new AddFilesAndFoldersAsync(model, paths), null, ToOperationCompleted.Instance, AddFilesAndFoldersFailed.Instance);
                    var message = $"Processing {paths.Length} file(s)/folder(s)...";
                    // The busy flag is left as it was; only the progress text is set, and it is
                    // cleared later when the completion message arrives.
                    return Tuple.Create(withStatus(model, model.isBusy, model.isQuickLoadRequested, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.BrowseForFolderCompleted:
                {
                    FSharpOption<string> folder = ((Msg.BrowseForFolderCompleted)msg).Item;
                    if (folder == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    // A single picked folder becomes a one-element path array, using the
                    // AddFilesAndFoldersAsync2 pipeline and its own result and failure mappers.
                    var paths = new[] { (folder.Value, PathType.Unknown) };
                    return Tuple.Create(
                        withStatus(model, model.isBusy, model.isQuickLoadRequested, FSharpOption<string>.Some("Processing folder...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(new AddFilesAndFoldersAsync2(model, paths), null, ToOperationCompleted2.Instance, AddFilesAndFoldersFailed2.Instance));
                }

                case Msg.Tags.DropFiles:
                {
                    // Dropped paths arrive as a plain array, so there is no cancelled case to
                    // check before they are queued like picked files.
                    var paths = Array.ConvertAll(((Msg.DropFiles)msg).Item, file => (file, PathType.Unknown));
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(new AddFilesAndFoldersAsync3(model, paths), null, ToOperationCompleted3.Instance, AddFilesAndFoldersFailed3.Instance);
                    var message = $"Processing {paths.Length} file(s)/folder(s)...";
                    return Tuple.Create(withStatus(model, model.isBusy, model.isQuickLoadRequested, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.RemoveNode:
                {
                    var updated = removeNode(((Msg.RemoveNode)msg).Item, model);
                    // The updated model is passed to saveDatasetIfNeeded before it is returned;
                    // these node edits are synchronous and issue no command.
                    saveDatasetIfNeeded(updated);
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.SetNodeIsActive:
                {
                    var setNode = (Msg.SetNodeIsActive)msg;
                    var updated = setNodeIsActive(setNode.Item1, setNode.Item2, model);
                    saveDatasetIfNeeded(updated);
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.SetSnapshotIsActive:
                {
                    var setSnapshot = (Msg.SetSnapshotIsActive)msg;
                    var updated = setSnapshotIsActive(setSnapshot.Item1, setSnapshot.Item2, model);
                    saveDatasetIfNeeded(updated);
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.OpenNewDataset:
                    // Cancelling the open debouncer first drops any stored-dataset open that is
                    // still pending before the model is reset.
                    openStoredDatasetDebouncer.Cancel();
                    // The name is reset to empty and marked as not user-edited, and the progress
                    // text is cleared, before clearDataset runs on the copy.
                    return Tuple.Create(
                        clearDataset(new OpenProjectModel(model.rootNodes, model.inactiveNodes, model.nextNodeId, model.storageErrors, model.dataErrors, false, "", model.isBusy, model.isQuickLoadRequested, null, model.nodeStats, model.storedDatasets, model.selectedStoredDatasetIdx)),
                        MsgCmd.Empty);

                case Msg.Tags.OpenStoredDataset:
                {
                    int index = ((Msg.OpenStoredDataset)msg).Item;
                    // The async result is an option; ToOperationCompletedOrCanceled2 maps it, so a
                    // None outcome can leave the model untouched.
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<OpenProjectModel>, Msg>(new StoredDatasetAsync(model, index), null, ToOperationCompletedOrCanceled2.Instance, StoredDatasetFailed.Instance);
                    // The analysis set name is taken from the stored entry, the selection becomes
                    // Some(index), and any parked quick-load is dropped by setting the pending
                    // flag to false.
                    return Tuple.Create(
                        new OpenProjectModel(model.rootNodes, model.inactiveNodes, model.nextNodeId, model.storageErrors, model.dataErrors, model.hasNameBeenEdited, model.storedDatasets[index].name, model.isBusy, false, FSharpOption<string>.Some("Opening dataset..."), model.nodeStats, model.storedDatasets, FSharpOption<int>.Some(index)),
                        cmd);
                }

                case Msg.Tags.RequestQuickLoad:
                    // A quick-load is ignored unless a stored dataset is selected.
                    if (model.selectedStoredDatasetIdx != null)
                    {
                        // While a progress message shows, the load is only parked by setting the
                        // pending flag; the completion branches below see it and dispatch
                        // LoadDataset then.
                        if (model.processingMessage != null)
                        {
                            return Tuple.Create(withStatus(model, model.isBusy, true, model.processingMessage), MsgCmd.Empty);
                        }
                        return Tuple.Create(model, Elmish.Cmd.OfFunc.result<Msg>(Msg.LoadDataset));
                    }
                    return Tuple.Create(model, MsgCmd.Empty);

                case Msg.Tags.RemoveStoredDataset:
                {
                    int index = ((Msg.RemoveStoredDataset)msg).Item;
                    var storedDataset = model.storedDatasets[index];
                    // The user is asked to confirm; declining returns the model unchanged with no
                    // command.
                    if (confirmRemoveStoredDataset(storedDataset))
                    {
                        return Tuple.Create(
                            withStatus(model, true, model.isQuickLoadRequested, FSharpOption<string>.Some("Removing dataset...")),
                            Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(new ArchiveStoredDatasetAsync(appCtx, model, index), null, ToRemoveStoredDatasetCompleted.Instance, ArchiveStoredDatasetFailed.Instance));
                    }
                    return Tuple.Create(model, MsgCmd.Empty);
                }

                case Msg.Tags.RemoveStoredDatasetCompleted:
                {
                    var updated = ((Msg.RemoveStoredDatasetCompleted)msg).Item;
                    // The model returned after archiving decides what opens next: None opens a
                    // fresh dataset, while Some 2 dispatches OpenStoredDataset 2.
                    Msg next = updated.selectedStoredDatasetIdx == null
                        ? Msg.OpenNewDataset
                        : Msg.NewOpenStoredDataset(updated.selectedStoredDatasetIdx.Value);
                    // Busy and progress text are cleared here, and the follow-up open message sets
                    // its own status.
                    return Tuple.Create(withStatus(updated, false, updated.isQuickLoadRequested, null), Elmish.Cmd.OfFunc.result<Msg>(next));
                }

                case Msg.Tags.UpdateAnalysisSetName:
                    return updateAnalysisSetName(msg, model, null);

                case Msg.Tags.LoadDataset:
                {
                    DelayCalculation.SnapshotToLoad[] snapshotsToLoad = getSnapshotsToLoad(model);
                    // A task result has three outcomes: Ok maps to LoadDatasetSucceeded, Error to
                    // LoadDatasetFailed, and a thrown exception to LoadDatasetErrorOccurred.
                    // Example: two snapshots give "Loading 2 snapshot(s)...".
                    var cmd = Helpers.Cmd.OfTaskResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo, Msg>(new LoadDatasetTask(snapshotsToLoad), ToLoadDatasetSucceeded.Instance, ToLoadDatasetFailed.Instance, LoadDatasetErrorOccurred.Instance);
                    var message = $"Loading {snapshotsToLoad.Length} snapshot(s)...";
                    return Tuple.Create(withStatus(model, true, model.isQuickLoadRequested, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.LoadDatasetSucceeded:
                {
                    DelayCalculation.LoadedDataset loadedDataset = ((Msg.LoadDatasetSucceeded)msg).Item;
                    // The model is returned unchanged, so the busy state set by LoadDataset stays
                    // on while LoadedDatasetAsync processes the loaded data.
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, Tuple<string, DelayCalculation.LoadedDataset>, Msg>(new LoadedDatasetAsync(appCtx, model, loadedDataset), null, ToLoadedDatasetMsg.Instance, ErrorToMsg.Instance));
                }

                case Msg.Tags.LoadDatasetFailed:
                {
                    DelayCalculation.LoadFailureInfo failure = ((Msg.LoadDatasetFailed)msg).Item;
                    // Busy is cleared but the progress text is kept; MergeDataErrorsAsync folds
                    // the failure into the model, and its result is mapped through
                    // OperationCompletedToMsg.
                    return Tuple.Create(
                        withStatus(model, false, model.isQuickLoadRequested, model.processingMessage),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(new MergeDataErrorsAsync(model, failure), null, OperationCompletedToMsg.Instance, OperationErrorToMsg.Instance));
                }

                case Msg.Tags.OperationCompleted:
                {
                    var updated = ((Msg.OperationCompleted)msg).Item;
                    saveDatasetIfNeeded(updated);
                    // The progress text is read from the new model but the pending flag from the
                    // current one, so a quick-load parked during the operation is still honoured.
                    if (updated.processingMessage != null || model.isQuickLoadRequested)
                    {
                        // Clearing the pending flag while dispatching LoadDataset makes a parked
                        // quick-load run once; example: pending true gives one LoadDataset and the
                        // next completion sends none.
                        var cmd = model.isQuickLoadRequested ? Elmish.Cmd.OfFunc.result<Msg>(Msg.LoadDataset) : MsgCmd.Empty;
                        return Tuple.Create(withStatus(updated, false, false, null), cmd);
                    }
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.OperationCompletedOrCanceled:
                {
                    FSharpOption<OpenProjectModel> result = ((Msg.OperationCompletedOrCanceled)msg).Item;
                    // None means the operation was cancelled, so the current model, status
                    // included, is kept.
                    if (result == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    var updated = result.Value;
                    // Unlike OperationCompleted, this checks the current model's progress text,
                    // which was set when the operation started.
                    if (model.processingMessage != null)
                    {
                        var idle = withStatus(updated, false, false, null);
                        var cmd = model.isQuickLoadRequested ? Elmish.Cmd.OfFunc.result<Msg>(Msg.LoadDataset) : MsgCmd.Empty;
                        return Tuple.Create(idle, cmd);
                    }
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.External:
                    // This function treats External messages as ones it must never receive;
                    // reaching this branch throws.
                    throw new Exception("should never handled by this update function");

                case Msg.Tags.NoOp:
                    return Tuple.Create(model, MsgCmd.Empty);

                case Msg.Tags.LoadDialog:
                default:
                    // LoadDialog and any unmatched tag reset the idle state of both save
                    // debouncers before the stored analysis sets are fetched.
                    saveStoredDatasetDebouncer.ClearIdle();
                    saveDatasetDebouncer.ClearIdle();
                    // The busy flag is left unchanged; the option result of CancelAsync goes
                    // through ToOperationCompletedOrCanceled, so None leaves the model and its
                    // progress text as they are.
                    return Tuple.Create(
                        withStatus(model, model.isBusy, model.isQuickLoadRequested, FSharpOption<string>.Some("Loading analysis sets...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<OpenProjectModel>, Msg>(new CancelAsync(appCtx), null, ToOperationCompletedOrCanceled.Instance, CancelFailed.Instance));
            }
        }
    }
}
