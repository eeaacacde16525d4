/*
 * Builds the callout data drawn over a period's network view for one timeline node, choosing the
 * content by the node's type. `getGeometryCalloutData` lays out the node's period and reads the
 * activity and relationship geometries that anchor each callout. A progress interval gives one
 * callout per activity, listing its push/pull sub-events. A schedule revision gives either one
 * caption on the changed activity or relationship, or, for structure changes, four passes of
 * grouped callouts. Every other case returns `emptyCalloutData`, which carries only the render id.
 * All results share one bar scale taken from the timeline's largest push/pull size.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Annotations
    {
        public static partial class TimelineNodeDetailsModule
        {
            /// <summary>
            /// Copies every field of the shared empty template except the render id, which comes
            /// from `rendering`, so the empty result still matches the current render.
            /// </summary>
            private static Shared.GeometryCalloutData emptyCalloutData(Shared.NetworkRenderInputs rendering)
            {
              // The template's annotation set id is kept as is, not replaced by the caller's
              // `annotationSetId`, so empty results never carry the caller's set id.
              var empty = Shared.GeometryCalloutDataModule.empty;
              return new Shared.GeometryCalloutData(rendering.Id, empty.annotationSetId, empty.calloutId, empty.barScalar, empty.annotations);
            }

            /// <summary>
            /// Marks the method as taking six curried F# argument groups of one argument each, so
            /// F# callers see it as a curried function.
            /// </summary>
            [Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] { 1, 1, 1, 1, 1, 1 })]
            public static Shared.GeometryCalloutData getGeometryCalloutData(DelayCalculation.PartitionedDataset partitioned, DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs, Annotations.ScheduleElementViews views, Guid annotationSetId, Shared.NetworkRenderInputs rendering, TimelineNodePtr nodePtr)
            {
              var node = nodePtr.Node;
              var inputs = inputsOutputs.inputs;
              // The layout is keyed by the render id and the node's period, and it supplies the
              // activity and relationship geometry maps that every branch uses to place callouts.
              var geometry = Trees.layoutPeriod(rendering.Id, partitioned, TimelineModule.getPeriodId(node));
              var activityGeometries = geometry.activities;
              var relationshipGeometries = geometry.relationships;
              var unifiedSchedule = partitioned.unified.schedule;

              // `maxDate` is passed into each suspend, resume and actual-date converter below,
              // which turn the event's integer values into text or dates.
              var maxDate = unifiedSchedule.cwt;

              // Guards against dividing by zero. A timeline whose largest push/pull size is 0 gets
              // scale 1.0, otherwise the scale is its inverse, e.g. a size of 4 gives 0.25.
              var barScalar = nodePtr.timeline.maxPushPullSize == 0
                              ? 1.0
                              : (1.0 / nodePtr.timeline.maxPushPullSize);

              TimelineNodeType nodety = node.nodeType;

              // Only progress intervals and schedule revisions produce annotations; any other node
              // type falls to the default case.
              switch (nodety.Tag)
              {
                default:
                  return emptyCalloutData(rendering);
                // Progress interval: collects this period's sub-events, groups them by activity,
                // and emits one node callout per activity that has push or pull on at least one
                // sub-event.
                case TimelineNodeType.Tags.ProgressInterval:
                  {
                    var kk = (TimelineNodeType.ProgressInterval)nodety;
                    var props = kk.item;
                    var periodId = TimelineModule.getPeriodId(node);
                    // The simulation for this period is read by period id straight from the raw
                    // array, so the id must lie within the simulations array.
                    var diff = partitioned.simulated.simulations.rawArrayUnsafe[periodId];
                    var annotations = new List<Shared.GeometryAnnotation>();
                    // Sub-events come from the schedule inputs, this period's simulation and the
                    // interval's partition; an activity can appear several times, hence the
                    // multi-value dictionary.
                    var subeventGroups = TimelineModule.getSubEvents(inputs, diff, props.partition);
                    var subeventGroupMultiDic =
                      new Microsoft.Collections.Extensions.MultiValueDictionary<int, TimelineSubEvent>();
                    foreach (var ee in subeventGroups)
                      subeventGroupMultiDic.Add(ee.activityId, ee);

                    // Copies the grouped entries into a list so they can be ordered by
                    // `ActivitySortKey`, which is built from the render data and the activity
                    // geometries.
                    var sortByResultsLen_1 = new List<KeyValuePair<int, IReadOnlyCollection<TimelineSubEvent>>>();
                    sortByResultsLen_1.AddRange(subeventGroupMultiDic);
                    UtilFs.Collections.ResizeArray.sortBy((Microsoft.FSharp.Core.FSharpFunc<
                                                             KeyValuePair<int, IReadOnlyCollection<TimelineSubEvent>>, ValueTuple<double, double, double, int>>)
                                                          (new TimelineNodeDetailsModule.ActivitySortKey(rendering, activityGeometries)), sortByResultsLen_1);

                    // The callouts are appended in the sorted order of the activity groups.
                    foreach (var cd in sortByResultsLen_1)
                    {
                      // The activity view supplies the code and name shown as the callout's
                      // heading.
                      var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(cd.Key));

                      var tlEvents = new List<TimelineSubEvent>();
                      tlEvents.AddRange(cd.Value);

                      // Sub-events within one activity are ordered by `SubEventTypeOrder` before
                      // filtering, so the kept items follow that type order.
                      UtilFs.Collections.ResizeArray.sortBy((Microsoft.FSharp.Core.FSharpFunc<TimelineSubEvent, int>)TimelineNodeDetailsModule.SubEventTypeOrder.Instance, tlEvents);

                      var measgs = new List<Shared.GeometrySubannotationItem>();

                      for (int di = 0; di < tlEvents.Count; di++)
                      {
                        var evtdesc = tlEvents[di];

                        // Only sub-events with a positive push or pull become items; one with push
                        // 0 and pull 0 adds nothing.
                        if (evtdesc.pushPull.push > 0 || evtdesc.pushPull.pull > 0)
                        {
                          Shared.GeometrySubannotationItem measg = new(evtdesc.description, Shared.GeometrySubannotationMeasurement.NewPushPull(evtdesc.pushPull));

                          measgs.Add(measg);
                        }
                      }

                      // An activity whose sub-events all had zero push/pull gets no callout at
                      // all.
                      if (measgs.Count > 0)
                      {
                        // Flips the sorted order of the items before they are stored in the
                        // subannotation.
                        measgs.Reverse();
                        Shared.GeometrySubannotation subanno = new(view.code, view.name, Shared.GeometrySubannotationIcon.Activity, measgs.ToArray());

                        // An activity with no geometry in this period's layout is dropped even
                        // after its items were built.
                        if (!activityGeometries.TryGetValue(cd.Key, out var subeventGeometry))
                          continue;
                        // The callout id here is the activity id itself, and it is anchored at the
                        // center of the activity's vertex.
                        var tlAnno = new Shared.GeometryAnnotation(
                                  cd.Key,
                                  Shared.GeometryType.Node,
                                  rendering.VertexData[subeventGeometry.vertexIndex].center,
                                   new Shared.GeometrySubannotation[] { subanno });

                        annotations.Add(tlAnno);
                      }
                    }

                    // The result carries the caller's annotation set id, and the node key serves
                    // as the callout id.
                    return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annotations.ToArray());
                  }
                // Schedule revision: the revision's event type chooses how the change is shown;
                // types not listed below yield empty data.
                case TimelineNodeType.Tags.ScheduleRevision:

                  var kl = (TimelineNodeType.ScheduleRevision)nodety;
                  var item = kl.item;
                  var tse = item.revision;

                  switch (tse.Tag)
                  {
                    default:
                      return emptyCalloutData(rendering);
                    // Both structure cases share this block: a changed structure holds one change
                    // batch and an inverted one holds a sequence of them; `forEachBatch` hides
                    // that difference.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedStructureChanged:
                    case AnnotatedSyntheticEvent.Tags.AnnotatedStructureInverted:
                      {
                        // Edge callout ids are shifted past every vertex id by adding `nodeCount +
                        // 1`, so an edge id never collides with a vertex id inside the same block.
                        var relationshipOffset = geometry.nodeCount + 1;
                        // The smallest power of ten above `nodeCount + edgeCount`. For example, 40
                        // nodes and 55 edges give log10(96) ≈ 1.98, which rounds up to 2, so the
                        // block is 100; with no nodes or edges it is 1. Each of the four passes
                        // below gets its own block of ids.
                        var idBlockSize = (int)Math.Pow(10.0, Math.Ceiling(Math.Log10(geometry.nodeCount + geometry.edgeCount + 1)));
                        var network = unifiedSchedule.cwu;

                        // Relationships grouped by the geometry they are drawn on (an edge, or a
                        // node when collapsed); a ValueNone key gathers relationships with no
                        // geometry.
                        var relationshipGroups = new Microsoft.Collections.Extensions.MultiValueDictionary<(Shared.GeometryType, FSharpValueOption<int>), (Types.UnifiedRel, int, bool)>();
                        // Activities grouped by vertex id, filled by `ActivityGrouper` from the
                        // activity geometries.
                        var activityGroups = new Microsoft.Collections.Extensions.MultiValueDictionary<FSharpValueOption<int>, (int, int)>();
                        var structureAnnotations = new List<Shared.GeometryAnnotation>();

                        // Runs `action` once for the single batch of a changed structure, or once
                        // per batch of an inverted one. The default arm only guards the two tags
                        // already chosen by the enclosing case labels.
                        void forEachBatch(Action<ScheduleStructure.StructureChangeBatch> action)
                        {
                          switch (tse)
                          {
                            case AnnotatedSyntheticEvent.AnnotatedStructureChanged changed:
                              action(changed.item.@event.ame);
                              break;
                            case AnnotatedSyntheticEvent.AnnotatedStructureInverted inverted:
                              foreach (var changeBatch in inverted.item.@event.amg)
                                action(changeBatch);
                              break;
                            default:
                              throw new Exception("impossible");
                          }
                        }

                        // Fills `relationshipGroups` from one batch's added or removed
                        // relationships, the fragnet ones first and then the others.
                        void collectRelationships(ScheduleStructure.StructureChangeBatch changeBatch, bool added)
                        {
                          var fragnetRelationships = added
                                                     ? changeBatch.IterateAllAddedFragnetRelationships()
                                                     : changeBatch.IterateAllRemovedFragnetRelationships();
                          // The last argument to `getHoverDataForEdge` is true for fragnet
                          // relationships, and `annotateRelationships` skips tuples whose third
                          // item is true.
                          Microsoft.FSharp.Collections.SeqModule.Iterate(getHoverDataForEdge(relationshipGeometries, relationshipGroups, network, true), fragnetRelationships);

                          var otherRelationships = added
                                                   ? changeBatch.addedRelationships
                                                   : changeBatch.removedRelationships;
                          Microsoft.FSharp.Collections.SeqModule.Iterate(getHoverDataForEdge(relationshipGeometries, relationshipGroups, network, false), otherRelationships);
                        }

                        // Turns the current `relationshipGroups` into callouts: sorts the groups,
                        // derives each group's id from `idBase` and its position from the render
                        // data, then adds one labelled subannotation per relationship that is not
                        // from a fragnet.
                        void annotateRelationships(
                          FSharpFunc<KeyValuePair<(Shared.GeometryType, FSharpValueOption<int>), IReadOnlyCollection<(Types.UnifiedRel, int, bool)>>, (double, double)> groupSortKey,
                          FSharpFunc<(Types.UnifiedRel, int, bool), int> relationshipSortKey,
                          int idBase,
                          Shared.GeometrySubannotationIcon icon)
                        {
                          var groups = new List<KeyValuePair<(Shared.GeometryType, FSharpValueOption<int>), IReadOnlyCollection<(Types.UnifiedRel, int, bool)>>>();
                          groups.AddRange(relationshipGroups);
                          // Group order decides the order in which callouts are appended to
                          // `structureAnnotations`.
                          UtilFs.Collections.ResizeArray.sortBy(groupSortKey, groups);

                          foreach (var group in groups)
                          {
                            var (geometryType, geometryId) = group.Key;

                            FSharpValueOption<int> calloutId;
                            System.Windows.Point center;
                            // A group with no geometry gets no callout id and a placeholder
                            // center. Since no subannotation is added without an id, such groups
                            // never produce a callout.
                            if (geometryId.IsNone)
                            {
                              calloutId = FSharpValueOption<int>.ValueNone;
                              center = new System.Windows.Point(double.MinValue, double.MinValue);
                            }
                            else if (geometryType.Tag == Shared.GeometryType.Tags.Edge)
                            {
                              // Edge id: block base plus edge index plus the vertex offset. For
                              // example, with a base of 0, 40 nodes and edge 5, the id is 0 + 5 +
                              // 41 = 46.
                              calloutId = FSharpValueOption<int>.NewValueSome(idBase + geometryId.Item + relationshipOffset);
                              center = getEdgePosition(rendering.EdgeStaticData[geometryId.Item]);
                            }
                            else
                            {
                              // Relationships collapsed onto a node use the vertex index directly,
                              // plus the block base.
                              calloutId = FSharpValueOption<int>.NewValueSome(idBase + geometryId.Item);
                              center = rendering.VertexData[geometryId.Item].center;
                            }

                            var relationships = new List<(Types.UnifiedRel, int, bool)>();
                            relationships.AddRange(group.Value);
                            UtilFs.Collections.ResizeArray.sortBy(relationshipSortKey, relationships);

                            var subannos = new List<Shared.GeometrySubannotation>();
                            // Predecessor and successor views give the codes and names used for
                            // the label and the detail text.
                            foreach (var (rel, _, isFragnetRelationship) in relationships)
                            {
                              var pred = views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(rel.predActId));
                              var succ = views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(rel.succActId));

                              // The label reads predecessor code ⮞ relation type abbreviation ⮞
                              // successor code, and the detail joins the two names with the same
                              // arrow.
                              if (!isFragnetRelationship && calloutId.IsSome)
                              {
                                var label = string.Format("{0} ⮞ {1} ⮞ {2}",
                                  pred.code,
                                  Helpers.printRelTypeAbbrev(rel.relType),
                                  succ.code);

                                subannos.Add(new Shared.GeometrySubannotation(label, pred.name + " ⮞ " + succ.name, icon, new Shared.GeometrySubannotationItem[0]));
                              }
                            }

                            // A callout is added only if at least one non-fragnet relationship
                            // survived, and its subannotations are reversed from the sorted order.
                            if (subannos.Count > 0 && calloutId.IsSome)
                            {
                              subannos.Reverse();
                              structureAnnotations.Add(new Shared.GeometryAnnotation(calloutId.Item, geometryType, center, subannos.ToArray()));
                            }
                          }
                        }

                        // Same pattern as `annotateRelationships` for `activityGroups`: one node
                        // callout per vertex, listing each activity's code and name with the given
                        // icon.
                        void annotateActivities(
                          FSharpFunc<KeyValuePair<FSharpValueOption<int>, IReadOnlyCollection<(int, int)>>, (double, double)> groupSortKey,
                          FSharpFunc<(int, int), int> activitySortKey,
                          int idBase,
                          Shared.GeometrySubannotationIcon icon)
                        {
                          var groups = new List<KeyValuePair<FSharpValueOption<int>, IReadOnlyCollection<(int, int)>>>();
                          groups.AddRange(activityGroups);
                          UtilFs.Collections.ResizeArray.sortBy(groupSortKey, groups);

                          foreach (var group in groups)
                          {
                            var vertexId = group.Key;

                            FSharpValueOption<int> calloutId;
                            System.Windows.Point center;
                            // Activities with no vertex get no id, so like the relationship case
                            // they yield no callout.
                            if (vertexId.IsNone)
                            {
                              calloutId = FSharpValueOption<int>.ValueNone;
                              center = new System.Windows.Point(double.MinValue, double.MinValue);
                            }
                            else
                            {
                              // The vertex index plus the block base (one or three blocks) keeps
                              // activity ids apart from the relationship ids of the same revision.
                              calloutId = FSharpValueOption<int>.NewValueSome(idBase + vertexId.Item);
                              center = rendering.VertexData[vertexId.Item].center;
                            }

                            var activities = new List<(int, int)>();
                            activities.AddRange(group.Value);
                            UtilFs.Collections.ResizeArray.sortBy(activitySortKey, activities);

                            var subannos = new List<Shared.GeometrySubannotation>();
                            // The second tuple item is not used here; `activitySortKey` has
                            // already used the tuples to set the order.
                            foreach (var (activityId, _) in activities)
                            {
                              var activityView = views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityId));

                              if (calloutId.IsSome)
                                subannos.Add(new Shared.GeometrySubannotation(activityView.code, activityView.name, icon, new Shared.GeometrySubannotationItem[0]));
                            }

                            // Subannotations are reversed before being stored, and the callout is
                            // always typed as a node.
                            if (subannos.Count > 0 && calloutId.IsSome)
                            {
                              subannos.Reverse();
                              structureAnnotations.Add(new Shared.GeometryAnnotation(calloutId.Item, Shared.GeometryType.Node, center, subannos.ToArray()));
                            }
                          }
                        }

                        // A single grouper instance is reused by both activity passes; it writes
                        // into `activityGroups`, which is cleared before each pass.
                        FSharpFunc<int, Unit> addActivity = new TimelineNodeDetailsModule.ActivityGrouper(activityGeometries, activityGroups);

                        // Order of passes: removed relationships (block 0), removed activities
                        // (block 1), added relationships (block 2), added activities (block 3).
                        // Each pass clears its group dictionary first so groups never carry over,
                        // while `structureAnnotations` keeps growing across all four.
                        relationshipGroups.Clear();
                        forEachBatch(changeBatch => collectRelationships(changeBatch, added: false));
                        annotateRelationships(new TimelineNodeDetailsModule.RelationshipGroupSortKey(rendering), TimelineNodeDetailsModule.RelationshipOrder.Instance, 0, Shared.GeometrySubannotationIcon.Removed);

                        // The removed-activity pass uses the same group and activity sort keys as
                        // the added pass; only the block base and icon differ.
                        activityGroups.Clear();
                        forEachBatch(changeBatch => Microsoft.FSharp.Collections.SeqModule.Iterate(addActivity, changeBatch.IterateAllRemovedActivities()));
                        annotateActivities(new TimelineNodeDetailsModule.ActivityGroupSortKey(rendering), TimelineNodeDetailsModule.ActivityOrder.Instance, idBlockSize, Shared.GeometrySubannotationIcon.Removed);

                        // Added relationships use different group and item sort keys from the
                        // removed pass, together with the Added icon and block 2.
                        relationshipGroups.Clear();
                        forEachBatch(changeBatch => collectRelationships(changeBatch, added: true));
                        annotateRelationships(new TimelineNodeDetailsModule.SecondRelationshipGroupSortKey(rendering), TimelineNodeDetailsModule.SecondRelationshipOrder.Instance, 2 * idBlockSize, Shared.GeometrySubannotationIcon.Added);

                        // Added activities take the last block, ids from 3 × `idBlockSize` upward.
                        activityGroups.Clear();
                        forEachBatch(changeBatch => Microsoft.FSharp.Collections.SeqModule.Iterate(addActivity, changeBatch.IterateAllAddedActivities()));
                        annotateActivities(new TimelineNodeDetailsModule.ActivityGroupSortKey(rendering), TimelineNodeDetailsModule.ActivityOrder.Instance, 3 * idBlockSize, Shared.GeometrySubannotationIcon.Added);

                        // All four passes' callouts are returned together. A revision with no
                        // annotatable changes returns an empty array with the real node key, not
                        // the empty template.
                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, structureAnnotations.ToArray());
                      }

                    // The cases from here to the WBS and name changes follow one pattern: find the
                    // activity's vertex or return empty data, build a "label: from → to" detail,
                    // and attach it with `captionAnnotForVertex`.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedCalendarReassigned:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedCalendarReassigned)tse;
                        var ann = x.item;

                        // An activity missing from this period's layout gives empty data instead
                        // of a callout.
                        if (!activityGeometries.TryGetValue(ann.@event.amo, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.amo));

                        // Both calendar indexes are read straight from the raw array of calendar
                        // versions, so they must be within its bounds.
                        var fromCal = inputs.calendarVersions.rawArrayUnsafe[ann.@event.amp].calName;
                        var toCal = inputs.calendarVersions.rawArrayUnsafe[ann.@event.amq].calName;

                        var detail = $"Assigned Calendar: {fromCal} → {toCal}";

                        // The caption is placed at the activity's vertex center; the trailing
                        // argument is 0 in every caption case.
                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // The activity type indexes are turned into text by `getActivityTypeLabel`.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedActivityTypeChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.ams, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.ams));

                        var fromType = getActivityTypeLabel(ann.@event.amt);
                        var toType = getActivityTypeLabel(ann.@event.amu);

                        var detail = $"Activity Type: {fromType} → {toType}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }

                    // Old and new constraints are shown in their abbreviated form.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedConstraintChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedConstraintChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.amv, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.amv));

                        var fromCons = Helpers.printConstraintAbbrev(ann.@event.amw);
                        var toCons = Helpers.printConstraintAbbrev(ann.@event.amy);

                        var detail = $"Constraint: {fromCons} → {toCons}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // Suspend and resume are compared separately. Only the parts whose old and new
                    // values differ appear in the caption, and at least one of them must differ.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedSuspendResumeChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.ano, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.ano));

                        FSharpValueOption<string> suspendDetail;
                        {
                          // Structural equality on the optional values: the same value on both
                          // sides, or ValueNone on both, means the suspend part is left out.
                          var isNone = ann.@event.anp.Equals(ann.@event.anr, LanguagePrimitives.GenericEqualityComparer);
                          if (isNone)
                          {
                            suspendDetail = FSharpValueOption<string>.ValueNone;
                          }
                          else
                          {
                            // A missing side is shown as "N/A". For example, a suspend that is set
                            // where there was none reads "Suspend: N/A → <date>".
                            var fromSuspend = UtilFs.ValueOption.getOrElse("N/A", Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, string>)(new TimelineNodeDetailsModule.SuspendFromText(maxDate)), ann.@event.anp));
                            var toSuspend = UtilFs.ValueOption.getOrElse("N/A", Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, string>)(new TimelineNodeDetailsModule.SuspendToText(maxDate)), ann.@event.anr));

                            var prefixedSuspend = $"Suspend: {fromSuspend} → {toSuspend}";

                            suspendDetail = FSharpValueOption<string>.NewValueSome(prefixedSuspend);
                          }
                        }

                        FSharpValueOption<string> resumeDetail;
                        {
                          var isNone = ann.@event.anq.Equals(ann.@event.ans, LanguagePrimitives.GenericEqualityComparer);
                          if (isNone)
                          {
                            resumeDetail = FSharpValueOption<string>.ValueNone;
                          }
                          else
                          {
                            var fromResume = UtilFs.ValueOption.getOrElse("N/A", Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, string>)(new TimelineNodeDetailsModule.ResumeFromText(maxDate)), ann.@event.anq));
                            var toResume = UtilFs.ValueOption.getOrElse("N/A", Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, string>)(new TimelineNodeDetailsModule.ResumeToText(maxDate)), ann.@event.ans));

                            var prefixedResume = $"Resume: {fromResume} → {toResume}";

                            resumeDetail = FSharpValueOption<string>.NewValueSome(prefixedResume);
                          }
                        }

                        // With both parts present the caption is "Suspend: a → b, Resume: c → d";
                        // otherwise it is whichever part is present.
                        string detail;
                        if (suspendDetail.IsSome)
                        {
                          if (resumeDetail.IsSome)
                            detail = $"{suspendDetail.Item}, {resumeDetail.Item}";
                          else
                            detail = suspendDetail.Item;
                        }
                        else if (resumeDetail.IsSome)
                        {
                          detail = resumeDetail.Item;
                        }
                        else
                        {
                          // Reached only when neither suspend nor resume changed, which this event
                          // is not expected to carry.
                          throw new Exception("impossible");
                        }

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // The actual start values are optional integers mapped to dates through
                    // converters built from `maxDate`.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedActualStartImproperlyChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.anb, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.anb));

                        // `ValueOption.Map` leaves ValueNone as is, so an absent actual start
                        // stays absent and is shown as "N/A" below.
                        Microsoft.FSharp.Core.FSharpValueOption<DateTime> olda = Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, DateTime>)(new TimelineNodeDetailsModule.ActualStartFromDate(maxDate)), ann.@event.anc);
                        Microsoft.FSharp.Core.FSharpValueOption<DateTime> newa = Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, DateTime>)(new TimelineNodeDetailsModule.ActualStartToDate(maxDate)), ann.@event.ane);

                        // Dates use the default `DateTime.ToString()`, so the text follows the
                        // current culture.
                        string fromActual = olda.IsNone ? "N/A" : olda.Item.ToString();
                        string toActual = newa.IsNone ? "N/A" : newa.Item.ToString();

                        var detail = $"Actual Start: {fromActual} → {toActual}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // Same as the actual-start case, but for actual finish, with its own from and
                    // to converters.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedActualFinishImproperlyChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.ang, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.ang));

                        Microsoft.FSharp.Core.FSharpValueOption<DateTime> olda = Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, DateTime>)(new TimelineNodeDetailsModule.ActualFinishFromDate(maxDate)), ann.@event.anh);
                        Microsoft.FSharp.Core.FSharpValueOption<DateTime> newa = Microsoft.FSharp.Core.ValueOption.Map((Microsoft.FSharp.Core.FSharpFunc<int, DateTime>)(new TimelineNodeDetailsModule.ActualFinishToDate(maxDate)), ann.@event.ani);

                        string fromActual = olda.IsNone ? "N/A" : olda.Item.ToString();
                        string toActual = newa.IsNone ? "N/A" : newa.Item.ToString();

                        var detail = $"Actual Finish: {fromActual} → {toActual}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // Remaining duration: both values are formatted with the conversion factors of
                    // the activity's own calendar.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedForecastDurationChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.anj, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.anj));

                        // The activity's calendar id indexes the calendar versions, which supply
                        // the factors that `getWorkingDurationString` uses for both durations.
                        var actualParam = inputs.activities.rawArrayUnsafe[ann.@event.anj].calendarId;

                        var conv = inputs.calendarVersions.rawArrayUnsafe[actualParam].conversionFactors;

                        var fromDis = Helpers.getWorkingDurationString(conv, ann.@event.anm);
                        var toDis = Helpers.getWorkingDurationString(conv, ann.@event.ann);

                        var detail = $"Rem. Duration: {fromDis} → {toDis}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // The WBS change shows the node names before and after the move.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedActivityWbsNodeChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged)tse;
                        var item2 = x.item;

                        if (!activityGeometries.TryGetValue(item2.@event.ant, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(item2.@event.ant));

                        // Two lookups: the event's index selects an entry of
                        // `inputs.wbsNodeNames`, and that entry indexes `cww.nodeNames` to give
                        // the displayed name.
                        var fromWBS = unifiedSchedule.cww.nodeNames.rawArrayUnsafe[inputs.wbsNodeNames.rawArrayUnsafe[item2.@event.anu]];
                        var toWBS = unifiedSchedule.cww.nodeNames.rawArrayUnsafe[inputs.wbsNodeNames.rawArrayUnsafe[item2.@event.anv]];

                        var detail = $"WBS: {fromWBS} → {toWBS}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // The old and new names are looked up by index in `cwu.cwq`.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedActivityNameChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedActivityNameChanged)tse;
                        var ann = x.item;

                        if (!activityGeometries.TryGetValue(ann.@event.anw, out var geo))
                          return emptyCalloutData(rendering);

                        var view = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.anw));

                        var fromName = unifiedSchedule.cwu.cwq.rawArrayUnsafe[ann.@event.anx];
                        var toName = unifiedSchedule.cwu.cwq.rawArrayUnsafe[ann.@event.any];

                        var detail = $"Name: {fromName} → {toName}";

                        var annos = captionAnnotForVertex(view, rendering.VertexData[geo.vertexIndex].center, detail, 0);

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                    // A lag change annotates a relationship, so unlike the other cases it skips
                    // the activity-geometry check and places the callout on the relationship's
                    // geometry.
                    case AnnotatedSyntheticEvent.Tags.AnnotatedLagChanged:
                      {
                        var x = (AnnotatedSyntheticEvent.AnnotatedLagChanged)tse;
                        var ann = x.item;

                        var pred = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.aoa));
                        var succ = views.activityViews.GetActivityView(Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(ann.@event.aob));

                        // The lag is converted with the hours per day of the predecessor's
                        // calendar (`aoa`), not the successor's.
                        var actualParam = inputs.activities.rawArrayUnsafe[ann.@event.aoa].calendarId;

                        var toHoursPerDay = Microsoft.FSharp.Core.FSharpValueOption<double>.NewValueSome(inputs.calendarVersions.rawArrayUnsafe[actualParam].conversionFactors.HoursPerDay);

                        var fromDur = Da.Shared.Helpers.getDurationString(toHoursPerDay, ann.@event.aoc);
                        var toDur = Da.Shared.Helpers.getDurationString(toHoursPerDay, ann.@event.aod);

                        var detail = $"Lag: {fromDur} → {toDur}";

                        // Picks the id, element type and position by how the relationship is
                        // drawn: tree and non-tree edges use the edge's midpoint, a collapsed
                        // relationship uses its node's center. A value matching none of the three
                        // arms throws at runtime.
                        var position = relationshipGeometries[ann.@event.anz] switch
                        {
                          Trees.RelationshipGeometry.TreeEdge k1x1 => (
                            _treeEdgeId: k1x1._treeEdgeId,
                            graphElementType: Shared.GeometryType.Edge,
                            center: getEdgePosition(rendering.EdgeStaticData[k1x1._treeEdgeId])
                          ),

                          Trees.RelationshipGeometry.NonTreeEdge k2x1 => (
                            _treeEdgeId: k2x1._nonTreeEdgeId,
                            graphElementType: Shared.GeometryType.Edge,
                            center: getEdgePosition(rendering.EdgeStaticData[k2x1._nonTreeEdgeId])
                          ),

                          Trees.RelationshipGeometry.Collapsed k3x1 => (
                            _treeEdgeId: k3x1._nodeId,
                            graphElementType: Shared.GeometryType.Node,
                            center: rendering.VertexData[k3x1._nodeId].center
                          )
                        };

                        // The unified relationship at `anz` supplies only the relation type for
                        // the label.
                        var uRel = unifiedSchedule.cwu.cwi.rawArrayUnsafe[ann.@event.anz];

                        var relAbbrev = Helpers.printRelTypeAbbrev(uRel.relType);

                        // The lag text is carried as the item's caption with a contribution
                        // measurement of 0.
                        var item2 = new Shared.GeometrySubannotationItem(detail, Shared.GeometrySubannotationMeasurement.NewContribution(0));

                        var label = string.Format("{0} ⮞ {1} ⮞ {2}",
                          pred.code,
                          relAbbrev,
                          succ.code);

                        var detail2 = string.Format("{0} ⮞ {1}",
                          pred.name,
                          succ.name);

                        // The heading uses the same predecessor ⮞ type ⮞ successor label format as
                        // the structure callouts, with the two names as the detail.
                        var subanno = new Shared.GeometrySubannotation(label, detail2, Shared.GeometrySubannotationIcon.Activity, new Shared.GeometrySubannotationItem[] { item2 });

                        // The callout id is the raw edge or node index, with no block base or
                        // vertex offset.
                        var annos = new Shared.GeometryAnnotation[] { new Shared.GeometryAnnotation(position._treeEdgeId, position.graphElementType, position.center, new Shared.GeometrySubannotation[] { subanno }) };

                        return new Shared.GeometryCalloutData(rendering.Id, annotationSetId, node.key, barScalar, annos);
                      }
                  }
              }
            }
        }
    }
}
