using System;
using System.Collections.Generic;
using System.Linq;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;
using Cmd = Elmish.Cmd;
using CmdList = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;
using UpdateResult = System.Tuple<Da.Program.Model, Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>;
using PartitionedDataset = Da.DelayCalculation.PartitionedDataset;
using SimulationModel = Da.Annotations.SimulationModel;

namespace Da
{
    public static partial class Program
    {
        // The dataset edits update's branches apply (through ifDatasetExists).

        internal static SimulationModel withNetworkView(SimulationModel d, Annotations.NetworkViewState networkView) =>
            new SimulationModel(d.name, d.simulationSettings, d.unifiedSchedule, d.partitioned, d.timelineState, d.scheduleCache,
                d.reportView, networkView, d.ganttView, d.scheduleElementViews, d.activityFind);

        internal static SimulationModel withSimulationSettings(SimulationModel d, Annotations.SimulationSettings simulationSettings) =>
            new SimulationModel(d.name, simulationSettings, d.unifiedSchedule, d.partitioned, d.timelineState, d.scheduleCache,
                d.reportView, d.networkView, d.ganttView, d.scheduleElementViews, d.activityFind);

        /// <summary>The selected node drawn again (after a change of labels or colours).</summary>
        internal static UpdateResult reselect(Model model, SimulationModel dataset)
        {
            FSharpValueOption<TimelineNodePtr> selected = dataset.timelineState.selectedNode;
            Model newModel = withDataset(model, model.processingDisplay, selected.IsNone ? dataset
                : ApplyTimelineSelection(model, FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)>.NewValueSome(
                    (FSharpValueOption<int>.NewValueSome(selected.Item.instant), selected.Item.key, SuperListBoxSelectionOffsetMode.None)), dataset, null));
            return noCmd(newModel);
        }

        internal sealed partial class SetLabelsModeEdit
        {
            public override UpdateResult Invoke(SimulationModel dataset)
            {
                var n = dataset.networkView;
                return reselect(model, withNetworkView(dataset, new Annotations.NetworkViewState(n.isLegendPaneExpanded, n.colorsMode, mode,
                    n.showNearCritical, n.nearCriticalThreshold, n.nearCriticalThresholdMax, n.annotations, n.renderInputs,
                    n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache)));
            }
        }

        internal sealed partial class SetColorsModeEdit
        {
            public override UpdateResult Invoke(SimulationModel dataset)
            {
                var n = dataset.networkView;
                return reselect(model, withNetworkView(dataset, new Annotations.NetworkViewState(n.isLegendPaneExpanded, mode, n.labelsMode,
                    n.showNearCritical, n.nearCriticalThreshold, n.nearCriticalThresholdMax, n.annotations, n.renderInputs,
                    n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache)));
            }
        }

        /// <summary>
        /// The timeline partitioned again by the scheme; the node that matches the selected one in
        /// the new timeline is selected.
        /// </summary>
        internal sealed partial class SetPartitionSchemeEdit
        {
            public override UpdateResult Invoke(SimulationModel dataset)
            {
                PartitionedDataset partitioned = dataset.partitioned;
                PartitionedDataset repartitioned = DelayCalculation.partitionDataset(System.Threading.CancellationToken.None,
                    model.timelineListBox, scheme, partitioned.simulated);
                return reanalysed(model, dataset, repartitioned);
            }
        }

