using System;
using System.Collections.Generic;
using System.Linq;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

// Building the analysed dataset's view model (what the main program's DatasetInitialized holds):
// the simulation settings, the timeline state, the report, the network and Gantt view states with
// their render inputs, the schedule element views with their colourings, and the find state.
namespace Da
{
    public static partial class Annotations
    {
        /// <summary>The revision lists' initial sort: by impact (delta), largest first, then by float after.</summary>
        internal static TimelineModule.RevisionSortKeys defaultRevisionSortKeys
        {
            get
            {
                var first = new ValueTuple<RevisionKey, RevisionKeyDirection>(RevisionKey.Delta, RevisionKeyDirection.Descending);
                var second = new ValueTuple<RevisionKey, RevisionKeyDirection>(RevisionKey.FloatAfter, RevisionKeyDirection.Ascending);
                var third = new ValueTuple<RevisionKey, RevisionKeyDirection>(RevisionKey.FloatBefore, RevisionKeyDirection.Ascending);
                // Each kind's slots hold keys its widget offers (Da.Startup.Program's key arrays): the
                // network's counts and floats, the calendar's activity count, Delta only where offered.
                var added = new ValueTuple<RevisionKey, RevisionKeyDirection>(RevisionKey.NumAddedActivities, RevisionKeyDirection.Descending);
                var onCalendar = new ValueTuple<RevisionKey, RevisionKeyDirection>(RevisionKey.NumActivitiesOnCalendarAfter, RevisionKeyDirection.Descending);
                return new TimelineModule.RevisionSortKeys(added, second, third, onCalendar, third, second, third, second, third, second,
                    third, second, third, second, first, second, third, third, second, third, second, third, second, first, second, third);
            }
        }

        /// <summary>A colour of the given hue (degrees), saturation and value (0..1).</summary>
        internal static Color colorOfHue(double hue, double saturation, double value)
        {
            double c = value * saturation;
            double h = (hue % 360.0) / 60.0;
            double x = c * (1.0 - Math.Abs(h % 2.0 - 1.0));
            double r = 0, g = 0, b = 0;
            switch ((int)h)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            double m = value - c;
            return new Color((byte)Math.Round(255 * (r + m)), (byte)Math.Round(255 * (g + m)), (byte)Math.Round(255 * (b + m)));
        }

        /// <summary>The i-th colour of the palette: the palette's hues, darker on each round.</summary>
        internal static Color paletteColor(int i) =>
            colorOfHue(hues[i % hues.Length], 0.6, Math.Max(0.4, 0.95 - 0.2 * (i / hues.Length)));

        internal static GlobalActivityViews createGlobalActivityViews(TypedIndexArray<string> codes, TypedIndexArray<string> names, Types.ScheduleSnapshot snapshot)
        {
            int numActivities = codes.rawArrayUnsafe.Length;
            var none = new Types.GlobalActivityView(FSharpValueOption<int>.ValueNone, "", true, "(none)", false, false, Helpers.Colors.gray);
            var views = new Types.GlobalActivityView[numActivities + 1];
            var lookupById = new Types.GlobalActivityView[numActivities + 1];
            views[0] = none;
            lookupById[numActivities] = none;
            for (int id = 0; id < numActivities; id++)
            {
                var activityType = snapshot.activityType.rawArrayUnsafe[id];
                var view = new Types.GlobalActivityView(FSharpValueOption<int>.NewValueSome(id), codes.rawArrayUnsafe[id],
                    snapshot.activityExists.rawArrayUnsafe[id], names.rawArrayUnsafe[snapshot.activityName.rawArrayUnsafe[id]],
                    activityType == Primavera.ActivityType.StartMilestone || activityType == Primavera.ActivityType.FinishMilestone,
                    false, Helpers.Colors.gray);
                views[id + 1] = view;
                lookupById[id] = view;
            }
            var visibleElementIdxs = new List<int>();
            var activityViews = new GlobalActivityViews
            {
                views = views,
                visibleElementIdxs = visibleElementIdxs,
                listVisibleSection = new QueryListVisibleSection(false, visibleElementIdxs),
                lookupById = lookupById
            };
            activityViews.sourceSections = new IListSection[] { new GlobalActivityViewsSection { activityViews = activityViews } };
            return activityViews;
        }

