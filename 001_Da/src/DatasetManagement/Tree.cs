using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Da.Shared;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Primavera;

namespace Da
{
    /// <summary>
    /// The tree closures DatasetManagement/FilesAndFolders.cs and DatasetManagement/PathType.cs call: inserting files and folders into the
    /// opened-dataset tree, removing nodes, the sibling order, and the refresh/add bodies.
    /// </summary>
    public static partial class DatasetManagement
    {
        internal static T[] removeAt<T>(int idx, T[] array)
        {
            var newArray = new T[array.Length - 1];
            Array.Copy(array, 0, newArray, 0, idx);
            Array.Copy(array, idx + 1, newArray, idx, array.Length - idx - 1);
            return newArray;
        }

        /// <summary>Snapshots order by data date, then project id (the key persistence uses as well).</summary>
        internal static int compareProjectInfos(ProjectInfo info1, ProjectInfo info2)
        {
            int c = DateTime.Compare(info1.DataDate, info2.DataDate);
            return c != 0 ? c : string.CompareOrdinal(info1.ProjectId, info2.ProjectId);
        }

        [Serializable]
        internal sealed class ProjectInfoComparison : OptimizedClosures.FSharpFunc<ProjectInfo, ProjectInfo, int>
        {
            public override int Invoke(ProjectInfo info1, ProjectInfo info2) => compareProjectInfos(info1, info2);
            internal static readonly ProjectInfoComparison Instance = new ProjectInfoComparison();
        }

        [Serializable]
        internal sealed class FileSubNodeOrder : OptimizedClosures.FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode, int>
        {
            public override int Invoke(IOpenedDatasetNode node1, IOpenedDatasetNode node2) => compareOpenedDatasetNodes(node1, node2);
            internal static readonly FileSubNodeOrder Instance = new FileSubNodeOrder();
        }

        [Serializable]
        internal sealed class FileNodeOrder : OptimizedClosures.FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode, int>
        {
            public override int Invoke(IOpenedDatasetNode node1, IOpenedDatasetNode node2) => compareOpenedDatasetNodes(node1, node2);
            internal static readonly FileNodeOrder Instance = new FileNodeOrder();
        }

        [Serializable]
        internal sealed class FolderSubNodeOrder : OptimizedClosures.FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode, int>
        {
            public override int Invoke(IOpenedDatasetNode node1, IOpenedDatasetNode node2) => compareOpenedDatasetNodes(node1, node2);
            internal static readonly FolderSubNodeOrder Instance = new FolderSubNodeOrder();
        }

        [Serializable]
        internal sealed class FolderNodeOrder : OptimizedClosures.FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode, int>
        {
            public override int Invoke(IOpenedDatasetNode node1, IOpenedDatasetNode node2) => compareOpenedDatasetNodes(node1, node2);
            internal static readonly FolderNodeOrder Instance = new FolderNodeOrder();
        }

        /// <summary>
        /// path → sepIndices → startSepNum → node → node: wraps the node in one new folder per pair of
        /// consecutive separators from startSepNum on, innermost first; e.g. "C:/a/b/f.xer" with separators
        /// 2, 4, 6 from 0 gives a ["C:/a/" a ["C:/a/b/" b [node]]].
        /// </summary>
        [Serializable]
        internal sealed class WrapFileInFolders : OptimizedClosures.FSharpFunc<string, IReadOnlyList<int>, int, IOpenedDatasetNode, IOpenedDatasetNode>
        {
            public FSharpRef<int> nextNodeId;

            internal WrapFileInFolders(FSharpRef<int> nextNodeId)
            {
                this.nextNodeId = nextNodeId;
            }

            public override IOpenedDatasetNode Invoke(string path, IReadOnlyList<int> sepIndices, int startSepNum, IOpenedDatasetNode node)
            {
                for (int i = sepIndices.Count - 1; i > startSepNum; i--)
                {
                    int start = sepIndices[i - 1];
                    int end = sepIndices[i];
                    int id = nextNodeId.contents;
                    nextNodeId.contents = id + 1;
                    node = new OpenedFolder(id, path.Substring(0, end + 1), path.Substring(start + 1, end - start - 1), new[] { node });
                }
                return node;
            }
        }

        [Serializable]
        internal sealed class WrapFolderInFolders : OptimizedClosures.FSharpFunc<string, IReadOnlyList<int>, int, IOpenedDatasetNode, IOpenedDatasetNode>
        {
            public FSharpRef<int> nextNodeId;

            internal WrapFolderInFolders(FSharpRef<int> nextNodeId)
            {
                this.nextNodeId = nextNodeId;
            }

