using System;
using System.IO;
using System.Linq;
using System.Threading;
using Controls;
using Da;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;
using static Da.DelayCalculation;

// The network view's drawing of an analysed structure (the pipeline's test project in two updates;
// Inspect → Build is added in the second).
public class ViewsReportTests
{
    static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);

    static SnapshotToLoad snapshot(string name, int nodeId) =>
        new SnapshotToLoad(nodeId, nodeId + 100, XerParser.ParseProjectInfos(file(name)).ResultValue.Single());

    static StructureAnalyzedDataset Analyzed()
    {
        var loaded = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2) }).ResultValue;
        var unified = unifyDataset(CancellationToken.None, FuncConvert.FromAction<int>(_ => { }), loaded);
        return analyzeStructureOfDataset(CancellationToken.None, FuncConvert.FromAction<int>(_ => { }), diffDataset(CancellationToken.None, unified));
    }

    static Trees.NetworkGeometry Layout(StructureAnalyzedDataset analyzed, int snapshotIdx)
    {
        var structures = analyzed.structures.rawArrayUnsafe;
        var structure = structures.Last(s => s.cnf <= snapshotIdx);
        var links = analyzed.unified.snapshots.rawArrayUnsafe[snapshotIdx].relationshipExists;
        return Trees.layoutNetwork(Guid.Empty, analyzed.unified.schedule.cwu, structure.cng, links);
    }

    [Fact]
    public void Every_existing_relationship_between_drawn_activities_is_an_edge_from_its_predecessor_to_its_successor()
    {
        var analyzed = Analyzed();
        var network = analyzed.unified.schedule.cwu;
        for (int snapshotIdx = 0; snapshotIdx < 2; snapshotIdx++)
        {
            var geometry = Layout(analyzed, snapshotIdx);
            var links = analyzed.unified.snapshots.rawArrayUnsafe[snapshotIdx].relationshipExists.rawArrayUnsafe;
            Assert.Equal(geometry.vertexActivities.Length, geometry.vertexActivities.Distinct().Count());
            foreach (var rel in network.cwi.rawArrayUnsafe)
            {
                bool drawn = links[rel.id] && geometry.activities.ContainsKey(rel.predActId) && geometry.activities.ContainsKey(rel.succActId);
                Assert.Equal(drawn, geometry.relationships.ContainsKey(rel.id));
                if (!drawn)
                    continue;
                var edgeId = geometry.relationships[rel.id] switch
                {
                    Trees.RelationshipGeometry.TreeEdge e => e._treeEdgeId,
                    Trees.RelationshipGeometry.NonTreeEdge e => e._nonTreeEdgeId,
                    _ => -1
                };
                var edge = geometry.rendering.EdgeStaticData[edgeId];
                var pred = geometry.rendering.VertexData[geometry.activities[rel.predActId].vertexIndex];
                var succ = geometry.rendering.VertexData[geometry.activities[rel.succActId].vertexIndex];
                Assert.Equal((pred.x, pred.y, succ.x, succ.y), (edge.x1, edge.y1, edge.x2, edge.y2));
            }
        }
    }

    [Fact]
    public void A_relationship_added_in_an_update_is_drawn_only_from_that_update_on()
    {
        var analyzed = Analyzed();
        var network = analyzed.unified.schedule.cwu;
        int inspect = network.cwp["A1030"], build = network.cwp["A1020"];
        int added = network.cwi.rawArrayUnsafe.Single(r => r.predActId == inspect && r.succActId == build).id;

        Assert.False(Layout(analyzed, 0).relationships.ContainsKey(added));
        Assert.True(Layout(analyzed, 1).relationships.ContainsKey(added));
    }

    static Report.ReportData TwoPeriodReport(SuperListBoxController controller)
    {
        var vm = new Report.ReportDataVM();
        Report.PeriodData period(int idx, DateTime start) =>
            new Report.PeriodData(idx, idx + 1, idx + 1, start, start.AddDays(7), new TextFragment[0],
                FSharpValueOption<string>.ValueNone, FSharpValueOption<string>.ValueNone, new Report.ActivitySummary[0], vm);
        var periods = new[] { period(0, new DateTime(2024, 1, 1)), period(1, new DateTime(2024, 1, 8)) };
        var sections = new[] { Report.LoadedReportSection.ProjectOverview, Report.LoadedReportSection.NewPeriod(0), Report.LoadedReportSection.NewPeriod(1) };
        controller.SetItems(Enumerable.Range(0, 3).Select(i => new SuperListBoxItem(i, null, -1, i == 0 ? 1 : 0, true, false, false, false, false)));
        return new Report.ReportData(new Report.ProjectOverviewData("test", null), new UtilFs.Collections.TypedIndexArray<Report.PeriodData>(periods), 0,
            new UtilFs.Collections.TypedIndexArray<Report.LoadedReportSection>(sections), MapModule.Empty<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>(), vm);
    }

    [Fact]
    public void Going_to_a_report_section_shows_its_period_and_brings_back_the_zoom_it_was_left_with()
    {
        var controller = new SuperListBoxController();
        var report = TwoPeriodReport(controller);

        var atFirst = Report.goToSection(controller, report, 1);
        Assert.Equal(1, atFirst.loadedSection);
        Assert.Equal((1, 0), (controller.GetTemplateId(1), controller.GetTemplateId(0)));
        Assert.Equal(new DateTime(2024, 1, 1), atFirst.vm.PeriodStart);
        Assert.Equal(new TimescaleRange(new DateTime(2024, 1, 1), new DateTime(2024, 1, 8)), atFirst.vm.currentRange);

        atFirst.vm.CurrentTransform = new ActivityTimelineTransform(0.5, 1.0, 0.0, 1.0);
        Assert.Equal(new TimescaleRange(new DateTime(2024, 1, 4, 12, 0, 0), new DateTime(2024, 1, 8)), atFirst.vm.currentRange);

        var atOverview = Report.goToSection(controller, atFirst, 0);
        Assert.Equal(DateTime.MinValue, atOverview.vm.PeriodStart);
        Assert.Equal(Report.emptyRange, atOverview.vm.currentRange);

        var backAtFirst = Report.goToSection(controller, atOverview, 1);
        Assert.Equal(new ActivityTimelineTransform(0.5, 1.0, 0.0, 1.0), backAtFirst.vm.currentTransform);
        Assert.Equal(new TimescaleRange(new DateTime(2024, 1, 4, 12, 0, 0), new DateTime(2024, 1, 8)), backAtFirst.vm.currentRange);
        Assert.Same(backAtFirst, Report.goToSection(controller, backAtFirst, 1));
    }
}