        /// <summary>One view per unified WBS node, coloured by its top-level branch (the root stays gray).</summary>
        internal static (TypedIndexArray<WbsTrees.WbsNodeView>, WbsTrees.WbsNodeView) createWbsNodeViews(Types.UnifiedWbs wbs)
        {
            var nodeViews = new WbsTrees.WbsNodeView[wbs.nodes.rawArrayUnsafe.Length];
            WbsTrees.WbsNodeView createView(Types.UnifiedWbsNode node, Color color)
            {
                var view = new WbsTrees.WbsNodeView(node.id, node.fullCode, node.depth,
                    new WbsTrees.WbsNodeViewModel(node.fullCode, node.initialName),
                    new WbsTrees.WbsNodeStyle(color), FSharpList<WbsTrees.WbsNodeView>.Empty, node.depth == 0);
                nodeViews[node.id] = view;
                var children = new List<WbsTrees.WbsNodeView>();
                for (int i = 0; i < node.children.Count; i++)
                {
                    children.Add(createView(node.children[i], node.depth == 0 ? paletteColor(i) : color));
                }
                view.Children = ListModule.OfSeq(children);
                return view;
            }
            var root = createView(wbs.rootNode, Helpers.Colors.gray);
            return (new TypedIndexArray<WbsTrees.WbsNodeView>(nodeViews), root);
        }

        /// <summary>One view per unified calendar version, coloured by its calendar.</summary>
        internal static TypedIndexArray<Types.CalendarView> createCalendarViews(TypedIndexArray<Types.UnifiedCalendarVersion> versions)
        {
            var views = new Types.CalendarView[versions.rawArrayUnsafe.Length];
            for (int i = 0; i < views.Length; i++)
            {
                var version = versions.rawArrayUnsafe[i];
                views[i] = new Types.CalendarView(version, paletteColor(version.calId));
            }
            return new TypedIndexArray<Types.CalendarView>(views);
        }

        /// <summary>The constraint colouring's legend: each kind of constraint with its colour.</summary>
        internal static ActivityConstraintView[] createConstraintViews() =>
            new[]
            {
                new ActivityConstraintView("As Soon As Possible", ActivityConstraintColors.asap),
                new ActivityConstraintView("As Late As Possible", ActivityConstraintColors.alap),
                new ActivityConstraintView("Start On", ActivityConstraintColors.startOn),
                new ActivityConstraintView("Finish On", ActivityConstraintColors.finishOn),
                new ActivityConstraintView("Mandatory Start", ActivityConstraintColors.mandatoryStartOn),
                new ActivityConstraintView("Mandatory Finish", ActivityConstraintColors.mandatoryFinishOn),
                new ActivityConstraintView("Start On Or After", ActivityConstraintColors.startOnOrAfter),
                new ActivityConstraintView("Finish On Or After", ActivityConstraintColors.finishOnOrAfter),
                new ActivityConstraintView("Start On Or Before", ActivityConstraintColors.startOnOrBefore),
                new ActivityConstraintView("Finish On Or Before", ActivityConstraintColors.finishOnOrBefore)
            };

        /// <summary>One colour a month from the first month of the analysis to the last, the palette's hues in turn.</summary>
        internal static TimeColorer createTimeColorer(DateTime first, DateTime last)
        {
            int numMonths = 12 * (last.Year - first.Year) + last.Month - first.Month + 1;
            var colors = new Color[Math.Max(numMonths, 1)];
            var labels = new string[colors.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                var month = new DateTime(first.Year, first.Month, 1).AddMonths(i);
                colors[i] = colorOfHue(hues[(month.Year - first.Year) % hues.Length], 0.25 + 0.6 * (month.Month - 1) / 11.0, 0.9);
                labels[i] = month.ToString("MMMM yyyy");
            }
            var yearViews = new List<TimeRangeView>();
            for (int year = first.Year; year <= last.Year; year++)
            {
                int startIdx = Math.Max(0, 12 * (year - first.Year) - (first.Month - 1));
                int finishIdx = Math.Min(colors.Length - 1, 12 * (year - first.Year) + 11 - (first.Month - 1));
                yearViews.Add(new TimeRangeView(colors[startIdx], colors[finishIdx], year.ToString()));
            }
            return new TimeColorer { startYear = first.Year, monthColors = colors, monthLabels = labels, yearViews = yearViews.ToArray() };
        }

