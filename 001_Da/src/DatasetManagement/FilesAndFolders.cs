/*
 * Keeps the opened-dataset tree of folders, XER files and their snapshots up to date as immutable
 * values. Nodes are never edited in place, so each change rebuilds only the path from the changed
 * node up to its root. Wherever nothing changed, the same object is returned, and callers detect
 * this with a reference comparison. New node ids come from a shared FSharpRef counter that each
 * creating method advances. Insert methods walk a path one separator segment at a time, refresh
 * methods merge freshly parsed project infos into existing files and queue error and snapshot
 * changes into caller-owned lists, and removal and snapshot collection walk the tree recursively.
 */
using Da.Shared;
using FSharp.Control.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using Primavera;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UtilFs;
using static UtilFs.General;

namespace Da
{
    public static partial class DatasetManagement
    {
        /// <summary>
        /// Rebuilds a subtree after a reparse and returns the same node instance when nothing below
        /// it changed, so unchanged branches keep their identity. The lists passed in are filled as
        /// a side effect, for the caller to apply to the model afterwards.
        /// </summary>
        internal static IOpenedDatasetNode removeMissingFiles(OpenProjectModel projectModel, Dictionary<int, FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError>> parsedFiles, List<int> snapshotsToRemove, List<int> errorsToRemove, List<Tuple<int, Tuple<string, string>>> storageErrorsToAdd, List<OpenedSnapshot> mergeBuffer, Stack<IOpenedDatasetNode> tempNodeStack, FSharpRef<int> nextNodeId, IOpenedDatasetNode node)
        {
            if (node is OpenedFolder folder)
            {
                // Becomes true once any child comes back as a different object; only then is a new
                // folder allocated.
                bool flag = false;
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                for (int i = 0; i < subNodes.Length; i++)
                {
                    IOpenedDatasetNode node2 = subNodes[i];
                    IOpenedDatasetNode node3 = removeMissingFiles(projectModel, parsedFiles, snapshotsToRemove, errorsToRemove, storageErrorsToAdd, mergeBuffer, tempNodeStack, nextNodeId, node2);
                    // Each child result is pushed onto the shared stack, and this folder later
                    // takes back exactly subNodes.Length entries. Each nested call pushes and pops
                    // its own count before returning, so the stack stays balanced across the
                    // recursion.
                    tempNodeStack.Push(node3);
                    bool flag2 = flag;
                    if (!flag2)
                    {
                        // This is a reference check, not structural equality, so a rebuilt node
                        // with equal contents still counts as a change.
                        flag2 = !FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode>.InvokeFast<bool>(General.isSameObject<IOpenedDatasetNode>(), node2, node3);
                    }
                    flag = flag2;
                }
                if (flag)
                {
                    // The folder keeps its id and paths and gets a new child array taken from the
                    // top of the stack.
                    return new OpenedFolder(folder.id, folder.path, folder.displayPath, popNodes(tempNodeStack, folder.subNodes.Length));
                }
                // Nothing changed, so the pushed results are dropped and the stack returns to its
                // height before this folder.
                discardNodes(tempNodeStack, folder.subNodes.Length);
                return node;
            }
            // Only folders and XER files are expected in the tree; any other node type raises.
            if (!(node is OpenedXerFile xerFile))
            {
                throw new Exception("impossible");
            }
            return removeMissingFiles_(projectModel, parsedFiles, snapshotsToRemove, errorsToRemove, storageErrorsToAdd, mergeBuffer, node, xerFile, nextNodeId, null);
        }

