using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Controls;
using Microsoft.FSharp.Core;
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
            Assert.Equal("4cd", design.pushPullSummary.durationText); // Design finishes Tue 16 instead of Fri 12
        }

        [Fact]
        public void StructureChangeDetailsShowTheAddedRelationship()
        {
            var revisedEvent = periodNodes.revisedEventNodes
                .Single(n => TimelineModule.getScheduleRevisionGroupNodeOfKind(SyntheticEventKind.StructureChangedKind, n).IsSome);
            var group = TimelineModule.getScheduleRevisionGroupNodeOfKind(SyntheticEventKind.StructureChangedKind, revisedEvent).Item;
            var groupDetails = Assert.IsType<NetworkRevisedGroupDetails>(details(group));
            Assert.Equal((0, 0, 1, 0), (groupDetails.numAddedActivities, groupDetails.numRemovedActivities, groupDetails.numAddedRelationships, groupDetails.numRemovedRelationships));
            var change = Assert.IsType<StructureChangedDetails>(details(Assert.Single(group.children)));
            Assert.False(change.isInversion);
            Assert.Empty(change.addedActivities.Concat(change.removedActivities));
            Assert.Empty(change.removedRelationshipTuples);
            var added = Assert.Single(change.addedRelationshipTuples);
            Assert.Equal(("A1030", "Inspect", "A1020", "Build", RelationshipType.FS), (added.Item1.Code, added.Item1.Name, added.Item2.Code, added.Item2.Name, added.Item3));
            // The id an activity name sends to the dataset's command.
            Assert.Equal("A1030", partitioned.unified.schedule.cwu.cwo.rawArrayUnsafe[added.Item1.Id.Item]);
        }

        [Fact]
        public void CalendarDiffRowsLabelADaysShiftsAndTheirChange()
        {
            // The project calendar's Sunday (nonworking) against its Monday, as a calendar edit shows a week day.
            var shifts = partitioned.unified.schedule.cwv.processedCalendars.rawArrayUnsafe[0].calendar.StandardShifts;
            var items = new List<SuperListBoxItem>();
            TimelineDetails.createItemsForCalendarDay(true, shifts[0], FSharpValueOption<string>.ValueNone, shifts[1], FSharpValueOption<string>.ValueNone, "Sun", 20, -1, 40, items);
            var rows = items.Select(item => Assert.IsType<TimelineDetails.CalendarDiffLabeledShiftsDataContext>(item.data)).ToArray();
            string text(TimelineDetails.CalendarDiffLabeledShiftsDataContext row) =>
                row.label + ": " + string.Join(", ", row.shiftLabels.Select(l => (l.labelType == CalendarDiffShiftLabelType.Other ? "" : l.labelType + " ") + l.label));
            Assert.Equal(new[] { "Sun: 8 AM - 12 PM, 1 PM - 5 PM", "Before: nonworking", "After: 8 AM - 12 PM, 1 PM - 5 PM", "Change: Added 8 AM - 12 PM, Added 1 PM - 5 PM" },
                rows.Select(text));
        }
    }
}
