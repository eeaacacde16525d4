/*
 * Binds the timeline, the Gantt chart and navigation between views to the UI, each function taking
 * the model and the simulation annotations. Getters hand over timeline and Gantt state from the
 * annotations. Command handlers check the parameter type and return NoOp or ValueNone when it does
 * not match. Activity navigation depends on the current screen, and Gantt-to-network jumps
 * translate a row into an activity id through the Gantt render inputs. Selecting the next timeline
 * node scrolls the list box held on the model as a side effect.
 */
using Controls;
using Da.Shared;
using Elmish.WPF;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;

namespace Da
{
    public static partial class Program
    {
        /// <summary>
        /// Selects the next timeline node, scrolling the timeline list to the bottom when no more than one follows.
        /// </summary>
        public static Msg selectNextTimelineNode(Model model, Annotations.SimulationModel annotations) {
            // Asks getTwoNextNodes for the nodes after the current selection in the list box.
            FSharpValueOption<TimelineNode[]> nextNodes = getTwoNextNodes(model.timelineListBox, annotations);
            if (nextNodes.IsSome && nextNodes.Item.Length > 0) {
                // With exactly one node left, that node is the last, so the list is scrolled to
                // the bottom before it is selected.
                if (nextNodes.Item.Length == 1) {
                    model.timelineListBox.ScrollToBottom();
                }
                // Selects the first returned node by key, with no value for the first tuple item,
                // and keeps it visible.
                return Msg.NewSelectTimelineNode(
                    FSharpValueOption<ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>>.NewValueSome(
                        new ValueTuple<FSharpValueOption<int>, int, SuperListBoxSelectionOffsetMode>(
                            FSharpValueOption<int>.ValueNone,
                            nextNodes.Item[0].key,
                            SuperListBoxSelectionOffsetMode.KeepVisible)));
            }
            // When nothing follows (ValueNone or an empty array), the list still scrolls to the
            // bottom and no message is sent.
            model.timelineListBox.ScrollToBottom();
            return Msg.NoOp;
        }

        public static TimelineModule.RevisionSortKeys revisionSortKeys(Model model, Annotations.SimulationModel annotations) {
            return annotations.timelineState.revisionSortKeys;
        }

        public static FSharpList<Binding<Tuple<Tuple<Model, Annotations.SimulationModel>, TimelineModule.RevisionSortKeys>, Msg>> modelRevisionSortKeyBindings() {
            // Instantiates the generic sort key bindings for this Model and annotations type.
            return revisionSortKeyBindings<Model, Annotations.SimulationModel>();
        }

        public static GeometryCalloutData calloutData(Model model, Annotations.SimulationModel annotations) {
            FSharpValueOption<GeometryCalloutData> callout = annotations.timelineState.details.CalloutData;
            // A missing callout yields the shared empty callout instead of no value.
            if (callout.IsNone) {
                return GeometryCalloutDataModule.empty;
            }
            return callout.Item;
        }

        public static ITimelineNodeDetails timelineNodeDetails(Model model, Annotations.SimulationModel annotations) {
            return annotations.timelineState.details;
        }

        /// <summary>
        /// Goes to the given activity in the Gantt chart, or marks it as the activity to find, depending on the view mode.
        /// </summary>
        public static Msg goToActivity(object param, Model model, Annotations.SimulationModel annotations) {
            if (!(param is FSharpValueOption<int>)) {
                return Msg.NoOp;
            }
            FSharpValueOption<int> actId = (FSharpValueOption<int>)param;
            if (actId.IsNone) {
                return Msg.NoOp;
            }
            int id = actId.Item;
            // Screen tags 2 and 3 mark the activity to find through its element handle; every
            // other screen jumps to it in the Gantt chart.
            switch (model.screen.Tag) {
                case 2:
                case 3:
                    return Msg.NewSetActivityToFind(FSharpValueOption<ElementHandle>.NewValueSome(
                        annotations.scheduleElementViews.activityViews.GetActivityElementHandle(FSharpValueOption<int>.NewValueSome(id))));
                default:
                    return Msg.NewGoToGanttActivity(FSharpValueOption<int>.NewValueSome(id));
            }
        }

        public static GanttRenderInputs ganttRenderInputs(Model model, Annotations.SimulationModel annotations) {
            return annotations.ganttView.renderInputs;
        }

        /// <summary>
        /// Goes from a Gantt bar (its row) to the matching network activity; a row past the bars maps to no activity.
        /// </summary>
        public static FSharpValueOption<Msg> goToNetworkActivity(object param, Model model, Annotations.SimulationModel annotations) {
            if (param is int row && model.processingDisplay.Equals(ProcessingDisplay.NoProcessing)) {
                FSharpValueOption<int> actId;
                // ActivityIds holds one id per bar row, so a row at or past its length has no
                // activity and sends a ValueNone id.
                if (row >= annotations.ganttView.renderInputs.ActivityIds.Length) {
                    actId = FSharpValueOption<int>.ValueNone;
                } else {
                    actId = FSharpValueOption<int>.NewValueSome(annotations.ganttView.renderInputs.ActivityIds[row]);
                }
                return FSharpValueOption<Msg>.NewValueSome(Msg.NewGoToNetworkActivity(actId));
            }
            return FSharpValueOption<Msg>.ValueNone;
        }

        public static Msg setCurrentInstant(object param, Model model, Annotations.SimulationModel annotations) {
            // Any other parameter type gives NoOp; a matching one goes on, unchanged, to
            // onSetCurrentInstant.
            if (!(param is SetCurrentInstantParameter)) {
                return Msg.NoOp;
            }
            return onSetCurrentInstant(param, annotations, null);
        }
    }
}
