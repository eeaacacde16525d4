/*
 * Builds the Elmish-style update steps and small helpers used by Program. Most public methods take
 * the current Model and return a function. Given the loaded simulation dataset, that function
 * yields a new Model and a list of commands, where each command receives a dispatch function.
 * Models and datasets are rebuilt by passing every existing field to their constructors with only
 * one or two replaced. The file also holds function-valued fields used as key selectors,
 * formatters and message constructors, and wrappers that turn the log-flush and shutdown tasks
 * into F# async workflows.
 */
using Controls;
using Microsoft.Collections.Extensions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// The returned step does nothing when the timeline has no selected node: it gives back the
        /// same model and an empty command list. Otherwise it hands the model, the dataset and the
        /// still-wrapped selected node to hoverTimelineNode, with null as the last argument.
        /// </summary>
        public static Func<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> updateLens(Model model)
        {
            // Returning the local function before its declaration is legal C#; f captures model,
            // so the dataset is the only thing supplied later.
            return f;
            Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> f(Annotations.SimulationModel dataset)
            {
                FSharpValueOption<TimelineNodePtr> unpacked = dataset.timelineState.selectedNode;
                if (unpacked.IsNone)
                {
                    return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
                }
                else
                {
                    return hoverTimelineNode(model, dataset, unpacked, null);
                }
            }
        }

        /// <summary>
        /// If the Network screen is enabled, the step switches the screen to Network and queues one
        /// SetActivityToFind message carrying the activity's element handle. If it is disabled, it
        /// shows a blocking message box and returns the model unchanged with no commands.
        /// </summary>
        public static Func<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> openNetworkScreenForActivityId(Model model, FSharpValueOption<int> actId)
        {
            return f;
            Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> f(Annotations.SimulationModel dataset)
            {
                if (model.isNetworkScreenEnabled)
                {
                    var x = dataset.scheduleElementViews.activityViews.GetActivityElementHandle(actId);
                    // Cmd.OfFunc.result wraps the message in a command that dispatches it when
                    // Elmish runs the command, so the find happens after the new model is in
                    // place.
                    var msgs = Elmish.Cmd.OfFunc.result(Msg.NewSetActivityToFind(FSharpValueOption<Shared.ElementHandle>.NewValueSome(x)));
                    // Model's constructor is positional, so the arguments must keep the declared
                    // field order; only the screen argument differs from the input model.
                    var model_ = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, Shared.Screen.Network, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                    return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model_, msgs);
                }
                else
                {
                    MessageBoxResult v = MessageBox.Show("The Network screen is currently unavailable for schedules of this size.");
                    return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
                }
            }

        }

        /// <summary>
        /// Same as openNetworkScreenForActivityId but targets the Gantt screen, and has no enabled
        /// check, so it always switches screens and queues the find message.
        /// </summary>
        public static Func<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> openGanttScreenForActivityId(Model model, FSharpValueOption<int> actId)
        {
            return f;
            Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> f(Annotations.SimulationModel dataset)
            {
                var x = dataset.scheduleElementViews.activityViews.GetActivityElementHandle(actId);
                var msgs = Elmish.Cmd.OfFunc.result(Msg.NewSetActivityToFind(FSharpValueOption<Shared.ElementHandle>.NewValueSome(x)));
                var model_ = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox, Shared.Screen.Gantt, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model_, msgs);
            }

        }

        /// <summary>
        /// Replaces one revision sort key for the given event kind and key slot, then re-sorts that
        /// kind with the new keys. The new keys are computed first so that both the rebuilt
        /// TimelineState and the sortRevisionKind call see the same value. The returned model holds
        /// the rebuilt dataset wrapped in ValueSome and carries no commands.
        /// </summary>
        public static Func<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> updateRevisionKey(Model model, SyntheticEventKind kind, int keyNum, Shared.RevisionKey key)
        {
            return f;
            Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> f(Annotations.SimulationModel dataset)
            {
                var newRevisionSorts = TimelineModule.updateRevisionKey(kind, keyNum, key, dataset.timelineState.revisionSortKeys);
                // Only revisionSortKeys changes inside the new TimelineState; the selected node,
                // instant, target finish and details are carried over.
                var dataset_ = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, dataset.partitioned, new Annotations.TimelineState(dataset.timelineState.selectedNode, dataset.timelineState.instant, dataset.timelineState.targetFinish, newRevisionSorts, dataset.timelineState.details), dataset.scheduleCache, dataset.reportView, dataset.networkView, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
                // The first argument is the negation of isNetworkScreenEnabled, so it is true
                // exactly when the Network screen is disabled.
                TimelineModule.sortRevisionKind(!model.isNetworkScreenEnabled, kind, newRevisionSorts, dataset.partitioned);
                var model_ = new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset_), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model_, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
            }

        }

        /// <summary>
        /// Mirrors updateRevisionKey, but changes the sort direction of one key slot instead of the
        /// key itself; the rebuild and re-sort steps are the same.
        /// </summary>
        public static Func<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>> updateRevisionKeyDirection(Model model, SyntheticEventKind kind, int keyNum, Shared.RevisionKeyDirection keyDir)
        {
            return f;
            Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>> f(Annotations.SimulationModel dataset)
            {
                var newRevisionSortKeys = TimelineModule.updateRevisionKeyDirection(kind, keyNum, keyDir, dataset.timelineState.revisionSortKeys);
                var dataset_ = new Annotations.SimulationModel(dataset.name, dataset.simulationSettings, dataset.unifiedSchedule, dataset.partitioned, new Annotations.TimelineState(dataset.timelineState.selectedNode, dataset.timelineState.instant, dataset.timelineState.targetFinish, newRevisionSortKeys, dataset.timelineState.details), dataset.scheduleCache, dataset.reportView, dataset.networkView, dataset.ganttView, dataset.scheduleElementViews, dataset.activityFind);
                TimelineModule.sortRevisionKind(!model.isNetworkScreenEnabled, kind, newRevisionSortKeys, dataset.partitioned);
                var model_ = new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(dataset_), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM);
                return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>>(model_, FSharpList<FSharpFunc<FSharpFunc<Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>.Empty);
            }

        }
        /// <summary>
        /// Discards the int produced by the flush and always yields the FlushLogsCompleted message.
        /// </summary>
        public static Func<int, Msg> FlushLogsCompleted = value => Msg.FlushLogsCompleted;

        /// <summary>
        /// startFlushLogsTask runs as soon as flushLogs is called, not when the returned async is
        /// started, because the task is created before AwaitTask wraps it.
        /// </summary>
        public static FSharpAsync<int> flushLogs(Types.ApplicationContext appCtx, Microsoft.FSharp.Core.Unit param)
        {
            return FSharpAsync.AwaitTask(startFlushLogsTask(appCtx, param));
        }

        /// <summary>
        /// Unlike flushLogs, the shutdown task is created only when the returned function is
        /// invoked with its unit argument.
        /// </summary>
        public static Func<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> shutdownApp(Types.ApplicationContext appCtx)
        {
            return x => FSharpAsync.AwaitTask(startShutdownTask(appCtx, x));
        }

        public static Func<Microsoft.FSharp.Core.Unit, Msg> shutdownAppSuccess = x => Msg.ShutDown;

        public static Func<IEnumerable<Types.CalendarView>, IEnumerable<Types.CalendarView>> keepCalendarViews = x => x;

        /// <summary>
        /// Reads the calendar id of the first view. Seq.head throws on an empty sequence, so
        /// callers must pass at least one view.
        /// </summary>
        public static Func<IEnumerable<Types.CalendarView>, int> firstCalendarVersion = versions => SeqModule.Head(versions).calendar.id;

        public static Func<Types.CalendarView, int> calendarVersion = view => view.calendar.id;

        /// <summary>
        /// Ignores the string half of the tuple and orders the views by ascending calendar id.
        /// OrderBy is deferred and stable, so views with equal ids keep their input order.
        /// </summary>
        public static Func<Tuple<string, IEnumerable<Types.CalendarView>>, IEnumerable<Types.CalendarView>> sortCalendarVersions = tupledArg => tupledArg.Item2.OrderBy(calendarVersion);

        public static Func<Types.CalendarView, string> calendarName = view => view.calendar.calName;

        /// <summary>
        /// Both this selector and simulationRevisionIndex return s.diff.id.
        /// </summary>
        public static Func<Simulation.DiffSimulation, int> simulationBaselineIndex = s => s.diff.id;

        /// <summary>
        /// Fixes the activity code table and the name-id-to-activity-id map, giving a two-argument
        /// formatter over an index and a text.
        /// </summary>
        public static Func<int, string, string> activityNameFormatter(UtilFs.Collections.TypedIndexArray<string> actCodes, UtilFs.Collections.TypedIndexArray<int> actNameIdToActId)
        {
            return (i, t) => formatActivityCodeAndName(actCodes, actNameIdToActId, i, t);
        }

        public static Func<Simulation.DiffSimulation, int> simulationRevisionIndex = s => s.diff.id;

        /// <summary>
        /// Takes the largest x and the largest y over all vertices and compares their product with
        /// 150000. For example, maxima of 500 and 300 give exactly 150000, which counts as small,
        /// while 501 and 300 give 150300, which does not. Both maxima start at 0, so negative
        /// coordinates are ignored and an empty vertex set counts as small.
        /// </summary>
        public static Func<Trees.NetworkGeometry, bool> isSmallStructure = structure =>
        {
            double width = 0d, height = 0d;
            foreach (Da.Shared.VertexData vertex in structure.rendering.VertexData)
            {
                width = Math.Max(width, vertex.x);
                height = Math.Max(height, vertex.y);
            }
            return width * height <= 150000d;
        };

        public static Func<TimelineNodePtr, int> nodeActivityId = nodePtr => nodePtr.key;

        public static Func<Trees.ActivityGeometry, int> geometryActivityId = geom => geom.vertexIndex;

        /// <summary>
        /// Uses only the id that matches the current screen: vertexId on the Network screen and
        /// barId on the Gantt screen. On any other screen, or when the matching id is ValueNone,
        /// the method does nothing.
        /// </summary>
        public static void focusOnElement(Model model, Annotations.SimulationModel dataset, FSharpValueOption<int> vertexId, FSharpValueOption<int> barId)
        {
            if (model.screen.IsNetwork)
            {
                if (vertexId.IsSome)
                {
                    dataset.networkView.renderInputs.FocusOnVertex(vertexId.Item);
                }
            }
            else if (model.screen.IsGantt)
            {
                if (barId.IsSome)
                {
                    dataset.ganttView.renderInputs.FocusOnBar(barId.Item);
                }
            }
        }

        /// <summary>
        /// The lambda reads model.calculationProgressVM each time it runs and forwards every
        /// progress report to that view model's Update.
        /// </summary>
        public static Action<DelayCalculation.CalculationProgress> progressHandler(Model model)
        {
            return progress => model.calculationProgressVM.Update(progress);
        }

        /// <summary>
        /// Flushes synchronously through the app manager and then returns a constant 0, which says
        /// nothing about the flush itself.
        /// </summary>
        public static int flushLogsNow(Types.ApplicationContext appCtx)
        {
            appCtx.appManager.FlushLogs();
            return 0;
        }
    }
}