        internal static ScheduleElementViews createScheduleElementViews(DelayCalculation.PartitionedDataset partitioned)
        {
            var unifiedSchedule = partitioned.unified.schedule;
            var snapshots = partitioned.unified.snapshots.rawArrayUnsafe;
            var lastSnapshot = snapshots[snapshots.Length - 1];
            var activityViews = createGlobalActivityViews(unifiedSchedule.cwu.cwo, unifiedSchedule.cwu.cwq, lastSnapshot);
            var calendarViews = createCalendarViews(unifiedSchedule.cwv.versions);
            var sortedCalendarViews = (Types.CalendarView[])calendarViews.rawArrayUnsafe.Clone();
            System.Array.Sort(sortedCalendarViews, (x, y) => string.Compare(x.calendar.calName, y.calendar.calName, StringComparison.CurrentCultureIgnoreCase));
            var (wbsNodeViews, rootWbsNodeView) = createWbsNodeViews(unifiedSchedule.cww);
            var baseDate = unifiedSchedule.cwt;
            var simulations = partitioned.simulated.simulations.rawArrayUnsafe;
            int lastFinish = lastSnapshot.dataDate;
            for (int i = 0; i < simulations.Length; i++)
            {
                lastFinish = Math.Max(lastFinish, simulations[i].maxProjectFinish);
            }
            var timeColorer = createTimeColorer(baseDate.AddMinutes(snapshots[0].dataDate), baseDate.AddMinutes(lastFinish));
            return new ScheduleElementViews(activityViews, calendarViews, createConstraintViews(), sortedCalendarViews, wbsNodeViews, rootWbsNodeView, timeColorer);
        }

        /// <summary>Each activity's "code name" label.</summary>
        internal static TypedIndexArray<string> createActCodeAndNameLabels(TypedIndexArray<string> codes, TypedIndexArray<string> names, Types.ScheduleSnapshot snapshot)
        {
            var labels = new string[codes.rawArrayUnsafe.Length];
            for (int id = 0; id < labels.Length; id++)
            {
                labels[id] = codes.rawArrayUnsafe[id] + " " + names.rawArrayUnsafe[snapshot.activityName.rawArrayUnsafe[id]];
            }
            return new TypedIndexArray<string>(labels);
        }

        /// <summary>The Gantt bars: each activity of the last snapshot (its label), its start and finish at the end of the last period.</summary>
        internal static GanttRenderInputs createGanttRenderInputs(DelayCalculation.PartitionedDataset partitioned, Types.ScheduleSnapshot snapshot, DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs, TypedIndexArray<string> labels)
        {
            var ids = new List<int>();
            var starts = new List<int>();
            var finishes = new List<int>();
            var earlyStarts = inputsOutputs.outputs.forwardPass.actRemStarts.rawArrayUnsafe;
            var earlyFinishes = inputsOutputs.outputs.forwardPass.actRemFinishes.rawArrayUnsafe;
            for (int id = 0; id < snapshot.activityExists.rawArrayUnsafe.Length; id++)
            {
                if (!snapshot.activityExists.rawArrayUnsafe[id])
                {
                    continue;
                }
                ids.Add(id);
                starts.Add(snapshot.activityActualStart.rawArrayUnsafe[id] != int.MaxValue ? snapshot.activityActualStart.rawArrayUnsafe[id] : earlyStarts[id]);
                finishes.Add(snapshot.activityActualFinish.rawArrayUnsafe[id] != int.MaxValue ? snapshot.activityActualFinish.rawArrayUnsafe[id] : earlyFinishes[id]);
            }
            return new GanttRenderInputs(Guid.NewGuid(), partitioned.unified.schedule.cwt, ids.ToArray(), starts.ToArray(), finishes.ToArray(),
                ids.Select(id => labels.rawArrayUnsafe[id]).ToArray());
        }

