using System;
using System.IO;
using System.Reflection.Metadata;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Da.Shared;
using Da.Views;
using Da.Routing;
using DatasetManagement;
using DelayCalculation;
using Microsoft.FSharp.Core;
using Elmish;
using Elmish.WPF;
using Framework;
using Controls;
using static Controls.VirtualizingItemsSource;
using System.Linq;
using Annotations;
using Microsoft.FSharp.Collections;
using static System.Windows.MessageBox;
using static Da.Views.RKView;
using static Da.Views.ForceDirectedView;
using Da.Schedule.Project;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Windows.Threading;
using Da.Schedule;
using Da.Primavera.Route;

namespace Da
{
    static partial class Program
    {
        public static ElementHandle emptyHandle { get; } = new ElementHandle(ElementKind.Activity, -1);

        public static LabelsMode[] labelModes { get; } = new[] { LabelsMode.All, LabelsMode.ChangedOnly, LabelsMode.None };
        public static ColorsMode[] colorModes { get; } = new[] { ColorsMode.Uniform, ColorsMode.Type, ColorsMode.FollowsLongest, ColorsMode.DrivesLongest, ColorsMode.Float, ColorsMode.ValueRange };
        public static TimelinePartitionScheme[] partitionSchemes { get; } = new[] { TimelinePartitionScheme.Float, TimelinePartitionScheme.DrivingRelations, TimelinePartitionScheme.RetainedRelations, TimelinePartitionScheme.None };
        
        public static Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>> update(Types.ApplicationContext appCtx, Msg msg, Model model)
        {
            if (model.isShuttingDown)
            {
                if (!msg.Equals(Msg.ShutDown)) return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }

            switch (msg)
            {
                case Msg _ when msg.IsInit:
                    var s = appCtx.services.CheckLicense(appCtx.mainWindow, false, true) ? Msg.OpenDataset : Msg.Exit;
                    return Tuple.Create(model, Cmd.OfFunc.result(s));

                case Msg _ when msg.IsOpenDataset:
                    var succeededNow = appCtx.services.CheckLicense(appCtx.mainWindow, true, false);
                    return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                case Msg _ when msg.IsTelemetryPromptOpen:
                    appCtx.services.ShowTelemetryPrompt(appCtx.mainWindow);
                    return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                case Msg _ when msg.IsLoadDialog:
                    if (appCtx.services.CheckLicense(appCtx.mainWindow, false, true))
                    {
                        FSharpValueOption<DatasetManagement.OpenProjectModel> currentDataset = model.openProjectModel;
                        if (currentDataset.IsNone)
                        {
                            var load = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(DatasetManagement.emptyOpenProjectModel), model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                            return Tuple.Create(load, Cmd.OfFunc.result(Msg.NewDatasetManagement(DatasetManagement.Msg.LoadDialog)));
                        }
                        else
                        {
                            return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
                        }
                    }
                    else
                    {
                        return Tuple.Create(model, Cmd.OfFunc.result(Msg.Exit));
                    }

                case Msg.DatasetManagement management: 
                    DatasetManagement.Msg datasetMsg = management.item;

                    if (model.openProjectModel.IsNone) 
                    {
                        return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
                    }
                    DatasetManagement.OpenProjectModel current = model.openProjectModel.Value;
                    // DatasetManagement.update request data set loading via this command
                    if (datasetMsg is DatasetManagement.Msg.External)
                    {
                        var external = (DatasetManagement.Msg.External)datasetMsg;
                        DatasetManagement.ExternalMsg externalMsg = external.item;

                        System.Windows.Threading.DispatcherOperation statusChange = Dispatcher.CurrentDispatcher.BeginInvoke((Action)delegate ()
                        {
                            appCtx.@mainWindow.Cursor = System.Windows.Input.Cursors.Wait;
                            appCtx.@mainWindow.UpdateLayout();
                        }, DispatcherPriority.Background);

                        switch (externalMsg)
                        {
                            case DatasetManagement.ExternalMsg.DatasetLoaded loaded:
                                LoadedDataset ld = loaded.item2;
                                var datasetName = loaded._datasetName;
                                var newCache = new ScheduleInputsOutputsCache();
                                var progress = new Progress<CalculationProgress>(p => { model.Progress.Next(p); });
                                var loadDataset = Cmd.OfAsync.either(FuncConvert.FromFunc((Unit u) => Program.constructDataset(appCtx, model, ld, newCache, progress)), null, FuncConvert.FromFunc((Types.Cancellable<PartitionedDataset> calculated) => Msg.NewLoadDataset(ld, datasetName, newCache)), FuncConvert.FromFunc((Exception ex) => Msg.NewErrorOccurred(ex)));
                                var updateTitle = String.Format("Belrovel Delay Analyzer {0}  ♢  {1}", "0.12.0", datasetName);
                                return Tuple.Create(new Model(updateTitle, ProcessingDisplay.CalculationProgress, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), loadDataset);

                            case DatasetManagement.ExternalMsg.ErrorOccurred errorOccurred:
                                var errorMsg = errorOccurred.item;
                                var errorOccurredMsg = Cmd.OfFunc.result(Msg.NewErrorOccurred(errorMsg));

                                return Tuple.Create(new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), errorOccurredMsg);

                            default:
                                return Tuple.Create(new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM), FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                        }
                    }
                    else
                    {
                        var updateTuple2 = DatasetManagement.update(appCtx, datasetMsg, current);

                        var updateDataset = updateTuple2.Item1;
                        var updateCmd = updateTuple2.Item2;

                        var newModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(updateDataset), model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                        var newCmd = Elmish.Cmd.map<DatasetManagement.Msg, Msg>(FuncConvert.FromFunc((DatasetManagement.Msg x) => Msg.NewDatasetManagement(x)), updateCmd);

                        return Tuple.Create(newModel, newCmd);
                    }

                case Msg.Dataset:
                    return handleDataset(msg, model);

                case Msg.CancelDatasetProcessing cancel:
                    var prev = cancel.item;

                    switch (prev)
                    {
                        case RestorationStep _ when prev.IsStart:
                            var resetCancelled = new Model(model.title, ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                            return Tuple.Create(resetCancelled, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
                        case RestorationStep.RestorePrevTitle restorePrevTitle:
                            var prevTitle = restorePrevTitle.item;
                            var prevTitlel = new Model(prevTitle, ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                            return Tuple.Create(prevTitlel, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
                        case RestorationStep _ when prev.IsRestoreProcessingState:
                            return restoreProcessingState(model);
                        default:
                            return restoreStep(model, prev);
                    }

                case Msg.SelectTimelineNode sel:
                    var queries = sel.item;

                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var selectNode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSelectTimelineNode(queries)));

                        return Tuple.Create(model, selectNode);
                    }), model);

