/*
 * Supports the program's update step. It manages a single cancellable calculation session,
 * compares Model values field by field, and recolours and relabels network vertices for the
 * current colour and label modes. It also maps a selected timeline node onto the matching node of
 * a newly partitioned dataset. Vertex data and tree nodes are read in parallel by index. Timeline
 * lookups try exact matches first, then revised events at the instant, then a progress interval
 * node. A session must be ended before another can start, and startPartitioningTask runs the
 * initial pipeline on the thread pool.
 */
namespace Da
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Util = UtilFs.General;
  using UtilFs.Collections;

  using Primavera;
   
  using static Types;
  using static DelayCalculation;
  using static Trees;
  using static Annotations;
  using static WbsTrees;
  using static Da.Shared.Helpers;
  using static ScheduleStructure;



  using Da.Shared;
  using SuperListBoxController = Controls.SuperListBoxController;
  using static Simulation;


  public static partial class Program
  {
    /// <summary>
    /// Only one token source may live on the manager at a time, so a second call before endSession
    /// throws. The returned session carries the new token and an end callback built from this
    /// manager.
    /// </summary>
    internal static CancellationSession startSession(CancellationSessionManager @this, Unit unitVar0)
    {
      if (@this.cts != null)
      {
        throw new InvalidOperationException("a session is still in progress");
      }
      // The source is stored on the manager so that cancelSession and endSession, which receive
      // only the manager, can reach it.
      @this.cts = new CancellationTokenSource();
      var onEnd = new SessionDisposeClosure(@this);
      return new CancellationSession(@this.cts.Token, onEnd);
    }
    
    /// <summary>
    /// Ending with no active session throws. Otherwise the source is disposed and cleared, which is
    /// what lets startSession succeed again.
    /// </summary>
    internal static void endSession(CancellationSessionManager @this, Unit unitVar0)
    {
      if (@this.cts != null) {} else
      {
        throw new InvalidOperationException("cannot end a nonexistent session");
      }
      @this.cts.Dispose();
      @this.cts = null;
    }
    
    /// <summary>
    /// Cancelling with no active session does nothing. Cancelling does not end the session: the
    /// source stays on the manager until endSession disposes it.
    /// </summary>
    internal static void cancelSession(CancellationSessionManager @this, Unit unitVar0)
    {
      if (@this.cts != null)
      {
        @this.cts.Cancel();
        return;
      }
    }
    
    /// <summary>
    /// Compares fields in a fixed order and returns false at the first mismatch. List boxes, the
    /// session manager and the progress view model go through the supplied comparer, screen and
    /// open project use their own comparer-aware Equals, and the two flags are compared directly.
    /// </summary>
    internal static bool modelEquals(Model @this, Model that, System.Collections.IEqualityComparer comp, Unit unitVar)
    {
      if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SuperListBoxController>(comp, @this.timelineListBox, that.timelineListBox))
      {
        if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SuperListBoxController>(comp, @this.reportTableOfContentsListBox, that.reportTableOfContentsListBox))
        {
          var thisScreen = @this.screen;
          var thatScreen = that.screen;
          if (thisScreen.Equals((object) thatScreen, comp))
          {
            if (@this.isNetworkScreenEnabled == that.isNetworkScreenEnabled)
            {
              var thisOpenProject = @this.openProjectModel;
              var thatOpenProject = that.openProjectModel;
              if (thisOpenProject.Equals((object) thatOpenProject, comp))
              {
                if (@this.isShuttingDown == that.isShuttingDown)
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<CancellationSessionManager>(comp, @this.cancellationSessionManager, that.cancellationSessionManager))
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<CalculationProgressVM>(comp, @this.calculationProgressVM, that.calculationProgressVM))
                    {
                      return true;
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else
                  {
                    return false;
                  }
                }
                else
                {
                  return false;
                }
              }
              else
              {
                return false;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Vertex j is coloured from treeNodesLookup[j], so both arrays must be indexed the same way.
    /// Activities get one colour. A chain gets a gradient from its first to its last colour. When
    /// the ends match, it gets a three-stop set through the first differing inner colour, or a
    /// single colour if there is none. Non-activity vertices are grey.
    /// </summary>
    internal static void assignVertexColors(NetworkRenderInputs rendering, TypedIndexArray<TreeNode> treeNodesLookup, GlobalActivityViews activityViews, FSharpFunc<int, Color> colorSetIdLookup)
    {
      // Registered colours are cleared first so that colour set ids from an earlier pass do not
      // pile up alongside the new ones.
      rendering.ClearRegisteredColors();

      var ms = rendering.VertexData;
      for (var j = 0; j < ms.Length; j++)
      {
        var m = ms[j];
        var node = treeNodesLookup[j];
        var m_mut = m; {
          var data = node.com;
          int colorSetId;
          if (data is NodeType.Activity)
          {
            var cof = ((NodeType.Activity)data).item;
            var color = colorSetIdLookup.Invoke(cof);
            // The activity view gets the same colour as the vertex, which keeps other views
            // showing activities in step with the network.
            activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(cof)).Color = color;
            colorSetId = rendering.RegisterColor(color);
          }
          else if (data is NodeType.SimpleChain)
          {
            var cofs = ((NodeType.SimpleChain)data).item;
            for (var index = 0; index < cofs.Length; index++)
            {
              var x = cofs[index];
              // Every activity in a chain gets its own colour on its view, even though the chain
              // vertex shows only two or three of them.
              activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(x.ActivityId)).Color = colorSetIdLookup.Invoke(x.ActivityId);
            }
            // Indexing the first and last links requires a non-empty chain. For a one-link chain
            // both reads hit the same activity, so the colours are equal.
            var colorFirst = colorSetIdLookup.Invoke(cofs[0].ActivityId);
            var colorLast = colorSetIdLookup.Invoke(cofs[cofs.Length - 1].ActivityId);
            if (!colorFirst.Equals(colorLast, LanguagePrimitives.GenericEqualityComparer)) {
              colorSetId = rendering.RegisterColorSet(colorFirst, colorLast);
            } else {
              // Scans the links after the first for the first colour different from the first
              // link's colour. The last link equals the first here, so it can never be the match.
              // Example: red, blue, red gives the set (red, blue, red); red, red, red finds
              // nothing.
              var match = SeqModule.TryFind(FSharpFunc<Color, bool>.FromConverter((c) => { return !c.Equals(colorFirst); }), SeqModule.Map(FSharpFunc<ChainLink, Color>.FromConverter((kw) => { return colorSetIdLookup.Invoke(kw.ActivityId); }), SeqModule.Skip(1, cofs)));
              if (match == null)
              {
                colorSetId = rendering.RegisterColor(colorFirst);
              } else
              {
                var color = match.Value;
                colorSetId = rendering.RegisterColorSet(colorFirst, color, colorLast);
              }
            }
          }
          else if (data.IsSourceVertex)
          {
            colorSetId = rendering.RegisterColor(Helpers.Colors.gray);
          }
          else {
            colorSetId = rendering.RegisterColor(Helpers.Colors.gray);
          }
          m_mut.colorSetId = colorSetId;
        }
      }
    }
    
    /// <summary>
    /// Picks a colour lookup for the current colour mode and hands it to assignVertexColors. Each
    /// lookup maps an activity id to a colour. Start and finish modes also take the data date, the
    /// time colourer and forward-pass remaining starts or finishes. Any other mode falls back to
    /// grey.
    /// </summary>
    public static void updateVertexColors<a>(UnifiedSchedule<a> unifiedSchedule, NetworkViewState networkState, ScheduleElementViews views, NetworkGeometry structure, CachedScheduleInputsAndOutputs inputsOutputs)
    {
      var dataDate = unifiedSchedule.cwt;
      var rendering = structure.rendering;
      var treeNodesLookup = treeNodesOf(structure);
      var activityViews = views.activityViews;
      var colorMode = networkState.colorsMode;
      if (colorMode.IsWbsColors) {
          var calData1 = inputsOutputs.inputs.activityWbsNodes;
          var wbsViews1 = views.wbsNodeViews;
          assignVertexColors(rendering, treeNodesLookup, activityViews, new WbsColorLookup(calData1, wbsViews1));
      } else if (colorMode.IsCalendarColors) {
          var activityParameters2 = inputsOutputs.inputs.activities;
          var activityCalendars2 = inputsOutputs.inputs.calendarVersions;
          var calendarViews2 = views.calendarViews;
          assignVertexColors(rendering, treeNodesLookup, activityViews, new CalendarColorLookup(activityParameters2, activityCalendars2, calendarViews2));
      } else if (colorMode.IsConstraintColors) {
          var constraints2 = inputsOutputs.inputs.activityConstraints;
          assignVertexColors(rendering, treeNodesLookup, activityViews, new ConstraintColorLookup(constraints2));
      } else if (colorMode.IsStartDateColors) {
          var colorer3 = views.timeColorer;
          var calData3 = inputsOutputs.outputs.forwardPass.actRemStarts;
          var activityParameters3 = inputsOutputs.inputs.activities;
          assignVertexColors(rendering, treeNodesLookup, activityViews, new StartTimeColorLookup(dataDate, colorer3, calData3, activityParameters3));
      } else if (colorMode.IsFinishDateColors) {
          var colorer4 = views.timeColorer;
          var calData4 = inputsOutputs.outputs.forwardPass.actRemFinishes;
          var activityParameters4 = inputsOutputs.inputs.activities;
          assignVertexColors(rendering, treeNodesLookup, activityViews, new FinishTimeColorLookup(dataDate, colorer4, calData4, activityParameters4));
      } else {
          assignVertexColors(rendering, treeNodesLookup, activityViews, GrayColorLookup.Instance);
      }
    }

    /// <summary>
    /// Writes a label per vertex for the label mode, using the same index pairing of vertex data
    /// and tree nodes as the colour pass. Chain labels are memoised in caches on the network view
    /// state, so repeated calls reuse strings across updates. The "no labels" mode yields empty
    /// strings everywhere.
    /// </summary>
    public static void updateVertexLabels<a>(UnifiedSchedule<a> unifiedSchedule, NetworkViewState networkState, NetworkGeometry structure, CachedScheduleInputsAndOutputs inputsOutputs)
    {
      var rendering = structure.rendering;
      var treeNodesLookup = treeNodesOf(structure);
      var ms = rendering.VertexData;
      var data0 = networkState.labelsMode;
      var activities = unifiedSchedule.cwu.cwo;
      var calendars = unifiedSchedule.cwu.cwq;
      var activityCalendars = inputsOutputs.inputs.activityNames;
      var memoCalendarNamesByI = networkState.singleActCodeAndNameLabels;
      var memoFirstAndLast = networkState.chainCodeOnlyLabelCache;
      var memoFirstAndLastCalendars = networkState.chainCodeAndNameLabelCache;
      for (var i = 0; i < ms.Length; i++)
      {
        var m = ms[i];
        var node = treeNodesLookup[i];
        var m_mut = m; {
          var data = node.com;
          string label;
          if (data is NodeType.Activity)
          {
            var i_ = ((NodeType.Activity)data).item;
            if (data0.IsActCodeOnly) {
              label = activities[i_];
            } else if (data0.IsActCodeAndName) {
              // In code-and-name mode, a single activity's label is read straight from a
              // per-activity cache on the view state, indexed by activity id; nothing is built
              // here.
              var calKey = memoCalendarNamesByI[i_];
              label = calKey;
            } else {
              label = "";
            }
          } else if (data is NodeType.SimpleChain)
          {
            var ins = ((NodeType.SimpleChain)data).item;
            var i1 = ins[0].ActivityId;
            var iN = ins[ins.Length - 1].ActivityId;
            if (data0.IsActCodeOnly) {
              var keyFirstLast = new ValueTuple<int, int>(i1, iN);
              // The code-only cache is keyed by the first and last activity ids. Two chains with
              // the same ends share one label, whatever their length.
              var match = Util.tryGetv(memoFirstAndLast, keyFirstLast);
              if (match.IsNone) {
                // Two links are joined with " and ", longer chains show the hidden count. Example:
                // a chain of five links gives "A ... 3 ... E".
                var infix = ins.Length == 2 ? " and " : $" ... {ins.Length - 2} ... ";
                label = activities[i1] + infix + activities[iN];
                memoFirstAndLast[new ValueTuple<int, int>(i1, iN)] = label;
              } else {
                label = match.Item;
              }
            } else if (data0.IsActCodeAndName) {
              var ical1 = activityCalendars[i1];
              var icalN = activityCalendars[iN];
              // This key is the first and last values from activityNames plus the chain length,
              // not the activity ids, and a miss stores the built label under the same key.
              var keyFirstLastCalendars = new ValueTuple<int, int, int>(ical1, ins.Length, icalN);
              var match2 = Util.tryGetv(memoFirstAndLastCalendars, keyFirstLastCalendars);
              if (match2.IsNone) {
                var infix = ins.Length == 2 ? " and " : $" ... {ins.Length - 2} ... ";
                label = activities[i1] + ": " + calendars[ical1] + infix + activities[iN] + ": " + calendars[icalN];
                memoFirstAndLastCalendars[new ValueTuple<int, int, int>(ical1, ins.Length, icalN)] = label;
              } else {
                label = match2.Item;
              }
            } else {
              label = "";
            }
          } else if (data.IsSourceVertex)
          {
            if (data0.IsActCodeOnly) {
              label = "FIN";
            } else if (data0.IsActCodeAndName) {
              label = "FIN: [Project Finish]";
            } else {
              label = "";
            }
          } else
          {
            if (data0.IsActCodeOnly) {
              label = "STA";
            } else if (data0.IsActCodeAndName) {
              label = "STA: [Project Start]";
            } else {
              label = "";
            }
          }
          m_mut.label = label;
        }
      }
    }
    
    /// <summary>
    /// Picks one progress interval node at an instant. With three intersecting nodes it takes the
    /// middle one. With two it prefers the first only when that node has zero length, otherwise the
    /// second. Any other count takes the first, which requires at least one node.
    /// </summary>
    internal static TimelineNode pickProgressNodeAtInstant(Timeline timeline, int instant)
    {
      var progressNodes = TimelineModule.getProgressIntervalNodesIntersectingInstant(instant, timeline);
      if (progressNodes.Length == 3) {
        return progressNodes[1];
      } else if (progressNodes.Length == 2) {
        return TimelineModule.getLength(progressNodes[0]) == 0 ? progressNodes[0] : progressNodes[1];
      } else {
        return progressNodes[0];
      }
    }

    /// <summary>
    /// Falls back in three steps: the revised event for this period and batch id, then the first
    /// revised event at the data date, then a progress node at the data date. Every branch returns
    /// ValueSome, and the pointer keeps the given data date.
    /// </summary>
    internal static FSharpValueOption<TimelineNodePtr> findRevisedEventNodePtr(PartitionedDataset nextPartitionedDataset, int periodId, int dataDate, int batchId)
    {
      var matchValue = TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(periodId, batchId, nextPartitionedDataset.timeline);
      if (matchValue.IsNone) {
        var matchValue2 = TimelineModule.getFirstScheduleRevisedEventNodeAtInstant(dataDate, nextPartitionedDataset.timeline);
        if (matchValue2.IsNone) {
          return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, pickProgressNodeAtInstant(nextPartitionedDataset.timeline, dataDate).key, dataDate));
        } else {
          var chosen = matchValue2.Item;
          return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, dataDate));
        }
      } else {
        var chosen = matchValue.Item;
        return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, dataDate));
      }
    }

    /// <summary>
    /// Looks for the revision group of the given kind under the revised event for this period and
    /// batch. If either the event or the group is missing, it falls back to the revised event
    /// pointer, which itself always resolves.
    /// </summary>
    internal static FSharpValueOption<TimelineNodePtr> findRevisionNodePtr(PartitionedDataset nextPartitionedDataset, int periodId, int dataDate, int batchId, SyntheticEventKind revisionKind)
    {
      var matchValue = ValueOption.Map<TimelineNode, TimelineNodePtr>(FSharpFunc<TimelineNode, TimelineNodePtr>.FromConverter((chosen) => { return new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, dataDate); }), ValueOption.Bind<TimelineNode, TimelineNode>(FSharpFunc<TimelineNode, FSharpValueOption<TimelineNode>>.FromConverter((revisedNode) => { return TimelineModule.getScheduleRevisionGroupNodeOfKind(revisionKind, revisedNode); }), TimelineModule.getScheduleRevisedEventNodeWithSyntheticBatchId(periodId, batchId, nextPartitionedDataset.timeline)));
      if (matchValue.IsNone)
      {
        return findRevisedEventNodePtr(nextPartitionedDataset, periodId, dataDate, batchId);
      }
      else
      {
        return matchValue;
      }
    }
    
    /// <summary>
    /// With no selection there is nothing to carry across, so the new timeline starts with no
    /// selected node.
    /// </summary>
    public static FSharpValueOption<TimelineNodePtr> getCorrespondingNodeInNewTimeline(Annotations.SimulationModel prevDatasetModel, PartitionedDataset nextPartitionedDataset)
    {
      var matchValue = prevDatasetModel.timelineState.selectedNode;
      if (matchValue.IsNone)
      {
        return FSharpValueOption<TimelineNodePtr>.ValueNone;
      } else
      {
        // The null is the F# unit argument expected by findCorrespondingNode.
        return findCorrespondingNode(prevDatasetModel, nextPartitionedDataset, matchValue, null);
      }
    }
    
    /// <summary>
    /// Requires matchValue to be ValueSome. Dispatches on the old node's type and finds the same
    /// logical node in the new timeline within the same period id, keeping the old instant. Exact
    /// matches are tried first, and most branches fall back to coarser nodes rather than returning
    /// ValueNone.
    /// </summary>
    internal static FSharpValueOption<TimelineNodePtr> findCorrespondingNode(Annotations.SimulationModel prevDatasetModel, PartitionedDataset nextPartitionedDataset, FSharpValueOption<TimelineNodePtr> matchValue, Unit unitVar)
    {
      var ptr = matchValue.Item;
      var pn = ptr.Node;
      var periodId = TimelineModule.getPeriodId(pn);
      var data = pn.nodeType;
      if (data is TimelineNodeType.TimelinePeriod)
      {
        // A period maps directly to the new timeline's root for the same period id, which assumes
        // the new timeline has at least as many periods.
        return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, nextPartitionedDataset.timeline.periodRoots.rawArrayUnsafe[periodId].key, ptr.instant));
      }
      else if (data is TimelineNodeType.TimelineInstant)
      {
        var data2 = ((TimelineNodeType.TimelineInstant)data).item;
        // An instant node matches when its node type equals the old one. If none matches, a
        // progress node at the old instant is used instead.
        var found = UtilFs.Collections.Array.tryFindv(FSharpFunc<TimelineNode, bool>.FromConverter((st) => { return st.nodeType.Equals(TimelineNodeType.NewTimelineInstant(data2)); }), nextPartitionedDataset.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId].instantNodes);
        var chosen = found.IsNone ? pickProgressNodeAtInstant(nextPartitionedDataset.timeline, ptr.instant) : found.Item;
        return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, ptr.instant));
      }
      else if (data is TimelineNodeType.ProgressInterval)
      {
        var data3 = ((TimelineNodeType.ProgressInterval)data).item;
        var partition = data3.partition;
        // Progress intervals are matched by partition; with no match, the code falls back to a
        // progress node at the old instant.
        var found = UtilFs.Collections.Array.tryFindv(new MatchesPartition(partition), nextPartitionedDataset.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId].progressIntervalNodes);
        var chosen = found.IsNone ? pickProgressNodeAtInstant(nextPartitionedDataset.timeline, ptr.instant) : found.Item;
        return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, ptr.instant));
      }
      else
      if (data is TimelineNodeType.ScheduleRevisedEvent)
      {
        var data4 = ((TimelineNodeType.ScheduleRevisedEvent)data).item;
        // Revised events are located by batch id with the same fallbacks as
        // findRevisedEventNodePtr, using the old pointer's instant as the data date.
        return findRevisedEventNodePtr(nextPartitionedDataset, periodId, ptr.instant, data4.batchId);
      }
      else if (data is TimelineNodeType.EngineEvent)
      {
        var data5 = ((TimelineNodeType.EngineEvent)data).item;
        // The engine event of the same kind and data in the new analysis (the engine's event
        // details carry no milestone id to match by).
        var detail = prevDatasetModel.partitioned.simulated.simulations.rawArrayUnsafe[periodId].events.rawArrayUnsafe[data5.partition.firstEventIndex].detail;
        var nextEvents = nextPartitionedDataset.simulated.simulations.rawArrayUnsafe[periodId].events;
        // ArrayModule.Find throws KeyNotFoundException when no engine event node matches, so this
        // branch assumes the new analysis contains an event with the same detail.
        return FSharpValueOption<TimelineNodePtr>.NewValueSome(new TimelineNodePtr(nextPartitionedDataset.timeline, ArrayModule.Find<TimelineNode>(new MatchesEngineEventDetail(detail, nextEvents), nextPartitionedDataset.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId].engineEventNodes).key, ptr.instant));
      }
      else
      if (data is TimelineNodeType.ScheduleRevisionGroup)
      {
        var data6 = ((TimelineNodeType.ScheduleRevisionGroup)data).item;
        // Reading .Value assumes every revision group node carries a batch id; a node without one
        // would throw here.
        return findRevisionNodePtr(nextPartitionedDataset, periodId, ptr.instant, TimelineModule.tryGetBatchId(pn).Value, data6.revKind);
      }
      else
      {
        var data7 = ((TimelineNodeType.ScheduleRevision)data).item;
        // A revision is matched by kind and target under the period root. On a miss, it falls back
        // to the revision group of the same kind, then to the revised event.
        var found = ValueOption.Map<TimelineNode, TimelineNodePtr>(FSharpFunc<TimelineNode, TimelineNodePtr>.FromConverter((chosen) => { return new TimelineNodePtr(nextPartitionedDataset.timeline, chosen.key, ptr.instant); }), TimelineModule.getScheduleRevisionNodeWithKindAndTarget(data7.revision, nextPartitionedDataset.timeline.periodRoots.rawArrayUnsafe[periodId]));
        var batchId = TimelineModule.tryGetBatchId(pn).Value;
        var revisionKind = AnnotatedSyntheticEventModule.getKind(data7.revision);
        if (found.IsNone)
        {
          return findRevisionNodePtr(nextPartitionedDataset, periodId, ptr.instant, batchId, revisionKind);
        }
        return found;
      }
    }
    
    /// <summary>
    /// Keeps the selected node if it strictly contains the instant. Otherwise it uses the first
    /// event node when the instant is the first snapshot's data date, then the last revised event
    /// at the instant, then a progress node. The result is then lifted to its collapsed ancestor.
    /// </summary>
    public static TimelineNode getNodeFromCurrentInstant(Annotations.SimulationModel datasetModel, int instant)
    {
      FSharpValueOption<TimelineNode> match1;
      {
        var matchValue = datasetModel.timelineState.selectedNode;
        if (matchValue.IsSome)
        {
          var ptr = matchValue.Item;
          if (TimelineModule.containsInstantExclusive(instant, ptr.Node))
          {
            match1 = FSharpValueOption<TimelineNode>.NewValueSome(ptr.Node);
          } else
          {
            match1 = FSharpValueOption<TimelineNode>.ValueNone;
          }
        } else
        {
          match1 = FSharpValueOption<TimelineNode>.ValueNone;
        }
      }
      var match = match1;
      var pt = datasetModel.partitioned.timeline;
      var pt2 = pt;
      TimelineNode nd;
      if (match.IsNone)
      {
        // Only the first snapshot's data date gets special handling: there the very first event
        // node of the first period is chosen rather than searching revised events.
        if (instant == datasetModel.partitioned.unified.snapshots.rawArrayUnsafe[0].dataDate)
        {
          nd = pt.timelineEventNodesByPeriod.rawArrayUnsafe[0].eventNodes.rawArrayUnsafe[0];
        } else {
          var match2 = TimelineModule.getLastScheduleRevisedEventNodeAtInstant(instant, pt);
          if (match2.IsNone) {
            nd = pickProgressNodeAtInstant(pt, instant);
          } else {
            nd = match2.Item;
          }
        }
      } else
      {
        nd = match.Item;
      }
      // Bubbling up means a node hidden inside a collapsed group is replaced by the visible
      // ancestor that represents it.
      return TimelineModule.bubbleUpCollapsed(pt2, nd);
    }

    public static AnnotationPage emptyPage => Da.Startup.Program.emptyAnnotationPage;
    
    /// <summary>
    /// Without a loaded dataset, the model is returned unchanged with an empty command list.
    /// Otherwise the whole update is delegated to f with the dataset's model.
    /// </summary>
    public static Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>> ifDatasetExists<a>(FSharpFunc<Annotations.SimulationModel, Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>>> f, Model model)
    {
      var matchValue = model.dataset;
      if (matchValue.IsNone)
      {
        return new Tuple<Model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>>(model, FSharpList<FSharpFunc<FSharpFunc<a, Unit>, Unit>>.Empty);
      } else
      {
        return f.Invoke(matchValue.Item);
      }
    }

    /// <summary>
    /// The pipeline runs on a thread pool thread; progress is reported through the supplied
    /// Progress, which posts to the context it captured when it was created.
    /// </summary>
    internal static Task<Cancellable<PartitionedDataset>> startPartitioningTask(ApplicationContext appCtx, Model model, LoadedDataset loadedDataset, ScheduleInputsOutputsCache inputsOutputsCache, System.Progress<CalculationProgress> progress, Unit unitVar0)
    {
      return Task.Run<Cancellable<PartitionedDataset>>(new Func<Cancellable<PartitionedDataset>>(new RunInitialPipeline(appCtx, model, loadedDataset, inputsOutputsCache, progress).Invoke));
    }
  }
}
