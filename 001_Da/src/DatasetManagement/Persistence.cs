using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Da.Shared;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Primavera;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Stored analysis sets under the data folder: one folder dataset_&lt;guid&gt; per set, holding "info"
        /// (SerializedDatasetInfo) and "files" (SerializedDataset), both Newtonsoft JSON; a removed set's
        /// folder is renamed archive_&lt;guid&gt;. The steps are the closures of Persistence.LoadSave.cs and Persistence.Tasks.cs.
        /// </summary>
        public static partial class Persistence
        {
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed partial class SerializedSnapshot
            {
                internal string bmr;
                internal string bms;
                internal DateTime? bmt;
                internal bool? bmu;

                public SerializedSnapshot(string projectId, string projectName, DateTime? dataDate, bool? isActive)
                {
                    bmr = projectId;
                    bms = projectName;
                    bmt = dataDate;
                    bmu = isActive;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public string projectId => bmr;

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public string projectName => bms;

                [CompilationMapping(SourceConstructFlags.Field, 2)]
                public DateTime? dataDate => bmt;

                [CompilationMapping(SourceConstructFlags.Field, 3)]
                public bool? isActive => bmu;

                public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

                public int GetHashCode(IEqualityComparer comp)
                {
                    int num = 0;
                    num = -1640531527 + (bmu.GetHashCode() + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (bmt.GetHashCode() + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((bms?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
                    return -1640531527 + ((bmr?.GetHashCode() ?? 0) + ((num << 6) + (num >> 2)));
                }

                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class SerializedDatasetInfo
            {
                internal Guid? _id;
                internal string _name;
                internal DateTime? _firstLoad;
                internal DateTime? _lastLoad;

                public SerializedDatasetInfo(Guid? id, string name, DateTime? firstLoad, DateTime? lastLoad)
                {
                    _id = id;
                    _name = name;
                    _firstLoad = firstLoad;
                    _lastLoad = lastLoad;
                }

                public Guid? id => _id;
                public string name => _name;
                public DateTime? firstLoad => _firstLoad;
                public DateTime? lastLoad => _lastLoad;

                [JsonIgnore]
                public bool IsMissingData => _id == null || _name == null || _firstLoad == null || _lastLoad == null;
            }

            internal static int compareSerializedSnapshots(SerializedSnapshot snapshot1, SerializedSnapshot snapshot2)
            {
                int c = Nullable.Compare(snapshot1.bmt, snapshot2.bmt);
                return c != 0 ? c : string.CompareOrdinal(snapshot1.bmr, snapshot2.bmr);
            }

            internal static int compareProjectInfoWithSerializedSnapshot(ProjectInfo projectInfo, SerializedSnapshot snapshot)
            {
                int c = DateTime.Compare(projectInfo.DataDate, snapshot.bmt.Value);
                return c != 0 ? c : string.CompareOrdinal(projectInfo.ProjectId, snapshot.bmr);
            }

            /// <summary>The stored sets whose info can be read, most recently loaded first.</summary>
            internal static StoredDataset[] loadStoredDatasets(string dataDir)
            {
                var storedDatasets = new List<StoredDataset>();
                if (!Directory.Exists(dataDir))
                {
                    return storedDatasets.ToArray();
                }
                foreach (string dir in Directory.GetDirectories(dataDir, "dataset_*"))
                {
                    string infoPath = Path.Combine(dir, "info");
                    if (!Guid.TryParse(Path.GetFileName(dir).Substring("dataset_".Length), out Guid guid) || !File.Exists(infoPath))
                    {
                        continue;
                    }
                    SerializedDatasetInfo info;
                    try
                    {
                        info = JsonConvert.DeserializeObject<SerializedDatasetInfo>(File.ReadAllText(infoPath));
                    }
                    catch (JsonException ex)
                    {
                        Serilog.Log.Warning(ex, "Skipping analysis set {dir}: unreadable info", dir);
                        continue;
                    }
                    if (info == null || info.IsMissingData || info._id.Value != guid)
                    {
                        continue;
                    }
                    storedDatasets.Add(new StoredDataset(guid, dir, info._name, info._firstLoad.Value, info._lastLoad.Value));
                }
                return storedDatasets.OrderByDescending(d => d.lastLoad).ToArray();
            }

            /// <summary>The dialog's starting model: the stored sets, with the most recent one opened.</summary>
            public static Task<OpenProjectModel> loadOpenProjectModel(string dataDir)
            {
                OpenProjectModel empty = emptyOpenProjectModel;
                var model = new OpenProjectModel(empty.rootNodes, empty.inactiveNodes, empty.nextNodeId, empty.storageErrors, empty.dataErrors,
                    empty.hasNameBeenEdited, empty.analysisSetName, empty.isBusy, empty.isQuickLoadRequested, empty.processingMessage,
                    empty.nodeStats, loadStoredDatasets(dataDir), null);
                return model.storedDatasets.Length == 0
                    ? Task.FromResult(model)
                    : loadStoredDataset(0, CancellationToken.None, model);
            }

            public static Task<OpenProjectModel> loadStoredDataset(int storedDatasetIdx, CancellationToken ct, OpenProjectModel openProjectModel) =>
                TaskBuilder.run(new LoadStoredDatasetStart(storedDatasetIdx, openProjectModel));

            public static Task<Unit> saveStoredDataset(StoredDataset dataset) =>
                TaskBuilder.run(new SaveDatasetInfoStep(dataset));

            public static Task<Unit> saveDataset(StoredDataset storedDataset, OpenProjectModel openProjectModel) =>
                TaskBuilder.run(new SaveDatasetStart(storedDataset, openProjectModel));

            public static Task<OpenProjectModel> createOrPromoteCurrentDataset(string dataDir, OpenProjectModel openProjectModel) =>
                TaskBuilder.run(new CreateOrPromoteDatasetStart(dataDir, openProjectModel));

            public static Task<OpenProjectModel> archiveStoredDataset(string dataDir, int idx, OpenProjectModel openProjectModel) =>
                TaskBuilder.run(new ArchiveStoredDatasetStart(dataDir, idx, openProjectModel));

            /// <summary>Drops the archived set from the list and keeps the selection on the same set, if any.</summary>
            internal static TaskBuilder.Step<OpenProjectModel> removeArchivedDataset(int idx, OpenProjectModel model, Unit unitVar)
            {
                FSharpOption<int> selected = model.selectedStoredDatasetIdx;
                if (selected != null)
                {
                    selected = selected.Value == idx ? null
                        : selected.Value > idx ? FSharpOption<int>.Some(selected.Value - 1)
                        : selected;
                }
                return TaskBuilder.Step<OpenProjectModel>.NewReturn(new OpenProjectModel(model.rootNodes, model.inactiveNodes, model.nextNodeId,
                    model.storageErrors, model.dataErrors, model.hasNameBeenEdited, model.analysisSetName, model.isBusy, model.isQuickLoadRequested,
                    model.processingMessage, model.nodeStats, removeAt(idx, model.storedDatasets), selected));
            }

            internal static SerializedSnapshot buildSerializedDatabase(OpenProjectModel model, OpenedSnapshot snapshot) =>
                new SerializedSnapshot(snapshot.info.ProjectId, snapshot.info.ProjectName, snapshot.info.DataDate, !model.inactiveNodes.Contains(snapshot.id));

            /// <summary>Root folders and root files are always active; nested files and folders keep their flag.</summary>
            internal static void collectNode(OpenProjectModel model, List<string> rootFolders, List<(string, SerializedSnapshot[])> rootXerFiles,
                List<(string, bool?, SerializedSnapshot[])> nestedXerFiles, List<string> inactiveNestedFolders, IOpenedDatasetNode node, bool isRoot)
            {
                if (node is OpenedFolder folder)
                {
                    if (isRoot)
                    {
                        rootFolders.Add(folder.path);
                    }
                    else if (model.inactiveNodes.Contains(folder.id))
                    {
                        inactiveNestedFolders.Add(folder.path);
                    }
                    foreach (IOpenedDatasetNode subNode in folder.subNodes)
                    {
                        collectNode(model, rootFolders, rootXerFiles, nestedXerFiles, inactiveNestedFolders, subNode, false);
                    }
                    return;
                }
                if (!(node is OpenedXerFile xerFile))
                {
                    throw new Exception("impossible");
                }
                SerializedSnapshot[] snapshots = Array.ConvertAll(xerFile.snapshots, s => buildSerializedDatabase(model, s));
                if (isRoot)
                {
                    rootXerFiles.Add((xerFile.path, snapshots));
                }
                else
                {
                    nestedXerFiles.Add((xerFile.path, !model.inactiveNodes.Contains(xerFile.id), snapshots));
                }
            }

            /// <summary>
            /// Brings a stored set's flags back onto a freshly read tree: inactive folders, files and snapshots
            /// get their ids into inactiveIds; an active stored snapshot no longer in its file comes back as a
            /// placeholder whose id goes into missingSnapshotIds. Files handled here leave the lookup.
            /// </summary>
            internal static IOpenedDatasetNode restoreNode(OpenProjectModel model, HashSet<string> serializedInactiveFolderPaths,
                Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup, List<int> missingSnapshotIds, HashSet<int> inactiveIds,
                List<OpenedSnapshot> mergeBuffer, FSharpRef<int> nextNodeId, IOpenedDatasetNode node)
            {
                if (node is OpenedFolder folder)
                {
                    if (serializedInactiveFolderPaths.Contains(folder.path))
                    {
                        inactiveIds.Add(folder.id);
                    }
                    IOpenedDatasetNode[] subNodes = Array.ConvertAll(folder.subNodes, n => restoreNode(model, serializedInactiveFolderPaths,
                        serializedXerFilesLookup, missingSnapshotIds, inactiveIds, mergeBuffer, nextNodeId, n));
                    return new OpenedFolder(folder.id, folder.path, folder.displayPath, subNodes);
                }
                if (!(node is OpenedXerFile xerFile))
                {
                    throw new Exception("impossible");
                }
                if (model.storageErrors.ContainsKey(xerFile.id) || !serializedXerFilesLookup.TryGetValue(xerFile.path, out var serialized))
                {
                    return node;
                }
                serializedXerFilesLookup.Remove(xerFile.path);
                var (isActive, serializedSnapshots) = serialized;
                if (!isActive)
                {
                    inactiveIds.Add(xerFile.id);
                }
                serializedSnapshots = serializedSnapshots.Where(s => !s.IsMissingData).ToArray();
                Array.Sort(serializedSnapshots, compareSerializedSnapshots);

                mergeBuffer.Clear();
                OpenedSnapshot[] existing = xerFile.snapshots;
                int iExisting = 0;
                int iSerialized = 0;
                while (iExisting < existing.Length || iSerialized < serializedSnapshots.Length)
                {
                    int order = iExisting == existing.Length ? 1
                        : iSerialized == serializedSnapshots.Length ? -1
                        : compareProjectInfoWithSerializedSnapshot(existing[iExisting].info, serializedSnapshots[iSerialized]);
                    if (order < 0)
                    {
                        mergeBuffer.Add(existing[iExisting++]);
                    }
                    else if (order == 0)
                    {
                        if (!serializedSnapshots[iSerialized].bmu.Value)
                        {
                            inactiveIds.Add(existing[iExisting].id);
                        }
                        mergeBuffer.Add(existing[iExisting++]);
                        iSerialized++;
                    }
                    else
                    {
                        SerializedSnapshot gone = serializedSnapshots[iSerialized++];
                        if (gone.bmu.Value)
                        {
                            int id = nextNodeId.contents;
                            nextNodeId.contents = id + 1;
                            mergeBuffer.Add(new OpenedSnapshot(id, missingProjectInfo(xerFile.path, gone)));
                            missingSnapshotIds.Add(id);
                        }
                    }
                }
                return new OpenedXerFile(xerFile.id, xerFile.path, xerFile.displayPath, mergeBuffer.ToArray());
            }

            /// <summary>A ProjectInfo standing for a stored snapshot whose project is gone from its file.</summary>
            internal static ProjectInfo missingProjectInfo(string xerFilePath, SerializedSnapshot snapshot) =>
                new ProjectInfo(xerFilePath, snapshot.bmr, snapshot.bms, snapshot.bmt.Value, default, FSharpValueOption<DateTime>.ValueNone);

            internal sealed partial class LoadStoredDatasetFinish
            {
                public int storedDatasetIdx;
                public StoredDataset storedDataset;
                public HashSet<int> inactiveIds;
                public OpenProjectModel _arg3;
            }

            [Serializable]
            internal sealed class ReadSerializedDataset
            {
                public StoredDataset storedDataset;

                public ReadSerializedDataset(StoredDataset storedDataset)
                {
                    this.storedDataset = storedDataset;
                }

                internal SerializedDataset Invoke()
                {
                    string filesPath = Path.Combine(storedDataset.path, "files");
                    SerializedDataset serialized = File.Exists(filesPath)
                        ? JsonConvert.DeserializeObject<SerializedDataset>(File.ReadAllText(filesPath))
                        : null;
                    if (serialized == null || serialized.IsMissingData)
                    {
                        Serilog.Log.Warning("Analysis set {path}: files missing or incomplete, opened empty", storedDataset.path);
                        return new SerializedDataset(storedDataset.id, new string[0], new (string, SerializedSnapshot[])[0],
                            new (string, bool?, SerializedSnapshot[])[0], new string[0]);
                    }
                    return serialized;
                }
            }

            [Serializable]
            internal sealed class ApplyInactiveNode : FSharpFunc<IOpenedDatasetNode, TaskBuilder.Step<Unit>>
            {
                public HashSet<string> serializedInactiveFolderPaths;
                public Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup;
                public HashSet<int> inactiveIds;

                internal ApplyInactiveNode(HashSet<string> serializedInactiveFolderPaths, Dictionary<string, (bool, SerializedSnapshot[])> serializedXerFilesLookup, HashSet<int> inactiveIds)
                {
                    this.serializedInactiveFolderPaths = serializedInactiveFolderPaths;
                    this.serializedXerFilesLookup = serializedXerFilesLookup;
                    this.inactiveIds = inactiveIds;
                }

                public override TaskBuilder.Step<Unit> Invoke(IOpenedDatasetNode node)
                {
                    apply(node);
                    return TaskBuilder.Step<Unit>.NewReturn(null);
                }

                private void apply(IOpenedDatasetNode node)
                {
                    if (node is OpenedFolder folder)
                    {
                        if (serializedInactiveFolderPaths.Contains(folder.path))
                        {
                            inactiveIds.Add(folder.id);
                        }
                        foreach (IOpenedDatasetNode subNode in folder.subNodes)
                        {
                            apply(subNode);
                        }
                    }
                    else if (node is OpenedXerFile xerFile)
                    {
                        if (serializedXerFilesLookup.TryGetValue(xerFile.path, out var serialized) && !serialized.Item1)
                        {
                            inactiveIds.Add(xerFile.id);
                        }
                    }
                    else
                    {
                        throw new Exception("impossible");
                    }
                }
            }

            [Serializable]
            internal sealed class FolderEntry : FSharpFunc<string, (string, PathType)>
            {
                public override (string, PathType) Invoke(string path) => (path, PathType.KnownAsFolder);
                internal static readonly FolderEntry Instance = new FolderEntry();
            }

            [Serializable]
            internal sealed class XerFileEntry : FSharpFunc<string, (string, PathType)>
            {
                public override (string, PathType) Invoke(string path) => (path, PathType.KnownAsFile);
                internal static readonly XerFileEntry Instance = new XerFileEntry();
            }

            [Serializable]
            internal sealed class SerializedXerFilePath : FSharpFunc<(string, SerializedSnapshot[]), string>
            {
                public override string Invoke((string, SerializedSnapshot[]) rootXerFile) => rootXerFile.Item1;
                internal static readonly SerializedXerFilePath Instance = new SerializedXerFilePath();
            }

            [Serializable]
            internal sealed class MapInactiveFolderPath : FSharpFunc<string, string>
            {
                public override string Invoke(string path) => normalize(path);
                internal static readonly MapInactiveFolderPath Instance = new MapInactiveFolderPath();
            }

            /// <summary>A stored snapshot gone from its file gets the "snapshot not found" storage error.</summary>
            [Serializable]
            internal sealed class FoldPathId : OptimizedClosures.FSharpFunc<FSharpMap<int, Tuple<string, string>>, int, FSharpMap<int, Tuple<string, string>>>
            {
                public override FSharpMap<int, Tuple<string, string>> Invoke(FSharpMap<int, Tuple<string, string>> storageErrors, int id) =>
                    storageErrors.Add(id, snapshotNotFoundMsgs);
                internal static readonly FoldPathId Instance = new FoldPathId();
            }

            /// <summary>A stored file not found in the tree comes back (as missing) only if it was active.</summary>
            [Serializable]
            internal sealed class LookupXerFileFilter : FSharpFunc<KeyValuePair<string, (bool, SerializedSnapshot[])>, bool>
            {
                public override bool Invoke(KeyValuePair<string, (bool, SerializedSnapshot[])> entry) => entry.Value.Item1;
                internal static readonly LookupXerFileFilter Instance = new LookupXerFileFilter();
            }

            [Serializable]
            internal sealed class LookupXerFileEntry : FSharpFunc<KeyValuePair<string, (bool, SerializedSnapshot[])>, (string, PathType)>
            {
                public override (string, PathType) Invoke(KeyValuePair<string, (bool, SerializedSnapshot[])> entry) => (entry.Key, PathType.KnownAsFile);
                internal static readonly LookupXerFileEntry Instance = new LookupXerFileEntry();
            }
        }
    }
}
