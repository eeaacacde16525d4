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

            public static Shared.VertexHoverData empty => StartupCode.Annotations.emptyVertexHoverData;

            internal static void addPositivePredecessorIdPairs(UtilFs.Collections.TypedIndexArray<Types.RelationshipParameters> predRelationships, NetworkRenderInputs networkRendering, Trees.TreeNode treeNode, List<VertexEdgeIdPair> predecessorIdPairs)
            {
                foreach (var parentEdge in treeNode.ParEdges) // positive
                {
                    int parentVertId = parentEdge.ParentActId.col;
                    int edgeInd = parentEdge.parRelInd;
                    var relP = predRelationships.rawArrayUnsafe[edgeInd];
                    if (relP.TypeFlags < 0 && networkRendering.VertexData[parentVertId].style != VertexStyle.Aggregating)
                    {
                        predecessorIdPairs.Add(new VertexEdgeIdPair(parentVertId, parentEdge.parPathId));
                    }
                }
                foreach (var parentEdge in treeNode.ParEdgesNeg)
                {
                    int parentVertId = parentEdge.ParentActId.col;
                    int edgeInd = parentEdge.parRelInd;
                    var relP = predRelationships.rawArrayUnsafe[edgeInd];
                    if (relP.TypeFlags < 0 && networkRendering.VertexData[parentVertId].style != VertexStyle.Aggregating)
                    {
                        predecessorIdPairs.Add(new VertexEdgeIdPair(parentVertId, parentEdge.parPathId));
                    }
                }
            }

            internal static FSharpFunc<Trees.TreeEdge, Unit> positiveSuccessorIdPairsFold(
                UtilFs.Collections.TypedIndexArray<Types.RelationshipParameters> predRelationships,
                ScheduleStructure.UnifiedActivity_ScheduleStructure structure, NetworkRenderInputs networkRendering,
                List<VertexEdgeIdPair> successorIdPairs)
            {
                return FuncConvert.FromAction<Trees.TreeEdge>(parentEdge =>
                {
                    int edgeInd = parentEdge.parRelInd;
                    if (edgeInd >= 0 && predRelationships.rawArrayUnsafe[edgeInd].TypeFlags >= 0)
                    {
                        return;
                    }
                    if (parentEdge.parPathId >= 0) // this case means we are actually getting the next parent
                    {
                        int parentVertId = parentEdge.ChildActId.col;
                        if (networkRendering.VertexData[parentVertId].style != VertexStyle.Aggregating) // only display the visible vertex forward
                        {
                            successorIdPairs.Add(new VertexEdgeIdPair(parentVertId, parentEdge.parPathId));
                        }
                    }
                    else
                    {
                        successorIdPairs.Add(new VertexEdgeIdPair(structure.Chain.Head.col, null));
                    }
                });
            }

            internal static ActivityViewModel getActivityViewModel(Model model, DateTime baseDate, Types.UnifiedNetwork globalNetwork, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, UtilFs.Collections.TypedIndexArray<int> totalStarts, UtilFs.Collections.TypedIndexArray<int> totalFinishes, UtilFs.Collections.TypedIndexArray<int> actRemStarts, UtilFs.Collections.TypedIndexArray<int> actRemFinishes, OverlayNodeGlowStyle glowStyle, OverlayEdgeStyle predEdgeStyle, int actId)
            {
                var actP = inputs.ActivityParametersIndexed.rawArrayUnsafe[actId];

                DateTime totalStart;
                if ((actP.ActivityType & 7) == 2)
                    totalStart = DateTime.MaxValue;
                else if (actP.ActualStart < int.MaxValue)
                    totalStart = baseDate.AddMinutes(actP.ActualStart);
                else
                    totalStart = baseDate.AddMinutes(actRemStarts.rawArrayUnsafe[actId]);

                DateTime totalFinish;
                if ((actP.ActivityType & 7) == 1)
                    totalFinish = DateTime.MaxValue;
                else if (actP.ActualFinish < int.MaxValue)
                    totalFinish = baseDate.AddMinutes(actP.ActualFinish);
                else
                    totalFinish = baseDate.AddMinutes(actRemFinishes.rawArrayUnsafe[actId]);

                int minimumTotalFloat;
                if (actP.ActualStart < int.MaxValue) // if actual start exists
                {
                    minimumTotalFloat = totalFinishes.rawArrayUnsafe[actId];
                }
                else
                {
                    int totalStartRem = totalStarts.rawArrayUnsafe[actId];
                    int totalFinishRem = totalFinishes.rawArrayUnsafe[actId];
                    minimumTotalFloat = totalStartRem < totalFinishRem ? totalStartRem : totalFinishRem;
                }

                bool isActualStart = actP.ActualStart < int.MaxValue;
                bool isActualFinish = actP.ActualFinish < int.MaxValue;

                (Color, string, string, string, string, string) activityColorAndLabels;
                switch (model.Options.vertexColorModeRun.Tag)
                {
                    case VertexColorMode.Tags.f_wbsSubSequences:
                    {
                        int wbsId = inputs.ActivityWbsIds.rawArrayUnsafe[actId];
                        var wbsNode = model.CalcElements.WbsNodeViews.rawArrayUnsafe[wbsId];
                        int pa = wbsNode.Wbs.ParentId;
                        var wbsParent = model.CalcElements.WbsNodeViews.rawArrayUnsafe[pa];
                        activityColorAndLabels = (wbsParent.Wbs.color, wbsParent.ShortLabel, wbsParent.Wbs.name, "", "", "");
                        break;
                    }
                    case VertexColorMode.Tags.f_calendars:
                    {
                        var calVersion = inputs.CalendarVersionDatasIndexed.rawArrayUnsafe[actP.CalendarVersionId];
                        var calView = model.CalcElements.CalendarViews.rawArrayUnsafe[calVersion.CalendarIndex];
                        activityColorAndLabels = (calView.Color, "", "", calView.Calendar.Name, "", "");
                        break;
                    }
                    case VertexColorMode.Tags.f_constraints:
                        activityColorAndLabels = getConstraintColorAndLabel(inputs, actId);
                        break;
                    case VertexColorMode.Tags.f_floatPathOrder:
                        activityColorAndLabels = (model.CalcElements.DateRanking.GetColor(totalStart), "", "", "", model.CalcElements.DateRanking.GetLabel(totalStart), "");
                        break;
                    case VertexColorMode.Tags.f_redLineRank:
                        activityColorAndLabels = (model.CalcElements.DateRanking.GetColor(totalFinish), "", "", "", model.CalcElements.DateRanking.GetLabel(totalFinish), "");
                        break;
                    default:
                        activityColorAndLabels = (Helpers.Colors.gray, "", "", "", "", "");
                        break;
                }

                var (labelTblockColor, actLabel, actTooltip, txtCalTxt, _, totalFloatLabel) = activityColorAndLabels;

                var activityToFind = model.ActHighlightSearchText.ActivityToFind;
                bool isHighlighted =
                    activityToFind.IsSome
                    && activityToFind.Value.ActivityToDisplay.IsSome
                    && model.ActHighlightSearchText.ActivityHighlightSearchEnabled
                    && actId == activityToFind.Value.ActivityToDisplay.Value;

                var displayID = FSharpValueOption<int>.NewValueSome(actId);
                string actDisplayID = globalNetwork.ActivityIds.rawArrayUnsafe[actId];
                string wbsCode = globalNetwork.WbsCodes.rawArrayUnsafe[inputs.ActivityWbsCodeIds.rawArrayUnsafe[actId]];

                var vm =
                    new ActivityViewModel(
                        displayID,
                        actDisplayID,
                        wbsCode,
                        labelTblockColor,
                        actLabel,
                        actTooltip,
                        txtCalTxt,
                        totalFloatLabel,
                        totalStart,
                        totalFinish,
                        isActualStart && totalStart != DateTime.MaxValue,
                        isActualFinish && totalFinish != DateTime.MaxValue,
                        minimumTotalFloat,
                        actP.Duration,
                        glowStyle,
                        predEdgeStyle,
                        isHighlighted
                    );
                return vm;
            }

            internal static ActivityViewModel getHighlightData(Model model, DateTime baseDate, Types.UnifiedNetwork globalNetwork, UtilFs.Collections.TypedIndexArray<Types.UnifiedRel> globalRels, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, UtilFs.Collections.TypedIndexArray<int> scheduleTotalStarts, UtilFs.Collections.TypedIndexArray<int> scheduleTotalFinishes, UtilFs.Collections.TypedIndexArray<int> relSuccBiasedFloats, UtilFs.Collections.TypedIndexArray<bool> relDrivingDateIsActive, UtilFs.Collections.TypedIndexArray<Types.ActivityStatus> actStatuses, HashSet<int> criticalSetRelIds, UtilFs.Collections.TypedIndexArray<int> actRemStarts, UtilFs.Collections.TypedIndexArray<int> actRemFinishes, Trees.ChainLink chainLink)
            {
                int chainActId = chainLink.ActivityId;
                var actP = inputs.ActivityParametersIndexed.rawArrayUnsafe[chainActId];

                int minimumTotalFloat;
                if (actP.ActualStart < int.MaxValue)
                {
                    minimumTotalFloat = scheduleTotalFinishes.rawArrayUnsafe[chainActId];
                }
                else
                {
                    int totalStartRem = scheduleTotalStarts.rawArrayUnsafe[chainActId];
                    int totalFinishRem = scheduleTotalFinishes.rawArrayUnsafe[chainActId];
                    minimumTotalFloat = totalStartRem < totalFinishRem ? totalStartRem : totalFinishRem;
                }
                int totalFloat = actP.ActualFinish < int.MaxValue ? int.MaxValue : minimumTotalFloat;

                OverlayNodeGlowStyle glowStyle;
                if (totalFloat <= 0)
                    glowStyle = OverlayNodeGlowStyle.ShowBiasedMinimum;
                else if (model.Options.totalGlowToggle && totalFloat <= model.Options.totalGlowThreshhold_Days)
                    glowStyle = OverlayNodeGlowStyle.ShowCriticalTotalGlow;
                else
                    glowStyle = OverlayNodeGlowStyle.NoGlow;

                OverlayEdgeStyle predRelationshipEdgeStyle;
                if (chainLink.Edge.IsNone)
                    predRelationshipEdgeStyle = OverlayEdgeStyle.NoOverlay;
                else
                    predRelationshipEdgeStyle = getEdgeStyle(model, globalRels, relSuccBiasedFloats, relDrivingDateIsActive, actStatuses, criticalSetRelIds, chainLink.Edge);

                return getActivityViewModel(model, baseDate, globalNetwork, inputs, scheduleTotalStarts, scheduleTotalFinishes, actRemStarts, actRemFinishes, glowStyle, predRelationshipEdgeStyle, chainLink.ActivityId);
            }

            internal static (Color, string, string, string, string, string) getConstraintColorAndLabel(Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, int actId)
            {
                string lateDateLabel(Primavera.LateDateConstraint late)
                {
                    if (late is Primavera.LateDateConstraint.FinishOnOrBefore finishOnOrBefore)
                        return $"Finish On Or Before {Shared.Helpers.getNiceDateTimeStringWithYear(finishOnOrBefore.Item)}";
                    var startOnOrBefore = (Primavera.LateDateConstraint.StartOnOrBefore)late;
                    return $"Start On Or Before {Shared.Helpers.getNiceDateTimeStringWithYear(startOnOrBefore.Item)}";
                }

                (Color, string) earlyDateColorAndLabel(Primavera.EarlyDateConstraint early, FSharpValueOption<Primavera.LateDateConstraint> someLate)
                {
                    string andLate = someLate.IsSome ? $" (and {lateDateLabel(someLate.Value)})" : "";
                    if (early is Primavera.EarlyDateConstraint.FinishOnOrAfter finishOnOrAfter)
                        return (ActivityConstraintColors.finishOnOrAfter, $"Finish On Or After {Shared.Helpers.getNiceDateTimeStringWithYear(finishOnOrAfter.Item)}{andLate}");
                    var startOnOrAfter = (Primavera.EarlyDateConstraint.StartOnOrAfter)early;
                    return (ActivityConstraintColors.startOnOrAfter, $"Start On Or After {Shared.Helpers.getNiceDateTimeStringWithYear(startOnOrAfter.Item)}{andLate}");
                }

                var cons = inputs.ActivityConstraints.rawArrayUnsafe[actId];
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
                        if (someEarly.IsSome)
                            colorAndLabel = earlyDateColorAndLabel(someEarly.Value, FSharpValueOption<Primavera.LateDateConstraint>.NewValueSome(late));
                        else if (late is Primavera.LateDateConstraint.FinishOnOrBefore)
                            colorAndLabel = (ActivityConstraintColors.finishOnOrBefore, lateDateLabel(late));
                        else
                            colorAndLabel = (ActivityConstraintColors.startOnOrBefore, lateDateLabel(late));
                        break;
                    }
                    default:
                        colorAndLabel = cons.IsALAP
                            ? (ActivityConstraintColors.alap, "As Late As Possible")
                            : (ActivityConstraintColors.asap, "As Soon As Possible");
                        break;
                }
                return (colorAndLabel.Item1, "", "", "", "", colorAndLabel.Item2);
            }

            internal static OverlayEdgeStyle getEdgeStyle(Model model, UtilFs.Collections.TypedIndexArray<Types.UnifiedRel> globalRels, UtilFs.Collections.TypedIndexArray<int> relSuccBiasedFloats, UtilFs.Collections.TypedIndexArray<bool> relDrivingDateIsActive, UtilFs.Collections.TypedIndexArray<Types.ActivityStatus> actStatuses, HashSet<int> criticalSetRelIds, FSharpValueOption<int> maybeEdge)
            {
                int edge = maybeEdge.Value;
                int totalFloat =
                    relDrivingDateIsActive.rawArrayUnsafe[edge]
                        ? relSuccBiasedFloats.rawArrayUnsafe[edge]
                        : int.MaxValue;
                if (totalFloat > 0 && criticalSetRelIds.Contains(edge))
                {
                    if (model.Options.totalGlowToggle && totalFloat <= model.Options.totalGlowThreshhold_Days)
                        return OverlayEdgeStyle.RedOverlayMaxSizeTotalFloat;
                    return OverlayEdgeStyle.RedOverlay;
                }
                if (totalFloat <= 0)
                    return OverlayEdgeStyle.BiasedMinimumOverlay;
                if (model.Options.totalGlowToggle && totalFloat <= model.Options.totalGlowThreshhold_Days)
                    return OverlayEdgeStyle.OverlayMaxSizeTotalFloat;
                return OverlayEdgeStyle.Overlay;
            }
        }
    }
}