                case Msg.SelectScreen selectScreen:
                    var screen = selectScreen.item;

                    var screenModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

                    return Tuple.Create(screenModel, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                case Msg.GoToReportSection report:
                    var section = report._sectionId;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        // If for some reason the report view model is empty trigger
                        // the full report view model update and wait for it before
                        // doing anything else.
                        if (dataset.gantt.rows.Length == 0 || dataset.network.Count == 0)
                        {
                            var jumpToRoute = ViewToReport(dataset.target);
                            var getDelayReport = Cmd.OfFunc.result(Msg.GetReport);
                            // we need to go to the report before setting the selected section
                            var switchView = Cmd.OfFunc.result(Msg.NewSelectScreen(Screen.Report));
                            var selectItem = Cmd.OfFunc.result(Msg.NewGoToReportSection(section));
                            // must have the report view model loaded before we can do anything with it
                            var tasks = FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(getDelayReport, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(switchView, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(selectItem, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Empty)));
                            var command = Cmd.batch<Msg, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>(tasks);
                            return Tuple.Create(model, command);
                        }

                        // go to the report listview
                        var switchView1 = Cmd.OfFunc.result(Msg.NewSelectScreen(Screen.Report));

                        var newSection = dataset.ui.report
                        .@selectedSectionIndex
                        .UpdateIn(
                            section,
                            dataset.@ui.report.@sectionsListViewController
                        );
                        var selectItem1 = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetSectionExpanded(true, newSection)));

                        var command1 = Cmd.batch<Msg, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>(FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(switchView1, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(selectItem1, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Empty)));