        /// <summary>
        /// Applies one file's parse result. Files absent from parsedFiles are left as they were. A
        /// failed parse becomes a storage error and drops all the file's snapshots. A successful
        /// parse clears any earlier error for the file and merges the sorted project infos into the
        /// existing snapshots through mergeNodes.
        /// </summary>
        internal static IOpenedDatasetNode removeMissingFiles_(OpenProjectModel projectModel, Dictionary<int, FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError>> parsedFiles, List<int> snapshotsToRemove, List<int> errorsToRemove, List<Tuple<int, Tuple<string, string>>> storageErrorsToAdd, List<OpenedSnapshot> mergeBuffer, IOpenedDatasetNode node, OpenedXerFile xerFile, FSharpRef<int> nextNodeId, Unit unitVar)
        {
            int fileId = xerFile.id;
            FSharpValueOption<FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError>> fSharpValueOption = General.__na0737b51f2201b12c048cd47<int, FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError>>(parsedFiles, fileId);
            // Tag 0 is the empty value option, meaning this file was not parsed in this round, so
            // it is kept untouched.
            if (fSharpValueOption.Tag == 0)
            {
                return node;
            }
            FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError> value = fSharpValueOption.Item;
            // Tag 1 is the Error case of the F# result.
            if (value.Tag == 1)
            {
                XerParser.ParseProjectInfosError errorValue = value.ErrorValue;
                Tuple<string, string> item;
                // Any error that is not Unknown is cast to FileNotFound, so the cast relies on
                // these being the only two cases.
                if (errorValue is XerParser.ParseProjectInfosError.Unknown)
                {
                    XerParser.ParseProjectInfosError.Unknown unknown = (XerParser.ParseProjectInfosError.Unknown)errorValue;
                    Exception item2 = unknown.Item;
                    // The stored pair is a short title plus the exception's message, kept per file
                    // id.
                    item = new Tuple<string, string>("Couldn't read file", item2.Message);
                }
                else
                {
                    XerParser.ParseProjectInfosError.FileNotFound fileNotFound = (XerParser.ParseProjectInfosError.FileNotFound)errorValue;
                    FileNotFoundException item3 = fileNotFound.Item;
                    item = new Tuple<string, string>("File not found", item3.Message);
                }
                Tuple<string, string> errInfo = item;
                storageErrorsToAdd.Add(new Tuple<int, Tuple<string, string>>(xerFile.id, errInfo));
                OpenedSnapshot[] snapshots = xerFile.snapshots;
                for (int i = 0; i < snapshots.Length; i++)
                {
                    OpenedSnapshot openedSnapshot = snapshots[i];
                    // Every snapshot id of the failed file is queued for removal from the model.
                    snapshotsToRemove.Add(openedSnapshot.id);
                }
                // With no snapshots to drop, the original node is returned so the parent sees no
                // change.
                if (xerFile.snapshots.Length == 0)
                {
                    return node;
                }
                return new OpenedXerFile(xerFile.id, xerFile.path, xerFile.displayPath, new OpenedSnapshot[0]);
            }
            ProjectInfo[] value2 = value.ResultValue;
            // A file that parses again no longer needs its earlier storage or data error, so its
            // id is queued for removal.
            if (projectModel.storageErrors.ContainsKey(xerFile.id) || projectModel.dataErrors.ContainsKey(xerFile.id))
            {
                errorsToRemove.Add(xerFile.id);
            }
            // The infos are sorted in place with ProjectInfoComparison before merging, so
            // mergeNodes receives them in that order alongside the existing snapshots.
            ArrayModule.SortInPlaceWith<ProjectInfo>(ProjectInfoComparison.Instance, value2);
            // A new file node is built here even if the merge leaves the snapshots as they were,
            // so parent folders are rebuilt too.
            return new OpenedXerFile(xerFile.id, xerFile.path, xerFile.displayPath, mergeNodes(projectModel, errorsToRemove, storageErrorsToAdd, mergeBuffer, nextNodeId, xerFile.snapshots, value2));
        }

        /// <summary>
        /// Async entry point; parsing and the model update happen in RefreshXerFilesBody, which
        /// receives the (id, path) pairs and the model.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static Task<OpenProjectModel> refreshXerFiles(IReadOnlyCollection<Tuple<int, string>> xerFiles, OpenProjectModel projectModel)
        {
            return TaskBuilder.run<OpenProjectModel>((FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>)new DatasetManagement.RefreshXerFilesBody(xerFiles, projectModel));
        }

