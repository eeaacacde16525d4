using System;
using System.Linq;
using Controls;
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using Xunit;

// The analysed dataset's view model and report, on the analysed test dataset (the pipeline's test
// snapshots, partitioned by the timeline).
public class ViewsReportPendingTests
{
    // The analysed test dataset: the pipeline's test updates run through initialPipeline.
    static DelayCalculation.PartitionedDataset Analysed()
    {
        string file(string name) => System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);
        DelayCalculation.SnapshotToLoad snapshot(string name, int nodeId) =>
            new DelayCalculation.SnapshotToLoad(nodeId, nodeId + 100, Primavera.XerParser.ParseProjectInfos(file(name)).ResultValue.Single());
        var loaded = DelayCalculation.loadDataset(System.Threading.CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2) }).ResultValue;
        var result = DelayCalculation.initialPipeline(System.Threading.CancellationToken.None, new Progress<DelayCalculation.CalculationProgress>(), null,
            new DelayCalculation.ScheduleInputsOutputsCache(), SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, new SuperListBoxController(), TimelinePartitionScheme.Compressed, loaded);
        return ((Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)result).Item;
    }

    static Annotations.SimulationModel Model(DelayCalculation.PartitionedDataset partitioned) =>
        Annotations.createSimulationModel(new SuperListBoxController(), "test", new DelayCalculation.ScheduleInputsOutputsCache(), partitioned);

    [Fact]
    public void Report_has_the_overview_and_one_section_per_period_with_the_periods_figures()
    {
        var partitioned = Analysed();
        var report = Report.buildReportData(new SuperListBoxController(), "test", partitioned);
        int numPeriods = partitioned.simulated.simulations.rawArrayUnsafe.Length;

        Assert.Equal(numPeriods + 1, report.sections.rawArrayUnsafe.Length);
        Assert.True(report.sections.rawArrayUnsafe[0].Equals(Report.LoadedReportSection.ProjectOverview));
        Assert.Equal(numPeriods, report.periods.rawArrayUnsafe.Length);
        var intervals = report.overview.overallCurCumChartData.intervals;
        for (int i = 0; i < numPeriods; i++)
        {
            var sim = partitioned.simulated.simulations.rawArrayUnsafe[i];
            var root = partitioned.timeline.periodRoots.rawArrayUnsafe[sim.diff.id];
            var stats = ((TimelineNodeType.TimelinePeriod)root.nodeType).Item.targetFinishStats;
            Assert.Equal(stats.netImpact, intervals[i].net);
            Assert.Equal(sim.finalTargetFinish - sim.initialTargetFinish, intervals[i].cumFinish - intervals[i].cumStart);
            Assert.Equal(partitioned.unified.schedule.cwt.AddMinutes(sim.diff.after.dataDate), report.periods.rawArrayUnsafe[i].periodFinish);
        }
    }

    [Fact]
    public void Going_to_a_period_section_shows_its_range_and_back_to_the_overview_shows_none()
    {
        var partitioned = Analysed();
        var controller = new SuperListBoxController();
        var report = Report.buildReportData(controller, "test", partitioned);
        var period = report.periods.rawArrayUnsafe[0];

        var atPeriod = Report.goToSection(controller, report, 1);
        Assert.Equal(1, atPeriod.loadedSection);
        Assert.Equal(1, controller.GetTemplateId(1));
        Assert.Equal(0, controller.GetTemplateId(0));
        Assert.Equal(period.periodStart, atPeriod.vm.PeriodStart);

        var atOverview = Report.goToSection(controller, atPeriod, 0);
        Assert.Equal(DateTime.MinValue, atOverview.vm.PeriodStart);
    }

    static Annotations.SimulationModel WithSelectionAndColors(Annotations.SimulationModel model, DelayCalculation.PartitionedDataset partitioned, ColorsMode colors)
    {
        var lastPeriod = partitioned.timeline.periodRoots.rawArrayUnsafe[partitioned.timeline.periodRoots.rawArrayUnsafe.Length - 1];
        var selected = new TimelineNodePtr(partitioned.timeline, lastPeriod.key, partitioned.simulated.simulations.rawArrayUnsafe[0].diff.after.dataDate);
        var t = model.timelineState;
        var n = model.networkView;
        return new Annotations.SimulationModel(model.name, model.simulationSettings, model.unifiedSchedule, model.partitioned,
            new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.NewValueSome(selected), t.instant, t.targetFinish, t.revisionSortKeys, t.details),
            model.scheduleCache, model.reportView,
            new Annotations.NetworkViewState(n.isLegendPaneExpanded, colors, n.labelsMode, n.showNearCritical, n.nearCriticalThreshold, n.nearCriticalThresholdMax,
                n.annotations, n.renderInputs, n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache),
            model.ganttView, model.scheduleElementViews, model.activityFind);
    }

    static ActivityViewModel Hover(Annotations.SimulationModel model, int vertexId) =>
        ((VertexViewModel.ActivityViewModel)((IVertexHoverDataLookup)model).Query(vertexId).vertex).Item;

    [Fact]
    public void Constraint_and_wbs_colourings_give_each_activity_its_constraints_and_wbs_nodes_colour()
    {
        var partitioned = Analysed();
        var model = Model(partitioned);
        var snapshot = partitioned.unified.snapshots.rawArrayUnsafe[partitioned.unified.snapshots.rawArrayUnsafe.Length - 1];
        var byConstraint = WithSelectionAndColors(model, partitioned, ColorsMode.ConstraintColors);
        var byWbs = WithSelectionAndColors(model, partitioned, ColorsMode.WbsColors);
        for (int vertexId = 0; vertexId < model.networkView.renderInputs.VertexData.Length; vertexId++)
        {
            var activity = Hover(byConstraint, vertexId);
            var constraint = snapshot.activityConstraint.rawArrayUnsafe[activity.id.Value];
            var expected = constraint.IsALAP ? Annotations.ActivityConstraintColors.alap
                : constraint is Primavera.ActivityConstraint.StartOn ? Annotations.ActivityConstraintColors.startOn
                : constraint is Primavera.ActivityConstraint.FinishOn ? Annotations.ActivityConstraintColors.finishOn
                : constraint is Primavera.ActivityConstraint.MandatoryStart ? Annotations.ActivityConstraintColors.mandatoryStartOn
                : constraint is Primavera.ActivityConstraint.MandatoryFinish ? Annotations.ActivityConstraintColors.mandatoryFinishOn
                : constraint.IsASAP ? Annotations.ActivityConstraintColors.asap
                : activity.color;
            Assert.Equal(expected, activity.color);

            var wbsNodeView = model.scheduleElementViews.wbsNodeViews.rawArrayUnsafe[snapshot.activityWbsNode.rawArrayUnsafe[activity.id.Value]];
            Assert.Equal(wbsNodeView.Style.color, Hover(byWbs, vertexId).color);
            Assert.Equal(wbsNodeView.Data.Code, Hover(byWbs, vertexId).colorLabel);
        }
    }

    [Fact]
    public void Hover_data_of_a_vertex_names_its_activity_and_its_dates()
    {
        var partitioned = Analysed();
        var activity = Hover(WithSelectionAndColors(Model(partitioned), partitioned, ColorsMode.NoColors), 0);

        Assert.True(activity.id.IsSome);
        Assert.Equal(partitioned.unified.schedule.cwu.cwo.rawArrayUnsafe[activity.id.Value], activity.code);
        Assert.True(activity.start <= activity.finish);
        Assert.True(activity.start >= partitioned.unified.schedule.cwt);
    }

    [Fact]
    public void Paging_annotations_forward_past_the_last_page_wraps_to_the_first()
    {
        var partitioned = Analysed();
        var model = Model(partitioned);
        var pages = new[] { new AnnotationPage(new[] { 1 }), new AnnotationPage(new[] { 2 }) };
        var a = model.networkView.annotations;
        var n = model.networkView;
        var atLast = new Annotations.NetworkViewState(n.isLegendPaneExpanded, n.colorsMode, n.labelsMode, n.showNearCritical, n.nearCriticalThreshold, n.nearCriticalThresholdMax,
            new Annotations.AnnotationState(a.show, a.setId, pages, 1, a.cachedSelectedPageByTimelineNode), n.renderInputs, n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache);
        var dataset = new Annotations.SimulationModel(model.name, model.simulationSettings, model.unifiedSchedule, model.partitioned, model.timelineState,
            model.scheduleCache, model.reportView, atLast, model.ganttView, model.scheduleElementViews, model.activityFind);
        var selected = new TimelineNodePtr(partitioned.timeline, 0, 0);

        var next = Program.asy(PipelineTestData.MainModel(dataset), dataset, FSharpValueOption<TimelineNodePtr>.NewValueSome(selected), null);

        Assert.Equal(0, next.Item1.atr.Item.networkView.annotations.selectedPageIdx);
        Assert.False(next.Item1.atr.Item.networkView.annotations.cachedSelectedPageByTimelineNode.ContainsKey(0));
    }
}