            public override IOpenedDatasetNode Invoke(string normalizedPath, IReadOnlyList<int> sepIndices, int startSepNum, IOpenedDatasetNode node) =>
                new WrapFileInFolders(nextNodeId).Invoke(normalizedPath, sepIndices, startSepNum, node);
        }

        [Serializable]
        internal sealed class InsertFileFunc : OptimizedClosures.FSharpFunc<IReadOnlyCollection<int>, int, IOpenedDatasetNode, IOpenedDatasetNode>
        {
            public FSharpRef<int> nextNodeId;
            public string path;

            internal InsertFileFunc(FSharpRef<int> nextNodeId, string path)
            {
                this.nextNodeId = nextNodeId;
                this.path = path;
            }

            public override IOpenedDatasetNode Invoke(IReadOnlyCollection<int> sepIndices, int startSepNum, IOpenedDatasetNode node) =>
                new WrapFileInFolders(nextNodeId).Invoke(path, sepIndices.ToArray(), startSepNum, node);
        }

        /// <summary>
        /// Adds the XER file at path to the roots: into the root folder holding it, as the existing root
        /// file with that path, or else as a new root file; gives the file's node id and the new roots.
        /// </summary>
        [Serializable]
        internal sealed class RemoveFileFunc : FSharpFunc<IOpenedDatasetNode[], Tuple<int, IOpenedDatasetNode[]>>
        {
            public List<int> sepIndicesBuffer;
            public FSharpRef<int> nextNodeId;
            public string path;

            internal RemoveFileFunc(List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string path)
            {
                this.sepIndicesBuffer = sepIndicesBuffer;
                this.nextNodeId = nextNodeId;
                this.path = path;
            }

            public override Tuple<int, IOpenedDatasetNode[]> Invoke(IOpenedDatasetNode[] rootNodes)
            {
                for (int i = 0; i < rootNodes.Length; i++)
                {
                    if (rootNodes[i] is OpenedFolder folder && path.StartsWith(folder.path, StringComparison.OrdinalIgnoreCase))
                    {
                        setSepIndices(sepIndicesBuffer, path, folder.path.Length - 1, false);
                        var fileNodeId = new FSharpRef<int>(-1);
                        OpenedFolder newFolder = insertFile(nextNodeId, fileNodeId, folder, path, sepIndicesBuffer, 0);
                        if (ReferenceEquals(folder, newFolder))
                        {
                            return new Tuple<int, IOpenedDatasetNode[]>(fileNodeId.contents, rootNodes);
                        }
                        IOpenedDatasetNode[] array = ArrayModule.Copy(rootNodes);
                        array[i] = newFolder;
                        return new Tuple<int, IOpenedDatasetNode[]>(fileNodeId.contents, array);
                    }
                    if (rootNodes[i] is OpenedXerFile xerFile && string.Equals(xerFile.path, path, StringComparison.OrdinalIgnoreCase))
                    {
                        return new Tuple<int, IOpenedDatasetNode[]>(xerFile.id, rootNodes);
                    }
                }
                OpenedXerFile newFile = xerFileNode(nextNodeId, path, path);
                return new Tuple<int, IOpenedDatasetNode[]>(newFile.id, insertIntoOrderedArray<IOpenedDatasetNode>(FileNodeOrder.Instance, newFile, rootNodes));
            }
        }

        /// <summary>
        /// Adds the folder at path to the roots: inside the root folder that holds it, or as a new root
        /// folder that adopts the roots below it (each wrapped in the folders between); gives the folder's
        /// node id and the new roots.
        /// </summary>
        [Serializable]
        internal sealed class MoveFileFunc : FSharpFunc<IOpenedDatasetNode[], Tuple<int, IOpenedDatasetNode[]>>
        {
            public HashSet<int> movedNodeIds;
            public List<int> sepIndicesBuffer;
            public FSharpRef<int> nextNodeId;
            public string path;

            internal MoveFileFunc(HashSet<int> movedNodeIds, List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string path)
            {
                this.movedNodeIds = movedNodeIds;
                this.sepIndicesBuffer = sepIndicesBuffer;
                this.nextNodeId = nextNodeId;
                this.path = path;
            }

