using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using CmdList = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;
using Msg = Da.Program.Msg;
using Model = Da.Program.Model;

namespace Da.Tests
{
    // The main program's jobs through update, on a model holding the analysed test dataset (no window:
    // update runs with no application context, as the branches under test need none).
    public class MainProgramTests
    {
        static Tuple<Model, CmdList> Update(Msg msg, Model model) => Program.update(null, msg, model);

        /// <summary>The messages a command dispatches (waiting for those of a background task).</summary>
        static List<Msg> Run(CmdList cmd, int expected = 1)
        {
            var dispatched = new List<Msg>();
            var dispatch = FuncConvert.FromAction<Msg>(m => { lock (dispatched) dispatched.Add(m); });
            foreach (var sub in cmd)
                sub.Invoke(dispatch);
            SpinWait.SpinUntil(() => { lock (dispatched) return dispatched.Count >= expected; }, TimeSpan.FromSeconds(60));
            lock (dispatched) return dispatched.ToList();
        }

        /// <summary>Sends the message and then what its command dispatches, to the end.</summary>
        static Model UpdateAll(Msg msg, Model model)
        {
            var pending = new Queue<Msg>(new[] { msg });
            while (pending.Count > 0)
            {
                var result = Update(pending.Dequeue(), model);
                model = result.Item1;
                if (!result.Item2.IsEmpty)
                    foreach (var next in Run(result.Item2))
                        pending.Enqueue(next);
            }
            return model;
        }

        static Annotations.SimulationModel Dataset(Model model) => model.dataset.Item;

        /// <summary>One of the pipeline tests' XER snapshots (one small project in two updates).</summary>
        static DelayCalculation.SnapshotToLoad Snapshot(string name, int nodeId) =>
            new DelayCalculation.SnapshotToLoad(nodeId, nodeId + 100,
                Primavera.XerParser.ParseProjectInfos(System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name)).ResultValue.Single());

        /// <summary>init's model after DatasetInitialized with the analysed test snapshots (first node selected).</summary>
        static Model Analysed(string second = "update2.xer")
        {
            Model model = Program.init().Item1;
            var cache = new DelayCalculation.ScheduleInputsOutputsCache();
            DelayCalculation.LoadedDataset loaded = DelayCalculation.loadDataset(CancellationToken.None, new[] { Snapshot("update1.xer", 1), Snapshot(second, 2) }).ResultValue;
            var result = DelayCalculation.initialPipeline(CancellationToken.None, new Progress<DelayCalculation.CalculationProgress>(), null, cache,
                SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, model.timelineListBox, TimelinePartitionScheme.Compressed, loaded);
            var partitioned = ((Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)result).Item;
            return UpdateAll(Msg.NewDatasetInitialized(TimeSpan.Zero, "test", cache, partitioned), model);
        }

        /// <summary>The main window's Dataset view model over the model, built by the bindings the window's view model holds; what the view sends goes to sent.</summary>
        static DynamicObject DatasetViewModel(Model model, List<Msg> sent = null)
        {
            var window = new Elmish.WPF.ViewModel<Model, Msg>(model, msg => sent?.Add(msg), ListModule.OfArray(new[] {
                Elmish.WPF.Binding.subModelOpt<Model, Annotations.SimulationModel, Msg>(Program.GetAnnotations.Instance, Program.DatasetBindingsFactory.Instance).Invoke("Dataset") }));
            return (DynamicObject)Member(window, "Dataset");
        }

        /// <summary>What the view reads from a view model under the binding name.</summary>
        static object Member(DynamicObject viewModel, string name)
        {
            Assert.True(viewModel.TryGetMember(new MemberName(name), out object value), name);
            return value;
        }

        sealed class MemberName : GetMemberBinder
        {
            public MemberName(string name) : base(name, false) { }
            public override DynamicMetaObject FallbackGetMember(DynamicMetaObject target, DynamicMetaObject errorSuggestion) => throw new NotSupportedException();
        }