        /// <summary>The dataset with a new analysis (re-partitioned or re-simulated), the selection kept.</summary>
        internal static UpdateResult reanalysed(Model model, SimulationModel dataset, PartitionedDataset partitioned)
        {
            FSharpValueOption<TimelineNodePtr> corresponding = getCorrespondingNodeInNewTimeline(dataset, partitioned);
            // The view model built for the new analysis, with the display settings the user chose kept.
            SimulationModel fresh = Annotations.createSimulationModel(model.reportTableOfContentsListBox, dataset.name, dataset.scheduleCache, partitioned);
            var n = fresh.networkView;
            var o = dataset.networkView;
            SimulationModel updated = new SimulationModel(dataset.name, dataset.simulationSettings, fresh.unifiedSchedule, partitioned,
                fresh.timelineState, dataset.scheduleCache, fresh.reportView,
                new Annotations.NetworkViewState(o.isLegendPaneExpanded, o.colorsMode, o.labelsMode, o.showNearCritical, o.nearCriticalThreshold,
                    n.nearCriticalThresholdMax, n.annotations, n.renderInputs, n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache),
                fresh.ganttView, fresh.scheduleElementViews, dataset.activityFind);
            Model newModel = withDataset(model, ProcessingDisplay.NoProcessing, updated);
            return Tuple.Create(newModel, Cmd.OfFunc.result(Msg.NewSelectTimelineNode(ValueOption.Map(NodeSelectionOffset.Instance, corresponding))));
        }

        [Serializable]
        internal sealed class ReanalysisCompletedEdit : FSharpFunc<SimulationModel, UpdateResult>
        {
            public Model model;
            public PartitionedDataset partitioned;

            internal ReanalysisCompletedEdit(Model model, PartitionedDataset partitioned)
            {
                this.model = model;
                this.partitioned = partitioned;
            }

            public override UpdateResult Invoke(SimulationModel dataset)
            {
                var s = dataset.simulationSettings;
                SimulationModel settled = withSimulationSettings(dataset, new Annotations.SimulationSettings(s.target, s.targetHandle, false,
                    partitioned.simulated.simulationParameters.nearCriticalMax / 1440.0));
                return reanalysed(model, settled, partitioned);
            }
        }

        /// <summary>Expands or collapses a section of the report's table of contents.</summary>
        internal sealed partial class SetSectionExpandedEdit
        {
            public override UpdateResult Invoke(SimulationModel dataset)
            {
                model.reportTableOfContentsListBox.SetIsCollapsed(id, !isExpanded);
                return noCmd(withDataset(model, model.processingDisplay, dataset));
            }
        }

        /// <summary>The model holding the dataset as given.</summary>
        internal sealed partial class ModelEdit
        {
            public override UpdateResult Invoke(SimulationModel dataset) => noCmd(withDataset(model, model.processingDisplay, dataset));
        }

        /// <summary>
        /// The edges of a structure change batch: the relationships it adds shown as added, those it
        /// removes as removed.
        /// </summary>
        internal static void ApplyStructureChangeBatch(VertexData[] vertices, EdgeStyle[] edgeStyles, bool[] edgeVisibility,
            Dictionary<int, Trees.ActivityGeometry> actGeoLookup, Dictionary<int, Trees.RelationshipGeometry> relGeoLookup,
            ScheduleStructure.StructureChangeBatch batch)
        {
            void mark(int relId, EdgeStyle style)
            {
                int edge = relGeoLookup.TryGetValue(relId, out var geometry) ? geometry is Trees.RelationshipGeometry.TreeEdge tree ? tree._treeEdgeId
                    : geometry is Trees.RelationshipGeometry.NonTreeEdge nonTree ? nonTree._nonTreeEdgeId : -1 : -1;
                if (edge >= 0)
                {
                    edgeStyles[edge] = style;
                    edgeVisibility[edge] = true;
                }
            }
            foreach (int relId in batch.addedRelationships)
                mark(relId, EdgeStyle.Added);
            foreach (int relId in batch.removedRelationships)
                mark(relId, EdgeStyle.Removed);
        }

        /// <summary>Expands or collapses a WBS node of the annotation panel's tree.</summary>
        [Serializable]
        internal sealed class SetNodeExpansionEdit : FSharpFunc<SimulationModel, UpdateResult>
        {
            public Model model;
            public int id;
            public bool isExpanded;

            internal SetNodeExpansionEdit(Model model, int id, bool isExpanded)
            {
                this.model = model;
                this.id = id;
                this.isExpanded = isExpanded;
            }

