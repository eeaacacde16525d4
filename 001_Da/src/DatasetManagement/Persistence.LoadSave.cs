/*
 * Loads a stored dataset into an OpenProjectModel and writes a dataset's metadata and file lists
 * to disk, using closure classes chained as steps of the TaskBuilder task workflow. Loading starts
 * at LoadStoredDatasetStart and passes through AddRoots, RestoreNodes and ApplyInactive to Finish,
 * with each step binding the previous task's result to a new instance of the next class. The
 * stored dataset index and record are carried along the whole chain. RestoreNodes builds a path
 * lookup and a HashSet of inactive node ids, and ApplyInactive and Finish keep sharing them by
 * reference. Saving writes JSON to an "info" file and a "files" file under the dataset's path on
 * thread-pool tasks, finishing either at once or through a continuation that rethrows any failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;

namespace Da
{
    public static partial class DatasetManagement
    {
        public static partial class Persistence
        {
            internal sealed partial class LoadStoredDatasetFinish : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>>
            {
                /// <summary>
                /// Captures the index, the stored record, the shared inactive-id set and the model
                /// from the previous step; the set is held by reference, so ids added to it after
                /// construction are still seen by Invoke.
                /// </summary>
                [DebuggerNonUserCode]
                internal LoadStoredDatasetFinish(int storedDatasetIdx, StoredDataset storedDataset, HashSet<int> inactiveIds, OpenProjectModel _arg3)
                {
                    this.storedDatasetIdx = storedDatasetIdx;
                    this.storedDataset = storedDataset;
                    this.inactiveIds = inactiveIds;
                    this._arg3 = _arg3;
                }

                /// <summary>
                /// Ends the load: node stats are computed over the restored root nodes with the
                /// final inactive set, and the returned model marks the name as edited, takes its
                /// analysis set name from the stored dataset and selects the loaded index, while
                /// the other fields are copied from the model captured at construction.
                /// </summary>
                public override FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel> Invoke(Unit unitVar)
                {
                    // Building an F# set copies the HashSet's current contents, so the model gets
                    // the ids as they stand after the inactive pass and is not affected by later
                    // changes to the HashSet.
                    FSharpSet<int> fSharpSet = new FSharpSet<int>(inactiveIds);
                    NodeStats nodeStats = getNodeStats<Tuple<string, string>, Tuple<string, string>>(_arg3.rootNodes, fSharpSet, _arg3.storageErrors, _arg3.dataErrors);
                    return FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>.NewReturn(new OpenProjectModel(_arg3.rootNodes, new FSharpSet<int>(inactiveIds), _arg3.nextNodeId, _arg3.storageErrors, _arg3.dataErrors, true, storedDataset.name, _arg3.isBusy, _arg3.isQuickLoadRequested, _arg3.processingMessage, nodeStats, _arg3.storedDatasets, FSharpOption<int>.Some(storedDatasetIdx)));
                }
            }

            /// <summary>
            /// Bound step that receives the model after the leftover file entries were added, marks
            /// inactive nodes, and then hands off to the finishing step.
            /// </summary>
            [Serializable]
            internal sealed class LoadStoredDatasetApplyInactive : FSharpFunc<OpenProjectModel, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>>
            {
                public int storedDatasetIdx;
                public StoredDataset storedDataset;
                public HashSet<string> serializedInactiveFolderPaths;
                /// <summary>
                /// Maps each saved file path to whether it was active and to its saved snapshots;
                /// root files are always entered as active.
                /// </summary>
                public Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup;
                public HashSet<int> inactiveIds;

                [DebuggerNonUserCode]
                internal LoadStoredDatasetApplyInactive(int storedDatasetIdx, StoredDataset storedDataset, HashSet<string> serializedInactiveFolderPaths, Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup, HashSet<int> inactiveIds)
                {
                    this.storedDatasetIdx = storedDatasetIdx;
                    this.storedDataset = storedDataset;
                    this.serializedInactiveFolderPaths = serializedInactiveFolderPaths;
                    this.serializedXerFilesLookup = serializedXerFilesLookup;
                    this.inactiveIds = inactiveIds;
                }

                /// <summary>
                /// forLoop visits each root node with ApplyInactiveNode, which gets the inactive
                /// folder paths, the file lookup and the shared id set; combine runs
                /// LoadStoredDatasetFinish only after that loop, so Finish sees the ids the loop
                /// recorded.
                /// </summary>
                public override FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel> Invoke(OpenProjectModel _arg3)
                {
                    return FSharp.Control.Tasks.TaskBuilder.combine(FSharp.Control.Tasks.TaskBuilder.forLoop<IOpenedDatasetNode>(_arg3.rootNodes, new ApplyInactiveNode(serializedInactiveFolderPaths, serializedXerFilesLookup, inactiveIds)), new LoadStoredDatasetFinish(storedDatasetIdx, storedDataset, inactiveIds, _arg3));
                }
            }

            /// <summary>
            /// Bound step that receives the model after the saved root folders and root files were
            /// added, and reapplies the saved per-file and per-folder state to the freshly built
            /// nodes.
            /// </summary>
            [Serializable]
            internal sealed class LoadStoredDatasetRestoreNodes : FSharpFunc<OpenProjectModel, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>>
            {
                public int storedDatasetIdx;
                public StoredDataset storedDataset;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public SerializedDataset _arg1;

                [DebuggerNonUserCode]
                internal LoadStoredDatasetRestoreNodes(int storedDatasetIdx, StoredDataset storedDataset, SerializedDataset _arg1)
                {
                    this.storedDatasetIdx = storedDatasetIdx;
                    this.storedDataset = storedDataset;
                    this._arg1 = _arg1;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel> Invoke(OpenProjectModel _arg2)
                {
                    // A mutable cell, so that restoreNode can take new node ids as it goes; its
                    // final contents become the model's nextNodeId.
                    FSharpRef<int> fSharpRef = new FSharpRef<int>(_arg2.nextNodeId);
                    // Saved inactive folder paths, each passed through MapInactiveFolderPath, form
                    // a set for lookups during the restore.
                    var serializedInactiveFolderPaths = new HashSet<string>(SeqModule.Map((FSharpFunc<string, string>)MapInactiveFolderPath.Instance, _arg1.inactiveNestedFolders));
                    var serializedXerFilesLookup = new Dictionary<string, (bool, SerializedSnapshot[])>();

                    // Root files have no saved active flag and are entered as active.
                    foreach (var x in _arg1.rootXerFiles)
                    {
                        var (serializedFilePath, serializedSnapshots) = x;
                        serializedXerFilesLookup.Add(serializedFilePath, (true, serializedSnapshots));
                    }

                    // Nested files carry a nullable active flag, and .Value throws
                    // InvalidOperationException if it was saved as null. Dictionary.Add throws
                    // ArgumentException if a path is already in the lookup, for example when the
                    // same path is listed as both a root and a nested file.
                    foreach (var x in _arg1.nestedXerFiles)
                    {
                        var (serializedFilePath, isActive, serializedSnapshots) = x;
                        serializedXerFilesLookup.Add(serializedFilePath, (isActive.Value, serializedSnapshots));
                    }

                    // Accumulators that restoreNode fills across all root nodes: the ids it
                    // processed, the ids found inactive, and the snapshots it opened.
                    var processedIds = new List<int>();
                    var inactiveIds = new HashSet<int>();
                    var openedSnapshots = new List<OpenedSnapshot>();

                    IOpenedDatasetNode[] array = _arg2.rootNodes;
                    if (array == null)
                    {
                        // A null root-node array throws before any restore work is done.
                        throw new ArgumentNullException("array");
                    }

                    // Each root node is rebuilt into a new array at the same index, so the result
                    // keeps the original root order and length.
                    IOpenedDatasetNode[] array2 = new IOpenedDatasetNode[array.Length];
                    for (int i = 0; i < array2.Length; i++)
                    {
                        array2[i] = Persistence.restoreNode(_arg2, serializedInactiveFolderPaths, serializedXerFilesLookup, processedIds, inactiveIds, openedSnapshots, fSharpRef, array[i]);
                    }

                    IOpenedDatasetNode[] directories = array2;

                    // The restored model takes the rebuilt nodes, the inactive ids gathered so far
                    // and the advanced next id. storageErrors are folded with FoldPathId over the
                    // processed ids, starting from the previous errors. All other fields come
                    // unchanged from the incoming model.
                    OpenProjectModel restoredModel = new OpenProjectModel(directories, new FSharpSet<int>(inactiveIds), fSharpRef.contents, SeqModule.Fold((FSharpFunc<FSharpMap<int, Tuple<string, string>>, FSharpFunc<int, FSharpMap<int, Tuple<string, string>>>>)FoldPathId.Instance, _arg2.storageErrors, processedIds), _arg2.dataErrors, _arg2.hasNameBeenEdited, _arg2.analysisSetName, _arg2.isBusy, _arg2.isQuickLoadRequested, _arg2.processingMessage, _arg2.nodeStats, _arg2.storedDatasets, _arg2.selectedStoredDatasetIdx);

                    (string, PathType)[] filesToAdd = SeqModule.ToArray(SeqModule.Map((FSharpFunc<KeyValuePair<string, (bool, SerializedSnapshot[])>, (string, PathType)>)LookupXerFileEntry.Instance, SeqModule.Filter((FSharpFunc<KeyValuePair<string, (bool, SerializedSnapshot[])>, bool>)LookupXerFileFilter.Instance, serializedXerFilesLookup)));

                    // Lookup entries that pass LookupXerFileFilter are mapped by
                    // LookupXerFileEntry to path-and-type pairs and added to the restored model in
                    // one more pass.
                    Task<OpenProjectModel> cur = addFilesAndFolders(filesToAdd, restoredModel);

                    // The same inactive path set, lookup and id set are handed on, so the next
                    // step works on the state built here rather than on copies.
                    FSharpFunc<OpenProjectModel, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>> next = new LoadStoredDatasetApplyInactive(storedDatasetIdx, storedDataset, serializedInactiveFolderPaths, serializedXerFilesLookup, inactiveIds);

                    // Binds the add task's result to LoadStoredDatasetApplyInactive, which runs
                    // only once that task completes.
                    return FSharp.Control.Tasks.TaskBuilder.BindS.op_GreaterGreaterEquals<OpenProjectModel, OpenProjectModel>(FSharp.Control.Tasks.TaskBuilder.BindS.Priority1, cur).Invoke(next);
                }
            }

            /// <summary>
            /// Bound step that receives the dataset read from disk and rebuilds the project's root
            /// entries from it.
            /// </summary>
            [Serializable]
            internal sealed class LoadStoredDatasetAddRoots : FSharpFunc<SerializedDataset, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>>
            {
                public int storedDatasetIdx;
                public OpenProjectModel openProjectModel;
                public StoredDataset storedDataset;

                [DebuggerNonUserCode]
                internal LoadStoredDatasetAddRoots(int storedDatasetIdx, OpenProjectModel openProjectModel, StoredDataset storedDataset)
                {
                    this.storedDatasetIdx = storedDatasetIdx;
                    this.openProjectModel = openProjectModel;
                    this.storedDataset = storedDataset;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel> Invoke(SerializedDataset _arg1)
                {
                    Task<OpenProjectModel> cur;

                    // Root folders and root file paths become tagged entries for
                    // addFilesAndFolders; Append puts the folders ahead of the files.
                    IEnumerable<(string, PathType)> rootFolders = SeqModule.Map((FSharpFunc<string, (string, PathType)>)FolderEntry.Instance, _arg1.rootFolders);
                    IEnumerable<(string, PathType)> rootXerFiles = SeqModule.Map((FSharpFunc<string, (string, PathType)>)XerFileEntry.Instance, SeqModule.Map((FSharpFunc<(string, SerializedSnapshot[]), string>)SerializedXerFilePath.Instance, _arg1.rootXerFiles));
                    OpenProjectModel openProjectModel = DatasetManagement.clearDataset(this.openProjectModel);
                    // Roots are added to the model returned by clearDataset, not to the incoming
                    // model.
                    cur = DatasetManagement.addFilesAndFolders(SeqModule.ToArray(SeqModule.Append(rootFolders, rootXerFiles)), openProjectModel);

                    // The whole serialized dataset travels on, so the restore step can reach its
                    // nested files and inactive folders.
                    FSharpFunc<OpenProjectModel, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>> next = new LoadStoredDatasetRestoreNodes(storedDatasetIdx, storedDataset, _arg1);
                    return FSharp.Control.Tasks.TaskBuilder.BindS.op_GreaterGreaterEquals<OpenProjectModel, OpenProjectModel>(FSharp.Control.Tasks.TaskBuilder.BindS.Priority1, cur).Invoke(next);
                }
            }

            /// <summary>
            /// Entry step of the load chain; it holds the index into the model's storedDatasets and
            /// the model current when loading began.
            /// </summary>
            [Serializable]
            internal sealed class LoadStoredDatasetStart : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>>
            {
                public int storedDatasetIdx;
                public OpenProjectModel openProjectModel;

                [DebuggerNonUserCode]
                internal LoadStoredDatasetStart(int storedDatasetIdx, OpenProjectModel openProjectModel)
                {
                    this.storedDatasetIdx = storedDatasetIdx;
                    this.openProjectModel = openProjectModel;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel> Invoke(Unit unitVar)
                {
                    // An index outside storedDatasets throws here, before any reading starts.
                    StoredDataset storedDataset = openProjectModel.storedDatasets[storedDatasetIdx];
                    Task<SerializedDataset> cur;
                    // The dataset is read on the thread pool through Task.Run, and the bind below
                    // resumes with its result.
                    cur = Task.Run(new Func<SerializedDataset>(new ReadSerializedDataset(storedDataset).Invoke));

                    FSharpFunc<SerializedDataset, FSharp.Control.Tasks.TaskBuilder.Step<OpenProjectModel>> next = new LoadStoredDatasetAddRoots(storedDatasetIdx, openProjectModel, storedDataset);
                    return FSharp.Control.Tasks.TaskBuilder.BindS.op_GreaterGreaterEquals<SerializedDataset, OpenProjectModel>(FSharp.Control.Tasks.TaskBuilder.BindS.Priority1, cur).Invoke(next);
                }
            }

            /// <summary>
            /// Two-argument F# function form of compareSerializedSnapshots, shared through the
            /// single Instance so it can be passed where an F# comparer closure is expected.
            /// </summary>
            [Serializable]
            internal sealed class CompareSnapshots : OptimizedClosures.FSharpFunc<SerializedSnapshot, SerializedSnapshot, int>
            {
                internal static readonly CompareSnapshots Instance = new CompareSnapshots();

                [DebuggerNonUserCode]
                internal CompareSnapshots()
                {
                }

                public override int Invoke(SerializedSnapshot snapshot1, SerializedSnapshot snapshot2)
                {
                    return Persistence.compareSerializedSnapshots(snapshot1, snapshot2);
                }
            }

            /// <summary>
            /// Holds what the info write needs, so that its Invoke can be passed to Task.Run as an
            /// Action.
            /// </summary>
            [Serializable]
            internal sealed class WriteDatasetInfo
            {
                public StoredDataset dataset;
                public SerializedDatasetInfo serializedDatasetInfo;

                public WriteDatasetInfo(StoredDataset dataset, SerializedDatasetInfo serializedDatasetInfo)
                {
                    this.dataset = dataset;
                    this.serializedDatasetInfo = serializedDatasetInfo;
                }

                internal void Invoke()
                {
                    // The folder is created on first save; CreateDirectory also creates any
                    // missing parent folders.
                    if (!Directory.Exists(dataset.path))
                    {
                        Directory.CreateDirectory(dataset.path);
                    }

                    // Writes the metadata as JSON to a file named info inside the dataset folder,
                    // replacing any earlier content.
                    File.WriteAllText(Path.Combine(dataset.path, "info"), JsonConvert.SerializeObject(serializedDatasetInfo));
                }
            }

            /// <summary>
            /// Runs when a write task that had not finished synchronously completes.
            /// </summary>
            [Serializable]
            internal sealed class WriteDatasetInfoContinuation : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<Unit>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public TaskAwaiter awt;

                [DebuggerNonUserCode]
                internal WriteDatasetInfoContinuation(TaskAwaiter awt)
                {
                    this.awt = awt;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<Unit> Invoke(Unit unitVar0)
                {
                    // GetResult rethrows any exception from the write, so a failed save surfaces
                    // in the awaiting task instead of being lost.
                    awt.GetResult();
                    return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewReturn(null);
                }
            }

            [Serializable]
            internal sealed class SaveDatasetInfoStep : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<Unit>>
            {
                public StoredDataset dataset;

                [DebuggerNonUserCode]
                internal SaveDatasetInfoStep(StoredDataset dataset)
                {
                    this.dataset = dataset;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<Unit> Invoke(Unit unitVar)
                {
                    // The info record is built from the dataset's id, name and first and last load
                    // times, with the id and times wrapped as nullable values.
                    SerializedDatasetInfo serializedDatasetInfo = new SerializedDatasetInfo(new Guid?(dataset.id), dataset.name, new DateTime?(dataset.firstLoad), new DateTime?(dataset.lastLoad));
                    Task cur;
                    cur = Task.Run(new Action(new WriteDatasetInfo(dataset, serializedDatasetInfo).Invoke));
                    TaskAwaiter awaiter = cur.GetAwaiter();
                    // If the write has already finished, its result is checked inline and the step
                    // returns at once. Otherwise the awaiter and a continuation are returned so
                    // the task builder can resume later. Both paths call GetResult, so errors
                    // surface either way.
                    if (awaiter.IsCompleted)
                    {
                        awaiter.GetResult();
                        return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewReturn(null);
                    }

                    return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewAwait(awaiter, new WriteDatasetInfoContinuation(awaiter));
                }
            }

            /// <summary>
            /// Save loop body: each node is passed to collectNode together with the four lists this
            /// object holds by reference, so the entries collected for every node end up in the
            /// same lists.
            /// </summary>
            [Serializable]
            internal sealed class CollectNodeStep : FSharpFunc<IOpenedDatasetNode, FSharp.Control.Tasks.TaskBuilder.Step<Unit>>
            {
                public OpenProjectModel openProjectModel;

                public List<string> rootFolders;

                public List<(string, SerializedSnapshot[])> rootXerFiles;

                public List<(string, bool?, SerializedSnapshot[])> nestedXerFiles;

                public List<string> inactiveNestedFolders;

                [DebuggerNonUserCode]
                internal CollectNodeStep(OpenProjectModel openProjectModel, List<string> rootFolders, List<(string, SerializedSnapshot[])> rootXerFiles, List<(string, bool?, SerializedSnapshot[])> nestedXerFiles, List<string> inactiveNestedFolders)
                {
                    this.openProjectModel = openProjectModel;
                    this.rootFolders = rootFolders;
                    this.rootXerFiles = rootXerFiles;
                    this.nestedXerFiles = nestedXerFiles;
                    this.inactiveNestedFolders = inactiveNestedFolders;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<Unit> Invoke(IOpenedDatasetNode _arg1)
                {
                    Persistence.collectNode(openProjectModel, rootFolders, rootXerFiles, nestedXerFiles, inactiveNestedFolders, _arg1, true);
                    // Returns an empty step so the loop moves on to the next node.
                    return FSharp.Control.Tasks.V2.ContextSensitive.task.Zero();
                }
            }

            /// <summary>
            /// Follows the same pattern as WriteDatasetInfo, but writes the collected node lists to
            /// a file named files.
            /// </summary>
            [Serializable]
            internal sealed class WriteDatasetFiles
            {
                public StoredDataset storedDataset;
                public SerializedDataset serializedDataset;

                public WriteDatasetFiles(StoredDataset storedDataset, SerializedDataset serializedDataset)
                {
                    this.storedDataset = storedDataset;
                    this.serializedDataset = serializedDataset;
                }

                internal void Invoke()
                {
                    if (!Directory.Exists(storedDataset.path))
                    {
                        Directory.CreateDirectory(storedDataset.path);
                    }

                    // Serializes the whole dataset record to JSON, overwriting any earlier files
                    // file in the folder.
                    File.WriteAllText(Path.Combine(storedDataset.path, "files"), JsonConvert.SerializeObject(serializedDataset));
                }
            }

            /// <summary>
            /// Resumes the files write when it did not finish synchronously; GetResult rethrows any
            /// failure from the write.
            /// </summary>
            [Serializable]
            internal sealed class WriteDatasetFilesContinuation : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<Unit>>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public TaskAwaiter awt;

                [DebuggerNonUserCode]
                internal WriteDatasetFilesContinuation(TaskAwaiter awt)
                {
                    this.awt = awt;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<Unit> Invoke(Unit unitVar0)
                {
                    awt.GetResult();
                    return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewReturn(null);
                }
            }

            /// <summary>
            /// Save step that turns the collected lists into a SerializedDataset and writes it to
            /// disk.
            /// </summary>
            [Serializable]
            internal sealed class SaveDatasetFilesStep : FSharpFunc<Unit, FSharp.Control.Tasks.TaskBuilder.Step<Unit>>
            {
                public StoredDataset storedDataset;

                public List<string> rootFolders;

                public List<(string, SerializedSnapshot[])> rootXerFiles;

                public List<(string, bool?, SerializedSnapshot[])> nestedXerFiles;

                public List<string> inactiveNestedFolders;

                [DebuggerNonUserCode]
                internal SaveDatasetFilesStep(StoredDataset storedDataset, List<string> rootFolders, List<(string, SerializedSnapshot[])> rootXerFiles, List<(string, bool?, SerializedSnapshot[])> nestedXerFiles, List<string> inactiveNestedFolders)
                {
                    this.storedDataset = storedDataset;
                    this.rootFolders = rootFolders;
                    this.rootXerFiles = rootXerFiles;
                    this.nestedXerFiles = nestedXerFiles;
                    this.inactiveNestedFolders = inactiveNestedFolders;
                }

                public override FSharp.Control.Tasks.TaskBuilder.Step<Unit> Invoke(Unit unitVar)
                {
                    // ToArray copies each list as it stands when this step runs, so collection
                    // must finish first; anything added to the lists afterwards is not saved.
                    SerializedDataset serializedDataset = new SerializedDataset(new Guid?(storedDataset.id), rootFolders.ToArray(), rootXerFiles.ToArray(), nestedXerFiles.ToArray(), inactiveNestedFolders.ToArray());
                    Task cur;
                    cur = Task.Run(new Action(new WriteDatasetFiles(storedDataset, serializedDataset).Invoke));
                    TaskAwaiter awaiter = cur.GetAwaiter();
                    // The same split between synchronous completion and awaiting as in the info
                    // save.
                    if (awaiter.IsCompleted)
                    {
                        awaiter.GetResult();
                        return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewReturn(null);
                    }
                    return FSharp.Control.Tasks.TaskBuilder.Step<Unit>.NewAwait(awaiter, new WriteDatasetFilesContinuation(awaiter));
                }
            }
        }
    }
}