// The analysed dataset's view model and report, on the analysed test dataset (the pipeline's test
// snapshots, partitioned by the timeline).
public class ViewsAnalysedDatasetTests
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
    public void Report_sections_read_their_period_range_and_progressed_activities_and_the_overview_names_the_stale_xer_finishes()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            var report = Report.buildReportData(new SuperListBoxController(), "test", Analysed());
            var period = report.periods.rawArrayUnsafe.Single();
            var chart = report.overview.overallCurCumChartData;
            var interval = chart.intervals.Single();

            // The update of Jan 8 to the update of Jan 15; the section and the overview's row read the same range.
            Assert.Equal("Jan 8 '24 to Jan 15 '24", string.Concat(period.rangeFragments.Select(f => f.text)));
            Assert.Equal(period.rangeFragments, interval.rangeFragments);
            // Design is the one activity worked in the period.
            Assert.Equal(new[] { ("A1010", "Design") }, period.activitySummaries.Select(a => (a.code, a.name)));

            // Both updates give the project finish as Feb 9 17:00, which neither calculation reaches: the
            // message names each file; the net impact still agrees with the calculated dates.
            var xerFinish = new DateTime(2024, 2, 9, 17, 0, 0);
            Assert.Equal((xerFinish, xerFinish), (chart.baseDate.AddMinutes(chart.baseTargetFinish + interval.xerCumStart.Value), chart.baseDate.AddMinutes(chart.baseTargetFinish + interval.xerCumFinish.Value)));
            Assert.Contains("Calculated project finish date at period start is", interval.message);
            Assert.Contains("Calculated project finish date at period finish is", interval.message);
            Assert.Contains("update1.xer", interval.message);
            Assert.Contains("update2.xer", interval.message);
            Assert.False(interval.isMismatch);
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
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
}
