using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class Simulation
    {
        /// <summary>Keeps the latest project finish any pass of the simulation has reached.</summary>
        internal static void updateMaxProjectFinish(FSharpRef<int> maxProjectFinish, Types.ScheduleCalculationForwardPassOutput forwardPass)
        {
            if (forwardPass.cuj > maxProjectFinish.contents)
            {
                maxProjectFinish.contents = forwardPass.cuj;
            }
        }

        /// <summary>The engine's buffers and outputs for the inputs, sized by activities and relationships.</summary>
        internal static Types.ScheduleCalculationOutputs createScheduleOutputs<a>(Types.ScheduleInputs<a> inputs)
        {
            int numActs = inputs.activities.rawArrayUnsafe.Length;
            int numRels = inputs.predecessorRelationships.rawArrayUnsafe.Length;
            TypedIndexArray<int> ints(int n) => new TypedIndexArray<int>(new int[n]);
            TypedIndexArray<bool> bools(int n) => new TypedIndexArray<bool>(new bool[n]);
            var buffers = new Types.ScheduleCalculationBuffers(ints(numActs), new List<int>(), new Stack<int>());
            var forwardPass = new Types.ScheduleCalculationForwardPassOutput(
                inputs.dataDate, new TypedIndexArray<Types.ActivityStatus>(new Types.ActivityStatus[numActs]), bools(numActs), bools(numActs),
                ints(numRels), bools(numRels), bools(numRels), ints(numActs), ints(numActs), ints(numActs), new Dictionary<int, int>(), inputs.dataDate, inputs.dataDate);
            var backwardPass = new Types.ScheduleCalculationBackwardPassOutput(
                inputs.dataDate, ints(numActs), ints(numActs), ints(numActs), ints(numActs), ints(numActs), bools(numActs), ints(numActs),
                bools(numActs), bools(numActs), ints(numRels), ints(numRels));
            var criticalSet = new Types.ScheduleCalculationCriticalSetOutput(FSharpValueOption<int>.ValueNone, new HashSet<int>(), new HashSet<int>());
            return new Types.ScheduleCalculationOutputs(buffers, forwardPass, backwardPass, criticalSet);
        }

        /// <summary>
        /// The engine state revisions are applied to, read to annotate each revision with the least
        /// total float of what it touches before and after it. Scheduled once on creation, so the
        /// backward pass holds the floats before the first revision.
        /// </summary>
        internal sealed class RevisionFloats
        {
            internal readonly SchedulingEngine.BackwardPassTarget target;
            internal readonly Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs;
            internal readonly Types.ScheduleCalculationBuffers buffers;
            internal readonly Types.ScheduleCalculationForwardPassOutput forwardPass;
            internal readonly Types.ScheduleCalculationBackwardPassOutput backwardPass;

            internal RevisionFloats(SchedulingEngine.BackwardPassTarget target, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, Types.ScheduleCalculationBuffers buffers, Types.ScheduleCalculationForwardPassOutput forwardPass, Types.ScheduleCalculationBackwardPassOutput backwardPass)
            {
                this.target = target;
                this.inputs = inputs;
                this.buffers = buffers;
                this.forwardPass = forwardPass;
                this.backwardPass = backwardPass;
                SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPass);
            }

            /// <summary>The least of the activity's start and finish total floats, as now scheduled.</summary>
            internal int activityFloat(int actId) => Math.Min(backwardPass.cum.rawArrayUnsafe[actId], backwardPass.cun.rawArrayUnsafe[actId]);

            /// <summary>Reschedules the revised inputs; the activity's float after the revision.</summary>
            internal int afterFloat(int actId)
            {
                SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPass);
                return activityFloat(actId);
            }

            /// <summary>Copies of the start and finish total floats as now scheduled.</summary>
            internal Tuple<TypedIndexArray<int>, TypedIndexArray<int>> copyFloats() =>
                Tuple.Create(new TypedIndexArray<int>((int[])backwardPass.cum.rawArrayUnsafe.Clone()), new TypedIndexArray<int>((int[])backwardPass.cun.rawArrayUnsafe.Clone()));

            /// <summary>Reschedules the revised inputs; the start and finish total floats after the revision.</summary>
            internal Tuple<TypedIndexArray<int>, TypedIndexArray<int>> rescheduledFloats()
            {
                SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPass);
                return Tuple.Create(backwardPass.cum, backwardPass.cun);
            }
        }

        /// <summary>Structural compare, equality and hash over an anonymous record's fields, in F# order.</summary>
        [Serializable]
        public abstract class AnonymousRecordBase : IStructuralEquatable, IStructuralComparable, IComparable
        {
            internal abstract object[] Fields { get; }

            public int CompareTo(object obj, IComparer comp)
            {
                if (obj == null) return 1;
                object[] x = Fields, y = ((AnonymousRecordBase)obj).Fields;
                for (int i = 0; i < x.Length; i++)
                {
                    int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
                    if (c != 0) return c;
                }
                return 0;
            }

            public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!(obj is AnonymousRecordBase other) || other.GetType() != GetType()) return false;
                object[] x = Fields, y = other.Fields;
                for (int i = 0; i < x.Length; i++)
                {
                    if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x[i], y[i])) return false;
                }
                return true;
            }

            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);

            public int GetHashCode(IEqualityComparer comp)
            {
                object[] x = Fields;
                int h = 0;
                for (int i = x.Length - 1; i >= 0; i--)
                {
                    h = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x[i]) + ((h << 6) + (h >> 2)));
                }
                return h;
            }

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>A revision annotated with the floats before and after it: {| afterFloat; beforeFloat; event |}.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EventWithFloats<TAfterFloat, TBeforeFloat, TEvent> : AnonymousRecordBase
        {
            public EventWithFloats(TAfterFloat afterFloat, TBeforeFloat beforeFloat, TEvent @event)
            {
                this.afterFloat = afterFloat;
                this.beforeFloat = beforeFloat;
                this.@event = @event;
            }

            public TAfterFloat afterFloat { get; }
            public TBeforeFloat beforeFloat { get; }
            public TEvent @event { get; }
            internal override object[] Fields => new object[] { afterFloat, beforeFloat, @event };
        }

        /// <summary>A calendar edit annotated with the number of activities on the calendar after it: {| event; numActivitiesAfter |}.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CalendarEditWithActivityCount<TEvent, TNumActivitiesAfter> : AnonymousRecordBase
        {
            public CalendarEditWithActivityCount(TEvent @event, TNumActivitiesAfter numActivitiesAfter)
            {
                this.@event = @event;
                this.numActivitiesAfter = numActivitiesAfter;
            }

            public TEvent @event { get; }
            public TNumActivitiesAfter numActivitiesAfter { get; }
            internal override object[] Fields => new object[] { @event, numActivitiesAfter };
        }

        /// <summary>A duration or name revision annotated with the floats before and after it.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class EventWithRevisedFloats<TAfterFloat, TBeforeFloat, TEvent> : AnonymousRecordBase
        {
            public EventWithRevisedFloats(TAfterFloat afterFloat, TBeforeFloat beforeFloat, TEvent @event)
            {
                this.afterFloat = afterFloat;
                this.beforeFloat = beforeFloat;
                this.@event = @event;
            }

            public TAfterFloat afterFloat { get; }
            public TBeforeFloat beforeFloat { get; }
            public TEvent @event { get; }
            internal override object[] Fields => new object[] { afterFloat, beforeFloat, @event };
        }
    }
}
