/*
 * Merges parsed XER files into an open project model, and turns one imported path into root-node
 * changes. LoadXers parses the files on a background thread and runs removeMissingFiles over each
 * root node with shared collector lists and a shared id counter. It then filters the model's
 * node-id set and error maps against what those calls collected, and rebuilds the stats and the
 * model. addPathToRootNodesAndUpdateStats classifies a path as missing, folder or file, and
 * threads the root-node array through curried node functions. PathType is the three-case tag that
 * says what a path was last known to be.
 */
using System.Collections.Concurrent;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Da
{
    public static partial class DatasetManagement
    {
        public static async Task<OpenProjectModel> LoadXers(
            IReadOnlyCollection<Tuple<int, string>> xerFiles,
            OpenProjectModel projectModel
        )
        {
            // Parsing runs through Task.Run so the caller's thread is not blocked. The result is
            // shared by every removeMissingFiles call below.
            var projectInfos = await Task.Run(() => parseXerFiles(xerFiles));

            // A mutable reference, so each per-node call can advance the same counter. Its final
            // contents become the returned model's nextNodeId.
            var nextNodeId = new FSharpRef<int>(projectModel.nextNodeId);
            // These collectors and the stack are shared by all root-node calls. They are read only
            // after every root has been processed.
            var droppedNodeIds = new List<int>();
            var refreshedNodeIds = new List<int>();
            var storageErrorsToAdd = new List<Tuple<int, Tuple<string, string>>>();
            var openedSnapshots = new List<OpenedSnapshot>();
            var nodeStack = new Stack<IOpenedDatasetNode>();

            IOpenedDatasetNode[] rootNodes = projectModel.rootNodes
                .Select(node => removeMissingFiles(
                    projectModel, projectInfos, droppedNodeIds, refreshedNodeIds,
                    storageErrorsToAdd, openedSnapshots, nodeStack, nextNodeId, node))
                .ToArray();
            // Ids from inactiveNodes survive only if isKept accepts them against droppedNodeIds.
            // The result is passed on as enabledNodeIds.
            FSharpSet<int> enabledNodeIds =
                SetModule.Filter(FuncConvert.FromFunc<int, bool>(id => isKept(droppedNodeIds, id)), projectModel.inactiveNodes);
            // The old storage errors are first filtered by the dropped and refreshed id lists.
            // Each newly collected error is then folded on top with addError.
            FSharpMap<int, Tuple<string, string>> storageErrors = storageErrorsToAdd.Aggregate(
                MapModule.Filter(FuncConvert.FromFunc<int, Tuple<string, string>, bool>((id, _) => isErrorKept(droppedNodeIds, refreshedNodeIds, id)), projectModel.storageErrors),
                addError);
            FSharpMap<int, Tuple<string, string>> dateErrors =
                MapModule.Filter(FuncConvert.FromFunc<int, Tuple<string, string>, bool>((id, _) => isErrorKept(droppedNodeIds, refreshedNodeIds, id)), projectModel.dataErrors);
            NodeStats nodeStats = getNodeStats(rootNodes, enabledNodeIds, storageErrors, dateErrors);

            return new OpenProjectModel(
                rootNodes,
                enabledNodeIds,
                nextNodeId.contents,
                storageErrors,
                dateErrors,
                projectModel.hasNameBeenEdited,
                projectModel.hasNameBeenEdited ? projectModel.analysisSetName : nodeStats.nameSuggestion,
                projectModel.isBusy,
                projectModel.isQuickLoadRequested,
                projectModel.processingMessage,
                nodeStats,
                projectModel.storedDatasets,
                projectModel.selectedStoredDatasetIdx
            );
        }

        private static async Task addPathToRootNodesAndUpdateStats(
            FSharpRef<int> nextNodeId,
            HashSet<int> movedNodeIds,
            List<int> sepIndicesBuffer,
            List<Tuple<int, string>> xersToRefresh,
            List<Tuple<int, Tuple<string, string>>> storageErrorsToAdd,
            FSharpRef<IOpenedDatasetNode[]> rootNodes,
            (string path, PathType pathType) pathEntry
        )
        {
            var (path, pathType) = pathEntry;
            // Three states: null means the path could not be found or its attributes could not be
            // read, true means a directory, and false means a file.
            bool? isPathDir;
            try
            {
                isPathDir = Directory.Exists(path) || File.Exists(path)
                    ? (File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory
                    : (bool?)null;
            }
            catch (Exception)
            {
                // Any failure while reading attributes makes the path count as missing, handled by
                // the null case below.
                isPathDir = null;
            }
            // Applies removeFile to the current roots, stores the returned array, and queues the
            // returned id with the file path in xersToRefresh.
            void checkErrorsInSubFilesAndAddRootNode(string filePath)
            {
                var addRootNodeResult = removeFile(sepIndicesBuffer, nextNodeId, filePath)
                    .Invoke(rootNodes.contents);
                int nextId = addRootNodeResult.Item1;
                IOpenedDatasetNode[] rootNodes_ = addRootNodeResult.Item2;
                xersToRefresh.Add(new(nextId, filePath));
                rootNodes.contents = rootNodes_;
            }
            switch (isPathDir)
            {
                case null:
                    // A missing path of unknown kind only gets logged; no node or error is added.
                    if (pathType.IsUnknown)
                    {
                        Log.Verbose("Trying to import non-existent path {path} with Unkown path type", path);
                        break;
                    }
                    bool isKnownAsFile = pathType.Equals(PathType.KnownAsFile,
                        LanguagePrimitives.GenericEqualityComparer);
                    // For any tag other than KnownAsFile, such as KnownAsFolder, moveFile is used.
                    // The returned id then gets the matching not-found messages as a storage
                    // error.
                    var tuple = isKnownAsFile
                        ? removeFile(sepIndicesBuffer, nextNodeId, path)
                            .Invoke(rootNodes.contents)
                        : moveFile(movedNodeIds, sepIndicesBuffer, nextNodeId, path)
                            .Invoke(rootNodes.contents);
                    int nextId = tuple.Item1;
                    var rootNodes_ = tuple.Item2;
                    storageErrorsToAdd.Add(new(nextId, isKnownAsFile ? fileNotFoundMsgs : folderNotFoundMsgs));
                    rootNodes.contents = rootNodes_;
                    break;
                case true:
                    // Files under the folder are collected before the folder's own node change is
                    // applied. Each file then goes through the local function, one at a time and
                    // in order.
                    string[] subPaths = await mkCollectFiles(path);
                    rootNodes.contents = moveFile(movedNodeIds, sepIndicesBuffer, nextNodeId, path)
                        .Invoke(rootNodes.contents).Item2;
                    foreach (string subpath in subPaths)
                    {
                        checkErrorsInSubFilesAndAddRootNode(subpath);
                    }
                    break;
                case false:
                    checkErrorsInSubFilesAndAddRootNode(path);

                    break;
            }
        }

        [Serializable]
        public sealed class PathType :
            IEquatable<PathType>, IStructuralEquatable, IComparable<PathType>, IComparable, IStructuralComparable
        {
            private readonly int tag;
            private static readonly PathType unknown = new PathType(0);
            private static readonly PathType knownAsFolder = new PathType(1);
            private static readonly PathType knownAsFile = new PathType(2);

            internal PathType(int tag)
            {
                this.tag = tag;
            }

            public static PathType Unknown => unknown;
            public bool IsUnknown => Tag == 0;
            public static PathType KnownAsFolder => knownAsFolder;
            public bool IsKnownAsFolder => Tag == 1;
            public static PathType KnownAsFile => knownAsFile;
            public bool IsKnownAsFile => Tag == 2;
            public int Tag => tag;

            /// <summary>
            /// Any tag other than 0 or 1 prints as "KnownAsFile".
            /// </summary>
            public override string ToString() => tag switch
            {
                0 => "Unknown",
                1 => "KnownAsFolder",
                _ => "KnownAsFile",
            };

            /// <summary>
            /// A null argument sorts first. Otherwise the sign of the tag difference gives the
            /// order; for example, KnownAsFile compared with Unknown gives 2 - 0 = 2.
            /// </summary>
            public int CompareTo(PathType obj) => obj is null ? 1 : tag - obj.tag;

            public int CompareTo(object obj) => CompareTo((PathType)obj);

            public int CompareTo(object obj, IComparer comp) => CompareTo((PathType)obj);

            /// <summary>
            /// The tag itself is the hash, so equal cases hash equally and the comparer is ignored.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => tag;

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            public bool Equals(object obj, IEqualityComparer comp) => obj is PathType other && tag == other.tag;

            public bool Equals(PathType obj) => obj is not null && tag == obj.tag;

            public override bool Equals(object obj) => obj is PathType other && Equals(other);
        }
    }
}
