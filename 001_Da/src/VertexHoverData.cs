/*
 * Builds the hover data for a network-diagram vertex at the timeline's selected node. forNode
 * resolves the selected event and lays out that period's geometry. It then maps the vertex to its
 * activity and acquires schedule inputs and outputs for the event inside a using block.
 * getHighlightData chooses glow and edge styles from float and passes them to
 * getActivityViewModel, which computes dates, float and the labels of the current colouring mode.
 * The predecessor and successor lists keep only relationships flagged as existing in the period's
 * "before" diff whose far activity is drawn and not aggregating. Each kept relationship is paired
 * with its tree or non-tree edge id.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public static class VertexHoverData
        {
            internal static ActivityViewModel emptyActivityViewModel => StartupCode.Annotations.emptyActivityViewModel;

            /// <summary>
            /// Returned when no timeline node is selected or the vertex index is out of range.
            /// </summary>
            public static Shared.VertexHoverData empty => StartupCode.Annotations.emptyVertexHoverData;

            /// <summary>The drawn predecessors of an activity with the edge of each existing predecessor relationship.</summary>
            internal static void addPositivePredecessorIdPairs(Types.UnifiedNetwork network, Trees.NetworkGeometry geometry, UtilFs.Collections.TypedIndexArray<bool> links, int actId, List<VertexEdgeIdPair> predecessorIdPairs)
            {
                // The handle gives an offset and count selecting this activity's slice of cwj;
                // each entry's predActId is read as a predecessor.
                var handle = network.cwm.rawArrayUnsafe[actId];
                for (int i = 0; i < handle.count; i++)
                {
                    var rel = network.cwj.rawArrayUnsafe[handle.offset + i];
                    // A relationship is kept only if its id is flagged in links, its predecessor
                    // has geometry in this period, and that predecessor's vertex is not
                    // aggregating; e.g. a predecessor folded into an aggregating vertex is
                    // skipped.
                    if (links.rawArrayUnsafe[rel.id] && geometry.activities.TryGetValue(rel.predActId, out var pred)
                        && geometry.rendering.VertexData[pred.vertexIndex].style != VertexStyle.Aggregating)
                    {
                        // The edge id may be null when the relationship has no geometry of a known
                        // kind, yet the pair is still added.
                        predecessorIdPairs.Add(new VertexEdgeIdPair(pred.vertexIndex, edgeIdOf(geometry, rel.id)));
                    }
                }
            }

            /// <summary>Adds the drawn successor across a relationship (by id) that exists.</summary>
            internal static FSharpFunc<int, Unit> positiveSuccessorIdPairsFold(Types.UnifiedNetwork network, Trees.NetworkGeometry geometry, UtilFs.Collections.TypedIndexArray<bool> links, List<VertexEdgeIdPair> successorIdPairs)
            {
                // Returns a closure that appends to the caller's list, so the same list gathers
                // every successor across repeated calls; here the relationship record is looked up
                // by id in cwi.
                return FuncConvert.FromAction<int>(relId =>
                {
                    var rel = network.cwi.rawArrayUnsafe[relId];
                    if (links.rawArrayUnsafe[relId] && geometry.activities.TryGetValue(rel.succActId, out var succ)
                        && geometry.rendering.VertexData[succ.vertexIndex].style != VertexStyle.Aggregating)
                    {
                        successorIdPairs.Add(new VertexEdgeIdPair(succ.vertexIndex, edgeIdOf(geometry, relId)));
                    }
                });
            }

            /// <summary>
            /// Yields the tree-edge id or the non-tree-edge id of a relationship, and null when it
            /// has no geometry or another geometry kind.
            /// </summary>
            internal static int? edgeIdOf(Trees.NetworkGeometry geometry, int relId)
            {
                if (!geometry.relationships.TryGetValue(relId, out var relGeometry))
                    return null;
                if (relGeometry is Trees.RelationshipGeometry.TreeEdge treeEdge)
                    return treeEdge._treeEdgeId;
                if (relGeometry is Trees.RelationshipGeometry.NonTreeEdge nonTreeEdge)
                    return nonTreeEdge._nonTreeEdgeId;
                return null;
            }

            /// <summary>
            /// The hover data of a network vertex at the selected timeline instant: the activity of the
            /// vertex (a chain's first activity) with its dates, float and the label of the current colouring.
            /// </summary>
            public static Shared.VertexHoverData forNode(SimulationModel m, int vertexId)
            {
                var selected = m.timelineState.selectedNode;
                if (selected.IsNone)
                    return empty;
                // The event pointer's periodId selects both the layout and the
                // relationship-existence flags used below.
                var eventPtr = TimelineModule.convertToEventPtr(selected.Item);
                var geometry = Trees.layoutPeriod(m.networkView.renderInputs.Id, m.partitioned, eventPtr.periodId);
                // Vertex ids outside the laid-out range give empty data instead of an index error.
                if (vertexId < 0 || vertexId >= geometry.vertexActivities.Length)
                    return empty;
                int actId = geometry.vertexActivities[vertexId];
                // All use of the acquired outputs, including building the view model, happens
                // inside this block before they are disposed.
                using (var inputsOutputs = DelayCalculation.acquireEventInputsAndOutputs(m.scheduleCache, eventPtr, m.partitioned, m.simulationSettings.target, null))
                {
                    var outputs = inputsOutputs.outputs;
                    // ValueNone as the chain edge makes the predecessor edge style NoOverlay.
                    var vm = getHighlightData(m, inputsOutputs.inputs, outputs, outputs.criticalSet.criticalSetRelIds, actId, FSharpValueOption<int>.ValueNone);
                    var network = m.unifiedSchedule.cwu;
                    // Flags indexed by relationship id, taken from the period's state before its
                    // diff is applied.
                    var links = m.partitioned.customized.diffs.rawArrayUnsafe[eventPtr.periodId].before.relationshipExists;
                    var predecessors = new List<VertexEdgeIdPair>();
                    addPositivePredecessorIdPairs(network, geometry, links, actId, predecessors);
                    var successors = new List<VertexEdgeIdPair>();
                    var addSuccessor = positiveSuccessorIdPairsFold(network, geometry, links, successors);
                    // The cwn handle selects a slice of cwk whose entries' ids are fed one by one
                    // to the successor closure.
                    var handle = network.cwn.rawArrayUnsafe[actId];
                    for (int i = 0; i < handle.count; i++)
                        addSuccessor.Invoke(network.cwk[handle.offset + i].id);
                    return new Shared.VertexHoverData(VertexViewModel.NewActivityViewModel(vm), predecessors, successors);
                }
            }

            /// <summary>
            /// Schedule times are minute offsets from the base date. An unrecorded actual start or
            /// finish is int.MaxValue, and DateTime.MaxValue marks the date a milestone does not
            /// have.
            /// </summary>
            internal static ActivityViewModel getActivityViewModel(SimulationModel model, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, Types.ScheduleCalculationOutputs outputs, OverlayNodeGlowStyle glowStyle, OverlayEdgeStyle predEdgeStyle, int actId)
            {
                DateTime baseDate = model.unifiedSchedule.cwt;
                var views = model.scheduleElementViews;
                var actP = inputs.activities.rawArrayUnsafe[actId];
                var actRemStarts = outputs.forwardPass.actRemStarts;
                var actRemFinishes = outputs.forwardPass.actRemFinishes;
                var totalStarts = outputs.backwardPass.actStartTotalFloats;
                var totalFinishes = outputs.backwardPass.actFinishTotalFloats;

                DateTime totalStart;
                // Finish milestones have no start; otherwise a recorded actual start wins over the
                // forward-pass remaining start, e.g. actualStart 90 gives base date plus 1h30.
                if (actP.ActivityType == Primavera.ActivityType.FinishMilestone)
                    totalStart = DateTime.MaxValue;
                else if (actP.actualStart < int.MaxValue)
                    totalStart = baseDate.AddMinutes(actP.actualStart);
                else
                    totalStart = baseDate.AddMinutes(actRemStarts.rawArrayUnsafe[actId]);

                DateTime totalFinish;
                // Mirrors the start logic: start milestones have no finish, and an actual finish
                // wins over the forward-pass remaining finish.
                if (actP.ActivityType == Primavera.ActivityType.StartMilestone)
                    totalFinish = DateTime.MaxValue;
                else if (actP.actualFinish < int.MaxValue)
                    totalFinish = baseDate.AddMinutes(actP.actualFinish);
                else
                    totalFinish = baseDate.AddMinutes(actRemFinishes.rawArrayUnsafe[actId]);

                int minimumTotalFloat;
                // Once started, only finish float counts; otherwise the smaller is taken, e.g.
                // start float 5 and finish float 3 give 3.
                if (actP.actualStart < int.MaxValue) // if actual start exists
                {
                    minimumTotalFloat = totalFinishes.rawArrayUnsafe[actId];
                }
                else
                {
                    int totalStartRem = totalStarts.rawArrayUnsafe[actId];
                    int totalFinishRem = totalFinishes.rawArrayUnsafe[actId];
                    minimumTotalFloat = totalStartRem < totalFinishRem ? totalStartRem : totalFinishRem;
                }

                bool isActualStart = actP.actualStart < int.MaxValue;
                bool isActualFinish = actP.actualFinish < int.MaxValue;

                (Color, string, string, string, string, string) activityColorAndLabels;
                switch (model.networkView.colorsMode.Tag)
                {
                    case ColorsMode.Tags.WbsColors:
                    {
                        // The activity's WBS node index selects its view; the code becomes the
                        // label and the name the tooltip.
                        var wbsNode = views.wbsNodeViews.rawArrayUnsafe[inputs.activityWbsNodes.rawArrayUnsafe[actId]];
                        activityColorAndLabels = (wbsNode.Style.color, wbsNode.Data.Code, wbsNode.Data.Name, "", "", "");
                        break;
                    }
                    case ColorsMode.Tags.CalendarColors:
                    {
                        // The activity's calendar id maps to a calendar version, whose id selects
                        // the calendar view.
                        var calView = views.calendarViews.rawArrayUnsafe[inputs.calendarVersions.rawArrayUnsafe[actP.calendarId].id];
                        activityColorAndLabels = (calView.color, "", "", calView.calendar.calName, "", "");
                        break;
                    }
                    case ColorsMode.Tags.ConstraintColors:
                        activityColorAndLabels = getConstraintColorAndLabel(inputs, actId);
                        break;
                    case ColorsMode.Tags.StartDateColors:
                        activityColorAndLabels = (views.timeColorer.GetColor(totalStart), "", "", "", views.timeColorer.GetLabel(totalStart), "");
                        break;
                    case ColorsMode.Tags.FinishDateColors:
                        activityColorAndLabels = (views.timeColorer.GetColor(totalFinish), "", "", "", views.timeColorer.GetLabel(totalFinish), "");
                        break;
                    default:
                        // Any other colouring mode shows gray with no labels.
                        activityColorAndLabels = (Helpers.Colors.gray, "", "", "", "", "");
                        break;
                }

                var (labelTblockColor, actLabel, actTooltip, txtCalTxt, dateRankLabel, totalFloatLabel) = activityColorAndLabels;

                var activityToFind = model.activityFind.activity;
                // Highlighted only when a find is active, has an activity id, and that id equals
                // this activity.
                bool isHighlighted =
                    activityToFind.IsSome
                    && activityToFind.Value.activityId.IsSome
                    && model.activityFind.isActive
                    && actId == activityToFind.Value.activityId.Value;

                var displayID = FSharpValueOption<int>.NewValueSome(actId);
                string actDisplayID = model.unifiedSchedule.cwu.cwo.rawArrayUnsafe[actId];
                // The full WBS code comes from the node the activity's WBS index points to.
                string wbsCode = model.unifiedSchedule.cww.nodes.rawArrayUnsafe[inputs.activityWbsNodes.rawArrayUnsafe[actId]].fullCode;

                var vm =
                    new ActivityViewModel(
                        displayID,
                        actDisplayID,
                        wbsCode,
                        labelTblockColor,
                        actLabel,
                        actTooltip,
                        txtCalTxt,
                        string.IsNullOrEmpty(totalFloatLabel) ? dateRankLabel : totalFloatLabel,
                        totalStart,
                        totalFinish,
                        isActualStart && totalStart != DateTime.MaxValue,
                        isActualFinish && totalFinish != DateTime.MaxValue,
                        minimumTotalFloat,
                        actP.remainingDuration,
                        glowStyle,
                        predEdgeStyle,
                        isHighlighted
                    );
                return vm;
            }

            /// <summary>
            /// Derives node glow from the activity's float and the predecessor edge style from
            /// chainEdge, then delegates the rest to getActivityViewModel.
            /// </summary>
            internal static ActivityViewModel getHighlightData(SimulationModel model, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, Types.ScheduleCalculationOutputs outputs, HashSet<int> criticalSetRelIds, int chainActId, FSharpValueOption<int> chainEdge)
            {
                var actP = inputs.activities.rawArrayUnsafe[chainActId];
                var scheduleTotalStarts = outputs.backwardPass.actStartTotalFloats;
                var scheduleTotalFinishes = outputs.backwardPass.actFinishTotalFloats;

                int minimumTotalFloat;
                // Same float rule as getActivityViewModel: started activities use finish float
                // only.
                if (actP.actualStart < int.MaxValue)
                {
                    minimumTotalFloat = scheduleTotalFinishes.rawArrayUnsafe[chainActId];
                }
                else
                {
                    int totalStartRem = scheduleTotalStarts.rawArrayUnsafe[chainActId];
                    int totalFinishRem = scheduleTotalFinishes.rawArrayUnsafe[chainActId];
                    minimumTotalFloat = totalStartRem < totalFinishRem ? totalStartRem : totalFinishRem;
                }
                // A finished activity gets int.MaxValue float, which always falls through to
                // NoGlow.
                int totalFloat = actP.actualFinish < int.MaxValue ? int.MaxValue : minimumTotalFloat;
                int nearCriticalMax = model.partitioned.simulated.simulationParameters.nearCriticalMax;

                OverlayNodeGlowStyle glowStyle;
                // With nearCriticalMax 10: float 0 or less gives ShowBiasedMinimum, 7 gives
                // ShowCriticalTotalGlow only if near-critical display is on, and 12 gives NoGlow.
                if (totalFloat <= 0)
                    glowStyle = OverlayNodeGlowStyle.ShowBiasedMinimum;
                else if (model.networkView.showNearCritical && totalFloat <= nearCriticalMax)
                    glowStyle = OverlayNodeGlowStyle.ShowCriticalTotalGlow;
                else
                    glowStyle = OverlayNodeGlowStyle.NoGlow;

                OverlayEdgeStyle predRelationshipEdgeStyle;
                // getEdgeStyle reads the edge's value, so it is only called when an edge is
                // present.
                if (chainEdge.IsNone)
                    predRelationshipEdgeStyle = OverlayEdgeStyle.NoOverlay;
                else
                    predRelationshipEdgeStyle = getEdgeStyle(model, outputs.backwardPass.relSuccBiasedFloat, outputs.forwardPass.relDrivingDateIsActive, criticalSetRelIds, chainEdge);

                return getActivityViewModel(model, inputs, outputs, glowStyle, predRelationshipEdgeStyle, chainActId);
            }

            /// <summary>
            /// Fills only the colour and the last label slot of the six-slot tuple, leaving the
            /// other labels empty.
            /// </summary>
            internal static (Color, string, string, string, string, string) getConstraintColorAndLabel(Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, int actId)
            {
                string lateDateLabel(Primavera.LateDateConstraint late)
                {
                    // Any late constraint that is not FinishOnOrBefore is treated as
                    // StartOnOrBefore.
                    if (late is Primavera.LateDateConstraint.FinishOnOrBefore finishOnOrBefore)
                        return $"Finish On Or Before {Shared.Helpers.getNiceDateTimeStringWithYear(finishOnOrBefore.Item)}";
                    var startOnOrBefore = (Primavera.LateDateConstraint.StartOnOrBefore)late;
                    return $"Start On Or Before {Shared.Helpers.getNiceDateTimeStringWithYear(startOnOrBefore.Item)}";
                }

                (Color, string) earlyDateColorAndLabel(Primavera.EarlyDateConstraint early, FSharpValueOption<Primavera.LateDateConstraint> someLate)
                {
                    // When both kinds exist, the early constraint picks the colour and the late
                    // one is appended, e.g. "Start On Or After <date> (and Finish On Or Before
                    // <date>)".
                    string andLate = someLate.IsSome ? $" (and {lateDateLabel(someLate.Value)})" : "";
                    if (early is Primavera.EarlyDateConstraint.FinishOnOrAfter finishOnOrAfter)
                        return (ActivityConstraintColors.finishOnOrAfter, $"Finish On Or After {Shared.Helpers.getNiceDateTimeStringWithYear(finishOnOrAfter.Item)}{andLate}");
                    var startOnOrAfter = (Primavera.EarlyDateConstraint.StartOnOrAfter)early;
                    return (ActivityConstraintColors.startOnOrAfter, $"Start On Or After {Shared.Helpers.getNiceDateTimeStringWithYear(startOnOrAfter.Item)}{andLate}");
                }

                // One constraint value per activity, indexed by activity id.
                var cons = inputs.activityConstraints.rawArrayUnsafe[actId];
                (Color, string) colorAndLabel;
                switch (cons)
                {
                    case Primavera.ActivityConstraint.StartOn startOn:
                        colorAndLabel = (ActivityConstraintColors.startOn, $"Start On {Shared.Helpers.getNiceDateTimeStringWithYear(startOn.Item)}");
                        break;
                    case Primavera.ActivityConstraint.FinishOn finishOn:
                        colorAndLabel = (ActivityConstraintColors.finishOn, $"Finish On {Shared.Helpers.getNiceDateTimeStringWithYear(finishOn.Item)}");
                        break;
                    case Primavera.ActivityConstraint.MandatoryStart mandatoryStart:
                        colorAndLabel = (ActivityConstraintColors.mandatoryStartOn, $"Mandatory Start On {Shared.Helpers.getNiceDateTimeStringWithYear(mandatoryStart.Item)}");
                        break;
                    case Primavera.ActivityConstraint.MandatoryFinish mandatoryFinish:
                        colorAndLabel = (ActivityConstraintColors.mandatoryFinishOn, $"Mandatory Finish On {Shared.Helpers.getNiceDateTimeStringWithYear(mandatoryFinish.Item)}");
                        break;
                    case Primavera.ActivityConstraint.EarlyDate earlyDate:
                    {
                        var (early, someLate) = earlyDate.Item;
                        colorAndLabel = earlyDateColorAndLabel(early, someLate);
                        break;
                    }
                    case Primavera.ActivityConstraint.LateDate lateDate:
                    {
                        var (late, someEarly) = lateDate.Item;
                        // A late constraint paired with an early one produces the same colour and
                        // text as an early-date entry holding that pair.
                        if (someEarly.IsSome)
                            colorAndLabel = earlyDateColorAndLabel(someEarly.Value, FSharpValueOption<Primavera.LateDateConstraint>.NewValueSome(late));
                        else if (late is Primavera.LateDateConstraint.FinishOnOrBefore)
                            colorAndLabel = (ActivityConstraintColors.finishOnOrBefore, lateDateLabel(late));
                        else
                            colorAndLabel = (ActivityConstraintColors.startOnOrBefore, lateDateLabel(late));
                        break;
                    }
                    default:
                        // Every other constraint value is reported as ALAP when flagged so, else
                        // ASAP.
                        colorAndLabel = cons.IsALAP
                            ? (ActivityConstraintColors.alap, "As Late As Possible")
                            : (ActivityConstraintColors.asap, "As Soon As Possible");
                        break;
                }
                return (colorAndLabel.Item1, "", "", "", "", colorAndLabel.Item2);
            }

            /// <summary>
            /// Classifies a relationship edge using its successor biased float and the
            /// near-critical threshold.
            /// </summary>
            internal static OverlayEdgeStyle getEdgeStyle(SimulationModel model, UtilFs.Collections.TypedIndexArray<int> relSuccBiasedFloats, UtilFs.Collections.TypedIndexArray<bool> relDrivingDateIsActive, HashSet<int> criticalSetRelIds, FSharpValueOption<int> maybeEdge)
            {
                int edge = maybeEdge.Value;
                // Relationships whose driving date is inactive count as int.MaxValue float, so
                // they get the critical-set overlay or plain Overlay.
                int totalFloat =
                    relDrivingDateIsActive.rawArrayUnsafe[edge]
                        ? relSuccBiasedFloats.rawArrayUnsafe[edge]
                        : int.MaxValue;
                int nearCriticalMax = model.partitioned.simulated.simulationParameters.nearCriticalMax;
                // Positive float in the critical set gives red; with nearCriticalMax 10 and
                // display on, float 4 gives RedOverlayMaxSizeTotalFloat and 20 gives RedOverlay.
                if (totalFloat > 0 && criticalSetRelIds.Contains(edge))
                {
                    if (model.networkView.showNearCritical && totalFloat <= nearCriticalMax)
                        return OverlayEdgeStyle.RedOverlayMaxSizeTotalFloat;
                    return OverlayEdgeStyle.RedOverlay;
                }
                // Float 0 or less gives the biased-minimum overlay whether or not the edge is in
                // the critical set.
                if (totalFloat <= 0)
                    return OverlayEdgeStyle.BiasedMinimumOverlay;
                // Outside the critical set, float 4 gives OverlayMaxSizeTotalFloat when
                // near-critical display is on, and 20 gives Overlay.
                if (model.networkView.showNearCritical && totalFloat <= nearCriticalMax)
                    return OverlayEdgeStyle.OverlayMaxSizeTotalFloat;
                return OverlayEdgeStyle.Overlay;
            }
        }
    }
}
