using System;
using System.Collections.Generic;
using System.Linq;
using Controls;
using Microsoft.FSharp.Core;

// The details pane's content for each kind of timeline node (TimelineDetails.getForNode builds them).
// None of them has network callouts of its own.
namespace Da.Shared
{
    /// <summary>A period: its snapshots, and the target finish before and after its progress and its revisions.</summary>
    public sealed class TimelinePeriodDetails : ITimelineNodeDetails
    {
        public TimelinePeriodDetails(int periodNumber, DateTime beforeDataDate, DateTime afterDataDate, string beforeFile, string afterFile, bool backwardPassFromProjectFinish, DateTime initialTargetFinish, double progressImpactDays, DateTime targetFinishAfterProgress, double revisionsImpactDays, DateTime finalTargetFinish, double netImpactDays, int totalScheduleRevisions, TimelineNodeDescription description)
        {
            this.periodNumber = periodNumber;
            this.beforeDataDate = beforeDataDate;
            this.afterDataDate = afterDataDate;
            this.beforeFile = beforeFile;
            this.afterFile = afterFile;
            this.backwardPassFromProjectFinish = backwardPassFromProjectFinish;
            this.initialTargetFinish = initialTargetFinish;
            this.progressImpactDays = progressImpactDays;
            this.targetFinishAfterProgress = targetFinishAfterProgress;
            this.revisionsImpactDays = revisionsImpactDays;
            this.finalTargetFinish = finalTargetFinish;
            this.netImpactDays = netImpactDays;
            this.totalScheduleRevisions = totalScheduleRevisions;
            this.description = description;
        }

        public int periodNumber { get; }
        public DateTime beforeDataDate { get; }
        public DateTime afterDataDate { get; }
        public string beforeFile { get; }
        public string afterFile { get; }
        public bool backwardPassFromProjectFinish { get; }
        public DateTime initialTargetFinish { get; }
        public double progressImpactDays { get; }
        public DateTime targetFinishAfterProgress { get; }
        public double revisionsImpactDays { get; }
        public DateTime finalTargetFinish { get; }
        public double netImpactDays { get; }
        public int totalScheduleRevisions { get; }
        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>The instant a period begins at: the snapshot it starts from.</summary>
    public sealed class PeriodBeginInstantDetails : ITimelineNodeDetails
    {
        public PeriodBeginInstantDetails(int periodNumber, DateTime dataDate, string file)
        {
            this.periodNumber = periodNumber;
            this.dataDate = dataDate;
            this.file = file;
        }

