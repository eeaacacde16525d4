/*
 * The changes found between two consecutive snapshots (DelayCalculation.diffSnapshots) and the synthetic
 * events the customization turns them into. Activity, relationship, calendar and WBS ids are the
 * unified (global) ids; times are minutes from the unified base date. The record fields keep the
 * names their readers use. Events compare by their fields, so SyntheticEvent and its slots can be
 * ordered and hashed structurally.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public sealed record ActivityStartedEvent(int alz, int ama) : IComparable
    {
        public int CompareTo(object obj) => (alz, ama).CompareTo((((ActivityStartedEvent)obj).alz, ((ActivityStartedEvent)obj).ama));
    }

    public sealed record ActivityFinishedEvent(int amb, int amc) : IComparable
    {
        public int CompareTo(object obj) => (amb, amc).CompareTo((((ActivityFinishedEvent)obj).amb, ((ActivityFinishedEvent)obj).amc));
    }

    /// <summary>A batch of structure changes made in snapshot amd.</summary>
    public sealed record StructureChangedEvent(int amd, ScheduleStructure.StructureChangeBatch ame) : IComparable
    {
        public int CompareTo(object obj) => (amd, ame.GetHashCode()).CompareTo((((StructureChangedEvent)obj).amd, ((StructureChangedEvent)obj).ame.GetHashCode()));
    }

    /// <summary>
    /// Structure changes made in snapshot amf that invert the topological order of structure amh,
    /// so the schedule moves to structure ami.
    /// </summary>
    public sealed record StructureInvertedEvent(int amf, ScheduleStructure.StructureChangeBatch[] amg, int amh, int ami) : IComparable
    {
        public int CompareTo(object obj) => (amf, amh, ami).CompareTo((((StructureInvertedEvent)obj).amf, ((StructureInvertedEvent)obj).amh, ((StructureInvertedEvent)obj).ami));
    }

    /// <summary>Calendar amj moves from version amk (processed calendar aml) to version amm (processed amn).</summary>
    public sealed record CalendarEditedEvent(int amj, int amk, int aml, int amm, int amn) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (CalendarEditedEvent)obj;
            return (amj, amk, aml, amm, amn).CompareTo((o.amj, o.amk, o.aml, o.amm, o.amn));
        }
    }

    public sealed record ActivityCalendarReassignedEvent(int amo, int amp, int amq) : IComparable
    {
        public int CompareTo(object obj) => (amo, amp, amq).CompareTo((((ActivityCalendarReassignedEvent)obj).amo, ((ActivityCalendarReassignedEvent)obj).amp, ((ActivityCalendarReassignedEvent)obj).amq));
    }

    /// <summary>In snapshot amr, activity ams changes type from amt to amu.</summary>
    public sealed record ActivityTypeChangedEvent(int amr, int ams, Primavera.ActivityType amt, Primavera.ActivityType amu) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (ActivityTypeChangedEvent)obj;
            return (amr, ams, amt, amu).CompareTo((o.amr, o.ams, o.amt, o.amu));
        }
    }

    /// <summary>Activity amv's constraint changes from amw to amy; amx and amz are their packed engine forms.</summary>
    public sealed record ConstraintChangedEvent(int amv, Primavera.ActivityConstraint amw, int amx, Primavera.ActivityConstraint amy, int amz) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (ConstraintChangedEvent)obj;
            return (amv, amx, amz).CompareTo((o.amv, o.amx, o.amz));
        }
    }

    public sealed record ActualStartImproperlyChangedEvent(int ana, int anb, FSharpValueOption<int> anc, FSharpValueOption<int> ane) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (ActualStartImproperlyChangedEvent)obj;
            return (ana, anb, anc, ane).CompareTo((o.ana, o.anb, o.anc, o.ane));
        }
    }

    public sealed record ActualFinishImproperlyChangedEvent(int anf, int ang, FSharpValueOption<int> anh, FSharpValueOption<int> ani) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (ActualFinishImproperlyChangedEvent)obj;
            return (anf, ang, anh, ani).CompareTo((o.anf, o.ang, o.anh, o.ani));
        }
    }

    /// <summary>
    /// Activity anj's remaining duration is revised in snapshot ank: anl was its remaining duration
    /// at the period start, anm what the simulation left of it at the period end, ann the revised
    /// remaining duration.
    /// </summary>
    public sealed record ForecastDurationChangedEvent(int anj, int ank, int anl, int anm, int ann) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (ForecastDurationChangedEvent)obj;
            return (anj, ank, anl, anm, ann).CompareTo((o.anj, o.ank, o.anl, o.anm, o.ann));
        }
    }

    public sealed record SuspendResumeChangedEvent(int ano, FSharpValueOption<int> anp, FSharpValueOption<int> anq, FSharpValueOption<int> anr, FSharpValueOption<int> ans) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (SuspendResumeChangedEvent)obj;
            return (ano, anp, anq, anr, ans).CompareTo((o.ano, o.anp, o.anq, o.anr, o.ans));
        }
    }

    public sealed record ActivityWbsNodeChangedEvent(int ant, int anu, int anv) : IComparable
    {
        public int CompareTo(object obj) => (ant, anu, anv).CompareTo((((ActivityWbsNodeChangedEvent)obj).ant, ((ActivityWbsNodeChangedEvent)obj).anu, ((ActivityWbsNodeChangedEvent)obj).anv));
    }

    public sealed record ActivityNameChangedEvent(int anw, int anx, int any) : IComparable
    {
        public int CompareTo(object obj) => (anw, anx, any).CompareTo((((ActivityNameChangedEvent)obj).anw, ((ActivityNameChangedEvent)obj).anx, ((ActivityNameChangedEvent)obj).any));
    }

    /// <summary>Relationship anz (predecessor aoa, successor aob) changes lag from aoc to aod.</summary>
    public sealed record LagChangedEvent(int anz, int aoa, int aob, int aoc, int aod) : IComparable
    {
        public int CompareTo(object obj)
        {
            var o = (LagChangedEvent)obj;
            return (anz, aoa, aob, aoc, aod).CompareTo((o.anz, o.aoa, o.aob, o.aoc, o.aod));
        }
    }

    public sealed record WbsNodeNameChangedEvent(int aoe, int aof, int aog) : IComparable
    {
        public int CompareTo(object obj) => (aoe, aof, aog).CompareTo((((WbsNodeNameChangedEvent)obj).aoe, ((WbsNodeNameChangedEvent)obj).aof, ((WbsNodeNameChangedEvent)obj).aog));
    }

    /// <summary>A revision of the schedule between two snapshots, applied by the simulation (tags 0–13).</summary>
    [Serializable]
    public abstract class SyntheticEvent : IEquatable<SyntheticEvent>, IStructuralEquatable, IComparable<SyntheticEvent>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int StructureChanged = 0;
            public const int StructureInverted = 1;
            public const int CalendarEdited = 2;
            public const int CalendarReassigned = 3;
            public const int ActivityTypeChanged = 4;
            public const int ConstraintChanged = 5;
            public const int ActualStartImproperlyChanged = 6;
            public const int ActualFinishImproperlyChanged = 7;
            public const int ForecastDurationChanged = 8;
            public const int SuspendResumeChanged = 9;
            public const int ActivityWbsNodeChanged = 10;
            public const int ActivityNameChanged = 11;
            public const int LagChanged = 12;
            public const int WbsNodeNameChanged = 13;
        }

        public abstract class Case<T> : SyntheticEvent where T : IComparable
        {
            internal readonly T item;
            internal Case(int tag, T item) : base(tag) { this.item = item; }
            public T Item => item;
            internal override object Payload => item;
        }

        public sealed class StructureChanged : Case<StructureChangedEvent> { internal StructureChanged(StructureChangedEvent e) : base(Tags.StructureChanged, e) { } }
        public sealed class StructureInverted : Case<StructureInvertedEvent> { internal StructureInverted(StructureInvertedEvent e) : base(Tags.StructureInverted, e) { } }
        public sealed class CalendarEdited : Case<CalendarEditedEvent> { internal CalendarEdited(CalendarEditedEvent e) : base(Tags.CalendarEdited, e) { } }
        public sealed class CalendarReassigned : Case<ActivityCalendarReassignedEvent> { internal CalendarReassigned(ActivityCalendarReassignedEvent e) : base(Tags.CalendarReassigned, e) { } }
        public sealed class ActivityTypeChanged : Case<ActivityTypeChangedEvent> { internal ActivityTypeChanged(ActivityTypeChangedEvent e) : base(Tags.ActivityTypeChanged, e) { } }
        public sealed class ConstraintChanged : Case<ConstraintChangedEvent> { internal ConstraintChanged(ConstraintChangedEvent e) : base(Tags.ConstraintChanged, e) { } }
        public sealed class ActualStartImproperlyChanged : Case<ActualStartImproperlyChangedEvent> { internal ActualStartImproperlyChanged(ActualStartImproperlyChangedEvent e) : base(Tags.ActualStartImproperlyChanged, e) { } }
        public sealed class ActualFinishImproperlyChanged : Case<ActualFinishImproperlyChangedEvent> { internal ActualFinishImproperlyChanged(ActualFinishImproperlyChangedEvent e) : base(Tags.ActualFinishImproperlyChanged, e) { } }
        public sealed class ForecastDurationChanged : Case<ForecastDurationChangedEvent> { internal ForecastDurationChanged(ForecastDurationChangedEvent e) : base(Tags.ForecastDurationChanged, e) { } }
        public sealed class SuspendResumeChanged : Case<SuspendResumeChangedEvent> { internal SuspendResumeChanged(SuspendResumeChangedEvent e) : base(Tags.SuspendResumeChanged, e) { } }
        public sealed class ActivityWbsNodeChanged : Case<ActivityWbsNodeChangedEvent> { internal ActivityWbsNodeChanged(ActivityWbsNodeChangedEvent e) : base(Tags.ActivityWbsNodeChanged, e) { } }
        public sealed class ActivityNameChanged : Case<ActivityNameChangedEvent> { internal ActivityNameChanged(ActivityNameChangedEvent e) : base(Tags.ActivityNameChanged, e) { } }
        public sealed class LagChanged : Case<LagChangedEvent> { internal LagChanged(LagChangedEvent e) : base(Tags.LagChanged, e) { } }
        public sealed class WbsNodeNameChanged : Case<WbsNodeNameChangedEvent> { internal WbsNodeNameChanged(WbsNodeNameChangedEvent e) : base(Tags.WbsNodeNameChanged, e) { } }

        public static SyntheticEvent NewStructureChanged(StructureChangedEvent e) => new StructureChanged(e);
        public static SyntheticEvent NewStructureInverted(StructureInvertedEvent e) => new StructureInverted(e);
        public static SyntheticEvent NewCalendarEdited(CalendarEditedEvent e) => new CalendarEdited(e);
        public static SyntheticEvent NewCalendarReassigned(ActivityCalendarReassignedEvent e) => new CalendarReassigned(e);
        public static SyntheticEvent NewActivityTypeChanged(ActivityTypeChangedEvent e) => new ActivityTypeChanged(e);
        public static SyntheticEvent NewConstraintChanged(ConstraintChangedEvent e) => new ConstraintChanged(e);
        public static SyntheticEvent NewActualStartImproperlyChanged(ActualStartImproperlyChangedEvent e) => new ActualStartImproperlyChanged(e);
        public static SyntheticEvent NewActualFinishImproperlyChanged(ActualFinishImproperlyChangedEvent e) => new ActualFinishImproperlyChanged(e);
        public static SyntheticEvent NewForecastDurationChanged(ForecastDurationChangedEvent e) => new ForecastDurationChanged(e);
        public static SyntheticEvent NewSuspendResumeChanged(SuspendResumeChangedEvent e) => new SuspendResumeChanged(e);
        public static SyntheticEvent NewActivityWbsNodeChanged(ActivityWbsNodeChangedEvent e) => new ActivityWbsNodeChanged(e);
        public static SyntheticEvent NewActivityNameChanged(ActivityNameChangedEvent e) => new ActivityNameChanged(e);
        public static SyntheticEvent NewLagChanged(LagChangedEvent e) => new LagChanged(e);
        public static SyntheticEvent NewWbsNodeNameChanged(WbsNodeNameChangedEvent e) => new WbsNodeNameChanged(e);

        private readonly int _tag;
        internal SyntheticEvent(int tag) { _tag = tag; }
        public int Tag => _tag;
        internal abstract object Payload { get; }

        public override string ToString() => Payload.ToString();

        public int CompareTo(SyntheticEvent obj) =>
            obj is null ? 1 : _tag != obj._tag ? _tag.CompareTo(obj._tag) : ((IComparable)Payload).CompareTo(obj.Payload);
        public int CompareTo(object obj) => CompareTo((SyntheticEvent)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((SyntheticEvent)obj);

        public bool Equals(SyntheticEvent obj) => obj is not null && _tag == obj._tag && Payload.Equals(obj.Payload);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SyntheticEvent);
        public sealed override bool Equals(object obj) => Equals(obj as SyntheticEvent);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        public sealed override int GetHashCode() => -1640531527 + Payload.GetHashCode() + ((_tag << 6) + (_tag >> 2));
    }

    /// <summary>
    /// One step of the revisions between two snapshots: the synthetic events applied together (or
    /// the remaining-duration updates the simulation generates), numbered within its period.
    /// </summary>
    [Serializable]
    public sealed class SyntheticBatch : IEquatable<SyntheticBatch>, IStructuralEquatable, IComparable<SyntheticBatch>, IComparable, IStructuralComparable
    {
        internal readonly int _id;
        internal readonly Customization.SyntheticEventSlot[] _slots;

        public int id => _id;
        public Customization.SyntheticEventSlot[] slots => _slots;

        public SyntheticBatch(int id, Customization.SyntheticEventSlot[] slots)
        {
            _id = id;
            _slots = slots;
        }

        public int CompareTo(SyntheticBatch obj)
        {
            if (obj is null) return 1;
            int c = _id.CompareTo(obj._id);
            return c != 0 ? c : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, _slots, obj._slots);
        }
        public int CompareTo(object obj) => CompareTo((SyntheticBatch)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((SyntheticBatch)obj);
        public bool Equals(SyntheticBatch obj) =>
            obj is not null && _id == obj._id && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_slots, obj._slots);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as SyntheticBatch);
        public override bool Equals(object obj) => Equals(obj as SyntheticBatch);
        public int GetHashCode(IEqualityComparer comp) =>
            -1640531527 + _id + ((LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _slots) << 6));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    public static partial class DelayCalculation
    {
        /// <summary>Everything that changed from snapshot aom to the next snapshot aon (diff aol).</summary>
        [Serializable]
        public sealed class DiffedSnapshots
        {
            public int aol { get; }
            public Types.ScheduleSnapshot aom { get; }
            public Types.ScheduleSnapshot aon { get; }
            public ScheduleStructure.StructureChangeBatch[] aoo { get; }
            public CalendarEditedEvent[] calendarEdits { get; }
            public ActivityStartedEvent[] actualStarts { get; }
            public ActivityFinishedEvent[] actualFinishes { get; }
            public ActivityCalendarReassignedEvent[] calendarReassignments { get; }
            public ActivityTypeChangedEvent[] typeChanges { get; }
            public ConstraintChangedEvent[] constraintChanges { get; }
            public ActualStartImproperlyChangedEvent[] actualStartImproperChanges { get; }
            public ActualFinishImproperlyChangedEvent[] actualFinishImproperChanges { get; }
            public SuspendResumeChangedEvent[] suspendResumeChanges { get; }
            public ActivityWbsNodeChangedEvent[] wbsNodeChanges { get; }
            public ActivityNameChangedEvent[] nameChanges { get; }
            public LagChangedEvent[] lagChanges { get; }
            public WbsNodeNameChangedEvent[] wbsNodeNameChanges { get; }

            public DiffedSnapshots(int id, Types.ScheduleSnapshot before, Types.ScheduleSnapshot after,
                ScheduleStructure.StructureChangeBatch[] structureChanges, CalendarEditedEvent[] calendarEdits,
                ActivityStartedEvent[] actualStarts, ActivityFinishedEvent[] actualFinishes,
                ActivityCalendarReassignedEvent[] calendarReassignments, ActivityTypeChangedEvent[] typeChanges,
                ConstraintChangedEvent[] constraintChanges, ActualStartImproperlyChangedEvent[] actualStartImproperChanges,
                ActualFinishImproperlyChangedEvent[] actualFinishImproperChanges, SuspendResumeChangedEvent[] suspendResumeChanges,
                ActivityWbsNodeChangedEvent[] wbsNodeChanges, ActivityNameChangedEvent[] nameChanges,
                LagChangedEvent[] lagChanges, WbsNodeNameChangedEvent[] wbsNodeNameChanges)
            {
                aol = id;
                aom = before;
                aon = after;
                aoo = structureChanges;
                this.calendarEdits = calendarEdits;
                this.actualStarts = actualStarts;
                this.actualFinishes = actualFinishes;
                this.calendarReassignments = calendarReassignments;
                this.typeChanges = typeChanges;
                this.constraintChanges = constraintChanges;
                this.actualStartImproperChanges = actualStartImproperChanges;
                this.actualFinishImproperChanges = actualFinishImproperChanges;
                this.suspendResumeChanges = suspendResumeChanges;
                this.wbsNodeChanges = wbsNodeChanges;
                this.nameChanges = nameChanges;
                this.lagChanges = lagChanges;
                this.wbsNodeNameChanges = wbsNodeNameChanges;
            }
        }
    }
}
