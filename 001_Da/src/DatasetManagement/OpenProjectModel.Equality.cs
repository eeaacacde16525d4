/*
 * Provides structural equality and hashing for OpenProjectModel, a depth-first search for a
 * snapshot by id through a tree of folders and XER files, and small predicates and builders used
 * when opening or pruning datasets. Most helpers are independent pure functions. The exception is
 * toAppliedForestRevOf, which captures mutable lists and counters so that every call through its
 * returned function updates the same accumulators. Removal filtering checks ids against plain
 * lists, and error maps grow through immutable F# map additions.
 */
using System;
using System.Collections;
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
        public sealed partial class OpenProjectModel : IEquatable<OpenProjectModel>, IStructuralEquatable
        {
            /// <summary>
            /// Folds the fields in reverse declaration order, selectedStoredDatasetIdx first and rootNodes last, through
            /// combine. Booleans contribute 1 or 0, and a null analysisSetName contributes 0. analysisSetName is hashed
            /// without the comparer, matching the plain string.Equals used for it in both Equals
            /// methods.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                // Mixes the running hash with the new value. For example, combine(0, 5) is
                // -1640531527 + (5 + 0), which is -1640531522; that becomes the hash fed into the
                // next field's step.
                static int combine(int hash, int value) =>
                    -1640531527 + (value + ((hash << 6) + (hash >> 2)));

                var hash = 0;
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, selectedStoredDatasetIdx));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, storedDatasets));
                hash = combine(hash, nodeStats.GetHashCode(comp));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, processingMessage));
                hash = combine(hash, isQuickLoadRequested ? 1 : 0);
                hash = combine(hash, isBusy ? 1 : 0);
                hash = combine(hash, analysisSetName != null ? analysisSetName.GetHashCode() : 0);
                hash = combine(hash, hasNameBeenEdited ? 1 : 0);
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, dataErrors));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, storageErrors));
                hash = combine(hash, nextNodeId);
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, inactiveNodes));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, rootNodes));
                return hash;
            }

            /// <summary>
            /// Hashes with F#'s generic equality comparer, so objects that compare equal through
            /// Equals(object) hash the same.
            /// </summary>
            public override int GetHashCode() =>
                GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Compares fields in declaration order, stopping at the first mismatch. A null or
            /// non-OpenProjectModel argument yields false. nodeStats delegates to its own comparer-aware
            /// Equals.
            /// </summary>
            public bool Equals(object? obj, IEqualityComparer comp) =>
                obj is OpenProjectModel other &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.rootNodes, other.rootNodes) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.inactiveNodes, other.inactiveNodes) &&
                this.nextNodeId == other.nextNodeId &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.storageErrors, other.storageErrors) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.dataErrors, other.dataErrors) &&
                this.hasNameBeenEdited == other.hasNameBeenEdited &&
                string.Equals(this.analysisSetName, other.analysisSetName) &&
                this.isBusy == other.isBusy &&
                this.isQuickLoadRequested == other.isQuickLoadRequested &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.processingMessage, other.processingMessage) &&
                this.nodeStats.Equals((object)other.nodeStats, comp) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.storedDatasets, other.storedDatasets) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.selectedStoredDatasetIdx, other.selectedStoredDatasetIdx);

            /// <summary>
            /// Uses the equivalence-relation form of F# generic equality, under which NaN equals
            /// NaN, so this stays consistent with hashing. A null argument returns false rather
            /// than throwing.
            /// </summary>
            public bool Equals(OpenProjectModel obj)
            {
                if (obj == null)
                    return false;
                else
                    return
                        LanguagePrimitives.GenericEqualityER(this.rootNodes, obj.rootNodes) &&
                        LanguagePrimitives.GenericEqualityER(this.inactiveNodes, obj.inactiveNodes) &&
                        this.nextNodeId == obj.nextNodeId &&
                        LanguagePrimitives.GenericEqualityER(this.storageErrors, obj.storageErrors) &&
                        LanguagePrimitives.GenericEqualityER(this.dataErrors, obj.dataErrors) &&
                        this.hasNameBeenEdited == obj.hasNameBeenEdited &&
                        string.Equals(this.analysisSetName, obj.analysisSetName) &&
                        this.isBusy == obj.isBusy &&
                        this.isQuickLoadRequested == obj.isQuickLoadRequested &&
                        LanguagePrimitives.GenericEqualityER(this.processingMessage, obj.processingMessage) &&
                        this.nodeStats.Equals(obj.nodeStats) &&
                        LanguagePrimitives.GenericEqualityER(this.storedDatasets, obj.storedDatasets) &&
                        LanguagePrimitives.GenericEqualityER(this.selectedStoredDatasetIdx, obj.selectedStoredDatasetIdx);
            }
            public override bool Equals(object? obj) =>
                (obj is OpenProjectModel p) ? this.Equals(p) : false;
        }

        /// <summary>
        /// Folders recurse into their children in order and return the first ValueSome. An empty
        /// folder, or one with no match, falls back to the default value, which is ValueNone. Any
        /// node that is neither a folder nor an XER file throws.
        /// </summary>
        static FSharpValueOption<OpenedSnapshot> tryFindSnapshot(int id, IOpenedDatasetNode node)
        {
            if (node is OpenedFolder folder)
                return folder.subNodes
                    .Select(child => tryFindSnapshot(id, child))
                    .FirstOrDefault(found => found.IsSome);

            if (node is OpenedXerFile xerFile)
            {
                // If several snapshots share the id, the first in list order wins.
                foreach (var snapshot in xerFile.snapshots)
                    if (snapshot.id == id)
                        return FSharpValueOption<OpenedSnapshot>.NewValueSome(snapshot);
                return FSharpValueOption<OpenedSnapshot>.ValueNone;
            }

            throw new Exception("impossible");
        }

        /// <summary>
        /// Yields a data-date group's ids only when two or more snapshots share that date. A single
        /// or empty group yields nothing.
        /// </summary>
        static IEnumerable<int> idsSharingDataDate(
            KeyValuePair<DateTime, IReadOnlyCollection<int>> kvp
        ) =>
            kvp.Value.Count >= 2
                ? kvp.Value
                : Enumerable.Empty<int>();

        /// <summary>
        /// Whitespace, underscore, hyphen and slash are rejected; every other character, including
        /// punctuation and non-ASCII letters, passes.
        /// </summary>
        static bool isAllowedNameChar(char c) =>
            !char.IsWhiteSpace(c) && c != '_' && c != '-' && c != '/';

        static bool isNonEmptyName(string name) => name.Length > 0;

        /// <summary>
        /// Partially applies toAppliedForestRev to the accumulators, leaving a two-argument step
        /// taking isRoot and a node. The lists and FSharpRef counters are shared by reference, so
        /// all calls through one returned function add to the same totals.
        /// </summary>
        static Func<bool, IOpenedDatasetNode, bool> toAppliedForestRevOf<TStorageError, TDataError>(
            FSharpSet<int> inactiveIds,
            FSharpMap<int, TStorageError> storageErrors,
            FSharpMap<int, TDataError> dataErrors,
            MultiValueDictionary<DateTime, int> activeIdsByDataDate,
            List<string> snapshotNames,
            List<int> removableNodes,
            FSharpRef<int> numActiveSnapshots,
            FSharpRef<int> numActiveNodesWithStorageErrors,
            FSharpRef<int> numActiveSnapshotsWithDataErrors
        ) =>
            (isRoot, node) => initInfo(
                inactiveIds, storageErrors, dataErrors, activeIdsByDataDate,
                snapshotNames, removableNodes, numActiveSnapshots,
                numActiveNodesWithStorageErrors, numActiveSnapshotsWithDataErrors,
                isRoot, node);

        /// <summary>
        /// Parses every file eagerly, keyed by its id. Each entry holds either the project infos or
        /// the parse error. A repeated id makes ToDictionary throw.
        /// </summary>
        static Dictionary<int, FSharpResult<ProjectInfo[], XerParser.ParseProjectInfosError>> parseXerFiles(
            IReadOnlyCollection<Tuple<int, string>> xerFiles
        ) =>
            xerFiles.ToDictionary(
                xerFile => xerFile.Item1,
                xerFile => XerParser.ParseProjectInfos(xerFile.Item2));

        /// <summary>
        /// Linear lookup in the removal list; an id is kept only when it is absent.
        /// </summary>
        static bool isKept(List<int> snapshotsToRemove, int id) =>
            !snapshotsToRemove.Contains(id);

        /// <summary>
        /// Returns a new map with the error under its id, replacing any existing entry for that id;
        /// the input map is unchanged.
        /// </summary>
        static FSharpMap<int, Tuple<string, string>> addError(
            FSharpMap<int, Tuple<string, string>> map,
            Tuple<int, Tuple<string, string>> error
        ) =>
            map.Add(error.Item1, error.Item2);

        /// <summary>
        /// An error is kept only if its id appears in neither the snapshot removal list nor the
        /// error removal list.
        /// </summary>
        static bool isErrorKept(List<int> snapshotsToRemove, List<int> errorsToRemove, int id) =>
            !snapshotsToRemove.Contains(id) && !errorsToRemove.Contains(id);
    }
}
