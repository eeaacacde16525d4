/*
 * Defines the persisted, JSON-facing forms of a dataset and its snapshots, with value equality,
 * hashing and a completeness check. SerializedDataset holds an optional id, root folders, root
 * files each paired with snapshot arrays, nested files with a nullable flag and snapshots, and
 * inactive nested folders. Its IsMissingData walks all of these and defers to
 * SerializedSnapshot.IsMissingData for each snapshot, so one incomplete snapshot marks the whole
 * dataset incomplete. Equality and hashing compare every field structurally, arrays included,
 * through F# generic equality, so two datasets built from separate arrays with the same contents
 * compare equal.
 */
using Da.Shared;
using Newtonsoft.Json;
using Serilog;
using Serilog.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using Microsoft.FSharp.Linq.RuntimeHelpers;

namespace Da
{
    public static partial class DatasetManagement
    {
        public static partial class Persistence
        {
            public sealed partial class SerializedSnapshot : IEquatable<SerializedSnapshot>, IStructuralEquatable
            {
                /// <summary>
                /// JsonIgnore keeps this computed flag out of Newtonsoft output, so it is never
                /// written or read as a stored field.
                /// </summary>
                [JsonIgnore]
                public bool IsMissingData
                {
                    get
                    {
                        // Only null counts as missing: because bmt and bmu are nullable, a default
                        // DateTime or a false flag still counts as present.
                        return this.bmr == null || this.bms == null || this.bmt == null || this.bmu == null;
                    }
                }

