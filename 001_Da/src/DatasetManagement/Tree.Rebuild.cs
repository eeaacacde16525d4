/*
 * Rebuilds the tree of opened folders and .xer files as new arrays and new node instances, leaving
 * the arrays it is given untouched. Opening a folder either gathers the top-level nodes under it
 * into a new folder inserted in order, or descends into a matching top-level folder. Removal walks
 * the tree recursively and records every dropped id in a set supplied by the caller. The id
 * counter, moved-id set and separator buffer passed in are shared and overwritten on each call.
 */
using Da.Shared;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Da;

public static partial class DatasetManagement
{
    /// <summary>
    /// Returns a function from the current top-level nodes to the id of the folder for path and the
    /// new top-level array.
    /// </summary>
    public static Func<IOpenedDatasetNode[], Tuple<int, IOpenedDatasetNode[]>> move(
        HashSet<int> movedNodeIds, List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string path)
    {
        return args => {
            var normalizedPath = normalize(path);
            var nodeIndex = Array.FindIndex(args, n => n is OpenedFolder && (arePathsEqual(n.path, normalizedPath) || normalizedPath.StartsWith(n.path)));

            // No top-level node matched, so the moved set is cleared and refilled by move2, and
            // those nodes leave the top level to become children of the new folder.
            if (nodeIndex == -1)
            {
                movedNodeIds.Clear();

                var nodes = args.Select(move2(movedNodeIds, sepIndicesBuffer, nextNodeId, normalizedPath)).OfType<IOpenedDatasetNode>().ToArray();
                // Post-increment: the folder takes the current counter value, e.g. 7 gives id 7
                // and leaves 8.
                var id = nextNodeId.Value++;
                var folder = new OpenedFolder(id, normalizedPath, Path.TrimEndingDirectorySeparator(path), nodes);
                return new Tuple<int, IOpenedDatasetNode[]>(folder.id,
                    insertIntoOrderedArray(compareOpenedDatasetNodes, folder,
                        Array.FindAll(args, n => !movedNodeIds.Contains(n.Id))));
            }

            var fd = (OpenedFolder)args[nodeIndex];
            // An exact ordinal match means the folder is already open, so the same array comes
            // back.
            if (String.Equals(fd.path, normalizedPath, StringComparison.Ordinal))
                return new Tuple<int, IOpenedDatasetNode[]>(fd.id, args);

            // Separator positions in the path are gathered starting at fd's last character, so the
            // descent begins below fd.
            indicesOfSeparators(sepIndicesBuffer, normalizedPath, fd.path.Length - 1, true);
            var nextMovedNodeId = new FSharpRef<int>(-1);
            var modifiedNode = move2(nextNodeId, nextMovedNodeId, fd, normalizedPath, sepIndicesBuffer, 0);
            // An unchanged reference means nothing was added, so the original array is returned
            // with the id written into nextMovedNodeId.
            if (ReferenceEquals(fd, modifiedNode))
                return new Tuple<int, IOpenedDatasetNode[]>(nextMovedNodeId.Value, args);

            // Copied before replacing so the caller's array keeps its old node.
            var modifiedNodes = Array.ConvertAll(args, n => n);
            modifiedNodes[nodeIndex] = modifiedNode;
            return new Tuple<int, IOpenedDatasetNode[]>(nextMovedNodeId.Value, modifiedNodes);
        };
    }

    /// <summary>
    /// Nodes whose path starts with normalizedPath are recorded as moved, renamed to the last part
    /// of their path and rebuilt by moveNode; all others give null and are dropped by OfType.
    /// </summary>
    static Func<IOpenedDatasetNode, IOpenedDatasetNode?> move2(
        HashSet<int> movedNodeIds, List<int> sepIndicesBuffer, FSharpRef<int> nextNodeId, string normalizedPath)
    {
        return node => {
            if (node is OpenedFolder fd && fd.path.StartsWith(normalizedPath))
            {
                movedNodeIds.Add(fd.id);
                var newNode = new OpenedFolder(fd.id, fd.path, Path.GetFileName(Path.TrimEndingDirectorySeparator(fd.path)), fd.children);

                indicesOfSeparators(sepIndicesBuffer, fd.path, normalizedPath.Length - 1, true);
                return moveNode(nextNodeId, fd.path, sepIndicesBuffer, 0, newNode);
            }

            if (node is OpenedXerFile xf && xf.path.StartsWith(normalizedPath))
            {
                movedNodeIds.Add(xf.id);
                var newNode = new OpenedXerFile(xf.id, xf.path, Path.GetFileName(xf.name), xf.snapshots);

                indicesOfSeparators(sepIndicesBuffer, xf.path, normalizedPath.Length - 1, false);
                return moveNode(nextNodeId, xf.path, sepIndicesBuffer, 0, newNode);
            }

            return null;
        };
    }

    static string[] xerFilesIn(string path)
        => Directory.GetFiles(path, "*.xer", SearchOption.TopDirectoryOnly);

    static Func<IOpenedDatasetNode, bool> hasId(int id)
        => node => node.Id == id;

    static Func<int, bool> isNotRemoved(HashSet<int> removedIds)
        => id => !removedIds.Contains(id);

    /// <summary>
    /// Returns the node without the given id, or null if the node disappears; every dropped id is
    /// added to removedIds.
    /// </summary>
    static IOpenedDatasetNode? removeNode(int id, HashSet<int> removedIds, IOpenedDatasetNode node)
    {
        if (node is OpenedFolder fd)
        {
            if (fd.id == id)
            {
                addRemovedIds(removedIds, node);
                return null;
            }

            var children = fd.children.Select(n => removeNode(id, removedIds, n)).OfType<IOpenedDatasetNode>().ToArray();
            // A folder left without children is dropped too, e.g. removing a folder's only file
            // removes both and records both ids.
            if (children.Length == 0)
            {
                removedIds.Add(fd.id);
                return null;
            }

            return new OpenedFolder(fd.id, fd.path, fd.name, children);
        }

        if (node is OpenedXerFile xf)
        {
            if (xf.id == id)
            {
                addRemovedIds(removedIds, node);
                return null;
            }

            var snapshotIndex = Array.FindIndex(xf.snapshots, snap => snap.id == id);
            // Neither the file nor any snapshot matched, so the same instance is returned.
            if (snapshotIndex == -1)
                return node;

            removedIds.Add(id);
            return new OpenedXerFile(xf.id, xf.path, xf.name, removeAt(snapshotIndex, xf.snapshots));
        }

        // Reached only by a node that is neither a folder nor a .xer file.
        throw new Exception("impossible");
    }
}
