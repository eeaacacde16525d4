using System;
using System.IO;
using System.Linq;
using System.Threading;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;
using static Da.DelayCalculation;

namespace Da.Tests
{
    /// <summary>
    /// The timeline of the pipeline's two-update project (PipelineTests): one period in which
    /// Design kept part of its work, Build's remaining duration grew and a relationship was added.
    /// </summary>
    public class TimelineTests
    {
        private static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);

        private static SnapshotToLoad snapshot(string name, int nodeId) =>
            new SnapshotToLoad(nodeId, nodeId + 100, XerParser.ParseProjectInfos(file(name)).ResultValue.Single());

        private static PartitionedDataset partition(TimelinePartitionScheme scheme)
        {
            var loaded = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2) }).ResultValue;
            var result = initialPipeline(CancellationToken.None, new Progress<CalculationProgress>(), null, new ScheduleInputsOutputsCache(),
                SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, new SuperListBoxController(), scheme, loaded);
            return ((Types.Cancellable<PartitionedDataset>.Complete)result).Item;
        }

        private static readonly DateTime monday = new DateTime(2024, 1, 1);

        private static Simulation.SimulationEvent interval(int idx, int start, int finish, int delta) =>
            new Simulation.SimulationEvent(idx, start, finish, delta, Simulation.SimulationEventDetail.NewInterval(new[]
            {
                new Simulation.ActivityInterval(7, Simulation.IntervalStatus.Stalling, delta > 0 ? Simulation.Criticality.Critical : Simulation.Criticality.NonCritical)
            }));

        /// <summary>
        /// A week and a day of simulation from Monday 1/1: a critical stall Monday 8–17 (+9h), the
        /// night to Tuesday 8:00, a revision then (+2h), Tuesday's work, a critical stall the next
        /// Monday 8–17 (+9h) and a change of forward-pass mode at its end.
        /// </summary>
        private static Simulation.DiffSimulation simulation()
        {
            var batch = new Simulation.ScheduleRevisionBatch(new SyntheticBatch(3, new Customization.SyntheticEventSlot[0]),
                new SyntheticEvent[0], new AnnotatedSyntheticEvent[0], 120, 0);
            var events = new[]
            {
                interval(0, 480, 1020, 540),
                interval(1, 1020, 1920, 0),
                new Simulation.SimulationEvent(2, 1920, 1920, 120, Simulation.SimulationEventDetail.NewRevision(batch)),
                interval(3, 1920, 2460, 0),
                interval(4, 10560, 11100, 540),
                new Simulation.SimulationEvent(5, 11100, 11100, 0, Simulation.SimulationEventDetail.NewForwardPassModeChangedTo(Types.ForwardPassMode.P6)),
            };
            return new Simulation.DiffSimulation(null, new UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent>(events),
                new[] { ValueTuple.Create(2, batch) }, -1, 5, 0, new UtilFs.Collections.TypedIndexArray<int>(new int[0]), 5000, 6200, 6200, 0,
                new Simulation.DurationConsumptionInterval[0]);
        }

        private static (int, int)[] eventRanges(SimulationEventPartition[] partitions) =>
            partitions.Select(p => (p.firstEventIndex, p.lastEventIndex)).ToArray();

        [Fact]
        public void PartitionSchemesGiveThePeriodsAndEvents()
        {
            var sim = simulation();
            var daily = new TimelineModule.SimulationPartitioner(TimelinePartitionScheme.Daily, monday).Invoke(sim).Item1;
            var weekly = new TimelineModule.SimulationPartitioner(TimelinePartitionScheme.Weekly, monday).Invoke(sim).Item1;
            var compressed = new TimelineModule.SimulationPartitioner(TimelinePartitionScheme.Compressed, monday).Invoke(sim).Item1;

            // Daily: no run crosses a midnight, the revision and the mode change stand alone.
            Assert.Equal(new[] { (0, 0), (1, 1), (2, 2), (3, 3), (4, 4), (5, 5) }, eventRanges(daily));
            Assert.Equal((1020, 1920), (daily[1].startInstant, daily[1].finishInstant));
            // Weekly: Monday's days merge; Tuesday's work follows the revision; next week apart.
            Assert.Equal(new[] { (0, 1), (2, 2), (3, 3), (4, 4), (5, 5) }, eventRanges(weekly));
            Assert.Equal((480, 1920), (weekly[0].startInstant, weekly[0].finishInstant));
            // Compressed: every run of progress between other events is one row.
            Assert.Equal(new[] { (0, 1), (2, 2), (3, 4), (5, 5) }, eventRanges(compressed));
            Assert.Equal((1920, 11100), (compressed[2].startInstant, compressed[2].finishInstant));
        }

        [Fact]
        public void TargetFinishStatsOfAPeriodAddUpToItsDelay()
        {
            var sim = simulation();
            foreach (var scheme in new[] { TimelinePartitionScheme.Compressed, TimelinePartitionScheme.Daily, TimelinePartitionScheme.Weekly })
            {
                var (partitions, stats, _) = new TimelineModule.SimulationPartitioner(scheme, monday).Invoke(sim);
                var period = TimelineModule.sumTargetFinishStats(sim.initialTargetFinish, stats);
                Assert.Equal(sim.finalTargetFinish - sim.initialTargetFinish, period.netImpact);
                Assert.Equal((1080, 120, 0, 0), (period.delayAmount, period.otherDelayAmount, period.recoveryAmount, period.otherRecoveryAmount));
                // Each partition starts from the target finish the previous one left.
                Assert.Equal(stats.Take(stats.Length - 1).Select(s => s.initialTargetFinish + s.netImpact), stats.Skip(1).Select(s => s.initialTargetFinish));
                var revision = stats[Array.FindIndex(partitions, p => p.firstEventIndex == 2)];
                Assert.Equal((0, 120, 120), (revision.delayAmount, revision.otherDelayAmount, revision.netImpact));
            }
        }

        [Fact]
        public void StatsOfTheAnalysedPeriodAddUpToTheTargetFinishSlip()
        {
            // Design's stall on Thursday and Friday carries its finish across lunch breaks, nights and
            // the weekend: each crossing is a finish jump of the whole gap, the working time between
            // them slips minute for minute.
            var partitioned = partition(TimelinePartitionScheme.Daily);
            var sim = partitioned.simulated.simulations.rawArrayUnsafe[0];
            var (_, stats, _) = new TimelineModule.SimulationPartitioner(TimelinePartitionScheme.Daily, partitioned.unified.schedule.cwt).Invoke(sim);
            var period = TimelineModule.sumTargetFinishStats(sim.initialTargetFinish, stats);
            Assert.Equal(11 * 1440, sim.finalTargetFinish - sim.initialTargetFinish);
            Assert.Equal(sim.finalTargetFinish - sim.initialTargetFinish, period.netImpact);
            Assert.Equal((5760, 10080), (period.delayAmount, period.otherDelayAmount));
            Assert.Equal(new[] { 3780, 60, 900, 60 }, sim.events.rawArrayUnsafe.Where(e => e.detail.IsFinishJumps).Select(e => e.targetFinishDelta));
        }

        [Fact]
        public void RevisedEventAndPeriodNodesCarryTheirActivityAndValues()
        {
            var partitioned = partition(TimelinePartitionScheme.Compressed);
            var unified = partitioned.unified;
            var timeline = partitioned.timeline;
            var root = timeline.periodRoots.rawArrayUnsafe[0];
            var period = ((TimelineNodeType.TimelinePeriod)root.nodeType).item;
            Assert.Equal(1, period.periodNumber);
            Assert.StartsWith("Data Period: ", string.Concat(period.description.description.Select(f => f.text)));

            var durationGroup = timeline.timelineEventNodesByPeriod.rawArrayUnsafe[0].revisedEventNodes
                .Select(n => TimelineModule.getScheduleRevisionGroupNodeOfKind(SyntheticEventKind.ForecastDurationChangedKind, n))
                .Single(g => g.IsSome).Item;
            var revisionNode = Assert.Single(durationGroup.children);
            var props = ((TimelineNodeType.ScheduleRevision)revisionNode.nodeType).item;
            Assert.Equal("A1020", props.Code);
            var revision = ((AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)props.revision).item.@event;
            Assert.Equal(64 * 60, revision.ann);
            Assert.Equal(revision.ann - revision.anm, props.Column2);

            // The revision's row sits under its group's header in the list box.
            var ids = timeline.listBox.Items.Select(i => i.id).ToList();
            var group = ((TimelineNodeType.ScheduleRevisionGroup)durationGroup.nodeType).item;
            Assert.Equal(ids.IndexOf(durationGroup.key) + 1, ids.IndexOf(group.headerItemId));
            Assert.Equal(ids.IndexOf(group.headerItemId) + 1, ids.IndexOf(revisionNode.key));
        }

        private static ScheduleRevisionProps typeChange(int activity, int before, int after) =>
            new ScheduleRevisionProps(
                AnnotatedSyntheticEvent.NewAnnotatedActivityTypeChanged(new Simulation.EventWithFloats<int, int, ActivityTypeChangedEvent>(after, before,
                    new ActivityTypeChangedEvent(1, activity, ActivityType.TaskDependent, ActivityType.ResourceDependent))),
                RevisionTargetProps.NewActivity(new CodeAndName<string, string>("A" + activity, "Activity " + activity)));

        /// <summary>
        /// A period whose one revised event holds a group of three activity-type revisions, with
        /// floats before (after) 30 (5), 10 (20) and 20 (10), its rows in the list box.
        /// </summary>
        private static PartitionedDataset revisionGroupTimeline()
        {
            var stats = new TargetFinishStats(0, 0, 0, 0, 0, 0, 0, 0);
            var partition = new SimulationEventPartition(0, 0, 0, 0);
            var text = new TimelineNodeDescription(new TextFragment[0], null, new TextFragment[0]);
            var nodes = new System.Collections.Generic.List<TimelineNode>();
            TimelineNode add(TimelineNodeType type, TimelineNode parent)
            {
                var node = new TimelineNode(nodes.Count, type, parent == null ? FSharpValueOption<TimelineNode>.ValueNone : FSharpValueOption<TimelineNode>.NewValueSome(parent), parent == null ? 0 : parent.children.Count);
                parent?.childList.Add(node);
                nodes.Add(node);
                return node;
            }
            var root = add(TimelineNodeType.NewTimelinePeriod(new TimelinePeriodProps(0, 1, partition, stats, text)), null);
            var revised = add(TimelineNodeType.NewScheduleRevisedEvent(new ScheduleRevisedEventProps(3, partition, 0, stats, text)), root);
            var group = add(TimelineNodeType.NewScheduleRevisionGroup(new ScheduleRevisionGroupProps(nodes.Count + 1, SyntheticEventKind.ActivityTypeChangedKind, text)), revised);
            nodes.Add(group);
            foreach (var (act, before, after) in new[] { (1, 30, 5), (2, 10, 20), (3, 20, 10) })
            {
                add(TimelineNodeType.NewScheduleRevision(typeChange(act, before, after)), group);
            }
            var timeline = new Timeline
            {
                periodRoots = new UtilFs.Collections.TypedIndexArray<TimelineNode>(new[] { root }),
                timelineEventNodesByPeriod = new UtilFs.Collections.TypedIndexArray<PeriodTimelineEventNodes>(new[]
                {
                    new PeriodTimelineEventNodes(new UtilFs.Collections.TypedIndexArray<TimelineNode>(new[] { revised }), new TimelineNode[0], new TimelineNode[0], new[] { revised }, new TimelineNode[0])
                }),
                nodesLookup = new UtilFs.Collections.TypedIndexArray<TimelineNode>(nodes.ToArray()),
                listBox = new SuperListBoxController(),
            };
            TimelineModule.addToListBoxBuf.Clear();
            new TimelineModule.ApplyCollapseState(TimelineModule.IsCollapsedChoice.EveryRevisionNodeIsCollapsed).Invoke(root);
            timeline.listBox.SetItems(TimelineModule.addToListBoxBuf);
            return new PartitionedDataset(null, null, null, null, null, timeline, null, null, TimeSpan.Zero);
        }

        private static string[] rowCodes(Timeline timeline) =>
            timeline.listBox.Items.Select(i => i.data).OfType<ScheduleRevisionProps>().Select(p => p.Code).ToArray();

        [Fact]
        public void ChangingARevisionGroupsSortKeyReordersItsRows()
        {
            var partitioned = revisionGroupTimeline();
            var listBox = partitioned.timeline.listBox;
            // Rows in display order: period, revised event and group collapsed, the group's header, its revisions.
            Assert.Equal(new[] { false, true, true, false, false, false, false }, listBox.Items.Select(i => listBox.GetIsCollapsed(i.id)));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, listBox.Items.Select(i => i.id));

            var slot = (RevisionKey.FloatBefore, RevisionKeyDirection.Ascending);
            var keys = new TimelineModule.RevisionSortKeys(slot, slot, slot, slot, slot, slot, slot, (RevisionKey.FloatAfter, RevisionKeyDirection.Ascending),
                slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot, slot);
            var kind = SyntheticEventKind.ActivityTypeChangedKind;
            listBox.SetIsCollapsed(2, false);

            TimelineModule.sortRevisionKind(false, kind, keys, partitioned);
            Assert.Equal(new[] { "A2", "A3", "A1" }, rowCodes(partitioned.timeline));
            TimelineModule.sortRevisionKind(false, kind, TimelineModule.updateRevisionKeyDirection(kind, 1, RevisionKeyDirection.Descending, keys), partitioned);
            Assert.Equal(new[] { "A1", "A3", "A2" }, rowCodes(partitioned.timeline));

            // Sorting first by the float after swaps the kind's two keys; other kinds keep theirs.
            var byAfter = TimelineModule.updateRevisionKey(kind, 1, RevisionKey.FloatAfter, keys);
            Assert.Equal((RevisionKey.FloatAfter, RevisionKeyDirection.Ascending), byAfter.activityTypeRevised1);
            Assert.Equal((RevisionKey.FloatBefore, RevisionKeyDirection.Ascending), byAfter.activityTypeRevised2);
            Assert.Equal(keys.constraintRevised1, byAfter.constraintRevised1);
            TimelineModule.sortRevisionKind(false, kind, byAfter, partitioned);
            Assert.Equal(new[] { "A1", "A3", "A2" }, rowCodes(partitioned.timeline));

            // The group's rows keep their place under its header, and the collapse state is kept.
            Assert.Equal(new[] { 0, 1, 2, 3 }, listBox.Items.Take(4).Select(i => i.id));
            Assert.Equal(new[] { false, true, false }, listBox.Items.Take(3).Select(i => listBox.GetIsCollapsed(i.id)));
            Assert.Equal(new[] { 0, 1, 2 }, partitioned.timeline.nodesLookup.rawArrayUnsafe[2].children.Select(n => n.index));
        }
    }
}