            public override UpdateResult Invoke(SimulationModel dataset)
            {
                dataset.scheduleElementViews.wbsNodeViews.rawArrayUnsafe[id].IsExpanded = isExpanded;
                return noCmd(withDataset(model, model.processingDisplay, dataset));
            }
        }

        internal enum NearCriticalEditStep { Start, Edit, Cancel, Submit, Clear }

        /// <summary>
        /// The near-critical maximum of the analysis: start editing, edit (days), cancel (back to the
        /// analysed value), submit or clear (a new analysis with the days, or with none).
        /// </summary>
        [Serializable]
        internal sealed class NearCriticalEdit : FSharpFunc<SimulationModel, UpdateResult>
        {
            public Types.ApplicationContext appCtx;
            public Model model;
            public NearCriticalEditStep step;
            public double days;

            internal NearCriticalEdit(Types.ApplicationContext appCtx, Model model, NearCriticalEditStep step, double days)
            {
                this.appCtx = appCtx;
                this.model = model;
                this.step = step;
                this.days = days;
            }

            public override UpdateResult Invoke(SimulationModel dataset)
            {
                var s = dataset.simulationSettings;
                double analysedDays = dataset.partitioned.simulated.simulationParameters.nearCriticalMax / 1440.0;
                switch (step)
                {
                    case NearCriticalEditStep.Start:
                        return noCmd(withDataset(model, model.processingDisplay, withSimulationSettings(dataset, new Annotations.SimulationSettings(s.target, s.targetHandle, true, s.nearCriticalMaxDays))));
                    case NearCriticalEditStep.Edit:
                        return noCmd(withDataset(model, model.processingDisplay, withSimulationSettings(dataset, new Annotations.SimulationSettings(s.target, s.targetHandle, s.isEditingNearCritical, days))));
                    case NearCriticalEditStep.Cancel:
                        return noCmd(withDataset(model, model.processingDisplay, withSimulationSettings(dataset, new Annotations.SimulationSettings(s.target, s.targetHandle, false, analysedDays))));
                    default:
                    {
                        double newDays = step == NearCriticalEditStep.Clear ? 0.0 : Math.Max(0.0, s.nearCriticalMaxDays);
                        SimulationModel edited = withSimulationSettings(dataset, new Annotations.SimulationSettings(s.target, s.targetHandle, false, newDays));
                        var command = Cmd.OfTask.either(FuncConvert.FromFunc((Unit x) => startResimulationForNearCriticalMaxTask(appCtx, model, edited, (int)Math.Round(newDays * 1440.0), x)), null,
                            new NearCriticalResultToMsg(), ErrorToMsg.Instance);
                        return Tuple.Create(withDataset(model, ProcessingDisplay.CalculationProgress, edited), command);
                    }
                }
            }
        }

        [Serializable]
        internal sealed class NearCriticalResultToMsg : FSharpFunc<Types.Cancellable<PartitionedDataset>, Msg>
        {
            public override Msg Invoke(Types.Cancellable<PartitionedDataset> partitioned)
            {
                if (partitioned.IsCanceled)
                    return Msg.NewCancelDatasetProcessing(RestorationStep.RestoreNearCriticalMax);
                return Msg.NewReanalysisCompletedAfterNearCriticalEdit(((Types.Cancellable<PartitionedDataset>.Complete)partitioned).Item);
            }
        }

        /// <summary>A click on a network vertex: its activity becomes the activity to find.</summary>
        [Serializable]
        internal sealed class SelectNetworkNodeEdit : FSharpFunc<SimulationModel, UpdateResult>
        {
            public Model model;
            public int vertexId;

            internal SelectNetworkNodeEdit(Model model, int vertexId)
            {
                this.model = model;
                this.vertexId = vertexId;
            }