                        return Tuple.Create(model, command1);
                    }), model);

                case Msg.SetLabelsMode labelsMode:
                    var setLabelsMode = labelsMode.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setDatasetLabelsMode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetLabelsMode(setLabelsMode)));

                        var newModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, setLabelsMode, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                        return Tuple.Create(newModel, setDatasetLabelsMode);
                    }), model);

                case Msg.SetIsLegendPaneExpanded e:
                    var setIsExpanded = e.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setDatasetGanttIsExpanded = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetIsLegendPaneExpanded(setIsExpanded)));

                        var newModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                        return Tuple.Create(newModel, setDatasetGanttIsExpanded);
                    }), model);

                case Msg.SetColorsMode:
                    var selectedColorMode = ((Msg.SetColorsMode)msg).item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setColorsMode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetColorsMode(selectedColorMode)));

                        var newModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, selectedColorMode, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

                        return Tuple.Create(newModel, setColorsMode);

                    }), model);

                case Msg.SetPartitionScheme par:
                    TimelinePartitionScheme partitionScheme = par.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel _dataset) =>
                    {
                        var setPartition = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetPartitionScheme(partitionScheme)));
                        var setModel = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, partitionScheme, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

                        return Tuple.Create(setModel, setPartition);
                    }), model);

                case Msg.SetShowDelayAnnotations showLegend:
                    bool showLegendRes = showLegend.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setShowLegend = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetShowLegend(showLegendRes)));

                        return Tuple.Create(model, setShowLegend);
                    }), model);

                case Msg.SetShowNearCritical showNearCritical:
                    bool showNearCriticalRes = showNearCritical.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setShowNearCritical = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetShowNearCritical(showNearCriticalRes)));

                        return Tuple.Create(model, setShowNearCritical);
                    }), model);


                case Msg.SetNearCriticalThreshold setNearCriticalThreshold:
                    var setNearCriticalThresholdRes = setNearCriticalThreshold.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setNearCriticalTotalThreshold = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetNearCriticalThreshold(setNearCriticalThresholdRes)));
                        return Tuple.Create(model, setNearCriticalTotalThreshold);
                    }), model);

                case Msg.SetNodeExpansion exp:
                    var id = exp.item1;
                    var expand = exp.item2;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var expandReportNode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetNodeExpansion(id, expand)));

                        return Tuple.Create(model, expandReportNode);
                    }), model);
                case Msg.SetIsFindActive find:
                    bool openSearchAutomatically = find._openSearchAutomatically;
                    bool isActive = find._isActive;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var findMsg = Minor.NewFind(Minor.Find.NewIsFindActive(isActive));
                        var cmd = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewDataset(findMsg)));

                        return Tuple.Create(model, cmd);
                    }), model);

                case Msg.SetActivityToFind setActivityToFind:
                    var itemId = setActivityToFind.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var searchForActivity = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewDataset(DevMsg.NewGotoFinds(itemId))));

                        return Tuple.Create(model, searchForActivity);
                    }), model);

                case Msg.SetTargetActivityView setTargetActivityView:
                    ElementHandle targetActivity = setTargetActivityView.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var wrapper = DataSetSingleMsg.NewTargetActivityView(dataset.schedule[targetActivity.index].ObjectId);
                        var targetActivityView = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewDataset(DevMsg.NewTargetActivityView(wrapper))));

                        return Tuple.Create(model, targetActivityView);
                    }), model);

                case Msg.EditNearCritical editNearCritical:
                    var editNCText = editNearCritical.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var thresholdMsg = Cmd.OfFunc.result(Msg.NewSetNearCriticalThreshold((int)Math.Round(editNCText)));
                        return Tuple.Create(model, thresholdMsg);
                    }), model);

                case Msg _ when msg.IsCalculateNearCriticalThreshold:
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var calculateThreshold = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.CalculateNearCriticalThreshold));
                        return Tuple.Create(model, calculateThreshold);
                    }), model);

                case Msg _ when msg.IsIncrementNearCriticalPercentage:
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var increment = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.IncrementNearCriticalPercentage));
                        return Tuple.Create(model, increment);
                    }), model);

                case Msg _ when msg.IsDecrementNearCriticalPercentage:
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var decrement = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.DecrementNearCriticalPercentage));
                        return Tuple.Create(model, decrement);

                    }), model);

                case Msg.ReanalysisCompletedAfterTargetChanged reanalysisCompleteAfterTarget:
                    var reAnalysisComplete = reanalysisCompleteAfterTarget.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var complete = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewReanalysisCompleteAfterTargetChange(reAnalysisComplete)));
                        return Tuple.Create(model, complete);

                    }), model);

                case Msg.ReanalysisCompletedAfterNearCriticalEdit reanalysisCompleteAfterNCEdit:
                    var reAnalysisCompleteLevel = reanalysisCompleteAfterNCEdit.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var complete = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewReanalysisCompleteAfterLevelChange(reAnalysisCompleteLevel)));
                        return Tuple.Create(model, complete);

                    }), model);

                case Msg.SelectNetworkNode selectNetworkNode:
                    var networkNode = selectNetworkNode.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var highlight = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSelectNetworkNode(networkNode)));
                        return Tuple.Create(model, highlight);

                    }), model);

                case Msg.SetAnnotationPages setAnnotationPages:
                    var pages = setAnnotationPages.item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var setPages = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSetAnnotationPages(pages)));
                        return Tuple.Create(model, setPages);

                    }), model);

                case Msg _ when msg.IsGoToActivityRouting:
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        FSharpOption<ObjectHandle> objectToFocus = ObjectRouting.findObject(dataset.target, dataset.schedule, dataset.dataDate.Value, dataset.lookAhead.Value);

                        if (objectToFocus != null)
                        {
                            var objectViewerState = ObjectViewer.init(objectToFocus.Value);
                            var go = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewGoToActivityRouting(objectViewerState)));
                            return Tuple.Create(model, go);
                        }
                        else
                        {
                            var objectViewerState = new ObjectViewerView.Model(ObjectViewer.NotFound, dataset.target.Select);
                            var idk = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewGoToActivityRouting(objectViewerState)));
                            return Tuple.Create(model, idk);
                        }
                    }), model);

                case Msg _ when msg.IsViewToRouting:
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var lookupGanttActivity = ViewToRoute(dataset.target);
                        var changeScreen = Cmd.OfFunc.result(Msg.NewSelectScreen(Screen.Routing));

                        return Tuple.Create(model, changeScreen);
                    }), model);

                case Msg.GoToNetworkActivity:
                    var goToNetworkActivityIndex = ((Msg.GoToNetworkActivity)msg).item;
                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var selectNetworkView = ViewToNetwork(dataset.target);
                        var loadNetworkView = Cmd.OfFunc.result(Msg.GoToRoute);

                        var selectNode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewSelectNetworkNode(Program.ViewToNetwork(dataset.target))));

                        var focusForceDirectedNode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewFocusForceDirectedNode(goToNetworkActivityIndex)));

                        var commands = FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(loadNetworkView, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(selectNode, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(focusForceDirectedNode, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Empty)));

                        var batch = Cmd.batch<Msg, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>(commands);
                        return Tuple.Create(model, batch);
                    }), model);

                case Msg.GoToGanttActivity ganttActivity:
                    var goToGanttActivityIndex = ganttActivity.item;

                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var selectGanttLabel = ViewToGantt(dataset.target);

                        var loadGanttView = Cmd.OfFunc.result(Msg.GoToRoute);

                        var selectGanttNode = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewFocusGantt(goToGanttActivityIndex)));

                        var commands = FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(loadGanttView, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Cons(selectGanttNode, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>.Empty));
                        var batch = Cmd.batch<Msg, FSharpList<FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>>>(commands);

                        return Tuple.Create(model, batch);
                    }), model);

                case Msg.ChangeRevisionSortKey changeRevisionSortKey:
                    SyntheticEventKind syntheticEventKind = changeRevisionSortKey.item1;
                    var keyNumber = changeRevisionSortKey._keyNumber;
                    RevisionKey revisionKey = changeRevisionSortKey.item3;

                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var updateRevKey = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewDataset(DevMsg.NewUpdateRevKey(syntheticEventKind, keyNumber, revisionKey))));

                        return Tuple.Create(model, updateRevKey);
                    }), model);

                case Msg.ChangeRevisionSortKeyDirection changeDirection:
                    SyntheticEventKind syntheticEventKindDir = changeDirection.item1;
                    var keyNumberDir = changeDirection._keyNumber;
                    RevisionKeyDirection revisionKeyDir = changeDirection.item3;


                    return Program.ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                    {
                        var update = Cmd.OfFunc.result(Msg.NewDataset(DatasetMsg.NewDataset(DevMsg.NewUpdateKeyDirection(syntheticEventKindDir, keyNumberDir, revisionKeyDir))));

                        return Tuple.Create(model, update);
                    }), model);

                case Msg _ when msg.IsSendLogs:
                    var sendMessage = new Model(model.title, ProcessingDisplay.NewSimpleMessage("Sending Logs"), model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                    var send = Cmd.OfAsync.perform(FuncConvert.FromFunc((Unit x) => appCtx.sendLogs()), null, FuncConvert.FromFunc((int x) => Msg.ThankYouLogsSent));

                    return Tuple.Create(sendMessage, send);

                case Msg _ when msg.IsThankYouLogsSent:
                    var resetAfterSend = new Model(model.title, ProcessingDisplay.NoProcessing, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

                    return Tuple.Create(resetAfterSend, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                case Msg _ when msg.IsSave:
                    var savingMessage = new Model(model.title, ProcessingDisplay.NewSimpleMessage("Saving"), model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, true, model.cancellationSessionManager, model.calculationProgressVM);

                    var save = Cmd.OfAsync.perform(FuncConvert.FromFunc((Unit x) => appCtx.save()), null, FuncConvert.FromFunc((Unit x) => Msg.ShutDown));

                    return Tuple.Create(savingMessage, save);

                case Msg _ when msg.IsShutDown:
                    Application.Current.Shutdown();
                    return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                case Msg.ErrorOccurred failed:
                    MessageBoxResult result = MessageBox.Show(failed.item.ToString());
                    return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);

                default:
                    return Tuple.Create(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Unit>, Unit>>.Empty);
            }
        }

        public static FSharpValueOption<TimelineNode[]> getTwoPrevNodes(SuperListBoxController listBox, Annotations.SimulationModel datasetModel)
        {
            return ValueOption.Map(FuncConvert.FromFunc((TimelineNodePtr node) => twoPrevNodesOf(listBox, datasetModel, node)), datasetModel.timeline.selectedNode);
        }
    }
}
