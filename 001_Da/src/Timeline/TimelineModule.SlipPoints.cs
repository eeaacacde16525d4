/*
 * Turns per-activity sub-event accumulators into display records for one timeline event, and
 * defines a record of revision sort keys with an ordering. SubEventBuilder is the mapping function
 * applied to each (activity id, sub-event type) entry. For each entry it picks a description by
 * type and summarises push minus pull. It then rescales every interval and slip point with
 * IntervalNormalizer and SlipPointNormalizer. Those two share the same eventStart and
 * invEventLength, so all positions land on one event-relative scale where eventStart maps to 0.
 * RevisionSortKeys stores 26 (key, direction) pairs and orders records field by field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class TimelineModule
    {
        internal sealed partial class IntervalNormalizer : FSharpFunc<System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType>, System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType>>
        {
            /// <summary>
            /// Rescales both ends of an interval with the same affine map as SlipPointNormalizer,
            /// using this instance's eventStart and invEventLength fields, and passes the push/pull
            /// tag through unchanged.
            /// </summary>
            public override System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType> Invoke(System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType> entry)
            {
                // Only the interval is rescaled; the push/pull tag is copied as it is, so each
                // output pairs with the same tag as its input.
                Da.Shared.PushPullType pushPull = entry.Item2;
                Da.Shared.CoordinateInterval interval = entry.Item1;
                // For eventStart 10 and invEventLength 0.25 (event length 4), the interval 10..14
                // becomes 0..1 and 12..13 becomes 0.5..0.75. Points outside the event land below 0
                // or above 1; they are not clamped. Start and Finish are mapped independently, so
                // their order is kept only while invEventLength is positive.
                return new System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType>(new Da.Shared.CoordinateInterval((interval.Start - eventStart) * invEventLength, (interval.Finish - eventStart) * invEventLength), pushPull);
            }
        }

        /// <summary>
        /// Same rescaling as IntervalNormalizer, applied to a single position. Each built sub-event
        /// creates its own instance with the same two values, so intervals and points line up on
        /// one scale.
        /// </summary>
        [Serializable]
        internal sealed class SlipPointNormalizer : FSharpFunc<System.ValueTuple<double, Da.Shared.PushPullType>, System.ValueTuple<double, Da.Shared.PushPullType>>
        {
            /// <summary>
            /// Absolute position that maps to 0 after rescaling.
            /// </summary>
            public double eventStart;

            /// <summary>
            /// Reciprocal of the event length, so rescaling is a multiply rather than a divide. The
            /// code does not guard it: a zero-length event yields infinity here before this type is
            /// reached, and then every point rescales to infinity or NaN.
            /// </summary>
            public double invEventLength;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SlipPointNormalizer(double eventStart, double invEventLength)
            {
                this.eventStart = eventStart;
                this.invEventLength = invEventLength;
            }

            /// <summary>
            /// Invoked once per element when the sequence is mapped in SubEventBuilder.Invoke.
            /// </summary>
            public override System.ValueTuple<double, Da.Shared.PushPullType> Invoke(System.ValueTuple<double, Da.Shared.PushPullType> slipPoint)
            {
                double position = slipPoint.Item1;
                Da.Shared.PushPullType pushPull = slipPoint.Item2;
                // Example: eventStart 10 and invEventLength 0.25 move position 11 to (11 - 10) *
                // 0.25 = 0.25. The push/pull tag is returned unchanged.
                return new System.ValueTuple<double, Da.Shared.PushPullType>((position - eventStart) * invEventLength, pushPull);
            }
        }

        /// <summary>
        /// Maps one dictionary entry, keyed by (activity id, sub-event type) and holding an
        /// accumulator, to a finished TimelineSubEvent. The four fields are fixed at construction
        /// and reused for every entry it is applied to.
        /// </summary>
        [Serializable]
        internal sealed class SubEventBuilder<T> : FSharpFunc<KeyValuePair<System.ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator>, TimelineSubEvent>
        {
            /// <summary>
            /// Passed to getHoursPerDay with each activity id, so description durations are
            /// formatted in that activity's own working-day length.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Types.ScheduleInputs<T> scheduleInputs;

            /// <summary>
            /// Ids of activities whose early finish also counts as an early start; only the
            /// EarlyFinish wording depends on it.
            /// </summary>
            public System.Collections.Generic.HashSet<int> actsWithForcedEarlyStarts;

            /// <summary>
            /// Forwarded unchanged to the interval and point normalizers built in Invoke.
            /// </summary>
            public double eventStart;

            public double invEventLength;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SubEventBuilder(Types.ScheduleInputs<T> scheduleInputs, System.Collections.Generic.HashSet<int> actsWithForcedEarlyStarts, double eventStart, double invEventLength)
            {
                this.scheduleInputs = scheduleInputs;
                this.actsWithForcedEarlyStarts = actsWithForcedEarlyStarts;
                this.eventStart = eventStart;
                this.invEventLength = invEventLength;
            }

            /// <summary>
            /// Builds the record in four steps: the text from the type and the accumulated amount,
            /// the push/pull summary, the normalized intervals, and the normalized slip points. No
            /// state is changed, so each entry can be mapped independently and in any order.
            /// </summary>
            public override TimelineSubEvent Invoke(KeyValuePair<System.ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator> kvp)
            {
                System.ValueTuple<int, TimelineSubEventType> key = kvp.Key;
                TimelineSubEventType subEventType = key.Item2;
                int activityId = key.Item1;
                string text;
                // Each handled type formats kvp.Value.amount as a duration string, with the
                // activity's hours per day passed as ValueSome so the helper can express it in
                // days.
                switch (subEventType)
                {
                    // The type decides only the wording; the amount is formatted the same way in
                    // every branch.
                    case TimelineSubEventType.Postponement:
                        text = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("postponed by %P()", new object[1] { Da.Shared.Helpers.getDurationString(Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(getHoursPerDay(scheduleInputs, activityId)), kvp.Value.amount) }, null));
                        break;
                    case TimelineSubEventType.EarlyStart:
                        text = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("started early by %P()", new object[1] { Da.Shared.Helpers.getDurationString(Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(getHoursPerDay(scheduleInputs, activityId)), kvp.Value.amount) }, null));
                        break;
                    case TimelineSubEventType.Stall:
                        text = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("stalled for %P()", new object[1] { Da.Shared.Helpers.getDurationString(Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(getHoursPerDay(scheduleInputs, activityId)), kvp.Value.amount) }, null));
                        break;
                    // An activity in actsWithForcedEarlyStarts gets a text stating that it also
                    // started early. Otherwise the plain early-finish text is used.
                    case TimelineSubEventType.EarlyFinish:
                        text = ((!actsWithForcedEarlyStarts.Contains(activityId)) ? Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("finished early by %P()", new object[1] { Da.Shared.Helpers.getDurationString(Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(getHoursPerDay(scheduleInputs, activityId)), kvp.Value.amount) }, null)) : Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("finished (and implicitly started) early by %P()", new object[1] { Da.Shared.Helpers.getDurationString(Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(getHoursPerDay(scheduleInputs, activityId)), kvp.Value.amount) }, null)));
                        break;
                    // Any enum value other than the four handled ones reaches this branch and
                    // throws, so a new TimelineSubEventType needs its own case here.
                    default:
                        throw new System.Exception("impossible");
                }

                string descriptionText = text;
                // Net slippage is push minus pull and keeps its sign. For example, push 5 and pull
                // 2 give 3, while push 2 and pull 5 give -3.
                int slippage = kvp.Value.push - kvp.Value.pull;
                // The summary keeps push, pull and the signed slippage, but its duration string
                // uses the absolute value with ValueNone for hours per day. So -3 and 3 produce
                // the same text, formatted without an activity's day length.
                PushPullSummary pushPullSummary = new PushPullSummary(kvp.Value.push, kvp.Value.pull, slippage, Da.Shared.Helpers.getDurationString(FSharpValueOption<double>.ValueNone, System.Math.Abs(slippage)));
                // ToArray forces the lazy map right away, so the stored array holds already
                // rescaled intervals instead of a sequence that would rescale on each enumeration.
                System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType>[] intervals = SeqModule.ToArray<System.ValueTuple<Da.Shared.CoordinateInterval, Da.Shared.PushPullType>>(SeqModule.Map(new IntervalNormalizer(eventStart, invEventLength), kvp.Value.intervals));
                // Slip points are rescaled with the same eventStart and invEventLength as the
                // intervals above, keeping both on one 0-to-1 event scale.
                System.ValueTuple<double, Da.Shared.PushPullType>[] slipPoints = SeqModule.ToArray<System.ValueTuple<double, Da.Shared.PushPullType>>(SeqModule.Map(new SlipPointNormalizer(eventStart, invEventLength), kvp.Value.slipPoints));
                // The rescaled intervals and points travel together in one PushPullSequence; their
                // relative order is the accumulator's order.
                return new TimelineSubEvent(activityId, subEventType, descriptionText, pushPullSummary, new PushPullSequence(intervals, slipPoints));
            }
        }

        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed partial class RevisionSortKeys : System.IEquatable<RevisionSortKeys>, System.Collections.IStructuralEquatable, System.IComparable<RevisionSortKeys>, System.IComparable, IStructuralComparable
        {
            /// <summary>
            /// Immutable record of 26 (RevisionKey, RevisionKeyDirection) pairs. The backing fields
            /// are hidden from the debugger so only the properties show, and it is marked
            /// serializable.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised3;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarDefinitionRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarAssignmentRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarAssignmentRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> constraintRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> constraintRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> actualStartRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> actualStartRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised3;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> suspedResumeRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> suspedResumeRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> wbsAssignmentRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> wbsAssignmentRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> activityRenamed1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> activityRenamed2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised1;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised2;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised3;

            /// <summary>
            /// The Field index on each property, 0 through 25, fixes the record's field order for
            /// F# reflection and printing. The comparison starts at index 0.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> NetworkRevised1 => networkRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> NetworkRevised2 => networkRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> NetworkRevised3 => networkRevised3;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> CalendarDefinitionRevised1 => calendarDefinitionRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> CalendarAssignmentRevised1 => calendarAssignmentRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> CalendarAssignmentRevised2 => calendarAssignmentRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActivityTypeRevised1 => activityTypeRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActivityTypeRevised2 => activityTypeRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ConstraintRevised1 => constraintRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ConstraintRevised2 => constraintRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActualStartRevised1 => actualStartRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActualStartRevised2 => actualStartRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActualFinishRevised1 => actualFinishRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 13)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActualFinishRevised2 => actualFinishRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 14)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> RemainingDurationRevised1 => remainingDurationRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 15)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> RemainingDurationRevised2 => remainingDurationRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 16)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> RemainingDurationRevised3 => remainingDurationRevised3;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 17)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> SuspedResumeRevised1 => suspedResumeRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 18)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> SuspedResumeRevised2 => suspedResumeRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 19)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> WbsAssignmentRevised1 => wbsAssignmentRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 20)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> WbsAssignmentRevised2 => wbsAssignmentRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 21)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActivityRenamed1 => activityRenamed1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 22)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> ActivityRenamed2 => activityRenamed2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 23)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> LagRevised1 => lagRevised1;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 24)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> LagRevised2 => lagRevised2;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 25)]
            public System.ValueTuple<RevisionKey, RevisionKeyDirection> LagRevised3 => lagRevised3;

            /// <summary>
            /// Takes all 26 pairs positionally, in the same order as the Field indexes. A swapped
            /// argument of the same tuple type compiles but changes the sort order.
            /// </summary>
            public RevisionSortKeys(System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> networkRevised3, System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarDefinitionRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarAssignmentRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> calendarAssignmentRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> activityTypeRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> constraintRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> constraintRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> actualStartRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> actualStartRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> actualFinishRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> remainingDurationRevised3, System.ValueTuple<RevisionKey, RevisionKeyDirection> suspedResumeRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> suspedResumeRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> wbsAssignmentRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> wbsAssignmentRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> activityRenamed1, System.ValueTuple<RevisionKey, RevisionKeyDirection> activityRenamed2, System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised1, System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised2, System.ValueTuple<RevisionKey, RevisionKeyDirection> lagRevised3)
            {
                this.networkRevised1 = networkRevised1;
                this.networkRevised2 = networkRevised2;
                this.networkRevised3 = networkRevised3;
                this.calendarDefinitionRevised1 = calendarDefinitionRevised1;
                this.calendarAssignmentRevised1 = calendarAssignmentRevised1;
                this.calendarAssignmentRevised2 = calendarAssignmentRevised2;
                this.activityTypeRevised1 = activityTypeRevised1;
                this.activityTypeRevised2 = activityTypeRevised2;
                this.constraintRevised1 = constraintRevised1;
                this.constraintRevised2 = constraintRevised2;
                this.actualStartRevised1 = actualStartRevised1;
                this.actualStartRevised2 = actualStartRevised2;
                this.actualFinishRevised1 = actualFinishRevised1;
                this.actualFinishRevised2 = actualFinishRevised2;
                this.remainingDurationRevised1 = remainingDurationRevised1;
                this.remainingDurationRevised2 = remainingDurationRevised2;
                this.remainingDurationRevised3 = remainingDurationRevised3;
                this.suspedResumeRevised1 = suspedResumeRevised1;
                this.suspedResumeRevised2 = suspedResumeRevised2;
                this.wbsAssignmentRevised1 = wbsAssignmentRevised1;
                this.wbsAssignmentRevised2 = wbsAssignmentRevised2;
                this.activityRenamed1 = activityRenamed1;
                this.activityRenamed2 = activityRenamed2;
                this.lagRevised1 = lagRevised1;
                this.lagRevised2 = lagRevised2;
                this.lagRevised3 = lagRevised3;
            }

            /// <summary>
            /// Formats the record with F#'s %+A structural printer, which lists every field by
            /// name.
            /// </summary>
            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<RevisionSortKeys, string>, Microsoft.FSharp.Core.Unit, string, string, RevisionSortKeys>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders two records lexicographically. NetworkRevised1 is compared first with F#'s
            /// generic comparer, and a non-zero result decides it. On a tie, the rest of the
            /// ordering is decided by compareRevisionSortKeysFromSecond.
            /// </summary>
            public int CompareTo(RevisionSortKeys obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // The generic comparer compares tuples element by element, so the
                        // RevisionKey is compared first and the direction only breaks ties.
                        System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        System.ValueTuple<RevisionKey, RevisionKeyDirection> valueTuple = networkRevised1;
                        System.ValueTuple<RevisionKey, RevisionKeyDirection> valueTuple2 = obj.networkRevised1;
                        // The raw comparer result is returned as is, not clamped to -1 or 1, so
                        // callers should test only its sign.
                        int num = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(genericComparer, valueTuple, valueTuple2);
                        if (num < 0)
                        {
                            return num;
                        }

                        if (num > 0)
                        {
                            return num;
                        }

                        // The null argument is passed straight through to the helper that
                        // continues with the remaining fields.
                        return compareRevisionSortKeysFromSecond(this, obj, null);
                    }

                    // A null argument sorts before any instance, so this record compares greater.
                    return 1;
                }

                // Reached only when this is null, in which case a non-null argument compares
                // greater.
                if (obj != null)
                {
                    return -1;
                }

                // Two nulls compare equal.
                return 0;
            }

            /// <summary>
            /// Non-generic IComparable entry point. The cast throws InvalidCastException for any
            /// other type, and a null argument reaches the typed overload as null, which returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((RevisionSortKeys)obj);
            }

            /// <summary>
            /// Structural comparison used by F# when an outer comparer is in effect. It follows the
            /// same field order and null rules as CompareTo(RevisionSortKeys), but uses the
            /// supplied comparer for every field instead of the default generic one.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                // The cast happens before the null checks, so a non-RevisionSortKeys argument
                // throws here rather than returning an order.
                RevisionSortKeys revisionSortKeys = (RevisionSortKeys)obj;
                if (this != null)
                {
                    if ((RevisionSortKeys)obj != null)
                    {
                        System.ValueTuple<RevisionKey, RevisionKeyDirection> valueTuple = networkRevised1;
                        System.ValueTuple<RevisionKey, RevisionKeyDirection> valueTuple2 = revisionSortKeys.networkRevised1;
                        // Using comp instead of a fixed comparer lets a caller's comparer reach
                        // the nested RevisionKey and direction values too.
                        int num = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, valueTuple, valueTuple2);
                        if (num < 0)
                        {
                            return num;
                        }

                        if (num > 0)
                        {
                            return num;
                        }

                        // The same comparer is passed on so the remaining fields are ordered by
                        // the same rules as the first one.
                        return compareRevisionSortKeysFromSecondWithComparer(comp, this, revisionSortKeys, null);
                    }

                    // As in the typed overload, a null argument makes this record compare greater.
                    return 1;
                }

                if ((RevisionSortKeys)obj != null)
                {
                    return -1;
                }

                return 0;
            }
        }
    }
}
