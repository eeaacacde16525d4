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
            /// Folds the fields in reverse declaration order, bht first and bhh last, through
            /// combine. Booleans contribute 1 or 0, and a null bhn contributes 0. bhn is hashed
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
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bht));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhs));
                hash = combine(hash, bhr.GetHashCode(comp));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhq));
                hash = combine(hash, bhp ? 1 : 0);
                hash = combine(hash, bho ? 1 : 0);
                hash = combine(hash, bhn != null ? bhn.GetHashCode() : 0);
                hash = combine(hash, bhm ? 1 : 0);
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhl));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhk));
                hash = combine(hash, bhj);
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhi));
                hash = combine(hash, LanguagePrimitives.GenericHashWithComparer(comp, bhh));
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
            /// non-OpenProjectModel argument yields false. bhr delegates to its own comparer-aware
            /// Equals.
            /// </summary>
            public bool Equals(object? obj, IEqualityComparer comp) =>
                obj is OpenProjectModel other &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhh, other.bhh) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhi, other.bhi) &&
                this.bhj == other.bhj &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhk, other.bhk) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhl, other.bhl) &&
                this.bhm == other.bhm &&
                string.Equals(this.bhn, other.bhn) &&
                this.bho == other.bho &&
                this.bhp == other.bhp &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhq, other.bhq) &&
                this.bhr.Equals((object)other.bhr, comp) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bhs, other.bhs) &&
                LanguagePrimitives.GenericEqualityWithComparer(comp, this.bht, other.bht);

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
                        LanguagePrimitives.GenericEqualityER(this.bhh, obj.bhh) &&
                        LanguagePrimitives.GenericEqualityER(this.bhi, obj.bhi) &&
                        this.bhj == obj.bhj &&
                        LanguagePrimitives.GenericEqualityER(this.bhk, obj.bhk) &&
                        LanguagePrimitives.GenericEqualityER(this.bhl, obj.bhl) &&
                        this.bhm == obj.bhm &&
                        string.Equals(this.bhn, obj.bhn) &&
                        this.bho == obj.bho &&
                        this.bhp == obj.bhp &&
                        LanguagePrimitives.GenericEqualityER(this.bhq, obj.bhq) &&
                        this.bhr.Equals(obj.bhr) &&
                        LanguagePrimitives.GenericEqualityER(this.bhs, obj.bhs) &&
                        LanguagePrimitives.GenericEqualityER(this.bht, obj.bht);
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
                return folder.children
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
            (isRoot, node) => toAppliedForestRev(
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
