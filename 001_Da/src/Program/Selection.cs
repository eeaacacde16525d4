using System;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;
using Cmd = Elmish.Cmd;
using UpdateResult = System.Tuple<Da.Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>;
using PartitionedDataset = Da.DelayCalculation.PartitionedDataset;
using SimulationModel = Da.Annotations.SimulationModel;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Selects a timeline node (at an instant inside it, or at its start): the list shows it, the
        /// network is drawn as the schedule stands at that instant (structure of the node's period,
        /// colours and labels of the chosen modes), the details pane describes the node, and the
        /// annotation pages start again from the page last seen on that node.
        /// </summary>
        internal static SimulationModel ApplyTimelineSelection(Model model, FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> props,
            SimulationModel dataset, Unit unitVar)
        {
            (FSharpValueOption<int> instantOpt, int nodeId, SuperListBoxSelectionOffsetMode offsetMode) = props.Item;
            PartitionedDataset partitioned = dataset.partitioned;
            Timeline timeline = partitioned.timeline;
            TimelineNode node = timeline.nodesLookup.rawArrayUnsafe[nodeId];
            int instant = instantOpt.IsSome ? instantOpt.Item : TimelineModule.getStartInstant(node);
            var ptr = new TimelineNodePtr(timeline, nodeId, instant);
            model.timelineListBox.Select(nodeId, offsetMode);

            var n = dataset.networkView;
            Trees.NetworkGeometry structure = Trees.layoutPeriod(Guid.NewGuid(), partitioned, TimelineModule.getPeriodId(node));
            TimelineEventPtr eventPtr = TimelineModule.convertToEventPtr(ptr);
            Simulation.SimulationPtr simPtr = TimelineModule.convertToSimPtr(partitioned.simulated.simulations, eventPtr);
            if (simPtr.idx.IsSome)
            {
                // The structure changes of the period's revisions up to the selected event, as the inputs replay them.
                var applyStructureChanges = new ApplyStructureChanges(structure.rendering.VertexData, structure.rendering.EdgeStyles,
                    structure.rendering.EdgeVisibility, structure.activities, structure.relationships);
                foreach (var (revisionIdx, batch) in simPtr.simulation.scheduleRevisionEvents)
                {
                    if (revisionIdx > simPtr.idx.Item)
                        break;
                    foreach (SyntheticEvent syntheticEvent in batch.generatedSyntheticEvents)
                    {
                        if (syntheticEvent is SyntheticEvent.StructureChanged changed)
                            applyStructureChanges.Invoke(changed.item.ame);
                        else if (syntheticEvent is SyntheticEvent.StructureInverted inverted)
                            Array.ForEach(inverted.item.amg, b => applyStructureChanges.Invoke(b));
                    }
                }
            }
            ITimelineNodeDetails details;
            using (var inputsOutputs = DelayCalculation.acquireEventInputsAndOutputs(dataset.scheduleCache, eventPtr,
                partitioned, partitioned.simulated.simulationParameters.target, null))
            {
                updateVertexColors(dataset.unifiedSchedule, n, dataset.scheduleElementViews, structure, inputsOutputs);
                updateVertexLabels(dataset.unifiedSchedule, n, structure, inputsOutputs);
                details = TimelineDetails.getForNode(dataset.scheduleElementViews, partitioned, inputsOutputs, n.annotations.setId, structure.rendering, ptr);
            }
            var a = n.annotations;
            int pageIdx = a.cachedSelectedPageByTimelineNode.TryGetValue(nodeId, out int cached) ? cached : 0;
            var annotations = new Annotations.AnnotationState(a.show, a.setId, a.pages, Math.Min(pageIdx, a.pages.Length - 1), a.cachedSelectedPageByTimelineNode);
            var networkView = new Annotations.NetworkViewState(n.isLegendPaneExpanded, n.colorsMode, n.labelsMode, n.showNearCritical,
                n.nearCriticalThreshold, n.nearCriticalThresholdMax, annotations, structure.rendering, n.singleActCodeAndNameLabels,
                n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache);
            var ts = dataset.timelineState;
            var timelineState = new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.NewValueSome(ptr),
                dataset.unifiedSchedule.cwt.AddMinutes(instant), ts.targetFinish, ts.revisionSortKeys, details);
            return new SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, partitioned, timelineState,
                dataset.scheduleCache, dataset.reportView, networkView, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
        }

        /// <summary>
        /// The activity to find, within the selected node: its vertex and bar highlighted (while find
        /// is active) and brought into view.
        /// </summary>
        internal static UpdateResult applyTimelineSelection(Model model, SimulationModel dataset, TimelineNodePtr ptr, ElementHandle handle, Unit unitVar)
        {
            FSharpValueOption<int> actId = dataset.scheduleElementViews.activityViews.GetActivityView(handle).id;
            Trees.NetworkGeometry geometry = Trees.layoutPeriod(Guid.Empty, dataset.partitioned, TimelineModule.getPeriodId(ptr.Node));
            int bar = actId.IsSome ? Array.IndexOf(dataset.ganttView.renderInputs.ActivityIds, actId.Item) : -1;
            var activity = new Annotations.ActivityToFind(handle, actId,
                actId.IsSome && geometry.activities.TryGetValue(actId.Item, out var activityGeometry) ? FSharpValueOption<int>.NewValueSome(activityGeometry.vertexIndex) : FSharpValueOption<int>.ValueNone,
                bar >= 0 ? FSharpValueOption<int>.NewValueSome(bar) : FSharpValueOption<int>.ValueNone);
            var find = dataset.activityFind;
            if (find.isActive)
            {
                dataset.networkView.renderInputs.SetHighlightedVertex(activity.vertexId, true);
                dataset.ganttView.renderInputs.SetHighlightedBar(activity.barId, true);
            }
            focusOnElement(model, dataset, activity.vertexId, activity.barId);
            var updated = new SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, dataset.partitioned,
                dataset.timelineState, dataset.scheduleCache, dataset.reportView, dataset.networkView, dataset.ganttView,
                dataset.scheduleElementViews, new Annotations.ActivityFindState(find.isActive, find.openFindSearchAutomatically,
                    FSharpValueOption<Annotations.ActivityToFind>.NewValueSome(activity)));
            return noCmd(withDataset(model, model.processingDisplay, updated));
        }

        /// <summary>The selected node drawn and described again at its instant.</summary>
        internal static UpdateResult hoverTimelineNode(Model model, SimulationModel dataset, FSharpValueOption<TimelineNodePtr> ptr, Unit unitVar) =>
            noCmd(withDataset(model, model.processingDisplay, ApplyTimelineSelection(model,
                FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)>.NewValueSome(
                    (FSharpValueOption<int>.NewValueSome(ptr.Item.instant), ptr.Item.key, SuperListBoxSelectionOffsetMode.None)), dataset, null)));

        /// <summary>The activity a vertex of the drawn network stands for (the network as drawn for the selected node's period).</summary>
        internal static FSharpValueOption<int> vertexActivityId(SimulationModel dataset, int vertexId)
        {
            FSharpValueOption<TimelineNodePtr> selected = dataset.timelineState.selectedNode;
            int periodId = selected.IsSome ? TimelineModule.getPeriodId(selected.Item.Node) : dataset.partitioned.customized.diffs.rawArrayUnsafe.Length - 1;
            int[] vertexActivities = Trees.layoutPeriod(Guid.Empty, dataset.partitioned, periodId).vertexActivities;
            return vertexId >= 0 && vertexId < vertexActivities.Length ? FSharpValueOption<int>.NewValueSome(vertexActivities[vertexId]) : FSharpValueOption<int>.ValueNone;
        }

        /// <summary>The second kind of click on a vertex: its activity shown in the Gantt view.</summary>
        internal static FSharpValueOption<Msg> nodeClickMsg(SimulationModel dataset, NodeClickParameters click, Unit unitVar) =>
            FSharpValueOption<Msg>.NewValueSome(Msg.NewGoToGanttActivity(vertexActivityId(dataset, click.nodeId)));
    }
}
