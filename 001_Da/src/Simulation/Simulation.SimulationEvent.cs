/*
 * Defines immutable record values for the simulation: an event with four integers and a detail
 * value, an interval pairing start and finish with activity ids, a holder that bundles a
 * customized diff with its events and summary figures, and a pair of simulation parameters. The
 * event and interval types compare and test equality field by field in declaration order, stopping
 * at the first difference. Their hashes fold in the same fields, so values that are equal hash
 * alike. The holder has no value equality and compares by reference. Every value is set once
 * through its constructor and exposed through get-only properties.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using static Microsoft.FSharp.Core.ByRefKinds;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using static Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicOperators;
using static Microsoft.FSharp.Core.Operators;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
namespace Da
{
    public static partial class Simulation
    {
        /// <summary>
        /// Event record with value semantics. Equality, ordering and hashing all use idx, start,
        /// finish, targetFinishDelta and detail, so two separately built events with the same
        /// fields are interchangeable as dictionary keys or set members.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulationEvent : IEquatable<SimulationEvent>, IStructuralEquatable, IComparable<SimulationEvent>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Stores the arguments as given. Nothing checks that start is at most finish or that
            /// idx is in any range.
            /// </summary>
            public SimulationEvent(int idx, int start, int finish, int targetFinishDelta, SimulationEventDetail detail)
            {
                this.idx = idx;
                this.start = start;
                this.finish = finish;
                this.targetFinishDelta = targetFinishDelta;
                this.detail = detail;
            }

            /// <summary>
            /// Formats the value using the implied .NET format specified by the format string.
            /// </summary>
            public override string ToString() => PrintFormatToString((PrintfFormat<FSharpFunc<SimulationEvent, string>, Unit, string, string, SimulationEvent>)new PrintfFormat<FSharpFunc<SimulationEvent, string>, Unit, string, string, SimulationEvent>(((string)"%+A"))).Invoke(this);

            /// <summary>
            /// Orders lexicographically by idx, then start, then finish, then targetFinishDelta,
            /// then detail. Example: idx 3, start 10 against idx 3, start 4 ties on idx and then
            /// returns a positive value on start, and the later fields are never read. Sorting
            /// events therefore groups them by idx first.
            /// </summary>
            public int CompareTo(SimulationEvent obj)
            {
                // The null checks on the receiver keep the result defined with a null this: null
                // ties with null and sorts before any non-null event.
                SimulationEvent obj2 = this;
                if (obj2 != null)
                {
                    if (obj != null)
                    {
                        // Callers should rely only on the sign of each field comparison, not its
                        // magnitude.
                        int num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(obj2.idx, obj.idx);
                        if (num < 0)
                        {
                            return num;
                        }
                        else
                        {
                            if (num > 0)
                            {
                                return num;
                            }
                            num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(obj2.start, obj.start);
                            if (num < 0)
                            {
                                return num;
                            }
                            else
                            {
                                if (num > 0)
                                {
                                    return num;
                                }
                                num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(obj2.finish, obj.finish);
                                if (num < 0)
                                {
                                    return num;
                                }
                                else
                                {
                                    if (num > 0)
                                    {
                                        return num;
                                    }
                                    num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(obj2.targetFinishDelta, obj.targetFinishDelta);
                                    if (num < 0)
                                    {
                                        return num;
                                    }
                                    else
                                    {
                                        if (num > 0)
                                        {
                                            return num;
                                        }
                                        // Detail is the final tie-breaker, reached only when all
                                        // four integers match. It uses generic comparison, so its
                                        // ordering is whatever detail's type defines.
                                        return Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(obj2.detail, obj.detail);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A non-null event sorts after a null argument, so nulls come first in
                        // ascending order.
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException when the argument is not a SimulationEvent. A
            /// null argument passes through as null and yields 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((SimulationEvent)obj);

            /// <summary>
            /// Same field order as the typed overload, but every field, detail included, goes
            /// through the supplied comparer, so that comparer decides the ordering.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                SimulationEvent obj2 = this;
                if (obj2 != null)
                {
                    // A non-event argument makes this cast throw rather than return a sign.
                    var obj3 = (SimulationEvent)obj;
                    if (obj3 != null)
                    {
                        int num = ((IComparer)comp).Compare(obj2.idx, obj3.idx);
                        if (num < 0)
                        {
                            return num;
                        }
                        else
                        {
                            if (num > 0)
                            {
                                return num;
                            }
                            num = ((IComparer)comp).Compare(obj2.start, obj3.start);
                            if (num < 0)
                            {
                                return num;
                            }
                            else
                            {
                                if (num > 0)
                                {
                                    return num;
                                }
                                num = ((IComparer)comp).Compare(obj2.finish, obj3.finish);
                                if (num < 0)
                                {
                                    return num;
                                }
                                else
                                {
                                    if (num > 0)
                                    {
                                        return num;
                                    }
                                    num = ((IComparer)comp).Compare(obj2.targetFinishDelta, obj3.targetFinishDelta);
                                    if (num < 0)
                                    {
                                        return num;
                                    }
                                    else
                                    {
                                        if (num > 0)
                                        {
                                            return num;
                                        }
                                        return ((IComparer)comp).Compare(obj2.detail, obj3.detail);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    // The argument is cast again here, so a non-event argument also throws on this
                    // path.
                    if ((SimulationEvent)obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Folds the fields in reverse declaration order. Each step adds a field to a shifted
            /// and offset copy of the running value. Detail is mixed in first and idx last, so idx
            /// gets the least mixing. Shifts and additions can overflow int, and in C#'s default
            /// unchecked context they wrap instead of throwing.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                SimulationEvent obj = this;
                if (obj != null)
                {
                    int num = 0;
                    // The accumulator starts at 0, so this first step is detail's hash plus the
                    // fixed offset. Detail receives the comparer so its own hash can follow the
                    // caller's equality rules.
                    num = obj.detail.GetHashCode(comp) + (((num << 6) + (num >> 2)) - 1640531527);
                    num = obj.targetFinishDelta + ((num << 6) + (num >> 2) - 1640531527);
                    num = obj.finish + ((num << 6) + (num >> 2) - 1640531527);
                    num = obj.start + ((num << 6) + (num >> 2) - 1640531527);
                    return obj.idx + ((num << 6) + (num >> 2) - 1640531527);
                }
                else
                {
                    // A null receiver hashes to 0.
                    return 0;
                }
            }

            /// <summary>
            /// Position or index value and the first sort key. It is compared and hashed like the
            /// other integers, with no range rule applied here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int idx { get; }

            /// <summary>
            /// Second sort key, read only when idx ties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int start { get; }

            /// <summary>
            /// Third sort key. No ordering against start is enforced.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int finish { get; }

            /// <summary>
            /// Fourth sort key, compared before detail.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int targetFinishDelta { get; }

            /// <summary>
            /// Case value whose tag drives IsProgressRelated. It is also the last comparison and
            /// equality key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SimulationEventDetail detail { get; }

            /// <summary>
            /// Routes the parameterless hash through the structural overload with the default
            /// generic comparer, so both hashes agree for the same comparer.
            /// </summary>
            public sealed override int GetHashCode() => ((IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Returns false for null and for any other type because of the as-cast. The comparer
            /// is passed only to detail, and the integers always use ==.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                SimulationEvent obj2 = this;
                if (obj2 != null)
                {
                    var obj3 = obj as SimulationEvent;
                    if (obj3 != null)
                    {
                        // Checks the integers before detail, so a mismatch in a cheap field
                        // returns false without calling detail's Equals.
                        if (obj2.idx == obj3.idx)
                        {
                            if (obj2.start == obj3.start)
                            {
                                if (obj2.finish == obj3.finish)
                                {
                                    if (obj2.targetFinishDelta == obj3.targetFinishDelta)
                                    {
                                        return obj2.detail.Equals(obj3.detail, comp);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // With a null receiver, the result is true only when the argument is also
                    // null.
                    return !(obj != null);
                }
            }

            /// <summary>
            /// True only for detail tags 0 to 3 and false for every other tag. A new detail case
            /// added with a higher tag reports false until it is listed here.
            /// </summary>
            public bool IsProgressRelated
            {
                get
                {
                    switch (detail.Tag)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            {
                                return true;
                            }
                        default:
                            {
                                return false;
                            }
                    }
                }
            }

            /// <summary>
            /// Typed equality with the same field order as the structural overload, but detail uses
            /// its own Equals without an outside comparer.
            /// </summary>
            public bool Equals(SimulationEvent obj)
            {
                SimulationEvent obj2 = this;
                if (obj2 != null)
                {
                    if (obj != null)
                    {
                        if (obj2.idx == obj.idx)
                        {
                            if (obj2.start == obj.start)
                            {
                                if (obj2.finish == obj.finish)
                                {
                                    if (obj2.targetFinishDelta == obj.targetFinishDelta)
                                    {
                                        return obj2.detail.Equals(obj.detail);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return !(obj != null);
                }
            }

            /// <summary>
            /// The type test rejects null and other types before delegating to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is SimulationEvent)
                {
                    return this.Equals((SimulationEvent)obj);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Value-type interval. Its equality, ordering and hash cover start, finish and the
        /// contents of activityIds.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType), Struct]
        public struct DurationConsumptionInterval : IEquatable<DurationConsumptionInterval>, IStructuralEquatable, IComparable<DurationConsumptionInterval>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Keeps the array reference without copying it, so every copy of this struct shares
            /// one array. Changing its elements later changes the equality and hash of all those
            /// copies.
            /// </summary>
            public DurationConsumptionInterval(int start, int finish, int[] activityIds)
            {
                this.start = start;
                this.finish = finish;
                this.activityIds = activityIds;
            }

            /// <summary>
            /// Formats the value using the implied .NET format specified by the format string.
            /// </summary>
            public override string ToString() => PrintFormatToString((PrintfFormat<FSharpFunc<DurationConsumptionInterval, string>, Unit, string, string, DurationConsumptionInterval>)new PrintfFormat<FSharpFunc<DurationConsumptionInterval, string>, Unit, string, string, DurationConsumptionInterval>(((string)"%+A"))).Invoke(this);

            /// <summary>
            /// Orders by start, then finish, then activityIds. Example: (4, 9) against (4, 7) ties
            /// on start and returns positive on finish, so the arrays are not examined.
            /// </summary>
            public int CompareTo(DurationConsumptionInterval obj)
            {
                // There is no null check here because the receiver is a value type.
                int num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(start, obj.start);
                if (num < 0)
                {
                    return num;
                }
                else
                {
                    if (num > 0)
                    {
                        return num;
                    }
                    num = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer.Compare(finish, obj.finish);
                    if (num < 0)
                    {
                        return num;
                    }
                    else
                    {
                        if (num > 0)
                        {
                            return num;
                        }
                        // The arrays are compared with generic structural comparison, by their
                        // elements rather than by reference, and only when start and finish both
                        // tie.
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, activityIds, obj.activityIds);
                    }
                }
            }

            /// <summary>
            /// Unboxing throws NullReferenceException for a null argument and InvalidCastException
            /// for a value that is not an interval.
            /// </summary>
            public int CompareTo(object obj) => this.CompareTo((DurationConsumptionInterval)(obj));

            /// <summary>
            /// Same field order as the typed overload, but the supplied comparer orders start,
            /// finish and the array elements.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // Casting here throws for null or for another type.
                var obj2 = (DurationConsumptionInterval)(obj);
                int num = ((IComparer)comp).Compare(start, obj2.start);
                if (num < 0)
                {
                    return num;
                }
                else
                {
                    if (num > 0)
                    {
                        return num;
                    }
                    num = ((IComparer)comp).Compare(finish, obj2.finish);
                    if (num < 0)
                    {
                        return num;
                    }
                    else
                    {
                        if (num > 0)
                        {
                            return num;
                        }
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(comp, activityIds, obj2.activityIds);
                    }
                }
            }

            /// <summary>
            /// Folds activityIds, then finish, then start into the running value, each time adding
            /// the field to a shifted copy plus the fixed offset. Start is mixed in last.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                // The array is hashed by its contents through the comparer, so two distinct arrays
                // with equal elements give equal hashes.
                num = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, activityIds) + (((num << 6) + (num >> 2)) - 1640531527));
                num = finish + ((num << 6) + (num >> 2) - 1640531527);
                return start + ((num << 6) + (num >> 2) - 1640531527);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int start { get; }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int finish { get; }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int[] activityIds { get; }

            /// <summary>
            /// Uses the default generic comparer, which keeps this hash consistent with the
            /// parameterless Equals.
            /// </summary>
            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Returns false when the argument is not a boxed interval, null included. The arrays
            /// are compared element-wise through the given comparer, and only after both integers
            /// match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<DurationConsumptionInterval>(obj))
                {
                    return false;
                }
                else
                {
                    var obj2 = (DurationConsumptionInterval)(obj);
                    if (start == obj2.start)
                    {
                        if (finish == obj2.finish)
                        {
                            return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, activityIds, obj2.activityIds);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Start and finish are compared first. The arrays are compared by content only when
            /// both match, so equal bounds with different ids still give false.
            /// </summary>
            public bool Equals(DurationConsumptionInterval obj)
            {
                if (start == obj.start)
                {
                    if (finish == obj.finish)
                    {
                        // Element-wise array equality. Separately allocated arrays with the same
                        // ids count as equal.
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(activityIds, obj.activityIds);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// The type test keeps null and other types from reaching the unboxing cast, which
            /// would otherwise throw.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<DurationConsumptionInterval>(obj))
                {
                    return false;
                }
                else
                {
                    return Equals((DurationConsumptionInterval)(obj));
                }
            }
        }

        /// <summary>
        /// Result holder with reference equality. Two instances built from identical arguments are
        /// not equal, and the type offers no ordering.
        /// </summary>
        [Serializable, ReferenceEquality]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class DiffSimulation
        {
            /// <summary>
            /// Stores every argument by reference without validation. The arrays and indexed
            /// collections passed in stay shared with the caller, so later changes to them show
            /// through this object.
            /// </summary>
            public DiffSimulation(Customization.CustomizedDiff diff, UtilFs.Collections.TypedIndexArray<SimulationEvent> events, ValueTuple<int, ScheduleRevisionBatch>[] scheduleRevisionEvents, int switchToSDAModeEventIdx, int switchToP6ModeEventIdx, int numRemDurationUpdates, UtilFs.Collections.TypedIndexArray<int> initialRemLags, int initialTargetFinish, int finalTargetFinish, int maxProjectFinish, int maxActivityFloat, DurationConsumptionInterval[] consumptionIntervals)
            {
                this.diff = diff;
                this.events = events;
                this.scheduleRevisionEvents = scheduleRevisionEvents;
                this.switchToSDAModeEventIdx = switchToSDAModeEventIdx;
                this.switchToP6ModeEventIdx = switchToP6ModeEventIdx;
                this.numRemDurationUpdates = numRemDurationUpdates;
                this.initialRemLags = initialRemLags;
                this.initialTargetFinish = initialTargetFinish;
                this.finalTargetFinish = finalTargetFinish;
                this.maxProjectFinish = maxProjectFinish;
                this.maxActivityFloat = maxActivityFloat;
                this.consumptionIntervals = consumptionIntervals;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Customization.CustomizedDiff diff { get; }

            /// <summary>
            /// Events held in a typed-index array of SimulationEvent values.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public UtilFs.Collections.TypedIndexArray<SimulationEvent> events { get; }

            /// <summary>
            /// Pairs of an integer and a revision batch, kept in the caller's order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ValueTuple<int, ScheduleRevisionBatch>[] scheduleRevisionEvents { get; }

            /// <summary>
            /// Event index stored as given. It is not checked against the length of events.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int switchToSDAModeEventIdx { get; }

            /// <summary>
            /// Event index stored as given, without a range check.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int switchToP6ModeEventIdx { get; }

            /// <summary>
            /// A count stored as given, with no relation to other fields enforced here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int numRemDurationUpdates { get; }

            /// <summary>
            /// Initial integer values held in a typed-index array.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public UtilFs.Collections.TypedIndexArray<int> initialRemLags { get; }

            /// <summary>
            /// Integer stored as given. Nothing here relates it to finalTargetFinish.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int initialTargetFinish { get; }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int finalTargetFinish { get; }

            /// <summary>
            /// Maximum values stored as given, with no check against the event data.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int maxProjectFinish { get; }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int maxActivityFloat { get; }

            /// <summary>
            /// Consumption intervals in the order supplied. The array is not sorted or copied here.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public DurationConsumptionInterval[] consumptionIntervals { get; }

            /// <summary>
            /// Formats the value using the implied .NET format specified by the format string.
            /// </summary>
            public override string ToString() => PrintFormatToString((PrintfFormat<FSharpFunc<DiffSimulation, string>, Unit, string, string, DiffSimulation>)new PrintfFormat<FSharpFunc<DiffSimulation, string>, Unit, string, string, DiffSimulation>(((string)"%+A"))).Invoke(this);
        }

        [Serializable, StructuralEquality, StructuralComparison]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class SimulationParameters : IEquatable<SimulationParameters>, IStructuralEquatable, IComparable<SimulationParameters>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Stores the backward-pass target and the integer limit without validation.
            /// </summary>
            public SimulationParameters(SchedulingEngine.BackwardPassTarget target, int nearCriticalMax)
            {
                this.target = target;
                this.nearCriticalMax = nearCriticalMax;
            }

            /// <summary>
            /// Formats the value using the implied .NET format specified by the format string.
            /// </summary>
            public override string ToString() => PrintFormatToString((PrintfFormat<FSharpFunc<SimulationParameters, string>, Unit, string, string, SimulationParameters>)new PrintfFormat<FSharpFunc<SimulationParameters, string>, Unit, string, string, SimulationParameters>(((string)"%+A"))).Invoke(this);

            /// <summary>
            /// Orders by target first, then by nearCriticalMax. A null argument gives 1, so null
            /// sorts before any parameters.
            /// </summary>
            public int CompareTo(SimulationParameters obj)
            {
                if (obj != null)
                {
                    // Target is compared through its structural comparison with the default
                    // generic comparer. The integer is consulted only on a tie.
                    int num = target.CompareTo((object)obj.target, LanguagePrimitives.GenericComparer);
                    if (num < 0)
                    {
                        return num;
                    }
                    else
                    {
                        if (num > 0)
                        {
                            return num;
                        }
                        // Returns exactly -1, 0 or 1. Example: 3 against 5 gives -1, 5 against 3
                        // gives 1, and 5 against 5 gives 0.
                        if (nearCriticalMax < obj.nearCriticalMax)
                        {
                            return -1;
                        }
                        return nearCriticalMax > obj.nearCriticalMax ? 1 : 0;
                    }
                }
                else
                {
                    return 1;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException for other types. A null argument reaches the
            /// typed overload and gives 1.
            /// </summary>
            public int CompareTo(object obj) => this.CompareTo((SimulationParameters)(obj));

            /// <summary>
            /// First sort key, compared before nearCriticalMax.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SchedulingEngine.BackwardPassTarget target { get; }

            /// <summary>
            /// Integer limit used as the second sort key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int nearCriticalMax { get; }

        }
    }
}
