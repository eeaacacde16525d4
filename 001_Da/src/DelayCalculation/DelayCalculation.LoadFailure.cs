/*
 * Describes why loading a schedule snapshot can fail, and names the snapshots and array ranges
 * involved, all as immutable values. LoadFailure is a closed set of three cases, each carrying one
 * payload from the parser or the activity graph. Callers tell the cases apart by Tag, by the IsX
 * properties or by a type test. SubArrayRef is an ordered pair of ints, and SnapshotToLoad joins
 * two node ids with project information. Within each type the Equals and GetHashCode overloads
 * agree, so equal values hash alike in dictionaries and sets.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Primavera;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// Every instance is exactly one of the three nested cases. The internal constructor keeps
        /// other assemblies from deriving further cases. The hashing and equality code treats
        /// anything that is not UsesUnsupportedFeatures or HasCycle as ParseError.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]

        public abstract class LoadFailure : IEquatable<LoadFailure>, IStructuralEquatable
        {
            /// <summary>
            /// Case 0: the load stopped because the parser reported an error, which is kept as the
            /// payload.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ParseError : LoadFailure
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly XerParser.ParseScheduleError item;
                [DebuggerNonUserCode]
                internal ParseError(XerParser.ParseScheduleError item) : base()
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public XerParser.ParseScheduleError Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
            /// <summary>
            /// Case 1: the schedule uses features listed in the attached statistics, and the load
            /// was refused for that reason.
            /// </summary>
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class UsesUnsupportedFeatures : LoadFailure
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly XerParser.AdvancedScheduleFeatureStats item;
                [DebuggerNonUserCode]
                internal UsesUnsupportedFeatures(XerParser.AdvancedScheduleFeatureStats item) : base()
                {
                    this.item = item;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public XerParser.AdvancedScheduleFeatureStats Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
            [Serializable]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class HasCycle : LoadFailure
            {
                /// <summary>
                /// Holds the activities that make up the detected cycle. The array reference is
                /// kept as passed in, so later changes to its elements show through Item and change
                /// equality and hashing.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Primavera.Activity[] item;
                [DebuggerNonUserCode]
                internal HasCycle(Primavera.Activity[] item) : base()
                {
                    this.item = item;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Primavera.Activity[] Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return this.item;
                    }
                }
            }
            /// <summary>
            /// Only code inside this assembly can call this constructor, which keeps the set of
            /// cases fixed.
            /// </summary>
            [DebuggerNonUserCode]
            internal LoadFailure()
            {
            }

            /// <summary>
            /// The case constructors are internal, so outside code builds values through this
            /// factory and the two that follow.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static LoadFailure NewParseError(XerParser.ParseScheduleError item)
            {
                return new LoadFailure.ParseError(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsParseError
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is LoadFailure.ParseError;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static LoadFailure NewUsesUnsupportedFeatures(XerParser.AdvancedScheduleFeatureStats item)
            {
                return new LoadFailure.UsesUnsupportedFeatures(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsUsesUnsupportedFeatures
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is LoadFailure.UsesUnsupportedFeatures;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static LoadFailure NewHasCycle(Primavera.Activity[] item)
            {
                return new LoadFailure.HasCycle(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsHasCycle
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is LoadFailure.HasCycle;
                }
            }

            /// <summary>
            /// Numbers the cases in declaration order: ParseError is 0, UsesUnsupportedFeatures is
            /// 1 and HasCycle is 2. Equals checks Tag first, so payloads from different cases are
            /// never cast against each other.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    int result;
                    // Anything that is neither HasCycle nor UsesUnsupportedFeatures gets 0. The
                    // other members read 0 as ParseError.
                    if (this is LoadFailure.HasCycle)
                    {
                        result = 2;
                    }
                    else if (this is LoadFailure.UsesUnsupportedFeatures)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    return result;
                }
            }

            /// <summary>
            /// Supplies the text the debugger shows through the DebuggerDisplay attribute. It uses
            /// its own format string, separate from the one in ToString.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LoadFailure, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<LoadFailure, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LoadFailure, string>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<LoadFailure, string>, Unit, string, string, LoadFailure>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Adds the payload's hash to the seed constant plus (tag &lt;&lt; 6) + (tag &gt;&gt;
            /// 2). That term is 0 for ParseError, 64 for UsesUnsupportedFeatures and 128 for
            /// HasCycle, so the case shifts the result even when payload hashes happen to match.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num;
                switch (this)
                {
                    case UsesUnsupportedFeatures unsupported:
                        num = 1;
                        return -1640531527 + unsupported.item.GetHashCode(comp) + ((num << 6) + (num >> 2));
                    case HasCycle cycle:
                        num = 2;
                        // The array goes through the F# generic hasher with the given comparer, so
                        // the activities it holds drive the hash, not the array reference.
                        return -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, cycle.item) + ((num << 6) + (num >> 2));
                    default:
                        num = 0;
                        // This branch is reached only for Tag 0. The cast would throw for any
                        // other subclass.
                        return -1640531527 + ((ParseError)this).item.GetHashCode(comp) + ((num << 6) + (num >> 2));
                }
            }
            /// <summary>
            /// Sealed, so every subclass hashes through the structural path with F#'s default
            /// comparer and stays consistent with Equals.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for null, for non-LoadFailure objects and for a different case before
            /// any payload is compared. After that, the payload is compared with the supplied
            /// comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is LoadFailure other) || this.Tag != other.Tag)
                {
                    return false;
                }
                switch (this)
                {
                    case UsesUnsupportedFeatures unsupported:
                        return unsupported.item.Equals((object)((UsesUnsupportedFeatures)other).item, comp);
                    case HasCycle cycle:
                        // Compares the arrays element by element with comp. Two distinct array
                        // objects holding equal activities in the same order count as equal.
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cycle.item, ((HasCycle)other).item);
                    default:
                        return ((ParseError)this).item.Equals((object)((ParseError)other).item, comp);
                }
            }

            /// <summary>
            /// Compares payloads through their own Equals and ignores any external comparer. For
            /// the cycle array it uses F# equivalence-relation equality.
            /// </summary>
            public bool Equals(LoadFailure obj)
            {
                if (obj == null || this.Tag != obj.Tag)
                {
                    return false;
                }
                switch (this)
                {
                    case UsesUnsupportedFeatures unsupported:
                        return unsupported.item.Equals(((UsesUnsupportedFeatures)obj).item);
                    case HasCycle cycle:
                        // The comparison is element-wise, so arrays of different lengths or a
                        // different order of activities are unequal.
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(cycle.item, ((HasCycle)obj).item);
                    default:
                        return ((ParseError)this).item.Equals(((ParseError)obj).item);
                }
            }
            /// <summary>
            /// Null and objects of other types give false. Everything else goes through the typed
            /// overload, so both paths always agree.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return (obj as LoadFailure) is LoadFailure obj2 && this.Equals(obj2);
            }
        }
        /// <summary>
        /// Holds a start index and a length that name a slice of some array. As a struct it is
        /// copied by value, and its default value has start 0 and length 0.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public struct SubArrayRef : IEquatable<SubArrayRef>, IStructuralEquatable, IComparable<SubArrayRef>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _startIdx;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _length;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int startIdx
            {
                get
                {
                    return this._startIdx;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int length
            {
                get
                {
                    return this._length;
                }
            }
            /// <summary>
            /// Stores both values as given. Nothing here checks them against the bounds of any
            /// array.
            /// </summary>
            public SubArrayRef(int startIdx, int length)
            {
                this._startIdx = startIdx;
                this._length = length;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SubArrayRef, string>>(new PrintfFormat<FSharpFunc<SubArrayRef, string>, Unit, string, string, DelayCalculation.SubArrayRef>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Orders by startIdx first and uses length only to break ties. For example, (2,5)
            /// against (2,7) gives -1, and (3,0) against (2,9) gives 1.
            /// </summary>
            public int CompareTo(SubArrayRef obj) => this._startIdx < obj._startIdx ? -1 : (this._startIdx > obj._startIdx ? 1 : (this._length < obj._length ? -1 : (this._length > obj._length ? 1 : 0)));
            /// <summary>
            /// Unboxes obj. A null obj throws NullReferenceException, and any other type throws
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((SubArrayRef)obj);
            }

            /// <summary>
            /// The comparer is not consulted. Ordering is fixed by the two ints, exactly as in the
            /// typed CompareTo.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                SubArrayRef other = (SubArrayRef)obj;
                return this.CompareTo(other);
            }
            /// <summary>
            /// Folds length first and then startIdx into a running value that starts at 0. Each
            /// step adds the seed constant, the field and the shifted previous value, and int
            /// arithmetic wraps on overflow. For a length of 5, the first step gives -1640531527 +
            /// 5 = -1640531522.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                // Masking with -1 keeps every bit, so this term equals num << 6.
                num = -1640531527 + this.length + (num << 6 & -1) + (num >> 2);
                return -1640531527 + this.startIdx + (num << 6 & -1) + (num >> 2);
            }
            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // The type test comes first, so null and other types give false and the casts
                // never fail. The comparer is not used, because both fields are plain ints.
                return LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<SubArrayRef>(obj) && (this.startIdx == ((SubArrayRef)obj).startIdx && this.length == ((SubArrayRef)obj).length);
            }
            public bool Equals(SubArrayRef obj)
            {
                return this.startIdx == obj.startIdx && this.length == obj.length;
            }
            public override bool Equals(object obj)
            {
                return LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<SubArrayRef>(obj) && this.Equals((SubArrayRef)obj);
            }
        }

        /// <summary>
        /// Identifies one snapshot to load by an xer node id and a snapshot node id, together with
        /// the ProjectInfo describing it. It is sealed and immutable, and it compares by value.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SnapshotToLoad : IEquatable<SnapshotToLoad>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _xerNodeId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _snapshotNodeId;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ProjectInfo _projectInfo;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int xerNodeId
            {
                get
                {
                    return this._xerNodeId;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int snapshotNodeId
            {
                get
                {
                    return this._snapshotNodeId;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ProjectInfo projectInfo
            {
                get
                {
                    return this._projectInfo;
                }
            }

            public SnapshotToLoad(int xerNodeId, int snapshotNodeId, ProjectInfo projectInfo)
            {
                this._xerNodeId = xerNodeId;
                this._snapshotNodeId = snapshotNodeId;
                this._projectInfo = projectInfo;
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SnapshotToLoad, string>>(new PrintfFormat<FSharpFunc<SnapshotToLoad, string>, Unit, string, string, DelayCalculation.SnapshotToLoad>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Folds projectInfo first, then snapshotNodeId, then xerNodeId into the running value.
            /// With num starting at 0, the first step is the seed plus the hash of projectInfo
            /// under comp.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, this._projectInfo) + ((num << 6) + (num >> 2));
                num = -1640531527 + this._snapshotNodeId + ((num << 6) + (num >> 2));
                return -1640531527 + this._xerNodeId + ((num << 6) + (num >> 2));
            }

            public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Checks the two ints before projectInfo, so a mismatch in the ids returns before the
            /// comparer is called. A null obj or one of another type gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is SnapshotToLoad other && this._xerNodeId == other._xerNodeId && this._snapshotNodeId == other._snapshotNodeId && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this._projectInfo, other._projectInfo);

            /// <summary>
            /// A null argument gives false. ProjectInfo is compared with F# equivalence-relation
            /// equality rather than with a caller's comparer.
            /// </summary>
            public bool Equals(SnapshotToLoad obj) => obj != null && this._xerNodeId == obj._xerNodeId && this._snapshotNodeId == obj._snapshotNodeId && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this._projectInfo, obj._projectInfo);
            /// <summary>
            /// Sealed, so equality through object always goes through the typed overload and
            /// matches the sealed GetHashCode.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                return (obj as SnapshotToLoad) is SnapshotToLoad obj2 && this.Equals(obj2);
            }
        }
    }

}
