/*
 * Inserts opened file paths into a project's tree of folder and schedule-file nodes and returns an
 * updated copy of the project model. The batch method passes one node-id counter, a reused
 * separator buffer and lists of files to refresh and storage errors through each path insertion,
 * then hands the new model to the refresh step. At root level a path either descends into a
 * matching folder, reuses an existing file node, or becomes a new file node in sorted position.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Da.Shared;

namespace Da
{
    public static partial class DatasetManagement
    {
        static async Task<OpenProjectModel> AddPathsToExistingOpenedFluarcsProjectModelAsync((string, PathType)[] paths,
                                                                                          OpenProjectModel projModel)
        {
            // An empty batch returns the same model instance and skips the refresh.
            if (paths.Length == 0)
                return projModel;

            // The counter is passed by ref through every insertion so ids stay unique across the
            // batch, and the final value is stored back as NextNodeId.
            var nextNodeId = projModel.NextNodeId;
            var movedNodeIds = new HashSet<int>();
            var sepIndicesBuffer = new List<int>();
            var xersToRefresh = new List<Tuple<int, string>>();
            var storageErrorsToAdd = new List<Tuple<int, Tuple<string, string>>>();
            var rootNodes = projModel.RootNodes;

            foreach (var path in paths)
                AddPathToOpenedDatasetTree(path, ref nextNodeId, movedNodeIds, sepIndicesBuffer, xersToRefresh,
                                           storageErrorsToAdd, ref rootNodes);

            // Collected errors are folded into the existing collection one at a time, in the order
            // they were collected.
            var storageErrors = storageErrorsToAdd.Aggregate(projModel.StorageErrors, AddStorageError);
            // The refresh receives a copy carrying the new roots, counter and errors, and the
            // incoming model is not changed.
            return await refreshXerFiles(xersToRefresh, projModel with
                                                        {
                                                            RootNodes = rootNodes,
                                                            NextNodeId = nextNodeId,
                                                            StorageErrors = storageErrors
                                                        });
        }

        /// <summary>
        /// Wraps the node into folders for every pair of separators following startSepNum, innermost folder first.
        /// </summary>
        static IOpenedDatasetNode InsertRangeIntoOpenedDatasetTree(ref int nextNodeId, string path,
                                                                   IReadOnlyCollection<int> sepIndices, int startSepNum,
                                                                   IOpenedDatasetNode node)
        {
            // With no separator after the start there is no folder to create, so the node is
            // returned as is.
            if (startSepNum == sepIndices.Count - 1)
                return node;

            // Consecutive separators are paired and reversed so the deepest folder wraps first.
            // For "C:/a/b/f.xer" with separators 2, 4, 6 and start 0, pair (4,6) makes folder "b"
            // at "C:/a/b/", then (2,4) wraps it in "a" at "C:/a/", so the inner folder gets the
            // lower id.
            var bounds = sepIndices.Skip(startSepNum).Zip(sepIndices.Skip(startSepNum + 1)).Reverse();
            foreach (var (start, end) in bounds)
                node = new OpenedFolder(nextNodeId++, path.Substring(0, end + 1),
                                        path.Substring(start + 1, end - start - 1),
                                        new[] { node });
            return node;
        }

        static (int, IOpenedDatasetNode[]) InsertPathIntoOpenedDatasetRootTreeNodes(List<int> sepIndicesBuffer,
                                                                                    ref int nextNodeId,
                                                                                    string path,
                                                                                    IOpenedDatasetNode[] rootNodes)
        {
            // The first root whose folder path prefixes the path, or whose file path equals it, is
            // chosen, and other node kinds never match.
            var idx = Array.FindIndex(rootNodes, node => node switch
                                                         {
                                                             OpenedFolder folder => path.StartsWith(folder.NormalizedPath),
                                                             OpenedXerFile xerFile => string.Equals(path, xerFile.FilePath),
                                                             _ => false
                                                         });
            if (idx != -1)
            {
                switch (rootNodes[idx])
                {
                    case OpenedFolder rootFolder:
                        // The search starts at the root folder path's last character, so only the
                        // part below that folder is scanned.
                        FindSeparatorIndices(sepIndicesBuffer, path, rootFolder.NormalizedPath.Length - 1, false);
                        var addedNodeId = -1;
                        var addedNode = ExpandRelatedFoldersAlongPath(ref nextNodeId, ref addedNodeId, rootFolder, path,
                                                                      sepIndicesBuffer, 0);

                        // The same reference means nothing was added. Otherwise the array is
                        // copied before the replacement rather than written in place.
                        if (ReferenceEquals(rootFolder, addedNode)) return (addedNodeId, rootNodes);
                        var array = rootNodes.ToArray();
                        array[idx] = addedNode;
                        return (addedNodeId, array);

                    case OpenedXerFile xerFile:
                        return (xerFile.NodeId, rootNodes);
                }
            }

            // With no matching root, the whole path becomes a new root file node placed in order
            // by compareOpenedDatasetNodes.
            var newRootNode = CreateOpenedXerFile(ref nextNodeId, path, path);
            return (newRootNode.NodeId,
                    insertIntoOrderedArray<IOpenedDatasetNode>(compareOpenedDatasetNodes, newRootNode, rootNodes));
        }
    }
}
