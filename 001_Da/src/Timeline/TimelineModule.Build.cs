/*
 * Building the timeline of an analysed dataset: each period's simulation is partitioned by the
 * scheme, each partition becomes a row (progress interval, revised event with its revision
 * groups and revisions, or engine event) under the period's root, and the rows fill the list
 * box. partitionDataset adds the timeline and the activity and calendar aggregates to the
 * simulated dataset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    /// <summary>The values TimelineModule starts with.</summary>
    internal static class TimelineStartup
    {
        internal static readonly List<TimelineNode> progressEventNodesBuf = new List<TimelineNode>();

        /// <summary>The order of the revision groups in a revised event.</summary>
        internal static readonly SyntheticEventKind[] revisionKindOrder = new[]
        {
            SyntheticEventKind.StructureChangedKind, SyntheticEventKind.StructureInvertedKind,
            SyntheticEventKind.CalendarEditedKind, SyntheticEventKind.CalendarReassignedKind,
            SyntheticEventKind.ActivityTypeChangedKind, SyntheticEventKind.ConstraintChangedKind,
            SyntheticEventKind.ActualStartImproperlyChangedKind, SyntheticEventKind.ActualFinishImproperlyChangedKind,
            SyntheticEventKind.ForecastDurationChangedKind, SyntheticEventKind.SuspendResumeChangedKind,
            SyntheticEventKind.ActivityWbsNodeChangedKind, SyntheticEventKind.ActivityNameChangedKind,
            SyntheticEventKind.LagChangedKind, SyntheticEventKind.WbsNodeNameChangedKind
        };

        internal static readonly SimulationEventPartition zero = new SimulationEventPartition(0, 0, 0, 0);

        internal static readonly TimelineModule.RevisionGroup6ColumnHeaders networkRevisedHeaders = new TimelineModule.RevisionGroup6ColumnHeaders(
            "+ acts", "Activities added", "- acts", "Activities removed", "+ rels", "Relationships added",
            "- rels", "Relationships removed", "float before", "Least total float of the changed activities before the change",
            "float after", "Least total float of the changed activities after the change");

        internal static readonly TimelineModule.RevisionGroup3ColumnHeaders lagRevisedHeaders = new TimelineModule.RevisionGroup3ColumnHeaders(
            "float before", "Total float of the successor before the change", "float after", "Total float of the successor after the change",
            "delta", "New lag minus old lag");

        internal static readonly TimelineModule.RevisionGroup2ColumnHeaders activityFloatBeforeAndAfterHeaders = new TimelineModule.RevisionGroup2ColumnHeaders(
            "float before", "Total float of the activity before the change", "float after", "Total float of the activity after the change");

        internal static readonly TimelineModule.RevisionGroup3ColumnHeaders forecastDurationChangedHeaders = new TimelineModule.RevisionGroup3ColumnHeaders(
            "float before", "Total float of the activity before the change", "float after", "Total float of the activity after the change",
            "delta", "Revised remaining duration minus the remaining duration the simulation left");

        internal static readonly List<SuperListBoxItem> listBoxItemsBuf = new List<SuperListBoxItem>();
    }

    public static partial class TimelineModule
    {
        public static RevisionGroup2ColumnHeaders activityFloatBeforeAndAfterHeaders => TimelineStartup.activityFloatBeforeAndAfterHeaders;

        public static RevisionGroup3ColumnHeaders forecastDurationChangedHeaders => TimelineStartup.forecastDurationChangedHeaders;

        /// <summary>The period's stats: the partitions' amounts summed, from the period's initial target finish.</summary>
        internal static TargetFinishStats sumTargetFinishStats(int initialTargetFinish, TargetFinishStats[] stats) =>
            new TargetFinishStats(initialTargetFinish,
                stats.Sum(s => s.delayAmount), stats.Sum(s => s.otherDelayAmount),
                stats.Sum(s => s.recoveryAmount), stats.Sum(s => s.otherRecoveryAmount),
                stats.Sum(s => s.netImpact),
                stats.Length == 0 ? 0 : stats.Max(s => s.maxPush), stats.Length == 0 ? 0 : stats.Max(s => s.maxPull));

        static TimelineNode addNode(List<TimelineNode> nodesLookup, TimelineNodeType nodeType, FSharpValueOption<TimelineNode> parent)
        {
            int index = parent.IsSome ? parent.Item.childList.Count : 0;
            var node = new TimelineNode(nodesLookup.Count, nodeType, parent, index);
            nodesLookup.Add(node);
            if (parent.IsSome)
            {
                parent.Item.childList.Add(node);
            }
            return node;
        }

        /// <summary>
        /// The timeline of the simulated periods: one root per period, the rows the scheme cuts
        /// its events into, the per-period indexes, and the list box filled with every revision
        /// row collapsed.
        /// </summary>
        internal static Timeline buildTimeline(CancellationToken token, SuperListBoxController listBox, TimelinePartitionScheme partitionScheme, DelayCalculation.SimulatedDataset simulated)
        {
            var unifiedSchedule = simulated.unified.schedule;
            DateTime baseDate = unifiedSchedule.cwt;
            Simulation.DiffSimulation[] simulations = simulated.simulations.rawArrayUnsafe;
            var nodesLookup = new List<TimelineNode>();
            var periodRoots = new TimelineNode[simulations.Length];
            var eventNodesByPeriod = new PeriodTimelineEventNodes[simulations.Length];
            for (int periodId = 0; periodId < simulations.Length; periodId++)
            {
                token.ThrowIfCancellationRequested();
                var (partitions, stats, sim) = new SimulationPartitioner(partitionScheme, baseDate).Invoke(simulations[periodId]);
                Simulation.SimulationEvent[] events = sim.events.rawArrayUnsafe;
                int periodStart = sim.diff.before.dataDate;
                int periodFinish = sim.diff.after.dataDate;
                var periodPartition = new SimulationEventPartition(periodStart, periodFinish, 0, events.Length - 1);
                var periodStats = sumTargetFinishStats(sim.initialTargetFinish, stats);
                TextFragment[] periodText = SeqModuleToArray(new DataPeriodTextFragments(baseDate.AddMinutes(periodStart), baseDate.AddMinutes(periodFinish), null, 0, null));
                TimelineNode root = addNode(nodesLookup, TimelineNodeType.NewTimelinePeriod(new TimelinePeriodProps(periodId, periodId + 1, periodPartition, periodStats,
                    new TimelineNodeDescription(periodText, null, periodText))), FSharpValueOption<TimelineNode>.ValueNone);
                root.index = periodId;
                periodRoots[periodId] = root;
                var parent = FSharpValueOption<TimelineNode>.NewValueSome(root);

                var eventNodes = new List<TimelineNode>();
                var instantNodes = new List<TimelineNode>();
                var progressNodes = new List<TimelineNode>();
                var revisedEventNodes = new List<TimelineNode>();
                var engineEventNodes = new List<TimelineNode>();

                var startStats = new TargetFinishStats(sim.initialTargetFinish, 0, 0, 0, 0, 0, 0, 0);
                TimelineNode startInstant = addNode(nodesLookup, TimelineNodeType.NewTimelineInstant(new TimelineInstantProps(periodStart, eventNodes.Count, startStats,
                    FSharpValueOption<int>.ValueNone, startOfPeriodInstantDesc)), parent);
                eventNodes.Add(startInstant);
                instantNodes.Add(startInstant);

                for (int i = 0; i < partitions.Length; i++)
                {
                    SimulationEventPartition partition = partitions[i];
                    Simulation.SimulationEvent first = events[partition.firstEventIndex];
                    TimelineNode node;
                    if (first.IsProgressRelated)
                    {
                        var (description, durationType) = getProgressEventDescription(unifiedSchedule, partitionScheme, partition);
                        node = addNode(nodesLookup, TimelineNodeType.NewProgressInterval(new ProgressIntervalProps(partition, eventNodes.Count, stats[i], description, durationType)), parent);
                        progressNodes.Add(node);
                    }
                    else if (first.detail is Simulation.SimulationEventDetail.Revision revision)
                    {
                        Simulation.ScheduleRevisionBatch batch = revision.Item;
                        TextFragment[] text = Da.Shared.Helpers.getNiceDateTimeFragments(baseDate.AddMinutes(partition.startInstant));
                        node = addNode(nodesLookup, TimelineNodeType.NewScheduleRevisedEvent(new ScheduleRevisedEventProps(batch.inputBatch.id, partition, eventNodes.Count, stats[i],
                            new TimelineNodeDescription(text, null, text))), parent);
                        addRevisionGroups(nodesLookup, unifiedSchedule, sim.diff.after, node, batch.annotatedEvents);
                        revisedEventNodes.Add(node);
                    }
                    else
                    {
                        node = addNode(nodesLookup, TimelineNodeType.NewEngineEvent(new EngineEventProps(partition, stats[i], eventNodes.Count, getEngineEventDescription(first.detail))), parent);
                        engineEventNodes.Add(node);
                    }
                    eventNodes.Add(node);
                }
                eventNodesByPeriod[periodId] = new PeriodTimelineEventNodes(new TypedIndexArray<TimelineNode>(eventNodes.ToArray()), instantNodes.ToArray(),
                    progressNodes.ToArray(), revisedEventNodes.ToArray(), engineEventNodes.ToArray());
            }

            var timeline = new Timeline
            {
                timelineEventNodesByPeriod = new TypedIndexArray<PeriodTimelineEventNodes>(eventNodesByPeriod),
                periodRoots = new TypedIndexArray<TimelineNode>(periodRoots),
                partitionScheme = partitionScheme,
                nodesLookup = new TypedIndexArray<TimelineNode>(nodesLookup.ToArray()),
                maxPushPullSize = periodRoots.Length == 0 ? 0 : periodRoots.Max(root => PeriodMaxPushPullSize.cek.Invoke(root)),
                listBox = listBox,
                id = Guid.NewGuid()
            };
            addToListBoxBuf.Clear();
            var applyCollapseState = new ApplyCollapseState(IsCollapsedChoice.EveryRevisionNodeIsCollapsed);
            foreach (TimelineNode root in periodRoots)
            {
                applyCollapseState.Invoke(root);
            }
            listBox.SetItems(addToListBoxBuf);
            addToListBoxBuf.Clear();
            return timeline;
        }

        static TextFragment[] SeqModuleToArray(IEnumerable<TextFragment> fragments) => Microsoft.FSharp.Collections.SeqModule.ToArray(fragments);

        /// <summary>
        /// Under a revised event, one group per kind of its revisions (in revisionKindOrder), each
        /// with its revisions in the batch's order. A group's header row takes the next key.
        /// </summary>
        static void addRevisionGroups<a>(List<TimelineNode> nodesLookup, Types.UnifiedSchedule<a> unifiedSchedule, Types.ScheduleSnapshot periodAfterSnapshot, TimelineNode revisedEventNode, AnnotatedSyntheticEvent[] revisions)
        {
            foreach (SyntheticEventKind kind in revisionKindOrder)
            {
                AnnotatedSyntheticEvent[] ofKind = revisions.Where(r => AnnotatedSyntheticEventModule.getKind(r).Equals(kind)).ToArray();
                if (ofKind.Length == 0)
                {
                    continue;
                }
                // The group's header row has no node of its own: its key looks up the group.
                var groupProps = new ScheduleRevisionGroupProps(nodesLookup.Count + 1, kind, getRevisionGroupDescription(ofKind.Length, kind));
                TimelineNode group = addNode(nodesLookup, TimelineNodeType.NewScheduleRevisionGroup(groupProps), FSharpValueOption<TimelineNode>.NewValueSome(revisedEventNode));
                nodesLookup.Add(group);
                foreach (AnnotatedSyntheticEvent revision in ofKind)
                {
                    addNode(nodesLookup, TimelineNodeType.NewScheduleRevision(new ScheduleRevisionProps(revision, getRevisionTargetProps(unifiedSchedule, periodAfterSnapshot, revision))),
                        FSharpValueOption<TimelineNode>.NewValueSome(group));
                }
            }
        }
    }

    public static partial class DelayCalculation
    {
        /// <summary>The simulated dataset with its timeline and the activity and calendar aggregates.</summary>
        internal static PartitionedDataset partitionDataset(CancellationToken token, SuperListBoxController controller, TimelinePartitionScheme partitionScheme, SimulatedDataset simulated)
        {
            var stopwatch = Stopwatch.StartNew();
            Timeline timeline = TimelineModule.buildTimeline(token, controller, partitionScheme, simulated);
            var unifiedSchedule = simulated.unified.schedule;
            var activityTimelines = TimelineAggregation.compileActivityTimelineIntervalsAndInstants(unifiedSchedule, simulated.simulations);
            var calendarWorkingIntervals = TimelineAggregation.compileCalendarWorkingIntervals(unifiedSchedule, simulated.simulations);
            return new PartitionedDataset(simulated, simulated.customized, simulated.analyzed, simulated.diffed, simulated.unified, timeline,
                activityTimelines, calendarWorkingIntervals, stopwatch.Elapsed);
        }
    }
}
