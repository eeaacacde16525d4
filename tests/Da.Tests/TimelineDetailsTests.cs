using System;
using System.IO;
using System.Linq;
using System.Threading;
using Controls;
using Da.Shared;
using Primavera;
using Xunit;
using static Da.DelayCalculation;

namespace Da.Tests
{
    /// <summary>
    /// The details pane of the pipeline's two-update project (PipelineTests): one period in which
    /// Design kept part of its work and Build's remaining duration grew from 40h to 64h.
    /// </summary>
    public class TimelineDetailsTests
    {
        private static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);

        private static SnapshotToLoad snapshot(string name, int nodeId) =>
            new SnapshotToLoad(nodeId, nodeId + 100, XerParser.ParseProjectInfos(file(name)).ResultValue.Single());

        private readonly ScheduleInputsOutputsCache cache = new ScheduleInputsOutputsCache();
        private readonly PartitionedDataset partitioned;
        private readonly Annotations.ScheduleElementViews views;

        public TimelineDetailsTests()
        {
            var loaded = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2) }).ResultValue;
            var result = initialPipeline(CancellationToken.None, new Progress<CalculationProgress>(), null, cache,
                SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, new SuperListBoxController(), TimelinePartitionScheme.Compressed, loaded);
            partitioned = ((Types.Cancellable<PartitionedDataset>.Complete)result).Item;
            // The activity views as the model builds them (the calendar views' palette is WPF-bound).
            var schedule = partitioned.unified.schedule;
            var snapshots = partitioned.unified.snapshots.rawArrayUnsafe;
            views = new Annotations.ScheduleElementViews(Annotations.createGlobalActivityViews(schedule.cwu.cwo, schedule.cwu.cwq, snapshots[snapshots.Length - 1]),
                null, null, null, null, null, null);
        }

        private ITimelineNodeDetails details(TimelineNode node)
        {
            var ptr = new TimelineNodePtr(partitioned.timeline, node.key, 0);
            using (var inputsOutputs = acquireEventInputsAndOutputs(cache, TimelineModule.convertToEventPtr(ptr), partitioned, SchedulingEngine.BackwardPassTarget.ProjectFinish, null))
            {
                return TimelineDetails.getForNode(views, partitioned, inputsOutputs, Guid.NewGuid(), null, ptr);
            }
        }

        private DateTime date(int minutes) => partitioned.unified.schedule.cwt.AddMinutes(minutes);

        private PeriodTimelineEventNodes periodNodes => partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[0];

        [Fact]
        public void RevisedEventAndRevisionDetailsCarryTheirActivityAndValues()
        {
            var revisedEvent = periodNodes.revisedEventNodes
                .Single(n => TimelineModule.getScheduleRevisionGroupNodeOfKind(SyntheticEventKind.ForecastDurationChangedKind, n).IsSome);
            var eventDetails = Assert.IsType<ScheduleRevisedEventDetails>(details(revisedEvent));
            var simulation = partitioned.simulated.simulations.rawArrayUnsafe[0];
            Assert.Equal(1, eventDetails.periodNumber);
            Assert.Equal((new DateTime(2024, 1, 8, 8, 0, 0), new DateTime(2024, 1, 15, 8, 0, 0)), (eventDetails.beforeDataDate, eventDetails.afterDataDate));
            Assert.Equal(date(simulation.finalTargetFinish), eventDetails.finalTargetFinish);
            Assert.Equal(simulation.scheduleRevisionEvents.Sum(r => r.Item2.annotatedEvents.Length), eventDetails.totalScheduleRevisions);

            var group = TimelineModule.getScheduleRevisionGroupNodeOfKind(SyntheticEventKind.ForecastDurationChangedKind, revisedEvent).Item;
            var revision = Assert.IsType<RemainingDurationRevisedDetails>(details(Assert.Single(group.children)));
            Assert.Equal("A1020", revision.activity.activityView.code);
            Assert.Equal((40 * 60 / 1440.0, 64 * 60 / 1440.0), (revision.beforeDurationDays, revision.revisedDurationDays));
            Assert.Equal((5.0, 8.0), (revision.beforeDurationWorkDays, revision.revisedDurationWorkDays));
        }

        [Fact]
        public void PeriodDetailsCarryItsSnapshotsAndTargetFinishes()
        {
            var root = partitioned.timeline.periodRoots.rawArrayUnsafe[0];
            var period = Assert.IsType<TimelinePeriodDetails>(details(root));
            var simulation = partitioned.simulated.simulations.rawArrayUnsafe[0];
            Assert.Equal(1, period.periodNumber);
            Assert.EndsWith("update1.xer", period.beforeFile);
            Assert.EndsWith("update2.xer", period.afterFile);
            Assert.True(period.backwardPassFromProjectFinish);
            Assert.Equal((date(simulation.initialTargetFinish), date(simulation.finalTargetFinish)), (period.initialTargetFinish, period.finalTargetFinish));
            var stats = ((TimelineNodeType.TimelinePeriod)root.nodeType).item.targetFinishStats;
            Assert.Equal(stats.netImpact / 1440.0, period.netImpactDays);
            Assert.Equal(((stats.delayAmount - stats.recoveryAmount) / 1440.0, (stats.otherDelayAmount - stats.otherRecoveryAmount) / 1440.0),
                (period.progressImpactDays, period.revisionsImpactDays));
            Assert.Equal(period.initialTargetFinish.AddDays(period.progressImpactDays), period.targetFinishAfterProgress);
            Assert.True(period.progressImpactDays > 0, "Design's missing progress delays the finish");
        }

        [Fact]
        public void ProgressIntervalDetailsListTheActivitiesThatDelayedTheFinish()
        {
            var interval = periodNodes.progressIntervalNodes
                .Select(n => details(n)).OfType<ProgressIntervalDetails>()
                .First(d => d.activities.Any(a => a.activityView.code == "A1010"));
            var design = interval.activities.First(a => a.activityView.code == "A1010");
            Assert.True(design.pushPullSummary.push > 0);
            Assert.Equal(design.pushPullSummary.push - design.pushPullSummary.pull, design.pushPullSummary.slippage);
        }
    }
}
