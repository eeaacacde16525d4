/*
 * Supplies structural equality, ordering and hashing for SimulationParameters, a record struct
 * SimulationPtr, and a set of FSharpFunc subclasses that act as closures for the simulation code.
 * The central comparer, EventsEqual, takes a pair of simulation events. It indexes the first
 * event's items by activity id into a dictionary it keeps between calls, then hands that
 * dictionary to a per-item matcher class that checks every item of the second event against it.
 * IntervalEventsEqual does the same for interval events only. The remaining classes wrap single
 * operations, each fixed over captured arguments so it can be passed as a one-argument function:
 * merging event groups, clamping remaining durations, target finish lookup, batch float minima,
 * taking a minimum, and a dictionary lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using Microsoft.FSharp.Collections;
using UtilFs;
using UtilFs.Collections;
using static Da.Calendars;
using static Da.Customization;
using static Da.Types;

namespace Da {
    public static partial class Simulation {
        public sealed partial class SimulationParameters: IEquatable<SimulationParameters>, IComparable, IComparable<SimulationParameters>, IStructuralEquatable, IStructuralComparable {
            /// <summary>
            /// Orders by target first, using comp, and lets nearCriticalMax decide only when the
            /// targets tie, in ascending order. For example, equal targets with nearCriticalMax 3
            /// against 5 return -1. A null argument sorts before a non-null instance. The cast on
            /// the next line throws InvalidCastException when obj is some other type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                SimulationParameters other = (SimulationParameters) obj;

                if (this != null) {
                    if ((SimulationParameters) obj != null) {
                        int result;
                        SchedulingEngine.BackwardPassTarget target = this.target;
                        SchedulingEngine.BackwardPassTarget otherTarget = other.target;

                        // A nonzero result from the target comparison is returned unchanged by the
                        // two checks below, so its sign alone decides the order.
                        result = target.CompareTo((object) otherTarget, comp);

                        if (result < 0) {
                            return result;
                        }

                        if (result > 0) {
                            return result;
                        }

                        int value = this.nearCriticalMax;
                        int otherValue = other.nearCriticalMax;

                        if (value < otherValue) {
                            return -1;
                        }

                        return value > otherValue? 1 : 0;
                    }

                    // This instance is non-null and the argument is null, so this instance is the
                    // greater one.
                    return 1;
                }

                if ((SimulationParameters) obj != null) {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Folds nearCriticalMax and then the target's hash into a running value. Each step
            /// adds a constant plus the incoming value plus the previous hash shifted left 6 and
            /// right 2. It must cover the same two fields as Equals, or equal parameters could hash
            /// differently. Swapping the fold order changes every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int hash = 0;

                    // With hash starting at 0, this first step reduces to the constant plus
                    // nearCriticalMax.
                    hash = -1640531527 + (this.nearCriticalMax + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (this.target.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));

                    return hash;
                }

                return 0;
            }

            /// <summary>
            /// Uses F#'s generic equality comparer, so the hash agrees with the structural Equals
            /// overloads below.
            /// </summary>
            public sealed override int GetHashCode() {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false for any obj that is not a SimulationParameters. Otherwise the targets
            /// must be equal under comp and nearCriticalMax must match.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                if (this != null) {
                    SimulationParameters other = obj as SimulationParameters;

                    if (other != null) {
                        SchedulingEngine.BackwardPassTarget target = this.target;
                        SchedulingEngine.BackwardPassTarget otherTarget = other.target;

                        if (target.Equals((object) otherTarget, comp)) {
                            return this.nearCriticalMax == other.nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return !(obj != null);
            }

            /// <summary>
            /// Same test as the comparer-aware overload, but the targets are compared with their
            /// own Equals rather than through a supplied comparer.
            /// </summary>
            public bool Equals(SimulationParameters obj) {
                if (this != null) {
                    if (obj != null) {
                        if (this.target.Equals(obj.target)) {
                            return this.nearCriticalMax == obj.nearCriticalMax;
                        }

                        return false;
                    }

                    return false;
                }

                return !(obj != null);
            }

            /// <summary>
            /// Routes to the typed overload. Null and objects of any other type give false.
            /// </summary>
            public sealed override bool Equals(object obj) {
                SimulationParameters other = obj as SimulationParameters;

                if (other != null) {
                    return Equals(other);
                }

                return false;
            }
        }

        [Serializable]
        [StructAttribute]
        [CompilationMappingAttribute(SourceConstructFlags.RecordType)]
        public partial struct SimulationPtr: IEquatable<SimulationPtr>, IStructuralEquatable {
            /// <summary>
            /// Backing store for the simulation property. Equality and hashing of the record cover
            /// this field together with idxValue and dataDateValue.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal DiffSimulation simulationValue;

            /// <summary>
            /// A struct option, so ValueNone and ValueSome are both held inline in the record
            /// without a separate allocation.
            /// </summary>
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal FSharpValueOption<int> idxValue;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            internal int dataDateValue;

            /// <summary>
            /// The CompilationMapping field numbers 0, 1 and 2 set the order in which F# reflection
            /// and %A printing list the record's fields.
            /// </summary>
            [CompilationMappingAttribute(SourceConstructFlags.Field, 0)]
            public DiffSimulation simulation {
                get {
                    return simulationValue;
                }
            }

            [CompilationMappingAttribute(SourceConstructFlags.Field, 1)]
            public FSharpValueOption<int> idx {
                get {
                    return idxValue;
                }
            }

            [CompilationMappingAttribute(SourceConstructFlags.Field, 2)]
            public int dataDate {
                get {
                    return dataDateValue;
                }
            }

            public SimulationPtr(DiffSimulation simulation, FSharpValueOption<int> idx, int dataDate) {
                simulationValue = simulation;
                idxValue = idx;
                dataDateValue = dataDate;
            }

            /// <summary>
            /// Formats with the F# "%+A" specifier, which prints the record structurally with its
            /// field names.
            /// </summary>
            public override string ToString() {
                return PrintFormatToString(new PrintfFormat<FSharpFunc<SimulationPtr, string>, Unit, string, string, SimulationPtr>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Folds dataDate first, then idx through its comparer-aware hash, then simulation
            /// through F# generic hashing with comp. Each step uses the same shift-and-add mix as
            /// SimulationParameters. Reordering the steps changes the resulting values.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                int hash = 0;

                // The first step starts from 0, so hash becomes the constant plus dataDate.
                hash = -1640531527 + (dataDateValue + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (idxValue.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DiffSimulation>(comp, simulationValue) + ((hash << 6) + (hash >> 2)));

                return hash;
            }
        }

        /// <summary>
        /// Predicate that is true for every event except one whose detail carries union case tag 4.
        /// </summary>
        [Serializable]
        internal sealed class IsNotRevision: FSharpFunc<SimulationEvent, bool> {
            [DebuggerNonUserCodeAttribute]
            internal IsNotRevision() {

            }

            public override bool Invoke(SimulationEvent evt) {
                return !(evt.detail.Tag == 4);
            }

            /// <summary>
            /// The class captures no state, so this single shared instance serves every caller.
            /// </summary>
            internal static readonly IsNotRevision Instance = new IsNotRevision();
        }

        /// <summary>
        /// Matches one start jump of the second event against the first event's jumps through the
        /// captured dictionary. An activity id absent from the dictionary fails the match.
        /// Otherwise isPostponement and isPartialDriver must both equal the stored pair.
        /// </summary>
        [Serializable]
        internal sealed class StartJumpMatches: FSharpFunc<StartJump, bool> {
            /// <summary>
            /// Maps each activity id to its (isPostponement, isPartialDriver) pair. EventsEqual
            /// clears and refills this dictionary before each comparison, so it reflects only the
            /// event currently being compared.
            /// </summary>
            public Dictionary<int, ValueTuple<bool, bool>> startJumps1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal StartJumpMatches(Dictionary<int, ValueTuple<bool, bool>> startJumps1ByActId) {
                this.startJumps1ByActId = startJumps1ByActId;
            }

            public override bool Invoke(StartJump jump2) {
                FSharpValueOption<ValueTuple<bool, bool>> found;
                int activityId = jump2.activityId;

                // A Tag of 0 on the returned FSharpValueOption is ValueNone, which is handled on
                // the next line as "no such activity".
                found = General.__na0737b51f2201b12c048cd47(startJumps1ByActId, activityId);

                if (found.Tag == 0) {
                    return false;
                }

                bool isPostponement;
                ValueTuple<bool, bool> values = found.Item;
                isPostponement = values.Item1;
                values = found.Item;

                bool isPartialDriver = values.Item2;

                // Example: a stored (true, false) matches a jump with isPostponement true and
                // isPartialDriver false. A jump with (true, true) gives false.
                if (jump2.isPostponement == isPostponement) {
                    return jump2.isPartialDriver == isPartialDriver;
                }

                return false;
            }
        }

        /// <summary>
        /// Finish-jump counterpart of StartJumpMatches. It applies the same lookup by activity id
        /// and the same two-flag comparison against a dictionary refilled by EventsEqual.
        /// </summary>
        [Serializable]
        internal sealed class FinishJumpMatches: FSharpFunc<FinishJump, bool> {
            public Dictionary<int, ValueTuple<bool, bool>> finishJumps1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal FinishJumpMatches(Dictionary<int, ValueTuple<bool, bool>> finishJumps1ByActId) {
                this.finishJumps1ByActId = finishJumps1ByActId;
            }

            /// <summary>
            /// A jump whose activity is missing from the first event's set gives false. Otherwise
            /// both flags must match the stored pair.
            /// </summary>
            public override bool Invoke(FinishJump jump2) {
                FSharpValueOption<ValueTuple<bool, bool>> found;
                int activityId = jump2.activityId;

                found = General.__na0737b51f2201b12c048cd47(finishJumps1ByActId, activityId);

                if (found.Tag == 0) {
                    return false;
                }

                bool isPostponement;
                ValueTuple<bool, bool> values = found.Item;
                isPostponement = values.Item1;
                values = found.Item;

                bool isPartialDriver = values.Item2;

                if (jump2.isPostponement == isPostponement) {
                    return jump2.isPartialDriver == isPartialDriver;
                }

                return false;
            }
        }

        /// <summary>
        /// Matches one early actual of the second event against the first event's actuals, keyed by
        /// activity id. The dictionary tuple is laid out in the order built in EventsEqual: Item1
        /// forecast, Item2 workingTimeDelta, Item3 isStart, Item4 forcedStart, Item5 hasImpact.
        /// </summary>
        [Serializable]
        internal sealed class EarlyActualMatches: FSharpFunc<EarlyActual, bool> {
            public Dictionary<int, ValueTuple<int, int, bool, bool, bool>> actuals1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal EarlyActualMatches(
                Dictionary<int, ValueTuple<int, int, bool, bool, bool>> actuals1ByActId
            ) {
                this.actuals1ByActId = actuals1ByActId;
            }

            public override bool Invoke(EarlyActual actual2) {
                FSharpValueOption<ValueTuple<int, int, bool, bool, bool>> found;
                // This variable first holds the activity id used for the lookup. It is reused at
                // the Item2 read to hold workingTimeDelta, so it is not the delta until then.
                int workingTimeDelta = actual2.activityId;

                found = General.__na0737b51f2201b12c048cd47(actuals1ByActId, workingTimeDelta);

                if (found.Tag == 0) {
                    return false;
                }
                ValueTuple<int, int, bool, bool, bool> values = found.Item;
                workingTimeDelta = values.Item2;
                values = found.Item;

                bool isStart = values.Item3;

                values = found.Item;

                bool hasImpact = values.Item5;

                values = found.Item;
                int forecast = values.Item1;
                values = found.Item;

                bool forcedStart = values.Item4;

                // All five fields must be equal. A single mismatch, such as forecast 10 against
                // 12, gives false.
                if (actual2.forecast == forecast && actual2.workingTimeDelta == workingTimeDelta && actual2.isStart == isStart && actual2.forcedStart == forcedStart) {
                    return actual2.hasImpact == hasImpact;
                }

                return false;
            }
        }

        /// <summary>
        /// Matches an interval of the second event by activity id. The status is compared with ==
        /// and the criticality with structural Equals under F#'s generic comparer.
        /// </summary>
        [Serializable]
        internal sealed class SameIntervalForEvent: FSharpFunc<ActivityInterval, bool> {
            public Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal SameIntervalForEvent(
                Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId
            ) {
                this.intervals1ByActId = intervals1ByActId;
            }

            public override bool Invoke(ActivityInterval interval2) {
                FSharpValueOption<ValueTuple<IntervalStatus, Criticality>> found;
                int activityId = interval2.activityId;

                found = General.__na0737b51f2201b12c048cd47(intervals1ByActId, activityId);

                if (found.Tag == 0) {
                    return false;
                }
                IntervalStatus status;
                ValueTuple<IntervalStatus, Criticality> values = found.Item;

                status = values.Item1;

                values = found.Item;

                Criticality criticality = values.Item2;

                if (interval2.status == status) {
                    return interval2.criticality.Equals(criticality, LanguagePrimitives.GenericEqualityComparer);
                }

                return false;
            }
        }

        /// <summary>
        /// Decides whether two events are equal. Their details must be the same union case with the
        /// same number of items. Every item of the second event must match the first event's item
        /// with the same activity id, and start, finish and targetFinishDelta must also agree. Item
        /// order does not matter: [A, B] equals [B, A]. The four captured dictionaries are reused
        /// across calls, so one instance handles only one comparison at a time.
        /// </summary>
        [Serializable]
        internal sealed class EventsEqual: FSharpFunc<Tuple<SimulationEvent, SimulationEvent>, bool> {
            public Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId;

            public Dictionary<int, ValueTuple<bool, bool>> startJumps1ByActId;

            public Dictionary<int, ValueTuple<bool, bool>> finishJumps1ByActId;

            public Dictionary<int, ValueTuple<int, int, bool, bool, bool>> actuals1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal EventsEqual(
                Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId,
                Dictionary<int, ValueTuple<bool, bool>> startJumps1ByActId,
                Dictionary<int, ValueTuple<bool, bool>> finishJumps1ByActId,
                Dictionary<int, ValueTuple<int, int, bool, bool, bool>> actuals1ByActId
            ) {
                this.intervals1ByActId = intervals1ByActId;
                this.startJumps1ByActId = startJumps1ByActId;
                this.finishJumps1ByActId = finishJumps1ByActId;
                this.actuals1ByActId = actuals1ByActId;
            }

            public override bool Invoke(Tuple<SimulationEvent, SimulationEvent> tupledArg) {
                SimulationEvent event1 = tupledArg.Item1;
                SimulationEvent event2 = tupledArg.Item2;
                SimulationEventDetail detail1 = event1.detail;
                SimulationEventDetail detail2 = event2.detail;
                bool detailsEqual;

                // Cases 1, 2 and 3 handle finish jumps, early actuals and intervals. The default
                // branch handles start jumps, which it requires to be tag 0 on the second event.
                switch (detail1.Tag) {
                    case 1: {
                        if (detail2.Tag != 1) {
                            detailsEqual = false;
                            break;
                        }

                        FinishJump[] finishJumps2 = ((SimulationEventDetail.FinishJumps) detail2).item;
                        FinishJump[] finishJumps1 = ((SimulationEventDetail.FinishJumps) detail1).item;

                        // Checking the lengths first is what makes "every item of event2 has a
                        // match" stand in for full equality of the two arrays.
                        if (finishJumps1.Length != finishJumps2.Length) {
                            detailsEqual = false;
                            break;
                        }

                        // Clearing removes entries from the previous invocation, which would
                        // otherwise let an activity absent from event1 still match.
                        finishJumps1ByActId.Clear();
                        int index = 0;

                        FinishJump finishJump;

                        for ( ; index < finishJumps1.Length; index++) {
                            finishJump = finishJumps1[index];
                            // Dictionary.Add throws ArgumentException if event1 holds two finish
                            // jumps for the same activity id.
                            finishJumps1ByActId.Add(finishJump.activityId, new ValueTuple<bool, bool>(finishJump.isPostponement, finishJump.isPartialDriver));
                        }

                        // ForAll stops at the first failing item. Two empty arrays pass the length
                        // check and give true.
                        detailsEqual = ArrayModule.ForAll(new FinishJumpMatches(finishJumps1ByActId), finishJumps2);
                        break;
                    }

                    case 2: {
                        if (detail2.Tag != 2) {
                            detailsEqual = false;
                            break;
                        }

                        EarlyActual[] actuals2 = ((SimulationEventDetail.EarlyActuals) detail2).item;
                        EarlyActual[] actuals1 = ((SimulationEventDetail.EarlyActuals) detail1).item;

                        if (actuals1.Length != actuals2.Length) {
                            detailsEqual = false;
                            break;
                        }

                        // Reset for the same reason as the finish-jump dictionary, because this
                        // one is also shared across invocations.
                        actuals1ByActId.Clear();
                        int index = 0;

                        EarlyActual actual;

                        for ( ; index < actuals1.Length; index++) {
                            actual = actuals1[index];

                            // The field order here must stay in step with the tuple items read by
                            // EarlyActualMatches, or fields will be compared against the wrong
                            // values.
                            actuals1ByActId.Add(actual.activityId, new ValueTuple<int, int, bool, bool, bool>(
                                actual.forecast,
                                actual.workingTimeDelta,
                                actual.isStart,
                                actual.forcedStart,
                                actual.hasImpact
                            ));
                        }

                        detailsEqual = ArrayModule.ForAll(new EarlyActualMatches(actuals1ByActId), actuals2);
                        break;
                    }

                    case 3: {
                        if (detail2.Tag != 3) {
                            detailsEqual = false;
                            break;
                        }

                        ActivityInterval[] intervals2 = ((SimulationEventDetail.Interval) detail2).item;
                        ActivityInterval[] intervals1 = ((SimulationEventDetail.Interval) detail1).item;

                        if (intervals1.Length != intervals2.Length) {
                            detailsEqual = false;
                            break;
                        }

                        // Refills the interval dictionary with this event's (status, criticality)
                        // pairs. Duplicate activity ids throw, as with Add in the other branches.
                        intervals1ByActId.Clear();
                        int index = 0;

                        ActivityInterval interval;

                        for ( ; index < intervals1.Length; index++) {
                            interval = intervals1[index];
                            intervals1ByActId.Add(interval.activityId, new ValueTuple<IntervalStatus, Criticality>(interval.status, interval.criticality));
                        }

                        detailsEqual = ArrayModule.ForAll(new SameIntervalForEvent(intervals1ByActId), intervals2);
                        break;
                    }

                    case 4:
                        if (detail2.Tag != 4) {
                            detailsEqual = false;
                            break;
                        }

                        throw new Exception("implement");

                    case 5:
                        if (detail2.Tag != 5) {
                            detailsEqual = false;
                            break;
                        }

                        throw new Exception("implement");

                    default: {
                        if (detail2.Tag != 0) {
                            detailsEqual = false;
                            break;
                        }

                        StartJump[] startJumps2 = ((SimulationEventDetail.StartJumps) detail2).item;
                        StartJump[] startJumps1 = ((SimulationEventDetail.StartJumps) detail1).item;

                        if (startJumps1.Length != startJumps2.Length) {
                            detailsEqual = false;
                            break;
                        }

                        // Rebuilds the start-jump dictionary from event1 before the matcher reads
                        // it.
                        startJumps1ByActId.Clear();
                        int index = 0;

                        StartJump startJump;

                        for ( ; index < startJumps1.Length; index++) {
                            startJump = startJumps1[index];
                            startJumps1ByActId.Add(startJump.activityId, new ValueTuple<bool, bool>(startJump.isPostponement, startJump.isPartialDriver));
                        }

                        detailsEqual = ArrayModule.ForAll(new StartJumpMatches(startJumps1ByActId), startJumps2);
                        break;
                    }
                }

                // Equal details are not enough on their own. Example: two identical interval lists
                // with finishes 20 and 21 give false here.
                if (detailsEqual && event1.start == event2.start && event1.finish == event2.finish) {
                    return event1.targetFinishDelta == event2.targetFinishDelta;
                }

                return false;
            }
        }

        /// <summary>
        /// Collapses a group of events into one event that carries the given idx. A one-element
        /// group is copied with only the idx replaced. A larger group takes its start from the
        /// first element, its finish from the last element, the sum of all targetFinishDelta
        /// values, and the first element's detail. An empty group throws at group[0].
        /// </summary>
        [Serializable]
        internal sealed class MergeEventGroup: OptimizedClosures.FSharpFunc<int, SimulationEvent[], SimulationEvent> {
            [DebuggerNonUserCodeAttribute]
            internal MergeEventGroup() {

            }

            public override SimulationEvent Invoke(
                int idx, SimulationEvent[] group
            ) {
                SimulationEvent single;

                if (group.Length == 1) {
                    single = group[0];

                    return new SimulationEvent(idx * 1, single.start, single.finish, single.targetFinishDelta, single.detail);
                }

                // Start and finish are taken by position rather than by searching for the minimum
                // and maximum. The result therefore spans the group's real range only when the
                // group is in time order.
                int newIdx = idx * 1;
                int firstValue = group[0].start;
                int lastValue = group[group.Length - 0 - 1].finish;

                int total = 0;
                int index = 0;

                for ( ; index < group.Length; index++) {
                    // Example: deltas 1 and 3 with starts and finishes (2, 5) and (5, 9) merge to
                    // start 2, finish 9, delta 4. The checked addition throws OverflowException
                    // rather than wrapping around.
                    total = checked(total + group[index].targetFinishDelta);
                }

                // The details of every element after the first are dropped.
                return new SimulationEvent(newIdx, firstValue, lastValue, total, group[0].detail);
            }

            /// <summary>
            /// Stateless, so one shared instance serves all calls.
            /// </summary>
            internal static readonly MergeEventGroup Instance = new MergeEventGroup();
        }

        /// <summary>
        /// Same interval check as SameIntervalForEvent, but with its own class and a dictionary
        /// supplied by IntervalEventsEqual. An activity missing from the first event gives false.
        /// </summary>
        [Serializable]
        internal sealed class SameIntervalForIntervalEvent: FSharpFunc<ActivityInterval, bool> {
            public Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal SameIntervalForIntervalEvent(
                Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId
            ) {
                this.intervals1ByActId = intervals1ByActId;
            }

            public override bool Invoke(ActivityInterval interval2) {
                FSharpValueOption<ValueTuple<IntervalStatus, Criticality>> found;
                int activityId = interval2.activityId;

                found = General.__na0737b51f2201b12c048cd47(intervals1ByActId, activityId);

                if (found.Tag == 0) {
                    return false;
                }
                IntervalStatus status;
                ValueTuple<IntervalStatus, Criticality> values = found.Item;

                status = values.Item1;
                values = found.Item;

                Criticality criticality = values.Item2;

                if (interval2.status == status) {
                    return interval2.criticality.Equals(criticality, LanguagePrimitives.GenericEqualityComparer);
                }

                return false;
            }
        }

        /// <summary>
        /// Compares two events by their interval lists alone. Both details must be tag 3 with equal
        /// length, and every interval in the second must match the first's interval for the same
        /// activity. Any other detail case on either side gives false, even for two identical
        /// events. Unlike EventsEqual, it ignores start, finish and targetFinishDelta.
        /// </summary>
        [Serializable]
        internal sealed class IntervalEventsEqual: OptimizedClosures.FSharpFunc<SimulationEvent, SimulationEvent, bool> {
            public Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId;

            [DebuggerNonUserCodeAttribute]
            internal IntervalEventsEqual(
                Dictionary<int, ValueTuple<IntervalStatus, Criticality>> intervals1ByActId
            ) {
                this.intervals1ByActId = intervals1ByActId;
            }

            public override bool Invoke(
                SimulationEvent simEvent1,
                SimulationEvent simEvent2
            ) {
                ValueTuple<SimulationEventDetail, SimulationEventDetail> details = new ValueTuple<SimulationEventDetail, SimulationEventDetail>(simEvent1.detail, simEvent2.detail);

                if (details.Item1.Tag == 3) {
                    SimulationEventDetail.Interval interval1 = (SimulationEventDetail.Interval) details.Item1;

                    if (details.Item2.Tag == 3) {
                        SimulationEventDetail.Interval interval2 = (SimulationEventDetail.Interval) details.Item2;
                        ActivityInterval[] intervals2 = interval2.item;
                        ActivityInterval[] intervals1 = interval1.item;

                        if (intervals1.Length != intervals2.Length) {
                            return false;
                        }

                        // The captured dictionary persists across invocations, so it is emptied
                        // before this call's intervals are loaded.
                        intervals1ByActId.Clear();
                        int index = 0;

                        for ( ; index < intervals1.Length; index++) {
                            ActivityInterval interval = intervals1[index];
                            intervals1ByActId.Add(interval.activityId, new ValueTuple<IntervalStatus, Criticality>(interval.status, interval.criticality));
                        }

                        return ArrayModule.ForAll(new SameIntervalForIntervalEvent(intervals1ByActId), intervals2);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Maps an activity id to a pair of that id and its remaining duration minus diff.after's
        /// value for the same id, floored at 0. Example: remaining 10 with a diff of 4 gives (id,
        /// 6), and a diff of 12 gives (id, 0).
        /// </summary>
        [Serializable]
        internal sealed class RemainingForActivity: FSharpFunc<int, Tuple<int, int>> {
            public ScheduleInputs<ProcessedCalendar> scheduleInputs;

            public CustomizedDiff diff;

            [DebuggerNonUserCodeAttribute]
            internal RemainingForActivity(
                ScheduleInputs<ProcessedCalendar> scheduleInputs,
                CustomizedDiff diff
            ) {
                this.scheduleInputs = scheduleInputs;
                this.diff = diff;
            }

            public override Tuple<int, int> Invoke(int actId) {
                int diffValue;
                TypedIndexArray<int> diffValues = diff.after.activityRemainingDuration;
                diffValue = diffValues.rawArrayUnsafe[actId];
                int activityId = actId;

                int remaining;
                TypedIndexArray<ActivityParameters> parameters = scheduleInputs.activities;
                remaining = parameters.rawArrayUnsafe[actId].remainingDuration - diffValue;

                int clamped;

                // A zero or negative difference is reported as 0, so the result is never negative.
                if (0 < remaining) {
                    clamped = remaining;
                } else {
                    clamped = 0;
                }

                return new Tuple<int, int>(activityId, clamped);
            }
        }

        /// <summary>
        /// Fixes target and scheduleInputs so getTargetFinish can be applied to a forward-pass
        /// output as a one-argument function.
        /// </summary>
        [Serializable]
        internal sealed class TargetFinishOfForwardPass: FSharpFunc<ScheduleCalculationForwardPassOutput, int> {
            public ScheduleInputs<ProcessedCalendar> scheduleInputs;
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public SchedulingEngine.BackwardPassTarget target;

            [DebuggerNonUserCodeAttribute]
            internal TargetFinishOfForwardPass(
                ScheduleInputs<ProcessedCalendar> scheduleInputs,
                SchedulingEngine.BackwardPassTarget target
            ) {
                this.scheduleInputs = scheduleInputs;
                this.target = target;
            }

            public override int Invoke(ScheduleCalculationForwardPassOutput forwardPass) {
                return getTargetFinish(target, scheduleInputs, forwardPass);
            }
        }

        /// <summary>
        /// Fixes the network and the before start and finish float arrays so
        /// getBatchMinBeforeActivityFloat can be applied to each structure change batch.
        /// </summary>
        [Serializable]
        internal sealed class BatchMinBeforeFloat: FSharpFunc<ScheduleStructure.StructureChangeBatch, int> {
            public TypedIndexArray<int> beforeStartFloat;

            public TypedIndexArray<int> beforeFinishFloat;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public UnifiedNetwork network;

            [DebuggerNonUserCodeAttribute]
            internal BatchMinBeforeFloat(
                TypedIndexArray<int> beforeStartFloat,
                TypedIndexArray<int> beforeFinishFloat,
                UnifiedNetwork network
            ) {
                this.beforeStartFloat = beforeStartFloat;
                this.beforeFinishFloat = beforeFinishFloat;
                this.network = network;
            }

            public override int Invoke(ScheduleStructure.StructureChangeBatch batch) {
                return ScheduleStructure.getBatchMinBeforeActivityFloat(network, beforeStartFloat, beforeFinishFloat, batch);
            }
        }

        /// <summary>
        /// Same as BatchMinBeforeFloat, but passes the after float arrays to
        /// getBatchMinAfterActivityFloat.
        /// </summary>
        [Serializable]
        internal sealed class BatchMinAfterFloat: FSharpFunc<ScheduleStructure.StructureChangeBatch, int> {
            public TypedIndexArray<int> afterStartFloat;

            public TypedIndexArray<int> afterFinishFloat;

            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public UnifiedNetwork network;

            [DebuggerNonUserCodeAttribute]
            internal BatchMinAfterFloat(
                TypedIndexArray<int> afterStartFloat,
                TypedIndexArray<int> afterFinishFloat,
                UnifiedNetwork network
            ) {
                this.afterStartFloat = afterStartFloat;
                this.afterFinishFloat = afterFinishFloat;
                this.network = network;
            }

            public override int Invoke(ScheduleStructure.StructureChangeBatch batch) {
                return ScheduleStructure.getBatchMinAfterActivityFloat(network, afterStartFloat, afterFinishFloat, batch);
            }
        }

        /// <summary>
        /// Two-argument minimum in curried form, usable as a reducer. On a tie it returns e2, which
        /// is the same value. It is stateless and shared through Instance.
        /// </summary>
        [Serializable]
        internal sealed class MinOf: OptimizedClosures.FSharpFunc<int, int, int> {
            [DebuggerNonUserCodeAttribute]
            internal MinOf() {

            }

            public override int Invoke(int e1, int e2) {
                if (e1 < e2) {
                    return e1;
                }

                return e2;
            }

            internal static readonly Simulation.MinOf Instance = new Simulation.MinOf();
        }

        /// <summary>
        /// Looks an activity up in the captured map. The Dictionary indexer throws
        /// KeyNotFoundException for an id the map does not contain, so callers must pass only ids
        /// that are present.
        /// </summary>
        [Serializable]
        internal sealed class MinRemainingBeforeStall: FSharpFunc<int, int> {
            [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)]
            public Dictionary<int, int> actMinRemainingBeforeStall;

            [DebuggerNonUserCodeAttribute]
            internal MinRemainingBeforeStall(Dictionary<int, int> actMinRemainingBeforeStall) {
                this.actMinRemainingBeforeStall = actMinRemainingBeforeStall;
            }

            public override int Invoke(int act) {
                return actMinRemainingBeforeStall[act];
            }
        }
    }
}