        /// <summary>
        /// These properties read values held in Da.ModuleData.DatasetManagement; only
        /// altDirectorySeparatorChar can also be assigned.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static string directorySeparatorString
        {
            get
            {
                return Da.ModuleData.DatasetManagement.directorySeparatorString;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static char directorySeparatorChar
        {
            get
            {
                return Da.ModuleData.DatasetManagement.directorySeparatorChar;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static char altDirectorySeparatorChar
        {
            get
            {
                return Da.ModuleData.DatasetManagement.altDirectorySeparatorChar;
            }
            set
            {
                Da.ModuleData.DatasetManagement.altDirectorySeparatorChar = value;
            }
        }

        [CompilationMapping(SourceConstructFlags.Value)]
        internal static char[] pathSepChars
        {
            get
            {
                return Da.ModuleData.DatasetManagement.pathSepChars;
            }
        }

        /// <summary>
        /// Ensures a folder path ends with a separator. For example, "C:\data" becomes "C:\data"
        /// plus directorySeparatorString, while "C:\data\" is returned as is. The check uses Path's
        /// separator constants, but the appended text comes from the module value.
        /// </summary>
        internal static string normalize(string folderPath)
        {
            if (folderPath.EndsWith(Path.DirectorySeparatorChar) || folderPath.EndsWith(Path.AltDirectorySeparatorChar))
            {
                return folderPath;
            }
            return folderPath + directorySeparatorString;
        }

        /// <summary>
        /// Shows a multi-select open dialog limited to *.xer files. It returns Some with the chosen
        /// paths only when the dialog is confirmed with at least one file; otherwise it returns
        /// null, which is None for an F# option.
        /// </summary>
        internal static FSharpOption<string[]> tryOpenDialogForXerFiles(Unit unitVar0)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.DefaultExt = ".xer";
            openFileDialog.Filter = "XER files|*.xer";
            OpenFileDialog openFileDialog2 = openFileDialog;
            bool? flag = openFileDialog2.ShowDialog();
            if (flag.HasValue && flag.Value && openFileDialog2.FileNames.Length > 0)
            {
                return FSharpOption<string[]>.Some(openFileDialog2.FileNames);
            }
            return null;
        }

        /// <summary>
        /// Takes the current counter value as the new id and then advances it; for example,
        /// contents 7 gives a node with id 7 and leaves 8. The file starts with no snapshots.
        /// </summary>
        internal static OpenedXerFile xerFileNode(FSharpRef<int> nextNodeId, string path, string displayPath)
        {
            int key = nextNodeId.contents;
            nextNodeId.contents = nextNodeId.contents + 1;
            return new OpenedXerFile(key, path, displayPath, new OpenedSnapshot[0]);
        }

        /// <summary>
        /// Fills the buffer with the index of every path separator from startSepIdx onward; for
        /// example, "C:\p\q\" with startSepIdx 2 gives 2, 4, 6. With ignoreTrailingSep, a separator
        /// at the very end is dropped, leaving 2, 4, so the last entry marks the start of the final
        /// name.
        /// </summary>
        internal static void setSepIndices(List<int> sepIndicesBuffer, string path, int startSepIdx, bool ignoreTrailingSep)
        {
            sepIndicesBuffer.Clear();
            if (startSepIdx >= 0)
            {
                int i = startSepIdx;
                while (i >= 0)
                {
                    sepIndicesBuffer.Add(i);
                    i = path.IndexOfAny(pathSepChars, i + 1);
                }
            }
            // This check reads the last buffered index, so it needs at least one entry, which a
            // non-negative startSepIdx provides.
            if (ignoreTrailingSep && sepIndicesBuffer[sepIndicesBuffer.Count - 1] == path.Length - 1)
            {
                sepIndicesBuffer.RemoveAt(sepIndicesBuffer.Count - 1);
                return;
            }
        }

        /// <summary>
        /// These factories only capture their arguments in function objects; the tree work runs in
        /// those classes when the returned functions are invoked.
        /// </summary>
        internal static FSharpFunc<IReadOnlyCollection<int>, FSharpFunc<int, FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode>>> mkInsertFile(FSharpRef<int> nextNodeId, string path)
        {
            return new DatasetManagement.InsertFileFunc(nextNodeId, path);
        }

        internal static FSharpFunc<IOpenedDatasetNode[], Tuple<int, IOpenedDatasetNode[]>> removeFile(List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string path)
        {
            return new DatasetManagement.RemoveFileFunc(sepIndicesBuffer, nextNodeId, path);
        }

        /// <summary>
        /// moveFile additionally captures movedNodeIds, a set it shares with the caller.
        /// </summary>
        internal static FSharpFunc<IOpenedDatasetNode[], Tuple<int, IOpenedDatasetNode[]>> moveFile(HashSet<int> movedNodeIds, List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string path)
        {
            return new DatasetManagement.MoveFileFunc(movedNodeIds, sepIndicesBuffer, nextNodeId, path);
        }

        /// <summary>
        /// Runs the file collection for one path on the thread pool and returns a task of the
        /// resulting string array.
        /// </summary>
        internal static Task<string[]> mkCollectFiles(string path)
        {
            return Task.Run(new Func<string[]>(new CollectFilesFunc(path).Invoke));
        }

        /// <summary>
        /// Inserts an XER file at path below folder, descending one folder segment per call.
        /// sepIndices holds the separator positions of path, and startSepNum picks the one that
        /// begins the current segment. For "C:\p\q\f.xer" with 2, 4, 6 and startSepNum 0, the
        /// segment is "p", and at startSepNum 2 the remaining text "f.xer" is the file name. The id
        /// of the new or existing file is written to fileNodeId.
        /// </summary>
        internal static OpenedFolder insertFile(FSharpRef<int> nextNodeId, FSharpRef<int> fileNodeId, OpenedFolder folder, string path, IReadOnlyList<int> sepIndices, int startSepNum)
        {
            // More than one separator left means the current segment is a folder name rather than
            // the file name.
            if (startSepNum < sepIndices.Count - 1)
            {
                int startIndex = sepIndices[startSepNum] + 1;
                string text = path;
                int startIndex2 = startIndex;
                // The segment runs up to, but not including, the next separator.
                int length = sepIndices[startSepNum + 1] - startIndex;
                ReadOnlySpan<char> item = text.AsSpan(startIndex2, length);
                FSharpOption<int> fSharpOption = tryFindIndexOfFolderWithDisplayPath(item, folder.subNodes);
                if (fSharpOption == null)
                {
                    // With no matching folder, the file node is built first, named after the text
                    // following the last separator. WrapFileInFolders then wraps it in new folders
                    // for the missing segments, drawing ids from the same counter.
                    OpenedXerFile openedXerFile = xerFileNode(nextNodeId, path, path.Substring(sepIndices[sepIndices.Count - 1] + 1));
                    fileNodeId.contents = openedXerFile.id;
                    IOpenedDatasetNode openedDatasetNode = FSharpFunc<string, IReadOnlyList<int>>.InvokeFast<int, IOpenedDatasetNode, IOpenedDatasetNode>((FSharpFunc<string, FSharpFunc<IReadOnlyList<int>, FSharpFunc<int, FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode>>>>)new DatasetManagement.WrapFileInFolders(nextNodeId), path, sepIndices, startSepNum, (IOpenedDatasetNode)openedXerFile);
                    // The new branch is placed among its siblings at the position FileSubNodeOrder
                    // gives.
                    return new OpenedFolder(folder.id, folder.path, folder.displayPath, insertIntoOrderedArray<IOpenedDatasetNode>(DatasetManagement.FileSubNodeOrder.Instance, openedDatasetNode, folder.subNodes));
                }
                FSharpOption<int> fSharpOption2 = fSharpOption;
                int value = fSharpOption2.Value;
                OpenedFolder openedFolder = (OpenedFolder)folder.subNodes[value];
                OpenedFolder openedFolder2 = insertFile(nextNodeId, fileNodeId, openedFolder, path, sepIndices, startSepNum + 1);
                // If the child folder came back as the same object, the file already existed and
                // this folder is returned as is, so identity is preserved up to the root.
                if (FSharpFunc<OpenedFolder, OpenedFolder>.InvokeFast<bool>(General.isSameObject<OpenedFolder>(), openedFolder, openedFolder2))
                {
                    return folder;
                }
                int id = folder.id;
                string path2 = folder.path;
                string displayPath = folder.displayPath;
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                IOpenedDatasetNode openedDatasetNode2 = openedFolder2;
                // The child array is copied before replacing the one entry, so the old folder
                // stays intact for anyone still holding it.
                IOpenedDatasetNode[] array = Microsoft.FSharp.Collections.ArrayModule.Copy(subNodes);
                array[value] = openedDatasetNode2;
                return new OpenedFolder(id, path2, displayPath, array);
            }
            else
            {
                int startIndex3 = sepIndices[startSepNum] + 1;
                string text2 = path;
                int startIndex4 = startIndex3;
                // At the last segment, everything after the final separator is the file name.
                ReadOnlySpan<char> item2 = text2.AsSpan(startIndex4);
                // Matching is by display name among this folder's children, so an existing file is
                // reused rather than duplicated.
                FSharpOption<OpenedXerFile> fSharpOption3 = tryPickXerFileWithDisplayPath(item2, folder.subNodes);
                if (fSharpOption3 == null)
                {
                    OpenedXerFile openedXerFile2 = xerFileNode(nextNodeId, path, item2.ToString());
                    fileNodeId.contents = openedXerFile2.id;
                    int id2 = folder.id;
                    string path3 = folder.path;
                    string displayPath2 = folder.displayPath;
                    IOpenedDatasetNode[] subNodes2 = folder.subNodes;
                    // FileNodeOrder decides where a lone new file goes, separately from
                    // FileSubNodeOrder, which places wrapped branches.
                    return new OpenedFolder(id2, path3, displayPath2, insertIntoOrderedArray<IOpenedDatasetNode>(DatasetManagement.FileNodeOrder.Instance, openedXerFile2, subNodes2));
                }
                FSharpOption<OpenedXerFile> fSharpOption4 = fSharpOption3;
                OpenedXerFile value2 = fSharpOption4.Value;
                // The file is already present, so its id is reported and the tree is left alone.
                fileNodeId.contents = value2.id;
                return folder;
            }
        }

        /// <summary>
        /// Folder counterpart of insertFile. normalizedPath must end with a separator, and
        /// sepIndices must exclude that trailing one, as setSepIndices produces with
        /// ignoreTrailingSep. The id of the new or existing target folder is written to
        /// folderNodeId.
        /// </summary>
        internal static OpenedFolder insertFile_(FSharpRef<int> nextNodeId, FSharpRef<int> folderNodeId, OpenedFolder folder, string normalizedPath, IReadOnlyList<int> sepIndices, int startSepNum)
        {
            if (startSepNum < sepIndices.Count - 1)
            {
                int startIndex = sepIndices[startSepNum] + 1;
                string text = normalizedPath;
                int startIndex2 = startIndex;
                int length = sepIndices[startSepNum + 1] - startIndex;
                ReadOnlySpan<char> item = text.AsSpan(startIndex2, length);
                FSharpOption<int> fSharpOption = tryFindIndexOfFolderWithDisplayPath(item, folder.subNodes);
                if (fSharpOption == null)
                {
                    int key = sepIndices[sepIndices.Count - 1];
                    int key2 = nextNodeId.contents;
                    nextNodeId.contents = nextNodeId.contents + 1;
                    // The new folder's display name is the last segment without the trailing
                    // separator. For example, "C:\p\q\" (length 7) with last separator 4 gives
                    // Substring(5, 7 - 4 - 2), which is "q". Its path is the whole normalized
                    // path.
                    OpenedFolder openedFolder = new OpenedFolder(key2, normalizedPath, normalizedPath.Substring(key + 1, normalizedPath.Length - key - 2), new IOpenedDatasetNode[0]);
                    folderNodeId.contents = openedFolder.id;
                    // WrapFolderInFolders adds the missing intermediate folders above the new
                    // folder, drawing ids from the same counter, and FolderSubNodeOrder places the
                    // branch.
                    IOpenedDatasetNode openedDatasetNode = FSharpFunc<string, IReadOnlyList<int>>.InvokeFast<int, IOpenedDatasetNode, IOpenedDatasetNode>((FSharpFunc<string, FSharpFunc<IReadOnlyList<int>, FSharpFunc<int, FSharpFunc<IOpenedDatasetNode, IOpenedDatasetNode>>>>)new DatasetManagement.WrapFolderInFolders(nextNodeId), normalizedPath, sepIndices, startSepNum, (IOpenedDatasetNode)openedFolder);
                    return new OpenedFolder(folder.id, folder.path, folder.displayPath, insertIntoOrderedArray<IOpenedDatasetNode>(DatasetManagement.FolderSubNodeOrder.Instance, openedDatasetNode, folder.subNodes));
                }
                FSharpOption<int> fSharpOption2 = fSharpOption;
                int value = fSharpOption2.Value;
                OpenedFolder openedFolder2 = (OpenedFolder)folder.subNodes[value];
                OpenedFolder openedFolder3 = insertFile_(nextNodeId, folderNodeId, openedFolder2, normalizedPath, sepIndices, startSepNum + 1);
                // As in insertFile, an unchanged child means the folder already existed, so this
                // level is returned as is.
                if (FSharpFunc<OpenedFolder, OpenedFolder>.InvokeFast<bool>(General.isSameObject<OpenedFolder>(), openedFolder2, openedFolder3))
                {
                    return folder;
                }
                int id = folder.id;
                string path = folder.path;
                string displayPath = folder.displayPath;
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                IOpenedDatasetNode openedDatasetNode2 = openedFolder3;
                IOpenedDatasetNode[] array = Microsoft.FSharp.Collections.ArrayModule.Copy(subNodes);
                array[value] = openedDatasetNode2;
                return new OpenedFolder(id, path, displayPath, array);
            }
            else
            {
                int startIndex3 = sepIndices[startSepNum] + 1;
                string text2 = normalizedPath;
                int startIndex4 = startIndex3;
                // The minus one leaves out the trailing separator, so "C:\p\q\" with last
                // separator index 4 yields "q".
                int length2 = normalizedPath.Length - startIndex3 - 1;
                ReadOnlySpan<char> item2 = text2.AsSpan(startIndex4, length2);
                FSharpOption<OpenedFolder> fSharpOption3 = tryPickFolderWithDisplayPath(item2, folder.subNodes);
                if (fSharpOption3 == null)
                {
                    int key3 = nextNodeId.contents;
                    nextNodeId.contents = nextNodeId.contents + 1;
                    OpenedFolder openedFolder4 = new OpenedFolder(key3, normalizedPath, item2.ToString(), new IOpenedDatasetNode[0]);
                    folderNodeId.contents = openedFolder4.id;
                    int id2 = folder.id;
                    string path2 = folder.path;
                    string displayPath2 = folder.displayPath;
                    IOpenedDatasetNode[] subNodes2 = folder.subNodes;
                    IOpenedDatasetNode openedDatasetNode3 = openedFolder4;
                    IOpenedDatasetNode[] oldValue = subNodes2;
                    // FolderNodeOrder positions a single new folder among its existing siblings.
                    return new OpenedFolder(id2, path2, displayPath2, insertIntoOrderedArray<IOpenedDatasetNode>(DatasetManagement.FolderNodeOrder.Instance, openedDatasetNode3, oldValue));
                }
                // An existing folder with this name is reused: its id is reported and the tree is
                // unchanged.
                folderNodeId.contents = fSharpOption3.Value.id;
                return folder;
            }
        }

        /// <summary>
        /// Async entry point for adding a batch of paths tagged with their PathType; the work is
        /// done in AddFilesAndFoldersBody.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static Task<OpenProjectModel> addFilesAndFolders(ValueTuple<string, PathType>[] paths, OpenProjectModel projectModel)
        {
            return TaskBuilder.run<OpenProjectModel>((FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>)new DatasetManagement.AddFilesAndFoldersBody(paths, projectModel));
        }

        /// <summary>
        /// Adds the id of node and of every descendant to removedIds, including every snapshot id
        /// of every XER file, so model collections keyed by these ids can be filtered.
        /// </summary>
        internal static void removeIds(HashSet<int> removedIds, IOpenedDatasetNode node)
        {
            if (node is OpenedFolder folder)
            {
                removedIds.Add(folder.id);
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                for (int i = 0; i < subNodes.Length; i++)
                {
                    IOpenedDatasetNode node2 = subNodes[i];
                    removeIds(removedIds, node2);
                }
                return;
            }
            if (!(node is OpenedXerFile xerFile))
            {
                throw new Exception("impossible");
            }
            removedIds.Add(xerFile.id);
            OpenedSnapshot[] snapshots = xerFile.snapshots;
            for (int i = 0; i < snapshots.Length; i++)
            {
                OpenedSnapshot snapshot = snapshots[i];
                removedIds.Add(snapshot.id);
            }
            return;
        }

        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static OpenProjectModel removeNode(int id, OpenProjectModel projectModel)
        {
            HashSet<int> hashSet = new HashSet<int>();
            HashSet<int> removedIds = hashSet;
            IOpenedDatasetNode[] openProject;
            // A root node is removed directly. Otherwise RemoveNestedNode, which is given the same
            // set, is applied to every root, and choosev keeps the roots it returns a value for.
            FSharpOption<int> fSharpOption = ArrayModule.TryFindIndex<IOpenedDatasetNode>((FSharpFunc<IOpenedDatasetNode, bool>)new DatasetManagement.HasId(id), projectModel.rootNodes);
            if (fSharpOption == null)
            {
                FSharpFunc<IOpenedDatasetNode, FSharpValueOption<IOpenedDatasetNode>> fSharpFunc = new DatasetManagement.RemoveNestedNode(id, hashSet);
                openProject = UtilFs.Collections.Array.choosev<IOpenedDatasetNode, IOpenedDatasetNode>(fSharpFunc, projectModel.rootNodes);
            }
            else
            {
                FSharpOption<int> fSharpOption2 = fSharpOption;
                int value = fSharpOption2.Value;
                // The ids are collected before the node is cut out of the array.
                removeIds(removedIds, projectModel.rootNodes[value]);
                openProject = removeAt<IOpenedDatasetNode>(value, projectModel.rootNodes);
            }
            // Inactive ids, storage errors and data errors are each filtered against removedIds.
            FSharpSet<int> hashSetToEvaluate = SetModule.Filter<int>((FSharpFunc<int, bool>)new DatasetManagement.IsNotRemovedSnapshot(removedIds), projectModel.inactiveNodes);
            FSharpMap<int, Tuple<string, string>> knownErrorsInFilesToEvaluate = MapModule.Filter<int, Tuple<string, string>>((FSharpFunc<int, FSharpFunc<Tuple<string, string>, bool>>)new DatasetManagement.KeepUnremovedStorageError(removedIds), projectModel.storageErrors);
            FSharpMap<int, Tuple<string, string>> activeErrorsInFilesToEvaluate = MapModule.Filter<int, Tuple<string, string>>((FSharpFunc<int, FSharpFunc<Tuple<string, string>, bool>>)new DatasetManagement.KeepUnremoved(removedIds), projectModel.dataErrors);
            // Stats come from the new roots and the filtered collections, not from the old model.
            NodeStats nodeStats = getNodeStats<Tuple<string, string>, Tuple<string, string>>(openProject, hashSetToEvaluate, knownErrorsInFilesToEvaluate, activeErrorsInFilesToEvaluate);
            IOpenedDatasetNode[] openProject3 = openProject;
            FSharpSet<int> datasetSnapshots = hashSetToEvaluate;
            int nextNodeId = projectModel.nextNodeId;
            FSharpMap<int, Tuple<string, string>> knownErrorsInFiles = knownErrorsInFilesToEvaluate;
            FSharpMap<int, Tuple<string, string>> activeErrorsInFiles = activeErrorsInFilesToEvaluate;
            bool logoUpdated = projectModel.hasNameBeenEdited;
            string text;
            // A name the user edited is kept; otherwise the name follows the suggestion from the
            // new stats.
            if (projectModel.hasNameBeenEdited)
            {
                text = projectModel.analysisSetName;
            }
            else
            {
                text = nodeStats.nameSuggestion;
            }
            return new OpenProjectModel(openProject3, datasetSnapshots, nextNodeId, knownErrorsInFiles, activeErrorsInFiles, logoUpdated, text, projectModel.isBusy, projectModel.isQuickLoadRequested, projectModel.processingMessage, nodeStats, projectModel.storedDatasets, projectModel.selectedStoredDatasetIdx);
        }

        /// <summary>
        /// Appends the id and full path of every XER file below node, in depth-first order.
        /// </summary>
        internal static void getXerPaths(List<Tuple<int, string>> xersToRefresh, IOpenedDatasetNode node)
        {
            if (node is OpenedFolder folder)
            {
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                for (int i = 0; i < subNodes.Length; i++)
                {
                    IOpenedDatasetNode node2 = subNodes[i];
                    getXerPaths(xersToRefresh, node2);
                }
                return;
            }
            if (!(node is OpenedXerFile xerFile))
            {
                throw new Exception("impossible");
            }
            OpenedXerFile xerFile2 = xerFile;
            xersToRefresh.Add(new Tuple<int, string>(xerFile2.id, xerFile2.path));
            return;
        }

        /// <summary>
        /// Async entry point that refreshes every XER file of the model through RefreshAllXersBody.
        /// </summary>
        public static Task<OpenProjectModel> refreshAllXers(OpenProjectModel projectModel)
        {
            return TaskBuilder.run<OpenProjectModel>((FSharpFunc<Unit, TaskBuilder.Step<OpenProjectModel>>)new DatasetManagement.RefreshAllXersBody(projectModel));
        }

        /// <summary>
        /// Appends one load request per active snapshot below node. An inactive folder or file
        /// hides its entire subtree, including snapshots that are themselves active, while an
        /// inactive snapshot skips only itself.
        /// </summary>
        internal static void collectSnapshots(OpenProjectModel projectModel, List<DelayCalculation.SnapshotToLoad> output, IOpenedDatasetNode node)
        {
            if (node is OpenedFolder folder)
            {
                if (projectModel.inactiveNodes.Contains(folder.id))
                {
                    return;
                }
                IOpenedDatasetNode[] subNodes = folder.subNodes;
                for (int i = 0; i < subNodes.Length; i++)
                {
                    IOpenedDatasetNode node2 = subNodes[i];
                    collectSnapshots(projectModel, output, node2);
                }
                return;
            }
            if (!(node is OpenedXerFile xerFile))
            {
                throw new Exception("impossible");
            }
            if (projectModel.inactiveNodes.Contains(xerFile.id))
            {
                return;
            }
            OpenedSnapshot[] snapshots = xerFile.snapshots;
            for (int i = 0; i < snapshots.Length; i++)
            {
                OpenedSnapshot snapshot = snapshots[i];
                if (projectModel.inactiveNodes.Contains(snapshot.id))
                {
                    continue;
                }
                output.Add(new DelayCalculation.SnapshotToLoad(xerFile.id, snapshot.id, snapshot.info));
            }
            return;
        }

        /// <summary>
        /// Collects the active snapshots of all roots in tree order, one root after another.
        /// </summary>
        public static DelayCalculation.SnapshotToLoad[] getSnapshotsToLoad(OpenProjectModel projectModel)
        {
            List<DelayCalculation.SnapshotToLoad> list = new List<DelayCalculation.SnapshotToLoad>();
            IOpenedDatasetNode[] openProject = projectModel.rootNodes;
            for (int i = 0; i < openProject.Length; i++)
            {
                IOpenedDatasetNode node = openProject[i];
                collectSnapshots(projectModel, list, node);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Pairs a file id with the file named by its first snapshot's project info. The array must
        /// hold at least one entry, since index 0 is read without a check.
        /// </summary>
        internal static Tuple<int, string> xerFileToRefresh(int fileId, DelayCalculation.SnapshotToLoad[] snapshots)
        {
            return new Tuple<int, string>(fileId, snapshots[0].projectInfo.ContainingFile);
        }
    }
}
