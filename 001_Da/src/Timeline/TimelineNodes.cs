/*
 * The nodes of a timeline. Each period is a root (TimelinePeriod) whose children are, in time
 * order, the instant the period starts at, its progress intervals, its revised events (each with
 * one revision group per kind of revision, and the revisions under it) and its engine events.
 * A node's key is its id in the timeline's list box and its index in Timeline.nodesLookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using static Da.Simulation;

namespace Da
{
    /// <summary>A revision annotated with the floats before and after it (tags 0–13, as SyntheticEvent).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class AnnotatedSyntheticEvent : IEquatable<AnnotatedSyntheticEvent>, IStructuralEquatable, IComparable<AnnotatedSyntheticEvent>, IComparable, IStructuralComparable
    {
        public static class Tags
        {
            public const int AnnotatedStructureChanged = 0;
            public const int AnnotatedStructureInverted = 1;
            public const int AnnotatedCalendarEdited = 2;
            public const int AnnotatedCalendarReassigned = 3;
            public const int AnnotatedActivityTypeChanged = 4;
            public const int AnnotatedConstraintChanged = 5;
            public const int AnnotatedActualStartImproperlyChanged = 6;
            public const int AnnotatedActualFinishImproperlyChanged = 7;
            public const int AnnotatedForecastDurationChanged = 8;
            public const int AnnotatedSuspendResumeChanged = 9;
            public const int AnnotatedActivityWbsNodeChanged = 10;
            public const int AnnotatedActivityNameChanged = 11;
            public const int AnnotatedLagChanged = 12;
            public const int AnnotatedWbsNodeNameChanged = 13;
        }

        internal AnnotatedSyntheticEvent(int tag) { Tag = tag; }
        public int Tag { get; }

        /// <summary>The case's fields in F# order, for structural compare, equality and hash.</summary>
        internal abstract object[] Fields { get; }

        public abstract class Floats<TEvent> : AnnotatedSyntheticEvent
        {
            internal readonly EventWithFloats<int, int, TEvent> item;
            internal Floats(int tag, EventWithFloats<int, int, TEvent> item) : base(tag) { this.item = item; }
            public EventWithFloats<int, int, TEvent> Item => item;
            internal override object[] Fields => new object[] { item.afterFloat, item.beforeFloat, item.@event };
        }

        public abstract class RevisedFloats<TEvent> : AnnotatedSyntheticEvent
        {
            internal readonly EventWithRevisedFloats<int, int, TEvent> item;
            internal RevisedFloats(int tag, EventWithRevisedFloats<int, int, TEvent> item) : base(tag) { this.item = item; }
            public EventWithRevisedFloats<int, int, TEvent> Item => item;
            internal override object[] Fields => new object[] { item.afterFloat, item.beforeFloat, item.@event };
        }

        public sealed class AnnotatedStructureChanged : Floats<StructureChangedEvent> { internal AnnotatedStructureChanged(EventWithFloats<int, int, StructureChangedEvent> item) : base(Tags.AnnotatedStructureChanged, item) { } }
        public sealed class AnnotatedStructureInverted : Floats<StructureInvertedEvent> { internal AnnotatedStructureInverted(EventWithFloats<int, int, StructureInvertedEvent> item) : base(Tags.AnnotatedStructureInverted, item) { } }

        public sealed class AnnotatedCalendarEdited : AnnotatedSyntheticEvent
        {
            internal readonly CalendarEditWithActivityCount<CalendarEditedEvent, int> item;
            internal AnnotatedCalendarEdited(CalendarEditWithActivityCount<CalendarEditedEvent, int> item) : base(Tags.AnnotatedCalendarEdited) { this.item = item; }
            public CalendarEditWithActivityCount<CalendarEditedEvent, int> Item => item;
            internal override object[] Fields => new object[] { item.@event, item.numActivitiesAfter };
        }

        public sealed class AnnotatedCalendarReassigned : Floats<ActivityCalendarReassignedEvent> { internal AnnotatedCalendarReassigned(EventWithFloats<int, int, ActivityCalendarReassignedEvent> item) : base(Tags.AnnotatedCalendarReassigned, item) { } }
        public sealed class AnnotatedActivityTypeChanged : Floats<ActivityTypeChangedEvent> { internal AnnotatedActivityTypeChanged(EventWithFloats<int, int, ActivityTypeChangedEvent> item) : base(Tags.AnnotatedActivityTypeChanged, item) { } }
        public sealed class AnnotatedConstraintChanged : Floats<ConstraintChangedEvent> { internal AnnotatedConstraintChanged(EventWithFloats<int, int, ConstraintChangedEvent> item) : base(Tags.AnnotatedConstraintChanged, item) { } }
        public sealed class AnnotatedActualStartImproperlyChanged : Floats<ActualStartImproperlyChangedEvent> { internal AnnotatedActualStartImproperlyChanged(EventWithFloats<int, int, ActualStartImproperlyChangedEvent> item) : base(Tags.AnnotatedActualStartImproperlyChanged, item) { } }
        public sealed class AnnotatedActualFinishImproperlyChanged : Floats<ActualFinishImproperlyChangedEvent> { internal AnnotatedActualFinishImproperlyChanged(EventWithFloats<int, int, ActualFinishImproperlyChangedEvent> item) : base(Tags.AnnotatedActualFinishImproperlyChanged, item) { } }
        public sealed class AnnotatedForecastDurationChanged : RevisedFloats<ForecastDurationChangedEvent> { internal AnnotatedForecastDurationChanged(EventWithRevisedFloats<int, int, ForecastDurationChangedEvent> item) : base(Tags.AnnotatedForecastDurationChanged, item) { } }
        public sealed class AnnotatedSuspendResumeChanged : Floats<SuspendResumeChangedEvent> { internal AnnotatedSuspendResumeChanged(EventWithFloats<int, int, SuspendResumeChangedEvent> item) : base(Tags.AnnotatedSuspendResumeChanged, item) { } }
        public sealed class AnnotatedActivityWbsNodeChanged : Floats<ActivityWbsNodeChangedEvent> { internal AnnotatedActivityWbsNodeChanged(EventWithFloats<int, int, ActivityWbsNodeChangedEvent> item) : base(Tags.AnnotatedActivityWbsNodeChanged, item) { } }
        public sealed class AnnotatedActivityNameChanged : RevisedFloats<ActivityNameChangedEvent> { internal AnnotatedActivityNameChanged(EventWithRevisedFloats<int, int, ActivityNameChangedEvent> item) : base(Tags.AnnotatedActivityNameChanged, item) { } }
        public sealed class AnnotatedLagChanged : Floats<LagChangedEvent> { internal AnnotatedLagChanged(EventWithFloats<int, int, LagChangedEvent> item) : base(Tags.AnnotatedLagChanged, item) { } }

        public sealed class AnnotatedWbsNodeNameChanged : AnnotatedSyntheticEvent
        {
            internal readonly WbsNodeNameChangedEvent item;
            internal AnnotatedWbsNodeNameChanged(WbsNodeNameChangedEvent item) : base(Tags.AnnotatedWbsNodeNameChanged) { this.item = item; }
            public WbsNodeNameChangedEvent Item => item;
            internal override object[] Fields => new object[] { item };
        }

        public static AnnotatedSyntheticEvent NewAnnotatedStructureChanged(EventWithFloats<int, int, StructureChangedEvent> item) => new AnnotatedStructureChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedStructureInverted(EventWithFloats<int, int, StructureInvertedEvent> item) => new AnnotatedStructureInverted(item);
        public static AnnotatedSyntheticEvent NewAnnotatedCalendarEdited(CalendarEditWithActivityCount<CalendarEditedEvent, int> item) => new AnnotatedCalendarEdited(item);
        public static AnnotatedSyntheticEvent NewAnnotatedCalendarReassigned(EventWithFloats<int, int, ActivityCalendarReassignedEvent> item) => new AnnotatedCalendarReassigned(item);
        public static AnnotatedSyntheticEvent NewAnnotatedActivityTypeChanged(EventWithFloats<int, int, ActivityTypeChangedEvent> item) => new AnnotatedActivityTypeChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedConstraintChanged(EventWithFloats<int, int, ConstraintChangedEvent> item) => new AnnotatedConstraintChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedActualStartImproperlyChanged(EventWithFloats<int, int, ActualStartImproperlyChangedEvent> item) => new AnnotatedActualStartImproperlyChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedActualFinishImproperlyChanged(EventWithFloats<int, int, ActualFinishImproperlyChangedEvent> item) => new AnnotatedActualFinishImproperlyChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedForecastDurationChanged(EventWithRevisedFloats<int, int, ForecastDurationChangedEvent> item) => new AnnotatedForecastDurationChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedSuspendResumeChanged(EventWithFloats<int, int, SuspendResumeChangedEvent> item) => new AnnotatedSuspendResumeChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedActivityWbsNodeChanged(EventWithFloats<int, int, ActivityWbsNodeChangedEvent> item) => new AnnotatedActivityWbsNodeChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedActivityNameChanged(EventWithRevisedFloats<int, int, ActivityNameChangedEvent> item) => new AnnotatedActivityNameChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedLagChanged(EventWithFloats<int, int, LagChangedEvent> item) => new AnnotatedLagChanged(item);
        public static AnnotatedSyntheticEvent NewAnnotatedWbsNodeNameChanged(WbsNodeNameChangedEvent item) => new AnnotatedWbsNodeNameChanged(item);

        public int CompareTo(object obj, IComparer comp)
        {
            var other = (AnnotatedSyntheticEvent)obj;
            if (other == null) return 1;
            return Tag != other.Tag ? Tag.CompareTo(other.Tag) : AnonymousRecordFields.compare(Fields, other.Fields, comp);
        }
        public int CompareTo(AnnotatedSyntheticEvent obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public bool Equals(object obj, IEqualityComparer comp) => obj is AnnotatedSyntheticEvent other && Tag == other.Tag && AnonymousRecordFields.equals(Fields, other.Fields, comp);
        public bool Equals(AnnotatedSyntheticEvent obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        public int GetHashCode(IEqualityComparer comp) => -1640531527 + AnonymousRecordFields.hash(Fields, comp) + ((Tag << 6) + (Tag >> 2));
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelinePeriodProps
    {
        public TimelinePeriodProps(int periodId, int periodNumber, SimulationEventPartition partition, TargetFinishStats targetFinishStats, TimelineNodeDescription description)
        {
            this.periodId = periodId;
            this.periodNumber = periodNumber;
            this.partition = partition;
            this.targetFinishStats = targetFinishStats;
            this.description = description;
        }

        public int periodId { get; }
        public int periodNumber { get; }
        public SimulationEventPartition partition { get; }
        public TargetFinishStats targetFinishStats { get; }
        public TimelineNodeDescription description { get; }
    }

    /// <summary>An instant of a period; eventIdx is the simulation event it follows (none at the period start).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineInstantProps : IEquatable<TimelineInstantProps>
    {
        public TimelineInstantProps(int instant, int lastEventIdx, TargetFinishStats targetFinishStats, FSharpValueOption<int> eventIdx, TimelineNodeDescription description)
        {
            this.instant = instant;
            this.lastEventIdx = lastEventIdx;
            this.targetFinishStats = targetFinishStats;
            this.eventIdx = eventIdx;
            this.description = description;
        }

        public int instant { get; }
        public int lastEventIdx { get; }
        public TargetFinishStats targetFinishStats { get; }
        public FSharpValueOption<int> eventIdx { get; }
        public TimelineNodeDescription description { get; }

        public bool Equals(TimelineInstantProps obj) =>
            obj != null && instant == obj.instant && lastEventIdx == obj.lastEventIdx && targetFinishStats.Equals(obj.targetFinishStats) && eventIdx.Equals(obj.eventIdx);
        public override bool Equals(object obj) => Equals(obj as TimelineInstantProps);
        public override int GetHashCode() => HashCode.Combine(instant, lastEventIdx, targetFinishStats, eventIdx);
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProgressIntervalProps
    {
        public ProgressIntervalProps(SimulationEventPartition partition, int lastEventIdx, TargetFinishStats targetFinishStats, TimelineNodeDescription description, TimelineEventDurationType durationType)
        {
            this.partition = partition;
            this.lastEventIdx = lastEventIdx;
            this.targetFinishStats = targetFinishStats;
            this.description = description;
            this.durationType = durationType;
        }

        public SimulationEventPartition partition { get; }
        public int lastEventIdx { get; }
        public TargetFinishStats targetFinishStats { get; }
        public TimelineNodeDescription description { get; }
        public TimelineEventDurationType durationType { get; }
    }

    /// <summary>A batch of revisions applied together (its SyntheticBatch id).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleRevisedEventProps
    {
        public ScheduleRevisedEventProps(int batchId, SimulationEventPartition partition, int lastEventIdx, TargetFinishStats targetFinishStats, TimelineNodeDescription description)
        {
            this.batchId = batchId;
            this.partition = partition;
            this.lastEventIdx = lastEventIdx;
            this.targetFinishStats = targetFinishStats;
            this.description = description;
        }

        public int batchId { get; }
        public SimulationEventPartition partition { get; }
        public int lastEventIdx { get; }
        public TargetFinishStats targetFinishStats { get; }
        public TimelineNodeDescription description { get; }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class EngineEventProps
    {
        public EngineEventProps(SimulationEventPartition partition, TargetFinishStats targetFinishStats, int lastEventIdx, TimelineNodeDescription description)
        {
            this.partition = partition;
            this.targetFinishStats = targetFinishStats;
            this.lastEventIdx = lastEventIdx;
            this.description = description;
        }

        public SimulationEventPartition partition { get; }
        public TargetFinishStats targetFinishStats { get; }
        public int lastEventIdx { get; }
        public TimelineNodeDescription description { get; }
    }

    /// <summary>The revisions of one kind in a revised event; headerItemId is the list-box id of its column-header row.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ScheduleRevisionGroupProps
    {
        public ScheduleRevisionGroupProps(int headerItemId, SyntheticEventKind revKind, TimelineNodeDescription description)
        {
            this.headerItemId = headerItemId;
            this.revKind = revKind;
            this.description = description;
        }

        public int headerItemId { get; }
        public SyntheticEventKind revKind { get; }
        public TimelineNodeDescription description { get; }
    }

    /// <summary>The kind of a timeline node, with its props (tags 0–6).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class TimelineNodeType
    {
        public static class Tags
        {
            public const int TimelinePeriod = 0;
            public const int TimelineInstant = 1;
            public const int ProgressInterval = 2;
            public const int ScheduleRevisedEvent = 3;
            public const int EngineEvent = 4;
            public const int ScheduleRevisionGroup = 5;
            public const int ScheduleRevision = 6;
        }

        internal TimelineNodeType(int tag) { Tag = tag; }
        public int Tag { get; }

        public abstract class Case<T> : TimelineNodeType
        {
            internal readonly T item;
            internal Case(int tag, T item) : base(tag) { this.item = item; }
            public T Item => item;
            public override bool Equals(object obj) => obj is Case<T> other && Tag == other.Tag && Equals(item, other.item);
            public override int GetHashCode() => item == null ? Tag : item.GetHashCode() ^ Tag;
        }

        public sealed class TimelinePeriod : Case<TimelinePeriodProps> { internal TimelinePeriod(TimelinePeriodProps item) : base(Tags.TimelinePeriod, item) { } }
        public sealed class TimelineInstant : Case<TimelineInstantProps> { internal TimelineInstant(TimelineInstantProps item) : base(Tags.TimelineInstant, item) { } }
        public sealed class ProgressInterval : Case<ProgressIntervalProps> { internal ProgressInterval(ProgressIntervalProps item) : base(Tags.ProgressInterval, item) { } }
        public sealed class ScheduleRevisedEvent : Case<ScheduleRevisedEventProps> { internal ScheduleRevisedEvent(ScheduleRevisedEventProps item) : base(Tags.ScheduleRevisedEvent, item) { } }
        public sealed class EngineEvent : Case<EngineEventProps> { internal EngineEvent(EngineEventProps item) : base(Tags.EngineEvent, item) { } }
        public sealed class ScheduleRevisionGroup : Case<ScheduleRevisionGroupProps> { internal ScheduleRevisionGroup(ScheduleRevisionGroupProps item) : base(Tags.ScheduleRevisionGroup, item) { } }
        public sealed class ScheduleRevision : Case<ScheduleRevisionProps> { internal ScheduleRevision(ScheduleRevisionProps item) : base(Tags.ScheduleRevision, item) { } }

        public static TimelineNodeType NewTimelinePeriod(TimelinePeriodProps item) => new TimelinePeriod(item);
        public static TimelineNodeType NewTimelineInstant(TimelineInstantProps item) => new TimelineInstant(item);
        public static TimelineNodeType NewProgressInterval(ProgressIntervalProps item) => new ProgressInterval(item);
        public static TimelineNodeType NewScheduleRevisedEvent(ScheduleRevisedEventProps item) => new ScheduleRevisedEvent(item);
        public static TimelineNodeType NewEngineEvent(EngineEventProps item) => new EngineEvent(item);
        public static TimelineNodeType NewScheduleRevisionGroup(ScheduleRevisionGroupProps item) => new ScheduleRevisionGroup(item);
        public static TimelineNodeType NewScheduleRevision(ScheduleRevisionProps item) => new ScheduleRevision(item);
    }

    /// <summary>
    /// A row of the timeline: its key (list-box id), kind, parent, index among its parent's
    /// children (or among the period roots) and children.
    /// </summary>
    [Serializable]
    public sealed class TimelineNode
    {
        internal readonly List<TimelineNode> childList = new List<TimelineNode>();

        public TimelineNode(int key, TimelineNodeType nodeType, FSharpValueOption<TimelineNode> parent, int index)
        {
            this.key = key;
            this.nodeType = nodeType;
            this.parent = parent;
            this.index = index;
        }

        public int key { get; }
        public TimelineNodeType nodeType { get; }
        public FSharpValueOption<TimelineNode> parent { get; }
        public int index { get; internal set; }
        public IReadOnlyList<TimelineNode> children => childList;
    }

    /// <summary>A node of a timeline, with the instant selected in it.</summary>
    [Serializable]
    public sealed class TimelineNodePtr
    {
        public TimelineNodePtr(Timeline timeline, int key, int instant)
        {
            this.timeline = timeline;
            this.key = key;
            this.instant = instant;
        }

        public Timeline timeline { get; }
        public int key { get; }
        public int instant { get; }
        public TimelineNode Node => timeline.nodesLookup.rawArrayUnsafe[key];
    }

    /// <summary>A period's timeline event (index into PeriodTimelineEventNodes.eventNodes), with an instant.</summary>
    [Serializable]
    public sealed class TimelineEventPtr
    {
        public TimelineEventPtr(Timeline timeline, int periodId, int eventIdx, int instant)
        {
            this.timeline = timeline;
            this.periodId = periodId;
            this.eventIdx = eventIdx;
            this.instant = instant;
        }

        public Timeline timeline { get; }
        public int periodId { get; }
        public int eventIdx { get; }
        public int instant { get; }
    }

    /// <summary>
    /// A period's event rows: all of them in order (a node's lastEventIdx is its index here), and
    /// its instants, progress intervals, revised events and engine events apart.
    /// </summary>
    [Serializable]
    public sealed class PeriodTimelineEventNodes
    {
        public PeriodTimelineEventNodes(TypedIndexArray<TimelineNode> eventNodes, TimelineNode[] instantNodes, TimelineNode[] progressIntervalNodes, TimelineNode[] revisedEventNodes, TimelineNode[] engineEventNodes)
        {
            this.eventNodes = eventNodes;
            this.instantNodes = instantNodes;
            this.progressIntervalNodes = progressIntervalNodes;
            this.revisedEventNodes = revisedEventNodes;
            this.engineEventNodes = engineEventNodes;
        }

        public TypedIndexArray<TimelineNode> eventNodes { get; }
        public TimelineNode[] instantNodes { get; }
        public TimelineNode[] progressIntervalNodes { get; }
        public TimelineNode[] revisedEventNodes { get; }
        public TimelineNode[] engineEventNodes { get; }
    }

    /// <summary>One activity's postponement, stall, early start or early finish within a progress row.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimelineSubEvent
    {
        public TimelineSubEvent(int activityId, TimelineSubEventType eventType, string description, PushPullSummary pushPull, PushPullSequence sequence)
        {
            this.activityId = activityId;
            this.eventType = eventType;
            this.description = description;
            this.pushPull = pushPull;
            this.sequence = sequence;
        }

        public int activityId { get; }
        public TimelineSubEventType eventType { get; }
        public string description { get; }
        public PushPullSummary pushPull { get; }
        public PushPullSequence sequence { get; }
    }
}