            public override Tuple<int, IOpenedDatasetNode[]> Invoke(IOpenedDatasetNode[] rootNodes)
            {
                string normalizedPath = normalize(path);
                for (int i = 0; i < rootNodes.Length; i++)
                {
                    if (rootNodes[i] is OpenedFolder folder && normalizedPath.StartsWith(folder.path, StringComparison.OrdinalIgnoreCase))
                    {
                        if (normalizedPath.Length == folder.path.Length)
                        {
                            return new Tuple<int, IOpenedDatasetNode[]>(folder.id, rootNodes);
                        }
                        setSepIndices(sepIndicesBuffer, normalizedPath, folder.path.Length - 1, true);
                        var folderNodeId = new FSharpRef<int>(-1);
                        OpenedFolder newFolder = insertFile_(nextNodeId, folderNodeId, folder, normalizedPath, sepIndicesBuffer, 0);
                        if (ReferenceEquals(folder, newFolder))
                        {
                            return new Tuple<int, IOpenedDatasetNode[]>(folderNodeId.contents, rootNodes);
                        }
                        IOpenedDatasetNode[] array = ArrayModule.Copy(rootNodes);
                        array[i] = newFolder;
                        return new Tuple<int, IOpenedDatasetNode[]>(folderNodeId.contents, array);
                    }
                }

                movedNodeIds.Clear();
                var adopted = new List<IOpenedDatasetNode>();
                foreach (IOpenedDatasetNode node in rootNodes)
                {
                    if (node is OpenedFolder f && f.path.StartsWith(normalizedPath, StringComparison.OrdinalIgnoreCase))
                    {
                        movedNodeIds.Add(f.id);
                        var renamed = new OpenedFolder(f.id, f.path, Path.GetFileName(Path.TrimEndingDirectorySeparator(f.path)), f.subNodes);
                        setSepIndices(sepIndicesBuffer, f.path, normalizedPath.Length - 1, true);
                        adopted.Add(new WrapFolderInFolders(nextNodeId).Invoke(f.path, sepIndicesBuffer, 0, renamed));
                    }
                    else if (node is OpenedXerFile x && x.path.StartsWith(normalizedPath, StringComparison.OrdinalIgnoreCase))
                    {
                        movedNodeIds.Add(x.id);
                        var renamed = new OpenedXerFile(x.id, x.path, Path.GetFileName(x.path), x.snapshots);
                        setSepIndices(sepIndicesBuffer, x.path, normalizedPath.Length - 1, false);
                        adopted.Add(new WrapFileInFolders(nextNodeId).Invoke(x.path, sepIndicesBuffer, 0, renamed));
                    }
                }
                IOpenedDatasetNode[] children = adopted.ToArray();
                ArrayModule.SortInPlaceWith(FolderSubNodeOrder.Instance, children);
                int id = nextNodeId.contents;
                nextNodeId.contents = id + 1;
                var newRoot = new OpenedFolder(id, normalizedPath, Path.TrimEndingDirectorySeparator(path), children);
                IOpenedDatasetNode[] kept = Array.FindAll(rootNodes, n => !movedNodeIds.Contains(n.Id));
                return new Tuple<int, IOpenedDatasetNode[]>(id, insertIntoOrderedArray<IOpenedDatasetNode>(FolderNodeOrder.Instance, newRoot, kept));
            }
        }

        /// <summary>The XER files in the folder and its subfolders.</summary>
        [Serializable]
        internal sealed class CollectFilesFunc
        {
            public string path;

            public CollectFilesFunc(string path)
            {
                this.path = path;
            }

            internal string[] Invoke()
            {
                string[] files = Directory.GetFiles(path, "*.xer", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                return files;
            }
        }

        [Serializable]
        internal sealed class HasId : FSharpFunc<IOpenedDatasetNode, bool>
        {
            public int id;

            internal HasId(int id)
            {
                this.id = id;
            }

            public override bool Invoke(IOpenedDatasetNode node) => node.Id == id;
        }

        [Serializable]
        internal sealed class IsNotRemovedSnapshot : FSharpFunc<int, bool>
        {
            public HashSet<int> removedIds;

            internal IsNotRemovedSnapshot(HashSet<int> removedIds)
            {
                this.removedIds = removedIds;
            }

            public override bool Invoke(int id) => !removedIds.Contains(id);
        }

        internal sealed partial class KeepUnremovedStorageError
        {
            public HashSet<int> removedIds;
        }

        /// <summary>
        /// Removes the node with the id (folder, XER file or snapshot) from below a root; every dropped id
        /// goes into removedIds. A folder emptied by the removal goes too; ValueNone drops the node itself.
        /// </summary>
        [Serializable]
        internal sealed class RemoveNestedNode : FSharpFunc<IOpenedDatasetNode, FSharpValueOption<IOpenedDatasetNode>>
        {
            public int id;
            public HashSet<int> removedIds;

            internal RemoveNestedNode(int id, HashSet<int> removedIds)
            {
                this.id = id;
                this.removedIds = removedIds;
            }

