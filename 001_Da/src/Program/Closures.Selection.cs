/*
 * Holds the closure classes that the Program's message loop passes around as F# functions, each
 * storing its captured values in public fields. A subscription attaches a handler to the timeline
 * list box, which turns user selection changes into SelectTimelineNode messages through the
 * dispatch function. A family of int-to-Color lookups maps an activity id to a colour for each
 * network colouring mode by indexing shared TypedIndexArray tables. Further closures rebuild
 * timeline node pointers and match nodes against a new partitioned dataset, run dataset
 * partitioning as an async task and map its outcome or errors to Msg values. The last group
 * updates the selected timeline node or section in the current simulation model.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Da.Shared;
using TimelineSelection = Microsoft.FSharp.Core.FSharpValueOption<System.ValueTuple<Microsoft.FSharp.Core.FSharpValueOption<int>, int, Controls.SuperListBoxSelectionOffsetMode>>;
using Cmd = Microsoft.FSharp.Collections.FSharpList<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Da.Program.Msg, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.Unit>>;

namespace Da {
    public static partial class Program {
        /// <summary>
        /// Forwards a selection change in the timeline list box to the message loop, but only when
        /// the change came from the user; other sources, and a user change that leaves no selected
        /// id, dispatch nothing.
        /// </summary>
        [Serializable]
        internal sealed class TimelineSelectionChangedHandler {
            /// <summary>
            /// The controller is kept so the handler can read its SelectedId when the event fires,
            /// since the event itself carries only the interaction source.
            /// </summary>
            public Controls.SuperListBoxController timelineController;
            public FSharpFunc<Msg, Unit> dispatch;

            public TimelineSelectionChangedHandler(Controls.SuperListBoxController timelineController, FSharpFunc<Msg, Unit> dispatch) {
                this.timelineController = timelineController;
                this.dispatch = dispatch;
            }

            internal void Invoke(Controls.SuperListBoxInteractionSource source) {
                // Filtering on User means a selection set from code, which reports another source,
                // does not come back as a new SelectTimelineNode message.
                if (source == Controls.SuperListBoxInteractionSource.User) {
                    int? selectedId = timelineController.SelectedId;
                    // An empty selection is not turned into a deselect message, so clearing the
                    // list box by hand leaves the model's selection unchanged.
                    if (selectedId.HasValue) {
                        // The selection tuple is built with no first value, the selected node id,
                        // and offset mode None, so the list box is not asked to scroll to a
                        // particular offset.
                        dispatch.Invoke(Msg.NewSelectTimelineNode(TimelineSelection.NewValueSome(
                            new ValueTuple<FSharpValueOption<int>, int, Controls.SuperListBoxSelectionOffsetMode>(
                                FSharpValueOption<int>.ValueNone,
                                selectedId.Value,
                                Controls.SuperListBoxSelectionOffsetMode.None))));
                    }
                }
            }
        }

        /// <summary>
        /// A subscription function: given dispatch, it attaches a new
        /// TimelineSelectionChangedHandler to the controller's SelectionChanged event. Each call
        /// adds one more handler and none is removed here, so invoking it twice would dispatch
        /// every user change twice.
        /// </summary>
        [Serializable]
        internal sealed class SubscribeTimelineSelection : FSharpFunc<FSharpFunc<Msg, Unit>, Unit> {
            public Controls.SuperListBoxController timelineController;

            internal SubscribeTimelineSelection(Controls.SuperListBoxController timelineController) {
                this.timelineController = timelineController;
            }

            public override Unit Invoke(FSharpFunc<Msg, Unit> dispatch) {
                timelineController.SelectionChanged += new Action<Controls.SuperListBoxInteractionSource>(new TimelineSelectionChangedHandler(timelineController, dispatch).Invoke);
                // F# represents the unit value as null, so returning null is the unit result.
                return null;
            }
        }

        /// <summary>
        /// Colour lookup for a mode with no per-activity colour: every activity id maps to the
        /// shared gray. The single Instance avoids allocating a new closure each time.
        /// </summary>
        [Serializable]
        internal sealed class GrayColorLookup : FSharpFunc<int, Color> {
            internal GrayColorLookup() {
            }

            public override Color Invoke(int _arg1) {
                return Helpers.Colors.gray;
            }

            internal static readonly GrayColorLookup Instance = new GrayColorLookup();
        }

        /// <summary>
        /// Colours an activity by its WBS node in two index steps: activity id to WBS node id, then
        /// that node's view style colour. For example, if wbsNodeIds[5] is 2, activity 5 gets
        /// wbsNodeViews[2].Style.color. An id outside either array throws IndexOutOfRangeException.
        /// </summary>
        [Serializable]
        internal sealed class WbsColorLookup : FSharpFunc<int, Color> {
            public UtilFs.Collections.TypedIndexArray<int> wbsNodeIds;
            public UtilFs.Collections.TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews;

            internal WbsColorLookup(UtilFs.Collections.TypedIndexArray<int> wbsNodeIds, UtilFs.Collections.TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews) {
                this.wbsNodeIds = wbsNodeIds;
                this.wbsNodeViews = wbsNodeViews;
            }

            public override Color Invoke(int actId) {
                int wbsNodeId = wbsNodeIds.rawArrayUnsafe[actId];
                return wbsNodeViews.rawArrayUnsafe[wbsNodeId].Style.color;
            }
        }

        /// <summary>
        /// Colours an activity by its calendar in three index steps: activity to calendarId, that
        /// calendar version's id, then the colour of the view stored at that id.
        /// </summary>
        [Serializable]
        internal sealed class CalendarColorLookup : FSharpFunc<int, Color> {
            public UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities;
            public UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> calendarVersions;
            public UtilFs.Collections.TypedIndexArray<Types.CalendarView> calendarVersionViews;

            internal CalendarColorLookup(UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities, UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> calendarVersions, UtilFs.Collections.TypedIndexArray<Types.CalendarView> calendarVersionViews) {
                this.activities = activities;
                this.calendarVersions = calendarVersions;
                this.calendarVersionViews = calendarVersionViews;
            }

            public override Color Invoke(int actId) {
                int calendarId = activities.rawArrayUnsafe[actId].calendarId;
                // The view table is indexed by the version's own id field, not by calendarId
                // directly, so the two may differ.
                int viewId = calendarVersions.rawArrayUnsafe[calendarId].id;
                return calendarVersionViews.rawArrayUnsafe[viewId].color;
            }
        }

        /// <summary>
        /// Maps an activity's constraint case to a fixed constraint colour; the activity id indexes
        /// the constraint table directly.
        /// </summary>
        [Serializable]
        internal sealed class ConstraintColorLookup : FSharpFunc<int, Color> {
            public UtilFs.Collections.TypedIndexArray<Primavera.ActivityConstraint> activityConstraints;

            internal ConstraintColorLookup(UtilFs.Collections.TypedIndexArray<Primavera.ActivityConstraint> activityConstraints) {
                this.activityConstraints = activityConstraints;
            }

            public override Color Invoke(int actId) {
                Primavera.ActivityConstraint constraint = activityConstraints.rawArrayUnsafe[actId];
                switch (constraint.Tag) {
                case Primavera.ActivityConstraint.Tags.StartOn:
                    return Annotations.ActivityConstraintColors.startOn;
                case Primavera.ActivityConstraint.Tags.FinishOn:
                    return Annotations.ActivityConstraintColors.finishOn;
                case Primavera.ActivityConstraint.Tags.MandatoryStart:
                    return Annotations.ActivityConstraintColors.mandatoryStartOn;
                case Primavera.ActivityConstraint.Tags.MandatoryFinish:
                    return Annotations.ActivityConstraintColors.mandatoryFinishOn;
                // For an early-date constraint, only FinishOnOrAfter gets the finish colour; every
                // other early kind is shown as start-on-or-after.
                case Primavera.ActivityConstraint.Tags.EarlyDate: {
                    var early = ((Primavera.ActivityConstraint.EarlyDate)constraint).Item;
                    return early.Item1 is Primavera.EarlyDateConstraint.FinishOnOrAfter
                        ? Annotations.ActivityConstraintColors.finishOnOrAfter
                        : Annotations.ActivityConstraintColors.startOnOrAfter;
                }
                // A late-date constraint may carry an optional early part. When that part is
                // present its colour wins, so a late constraint paired with an early one is shown
                // with the early colour.
                case Primavera.ActivityConstraint.Tags.LateDate: {
                    var late = ((Primavera.ActivityConstraint.LateDate)constraint).Item;
                    FSharpValueOption<Primavera.EarlyDateConstraint> earlyPart = late.Item2;
                    if (earlyPart.IsNone) {
                        return late.Item1 is Primavera.LateDateConstraint.FinishOnOrBefore
                            ? Annotations.ActivityConstraintColors.finishOnOrBefore
                            : Annotations.ActivityConstraintColors.startOnOrBefore;
                    }
                    return earlyPart.Value is Primavera.EarlyDateConstraint.FinishOnOrAfter
                        ? Annotations.ActivityConstraintColors.finishOnOrAfter
                        : Annotations.ActivityConstraintColors.startOnOrAfter;
                }
                case Primavera.ActivityConstraint.Tags.AsLateAsPossible:
                    return Annotations.ActivityConstraintColors.alap;
                // Every tag not listed above, ASAP included, falls through to the ASAP colour.
                default:
                    return Annotations.ActivityConstraintColors.asap;
                }
            }
        }

        /// <summary>
        /// Colours an activity by its start time, using the actual start when one is recorded and
        /// the remaining-schedule start otherwise, then mapping the time through the time colourer.
        /// </summary>
        [Serializable]
        internal sealed class StartTimeColorLookup : FSharpFunc<int, Color> {
            public DateTime baseDate;
            public Annotations.TimeColorer timeColorer;
            public UtilFs.Collections.TypedIndexArray<int> actRemStarts;
            public UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities;

            internal StartTimeColorLookup(DateTime baseDate, Annotations.TimeColorer timeColorer, UtilFs.Collections.TypedIndexArray<int> actRemStarts, UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities) {
                this.baseDate = baseDate;
                this.timeColorer = timeColorer;
                this.actRemStarts = actRemStarts;
                this.activities = activities;
            }

            public override Color Invoke(int actId) {
                Types.ActivityParameters activity = activities.rawArrayUnsafe[actId];
                // int.MaxValue marks an unrecorded actual start. Example: actualStart is
                // int.MaxValue and actRemStarts[actId] is 90, so start is 90 and the colour is
                // taken for baseDate plus 90 minutes.
                int start = activity.actualStart < int.MaxValue ? activity.actualStart : actRemStarts.rawArrayUnsafe[actId];
                // A negative start means no usable time, and the activity is drawn gray instead of
                // being coloured from a date before the base date.
                if (start < 0) {
                    return Helpers.Colors.gray;
                }
                return timeColorer.GetColor(baseDate.AddMinutes(start));
            }
        }

        /// <summary>
        /// Finish-time counterpart of StartTimeColorLookup: the actual finish, or the remaining
        /// finish when the actual finish is int.MaxValue, taken as minutes after baseDate. Negative
        /// values are shown in gray.
        /// </summary>
        [Serializable]
        internal sealed class FinishTimeColorLookup : FSharpFunc<int, Color> {
            public DateTime baseDate;
            public Annotations.TimeColorer timeColorer;
            public UtilFs.Collections.TypedIndexArray<int> actRemFinishes;
            public UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities;

            internal FinishTimeColorLookup(DateTime baseDate, Annotations.TimeColorer timeColorer, UtilFs.Collections.TypedIndexArray<int> actRemFinishes, UtilFs.Collections.TypedIndexArray<Types.ActivityParameters> activities) {
                this.baseDate = baseDate;
                this.timeColorer = timeColorer;
                this.actRemFinishes = actRemFinishes;
                this.activities = activities;
            }

            public override Color Invoke(int actId) {
                Types.ActivityParameters activity = activities.rawArrayUnsafe[actId];
                int finish = activity.actualFinish < int.MaxValue ? activity.actualFinish : actRemFinishes.rawArrayUnsafe[actId];
                if (finish < 0) {
                    return Helpers.Colors.gray;
                }
                return timeColorer.GetColor(baseDate.AddMinutes(finish));
            }
        }

        /// <summary>
        /// A predicate that is true for any colour not equal to the captured firstColor, compared
        /// with F# generic structural equality.
        /// </summary>
        [Serializable]
        internal sealed class DiffersFromColor : FSharpFunc<Color, bool> {
            public Color firstColor;

            internal DiffersFromColor(Color firstColor) {
                this.firstColor = firstColor;
            }

            public override bool Invoke(Color color) {
                return !color.Equals(firstColor, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Adapts an activity-id colour lookup to chain links by passing the link's ActivityId
        /// through, so any of the lookups above can colour chain links.
        /// </summary>
        [Serializable]
        internal sealed class ChainLinkColorLookup : FSharpFunc<Trees.ChainLink, Color> {
            public FSharpFunc<int, Color> colorSetIdLookup;

            internal ChainLinkColorLookup(FSharpFunc<int, Color> colorSetIdLookup) {
                this.colorSetIdLookup = colorSetIdLookup;
            }

            public override Color Invoke(Trees.ChainLink chainLink) {
                return colorSetIdLookup.Invoke(chainLink.ActivityId);
            }
        }

        /// <summary>
        /// Applies a structure change batch to render state through ApplyStructureChangeBatch.
        /// Arrays and dictionaries are reference types, so this function works on the very
        /// instances it was built with, and other holders of them see the same objects.
        /// </summary>
        [Serializable]
        internal sealed class ApplyStructureChanges : FSharpFunc<ScheduleStructure.StructureChangeBatch, Unit> {
            public VertexData[] vertices;
            public EdgeStyle[] edgeStyles;
            public bool[] edgeVisibility;
            public Dictionary<int, Trees.ActivityGeometry> actGeoLookup;
            public Dictionary<int, Trees.RelationshipGeometry> relGeoLookup;

            internal ApplyStructureChanges(VertexData[] vertices, EdgeStyle[] edgeStyles, bool[] edgeVisibility, Dictionary<int, Trees.ActivityGeometry> actGeoLookup, Dictionary<int, Trees.RelationshipGeometry> relGeoLookup) {
                this.vertices = vertices;
                this.edgeStyles = edgeStyles;
                this.edgeVisibility = edgeVisibility;
                this.actGeoLookup = actGeoLookup;
                this.relGeoLookup = relGeoLookup;
            }

            public override Unit Invoke(ScheduleStructure.StructureChangeBatch batch) {
                // The batch goes last, after all the captured render collections.
                ApplyStructureChangeBatch(vertices, edgeStyles, edgeVisibility, actGeoLookup, relGeoLookup, batch);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds a node pointer for a node of the next partitioned dataset: its timeline, the
        /// node's key, and the fixed data date as the instant.
        /// </summary>
        [Serializable]
        internal sealed class NodePtrAtDataDate : FSharpFunc<TimelineNode, TimelineNodePtr> {
            public DelayCalculation.PartitionedDataset nextPartitionedDataset;
            public int dataDate;

            internal NodePtrAtDataDate(DelayCalculation.PartitionedDataset nextPartitionedDataset, int dataDate) {
                this.nextPartitionedDataset = nextPartitionedDataset;
                this.dataDate = dataDate;
            }

            public override TimelineNodePtr Invoke(TimelineNode newNode) {
                return new TimelineNodePtr(nextPartitionedDataset.timeline, newNode.key, dataDate);
            }
        }

        /// <summary>
        /// Looks up, under a revision root node, the group node of the captured revision kind; the
        /// result is an option, so a root without such a group yields whatever none value
        /// getScheduleRevisionGroupNodeOfKind returns.
        /// </summary>
        [Serializable]
        internal sealed class RevisionGroupNodeOfKind : FSharpFunc<TimelineNode, FSharpValueOption<TimelineNode>> {
            public SyntheticEventKind revisionKind;

            internal RevisionGroupNodeOfKind(SyntheticEventKind revisionKind) {
                this.revisionKind = revisionKind;
            }

            public override FSharpValueOption<TimelineNode> Invoke(TimelineNode revisionRootNode) {
                return TimelineModule.getScheduleRevisionGroupNodeOfKind(revisionKind, revisionRootNode);
            }
        }

        /// <summary>
        /// True only for TimelineInstant nodes whose instant equals the captured one; nodes of any
        /// other type do not match.
        /// </summary>
        [Serializable]
        internal sealed class MatchesTimelineInstant : FSharpFunc<TimelineNode, bool> {
            public TimelineInstantProps props;

            internal MatchesTimelineInstant(TimelineInstantProps props) {
                this.props = props;
            }

            public override bool Invoke(TimelineNode node) {
                if (node.nodeType is TimelineNodeType.TimelineInstant instant) {
                    return props.instant == instant.item.instant;
                }
                return false;
            }
        }

        /// <summary>
        /// A node matches the previous partition only when both its start and finish instants are
        /// equal to the partition's. The finish is compared only after the start matches.
        /// </summary>
        [Serializable]
        internal sealed class MatchesPartition : FSharpFunc<TimelineNode, bool> {
            public SimulationEventPartition prevPartition;

            internal MatchesPartition(SimulationEventPartition prevPartition) {
                this.prevPartition = prevPartition;
            }

            public override bool Invoke(TimelineNode node) {
                if (prevPartition.startInstant == TimelineModule.getStartInstant(node)) {
                    return prevPartition.finishInstant == TimelineModule.getFinishInstant(node);
                }
                return false;
            }
        }

        /// <summary>
        /// Compares the detail of the first simulation event in an engine-event node's partition,
        /// looked up in the next dataset's event table, with the captured detail, using structural
        /// equality.
        /// </summary>
        [Serializable]
        internal sealed class MatchesEngineEventDetail : FSharpFunc<TimelineNode, bool> {
            public Simulation.SimulationEventDetail matchValue;
            public UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> nextSimEvts;

            internal MatchesEngineEventDetail(Simulation.SimulationEventDetail matchValue, UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> nextSimEvts) {
                this.matchValue = matchValue;
                this.nextSimEvts = nextSimEvts;
            }

            public override bool Invoke(TimelineNode node) {
                if (node.nodeType is TimelineNodeType.EngineEvent engineEvent) {
                    // firstEventIndex indexes nextSimEvts, so the node must come from the timeline
                    // built on that same event table.
                    int eventId = engineEvent.item.partition.firstEventIndex;
                    return nextSimEvts.rawArrayUnsafe[eventId].detail.Equals(matchValue, LanguagePrimitives.GenericEqualityComparer);
                }
                // Callers must pass only EngineEvent nodes; any other node type throws here
                // instead of returning false.
                throw new Exception("impossible");
            }
        }

        /// <summary>
        /// Like NodePtrAtDataDate, but it keeps the instant of the previously selected pointer, so
        /// a reselected node keeps its old position in time inside the new timeline.
        /// </summary>
        [Serializable]
        internal sealed class NodePtrAtPrevDataDate : FSharpFunc<TimelineNode, TimelineNodePtr> {
            public DelayCalculation.PartitionedDataset nextPartitionedDataset;
            public TimelineNodePtr prevSelectedNodePtr;

            internal NodePtrAtPrevDataDate(DelayCalculation.PartitionedDataset nextPartitionedDataset, TimelineNodePtr prevSelectedNodePtr) {
                this.nextPartitionedDataset = nextPartitionedDataset;
                this.prevSelectedNodePtr = prevSelectedNodePtr;
            }

            public override TimelineNodePtr Invoke(TimelineNode newNode) {
                return new TimelineNodePtr(nextPartitionedDataset.timeline, newNode.key, prevSelectedNodePtr.instant);
            }
        }

        /// <summary>
        /// Gives focus to the application's main window. It is a plain class whose Invoke method
        /// can be bound to a delegate, not an F# function.
        /// </summary>
        [Serializable]
        internal sealed class FocusMainWindow {
            public Types.ApplicationContext appCtx;

            public FocusMainWindow(Types.ApplicationContext appCtx) {
                this.appCtx = appCtx;
            }

            internal void Invoke() {
                appCtx.mainWindow.Focus();
            }
        }

        /// <summary>
        /// Pushes a calculation progress report into the captured model's progress view model. The
        /// model instance is the one captured at construction, not a later copy.
        /// </summary>
        [Serializable]
        internal sealed class ReportProgress {
            public Model model;

            public ReportProgress(Model model) {
                this.model = model;
            }

            internal void Invoke(DelayCalculation.CalculationProgress progress) {
                model.calculationProgressVM.Update(progress);
            }
        }

        /// <summary>
        /// Deferred partitioning: no work starts until Invoke is called with unit. Each call starts
        /// a new partitioning task with the captured context, dataset, cache and progress sink, and
        /// wraps that task as an F# Async.
        /// </summary>
        [Serializable]
        internal sealed class PartitionDatasetTask : FSharpFunc<Unit, FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>>> {
            public Types.ApplicationContext appCtx;
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;
            public Progress<DelayCalculation.CalculationProgress> progress;

            internal PartitionDatasetTask(Types.ApplicationContext appCtx, Model model, DelayCalculation.LoadedDataset loadedDataset, DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache, Progress<DelayCalculation.CalculationProgress> progress) {
                this.appCtx = appCtx;
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.inputsOutputsCache = inputsOutputsCache;
                this.progress = progress;
            }

            public override FSharpAsync<Types.Cancellable<DelayCalculation.PartitionedDataset>> Invoke(Unit x) {
                return FSharpAsync.AwaitTask(startPartitioningTask(appCtx, model, loadedDataset, inputsOutputsCache, progress, x));
            }
        }

        /// <summary>
        /// Turns the outcome of partitioning into a message: a cancelled result restores the
        /// previous title, and a completed one initialises the dataset with its load time, name,
        /// cache and partitioned data.
        /// </summary>
        [Serializable]
        internal sealed class PartitionedToMsg : FSharpFunc<Types.Cancellable<DelayCalculation.PartitionedDataset>, Msg> {
            public Model model;
            public DelayCalculation.LoadedDataset loadedDataset;
            public string datasetName;
            public DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache;

            internal PartitionedToMsg(Model model, DelayCalculation.LoadedDataset loadedDataset, string datasetName, DelayCalculation.ScheduleInputsOutputsCache inputsOutputsCache) {
                this.model = model;
                this.loadedDataset = loadedDataset;
                this.datasetName = datasetName;
                this.inputsOutputsCache = inputsOutputsCache;
            }

            public override Msg Invoke(Types.Cancellable<DelayCalculation.PartitionedDataset> partitioned) {
                if (partitioned.IsCanceled) {
                    // The title to restore is read from the model captured when this closure was
                    // built, which is the title shown before processing began.
                    return Msg.NewCancelDatasetProcessing(RestorationStep.NewRestorePrevTitle(model.title));
                }
                // The cast assumes Complete is the only case other than cancelled; any other case
                // would throw InvalidCastException.
                var complete = (Types.Cancellable<DelayCalculation.PartitionedDataset>.Complete)partitioned;
                return Msg.NewDatasetInitialized(loadedDataset.time, datasetName, inputsOutputsCache, complete.Item);
            }
        }

        /// <summary>
        /// Wraps any exception into an ErrorOccurred message; a single shared instance serves every
        /// call.
        /// </summary>
        [Serializable]
        internal sealed class ErrorToMsg : FSharpFunc<Exception, Msg> {
            internal ErrorToMsg() {
            }

            public override Msg Invoke(Exception arg0) {
                return Msg.NewErrorOccurred(arg0);
            }

            internal static readonly ErrorToMsg Instance = new ErrorToMsg();
        }

        [Serializable]
        internal sealed class FormatStep2 : FSharpFunc<string, string> {
            public FSharpFunc<string, string> next;

            internal FormatStep2(FSharpFunc<string, string> next) {
                this.next = next;
            }

            public override string Invoke(string arg20) {
                return next.Invoke(arg20);
            }
        }

        /// <summary>
        /// First stage: it applies the captured format function to the first argument and returns a
        /// FormatStep2 waiting for the second. For example, calling it with "a" and then "b" gives
        /// format("a")("b").
        /// </summary>
        [Serializable]
        internal sealed class FormatStep1 : FSharpFunc<string, FSharpFunc<string, string>> {
            public FSharpFunc<string, FSharpFunc<string, string>> format;

            internal FormatStep1(FSharpFunc<string, FSharpFunc<string, string>> format) {
                this.format = format;
            }

            public override FSharpFunc<string, string> Invoke(string arg10) {
                FSharpFunc<string, string> next = format.Invoke(arg10);
                return new FormatStep2(next);
            }
        }

        /// <summary>
        /// Lifts a dataset-management child message into the program's Msg by wrapping it in the
        /// DatasetManagement case; a single shared instance is used.
        /// </summary>
        [Serializable]
        internal sealed class DatasetManagementToMsg : FSharpFunc<DatasetManagement.Msg, Msg> {
            internal DatasetManagementToMsg() {
            }

            public override Msg Invoke(DatasetManagement.Msg arg0) {
                return Msg.NewDatasetManagement(arg0);
            }

            internal static readonly DatasetManagementToMsg Instance = new DatasetManagementToMsg();
        }

        /// <summary>
        /// Update step for selecting a timeline node within the current simulation model. It
        /// returns a new Model holding the updated simulation model and an empty command list.
        /// </summary>
        [Serializable]
        internal sealed class SelectTimelineNodeInDataset : FSharpFunc<Annotations.SimulationModel, Tuple<Model, Cmd>> {
            public Model model;
            public TimelineSelection props;

            internal SelectTimelineNodeInDataset(Model model, TimelineSelection props) {
                this.model = model;
                this.props = props;
            }

            public override Tuple<Model, Cmd> Invoke(Annotations.SimulationModel dataset) {
                Annotations.SimulationModel updated;
                // No selection means a reset: the list box is cleared, and the timeline state is
                // rebuilt with no node pointer, DateTime.MinValue for both dates, the existing
                // revision sort keys and default node details.
                if (props.IsNone) {
                    // This call changes the shared list box object straight away, before the new
                    // model exists, so it takes effect even though the old model is discarded.
                    model.timelineListBox.Select(null, Controls.SuperListBoxSelectionOffsetMode.None);
                    Annotations.NetworkViewState network = dataset.networkView;
                    // Only the timeline state and the annotations inside the network view change.
                    // The annotation pages are emptied and the selected page index is set to -1,
                    // while the show flag, set id and per-node page cache are kept.
                    updated = new Annotations.SimulationModel(
                        dataset.name,
                        dataset.simulationSettings,
                        dataset.unifiedSchedule,
                        dataset.partitioned,
                        new Annotations.TimelineState(FSharpValueOption<TimelineNodePtr>.ValueNone, DateTime.MinValue, DateTime.MinValue, dataset.timelineState.revisionSortKeys, Annotations.TimelineNodeDetailsModule.defaultValue),
                        dataset.scheduleCache,
                        dataset.reportView,
                        new Annotations.NetworkViewState(
                            network.isLegendPaneExpanded,
                            network.colorsMode,
                            network.labelsMode,
                            network.showNearCritical,
                            network.nearCriticalThreshold,
                            network.nearCriticalThresholdMax,
                            new Annotations.AnnotationState(network.annotations.show, network.annotations.setId, new AnnotationPage[0], -1, network.annotations.cachedSelectedPageByTimelineNode),
                            network.renderInputs,
                            network.singleActCodeAndNameLabels,
                            network.chainCodeOnlyLabelCache,
                            network.chainCodeAndNameLabelCache),
                        dataset.ganttView,
                        dataset.scheduleElementViews,
                        dataset.activityFind);
                } else {
                    // A selected node is handled by ApplyTimelineSelection with the current model,
                    // the selection and the dataset.
                    updated = ApplyTimelineSelection(model, props, dataset, null);
                }
                // Every other Model field is copied unchanged; the updated simulation model is
                // stored as ValueSome and no command is issued.
                return new Tuple<Model, Cmd>(
                    new Model(model.title, model.processingDisplay, FSharpValueOption<Annotations.SimulationModel>.NewValueSome(updated), model.timelineListBox, model.reportTableOfContentsListBox, model.screen, model.isNetworkScreenEnabled, model.openProjectModel, model.isShuttingDown, model.cancellationSessionManager, model.calculationProgressVM),
                    Cmd.Empty);
            }
        }

        [Serializable]
        internal sealed partial class SelectSectionInDataset : FSharpFunc<Annotations.SimulationModel, Tuple<Model, Cmd>> {
            /// <summary>
            /// Captures the model and the id of the section to select, for a function over the
            /// current simulation model that returns a new model and commands.
            /// </summary>
            public Model model;
            public int sectionId;

            internal SelectSectionInDataset(Model model, int sectionId) {
                this.model = model;
                this.sectionId = sectionId;
            }
        }
    }
}
