/*
 * Defines immutable, structurally compared records that describe an open-project session: a folder
 * node in the opened-dataset tree, aggregate counters and id sets for the active nodes, a
 * previously stored dataset entry, and the full state model that ties them together.
 * OpenProjectModel holds the root nodes as Shared.IOpenedDatasetNode values, which OpenedFolder
 * implements, together with one NodeStats and an array of StoredDataset. Equality and hashing walk
 * every field, so two records with the same contents compare equal even when they are different
 * instances. For ordering, NodeStats and StoredDataset pass everything except a first key to
 * compare functions declared on DatasetManagement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Da
{
  public static partial class DatasetManagement
  {
    public sealed partial class OpenedFolder : global::System.IEquatable<OpenedFolder>, global::System.Collections.IStructuralEquatable, Shared.IOpenedDatasetNode
    {
      /// <summary>
      /// Formats through F#'s printf "%+A" structured layout, so the text lists the record's fields
      /// by name and recurses into nested values such as the bgv array.
      /// </summary>
      public override string ToString()
      {
        return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OpenedFolder, string>>(new PrintfFormat<FSharpFunc<OpenedFolder, string>, Unit, string, string, OpenedFolder>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Folds the four fields into one int in reverse of the order Equals checks them: bgv, bgu,
      /// bgt, then bgs. Each step adds the field's hash to the running value shifted left by 6 plus
      /// the running value shifted right by 2, then adds the fixed constant. Intermediate values
      /// that overflow wrap around in the default unchecked context.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          // The array is hashed through the supplied comparer with F# generic hashing, so nodes
          // with equal contents give the same result even when they are different array instances.
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Shared.IOpenedDatasetNode[]>(comp, bgv) + ((num << 6) + (num >> 2)));
          int num2 = -1640531527;
          // A null string adds 0, which keeps hashing consistent with string.Equals, where two
          // nulls compare equal.
          string text = bgu;
          int num3;
          if (text != null)
          {
            num3 = ((object)text).GetHashCode();
          }
          else
          {
            num3 = 0;
          }

          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          int num4 = -1640531527;
          text = bgt;
          int num5;
          if (text != null)
          {
            num5 = ((object)text).GetHashCode();
          }
          else
          {
            num5 = 0;
          }

          num = num4 + (num5 + ((num << 6) + (num >> 2)));
          // bgs is an int, so its raw value is mixed in without a separate hash call.
          num = -1640531527 + (bgs + ((num << 6) + (num >> 2)));
          return num;
        }

        return 0;
      }

      /// <summary>
      /// Routes through the comparer overload with F#'s generic equality comparer, so every hash
      /// path visits the same fields.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Comparer-aware structural equality used by IStructuralEquatable. The cheap int and string
      /// checks run first, and the array comparison, which is the costliest, runs last and only
      /// when all of them match.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          // An argument of any other type, or null, fails the as-cast and yields false rather than
          // throwing.
          OpenedFolder openedFolder = obj as OpenedFolder;
          if (openedFolder != null)
          {
            if (this.bgs == openedFolder.bgs)
            {
              if (string.Equals(this.bgt, openedFolder.bgt))
              {
                if (string.Equals(this.bgu, openedFolder.bgu))
                {
                  // Compares the bgv arrays element by element through comp, so the comparer's
                  // rules apply to each child node.
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Shared.IOpenedDatasetNode[]>(comp, this.bgv, openedFolder.bgv);
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Exposes bgs as the node's Id when the folder is seen through Shared.IOpenedDatasetNode.
      /// </summary>
      int Shared.IOpenedDatasetNode.Id => bgs;

      /// <summary>
      /// Typed equality: bgs, then bgt and bgu with ordinal, null-tolerant string.Equals, then the
      /// child arrays. The first field that differs stops the chain with false.
      /// </summary>
      public bool Equals(OpenedFolder obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (bgs == obj.bgs)
            {
              if (string.Equals(bgt, obj.bgt))
              {
                if (string.Equals(bgu, obj.bgu))
                {
                  // Uses F#'s equivalence-relation equality for the arrays, which compares lengths
                  // and then elements structurally, not by reference.
                  return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Shared.IOpenedDatasetNode[]>(bgv, obj.bgv);
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Forwards to the typed Equals only when obj is an OpenedFolder, and returns false for null
      /// or any other type.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        OpenedFolder openedFolder = obj as OpenedFolder;
        if (openedFolder != null)
        {
          return Equals(openedFolder);
        }
        return false;
      }
    }

    /// <summary>
    /// Immutable summary of the active nodes: three counters, two sets of int ids, and a suggested
    /// name. It supports structural equality and a total ordering.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class NodeStats : global::System.IEquatable<NodeStats>, global::System.Collections.IStructuralEquatable, global::System.IComparable<NodeStats>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Count that leads the ordering, because CompareTo checks it before any other field.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int _numActiveSnapshots;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int _numActiveNodesWithStorageErrors;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int _numActiveSnapshotsWithDataErrors;

      /// <summary>
      /// Held as an immutable F# set, so equality ignores insertion order and duplicates collapse
      /// to a single entry.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpSet<int> _snapshotsWithDuplicateDataDates;

      /// <summary>
      /// Also an F# set of int; it is compared and hashed as a whole, element by element.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpSet<int> _removableNodes;

      /// <summary>
      /// May be null. Hashing maps null to 0, and equality treats two nulls as equal.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string _nameSuggestion;

      /// <summary>
      /// The CompilationMapping index records the declared field order that F# reflection and "%+A"
      /// printing use.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int numActiveSnapshots => _numActiveSnapshots;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int numActiveNodesWithStorageErrors => _numActiveNodesWithStorageErrors;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int numActiveSnapshotsWithDataErrors => _numActiveSnapshotsWithDataErrors;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public FSharpSet<int> snapshotsWithDuplicateDataDates => _snapshotsWithDuplicateDataDates;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public FSharpSet<int> removableNodes => _removableNodes;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
      public string nameSuggestion => _nameSuggestion;

      /// <summary>
      /// Stores every argument as given. The sets are immutable F# values, so sharing them between
      /// records is harmless.
      /// </summary>
      public NodeStats(int numActiveSnapshots, int numActiveNodesWithStorageErrors, int numActiveSnapshotsWithDataErrors, FSharpSet<int> snapshotsWithDuplicateDataDates, FSharpSet<int> removableNodes, string nameSuggestion)
      {
        _numActiveSnapshots = numActiveSnapshots;
        _numActiveNodesWithStorageErrors = numActiveNodesWithStorageErrors;
        _numActiveSnapshotsWithDataErrors = numActiveSnapshotsWithDataErrors;
        _snapshotsWithDuplicateDataDates = snapshotsWithDuplicateDataDates;
        _removableNodes = removableNodes;
        _nameSuggestion = nameSuggestion;
      }

      public override string ToString()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NodeStats, string>>(new PrintfFormat<FSharpFunc<NodeStats, string>, Unit, string, string, NodeStats>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Orders a null operand first: this against null returns 1, and the null-null case returns
      /// 0.
      /// </summary>
      public int CompareTo(NodeStats obj)
      {
        if (this == null)
        {
          if ((object)obj == (object)null)
          {
            return 0;
          }

          return -1;
        }

        if ((object)obj == (object)null)
        {
          return 1;
        }
        // Example: 3 active snapshots against 5 gives a negative result here, and the remaining
        // fields are never consulted.
        int num = LanguagePrimitives.GenericComparer.Compare(_numActiveSnapshots, obj._numActiveSnapshots);
        if (0 != num)
        {
          return num;
        }

        // On a tie, the remaining fields are decided by DatasetManagement.compareNodeStats, which
        // receives both records and null as its third argument.
        return DatasetManagement.compareNodeStats(this, obj, null);
      }

      /// <summary>
      /// The cast throws InvalidCastException for a non-NodeStats argument. A null argument passes
      /// the cast and compares as less than this.
      /// </summary>
      public int CompareTo(object obj)
      {
        return CompareTo((NodeStats)obj);
      }

      /// <summary>
      /// Same null rules and the same first key, but the tie-break goes to
      /// compareNodeStatsWithComparer so that comp reaches nested comparisons.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        NodeStats nodeStats = (NodeStats)obj;
        if (this == null)
        {
          if ((NodeStats)obj == (object)null)
          {
            return 0;
          }

          return -1;
        }

        if ((NodeStats)obj == (object)null)
        {
          return 1;
        }
        int num = LanguagePrimitives.GenericComparer.Compare(_numActiveSnapshots, nodeStats._numActiveSnapshots);
        if (0 != num)
        {
          return num;
        }

        return DatasetManagement.compareNodeStatsWithComparer(comp, this, nodeStats, null);
      }

      /// <summary>
      /// Mixes the fields from last to first: nameSuggestion, the two sets, then the three
      /// counters, with numActiveSnapshots folded in at the very end.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          int num2 = -1640531527;
          string text = _nameSuggestion;
          int num3;
          if (text != null)
          {
            num3 = text.GetHashCode();
          }
          else
          {
            num3 = 0;
          }

          // Worked step: with a running value of 8 and a field hash of 3, (8<<6)+(8>>2)=512+2, so
          // the sum is 517 before the constant is added. Right shift on int keeps the sign of a
          // negative running value.
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<int>>(comp, _removableNodes) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<int>>(comp, _snapshotsWithDuplicateDataDates) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (_numActiveSnapshotsWithDataErrors + ((num << 6) + (num >> 2)));
          num = -1640531527 + (_numActiveNodesWithStorageErrors + ((num << 6) + (num >> 2)));
          // The counters are added as raw ints. Records that differ only in numActiveSnapshots
          // therefore differ in this final addition.
          num = -1640531527 + (_numActiveSnapshots + ((num << 6) + (num >> 2)));
          return num;
        }

        return 0;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Checks the counters first, then the two sets through comp, then the name. The first
      /// mismatch returns false.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          NodeStats nodeStats = obj as NodeStats;
          if (nodeStats != null)
          {
            if (_numActiveSnapshots == nodeStats._numActiveSnapshots)
            {
              if (_numActiveNodesWithStorageErrors == nodeStats._numActiveNodesWithStorageErrors)
              {
                if (_numActiveSnapshotsWithDataErrors == nodeStats._numActiveSnapshotsWithDataErrors)
                {
                  // Set equality through comp compares the elements themselves, so two separately
                  // built sets with the same members are equal.
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<int>>(comp, _snapshotsWithDuplicateDataDates, nodeStats._snapshotsWithDuplicateDataDates))
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<int>>(comp, _removableNodes, nodeStats._removableNodes))
                    {
                      return string.Equals(_nameSuggestion, nodeStats._nameSuggestion);
                    }
                    return false;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Typed equality with the same field order as the comparer overload, but with F#'s
      /// equivalence-relation equality for the sets.
      /// </summary>
      public bool Equals(NodeStats obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (_numActiveSnapshots == obj._numActiveSnapshots)
            {
              if (_numActiveNodesWithStorageErrors == obj._numActiveNodesWithStorageErrors)
              {
                if (_numActiveSnapshotsWithDataErrors == obj._numActiveSnapshotsWithDataErrors)
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_snapshotsWithDuplicateDataDates, obj._snapshotsWithDuplicateDataDates))
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_removableNodes, obj._removableNodes))
                    {
                      return string.Equals(_nameSuggestion, obj._nameSuggestion);
                    }
                    return false;
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      public sealed override bool Equals(object obj)
      {
        NodeStats nodeStats = obj as NodeStats;
        if (nodeStats != null)
        {
          return Equals(nodeStats);
        }
        return false;
      }
    }

    /// <summary>
    /// Immutable entry for a previously stored dataset: a Guid id, a path, a name, and first and
    /// last load times. It supports equality and ordering.
    /// </summary>
    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed class StoredDataset : global::System.IEquatable<StoredDataset>, global::System.Collections.IStructuralEquatable, global::System.IComparable<StoredDataset>, global::System.IComparable, global::System.Collections.IStructuralComparable
    {
      /// <summary>
      /// Checked first in both Equals overloads and mixed in last when hashing.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Guid _id;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string _path;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string _name;

      /// <summary>
      /// Compared with DateTime.Equals, which compares ticks only. Two times with the same ticks
      /// but a different DateTimeKind therefore count as equal.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DateTime _firstLoad;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal DateTime _lastLoad;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public Guid id => _id;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public string path => _path;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public string name => _name;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public DateTime firstLoad => _firstLoad;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public DateTime lastLoad => _lastLoad;

      /// <summary>
      /// Keeps the strings and times exactly as passed. No normalization of paths or time zones
      /// happens here.
      /// </summary>
      public StoredDataset(Guid id, string path, string name, DateTime firstLoad, DateTime lastLoad)
      {
        _id = id;
        _path = path;
        _name = name;
        _firstLoad = firstLoad;
        _lastLoad = lastLoad;
      }

      public override string ToString()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<StoredDataset, string>>(new PrintfFormat<FSharpFunc<StoredDataset, string>, Unit, string, string, StoredDataset>("%+A")).Invoke(this);
      }

      /// <summary>
      /// Null sorts before any instance. Every non-null comparison is decided by
      /// DatasetManagement.compareStoredDataset, with no key checked locally first.
      /// </summary>
      public int CompareTo(StoredDataset obj)
      {
        if (this == null)
        {
          if ((object)obj == (object)null)
          {
            return 0;
          }

          return -1;
        }

        if ((object)obj == (object)null)
        {
          return 1;
        }
        // The third argument is null, just as in the NodeStats tie-break.
        return DatasetManagement.compareStoredDataset(this, obj, null);
      }

      public int CompareTo(object obj)
      {
        return CompareTo((StoredDataset)obj);
      }

      /// <summary>
      /// Comparer-aware variant: it casts obj, so a wrong type throws InvalidCastException, and it
      /// hands comp to compareStoredDatasetWithComparer.
      /// </summary>
      public int CompareTo(object obj, global::System.Collections.IComparer comp)
      {
        StoredDataset storedDataset = (StoredDataset)obj;
        if (this == null)
        {
          if ((StoredDataset)obj == (object)null)
          {
            return 0;
          }

          return -1;
        }

        if ((StoredDataset)obj == (object)null)
        {
          return 1;
        }
        return DatasetManagement.compareStoredDatasetWithComparer(comp, this, storedDataset, null);
      }

      /// <summary>
      /// Folds lastLoad, firstLoad, name, path and id in that order, the reverse of the order
      /// Equals checks them.
      /// </summary>
      public int GetHashCode(global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          // DateTime values are hashed through comp with F# generic hashing instead of
          // DateTime.GetHashCode being called directly.
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, _lastLoad) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, _firstLoad) + ((num << 6) + (num >> 2)));
          int num2 = -1640531527;
          string text = _name;
          int num3;
          if (text != null)
          {
            num3 = text.GetHashCode();
          }
          else
          {
            num3 = 0;
          }

          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          int num4 = -1640531527;
          text = _path;
          int num5;
          if (text != null)
          {
            num5 = text.GetHashCode();
          }
          else
          {
            num5 = 0;
          }

          num = num4 + (num5 + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, _id) + ((num << 6) + (num >> 2)));
          return num;
        }

        return 0;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Compares id through comp, then path and name ordinally, then both times. Null paths or
      /// names compare equal only to null.
      /// </summary>
      public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
      {
        if (this != null)
        {
          StoredDataset storedDataset = obj as StoredDataset;
          if (storedDataset != null)
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, _id, storedDataset._id))
            {
              if (string.Equals(_path, storedDataset._path))
              {
                if (string.Equals(_name, storedDataset._name))
                {
                  // Both load times must match to the tick for the records to be equal.
                  if (DateTime.Equals(_firstLoad, storedDataset._firstLoad))
                  {
                    return DateTime.Equals(_lastLoad, storedDataset._lastLoad);
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      /// <summary>
      /// Typed equality in the same field order, using equivalence-relation equality for the Guid.
      /// </summary>
      public bool Equals(StoredDataset obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // Guid equality compares all 128 bits, so this check alone separates distinct ids.
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_id, obj._id))
            {
              if (string.Equals(_path, obj._path))
              {
                if (string.Equals(_name, obj._name))
                {
                  if (DateTime.Equals(_firstLoad, obj._firstLoad))
                  {
                    return DateTime.Equals(_lastLoad, obj._lastLoad);
                  }
                  return false;
                }
                return false;
              }
              return false;
            }
            return false;
          }
          return false;
        }
        return !(obj != null);
      }

      public sealed override bool Equals(object obj)
      {
        StoredDataset storedDataset = obj as StoredDataset;
        if (storedDataset != null)
        {
          return Equals(storedDataset);
        }
        return false;
      }
    }

    [global::System.Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
    public sealed partial class OpenProjectModel : global::System.IEquatable<OpenProjectModel>, global::System.Collections.IStructuralEquatable
    {
      /// <summary>
      /// Top-level entries of the opened tree, typed as the node interface that OpenedFolder
      /// implements. The constructor keeps the caller's array reference.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal Shared.IOpenedDatasetNode[] _rootNodes;

      /// <summary>
      /// Set of int ids, the same type as IOpenedDatasetNode.Id.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpSet<int> _inactiveNodes;

      /// <summary>
      /// Plain counter carried in the record. Since the record is immutable, any new value requires
      /// building a new OpenProjectModel.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal int _nextNodeId;

      /// <summary>
      /// Maps an int key to a pair of strings. It shares its shape with dataErrors, so the two maps
      /// can be handled by the same code.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpMap<int, Tuple<string, string>> _storageErrors;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal global::Microsoft.FSharp.Collections.FSharpMap<int, Tuple<string, string>> _dataErrors;

      /// <summary>
      /// Flag kept next to analysisSetName; the record does not tie the two together by itself.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool _hasNameBeenEdited;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal string _analysisSetName;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool _isBusy;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal bool _isQuickLoadRequested;

      /// <summary>
      /// F# option: None arrives as null, so test it with the static
      /// FSharpOption&lt;string&gt;.get_IsNone or get_IsSome helpers instead of calling instance
      /// members.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal FSharpOption<string> _processingMessage;

      /// <summary>
      /// Stored as a separate NodeStats record, so its counters are not recomputed from the maps
      /// and sets in this model.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal NodeStats _nodeStats;

      /// <summary>
      /// Array of StoredDataset entries; the constructor keeps the caller's array rather than a
      /// copy.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal StoredDataset[] _storedDatasets;

      /// <summary>
      /// Optional int, also null when None, so read it with the same static option helpers as
      /// processingMessage.
      /// </summary>
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal FSharpOption<int> _selectedStoredDatasetIdx;

      /// <summary>
      /// All properties are read-only, so any change to the session state means constructing a new
      /// OpenProjectModel.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
      public Shared.IOpenedDatasetNode[] rootNodes => _rootNodes;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
      public FSharpSet<int> inactiveNodes => _inactiveNodes;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
      public int nextNodeId => _nextNodeId;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
      public FSharpMap<int, Tuple<string, string>> storageErrors => _storageErrors;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
      public FSharpMap<int, Tuple<string, string>> dataErrors => _dataErrors;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
      public bool hasNameBeenEdited => _hasNameBeenEdited;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
      public string analysisSetName => _analysisSetName;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
      public bool isBusy => _isBusy;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
      public bool isQuickLoadRequested => _isQuickLoadRequested;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
      public FSharpOption<string> processingMessage => _processingMessage;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
      public NodeStats nodeStats => _nodeStats;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
      public StoredDataset[] storedDatasets => _storedDatasets;

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
      public FSharpOption<int> selectedStoredDatasetIdx => _selectedStoredDatasetIdx;

      /// <summary>
      /// Assigns all thirteen fields in declaration order without validation. Null arrays, maps or
      /// sets are stored as given.
      /// </summary>
      public OpenProjectModel(Shared.IOpenedDatasetNode[] rootNodes, FSharpSet<int> inactiveNodes, int nextNodeId, FSharpMap<int, Tuple<string, string>> storageErrors, FSharpMap<int, Tuple<string, string>> dataErrors, bool hasNameBeenEdited, string analysisSetName, bool isBusy, bool isQuickLoadRequested, FSharpOption<string> processingMessage, NodeStats nodeStats, StoredDataset[] storedDatasets, FSharpOption<int> selectedStoredDatasetIdx)
      {
        _rootNodes = rootNodes;
        _inactiveNodes = inactiveNodes;
        _nextNodeId = nextNodeId;
        _storageErrors = storageErrors;
        _dataErrors = dataErrors;
        _hasNameBeenEdited = hasNameBeenEdited;
        _analysisSetName = analysisSetName;
        _isBusy = isBusy;
        _isQuickLoadRequested = isQuickLoadRequested;
        _processingMessage = processingMessage;
        _nodeStats = nodeStats;
        _storedDatasets = storedDatasets;
        _selectedStoredDatasetIdx = selectedStoredDatasetIdx;
      }

      /// <summary>
      /// Produces the full "%+A" rendering, which recurses into the root nodes, the stats and every
      /// stored dataset, so the text grows with the size of the tree.
      /// </summary>
      public override string ToString()
      {
        return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<OpenProjectModel, string>>(new PrintfFormat<FSharpFunc<OpenProjectModel, string>, Unit, string, string, OpenProjectModel>("%+A")).Invoke(this);
      }
    }
  }
}
