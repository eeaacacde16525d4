/*
 * Keeps the tree of opened scheduling data (folders, exported project files and their snapshots)
 * as immutable arrays and answers questions about it. Small array helpers return new arrays, so
 * callers rebuild node lists rather than mutate them. Lookup helpers find folders, files or
 * snapshots by display path or id. getNodeStats walks the root nodes once through initInfo, using
 * shared counters and lists to total active snapshots and errors, collect removable ids and
 * suggest an analysis-set name. mergeNodes lines up stored snapshots with freshly read project
 * infos, keeps ids where they match and queues errors to add or clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Da.Shared;
using Microsoft.Collections.Extensions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Primavera;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Zero counts, empty id sets and the default name; the stats used before anything is opened.
        /// </summary>
        public static NodeStats emptySnapshotInfo => Da.ModuleData.DatasetManagement.emptySnapshotInfo;

        public static OpenProjectModel emptyOpenProjectModel => Da.ModuleData.DatasetManagement.emptyOpenProjectModel;

        /// <summary>
        /// Builds a new array one longer and puts the element last; the input array is left
        /// unchanged.
        /// </summary>
        private static TArr[] appendToArray<TArr>(TArr element, TArr[] array)
        {
            var newArray = new TArr[array.Length + 1];
            Array.Copy(array, newArray, array.Length);
            newArray[newArray.Length - 1] = element;
            return newArray;
        }

        /// <summary>
        /// idx may range from 0 to array.Length inclusive; anything outside makes Array.Copy throw.
        /// Elements from idx onward shift one place right, e.g. inserting x at 1 into [a,b] gives
        /// [a,x,b].
        /// </summary>
        private static TArr[] insertAt<TArr>(int idx, TArr element, TArr[] array)
        {
            var newArray = new TArr[array.Length + 1];
            Array.Copy(array, 0, newArray, 0, idx);
            newArray[idx] = element;
            Array.Copy(array, idx, newArray, idx + 1, array.Length - idx);

            return newArray;
        }

        /// <summary>
        /// The array must already be sorted by the curried comparer. Copying stops at the first
        /// item not less than the element, so the element lands before any equal items: inserting 3
        /// into [1,3,5] gives [1,3(new),3,5].
        /// </summary>
        private static TArr[] insertIntoOrderedArray<TArr>(FSharpFunc<TArr, FSharpFunc<TArr, int>> comparer,
            TArr element, TArr[] array)
        {
            var newArray = new TArr[array.Length + 1];
            var i = 0;
            while (i < array.Length && comparer.Invoke(array[i]).Invoke(element) < 0)
            {
                newArray[i] = array[i];
                i += 1;
            }

            newArray[i] = element;
            for (var j = i; j < array.Length; j++)
            {
                newArray[j + 1] = array[j];
            }

            return newArray;
        }

        /// <summary>
        /// Works on a shallow clone, so the caller's array keeps its old element.
        /// </summary>
        private static TArr[] replaceArrayElement<TArr>(int idx, TArr element, TArr[] array)
        {
            var copy = (TArr[])array.Clone();
            copy[idx] = element;

            return copy;
        }

        /// <summary>
        /// Returns the index of the first folder whose path matches ignoring case, or None (null)
        /// when nothing matches; XER files with the same path are skipped.
        /// </summary>
        private static FSharpOption<int> tryFindIndexOfFolderWithDisplayPath(
            ReadOnlySpan<char> displayPath,
            IOpenedDatasetNode[] nodes)
        {
            var i = 0;
            var res = -1;

            // Stops at the first match, so with duplicate paths the earliest index wins.
            while (i < nodes.Length && res == -1)
            {
                if (nodes[i] is OpenedFolder folder
                    && folder.displayPath.AsSpan().Equals(displayPath, StringComparison.OrdinalIgnoreCase))
                {
                    res = i;
                }

                i += 1;
            }
            if (res == -1)
            {
                return null;
            }

            return FSharpOption<int>.Some(res);
        }

        /// <summary>
        /// Same case-insensitive scan as the index lookup, but returns the folder itself; only
        /// folders can match.
        /// </summary>
        private static FSharpOption<OpenedFolder>
            tryPickFolderWithDisplayPath(
                ReadOnlySpan<char> displayPath,
                IOpenedDatasetNode[] nodes)
        {
            var i = 0;
            FSharpOption<OpenedFolder> res = null;

            while (i < nodes.Length && res == null)
            {
                if (nodes[i] is OpenedFolder folder
                        && folder.displayPath.AsSpan().Equals(displayPath, StringComparison.OrdinalIgnoreCase))
                {
                    res = FSharpOption<OpenedFolder>.Some(folder);
                }

                i += 1;
            }

            return res;
        }

        /// <summary>
        /// The file counterpart of the folder lookup: first OpenedXerFile with a matching path,
        /// ignoring case, or None.
        /// </summary>
        private static FSharpOption<OpenedXerFile> tryPickXerFileWithDisplayPath(ReadOnlySpan<char> displayPath, IOpenedDatasetNode[] nodes)
        {
            var i = 0;
            FSharpOption<OpenedXerFile> res = null;

            while (i < nodes.Length && res == null)
            {
                if (nodes[i] is OpenedXerFile xerFile
                    && xerFile.displayPath.AsSpan().Equals(displayPath, StringComparison.OrdinalIgnoreCase))
                {
                    res = FSharpOption<OpenedXerFile>.Some(xerFile);
                }

                i += 1;
            }

            return res;
        }

        /// <summary>
        /// Sort order for sibling nodes: every XER file comes before every folder, and nodes of the
        /// same kind are ordered by displayPath using string.CompareTo, which is culture-sensitive
        /// and case-sensitive. Any other node type compares as equal.
        /// </summary>
        private static int compareOpenedDatasetNodes(IOpenedDatasetNode node1, IOpenedDatasetNode node2)
        {
            switch (node1)
            {
                case OpenedFolder folder1:
                {
                    switch (node2)
                    {
                        case OpenedXerFile:
                            return 1;
                        case OpenedFolder folder2:
                            return folder1.displayPath.CompareTo(folder2.displayPath);
                    }

                    break;
                }
                case OpenedXerFile xerFile1:
                {
                    switch (node2)
                    {
                        case OpenedFolder:
                            return -1;
                        case OpenedXerFile xerFile2:
                            return xerFile1.displayPath.CompareTo(xerFile2.displayPath);
                    }

                    break;
                }
            }

            return 0;
        }

        /// <summary>
        /// Each root is searched for the id through tryFindSnapshot; the identity chooser given
        /// to tryPickv makes each root's result the candidate, so the first root that yields a
        /// snapshot decides.
        /// </summary>
        private static FSharpValueOption<OpenedSnapshot> tryGetSnapshot(int id, IOpenedDatasetNode[] rootNodes)
        {
            var snapshots = rootNodes.Select(node => tryFindSnapshot(id, node));
            return UtilFs.Collections.Seq.tryPickv(
                FuncConvert.FromFunc<FSharpValueOption<OpenedSnapshot>, FSharpValueOption<OpenedSnapshot>>(x => x),
                snapshots);
        }

        /// <summary>
        /// No strings give "". Only the first minLength characters are compared.
        /// </summary>
        private static string findCommonPrefix(IReadOnlyList<string> strs)
        {
            if (strs.Count == 0)
            {
                return "";
            }

            var minLength = strs[0].Length;
            for (var i = 1; i < strs.Count; i++)
            {
                minLength = Math.Min(minLength, strs[i].Length);
            }

            var first = strs[0];
            var pos = -1;
            var going = true;
            // pos ends on the last compared index. For "abc" and "abd" the mismatch at pos 2
            // clears going, giving "ab"; for "ab" and "abc" all of minLength matches and the
            // result is "ab"; a mismatch at pos 0 gives "". A single string is returned whole.
            while (going && pos < minLength - 1)
            {
                pos++;
                var current = first[pos];
                for (var i = 1; i < strs.Count; i++)
                {
                    going = going && strs[i][pos] == current;
                }
            }

            return going
                ? first.Substring(0, pos + 1)
                : first.Substring(0, Math.Max(0, pos));
        }

        /// <summary>
        /// Returns whether the node is removable and, if so, records its id. It also fills the
        /// shared counters and lists owned by getNodeStats. An inactive node skips its whole
        /// subtree, so nothing under it is counted.
        /// </summary>
        private static bool initInfo<TA, TB>(FSharpSet<int> inactiveIds, FSharpMap<int, TA> storageErrors,
                                             FSharpMap<int, TB> dataErrors, MultiValueDictionary<DateTime, int> activeIdsByDataDate,
                                             List<string> snapshotNames, List<int> removableNodes,
                                             FSharpRef<int> numActiveSnapshots, FSharpRef<int> numActiveNodesWithStorageErrors,
                                             FSharpRef<int> numActiveSnapshotsWithDataErrors, bool isRoot, IOpenedDatasetNode node)
        {
            bool v;
            if (node is OpenedFolder folder)
            {
                // An inactive root is still removable; an inactive child is not.
                if (inactiveIds.Contains(folder.id))
                {
                    v = isRoot;
                }
                else if (storageErrors.ContainsKey(folder.id))
                {
                    // A folder with a storage error counts once and is removable, and its children
                    // are not visited.
                    numActiveNodesWithStorageErrors.contents += 1;
                    v = true;
                }
                else
                {
                    // Count enumerates every child, so each child's side effects always run; a
                    // short-circuiting Any would leave counters incomplete.
                    var removableChildren =
                        folder.subNodes
                              .Select(child => initInfo(inactiveIds, storageErrors, dataErrors, activeIdsByDataDate,
                                  snapshotNames, removableNodes, numActiveSnapshots, numActiveNodesWithStorageErrors,
                                  numActiveSnapshotsWithDataErrors, false, child))
                              .Count(x => x);

                    // A non-root folder is removable when it is empty, or when every child is
                    // removable.
                    v = isRoot
                        || folder.subNodes.Length == 0
                        || removableChildren == folder.subNodes.Length;
                }
            }
            else if (node is OpenedXerFile xerFile)
            {
                if (inactiveIds.Contains(xerFile.id))
                {
                    v = isRoot;
                }
                else if (storageErrors.ContainsKey(xerFile.id))
                {
                    numActiveNodesWithStorageErrors.contents += 1;
                    v = true;
                }
                else
                {
                    // Only active snapshots of a healthy file add their name, data-date entry and
                    // count.
                    foreach (var snapshot in xerFile.snapshots)
                    {
                        if (inactiveIds.Contains(snapshot.id))
                        {
                            continue;
                        }

                        snapshotNames.Add(snapshot.info.ProjectName);
                        activeIdsByDataDate.Add(snapshot.info.DataDate, snapshot.id);
                        numActiveSnapshots.contents += 1;
                        // A snapshot with a storage error is removable and counted as such. Its
                        // data error, if any, is then not counted, so each snapshot adds to at
                        // most one error total.
                        if (storageErrors.ContainsKey(snapshot.id))
                        {
                            removableNodes.Add(snapshot.id);
                            numActiveNodesWithStorageErrors.contents += 1;
                        }
                        else if (dataErrors.ContainsKey(snapshot.id))
                        {
                            numActiveSnapshotsWithDataErrors.contents += 1;
                        }
                    }

                    // A non-root file is never removable here, even when all its snapshots are
                    // inactive.
                    v = isRoot;
                }
            }
            else
            {
                throw new Exception("impossible");
            }

            var res = v;

            // Every root reaches this point with res true, so each root id always ends up in
            // removableNodes.
            if (res)
            {
                removableNodes.Add(node.Id);
            }

            return res;
        }

        /// <summary>
        /// Runs initInfo over every root with shared accumulators, then turns them into a
        /// NodeStats. The FSharpRef counters let the recursive walk add to the same totals.
        /// </summary>
        private static NodeStats getNodeStats<TA, TB>(IOpenedDatasetNode[] roots,
                                                      FSharpSet<int> inactiveIds,
                                                      FSharpMap<int, TA> storageErrors,
                                                      FSharpMap<int, TB> dataErrors)
        {
            var numActiveSnapshots = new FSharpRef<int>(0);
            var numActiveNodesWithStorageErrors = new FSharpRef<int>(0);
            var numActiveSnapshotsWithDataErrors = new FSharpRef<int>(0);
            var idsByDataDate = new MultiValueDictionary<DateTime, int>();
            var snapshotNames = new List<string>();
            var removableNodes = new List<int>();
            var upperBound = roots.Length - 1;
            for (var i = 0; i <= upperBound; i++)
            {
                var node = roots[i];
                const bool isRoot = true;
                initInfo(inactiveIds, storageErrors, dataErrors,
                    idsByDataDate, snapshotNames, removableNodes,
                    numActiveSnapshots, numActiveNodesWithStorageErrors,
                    numActiveSnapshotsWithDataErrors, isRoot, node);
            }

            // The ids of active snapshots that share their data date with another active snapshot.
            var dataDate = new FSharpSet<int>(idsByDataDate.SelectMany(idsSharingDataDate));
            var commonPrefix = findCommonPrefix(snapshotNames);
            string newAnalysisSetName;
            var trimmedPrefix = "";
            // The prefix is cut back to its last allowed character (not whitespace, '_', '-' or '/'):
            // "Proj_ " becomes "Proj"; a prefix with no allowed character becomes "", which leads to
            // the fallback.
            if (isNonEmptyName(commonPrefix))
            {
                var lastAllowedIndex = SeqModule.TryFindIndexBack(
                    FuncConvert.FromFunc<char, bool>(isAllowedNameChar), commonPrefix);
                if (lastAllowedIndex != null)
                {
                    trimmedPrefix = commonPrefix.Substring(0, lastAllowedIndex.Value + 1);
                }
            }

            // With no usable prefix, the name "Current" is used when one of the active snapshot
            // names is exactly that, otherwise "[New Analysis Set]".
            if (string.Equals(trimmedPrefix, ""))
            {
                newAnalysisSetName = UtilFs.Option.getOrElse("[New Analysis Set]",
                    SeqModule.TryFind(FuncConvert.FromFunc<string, bool>(s => s == "Current"), snapshotNames));
            }
            else
            {
                newAnalysisSetName = trimmedPrefix;
            }

            return new(
                numActiveSnapshots.contents,
                numActiveNodesWithStorageErrors.contents,
                numActiveSnapshotsWithDataErrors.contents,
                dataDate,
                new FSharpSet<int>(removableNodes),
                newAnalysisSetName
            );
        }

        /// <summary>
        /// Short title and longer description attached as a storage error to a stored snapshot that
        /// has no matching fresh project.
        /// </summary>
        public static Tuple<string, string> snapshotNotFoundMsgs => Da.ModuleData.DatasetManagement.snapshotNotFoundMsgs;

        public static Tuple<string, string> fileNotFoundMsgs => Da.ModuleData.DatasetManagement.fileNotFoundMsgs;

        public static Tuple<string, string> folderNotFoundMsgs => Da.ModuleData.DatasetManagement.folderNotFoundMsgs;

        /// <summary>
        /// Both arrays must be sorted by compareProjectInfos, since this is a single two-pointer
        /// merge. mergeBuffer is cleared and reused, and its contents are copied out at the end.
        /// errorsToRemove and storageErrorsToAdd are only appended to, so they gather results
        /// across calls. Example with nextNodeId 10: existing [A(1), C(2)] and fresh [B, C],
        /// ordered A, B, C, give [A(1) flagged missing, B(10), C(2) with fresh info].
        /// </summary>
        private static OpenedSnapshot[] mergeNodes(OpenProjectModel projectModel, List<int> errorsToRemove, List<Tuple<int, Tuple<string, string>>> storageErrorsToAdd, List<OpenedSnapshot> mergeBuffer, FSharpRef<int> nextNodeId, OpenedSnapshot[] existing, ProjectInfo[] fresh)
        {
            mergeBuffer.Clear();
            var iExisting = 0;
            var iFresh = 0;
            while (iExisting < existing.Length || iFresh < fresh.Length)
            {
                // Fresh infos left after the stored ones run out are new snapshots, each taking
                // the next id.
                if (iExisting == existing.Length)
                {
                    // only new nodes left
                    for (var i = iFresh; i < fresh.Length; i++)
                    {
                        mergeBuffer.Add(new OpenedSnapshot(nextNodeId.contents, fresh[i]));
                        nextNodeId.contents += 1;
                    }

                    iFresh = fresh.Length;
                }
                else if (iFresh == fresh.Length)
                {
                    // only old nodes left
                    for (var i = iExisting; i < existing.Length; i++)
                    {
                        mergeBuffer.Add(existing[i]);
                        storageErrorsToAdd.Add(new Tuple<int, Tuple<string, string>>(existing[i].id, snapshotNotFoundMsgs));
                    }

                    iExisting = existing.Length;
                }
                else
                {
                    var existingNode = existing[iExisting];
                    var freshNode = fresh[iFresh];
                    var res = compareProjectInfos(existingNode.info, freshNode);
                    // A stored snapshot ranks before the current fresh one, so it has no fresh
                    // match and is kept with its old info and an error.
                    if (res < 0)
                    {
                        mergeBuffer.Add(existingNode);
                        storageErrorsToAdd.Add(new Tuple<int, Tuple<string, string>>(existingNode.id,
                            snapshotNotFoundMsgs));
                        iExisting = iExisting + 1;
                    }
                    else if (res == 0)
                    {
                        // A match keeps the stored id but takes the fresh info. Any earlier
                        // storage or data error on that id is queued for removal.
                        mergeBuffer.Add(new OpenedSnapshot(existingNode.id, freshNode));
                        if (projectModel.storageErrors.ContainsKey(existingNode.id)
                            || projectModel.dataErrors.ContainsKey(existingNode.id))
                        {
                            errorsToRemove.Add(existingNode.id);
                        }

                        iExisting = iExisting + 1;
                        iFresh = iFresh + 1;
                    }
                    else
                    {
                        // The fresh info ranks first and is unmatched, so it becomes a new
                        // snapshot with a newly allocated id.
                        mergeBuffer.Add(new OpenedSnapshot(nextNodeId.contents, freshNode));
                        nextNodeId.contents += 1;
                        iFresh = iFresh + 1;
                    }
                }
            }

            return mergeBuffer.ToArray();
        }

        /// <summary>
        /// Fills the array from the end so the result keeps push order: after pushing a, b, c,
        /// popping 3 gives [a, b, c]. The stack must hold at least n items, because Stack.Pop
        /// throws when empty.
        /// </summary>
        private static IOpenedDatasetNode[] popNodes(Stack<IOpenedDatasetNode> tempNodeStack, int n)
        {
            var nodes = new IOpenedDatasetNode[n];
            var upperBound = n - 1;

            for (var i = upperBound; i >= 0; i--)
            {
                nodes[i] = tempNodeStack.Pop();
            }

            return nodes;
        }

        /// <summary>
        /// Pops n items without keeping them; it throws the same way if fewer than n are on the
        /// stack.
        /// </summary>
        private static void discardNodes(Stack<IOpenedDatasetNode> tempNodeStack, int n)
        {
            var upperBound = n - 1;

            for (var i = upperBound; i >= 0; i--)
            {
                tempNodeStack.Pop();
            }
        }
    }
}
