/*
 * Defines two data shapes used by the period analysis. SyntheticEventSlot is a two-case tagged
 * value: it either wraps one SyntheticEvent or stands for RemDurationUpdates, which has no
 * payload. CustomizedDiff is an immutable bundle of the before and after snapshots, the before
 * structure, actual starts and finishes, activities in progress at period start, synthetic batches
 * and the set of activities with improper starts. The slot's equality, ordering and hashing all
 * branch on the tag first and only look at the wrapped event when both tags are 0. CustomizedDiff
 * is compared by reference, not by contents.
 */
using Microsoft.FSharp.Core;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using HashCompare = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;
using IntrinsicFunctions = Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions;

namespace Da
{
    public static class Customization
    {
        [Serializable]
        [StructLayout(LayoutKind.Sequential, Size = 1, CharSet = CharSet.Auto)]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public readonly struct SyntheticEventSlot : IEquatable<SyntheticEventSlot>, IStructuralEquatable, IComparable<SyntheticEventSlot>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly SyntheticEvent item;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static SyntheticEventSlot NewSyntheticEvent(SyntheticEvent item)
            {
                // The trailing bool only selects this constructor over the (int, byte) one and is
                // not stored.
                return new SyntheticEventSlot(item, 0, false);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSyntheticEvent
            {
                [System.Diagnostics.DebuggerNonUserCode()]
                get
                {
                    return this._tag == 0;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static SyntheticEventSlot RemDurationUpdates
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    // Builds a new slot with tag 1 on each access; the case has no payload, so
                    // every such slot equals every other.
                    return new SyntheticEventSlot(1, default(byte));
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsRemDurationUpdates
            {
                [System.Diagnostics.DebuggerNonUserCode()]
                get
                {
                    return this._tag == 1;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            internal SyntheticEventSlot(SyntheticEvent item, int _tag, bool a)
            {
                this.item = item;
                this._tag = _tag;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [System.Diagnostics.DebuggerNonUserCode()]
            public SyntheticEvent Item
            {
                [System.Diagnostics.DebuggerNonUserCode()]
                get
                {
                    return this.item;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            internal SyntheticEventSlot(int _tag, byte a) : this()
            {
                this._tag = _tag;
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [System.Diagnostics.DebuggerNonUserCode()]
                get
                {
                    return this._tag;
                }
            }

            [System.Runtime.CompilerServices.SpecialName]
            [System.Diagnostics.DebuggerNonUserCode()]
            internal object __DebugDisplay()
            {
                // Called through the DebuggerDisplay attribute on the struct to show the slot in
                // debugger windows, using F#'s structured printf formatting.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SyntheticEventSlot, string>, Unit, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                // %+A prints the case name and, for tag 0, the wrapped event using F#'s structured
                // formatting.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SyntheticEventSlot, string>, Unit, string, string, SyntheticEventSlot>("%+A")).Invoke(this);
            }

            public int CompareTo(SyntheticEventSlot obj)
            {
                // Ordering is by tag first. A wrapped event (tag 0) against RemDurationUpdates
                // (tag 1) gives 0 - 1 = -1, so every wrapped event sorts before the payload-free
                // case. With tags 0 and 1 the difference stays between -1 and 1.
                var diff = this._tag - obj._tag;
                if (diff == 0)
                {
                    int index = this.Tag;
                    switch (index)
                    {
                        case 0:
                            // Two wrapped events are ordered by F#'s generic comparer applied to
                            // their items.
                            return LanguagePrimitives.GenericComparer.Compare(this.item, obj.item);
                        default:
                            // Two RemDurationUpdates slots have nothing to compare, so they rank
                            // as equal.
                            return 0;
                    }
                }
                else
                {
                    return diff;
                }
            }

            public int CompareTo(object obj)
            {
                // Unboxes without a type check, so obj must be a boxed SyntheticEventSlot; null or
                // any other type makes the cast throw.
                return this.CompareTo((SyntheticEventSlot)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                // Follows the same tag-first rule as the typed CompareTo. On a tie at tag 0, it
                // passes the caller's comparer to the item's comparer-taking CompareTo, so nested
                // fields use it as well.
                var diff = this._tag - ((SyntheticEventSlot)obj)._tag;
                if (diff == 0)
                {
                    int index = this.Tag;
                    switch (index)
                    {
                        case 0:
                            return this.item.CompareTo(((SyntheticEventSlot)obj).item, comp);
                        default:
                            return 0;
                    }
                }
                else
                {
                    return diff;
                }
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                // For tag 0, num starts at 0, so the shift terms add nothing and the result is
                // -1640531527 plus the item's hash; an item hash of 100 gives -1640531427. The
                // RemDurationUpdates case hashes to its tag, 1.
                int num = 0;
                switch (this.Tag)
                {
                    case 0:
                        num = 0;
                        num = -1640531527 + (this.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        break;
                    default:
                        num = this._tag;
                        break;
                }
                return num;
            }

            public override int GetHashCode()
            {
                // The default hash uses F#'s generic equality comparer, matching the comparer-free
                // equality paths.
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                // Null and other types compare unequal instead of raising an error.
                if (!(obj is SyntheticEventSlot))
                {
                    return false;
                }
                else
                {
                    SyntheticEventSlot syntheticEventSlot = (SyntheticEventSlot)obj;
                    // Slots of different cases are never equal, whatever the wrapped event holds.
                    if (this._tag != syntheticEventSlot._tag)
                    {
                        return false;
                    }
                    else
                    {
                        int index = this.Tag;
                        switch (index)
                        {
                            case 0:
                                // Wrapped events are compared with the supplied comparer, so its
                                // structural rules reach into the event.
                                return HashCompare.GenericEqualityWithComparerIntrinsic<SyntheticEvent>(comp, this.item, syntheticEventSlot.item);
                            default:
                                return true;
                        }
                    }
                }
            }

            public bool Equals(SyntheticEventSlot obj)
            {
                if (this._tag != obj._tag)
                {
                    return false;
                }
                else
                {
                    int index = this.Tag;
                    switch (index)
                    {
                        case 0:
                            // The typed path relies on SyntheticEvent's own Equals rather than on
                            // any comparer.
                            return this.item.Equals(obj.item);
                        default:
                            return true;
                    }
                }
            }

            public override bool Equals(object obj)
            {
                if (!(obj is SyntheticEventSlot))
                {
                    return false;
                }
                else
                {
                    SyntheticEventSlot syntheticEventSlot = (SyntheticEventSlot)obj;
                    return this.Equals(syntheticEventSlot);
                }
            }
        }

        /// <summary>
        /// Equality and hashing come from object identity: the class has ReferenceEquality and no
        /// Equals override. Two diffs built from identical data therefore count as different keys
        /// in a dictionary or set.
        /// </summary>
        [Serializable]
        [ReferenceEqualityAttribute]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class CustomizedDiff
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _id;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Types.ScheduleSnapshot _before;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly Types.ScheduleSnapshot _after;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ScheduleStructure.AnalyzedStructure _beforeStructure;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ActivityStartedEvent[] _actualStarts;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly ActivityFinishedEvent[] _actualFinishes;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int[] _inProgressActsAtPeriodStart;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly SyntheticBatch[] _syntheticBatches;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly HashSet<int> _actsWithImproperStarts;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int id
            {
                get
                {
                    return this._id;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public Types.ScheduleSnapshot before
            {
                get
                {
                    return this._before;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public Types.ScheduleSnapshot after
            {
                get
                {
                    return this._after;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public ScheduleStructure.AnalyzedStructure beforeStructure
            {
                get
                {
                    return this._beforeStructure;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public ActivityStartedEvent[] actualStarts
            {
                get
                {
                    return this._actualStarts;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public ActivityFinishedEvent[] actualFinishes
            {
                get
                {
                    return this._actualFinishes;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public int[] inProgressActsAtPeriodStart
            {
                get
                {
                    return this._inProgressActsAtPeriodStart;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public SyntheticBatch[] syntheticBatches
            {
                get
                {
                    return this._syntheticBatches;
                }
            }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public HashSet<int> actsWithImproperStarts
            {
                get
                {
                    return this._actsWithImproperStarts;
                }
            }
            /// <summary>
            /// Stores each argument as given, with no copying or validation. The arrays and the
            /// HashSet stay shared with the caller, so changes made through either reference show
            /// through the other. readonly only fixes which object each field points to, and null
            /// arguments are accepted.
            /// </summary>
            public CustomizedDiff(int id, Types.ScheduleSnapshot before, Types.ScheduleSnapshot after, ScheduleStructure.AnalyzedStructure beforeStructure, ActivityStartedEvent[] actualStarts, ActivityFinishedEvent[] actualFinishes, int[] inProgressActsAtPeriodStart, SyntheticBatch[] syntheticBatches, HashSet<int> actsWithImproperStarts)
            {
                this._id = id;
                this._before = before;
                this._after = after;
                this._beforeStructure = beforeStructure;
                this._actualStarts = actualStarts;
                this._actualFinishes = actualFinishes;
                this._inProgressActsAtPeriodStart = inProgressActsAtPeriodStart;
                this._syntheticBatches = syntheticBatches;
                this._actsWithImproperStarts = actsWithImproperStarts;
            }

            public override string ToString()
            {
                // %+A renders the record with its field names, recursing into the snapshots,
                // arrays and set.
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<CustomizedDiff, string>, Unit, string, string, CustomizedDiff>("%+A")).Invoke(this);
            }
        }
    }
}
