/*
 * Handles each application message for the main window Elmish-style: update takes a message and
 * the current Model and returns a new Model paired with a list of commands for Elmish to run.
 * Model is immutable, so every change builds a new instance, mostly through the with* helpers,
 * which copy all other fields. Opening a project runs CheckLicense, then OpenDataset, which
 * installs a DatasetManagement sub-model; that sub-model's External DatasetLoaded message starts
 * an asynchronous partitioning task, whose result or error comes back as a new message. Exit sets
 * isShuttingDown and starts an async save, after which only ShutDown is handled. The calls that
 * touch WPF windows, cursors and dialogs are kept in separate helpers at the end.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Da.Shared;
using Microsoft.FSharp.Core;
using Elmish;
using Controls;
using Microsoft.FSharp.Collections;
using Cmd = Elmish.Cmd;
using CmdList = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;
using PartitionedDataset = Da.DelayCalculation.PartitionedDataset;

namespace Da
{
    static partial class Program
    {
        /// <summary>
        /// Expression-bodied, so Da.Startup.Program.emptyElementHandle is read again on every
        /// access rather than being cached here.
        /// </summary>
        public static ElementHandle emptyHandle => Da.Startup.Program.emptyElementHandle;

        /// <summary>
        /// These three properties forward to the startup program's members on each read and hold no
        /// copy of their own.
        /// </summary>
        public static LabelsMode[] labelModes => Da.Startup.Program.labelModes;
        public static ColorsMode[] colorModes => Da.Startup.Program.colorModes;
        public static TimelinePartitionScheme[] partitionSchemes => Da.Startup.Program.timelineSchemes;

        /// <summary>The window title before a project is open, and its prefix after.</summary>
        internal const string appTitle = "Belrovel Delay Analyzer 0.12.0";

        /// <summary>
        /// Replaces only processingDisplay and dataset and keeps the title. The dataset is always
        /// wrapped in ValueSome, so this helper can never clear a dataset.
        /// </summary>
        internal static Model withDataset(Model model, ProcessingDisplay processingDisplay, Annotations.SimulationModel dataset) =>
            new Model(model.title, processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

        /// <summary>
        /// Replaces title and display together. Callers that only change the display pass
        /// model.title back in.
        /// </summary>
        internal static Model withProcessing(Model model, string title, ProcessingDisplay processingDisplay) =>
            new Model(title, processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

        /// <summary>
        /// ValueNone means no open-project dialog is active. While it is ValueNone, update drops
        /// DatasetManagement messages.
        /// </summary>
        internal static Model withOpenProjectModel(Model model, FSharpValueOption<DatasetManagement.OpenProjectModel> openProjectModel) =>
            new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);

        /// <summary>
        /// An empty command list means Elmish dispatches nothing further for this message.
        /// </summary>
        internal static Tuple<Model, CmdList> noCmd(Model model) => Tuple.Create(model, CmdList.Empty);

        /// <summary>
        /// Some branches check appCtx for null before touching the cursor, but the licence,
        /// dataset-loading, near-critical, exit and log branches pass it on unchecked.
        /// </summary>
        public static Tuple<Model, CmdList> update(Types.ApplicationContext appCtx, Msg msg, Model model)
        {
            // While shutting down, every message but ShutDown is ignored.
            if (model.isShuttingDown && !msg.IsShutDown)
                return noCmd(model);

            // Cases without data are matched by `when` guards on the Is* properties. Cases with a
            // payload are matched by type. The first matching case wins.
            switch (msg)
            {
                case Msg _ when msg.IsCheckLicense:
                    // The licence check runs here with the telemetry prompt allowed. Its result is
                    // dispatched at once as OpenDataset on success or Exit on failure.
                    return Tuple.Create(model, Cmd.OfFunc.result(checkLicense(appCtx, false, true) ? Msg.OpenDataset : Msg.Exit));

                case Msg _ when msg.IsManageLicense:
                    // Forces the licence dialog to show. The returned bool is ignored and the
                    // model is unchanged.
                    checkLicense(appCtx, true, false);
                    return noCmd(model);

                case Msg _ when msg.IsChangeReportingSetting:
                    showTelemetryPrompt(appCtx);
                    return noCmd(model);

                case Msg _ when msg.IsOpenDataset:
                    // The licence is checked again, so an OpenDataset sent from elsewhere still
                    // exits the app if the check fails.
                    if (checkLicense(appCtx, false, true))
                    {
                        // Only when no open-project model exists is an empty one installed and
                        // LoadDialog dispatched. A second OpenDataset while the dialog is active
                        // changes nothing.
                        if (model.openProjectModel.IsNone)
                        {
                            var load = withOpenProjectModel(model, FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(DatasetManagement.emptyOpenProjectModel));
                            return Tuple.Create(load, Cmd.OfFunc.result(Msg.NewDatasetManagement(DatasetManagement.Msg.LoadDialog)));
                        }
                        return noCmd(model);
                    }
                    return Tuple.Create(model, Cmd.OfFunc.result(Msg.Exit));

                case Msg.DatasetManagement management:
                {
                    DatasetManagement.Msg datasetMsg = management.item;
                    // Messages that arrive after the open-project model was cleared are dropped.
                    if (model.openProjectModel.IsNone)
                        return noCmd(model);
                    DatasetManagement.OpenProjectModel current = model.openProjectModel.Item;
                    // DatasetManagement.update requests data set loading through this message
                    if (datasetMsg is DatasetManagement.Msg.External external)
                    {
                        // Every External message clears the open-project model before branching,
                        // so even the default case below closes it.
                        var closed = withOpenProjectModel(model, FSharpValueOption<DatasetManagement.OpenProjectModel>.ValueNone);
                        switch (external.item)
                        {
                            case DatasetManagement.ExternalMsg.DatasetLoaded loaded:
                            {
                                DelayCalculation.LoadedDataset ld = loaded.item2;
                                var datasetName = loaded._datasetName;
                                // A new cache is made for each loaded dataset and handed to both
                                // the partition task and the success mapper, so both work on the
                                // same instance.
                                var newCache = new DelayCalculation.ScheduleInputsOutputsCache();
                                // Progress<T> captures the synchronization context current when it
                                // is constructed and posts reports there. Each report goes through
                                // ReportProgress, which is built from the closed model.
                                var progress = new Progress<DelayCalculation.CalculationProgress>(new ReportProgress(closed).Invoke);
                                // The wait cursor set here is cleared by the DatasetInitialized,
                                // CancelDatasetProcessing and ErrorOccurred branches.
                                setWaitCursor(appCtx, true);
                                // The second argument is the task's input. F# unit is represented
                                // as null in .NET. A success goes through PartitionedToMsg, and
                                // any exception goes through ErrorToMsg.
                                var loadDataset = Cmd.OfAsync.either(new PartitionDatasetTask(appCtx, closed, ld, newCache, progress), null,
                                    new PartitionedToMsg(closed, ld, datasetName, newCache), ErrorToMsg.Instance);
                                // For a dataset named "Plant A" this gives "Belrovel Delay
                                // Analyzer 0.12.0  ♢  Plant A", with two spaces on each side of
                                // the diamond.
                                var updateTitle = String.Format("{0}  ♢  {1}", appTitle, datasetName);
                                // The calculation-progress display stays up while the async
                                // partition command runs.
                                return Tuple.Create(withProcessing(closed, updateTitle, ProcessingDisplay.CalculationProgress), loadDataset);
                            }
                            case DatasetManagement.ExternalMsg.ErrorOccurred errorOccurred:
                                // The sub-model's error is re-dispatched as a top-level
                                // ErrorOccurred, which shows it in a message box.
                                return Tuple.Create(closed, Cmd.OfFunc.result(Msg.NewErrorOccurred(errorOccurred.item)));
                            default:
                                return noCmd(closed);
                        }
                    }
                    // Non-external messages go to the sub-model's own update with the current
                    // sub-model. The result replaces it, still wrapped in ValueSome.
                    var updateTuple = DatasetManagement.update(appCtx, datasetMsg, current, null);
                    var newModel = withOpenProjectModel(model, FSharpValueOption<DatasetManagement.OpenProjectModel>.NewValueSome(updateTuple.Item1));
                    // Child commands are mapped through DatasetManagementToMsg so they dispatch
                    // top-level Msg values.
                    return Tuple.Create(newModel, Cmd.map(DatasetManagementToMsg.Instance, updateTuple.Item2));
                }

                case Msg.DatasetInitialized initialized:
                    if (appCtx != null) setWaitCursor(appCtx, false);
                    // The four payload items are passed straight on. The cursor reset is skipped
                    // when appCtx is null.
                    return datasetInitialized(model, initialized.item1, initialized.item2, initialized.item3, initialized.item4);

                case Msg.CancelDatasetProcessing cancel:
                {
                    var prev = cancel.item;
                    if (appCtx != null) setWaitCursor(appCtx, false);
                    // The RestorationStep picks the undo. NoRestoration keeps the current title,
                    // and RestorePrevTitle puts back the title it carries. Both clear the display.
                    // RestoreNearCriticalMax and every other step delegate to their own restore
                    // helpers.
                    switch (prev)
                    {
                        case RestorationStep _ when prev.IsNoRestoration:
                            return noCmd(withProcessing(model, model.title, ProcessingDisplay.NoProcessing));
                        case RestorationStep.RestorePrevTitle restorePrevTitle:
                            return noCmd(withProcessing(model, restorePrevTitle.item, ProcessingDisplay.NoProcessing));
                        case RestorationStep _ when prev.IsRestoreNearCriticalMax:
                            return restoreNearCriticalMax(model, null);
                        default:
                            return restoreBackwardPassTarget(model, prev, null);
                    }
                }

                case Msg.SelectTimelineNode sel:
                    // Most cases from here on build an edit object or function from the model and
                    // the message payload and hand it to ifDatasetExists together with the model.
                    return ifDatasetExists(new SelectTimelineNodeInDataset(model, sel.item), model);

                case Msg.SelectScreen selectScreen:
                    // Switching screens does not go through ifDatasetExists. Only the screen field
                    // is replaced.
                    return noCmd(new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, selectScreen.item, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM));

                case Msg.GoToReportSection report:
                    return ifDatasetExists(new SelectSectionInDataset(model, report._sectionId), model);

                case Msg.SetLabelsMode labelsMode:
                    return ifDatasetExists(new SetLabelsModeEdit(model, labelsMode.item), model);

                case Msg.SetColorsMode colorsMode:
                    return ifDatasetExists(new SetColorsModeEdit(model, colorsMode.item), model);

                case Msg.SetIsLegendPaneExpanded e:
                    return ifDatasetExists(new NetworkExpandedEdit(model, e.item), model);

                case Msg.SetPartitionScheme par:
                    return ifDatasetExists(new SetPartitionSchemeEdit(model, par.item), model);

                case Msg.SetShowDelayAnnotations showAnnotations:
                    return ifDatasetExists(new ShowAnnotationsPanelEdit(model, showAnnotations.item), model);

                case Msg.SetShowNearCritical showNearCritical:
                    return ifDatasetExists(new ShowSettingsSummaryEdit(model, showNearCritical.item), model);

                case Msg.SetNearCriticalThreshold setNearCriticalThreshold:
                    return ifDatasetExists(new LongestPathWeightThresholdEdit(model, setNearCriticalThreshold.item), model);

                case Msg.SetNodeExpansion exp:
                    return ifDatasetExists(new SetNodeExpansionEdit(model, exp.item1, exp.item2), model);

                case Msg.SetIsFindActive find:
                    // Both flags of the message are passed on: whether to open the search
                    // automatically and whether find is active.
                    return ifDatasetExists(new ActivityFindSearchEdit(model, find._openSearchAutomatically, find._isActive), model);

                case Msg.SetActivityToFind setActivityToFind:
                    return ifDatasetExists(new TimelineSelectionEdit(model, setActivityToFind.item), model);

                case Msg.SetTargetActivityView setTargetActivityView:
                    return ifDatasetExists(new BackwardPassTargetEdit(appCtx, model, setTargetActivityView.item), model);

                case Msg _ when msg.IsStartNearCriticalEdit:
                    // All five near-critical messages share NearCriticalEdit, and the step selects
                    // the action. Only Edit takes a value from the message. Start, Cancel, Submit
                    // and Clear pass 0.0.
                    return ifDatasetExists(new NearCriticalEdit(appCtx, model, NearCriticalEditStep.Start, 0.0), model);

                case Msg.EditNearCritical editNearCritical:
                    return ifDatasetExists(new NearCriticalEdit(appCtx, model, NearCriticalEditStep.Edit, editNearCritical.item), model);

                case Msg _ when msg.IsCancelNearCriticalEdit:
                    return ifDatasetExists(new NearCriticalEdit(appCtx, model, NearCriticalEditStep.Cancel, 0.0), model);

                case Msg _ when msg.IsSubmitNearCriticalEdit:
                    return ifDatasetExists(new NearCriticalEdit(appCtx, model, NearCriticalEditStep.Submit, 0.0), model);

                case Msg _ when msg.IsClearNearCritical:
                    return ifDatasetExists(new NearCriticalEdit(appCtx, model, NearCriticalEditStep.Clear, 0.0), model);

                case Msg.ReanalysisCompletedAfterTargetChanged reanalysisCompleteAfterTarget:
                    // Both reanalysis-completed messages, after a target change or after a
                    // near-critical edit, are handled by the same edit type.
                    return ifDatasetExists(new ReanalysisCompletedEdit(model, reanalysisCompleteAfterTarget.item), model);

                case Msg.ReanalysisCompletedAfterNearCriticalEdit reanalysisCompleteAfterNCEdit:
                    return ifDatasetExists(new ReanalysisCompletedEdit(model, reanalysisCompleteAfterNCEdit.item), model);

                case Msg.SelectNetworkNode selectNetworkNode:
                    return ifDatasetExists(new SelectNetworkNodeEdit(model, selectNetworkNode.item), model);

                case Msg.SetAnnotationPages setAnnotationPages:
                    return ifDatasetExists(new SetAnnotationPagesEdit(model, setAnnotationPages.item), model);

                case Msg _ when msg.IsPrevAnnotationPage:
                    // Page navigation needs a selected timeline node. With none selected, the
                    // model is returned unchanged and no command runs.
                    return ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                        dataset.timelineState.selectedNode.IsNone ? noCmd(model) : selectPrevAnnotationPage(model, dataset, dataset.timelineState.selectedNode, null)), model);

                case Msg _ when msg.IsNextAnnotationPage:
                    return ifDatasetExists(FuncConvert.FromFunc((Annotations.SimulationModel dataset) =>
                        dataset.timelineState.selectedNode.IsNone ? noCmd(model) : selectNextAnnotationPage(model, dataset, dataset.timelineState.selectedNode, null)), model);

                case Msg.GoToNetworkActivity goToNetworkActivity:
                    // openNetworkScreenForActivityId is applied to the model and activity id
                    // first. The function it returns is converted for F# and run on the dataset.
                    return ifDatasetExists(FuncConvert.FromFunc(openNetworkScreenForActivityId(model, goToNetworkActivity.item)), model);

                case Msg.GoToGanttActivity ganttActivity:
                    return ifDatasetExists(FuncConvert.FromFunc(openGanttScreenForActivityId(model, ganttActivity.item)), model);

                case Msg.ChangeRevisionSortKey changeRevisionSortKey:
                    // The three payload items, including the key number, are passed straight on to
                    // updateRevisionKey. The direction case below does the same with
                    // updateRevisionKeyDirection.
                    return ifDatasetExists(FuncConvert.FromFunc(updateRevisionKey(model, changeRevisionSortKey.item1, changeRevisionSortKey._keyNumber, changeRevisionSortKey.item3)), model);

                case Msg.ChangeRevisionSortKeyDirection changeDirection:
                    return ifDatasetExists(FuncConvert.FromFunc(updateRevisionKeyDirection(model, changeDirection.item1, changeDirection._keyNumber, changeDirection.item3)), model);

                case Msg _ when msg.IsFlushLogs:
                {
                    // "Sending Logs" stays on screen until FlushLogsCompleted sets NoProcessing
                    // again.
                    var sendMessage = withProcessing(model, model.title, ProcessingDisplay.NewSimpleMessage("Sending Logs"));
                    // Cmd.OfAsync.perform has no error mapper, so only a successful flush
                    // dispatches FlushLogsCompleted.
                    var send = Cmd.OfAsync.perform(FuncConvert.FromFunc((Unit x) => flushLogs(appCtx, x)), null, FuncConvert.FromFunc(FlushLogsCompleted));
                    return Tuple.Create(sendMessage, send);
                }

                case Msg _ when msg.IsFlushLogsCompleted:
                    return noCmd(withProcessing(model, model.title, ProcessingDisplay.NoProcessing));

                case Msg _ when msg.IsExit:
                {
                    // The ninth constructor argument sets isShuttingDown to true. From this point
                    // the guard at the top of update discards every message except ShutDown.
                    var savingMessage = new Model(model.title, ProcessingDisplay.NewSimpleMessage("Saving"), model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, true, model.cancellationSessionManager, model.calculationProgressVM);
                    // shutdownApp receives appCtx and returns the async work. Its result is turned
                    // into the next message by shutdownAppSuccess.
                    var save = Cmd.OfAsync.perform(FuncConvert.FromFunc(shutdownApp(appCtx)), null, FuncConvert.FromFunc(shutdownAppSuccess));
                    return Tuple.Create(savingMessage, save);
                }

                case Msg _ when msg.IsShutDown:
                    // Application.Current.Shutdown ends the WPF application. The returned model is
                    // not used afterwards.
                    shutDownApplication();
                    return noCmd(model);

                case Msg.ErrorOccurred failed:
                    if (appCtx != null) setWaitCursor(appCtx, false);
                    // The full exception text, including the stack trace from ToString, is shown.
                    showError(failed.item);
                    return noCmd(model);

                default:
                    // Messages not listed above leave the model unchanged.
                    return noCmd(model);
            }
        }

        // The calls on WPF and the licence dialog, apart from update, so update runs where WPF does not.
        internal static bool checkLicense(Types.ApplicationContext appCtx, bool alwaysShowDialog, bool showTelemetryPrompt) =>
            appCtx.appManager.CheckLicense(appCtx.mainWindow, alwaysShowDialog, showTelemetryPrompt);

        /// <summary>
        /// The telemetry prompt is shown over the main window and returns nothing to update.
        /// </summary>
        internal static void showTelemetryPrompt(Types.ApplicationContext appCtx) =>
            appCtx.appManager.ShowTelemetryPrompt(appCtx.mainWindow);

        /// <summary>The Wait cursor while a project is loaded and analysed, restored when it ends.</summary>
        internal static void setWaitCursor(Types.ApplicationContext appCtx, bool isWaiting)
        {
            // Without a main window the call does nothing, so the cursor is never changed.
            Window mainWindow = appCtx.mainWindow;
            if (mainWindow != null)
            {
                // BeginInvoke posts the change to the window's dispatcher without waiting, so any
                // thread can call this. Posts at the same priority run in order, so a true then
                // false pair ends with the normal cursor.
                mainWindow.Dispatcher.BeginInvoke((Action)delegate ()
                {
                    // A null Cursor leaves the window with its default cursor.
                    mainWindow.Cursor = isWaiting ? Cursors.Wait : null;
                }, DispatcherPriority.Background);
            }
        }

        internal static void shutDownApplication() => Application.Current.Shutdown();

        /// <summary>
        /// The message box has no owner window.
        /// </summary>
        internal static void showError(Exception error) => MessageBox.Show(error.ToString());

        /// <summary>
        /// Maps over the selected node, so the result is ValueNone when no timeline node is
        /// selected. Otherwise it is the array that ParallelFromSecondaryWorkset returns for that
        /// node.
        /// </summary>
        public static FSharpValueOption<TimelineNode[]> getTwoPrevNodes(SuperListBoxController listBox, Annotations.SimulationModel datasetModel)
        {
            return ValueOption.Map(new ParallelFromSecondaryWorkset(listBox, datasetModel), datasetModel.timelineState.selectedNode);
        }

        /// <summary>
        /// Same shape as getTwoPrevNodes, but ParallelToSecondaryWorkset builds the array from the
        /// selected node.
        /// </summary>
        public static FSharpValueOption<TimelineNode[]> getTwoNextNodes(SuperListBoxController listBox, Annotations.SimulationModel datasetModel)
        {
            return ValueOption.Map(new ParallelToSecondaryWorkset(listBox, datasetModel), datasetModel.timelineState.selectedNode);
        }
    }
}