                /// <summary>
                /// Compares the four values in order and stops at the first mismatch; a null
                /// argument gives false.
                /// </summary>
                public bool Equals(SerializedSnapshot obj)
                {
                    if (this == null)
                    {
                        return obj == null;
                    }
                    bool result;
                    if (obj != null)
                    {
                        // The static string.Equals is ordinal and null-tolerant, so two null bmr
                        // values compare equal here.
                        if (string.Equals(this.bmr, obj.bmr))
                        {
                            if (string.Equals(this.bms, obj.bms))
                            {
                                // Nullable values compare equal when both are null or both hold
                                // equal values; null against a value is unequal.
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<DateTime?>(this.bmt, obj.bmt))
                                {
                                    result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<bool?>(this.bmu, obj.bmu);
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }

                public override bool Equals(object obj)
                {
                    // The as cast yields null both for a null argument and for any other type, so
                    // both cases return false without reaching the typed Equals.
                    SerializedSnapshot serializedSnapshot = obj as SerializedSnapshot;
                    return serializedSnapshot != null && this.Equals(serializedSnapshot);
                }
            }

            /// <summary>
            /// The field indices in CompilationMapping give the record's field order to F#
            /// reflection and the structural printer used by ToString.
            /// </summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class SerializedDataset : IEquatable<SerializedDataset>, IStructuralEquatable
            {
                /// <summary>
                /// Backing fields are hidden from the debugger so only the public properties show;
                /// they are internal and assigned only in the constructor.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Guid? _id;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal string[] _rootFolders;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ValueTuple<string, SerializedSnapshot[]>[] _rootXerFiles;

                /// <summary>
                /// Each entry holds a name, a nullable flag and that entry's snapshots; a null flag
                /// counts as missing data.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ValueTuple<string, bool?, SerializedSnapshot[]>[] _nestedXerFiles;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal string[] _inactiveNestedFolders;

                /// <summary>
                /// Like the snapshot flag, this is computed on demand and excluded from JSON
                /// output.
                /// </summary>
                [JsonIgnore]
                public bool IsMissingData
                {
                    get
                    {
                        // The || chain short-circuits left to right, and the five null-array
                        // checks come first, so each Exists call only runs on a non-null outer
                        // array. Empty arrays give false from Exists, so an empty dataset with an
                        // id is complete. Example: rootFolders of "a" and null makes the result
                        // true at the first Exists.
                        return this._id == null || Unit.Equals(this._rootFolders, null) || Unit.Equals(this._rootXerFiles, null) || Unit.Equals(this._nestedXerFiles, null) || Unit.Equals(this._inactiveNestedFolders, null) || ArrayModule.Exists<string>(FuncConvert.FromFunc<string, bool>((string value) => value == null), this._rootFolders) || ArrayModule.Exists<ValueTuple<string, SerializedSnapshot[]>>(FuncConvert.FromFunc<ValueTuple<string, SerializedSnapshot[]>, bool>(delegate (ValueTuple<string, SerializedSnapshot[]> _arg1)
                        {
                            // A root file entry is missing data when its path is null or any of
                            // its snapshots reports missing data.
                            SerializedSnapshot[] item = _arg1.Item2;
                            string item2 = _arg1.Item1;
                            return item2 == null || ArrayModule.Exists<SerializedSnapshot>(FuncConvert.FromFunc<SerializedSnapshot, bool>((SerializedSnapshot snap) => snap.IsMissingData), item);
                        }), this._rootXerFiles) || ArrayModule.Exists<ValueTuple<string, bool?, SerializedSnapshot[]>>(FuncConvert.FromFunc<ValueTuple<string, bool?, SerializedSnapshot[]>, bool>(delegate (ValueTuple<string, bool?, SerializedSnapshot[]> _arg2)
                        {
                            SerializedSnapshot[] item3 = _arg2.Item3;
                            string item4 = _arg2.Item1;
                            bool? item5 = _arg2.Item2;
                            // Nested entries add one more check: a null flag is missing, while
                            // false is a valid value.
                            return item4 == null || item5 == null || ArrayModule.Exists<SerializedSnapshot>(FuncConvert.FromFunc<SerializedSnapshot, bool>((SerializedSnapshot snap) => snap.IsMissingData), item3);
                        }), this._nestedXerFiles) || ArrayModule.Exists<string>(FuncConvert.FromFunc<string, bool>((string value) => value == null), this._inactiveNestedFolders);
                    }
                }

                /// <summary>
                /// Properties only return the stored references, so callers share the same arrays
                /// the record holds.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public Guid? id
                {
                    get
                    {
                        return this._id;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public string[] rootFolders
                {
                    get
                    {
                        return this._rootFolders;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 2)]
                public ValueTuple<string, SerializedSnapshot[]>[] rootXerFiles
                {
                    get
                    {
                        return this._rootXerFiles;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 3)]
                public ValueTuple<string, bool?, SerializedSnapshot[]>[] nestedXerFiles
                {
                    get
                    {
                        return this._nestedXerFiles;
                    }
                }

                [CompilationMapping(SourceConstructFlags.Field, 4)]
                public string[] inactiveNestedFolders
                {
                    get
                    {
                        return this._inactiveNestedFolders;
                    }
                }

                /// <summary>
                /// Arrays are stored by reference without copying, so changing them later changes
                /// this record's equality and hash.
                /// </summary>
                public SerializedDataset(Guid? id, string[] rootFolders, ValueTuple<string, SerializedSnapshot[]>[] rootXerFiles, ValueTuple<string, bool?, SerializedSnapshot[]>[] nestedXerFiles, string[] inactiveNestedFolders)
                {
                    this._id = id;
                    this._rootFolders = rootFolders;
                    this._rootXerFiles = rootXerFiles;
                    this._nestedXerFiles = nestedXerFiles;
                    this._inactiveNestedFolders = inactiveNestedFolders;
                }

                public override string ToString()
                {
                    // The %+A format prints the record structurally, field by field, including
                    // nested arrays.
                    return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SerializedDataset, string>>(new PrintfFormat<FSharpFunc<SerializedDataset, string>, Unit, string, string, SerializedDataset>("%+A")).Invoke(this);
                }

                public int GetHashCode(IEqualityComparer comp)
                {
                    if (this == null)
                    {
                        return 0;
                    }
                    int num = 0;
                    // Fields are folded in reverse order, inactiveNestedFolders first and id last.
                    // Each step adds the constant, the field hash and the previous value shifted
                    // left 6 plus shifted right 2. Example: starting from 0, the first step leaves
                    // num equal to the constant plus the hash of inactiveNestedFolders.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string[]>(comp, this._inactiveNestedFolders) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<string, bool?, SerializedSnapshot[]>[]>(comp, this._nestedXerFiles) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ValueTuple<string, SerializedSnapshot[]>[]>(comp, this._rootXerFiles) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string[]>(comp, this._rootFolders) + ((num << 6) + (num >> 2)));
                    // The id is mixed last and its result is returned directly instead of being
                    // stored in num.
                    return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid?>(comp, this._id) + ((num << 6) + (num >> 2)));
                }

                /// <summary>
                /// Uses the F# generic equality comparer, so arrays hash by contents and the result
                /// stays consistent with the Equals overloads.
                /// </summary>
                public override int GetHashCode()
                {
                    return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
                }

                /// <summary>
                /// Comparer-driven equality for structural comparisons, where the given comparer is
                /// passed down to each field and into the nested arrays.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp)
                {
                    if (this == null)
                    {
                        return obj == null;
                    }
                    bool result;
                    // Any other type, or a null obj, falls to false.
                    if (obj is SerializedDataset)
                    {
                        SerializedDataset serializedDataset = (SerializedDataset)obj;
                        // The && chain checks id, rootFolders, rootXerFiles, nestedXerFiles and
                        // inactiveNestedFolders in that order and stops at the first unequal
                        // field; arrays compare length and then element by element.
                        result = (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid?>(comp, this._id, serializedDataset._id) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string[]>(comp, this._rootFolders, serializedDataset._rootFolders) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<string, SerializedSnapshot[]>[]>(comp, this._rootXerFiles, serializedDataset._rootXerFiles) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ValueTuple<string, bool?, SerializedSnapshot[]>[]>(comp, this._nestedXerFiles, serializedDataset._nestedXerFiles) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string[]>(comp, this._inactiveNestedFolders, serializedDataset._inactiveNestedFolders));
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }

                /// <summary>
                /// Typed equality with equivalence-relation semantics; the nested ifs act as an
                /// &amp;&amp; chain over the five fields in declaration order.
                /// </summary>
                public bool Equals(SerializedDataset obj)
                {
                    if (this == null)
                    {
                        return obj == null;
                    }
                    bool result;
                    if (obj != null)
                    {
                        if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid?>(this._id, obj._id))
                        {
                            // Array fields compare by contents, so two separately built arrays
                            // holding equal strings are equal, and two null arrays are equal.
                            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<string[]>(this._rootFolders, obj._rootFolders))
                            {
                                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<string, SerializedSnapshot[]>[]>(this._rootXerFiles, obj._rootXerFiles))
                                {
                                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ValueTuple<string, bool?, SerializedSnapshot[]>[]>(this._nestedXerFiles, obj._nestedXerFiles))
                                    {
                                        result = LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<string[]>(this._inactiveNestedFolders, obj._inactiveNestedFolders);
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                    return result;
                }

                public override bool Equals(object obj)
                {
                    SerializedDataset serializedDataset = obj as SerializedDataset;
                    // Routes through the typed Equals, so a null or foreign object returns false
                    // instead of reaching the field comparisons.
                    return serializedDataset != null && this.Equals(serializedDataset);
                }
            }
        }
    }
}