        public int periodNumber { get; }
        public DateTime dataDate { get; }
        public string file { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A revised-schedule event: its period's target finish before and after progress and revisions.</summary>
    public sealed class ScheduleRevisedEventDetails : ITimelineNodeDetails
    {
        public ScheduleRevisedEventDetails(int periodNumber, DateTime beforeDataDate, DateTime afterDataDate, bool backwardPassFromProjectFinish, DateTime initialTargetFinish, double progressImpactDays, DateTime targetFinishAfterProgress, double revisionsImpactDays, DateTime finalTargetFinish, int totalScheduleRevisions, TimelineNodeDescription description)
        {
            this.periodNumber = periodNumber;
            this.beforeDataDate = beforeDataDate;
            this.afterDataDate = afterDataDate;
            this.backwardPassFromProjectFinish = backwardPassFromProjectFinish;
            this.initialTargetFinish = initialTargetFinish;
            this.progressImpactDays = progressImpactDays;
            this.targetFinishAfterProgress = targetFinishAfterProgress;
            this.revisionsImpactDays = revisionsImpactDays;
            this.finalTargetFinish = finalTargetFinish;
            this.totalScheduleRevisions = totalScheduleRevisions;
            this.description = description;
        }

        public int periodNumber { get; }
        public DateTime beforeDataDate { get; }
        public DateTime afterDataDate { get; }
        public bool backwardPassFromProjectFinish { get; }
        public DateTime initialTargetFinish { get; }
        public double progressImpactDays { get; }
        public DateTime targetFinishAfterProgress { get; }
        public double revisionsImpactDays { get; }
        public DateTime finalTargetFinish { get; }
        public int totalScheduleRevisions { get; }
        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>The engine switching its forward-pass mode.</summary>
    public sealed class ForwardPassModeChangedDetails : ITimelineNodeDetails
    {
        public ForwardPassModeChangedDetails(bool isP6Mode, int netImpact, bool backwardPassFromProjectFinish, TimelineNodeDescription description)
        {
            this.isP6Mode = isP6Mode;
            this.netImpact = netImpact;
            this.backwardPassFromProjectFinish = backwardPassFromProjectFinish;
            this.description = description;
        }

        public bool isP6Mode { get; }
        public int netImpact { get; }
        public bool backwardPassFromProjectFinish { get; }
        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of structure changes: activities and relationships added and removed.</summary>
    public sealed class NetworkRevisedGroupDetails : ITimelineNodeDetails
    {
        public NetworkRevisedGroupDetails(int periodNumber, int numAddedActivities, int numRemovedActivities, int numAddedRelationships, int numRemovedRelationships, TimelineNodeDescription description)
        {
            this.periodNumber = periodNumber;
            this.numAddedActivities = numAddedActivities;
            this.numRemovedActivities = numRemovedActivities;
            this.numAddedRelationships = numAddedRelationships;
            this.numRemovedRelationships = numRemovedRelationships;
            this.description = description;
        }

        public int periodNumber { get; }
        public int numAddedActivities { get; }
        public int numRemovedActivities { get; }
        public int numAddedRelationships { get; }
        public int numRemovedRelationships { get; }
        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of structure changes that invert the network's order.</summary>
    public sealed class NetworkRevisedWithInversionGroupDetails : ITimelineNodeDetails
    {
        public NetworkRevisedWithInversionGroupDetails(int periodNumber, int numAddedActivities, int numRemovedActivities, int numAddedRelationships, int numRemovedRelationships)
        {
            this.periodNumber = periodNumber;
            this.numAddedActivities = numAddedActivities;
            this.numRemovedActivities = numRemovedActivities;
            this.numAddedRelationships = numAddedRelationships;
            this.numRemovedRelationships = numRemovedRelationships;
        }

        public int periodNumber { get; }
        public int numAddedActivities { get; }
        public int numRemovedActivities { get; }
        public int numAddedRelationships { get; }
        public int numRemovedRelationships { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class CalendarDefinitionRevisedGroupDetails : ITimelineNodeDetails
    {
        public CalendarDefinitionRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class CalendarAssignmentRevisedGroupDetails : ITimelineNodeDetails
    {
        public CalendarAssignmentRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class ActivityTypeRevisedGroupDetails : ITimelineNodeDetails
    {
        public ActivityTypeRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class ConstraintRevisedGroupDetails : ITimelineNodeDetails
    {
        public ConstraintRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class ActualStartRevisedGroupDetails : ITimelineNodeDetails
    {
        public ActualStartRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class ActualFinishRevisedGroupDetails : ITimelineNodeDetails
    {
        public ActualFinishRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class RemainingDurationRevisedGroupDetails : ITimelineNodeDetails
    {
        public RemainingDurationRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class SuspendResumeRevisedGroupDetails : ITimelineNodeDetails
    {
        public SuspendResumeRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class WbsAssignmentRevisedGroupDetails : ITimelineNodeDetails
    {
        public WbsAssignmentRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class ActivityNameRevisedGroupDetails : ITimelineNodeDetails
    {
        public ActivityNameRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class LagRevisedGroupDetails : ITimelineNodeDetails
    {
        public LagRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A group of revisions of one kind.</summary>
    public sealed class WbsNodeNameRevisedGroupDetails : ITimelineNodeDetails
    {
        public WbsNodeNameRevisedGroupDetails(TimelineNodeDescription description)
        {
            this.description = description;
        }

        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's type revised.</summary>
    public sealed class ActivityTypeRevisedDetails : ITimelineNodeDetails
    {
        public ActivityTypeRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, string beforeType, string afterType)
        {
            this.activity = activity;
            this.beforeType = beforeType;
            this.afterType = afterType;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public string beforeType { get; }
        public string afterType { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's constraint revised.</summary>
    public sealed class ConstraintRevisedDetails : ITimelineNodeDetails
    {
        public ConstraintRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, bool hasBeforeConstraint, string beforeConstraint, bool hasAfterConstraint, string afterConstraint)
        {
            this.activity = activity;
            this.hasBeforeConstraint = hasBeforeConstraint;
            this.beforeConstraint = beforeConstraint;
            this.hasAfterConstraint = hasAfterConstraint;
            this.afterConstraint = afterConstraint;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public bool hasBeforeConstraint { get; }
        public string beforeConstraint { get; }
        public bool hasAfterConstraint { get; }
        public string afterConstraint { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's actual start changed improperly.</summary>
    public sealed class ActualStartRevisedDetails : ITimelineNodeDetails
    {
        public ActualStartRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, DateTime? beforeDate, DateTime? afterDate, ActualDateImproperlyChangedDescription description)
        {
            this.activity = activity;
            this.beforeDate = beforeDate;
            this.afterDate = afterDate;
            this.description = description;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public DateTime? beforeDate { get; }
        public DateTime? afterDate { get; }
        public ActualDateImproperlyChangedDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's actual finish changed improperly.</summary>
    public sealed class ActualFinishRevisedDetails : ITimelineNodeDetails
    {
        public ActualFinishRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, DateTime? beforeDate, DateTime? afterDate, ActualDateImproperlyChangedDescription description)
        {
            this.activity = activity;
            this.beforeDate = beforeDate;
            this.afterDate = afterDate;
            this.description = description;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public DateTime? beforeDate { get; }
        public DateTime? afterDate { get; }
        public ActualDateImproperlyChangedDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's suspend/resume dates revised.</summary>
    public sealed class SuspendResumeRevisedDetails : ITimelineNodeDetails
    {
        public SuspendResumeRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, DateTime? beforeSuspendDate, DateTime? afterSuspendDate, DateTime? beforeResumeDate, DateTime? afterResumeDate)
        {
            this.activity = activity;
            this.beforeSuspendDate = beforeSuspendDate;
            this.afterSuspendDate = afterSuspendDate;
            this.beforeResumeDate = beforeResumeDate;
            this.afterResumeDate = afterResumeDate;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public DateTime? beforeSuspendDate { get; }
        public DateTime? afterSuspendDate { get; }
        public DateTime? beforeResumeDate { get; }
        public DateTime? afterResumeDate { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity moved to another WBS node.</summary>
    public sealed class WbsAssignmentRevisedDetails : ITimelineNodeDetails
    {
        public WbsAssignmentRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, string beforeWbsCode, string beforeWbsPath, string afterWbsCode, string afterWbsPath)
        {
            this.activity = activity;
            this.beforeWbsCode = beforeWbsCode;
            this.beforeWbsPath = beforeWbsPath;
            this.afterWbsCode = afterWbsCode;
            this.afterWbsPath = afterWbsPath;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public string beforeWbsCode { get; }
        public string beforeWbsPath { get; }
        public string afterWbsCode { get; }
        public string afterWbsPath { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity renamed.</summary>
    public sealed class ActivityNameRevisedDetails : ITimelineNodeDetails
    {
        public ActivityNameRevisedDetails(TimelineDetails.NetworkRevisionDetailActivityDataContext activity, string beforeName, string afterName)
        {
            this.activity = activity;
            this.beforeName = beforeName;
            this.afterName = afterName;
        }

        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }
        public string beforeName { get; }
        public string afterName { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A WBS node renamed.</summary>
    public sealed class WbsNodeNameRevisedDetails : ITimelineNodeDetails
    {
        public WbsNodeNameRevisedDetails(string wbsCode, string beforeName, string afterName)
        {
            this.wbsCode = wbsCode;
            this.beforeName = beforeName;
            this.afterName = afterName;
        }

        public string wbsCode { get; }
        public string beforeName { get; }
        public string afterName { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A calendar's definition edited: the day and exception counts, the diff rows and the activities it is assigned to.</summary>
    public sealed class CalendarDefinitionRevisedDetails : ITimelineNodeDetails
    {
        public CalendarDefinitionRevisedDetails(string calendarName, int numDaysAdded, int numDaysRemoved, int numDaysEdited, int numExceptionsAdded, int numExceptionsRemoved, int numExceptionsUpdated, List<SuperListBoxItem> items, int numAssignedActivities, List<SuperListBoxItem> assignedActivityItems)
        {
            this.calendarName = calendarName;
            this.numDaysAdded = numDaysAdded;
            this.numDaysRemoved = numDaysRemoved;
            this.numDaysEdited = numDaysEdited;
            this.numExceptionsAdded = numExceptionsAdded;
            this.numExceptionsRemoved = numExceptionsRemoved;
            this.numExceptionsUpdated = numExceptionsUpdated;
            this.items = items;
            this.numAssignedActivities = numAssignedActivities;
            this.assignedActivityItems = assignedActivityItems;
        }

        public string calendarName { get; }
        public int numDaysAdded { get; }
        public int numDaysRemoved { get; }
        public int numDaysEdited { get; }
        public int numExceptionsAdded { get; }
        public int numExceptionsRemoved { get; }
        public int numExceptionsUpdated { get; }
        public List<SuperListBoxItem> items { get; }
        public int numAssignedActivities { get; }
        public List<SuperListBoxItem> assignedActivityItems { get; }

        /// <summary>The pane's diff rows: the labelled-shift data of items (a list item's data is a field); the root row repeats this class's own fields, and a one-label row repeats a label of its parent.</summary>
        public IEnumerable<TimelineDetails.CalendarDiffLabeledShiftsDataContext> diffRows => items.Select(item => item.data).OfType<TimelineDetails.CalendarDiffLabeledShiftsDataContext>();
        /// <summary>The pane's assigned activities: the data of assignedActivityItems.</summary>
        public IEnumerable<TimelineDetails.NetworkRevisionDetailActivityDataContext> assignedActivities => assignedActivityItems.Select(item => item.data).OfType<TimelineDetails.NetworkRevisionDetailActivityDataContext>();

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity moved to another calendar, with the diff of the two calendars.</summary>
    public sealed class CalendarAssignmentRevisedDetails : ITimelineNodeDetails
    {
        public CalendarAssignmentRevisedDetails(object activityView, string beforeCalendarName, string afterCalendarName, int numDaysAdded, int numDaysRemoved, int numDaysEdited, int numExceptionsAdded, int numExceptionsRemoved, int numExceptionsUpdated, List<SuperListBoxItem> items)
        {
            this.activityView = activityView;
            this.beforeCalendarName = beforeCalendarName;
            this.afterCalendarName = afterCalendarName;
            this.numDaysAdded = numDaysAdded;
            this.numDaysRemoved = numDaysRemoved;
            this.numDaysEdited = numDaysEdited;
            this.numExceptionsAdded = numExceptionsAdded;
            this.numExceptionsRemoved = numExceptionsRemoved;
            this.numExceptionsUpdated = numExceptionsUpdated;
            this.items = items;
        }

        public object activityView { get; }
        public string beforeCalendarName { get; }
        public string afterCalendarName { get; }
        public int numDaysAdded { get; }
        public int numDaysRemoved { get; }
        public int numDaysEdited { get; }
        public int numExceptionsAdded { get; }
        public int numExceptionsRemoved { get; }
        public int numExceptionsUpdated { get; }
        public List<SuperListBoxItem> items { get; }

        /// <summary>The pane's diff rows: the labelled-shift data of items (a list item's data is a field); the root row repeats this class's own fields, and a one-label row repeats a label of its parent.</summary>
        public IEnumerable<TimelineDetails.CalendarDiffLabeledShiftsDataContext> diffRows => items.Select(item => item.data).OfType<TimelineDetails.CalendarDiffLabeledShiftsDataContext>();

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>An activity's remaining duration revised: the durations in calendar days and in work days.</summary>
    public sealed class RemainingDurationRevisedDetails : ITimelineNodeDetails
    {
        public RemainingDurationRevisedDetails(int snapshotIdx, int periodNumber, DateTime beforeDataDate, DateTime afterDataDate, double beforeDurationDays, double beforeDurationWorkDays, double simulatedDurationDays, double simulatedDurationWorkDays, double revisedDurationDays, double revisedDurationWorkDays, double periodStartDurationDays, double periodStartDurationWorkDays, double progressDays, double progressWorkDays, TimelineDetails.NetworkRevisionDetailActivityDataContext activity)
        {
            this.snapshotIdx = snapshotIdx;
            this.periodNumber = periodNumber;
            this.beforeDataDate = beforeDataDate;
            this.afterDataDate = afterDataDate;
            this.beforeDurationDays = beforeDurationDays;
            this.beforeDurationWorkDays = beforeDurationWorkDays;
            this.simulatedDurationDays = simulatedDurationDays;
            this.simulatedDurationWorkDays = simulatedDurationWorkDays;
            this.revisedDurationDays = revisedDurationDays;
            this.revisedDurationWorkDays = revisedDurationWorkDays;
            this.periodStartDurationDays = periodStartDurationDays;
            this.periodStartDurationWorkDays = periodStartDurationWorkDays;
            this.progressDays = progressDays;
            this.progressWorkDays = progressWorkDays;
            this.activity = activity;
        }

        public int snapshotIdx { get; }
        public int periodNumber { get; }
        public DateTime beforeDataDate { get; }
        public DateTime afterDataDate { get; }
        public double beforeDurationDays { get; }
        public double beforeDurationWorkDays { get; }
        public double simulatedDurationDays { get; }
        public double simulatedDurationWorkDays { get; }
        public double revisedDurationDays { get; }
        public double revisedDurationWorkDays { get; }
        public double periodStartDurationDays { get; }
        public double periodStartDurationWorkDays { get; }
        public double progressDays { get; }
        public double progressWorkDays { get; }
        public TimelineDetails.NetworkRevisionDetailActivityDataContext activity { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A relationship's lag revised, in calendar days and work days.</summary>
    public sealed class LagRevisedDetails : ITimelineNodeDetails
    {
        public LagRevisedDetails(double beforeLagDays, double beforeLagWorkDays, double afterLagDays, double afterLagWorkDays, TimelineDetails.NetworkRevisionDetailActivityDataContext predecessor, TimelineDetails.NetworkRevisionDetailActivityDataContext successor)
        {
            this.beforeLagDays = beforeLagDays;
            this.beforeLagWorkDays = beforeLagWorkDays;
            this.afterLagDays = afterLagDays;
            this.afterLagWorkDays = afterLagWorkDays;
            this.predecessor = predecessor;
            this.successor = successor;
        }

        public double beforeLagDays { get; }
        public double beforeLagWorkDays { get; }
        public double afterLagDays { get; }
        public double afterLagWorkDays { get; }
        public TimelineDetails.NetworkRevisionDetailActivityDataContext predecessor { get; }
        public TimelineDetails.NetworkRevisionDetailActivityDataContext successor { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A progress interval: the activities that moved the target finish in it.</summary>
    public sealed class ProgressIntervalDetails : ITimelineNodeDetails
    {
        public ProgressIntervalDetails(DateTime start, DateTime finish, bool backwardPassFromProjectFinish, int netImpact, TimelineDetails.ProgressIntervalLine1DataContext[] activities, TimelineNodeDescription description)
        {
            this.start = start;
            this.finish = finish;
            this.backwardPassFromProjectFinish = backwardPassFromProjectFinish;
            this.netImpact = netImpact;
            this.activities = activities;
            this.description = description;
        }

        public DateTime start { get; }
        public DateTime finish { get; }
        public bool backwardPassFromProjectFinish { get; }
        public int netImpact { get; }
        public TimelineDetails.ProgressIntervalLine1DataContext[] activities { get; }
        public TimelineNodeDescription description { get; }

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>A structure change (or inversion): the activities and relationships (predecessor, successor, type) added and removed.</summary>
    public sealed class StructureChangedDetails : ITimelineNodeDetails
    {
        public StructureChangedDetails(bool isInversion, Types.GlobalActivityView[] addedActivities, Types.GlobalActivityView[] removedActivities, ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] addedRelationships, ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] removedRelationships)
        {
            this.isInversion = isInversion;
            this.addedActivities = addedActivities;
            this.removedActivities = removedActivities;
            this.addedRelationships = addedRelationships;
            this.removedRelationships = removedRelationships;
        }

        public bool isInversion { get; }
        public Types.GlobalActivityView[] addedActivities { get; }
        public Types.GlobalActivityView[] removedActivities { get; }
        public ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] addedRelationships { get; }
        public ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] removedRelationships { get; }

        /// <summary>The relationships as tuples with properties, for the pane (a ValueTuple's items are fields).</summary>
        public Tuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] addedRelationshipTuples => Array.ConvertAll(addedRelationships, relationship => relationship.ToTuple());
        public Tuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>[] removedRelationshipTuples => Array.ConvertAll(removedRelationships, relationship => relationship.ToTuple());

        public FSharpValueOption<GeometryCalloutData> CalloutData => FSharpValueOption<GeometryCalloutData>.ValueNone;
    }

    /// <summary>How an actual date changed against the period start: the dates before and after.</summary>
    public sealed class ActualDateImproperlyChangedDescription
    {
        public ActualDateImproperlyChangedDescription(bool isStart, DateTime? beforeDate, DateTime? afterDate, DateTime periodStart)
        {
            this.isStart = isStart;
            this.beforeDate = beforeDate;
            this.afterDate = afterDate;
            this.periodStart = periodStart;
        }

        public bool isStart { get; }
        public DateTime? beforeDate { get; }
        public DateTime? afterDate { get; }
        public DateTime periodStart { get; }
    }
}