            public override UpdateResult Invoke(SimulationModel dataset)
            {
                FSharpValueOption<int> actId = vertexActivityId(dataset, vertexId);
                if (actId.IsNone)
                    return noCmd(model);
                ElementHandle handle = dataset.scheduleElementViews.activityViews.GetActivityElementHandle(actId);
                return Tuple.Create(model, Cmd.OfFunc.result(Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(handle))));
            }
        }

        /// <summary>The annotation pages of the selected node, from the first page (or the one last seen there).</summary>
        [Serializable]
        internal sealed class SetAnnotationPagesEdit : FSharpFunc<SimulationModel, UpdateResult>
        {
            public Model model;
            public AnnotationPage[] pages;

            internal SetAnnotationPagesEdit(Model model, AnnotationPage[] pages)
            {
                this.model = model;
                this.pages = pages;
            }

            public override UpdateResult Invoke(SimulationModel dataset)
            {
                var n = dataset.networkView;
                var a = n.annotations;
                FSharpValueOption<TimelineNodePtr> selected = dataset.timelineState.selectedNode;
                int pageIdx = selected.IsSome && a.cachedSelectedPageByTimelineNode.TryGetValue(selected.Item.key, out int cached) && cached < pages.Length ? cached : 0;
                var annotations = new Annotations.AnnotationState(a.show, a.setId, pages, pages.Length == 0 ? -1 : pageIdx, a.cachedSelectedPageByTimelineNode);
                return noCmd(withDataset(model, model.processingDisplay, withNetworkView(dataset, new Annotations.NetworkViewState(n.isLegendPaneExpanded,
                    n.colorsMode, n.labelsMode, n.showNearCritical, n.nearCriticalThreshold, n.nearCriticalThresholdMax, annotations, n.renderInputs,
                    n.singleActCodeAndNameLabels, n.chainCodeOnlyLabelCache, n.chainCodeAndNameLabelCache))));
            }
        }

        /// <summary>
        /// An analysis completed: the dataset's view model built from it, the progress display
        /// closed, and the node at the data date of the first update selected.
        /// </summary>
        internal static UpdateResult datasetInitialized(Model model, TimeSpan time, string name,
            DelayCalculation.ScheduleInputsOutputsCache cache, PartitionedDataset partitioned)
        {
            Serilog.Log.Information("dataset {name} analysed in {time}", name, time);
            SimulationModel dataset = Annotations.createSimulationModel(model.reportTableOfContentsListBox, name, cache, partitioned);
            bool isNetworkScreenEnabled = Enumerable.Range(0, partitioned.customized.diffs.rawArrayUnsafe.Length)
                .All(periodId => isSmallStructure(Trees.layoutPeriod(Guid.Empty, partitioned, periodId)));
            var newModel = new Model(model.title, ProcessingDisplay.NoProcessing, FSharpValueOption<SimulationModel>.NewValueSome(dataset),
                model.timelineListBox, model.reportTableOfContentsListBox, model.screen,
                isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown,
                model.cancellationSessionManager, model.calculationProgressVM);
            TimelineNode first = getNodeFromCurrentInstant(dataset, TimelineModule.getStartInstant(partitioned.timeline.periodRoots.rawArrayUnsafe[0]));
            return Tuple.Create(newModel, Cmd.OfFunc.result(Msg.NewSelectTimelineNode(
                FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)>.NewValueSome(
                    (FSharpValueOption<int>.ValueNone, first.key, SuperListBoxSelectionOffsetMode.MoveTo)))));
        }

        /// <summary>The model at the start: no project, nothing running; the licence check comes first.</summary>
        public static Tuple<Model, CmdList> init()
        {
            var model = new Model(appTitle, ProcessingDisplay.NoProcessing, FSharpValueOption<SimulationModel>.ValueNone,
                new SuperListBoxController(), new SuperListBoxController(), Screen.Network, true,
                FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, false, new CancellationSessionManager(),
                new CalculationProgressVM());
            return Tuple.Create(model, Cmd.OfFunc.result(Msg.CheckLicense));
        }
    }
}