        /// <summary>
        /// The view model of a freshly analysed dataset: nothing selected on the timeline, the report at
        /// its overview, the network uncoloured with code labels and one empty annotation page, and the
        /// find closed.
        /// </summary>
        public static SimulationModel createSimulationModel(SuperListBoxController reportController, string name, DelayCalculation.ScheduleInputsOutputsCache scheduleCache, DelayCalculation.PartitionedDataset partitioned)
        {
            var unifiedSchedule = partitioned.unified.schedule;
            var baseDate = unifiedSchedule.cwt;
            var parameters = partitioned.simulated.simulationParameters;
            var simulations = partitioned.simulated.simulations.rawArrayUnsafe;
            var diffs = partitioned.customized.diffs.rawArrayUnsafe;
            var snapshots = partitioned.unified.snapshots.rawArrayUnsafe;
            var lastSnapshot = snapshots[snapshots.Length - 1];
            var views = createScheduleElementViews(partitioned);
            var targetHandle = views.activityViews.GetActivityElementHandle(
                parameters.target is SchedulingEngine.BackwardPassTarget.Activity target
                    ? FSharpValueOption<int>.NewValueSome(target.Item)
                    : FSharpValueOption<int>.ValueNone);
            var settings = new SimulationSettings(parameters.target, targetHandle, false, parameters.nearCriticalMax / 1440.0);
            var timelineState = new TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone,
                baseDate.AddMinutes(diffs[0].before.dataDate),
                baseDate.AddMinutes(simulations[0].initialTargetFinish),
                defaultRevisionSortKeys, TimelineNodeDetailsModule.defaultValue);
            var report = Report.buildReportData(reportController, name, partitioned);
            int maxFloat = 0;
            for (int i = 0; i < simulations.Length; i++)
            {
                maxFloat = Math.Max(maxFloat, simulations[i].maxActivityFloat);
            }
            var annotations = new AnnotationState(true, Guid.NewGuid(), new[] { new AnnotationPage(new int[0]) }, 0, new Dictionary<int, int>());
            var labels = createActCodeAndNameLabels(unifiedSchedule.cwu.cwo, unifiedSchedule.cwu.cwq, lastSnapshot);
            var rendering = Trees.layoutPeriod(Guid.NewGuid(), partitioned, diffs[diffs.Length - 1].id).rendering;
            var networkView = new NetworkViewState(false, ColorsMode.NoColors, LabelsMode.ActCodeOnly, false,
                parameters.nearCriticalMax, Math.Max(1440, maxFloat), annotations, rendering, labels,
                new Dictionary<ValueTuple<int, int>, string>(), new Dictionary<ValueTuple<int, int, int>, string>());
            var lastDiff = diffs[diffs.Length - 1];
            var lastPtr = new TimelineEventPtr(partitioned.timeline, lastDiff.id, partitioned.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[lastDiff.id].eventNodes.rawArrayUnsafe.Length - 1, lastDiff.after.dataDate);
            GanttViewState ganttView;
            using (var inputsOutputs = DelayCalculation.acquireEventInputsAndOutputs(scheduleCache, lastPtr, partitioned, parameters.target, null))
            {
                ganttView = new GanttViewState(createGanttRenderInputs(partitioned, lastSnapshot, inputsOutputs, labels), labels);
            }
            var find = new ActivityFindState(false, false, FSharpValueOption<ActivityToFind>.ValueNone);
            return new SimulationModel(name, settings, unifiedSchedule, partitioned, timelineState, scheduleCache, report, networkView, ganttView, views, find);
        }
    }
}