        /// <summary>What the view writes to a view model under the binding name (a two-way binding's setter).</summary>
        static void Write(DynamicObject viewModel, string name, object value) =>
            Assert.True(viewModel.TrySetMember(new MemberValue(name), value), name);

        sealed class MemberValue : SetMemberBinder
        {
            public MemberValue(string name) : base(name, false) { }
            public override DynamicMetaObject FallbackSetMember(DynamicMetaObject target, DynamicMetaObject value, DynamicMetaObject errorSuggestion) => throw new NotSupportedException();
        }

        /// <summary>What the view sends through a command binding with the parameter.</summary>
        static void Execute(DynamicObject viewModel, string name, object parameter)
        {
            var command = (System.Windows.Input.ICommand)Member(viewModel, name);
            Assert.True(command.CanExecute(parameter), name);
            command.Execute(parameter);
        }

        /// <summary>The activity views the target and find lists offer (their first section's elements).</summary>
        static Types.GlobalActivityView[] ActivityViews(DynamicObject datasetViewModel) =>
            ((ISearchableListSource)Member(datasetViewModel, "ActivityViews")).Sections[0].Elements.Cast<Types.GlobalActivityView>().ToArray();

        /// <summary>
        /// A timeline row as the list's templates show it (MainWindow.xaml): a node's description, a
        /// revision's activity or relationship and the columns its kind has, a header's labels.
        /// </summary>
        static string RowText(object data) => data switch
        {
            TimelineNode node => string.Concat(((TextFragment[])((dynamic)node.nodeType).Item.description.description).Select(fragment => fragment.text)),
            ScheduleRevisionProps r => string.Join(" ", new object[] { r.Code, r.Name, r.PredCode, r.RelType, r.SuccCode }.Where(text => text != null)
                .Concat(new[] { r.Column0, r.Column1, r.Column2, r.Column3, r.Column4, r.Column5 }.Where(column => column != int.MinValue).Cast<object>())),
            TimelineModule.RevisionGroup2ColumnHeaders h => h.Column0Label + " " + h.Column1Label,
            TimelineModule.RevisionGroup3ColumnHeaders h => h.Column0Label + " " + h.Column1Label + " " + h.Column2Label,
            TimelineModule.RevisionGroup6ColumnHeaders h => string.Join(" ", h.Column0Label, h.Column1Label, h.Column2Label, h.Column3Label, h.Column4Label, h.Column5Label),
            _ => data.ToString()
        };

