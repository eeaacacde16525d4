using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Da.Shared;

// The node details getForNode falls back on: a progress interval (getProgressIntervalDetails), a structure change (getStructureChangedDetails) and a
// structure inversion (getStructureInvertedDetails).
namespace Da
{
    public static partial class TimelineDetails
    {
        /// <summary>A progress interval's details: the activities that moved the target finish in it,
        /// by their earliest critical or near-critical impact.</summary>
        internal static ITimelineNodeDetails getProgressIntervalDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, DateTime dataDate, Customization.CustomizedDiff diff, Simulation.DiffSimulation diffSim, bool backwardPassFromProjectFinish, TimelineNodeType nodeType, Unit unit)
        {
            if (!(nodeType is TimelineNodeType.ProgressInterval progressInterval))
                return Annotations.TimelineNodeDetailsModule.defaultValue;
            ProgressIntervalProps props = progressInterval.item;
            TimelineAggregation.computeProgressImpacts(diffSim, props.partition, progressIntervalImpactsDict);
            progressIntervalImpactsBuf.Clear();
            foreach (KeyValuePair<int, TimelineAggregation.Impacts> kvp in progressIntervalImpactsDict)
                progressIntervalImpactsBuf.Add(new ValueTuple<int, TimelineAggregation.Impacts>(kvp.Key, kvp.Value));
            progressIntervalImpactsBuf.Sort(compareByImpact);
            ProgressIntervalLine1DataContext[] activities = new ProgressIntervalLine1DataContext[progressIntervalImpactsBuf.Count];
            for (int i = 0; i < activities.Length; i++)
            {
                var (activityId, impacts) = progressIntervalImpactsBuf[i];
                int slippage = impacts.delay - impacts.recovery;
                PushPullSummary pushPullSummary = new PushPullSummary(impacts.delay, impacts.recovery, slippage, Da.Shared.Helpers.getDurationString(FSharpValueOption<double>.ValueNone, Math.Abs(slippage)));
                activities[i] = new ProgressIntervalLine1DataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityId)), pushPullSummary, true);
            }
            return new ProgressIntervalDetails(
                dataDate.AddMinutes((double)props.partition.startInstant),
                dataDate.AddMinutes((double)props.partition.finishInstant),
                backwardPassFromProjectFinish,
                props.targetFinishStats.netImpact,
                activities,
                props.description);
        }

        /// <summary>A structure change's details: the activities and relationships it adds and removes.</summary>
        internal static ITimelineNodeDetails getStructureChangedDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, ScheduleRevisionProps props, AnnotatedSyntheticEvent @event, Unit unit)
        {
            var structureChanged = ((AnnotatedSyntheticEvent.AnnotatedStructureChanged)@event).item;
            return getStructureChangesDetails(views, partitioned, new[] { structureChanged.@event.ame }, false);
        }

        /// <summary>A structure inversion's details: the changes of all its batches.</summary>
        internal static ITimelineNodeDetails getStructureInvertedDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, ScheduleRevisionProps props, AnnotatedSyntheticEvent @event, Unit unit)
        {
            var structureInverted = ((AnnotatedSyntheticEvent.AnnotatedStructureInverted)@event).item;
            return getStructureChangesDetails(views, partitioned, structureInverted.@event.amg, true);
        }

        private static ITimelineNodeDetails getStructureChangesDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, ScheduleStructure.StructureChangeBatch[] batches, bool isInversion)
        {
            var rels = partitioned.unified.schedule.cwu.cwi;
            Types.GlobalActivityView activityView(int id) => views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(id));
            ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType> relationship(int relId)
            {
                Types.UnifiedRel rel = rels.rawArrayUnsafe[relId];
                return new ValueTuple<Types.GlobalActivityView, Types.GlobalActivityView, Primavera.RelationshipType>(activityView(rel.predActId), activityView(rel.succActId), rel.relType);
            }
            return new StructureChangedDetails(
                isInversion,
                batches.SelectMany(b => b.IterateAllAddedActivities()).Select(activityView).ToArray(),
                batches.SelectMany(b => b.IterateAllRemovedActivities()).Select(activityView).ToArray(),
                batches.SelectMany(b => b.addedRelationships).Select(relationship).ToArray(),
                batches.SelectMany(b => b.removedRelationships).Select(relationship).ToArray());
        }
    }
}