            public override FSharpValueOption<IOpenedDatasetNode> Invoke(IOpenedDatasetNode node)
            {
                if (node.Id == id)
                {
                    removeIds(removedIds, node);
                    return FSharpValueOption<IOpenedDatasetNode>.ValueNone;
                }
                if (node is OpenedFolder folder)
                {
                    IOpenedDatasetNode[] children = UtilFs.Collections.Array.choosev(this, folder.subNodes);
                    if (children.Length == folder.subNodes.Length && children.Zip(folder.subNodes, ReferenceEquals).All(same => same))
                    {
                        return FSharpValueOption<IOpenedDatasetNode>.NewValueSome(node);
                    }
                    if (children.Length == 0)
                    {
                        removedIds.Add(folder.id);
                        return FSharpValueOption<IOpenedDatasetNode>.ValueNone;
                    }
                    return FSharpValueOption<IOpenedDatasetNode>.NewValueSome(new OpenedFolder(folder.id, folder.path, folder.displayPath, children));
                }
                if (node is OpenedXerFile xerFile)
                {
                    int idx = Array.FindIndex(xerFile.snapshots, s => s.id == id);
                    if (idx == -1)
                    {
                        return FSharpValueOption<IOpenedDatasetNode>.NewValueSome(node);
                    }
                    removedIds.Add(id);
                    return FSharpValueOption<IOpenedDatasetNode>.NewValueSome(new OpenedXerFile(xerFile.id, xerFile.path, xerFile.displayPath, removeAt(idx, xerFile.snapshots)));
                }
                throw new Exception("impossible");
            }
        }

        [Serializable]
        internal sealed class RefreshXerFilesBody : FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>
        {
            public IReadOnlyCollection<Tuple<int, string>> xerFiles;
            public OpenProjectModel projectModel;

            internal RefreshXerFilesBody(IReadOnlyCollection<Tuple<int, string>> xerFiles, OpenProjectModel projectModel)
            {
                this.xerFiles = xerFiles;
                this.projectModel = projectModel;
            }

            public override TaskBuilder.Step<OpenProjectModel> Invoke(Unit unitVar) =>
                TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(LoadXers(xerFiles, projectModel));
        }

        [Serializable]
        internal sealed class RefreshAllXersBody : FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>
        {
            public OpenProjectModel projectModel;

            internal RefreshAllXersBody(OpenProjectModel projectModel)
            {
                this.projectModel = projectModel;
            }

            public override TaskBuilder.Step<OpenProjectModel> Invoke(Unit unitVar)
            {
                var xersToRefresh = new List<Tuple<int, string>>();
                foreach (IOpenedDatasetNode node in projectModel.rootNodes)
                {
                    getXerPaths(xersToRefresh, node);
                }
                return TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(refreshXerFiles(xersToRefresh, projectModel));
            }
        }

        /// <summary>
        /// Adds each path (a folder with the XER files in it, or a file) to the tree, queues the files for
        /// reading, records paths known from a stored set that are gone, then reads the files' projects.
        /// </summary>
        [Serializable]
        internal sealed class AddFilesAndFoldersBody : FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>
        {
            public ValueTuple<string, PathType>[] paths;
            public OpenProjectModel projectModel;

            internal AddFilesAndFoldersBody(ValueTuple<string, PathType>[] paths, OpenProjectModel projectModel)
            {
                this.paths = paths;
                this.projectModel = projectModel;
            }

            public override TaskBuilder.Step<OpenProjectModel> Invoke(Unit unitVar) =>
                TaskBuilder.Step<OpenProjectModel>.NewReturnFrom(addPaths(paths, projectModel));

            private static async Task<OpenProjectModel> addPaths(ValueTuple<string, PathType>[] paths, OpenProjectModel projectModel)
            {
                var nextNodeId = new FSharpRef<int>(projectModel.nextNodeId);
                var movedNodeIds = new HashSet<int>();
                var sepIndicesBuffer = new List<int>();
                var xersToRefresh = new List<Tuple<int, string>>();
                var storageErrorsToAdd = new List<Tuple<int, Tuple<string, string>>>();
                var rootNodes = new FSharpRef<IOpenedDatasetNode[]>(projectModel.rootNodes);
                foreach (var path in paths)
                {
                    await addPathToRootNodesAndUpdateStats(nextNodeId, movedNodeIds, sepIndicesBuffer, xersToRefresh, storageErrorsToAdd, rootNodes, path);
                }
                FSharpMap<int, Tuple<string, string>> storageErrors = storageErrorsToAdd.Aggregate(projectModel.storageErrors, addError);
                var model = new OpenProjectModel(rootNodes.contents, projectModel.inactiveNodes, nextNodeId.contents, storageErrors, projectModel.dataErrors,
                    projectModel.hasNameBeenEdited, projectModel.analysisSetName, projectModel.isBusy, projectModel.isQuickLoadRequested,
                    projectModel.processingMessage, projectModel.nodeStats, projectModel.storedDatasets, projectModel.selectedStoredDatasetIdx);
                return await refreshXerFiles(xersToRefresh, model);
            }
        }
    }
}