        static FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)> Node(int id) =>
            FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)>.NewValueSome((FSharpValueOption<int>.ValueNone, id, SuperListBoxSelectionOffsetMode.MoveTo));

        [Fact]
        public void DatasetInitializedHoldsTheAnalysisAndSelectsTheFirstNode()
        {
            Model model = Analysed();
            Assert.True(model.dataset.IsSome);
            Assert.Equal(Program.ProcessingDisplay.NoProcessing, model.processingDisplay);
            Assert.True(model.isNetworkScreenEnabled);
            Assert.True(Dataset(model).timelineState.selectedNode.IsSome);
            Assert.Equal(Dataset(model).timelineState.selectedNode.Item.key, model.timelineListBox.SelectedId);

            // The window's Dataset view model builds, and each revision kind's sort widget offers its default key.
            var sortKeys = (DynamicObject)Member(DatasetViewModel(model), "RevisionSortKeys");
            foreach (string name in sortKeys.GetDynamicMemberNames().Where(name => name.EndsWith("KeyIndex")))
                Assert.InRange((int)Member(sortKeys, name), 0, 5);
            // Every row shows its data (a revision row's ToString recursed until the stack overflowed).
            foreach (SuperListBoxItem item in model.timelineListBox.Items)
                Assert.NotNull(item.data.ToString());
            string[] rows = model.timelineListBox.Items.Select(item => RowText(item.data)).ToArray();
            Assert.Matches("^Data Period: Mon, 1/8/2024 8 AM → Mon, 1/15/2024 8 AM$", rows[0]);
            Assert.Contains("float before float after delta", rows);
            Assert.Contains(rows, row => row.StartsWith("A1020 Build "));
        }

        [Fact]
        public void CancellingRestoresTheTitleAndEndsTheProgressDisplayAndCancelTokensTheSession()
        {
            Model model = Program.init().Item1;
            var processing = new Model("new", Program.ProcessingDisplay.CalculationProgress, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox,
                model.screen, model.isNetworkScreenEnabled, model.openProjectModel, false, model.cancellationSessionManager, model.calculationProgressVM);
            Model cancelled = Update(Msg.NewCancelDatasetProcessing(Program.RestorationStep.NewRestorePrevTitle("old")), processing).Item1;
            Assert.Equal("old", cancelled.title);
            Assert.Equal(Program.ProcessingDisplay.NoProcessing, cancelled.processingDisplay);
            using (var session = model.cancellationSessionManager.StartSession())
            {
                model.cancellationSessionManager.TryCancelCurrentSession();
                Assert.True(session.Token.IsCancellationRequested);
            }
            using (var next = model.cancellationSessionManager.StartSession())
                Assert.False(next.Token.IsCancellationRequested);
        }

        [Fact]
        public void SelectingATimelineNodeSelectsItsRowAndDescribesIt()
        {
            Model model = Analysed();
            int other = model.timelineListBox.Items.Last(item => item.isSelectable).id;
            Model selected = Update(Msg.NewSelectTimelineNode(Node(other)), model).Item1;
            Assert.Equal(other, Dataset(selected).timelineState.selectedNode.Item.key);
            Assert.Equal(other, selected.timelineListBox.SelectedId);
            Model cleared = Update(Msg.NewSelectTimelineNode(FSharpValueOption<(FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode)>.ValueNone), selected).Item1;
            Assert.True(Dataset(cleared).timelineState.selectedNode.IsNone);
            Assert.Null(cleared.timelineListBox.SelectedId);
        }

        [Fact] // the network drawn for a revision shows the relationship its structure change adds
        public void SelectingARevisionDrawsItsStructureChange()
        {
            Model model = Analysed();
            TimelineNode change = Dataset(model).partitioned.timeline.nodesLookup.rawArrayUnsafe
                .Where(n => n.nodeType is TimelineNodeType.ScheduleRevisedEvent)
                .OrderBy(n => ((TimelineNodeType.ScheduleRevisedEvent)n.nodeType).item.lastEventIdx).First();
            NetworkRenderInputs atStart = Dataset(model).networkView.renderInputs;
            Assert.Equal(1, atStart.EdgeVisibility.Count(visible => !visible));
            Assert.All(atStart.EdgeStyles, style => Assert.Equal(EdgeStyle.Normal, style));

            NetworkRenderInputs atChange = Dataset(Update(Msg.NewSelectTimelineNode(Node(change.key)), model).Item1).networkView.renderInputs;
            Assert.All(atChange.EdgeVisibility, Assert.True);
            Assert.Equal(new[] { EdgeStyle.Added }, atChange.EdgeStyles.Where(style => style != EdgeStyle.Normal));
        }

        [Fact] // with an activity renamed, the activity vertices still carry their own codes and names
        public void ActivityVerticesAreLabelledWithTheirOwnCodesAndNames()
        {
            string renamed = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xer");
            System.IO.File.WriteAllText(renamed, System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", "update2.xer"))
                .Replace("\tDesign\t", "\tDetailed design\t"));
            Model model = Update(Msg.NewSetLabelsMode(LabelsMode.ActCodeAndName), Analysed(renamed)).Item1;
            System.IO.File.Delete(renamed);
            model = Update(Msg.NewSelectTimelineNode(Node(model.timelineListBox.Items.Last(item => item.isSelectable).id)), model).Item1;

            Assert.Equal(new[] { "A1000 Notice to proceed", "A1010 Detailed design", "A1020 Build", "A1030 Inspect", "A1040 Handover" },
                Dataset(model).networkView.renderInputs.VertexData.Select(vertex => vertex.label).OrderBy(label => label));
        }

        [Fact]
        public void SelectScreenSwitchesTheScreen()
        {
            Model model = Analysed();
            Assert.Equal(Screen.Gantt, Update(Msg.NewSelectScreen(Screen.Gantt), model).Item1.screen);
        }

        [Fact]
        public void GoToReportSectionLoadsTheSection()
        {
            Model model = Analysed();
            Model moved = Update(Msg.NewGoToReportSection(1), model).Item1;
            Assert.Equal(1, Dataset(moved).reportView.loadedSection);
        }

        [Fact]
        public void NetworkDisplayOptionsChangeTheNetworkView()
        {
            Model model = Analysed();
            model = Update(Msg.NewSetLabelsMode(LabelsMode.ActCodeAndName), model).Item1;
            model = Update(Msg.NewSetColorsMode(ColorsMode.WbsColors), model).Item1;
            model = Update(Msg.NewSetShowNearCritical(true), model).Item1;
            model = Update(Msg.NewSetNearCriticalThreshold(int.MaxValue), model).Item1;
            var n = Dataset(model).networkView;
            Assert.Equal(LabelsMode.ActCodeAndName, n.labelsMode);
            Assert.Equal(ColorsMode.WbsColors, n.colorsMode);
            Assert.True(n.showNearCritical);
            Assert.Equal(n.nearCriticalThresholdMax, n.nearCriticalThreshold); // clamped
            Assert.True(n.nearCriticalThresholdMax >= 1440); // minutes, at least a day

            // The colours chosen in the view show their legend: the calendars, each in its colour.
            var sent = new List<Msg>();
            Write(DatasetViewModel(model, sent), "SelectedColorModeIndex", 2);
            var viewModel = DatasetViewModel(Update(Assert.Single(sent), model).Item1);
            Assert.True((bool)Member(viewModel, "AreCalendarViewsVisible"));
            Assert.False((bool)Member(viewModel, "IsWbsTreeVisible"));
            var calendars = (Types.CalendarView[])Member(viewModel, "CalendarViews");
            Assert.Equal(calendars.Length, calendars.Select(view => view.color).Distinct().Count());
            Assert.Contains(calendars, view => view.calendar.calName == "Standard 5x8");
        }

        [Fact]
        public void SetPartitionSchemeRepartitionsTheTimeline()
        {
            Model model = Analysed();
            Model daily = UpdateAll(Msg.NewSetPartitionScheme(TimelinePartitionScheme.Daily), model);
            Assert.Equal(TimelinePartitionScheme.Daily, Dataset(daily).partitioned.timeline.partitionScheme);
            Assert.True(Dataset(daily).timelineState.selectedNode.IsSome);
        }

        [Fact]
        public void SetNodeExpansionExpandsTheWbsNode()
        {
            Model model = Analysed();
            var node = Dataset(model).scheduleElementViews.rootWbsNodeView;
            bool wasExpanded = node.IsExpanded;
            Model expanded = Update(Msg.NewSetNodeExpansion(node.Id, !wasExpanded), model).Item1;
            Assert.Equal(!wasExpanded, Dataset(expanded).scheduleElementViews.wbsNodeViews.rawArrayUnsafe[node.Id].IsExpanded);
        }

        [Fact] // the activity chosen from the find list
        public void FindingAnActivityMarksItInTheSelectedNode()
        {
            Model model = Analysed();
            var handle = Dataset(model).scheduleElementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(0));
            model = Update(Msg.NewSetIsFindActive(true, false), model).Item1;
            var sent = new List<Msg>();
            var viewModel = DatasetViewModel(model, sent);
            Write(viewModel, "ActivityViewToFindHandle", ActivityViews(viewModel).Single(view => view.Code == "A1000").Handle);
            model = Update(Assert.Single(sent), model).Item1;
            Assert.True(Dataset(model).activityFind.isActive);
            Assert.Equal(handle, Dataset(model).activityFind.activity.Item.handle);
        }

        [Fact] // a network vertex chosen is found and shown selected; a Gantt bar chosen is found in the network
        public void ChoosingAVertexOrABarFindsItsActivity()
        {
            Model model = UpdateAll(Msg.NewSetIsFindActive(true, false), Analysed());
            var sent = new List<Msg>();
            Execute(DatasetViewModel(model, sent), "SelectNodeCommand", new NodeClickParameters(1, NodeClickType.Select));
            model = UpdateAll(Assert.Single(sent), model);
            Assert.Equal(1, Dataset(model).networkView.renderInputs.HighlightedRow);
            int activity = Dataset(model).activityFind.activity.Item.activityId.Item;
            GanttRenderInputs bars = Dataset(model).ganttView.renderInputs;
            Assert.StartsWith(Dataset(model).ganttView.actCodeAndNameLabels.rawArrayUnsafe[activity] + ": ", bars.Rows[bars.HighlightedRow]);

            sent.Clear();
            int lastBar = bars.ActivityIds.Length - 1;
            Execute(DatasetViewModel(model, sent), "FindNodeCommand", lastBar);
            Assert.Equal(Msg.NewGoToNetworkActivity(FSharpValueOption<int>.NewValueSome(bars.ActivityIds[lastBar])), Assert.Single(sent));
        }

        [Fact]
        public void ChangingTheTargetReanalysesForIt()
        {
            Model model = Analysed();
            var sent = new List<Msg>();
            var viewModel = DatasetViewModel(model, sent);
            Types.GlobalActivityView[] views = ActivityViews(viewModel);
            Assert.Equal(views[0].Handle, Member(viewModel, "SelectedActivityViewHandle")); // the project finish: no activity
            Write(viewModel, "SelectedActivityViewHandle", views.Single(view => view.Code == "A1000").Handle);
            var started = Update(Assert.Single(sent), model);
            Assert.Equal(Program.ProcessingDisplay.CalculationProgress, started.Item1.processingDisplay);
            Model done = UpdateAll(Run(started.Item2).Single(), started.Item1);
            Assert.Equal(Program.ProcessingDisplay.NoProcessing, done.processingDisplay);
            Assert.Equal(SchedulingEngine.BackwardPassTarget.NewActivity(0), Dataset(done).partitioned.simulated.simulationParameters.target);
        }

        [Fact]
        public void SubmittingANearCriticalMaximumReanalysesWithItAndCancellingAnEditRestoresIt()
        {
            Model model = Analysed();
            model = Update(Msg.StartNearCriticalEdit, model).Item1;
            model = Update(Msg.NewEditNearCritical(2.0), model).Item1;
            Assert.True(Dataset(model).simulationSettings.isEditingNearCritical);
            Model cancelled = Update(Msg.CancelNearCriticalEdit, model).Item1;
            Assert.Equal(0.0, Dataset(cancelled).simulationSettings.nearCriticalMaxDays);
            Model submitted = UpdateAll(Msg.SubmitNearCriticalEdit, model);
            Assert.Equal(2 * 1440, Dataset(submitted).partitioned.simulated.simulationParameters.nearCriticalMax);
            Assert.False(Dataset(submitted).simulationSettings.isEditingNearCritical);
        }

        [Fact]
        public void AnnotationPagesStepForwardAndWrapAround()
        {
            Model model = Analysed();
            model = Update(Msg.NewSetAnnotationPages(new[] { new AnnotationPage(new int[0]), new AnnotationPage(new[] { 1 }) }), model).Item1;
            Assert.Equal(0, Dataset(model).networkView.annotations.selectedPageIdx);
            model = Update(Msg.NextAnnotationPage, model).Item1;
            Assert.Equal(1, Dataset(model).networkView.annotations.selectedPageIdx);
            model = Update(Msg.NextAnnotationPage, model).Item1;
            Assert.Equal(0, Dataset(model).networkView.annotations.selectedPageIdx);
            model = Update(Msg.PrevAnnotationPage, model).Item1;
            Assert.Equal(1, Dataset(model).networkView.annotations.selectedPageIdx);
        }

        [Fact]
        public void GoToGanttActivityShowsTheGanttAndFindsTheActivity()
        {
            Model model = Analysed();
            var result = Update(Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(0)), model);
            Assert.Equal(Screen.Gantt, result.Item1.screen);
            var handle = Dataset(model).scheduleElementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(0));
            Assert.Equal(Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(handle)), Run(result.Item2).Single());
        }

        [Fact] // through the lag kind's first sort widgets
        public void ChangingASortKeyStoresItForTheKind()
        {
            Model model = Analysed();
            var sent = new List<Msg>();
            var sortKeys = (DynamicObject)Member(DatasetViewModel(model, sent), "RevisionSortKeys");
            Assert.Equal("Float after", ((string[])Member(sortKeys, "LagRevisedLabels"))[1]);
            Write(sortKeys, "LagRevised1KeyIndex", 1);
            Write(sortKeys, "LagRevised1IsAscending", true);
            foreach (Msg msg in sent)
                model = Update(msg, model).Item1;
            Assert.Equal((RevisionKey.FloatAfter, RevisionKeyDirection.Ascending), Dataset(model).timelineState.revisionSortKeys.LagRevised1);
        }

        [Fact] // through a real AppManager, its folders under a temporary configuration folder
        public void SendingLogsAndExitingGoThroughTheAppManager()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "da-tests-" + Guid.NewGuid()));
            var appCtx = (Types.ApplicationContext)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Types.ApplicationContext));
            typeof(Types.ApplicationContext).GetField("_appManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(appCtx, new Framework.AppManager(KeyLibrary.Products.SDA, "0.12.0", "Da Tests", "https://support.example"));
            Model model = Program.init().Item1;

            var sending = Program.update(appCtx, Msg.FlushLogs, model);
            Assert.True(sending.Item1.processingDisplay.IsSimpleMessage);
            Msg flushed = Assert.Single(Run(sending.Item2));
            Assert.True(flushed.IsFlushLogsCompleted);
            Assert.Equal(Program.ProcessingDisplay.NoProcessing, Program.update(appCtx, flushed, sending.Item1).Item1.processingDisplay);

            var exiting = Program.update(appCtx, Msg.Exit, model);
            Assert.True(exiting.Item1.isShuttingDown);
            Assert.True(Assert.Single(Run(exiting.Item2)).IsShutDown);
        }

        [Fact]
        public void WhileShuttingDownEveryMessageButShutDownIsIgnored()
        {
            Model model = Analysed();
            var shuttingDown = new Model(model.title, model.processingDisplay, model.dataset, model.timelineListBox, model.reportTableOfContentsListBox,
                model.screen, model.isNetworkScreenEnabled, model.openProjectModel, true, model.cancellationSessionManager, model.calculationProgressVM);
            foreach (var msg in new[] { Msg.NewErrorOccurred(new Exception("x")), Msg.NewSelectScreen(Screen.Report), Msg.OpenDataset, Msg.Exit, Msg.NoOp })
            {
                // A failing update is reported with the message's name.
                Assert.Matches("^(ErrorOccurred|SelectScreen|OpenDataset|Exit|NoOp)$", msg.ToString());
                var result = Update(msg, shuttingDown);
                Assert.Same(shuttingDown, result.Item1);
                Assert.True(result.Item2.IsEmpty);
            }
        }
    }
}
