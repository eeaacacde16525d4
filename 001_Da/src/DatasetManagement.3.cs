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
        internal static Tuple<OpenProjectModel, MsgCmd> update(Types.ApplicationContext appCtx, Msg msg, OpenProjectModel model, Microsoft.FSharp.Core.Unit unitVar)
        {
            static OpenProjectModel withStatus(OpenProjectModel source, bool isBusy, bool loadPending, FSharpOption<string> progressMessage) =>
                new OpenProjectModel(source.Rpt, source.Dwd, source.Lhs, source.Dr, source.Dp, source.BsIsActive, source.DatasetName, isBusy, loadPending, progressMessage, source.Alm, source.StoredDatasets, source.SelectedDatasetIndex);

            switch (msg.Tag)
            {
                case Msg.Tags.CancelOpenNewDataset:
                {
                    loadDatasetsDebouncer.Cancel();
                    openStoredDatasetDebouncer.Cancel();
                    Task saveStoredDatasetTask = saveStoredDatasetDebouncer.Processing;
                    Task saveDatasetTask = saveDatasetDebouncer.Processing;
                    if (saveStoredDatasetTask.IsCompleted && saveDatasetTask.IsCompleted)
                    {
                        return Tuple.Create(model, Elmish.Cmd.OfFunc.result<Msg>(Msg.NewExternal(ExternalMsg.CloseDialog)));
                    }
                    return Tuple.Create(
                        withStatus(model, true, model.LoadPending, FSharpOption<string>.Some("Saving analysis sets...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit, Msg>(waitForPendingSaves(saveStoredDatasetTask, saveDatasetTask), null, pendingSavesCompleted, pendingSavesFailed));
                }

                case Msg.Tags.BrowseForFiles:
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<string[]>, Msg>(browseForFiles, null, filesBrowsed, browseForFilesFailed));

                case Msg.Tags.BrowseForFolder:
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<string>, Msg>(browseForFolder, null, folderBrowsed, browseForFolderFailed));

                case Msg.Tags.BrowseForFilesCompleted:
                {
                    FSharpOption<string[]> files = ((Msg.BrowseForFilesCompleted)msg).Item;
                    if (files == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    var paths = Array.ConvertAll(files.Value, file => (file, PathType.Unknown));
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(addBrowsedFiles(model, paths), null, browsedFilesAdded, addBrowsedFilesFailed);
                    var message = $"Processing {paths.Length} file(s)/folder(s)...";
                    return Tuple.Create(withStatus(model, model.IsBusy, model.LoadPending, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.BrowseForFolderCompleted:
                {
                    FSharpOption<string> folder = ((Msg.BrowseForFolderCompleted)msg).Item;
                    if (folder == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    var paths = new[] { (folder.Value, PathType.Unknown) };
                    return Tuple.Create(
                        withStatus(model, model.IsBusy, model.LoadPending, FSharpOption<string>.Some("Processing folder...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(addBrowsedFolder(model, paths), null, browsedFolderAdded, addBrowsedFolderFailed));
                }

                case Msg.Tags.DropFiles:
                {
                    var paths = Array.ConvertAll(((Msg.DropFiles)msg).Item, file => (file, PathType.Unknown));
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(addDroppedFiles(model, paths), null, droppedFilesAdded, addDroppedFilesFailed);
                    var message = $"Processing {paths.Length} file(s)/folder(s)...";
                    return Tuple.Create(withStatus(model, model.IsBusy, model.LoadPending, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.RemoveNode:
                {
                    var updated = removeNode(((Msg.RemoveNode)msg).Item, model);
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
                    openStoredDatasetDebouncer.Cancel();
                    return Tuple.Create(
                        clearDataset(new OpenProjectModel(model.Rpt, model.Dwd, model.Lhs, model.Dr, model.Dp, false, "", model.IsBusy, model.LoadPending, null, model.Alm, model.StoredDatasets, model.SelectedDatasetIndex)),
                        MsgCmd.Empty);

                case Msg.Tags.OpenStoredDataset:
                {
                    int index = ((Msg.OpenStoredDataset)msg).Item;
                    var cmd = Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<OpenProjectModel>, Msg>(openStoredDataset(model, index), null, storedDatasetOpened, openStoredDatasetFailed);
                    return Tuple.Create(
                        new OpenProjectModel(model.Rpt, model.Dwd, model.Lhs, model.Dr, model.Dp, model.BsIsActive, model.StoredDatasets[index].Name, model.IsBusy, false, FSharpOption<string>.Some("Opening dataset..."), model.Alm, model.StoredDatasets, FSharpOption<int>.Some(index)),
                        cmd);
                }

                case Msg.Tags.RequestLoadDataset:
                    if (model.SelectedDatasetIndex != null)
                    {
                        if (model.ProgressMessage != null)
                        {
                            return Tuple.Create(withStatus(model, model.IsBusy, true, model.ProgressMessage), MsgCmd.Empty);
                        }
                        return Tuple.Create(model, Elmish.Cmd.OfFunc.result<Msg>(Msg.LoadDataset));
                    }
                    return Tuple.Create(model, MsgCmd.Empty);

                case Msg.Tags.RemoveStoredDataset:
                {
                    int index = ((Msg.RemoveStoredDataset)msg).Item;
                    var storedDataset = model.StoredDatasets[index];
                    var question = $"Are you sure you want to remove the '{storedDataset.Name}' analysis set, including all settings and customizations?";
                    var answer = System.Windows.MessageBox.Show(question, "Remove Analysis Set", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning);
                    if (answer == System.Windows.MessageBoxResult.OK)
                    {
                        return Tuple.Create(
                            withStatus(model, true, model.LoadPending, FSharpOption<string>.Some("Removing dataset...")),
                            Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(removeStoredDataset(appCtx, model, index), null, storedDatasetRemoved, removeStoredDatasetFailed));
                    }
                    return Tuple.Create(model, MsgCmd.Empty);
                }

                case Msg.Tags.RemoveStoredDatasetCompleted:
                {
                    var updated = ((Msg.RemoveStoredDatasetCompleted)msg).Item;
                    Msg next = updated.SelectedDatasetIndex == null
                        ? Msg.OpenNewDataset
                        : Msg.NewOpenStoredDataset(updated.SelectedDatasetIndex.Value);
                    return Tuple.Create(withStatus(updated, false, updated.LoadPending, null), Elmish.Cmd.OfFunc.result<Msg>(next));
                }

                case Msg.Tags.DatasetMsg:
                    return updateDataset(msg, model, null);

                case Msg.Tags.LoadDataset:
                {
                    DelayCalculation.SnapshotToLoad[] snapshotsToLoad = getSnapshotsToLoad(model);
                    var cmd = Helpers.Cmd.OfTaskResult<DelayCalculation.LoadedDataset, DelayCalculation.LoadFailureInfo, Msg>(loadSnapshots(snapshotsToLoad), snapshotsLoaded, snapshotsLoadFailed, snapshotsLoadException);
                    var message = $"Loading {snapshotsToLoad.Length} snapshot(s)...";
                    return Tuple.Create(withStatus(model, true, model.LoadPending, FSharpOption<string>.Some(message)), cmd);
                }

                case Msg.Tags.LoadDatasetSucceeded:
                {
                    DelayCalculation.LoadedDataset loadedDataset = ((Msg.LoadDatasetSucceeded)msg).Item;
                    return Tuple.Create(model, Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, Tuple<string, DelayCalculation.LoadedDataset>, Msg>(prepareLoadedDataset(appCtx, model, loadedDataset), null, loadedDatasetPrepared, prepareLoadedDatasetFailed));
                }

                case Msg.Tags.LoadDatasetFailed:
                {
                    DelayCalculation.LoadFailureInfo failure = ((Msg.LoadDatasetFailed)msg).Item;
                    return Tuple.Create(
                        withStatus(model, false, model.LoadPending, model.ProgressMessage),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, OpenProjectModel, Msg>(handleLoadFailure(model, failure), null, loadFailureHandled, handleLoadFailureFailed));
                }

                case Msg.Tags.OperationCompleted:
                {
                    var updated = ((Msg.OperationCompleted)msg).Item;
                    saveDatasetIfNeeded(updated);
                    if (updated.ProgressMessage != null)
                    {
                        return Tuple.Create(withStatus(updated, false, updated.LoadPending, null), MsgCmd.Empty);
                    }
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.OperationCompletedOrCanceled:
                {
                    FSharpOption<OpenProjectModel> result = ((Msg.OperationCompletedOrCanceled)msg).Item;
                    if (result == null)
                    {
                        return Tuple.Create(model, MsgCmd.Empty);
                    }
                    var updated = result.Value;
                    if (updated.ProgressMessage != null)
                    {
                        var idle = withStatus(updated, false, false, null);
                        var cmd = updated.LoadPending ? Elmish.Cmd.OfFunc.result<Msg>(Msg.LoadDataset) : MsgCmd.Empty;
                        return Tuple.Create(idle, cmd);
                    }
                    return Tuple.Create(updated, MsgCmd.Empty);
                }

                case Msg.Tags.External:
                    throw new Exception("should never handled by this update function");

                case Msg.Tags.NoOp:
                    return Tuple.Create(model, MsgCmd.Empty);

                case Msg.Tags.LoadStoredDatasets:
                default:
                    saveStoredDatasetDebouncer.ClearIdle();
                    saveDatasetDebouncer.ClearIdle();
                    return Tuple.Create(
                        withStatus(model, model.IsBusy, model.LoadPending, FSharpOption<string>.Some("Loading analysis sets...")),
                        Elmish.Cmd.OfAsync.either<Microsoft.FSharp.Core.Unit, FSharpOption<OpenProjectModel>, Msg>(loadStoredDatasets(appCtx), null, storedDatasetsLoaded, storedDatasetsLoadFailed));
            }
        }
    }
}
