/*
 * Compares consecutive schedule snapshots and then splits the snapshot sequence into structurally
 * consistent spans for analysis. diffSnapshots walks parallel per-activity, per-WBS-node and
 * per-relationship arrays of a before and an after snapshot, and emits typed change events plus
 * batches of structure changes. analyzeStructureOfDataset replays those batches, adding activities
 * and links until an addition forms a cycle, and builds one treeified schedule per acyclic span.
 * It then analyzes the trees in parallel and maps every snapshot index to the analyzed structure
 * that covers it. The small factory methods wrap the global WBS node array and one snapshot's
 * activity-to-node map in F# function objects that tree building and analysis consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FSharp.Collections.ParallelSeq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
  public static partial class DelayCalculation
  {
    /// <summary>
    /// Before and after must share one indexing scheme: each loop runs over the length of a before
    /// array and reads the after array at the same index, so after arrays must be at least as long.
    /// The id is only passed through into the result.
    /// </summary>
    internal static DiffedSnapshots diffSnapshots(UnifiedDataset dataset, int id, Types.ScheduleSnapshot before, Types.ScheduleSnapshot after)
    {
      List<int> addedTasks = new List<int>();
      List<int> deletedTasks = new List<int>();
      List<int> addedLinks = new List<int>();
      List<int> deletedLinks = new List<int>();
      List<CalendarEditedEvent> calendarEdits = new List<CalendarEditedEvent>();
      List<ActivityStartedEvent> taskStarts = new List<ActivityStartedEvent>();
      List<ActivityFinishedEvent> taskFinishes = new List<ActivityFinishedEvent>();
      List<ActivityCalendarReassignedEvent> taskCalendarReassignments = new List<ActivityCalendarReassignedEvent>();
      List<ActivityTypeChangedEvent> taskTypeChanges = new List<ActivityTypeChangedEvent>();
      List<ConstraintChangedEvent> taskConstraintChanges = new List<ConstraintChangedEvent>();
      List<ActualStartImproperlyChangedEvent> taskActualStartImproperlyChanges = new List<ActualStartImproperlyChangedEvent>();
      List<ActualFinishImproperlyChangedEvent> taskActualFinishImproperlyChanges = new List<ActualFinishImproperlyChangedEvent>();
      List<SuspendResumeChangedEvent> taskSuspendResumeChanges = new List<SuspendResumeChangedEvent>();
      List<ActivityWbsNodeChangedEvent> taskWbsNodeChanges = new List<ActivityWbsNodeChangedEvent>();
      List<ActivityNameChangedEvent> taskNameChanges = new List<ActivityNameChangedEvent>();
      List<LagChangedEvent> linkLagChanges = new List<LagChangedEvent>();
      List<WbsNodeNameChangedEvent> structureNameChanges = new List<WbsNodeNameChangedEvent>();
      bool[] taskExists = before.activityExists.rawArrayUnsafe;
      bool[] taskExistsAfter = after.activityExists.rawArrayUnsafe;
      int[] taskCalendarPre = before.activityCalendarId.rawArrayUnsafe;
      int[] taskCalendar = after.activityCalendarId.rawArrayUnsafe;
      Primavera.ActivityType[] taskTypesPre = before.activityType.rawArrayUnsafe;
      Primavera.ActivityType[] taskTypes = after.activityType.rawArrayUnsafe;
      Primavera.ActivityConstraint[] taskConstraintsPre = before.activityConstraint.rawArrayUnsafe;
      Primavera.ActivityConstraint[] taskConstraints = after.activityConstraint.rawArrayUnsafe;
      int[] taskActualStartPre = before.activityActualStart.rawArrayUnsafe;
      int[] taskActualStart = after.activityActualStart.rawArrayUnsafe;
      int[] taskActualFinishPre = before.activityActualFinish.rawArrayUnsafe;
      int[] taskActualFinish = after.activityActualFinish.rawArrayUnsafe;
      int[] taskWbsNodesPre = before.activityWbsNode.rawArrayUnsafe;
      int[] taskWbsNodes = after.activityWbsNode.rawArrayUnsafe;
      int[] taskActivityNamesPre = before.activityName.rawArrayUnsafe;
      int[] taskActivityNames = after.activityName.rawArrayUnsafe;
      // The same cutoff goes to mapActivityConstraint for both the old and new constraint, so both
      // mapped forms are computed against one reference date.
      DateTime cutoff = dataset.schedule.cwt;
      Types.UnifiedCalendarVersion[] calendarVersionsPreArr = before.calendarVersion.rawArrayUnsafe;
      Types.UnifiedCalendarVersion[] calendarVersionsArr = after.calendarVersion.rawArrayUnsafe;
      int k = 0;

      while (k < calendarVersionsPreArr.Length)
      {
        Types.UnifiedCalendarVersion calendarVersionPre = calendarVersionsPreArr[k];
        Types.UnifiedCalendarVersion calendarVersion = calendarVersionsArr[k];
        
        // F# generic equality compares the versions structurally, so a calendar counts as edited
        // when any field differs.
        if (!calendarVersionPre.Equals((object)calendarVersion, LanguagePrimitives.GenericEqualityComparer))
        {
          calendarEdits.Add(new CalendarEditedEvent(k * 1, calendarVersionsPreArr[k].id, calendarVersionsPreArr[k].processedId, calendarVersionsArr[k].id, calendarVersionsArr[k].processedId));
        }
        k = k + 1;
      }

      int dataDate = before.dataDate;
      // The after snapshot's projectId, which analyzeStructureOfDataset uses as an index into the
      // snapshot array, stamps type changes and improper actual-date changes.
      int calendarChangesTime = after.projectId;
      int i = 0;
      
      while (i < taskExists.Length)
      {
        bool existedBefore = taskExists[i];
        bool isStillActive = taskExistsAfter[i];
        
        // Only activities present in both snapshots are compared field by field; an activity
        // present in neither snapshot yields nothing.
        if (existedBefore && isStillActive)
        {
          int tToken = i * 1;
          if (taskCalendarPre[i] != taskCalendar[i])
          {
            taskCalendarReassignments.Add(new ActivityCalendarReassignedEvent(i * 1, taskCalendarPre[i], taskCalendar[i]));
          }
          if (taskTypesPre[i] != taskTypes[i])
          {
            Primavera.ActivityType preActType = taskTypesPre[i];
            Primavera.ActivityType postActType = taskTypes[i];
            taskTypeChanges.Add(new ActivityTypeChangedEvent(calendarChangesTime, tToken, preActType, postActType));
          }
          Primavera.ActivityConstraint preConstraint = taskConstraintsPre[i];
          Primavera.ActivityConstraint postConstraint = taskConstraints[i];
          if (!preConstraint.Equals((object)postConstraint, LanguagePrimitives.GenericEqualityComparer))
          {
            taskConstraintChanges.Add(new ConstraintChangedEvent(tToken, taskConstraintsPre[i], mapActivityConstraint(cutoff, taskConstraintsPre[i]), taskConstraints[i], mapActivityConstraint(cutoff, taskConstraints[i])));
          }
          if (taskActualStartPre[i] != taskActualStart[i])
          {
            FSharpValueOption<int> startPre;
            // int.MaxValue marks an unset actual date and becomes ValueNone.
            if (taskActualStartPre[i] == int.MaxValue)
            {
              startPre = FSharpValueOption<int>.ValueNone;
            }
            else
            {
              startPre = FSharpValueOption<int>.NewValueSome(taskActualStartPre[i]);
            }
            FSharpValueOption<int> startPost = taskActualStart[i] == int.MaxValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(taskActualStart[i]);
            // A change counts as a proper start only when the date goes from unset to set on or
            // after the before snapshot's data date; clearing, editing an existing date or
            // backdating is recorded as improper. Example: with dataDate 100, MaxValue to 120 is a
            // start, while MaxValue to 90 and 110 to 120 are improper.
            if (startPre.IsNone && startPost.IsSome && startPost.Value >= dataDate)
            {
              taskStarts.Add(new ActivityStartedEvent(tToken, startPost.Value));
            }
            else
            {
              taskActualStartImproperlyChanges.Add(new ActualStartImproperlyChangedEvent(calendarChangesTime, tToken, startPre, startPost));
            }
          }
          if (taskActualFinishPre[i] != taskActualFinish[i])
          {
            FSharpValueOption<int> finishPre;
            if (taskActualFinishPre[i] == int.MaxValue)
            {
              finishPre = FSharpValueOption<int>.ValueNone;
            }
            else
            {
              finishPre = FSharpValueOption<int>.NewValueSome(taskActualFinishPre[i]);
            }
            FSharpValueOption<int> finishPost = taskActualFinish[i] == int.MaxValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(taskActualFinish[i]);
            // Actual finishes follow the same rule as actual starts, also measured against the
            // before snapshot's data date.
            if (finishPre.IsNone && finishPost.IsSome && finishPost.Value >= dataDate)
            {
              taskFinishes.Add(new ActivityFinishedEvent(tToken, finishPost.Value));
            }
            else
            {
              taskActualFinishImproperlyChanges.Add(new ActualFinishImproperlyChangedEvent(calendarChangesTime, tToken, finishPre, finishPost));
            }
          }
          if (taskWbsNodesPre[i] != taskWbsNodes[i])
          {
            taskWbsNodeChanges.Add(new ActivityWbsNodeChangedEvent(tToken, taskWbsNodesPre[i], taskWbsNodes[i]));
          }
          if (taskActivityNamesPre[i] != taskActivityNames[i])
          {
            taskNameChanges.Add(new ActivityNameChangedEvent(tToken, taskActivityNamesPre[i], taskActivityNames[i]));
          }
        }
        else if (existedBefore && !isStillActive)
        {
          // Deleted and added activities are recorded only as indices; getFragnets groups them
          // after the loop.
          deletedTasks.Add(i * 1);
        }
        else if (!existedBefore && isStillActive)
        {
          addedTasks.Add(i * 1);
        }
        
        i++;
      }

      // Suspend/resume data is held in keyed maps rather than arrays, so both directions are
      // walked: this pass covers keys in the before map, and the next pass covers keys found only
      // in the after map. int.MinValue in the resume slot means no resume date, while the suspend
      // slot is always reported as a value.
      Dictionary<int, ValueTuple<int, int>> mapBefore = before.activitySuspendResume;
      Dictionary<int, ValueTuple<int, int>> mapAfter = after.activitySuspendResume;
      Dictionary<int, ValueTuple<int, int>>.Enumerator enumerator2 = mapBefore.GetEnumerator();
      
      try
      {
        while (enumerator2.MoveNext())
        {
          KeyValuePair<int, ValueTuple<int, int>> kvp = enumerator2.Current;
          ValueTuple<int, int> valueBefore = kvp.Value;
          int suspendBefore = valueBefore.Item1;
          int resumeBefore = valueBefore.Item2;
          int key = kvp.Key;
          FSharpValueOption<ValueTuple<int, int>> suspendResumeAfter = UtilFs.General.__na0737b51f2201b12c048cd47<int, ValueTuple<int, int>>(mapAfter, key);
          
          // When the lookup yields no value, the entry was removed, so the after side is reported
          // as none for both dates.
          if (suspendResumeAfter.IsNone)
          {
            taskSuspendResumeChanges.Add(new SuspendResumeChangedEvent(kvp.Key, FSharpValueOption<int>.NewValueSome(suspendBefore), resumeBefore == int.MinValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(resumeBefore), FSharpValueOption<int>.ValueNone, FSharpValueOption<int>.ValueNone));
          }
          else
          {
            ValueTuple<int, int> valueAfter = suspendResumeAfter.Value;
            int suspendAfter = valueAfter.Item1;
            valueAfter = suspendResumeAfter.Value;
            int resumeAfter = valueAfter.Item2;
            
            // An unchanged suspend/resume pair produces no event.
            if (suspendBefore != suspendAfter || resumeBefore != resumeAfter)
            {
              taskSuspendResumeChanges.Add(new SuspendResumeChangedEvent(kvp.Key, FSharpValueOption<int>.NewValueSome(suspendBefore), resumeBefore == int.MinValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(resumeBefore), FSharpValueOption<int>.NewValueSome(suspendAfter), resumeAfter == int.MinValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(resumeAfter)));
            }
          }
        }
      }

      finally
      {
        enumerator2.Dispose();
      }
      
      enumerator2 = mapAfter.GetEnumerator();
      try
      {
        while (enumerator2.MoveNext())
        {
          KeyValuePair<int, ValueTuple<int, int>> kvp = enumerator2.Current;
          // Keys already handled by the first pass are skipped, so each key yields at most one
          // event.
          if (mapBefore.ContainsKey(kvp.Key))
          {
            continue;
          }
          ValueTuple<int, int> valueAfter = kvp.Value;
          int suspendAfter = valueAfter.Item1;
          int resumeAfter = valueAfter.Item2;
          int key = kvp.Key;
          taskSuspendResumeChanges.Add(new SuspendResumeChangedEvent(key, FSharpValueOption<int>.ValueNone, FSharpValueOption<int>.ValueNone, FSharpValueOption<int>.NewValueSome(suspendAfter), resumeAfter == int.MinValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(resumeAfter)));
        }
      }

      finally
      {
        enumerator2.Dispose();
      }

      bool[] wbsNodeExists = before.wbsNodeExists.rawArrayUnsafe;
      bool[] wbsNodeExistsAfter = after.wbsNodeExists.rawArrayUnsafe;
      int[] wbsNodeNamesPre = before.wbsNodeName.rawArrayUnsafe;
      int[] wbsNodeNames = after.wbsNodeName.rawArrayUnsafe;
      Types.UnifiedNetwork network = dataset.schedule.cwu;

      // Only renames are reported for WBS nodes; nodes added or removed between snapshots produce
      // no event here.
      for
      (
        i = 0;
        i < wbsNodeExists.Length;
        i++
      )
      {
        bool nodeExistedBefore = wbsNodeExists[i];
        bool nodeStillExists = wbsNodeExistsAfter[i];
        
        if (nodeExistedBefore && nodeStillExists)
        {
          if (wbsNodeNamesPre[i] != wbsNodeNames[i])
          {
            structureNameChanges.Add(new WbsNodeNameChangedEvent(i * 1, wbsNodeNamesPre[i], wbsNodeNames[i]));
          }
        }
      }
      
      bool[] linkExists = before.relationshipExists.rawArrayUnsafe;
      bool[] linkExistsAfter = after.relationshipExists.rawArrayUnsafe;
      int[] linkLagsPre = before.relationshipLag.rawArrayUnsafe;
      int[] linkLags = after.relationshipLag.rawArrayUnsafe;
      UtilFs.Collections.TypedIndexArray<Types.UnifiedRel> rels = network.cwi;
      int j = 0;

      while (j < linkExists.Length)
      {
        bool linkExistedBefore = linkExists[j];
        bool linkStillExists = linkExistsAfter[j];
        
        if (linkExistedBefore && linkStillExists)
        {
          if (linkLagsPre[j] != linkLags[j])
          {
            int relToken = j * 1;
            // The relationship index doubles as the index into the network's relationship array,
            // and the event takes that relationship's id and its predecessor and successor
            // activity ids.
            Types.UnifiedRel rel = rels.rawArrayUnsafe[relToken];
            linkLagChanges.Add(new LagChangedEvent(rel.id, rel.predActId, rel.succActId, linkLagsPre[j], linkLags[j]));
          }
        }
        else if (linkExistedBefore && !linkStillExists)
        {
          deletedLinks.Add(j * 1);
        }
        else if (!linkExistedBefore && linkStillExists)
        {
          addedLinks.Add(j * 1);
        }
        
        j++;
      }
      
      // Deleted activities are grouped using the before snapshot and added ones using the after
      // snapshot. These groups are then combined with the added and deleted link indices into the
      // structure change batches that analyzeStructureOfDataset replays.
      ScheduleStructure.Fragnet[] deletedRels = ScheduleStructure.getFragnets(deletedTasks, network, before);
      ScheduleStructure.Fragnet[] createdRels = ScheduleStructure.getFragnets(addedTasks, network, after);
      ScheduleStructure.StructureChangeBatch[] changes = ScheduleStructure.batchStructureChanges(network, createdRels, deletedRels, addedLinks, deletedLinks);
      // The activity loop appends starts and finishes in activity index order; here they are
      // re-sorted by the key each index selector returns.
      UtilFs.Collections.ResizeArray.sortBy<ActivityStartedEvent, int>(StartedActivityIndex.Instance, taskStarts);
      UtilFs.Collections.ResizeArray.sortBy<ActivityFinishedEvent, int>(FinishedActivityIndex.Instance, taskFinishes);
      return new DiffedSnapshots(id, before, after, changes, calendarEdits.ToArray(), taskStarts.ToArray(), taskFinishes.ToArray(), taskCalendarReassignments.ToArray(), taskTypeChanges.ToArray(), taskConstraintChanges.ToArray(), taskActualStartImproperlyChanges.ToArray(), taskActualFinishImproperlyChanges.ToArray(), taskSuspendResumeChanges.ToArray(), taskWbsNodeChanges.ToArray(), taskNameChanges.ToArray(), linkLagChanges.ToArray(), structureNameChanges.ToArray());
    }

    /// <summary>
    /// Each factory captures the global WBS node array and one snapshot's activity-to-node map, so
    /// the returned function reflects that snapshot's WBS assignments.
    /// </summary>
    internal static FSharpFunc<IEnumerable<Types.UnifiedRel>, int> createMostInwardPredecessorPicker(UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, UtilFs.Collections.TypedIndexArray<int> actWbsNodes)
    {
      return new MostInwardPredecessorPicker(globalWbsNodes, actWbsNodes);
    }

    internal static FSharpFunc<int, string> createActivityWbsCodeGetter(UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, UtilFs.Collections.TypedIndexArray<int> actWbsNodes)
    {
      return new ActivityWbsCode(globalWbsNodes, actWbsNodes);
    }

    internal static FSharpFunc<Trees.ChainLink[], string> createChainWbsCodeGetter(UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, UtilFs.Collections.TypedIndexArray<int> actWbsNodes)
    {
      return new ChainCommonWbsCode(globalWbsNodes, actWbsNodes);
    }

    /// <summary>
    /// Reports the average completion over all structures, scaled into the
    /// range from 80 to 100 percent.
    /// </summary>
    internal static void reportStructureAnalysisProgress(FSharpFunc<int, Unit> reportPercent, Dictionary<int, double> percentCompleteByStructure, Unit unitVar0)
    {
      double totalProgress = 0.0;
      Dictionary<int, double>.Enumerator enumerator = percentCompleteByStructure.GetEnumerator();

      try
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, double> kvp = enumerator.Current;
          totalProgress = totalProgress + kvp.Value;
        }
      }

      finally
      {
        enumerator.Dispose();
      }

      // Each value is treated as a fraction from 0 to 1, and the cast truncates. Example: values
      // 0.5 and 1.0 average 0.75, giving 0.75 * 20 + 80 = 95.
      double estTprog = totalProgress / (double)percentCompleteByStructure.Count;
      reportPercent.Invoke((int)(estTprog * (100.0 - 80.0) + 80.0));
    }

    internal static int sharedWbsDepth(UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, UtilFs.Collections.TypedIndexArray<int> actWbsNodes, Types.UnifiedRel succRel)
    {
      // Both ends of the relationship are mapped through actWbsNodes to their WBS nodes. The
      // result is the depth of their deepest common ancestor, so a larger value means the two
      // activities share more of their WBS path.
      Types.UnifiedWbsNode wbs1 = globalWbsNodes.rawArrayUnsafe[actWbsNodes.rawArrayUnsafe[succRel.predActId]];
      Types.UnifiedWbsNode wbs2 = globalWbsNodes.rawArrayUnsafe[actWbsNodes.rawArrayUnsafe[succRel.succActId]];
      return WbsTrees.getDeepestCommonAncestor(wbs1, wbs2).depth;
    }

    /// <summary>
    /// Progress up to 80 percent covers diff replay and tree building, and the rest covers the
    /// parallel analysis. The dataset must hold at least one snapshot, because snapshot 0 seeds the
    /// existence arrays.
    /// </summary>
    public static StructureAnalyzedDataset analyzeStructureOfDataset(CancellationToken token, FSharpFunc<int, Unit> reportPercent, DiffedDataset dataset)
    {
      double endProgress = 80.0;
      System.Diagnostics.Stopwatch totalStopwatch = System.Diagnostics.Stopwatch.StartNew();
      reportPercent.Invoke(0);
      Types.UnifiedNetwork network = dataset.unified.schedule.cwu;
      // stack and visited are scratch buffers shared by every containsCycle and sortTopologically
      // call below.
      Stack<int> stack = new Stack<int>();
      UtilFs.Collections.TypedIndexArray<VisitState> visited = new UtilFs.Collections.TypedIndexArray<VisitState>(ArrayModule.ZeroCreate<VisitState>(network.cwg));
      UtilFs.Collections.TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes = dataset.unified.schedule.cww.nodes;
      // tasks and links start as copies of snapshot 0's existence flags and grow as batches are
      // applied. activeTasks and activeLinks hold the state as it was before the current diff's
      // additions.
      UtilFs.Collections.TypedIndexArray<bool> tasks = new UtilFs.Collections.TypedIndexArray<bool>(ArrayModule.ZeroCreate<bool>(dataset.unified.snapshots.rawArrayUnsafe[0].activityExists.rawArrayUnsafe.Length));
      Array.Copy(dataset.unified.snapshots.rawArrayUnsafe[0].activityExists.rawArrayUnsafe, tasks.rawArrayUnsafe, tasks.rawArrayUnsafe.Length);
      UtilFs.Collections.TypedIndexArray<bool> links = new UtilFs.Collections.TypedIndexArray<bool>(ArrayModule.ZeroCreate<bool>(dataset.unified.snapshots.rawArrayUnsafe[0].relationshipExists.rawArrayUnsafe.Length));
      Array.Copy(dataset.unified.snapshots.rawArrayUnsafe[0].relationshipExists.rawArrayUnsafe, links.rawArrayUnsafe, links.rawArrayUnsafe.Length);
      UtilFs.Collections.TypedIndexArray<bool> activeTasks = new UtilFs.Collections.TypedIndexArray<bool>(ArrayModule.ZeroCreate<bool>(tasks.rawArrayUnsafe.Length));
      UtilFs.Collections.TypedIndexArray<bool> activeLinks = new UtilFs.Collections.TypedIndexArray<bool>(ArrayModule.ZeroCreate<bool>(links.rawArrayUnsafe.Length));
      List<Tuple<int, int[], Trees.TreeifiedSchedule>> bashTrees = new List<Tuple<int, int[], Trees.TreeifiedSchedule>>();
      // lastSnapshot is the snapshot index where the current span begins; that snapshot's activity
      // types and WBS assignments are used when the span's tree is built.
      int lastSnapshot = 0;

      for (int i = 0; i < dataset.diffs.rawArrayUnsafe.Length; i++)
      {
        // Progress is divided over n + 1 steps, so this loop never reaches 80 before the final
        // tree is built. Example: with 4 diffs, diff 2 reports 2 / 5 * 80 = 32.
        reportPercent.Invoke((int)((double)i / ((double)dataset.diffs.rawArrayUnsafe.Length + 1.0) * 80.0));
        DiffedSnapshots diff = dataset.diffs.rawArrayUnsafe[i * 1];
        token.ThrowIfCancellationRequested();
        
        // A diff with no structure change batches leaves the current span unchanged.
        if (diff.aoo.Length == 0)
        {
          continue;
        }
        
        // Saving the state before additions lets the span be closed in its last acyclic form if
        // this diff's additions create a cycle.
        Array.Copy(tasks.rawArrayUnsafe, activeTasks.rawArrayUnsafe, tasks.rawArrayUnsafe.Length);
        Array.Copy(links.rawArrayUnsafe, activeLinks.rawArrayUnsafe, links.rawArrayUnsafe.Length);
        ScheduleStructure.StructureChangeBatch[] batches = diff.aoo;
        int j = 0;
        
        while (j < batches.Length)
        {
          ScheduleStructure.StructureChangeBatch b = batches[j];
          // Only additions are applied, so the working network is the union of everything present
          // since the span began; deletions never shrink it.
          ScheduleStructure.applyBatchAdditions(b, tasks, links);
          j = j + 1;
        }

        // If the union stays acyclic, the span extends to include this diff and lastSnapshot stays
        // where it is.
        if (!containsCycle(network, stack, visited, tasks, links))
        {
          continue;
        }
        
        // A cycle closes the span: the pre-addition union is ordered topologically and treeified
        // using the types and WBS assignments of the span's first snapshot.
        int[] trUnifiedTaskToBashTask = sortTopologically(network, stack, visited, activeTasks, activeLinks);
        UtilFs.Collections.TypedIndexArray<Primavera.ActivityType> activityTypes = dataset.unified.snapshots.rawArrayUnsafe[lastSnapshot].activityType;
        UtilFs.Collections.TypedIndexArray<int> actWbsNodes = dataset.unified.snapshots.rawArrayUnsafe[lastSnapshot].activityWbsNode;
        FSharpFunc<IEnumerable<Types.UnifiedRel>, int> mostInwardPredWithDatedPred = createMostInwardPredecessorPicker(globalWbsNodes, actWbsNodes);
        Trees.TreeifiedSchedule bashTree = Trees.treeifySchedule(new RelsMeasure(mostInwardPredWithDatedPred), trUnifiedTaskToBashTask, activeTasks, activeLinks, activityTypes, network);
        bashTrees.Add(new Tuple<int, int[], Trees.TreeifiedSchedule>(lastSnapshot, trUnifiedTaskToBashTask, bashTree));
        // The next span restarts from the existence flags of the diff's aon snapshot rather than
        // from the union, and that snapshot's projectId becomes the new start index.
        Array.Copy(diff.aon.activityExists.rawArrayUnsafe, tasks.rawArrayUnsafe, tasks.rawArrayUnsafe.Length);
        Array.Copy(diff.aon.relationshipExists.rawArrayUnsafe, links.rawArrayUnsafe, links.rawArrayUnsafe.Length);
        lastSnapshot = diff.aon.projectId;
      }

      reportPercent.Invoke((int)((double)dataset.diffs.rawArrayUnsafe.Length / ((double)dataset.diffs.rawArrayUnsafe.Length + 1.0) * 80.0));
      // The last open span is always closed here, so bashTrees holds at least one tree; this final
      // tree is measured with OtherRelsMeasure instead of RelsMeasure.
      int[] taskIdToTask = sortTopologically(network, stack, visited, tasks, links);
      UtilFs.Collections.TypedIndexArray<Primavera.ActivityType> activityTypes2 = dataset.unified.snapshots.rawArrayUnsafe[lastSnapshot].activityType;
      UtilFs.Collections.TypedIndexArray<int> actWbsNodes2 = dataset.unified.snapshots.rawArrayUnsafe[lastSnapshot].activityWbsNode;
      FSharpFunc<IEnumerable<Types.UnifiedRel>, int> mostInwardPredWithDatedPred2 = createMostInwardPredecessorPicker(globalWbsNodes, actWbsNodes2);
      Trees.TreeifiedSchedule bashTree2 = Trees.treeifySchedule(new OtherRelsMeasure(mostInwardPredWithDatedPred2), taskIdToTask, tasks, links, activityTypes2, network);
      bashTrees.Add(new Tuple<int, int[], Trees.TreeifiedSchedule>(lastSnapshot, taskIdToTask, bashTree2));
      reportPercent.Invoke((int)endProgress);
      Dictionary<int, double> percentCompleteByStructure = new Dictionary<int, double>();
      
      // The same percentCompleteByStructure dictionary is passed to StructureProgressUpdater,
      // which is called with each tree and its index, and to TreeStructureAnalyzer, which also
      // receives reportPercent.
      SeqModule.IterateIndexed<Tuple<int, int[], Trees.TreeifiedSchedule>>(new StructureProgressUpdater(percentCompleteByStructure), bashTrees);
      // ordered keeps the parallel results in bashTrees order, so projectFragments[i] matches tree
      // i. withCancellation lets the token stop the parallel work, and ToArray below forces that
      // work to run.
      ParallelQuery<Tuple<int, int[], Trees.TreeifiedSchedule>> orderedTrees = PSeqModule.ordered<Tuple<int, int[], Trees.TreeifiedSchedule>>(bashTrees);
      ParallelQuery<Tuple<int, int[], Trees.TreeifiedSchedule>> cancellableTrees = PSeqModule.withCancellation<Tuple<int, int[], Trees.TreeifiedSchedule>>(token, orderedTrees);
      ParallelQuery<ScheduleStructure.AnalyzedStructure> structureAnalyzedSchedule = PSeqModule.mapi<Tuple<int, int[], Trees.TreeifiedSchedule>, ScheduleStructure.AnalyzedStructure>(new TreeStructureAnalyzer(reportPercent, dataset, network, globalWbsNodes, percentCompleteByStructure), cancellableTrees);
      IEnumerable<ScheduleStructure.AnalyzedStructure> analyzedFragments = structureAnalyzedSchedule;
      UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure> projectFragments = new UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure>(SeqModule.ToArray<ScheduleStructure.AnalyzedStructure>(analyzedFragments));
      // taskFinishPct has one slot per snapshot and maps each snapshot index to the analyzed
      // structure of the span that contains it.
      UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure> taskFinishPct = new UtilFs.Collections.TypedIndexArray<ScheduleStructure.AnalyzedStructure>(ArrayModule.ZeroCreate<ScheduleStructure.AnalyzedStructure>(dataset.unified.snapshots.rawArrayUnsafe.Length));
      int fragmentIndex = 0;
      // Each fragment except the last covers snapshot indices from its cnf up to one less than the
      // next fragment's cnf. Example: cnf values 0, 3 and 7 fill slots 0 to 2 and 3 to 6, and the
      // last-fragment loop fills 7 onward. With a single fragment, lastPairIndex is -1 and this
      // loop is skipped.
      int lastPairIndex = projectFragments.rawArrayUnsafe.Length - 2;
      
      if (lastPairIndex >= fragmentIndex)
      {
        do
        {
          int current = fragmentIndex * 1;
          ScheduleStructure.AnalyzedStructure f = projectFragments.rawArrayUnsafe[current];
          int start = f.cnf;
          int next = current + 1;
          int end = projectFragments.rawArrayUnsafe[next].cnf - 1;
          for (int k = start; k <= end; k++)
          {
            int index = k * 1;
            taskFinishPct.rawArrayUnsafe[index] = f;
          }
          fragmentIndex = fragmentIndex + 1;
        }
        while (fragmentIndex != lastPairIndex + 1);
      }

      // The last fragment covers every index from its cnf to the final snapshot; projectFragments
      // is never empty because the final span is always added.
      ScheduleStructure.AnalyzedStructure lastFragment = projectFragments.rawArrayUnsafe[projectFragments.rawArrayUnsafe.Length - 1];
      int snapshotIndex = lastFragment.cnf;

      while (snapshotIndex < taskFinishPct.rawArrayUnsafe.Length)
      {
        int index = snapshotIndex * 1;
        taskFinishPct.rawArrayUnsafe[index] = lastFragment;
        snapshotIndex = snapshotIndex + 1;
      }

      // The elapsed time covers the whole method, including the parallel analysis.
      return new StructureAnalyzedDataset(dataset, dataset.unified, projectFragments, taskFinishPct, totalStopwatch.Elapsed);
    }

    /// <summary>
    /// Records one calendar edit as the pair of evt.amj and the calendar version found at index
    /// evt.amm.
    /// </summary>
    internal static void addCalendarRevisionChange(List<ValueTuple<int, Types.UnifiedCalendarVersion>> calRevisionChanges, UtilFs.Collections.TypedIndexArray<Types.UnifiedCalendarVersion> calendarVersions, CalendarEditedEvent evt)
    {
      calRevisionChanges.Add(new ValueTuple<int, Types.UnifiedCalendarVersion>(evt.amj, calendarVersions.rawArrayUnsafe[evt.amm]));
    }
  }
}
