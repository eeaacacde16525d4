/*
 * Builds the detail objects shown for a selected node of a timeline of schedule changes.
 * getForNode finds the node's period, diff and simulation and dispatches on the node type, and
 * revision nodes go on to per-event builders. Calendar edits and calendar reassignments become a
 * flat list of SuperListBoxItem rows linked by parent ids: diffShifts compares the shift lists for
 * each weekday and each exception date, and createItemsForCalendarDay turns the result into rows.
 * Static scratch lists (calendarDiffBuf and the exception index lists) are shared by these
 * methods, so each use clears them first and reads them before the next use overwrites them. The
 * nested classes are data contexts with value equality and hashing, and DiffType marks a minute
 * range as added or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.Collections.Extensions;
using Controls;
using Da.Shared;

namespace Da {

public static partial class TimelineDetails
{
    /// <summary>
    /// Shared static map from an int key to aggregated impacts; being static readonly, it is
    /// created once per process and keeps its entries between uses until someone clears it.
    /// </summary>
    internal static readonly Dictionary<int, TimelineAggregation.Impacts> progressIntervalImpactsDict =
            new Dictionary<int, TimelineAggregation.Impacts>();

    /// <summary>
    /// Shared static list of (int, Impacts) pairs; compareByImpact takes two elements of exactly
    /// this type, so it can serve as the Comparison when sorting it.
    /// </summary>
    internal static readonly List<ValueTuple<int, TimelineAggregation.Impacts>> progressIntervalImpactsBuf =
            new List<ValueTuple<int, TimelineAggregation.Impacts>>();

    /// <summary>
    /// Orders two (key, impacts) pairs only by the impacts' earliestCriticalOrNearCriticalImpact,
    /// through that value's own CompareTo; the int keys never break ties. List.Sort is not stable,
    /// so pairs with equal impacts may end up in any order.
    /// </summary>
    internal static int compareByImpact(ValueTuple<int, TimelineAggregation.Impacts> _arg3, ValueTuple<int, TimelineAggregation.Impacts> _arg2)
    {
        var x = _arg3.Item2;
        var y = _arg2.Item2;
        return x.earliestCriticalOrNearCriticalImpact.CompareTo(y.earliestCriticalOrNearCriticalImpact);
    }


    // --- Successor implicit constraints --- //

    internal static readonly MultiValueDictionary<int, ValueTuple<int, Primavera.RelationshipType>> successorsGrouper =
            new MultiValueDictionary<int, ValueTuple<int, Primavera.RelationshipType>>();



    // --- Calendar diff details stuff

    internal static int hashCalendarDiffLabeledShifts(IEqualityComparer comp, TimelineDetails.CalendarDiffLabeledShiftsDataContext @this)
    {
      // Folds the seven fields into one hash, from leftIndentation (last declared) back to label.
      // Each step adds the field's hash to the accumulator shifted left 6 plus the accumulator
      // shifted right 2, then adds a fixed constant, so swapping fields changes the result.
      // Overflow wraps, as in C#'s default unchecked context.
      int num = 0;
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.leftIndentation) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((@this.areShiftLabelsMonospace ? 1 : 0) + ((num << 6) + (num >> 2)));
      // shiftLabels is hashed through the comparer passed in, the same kind of comparer that
      // Equals(object, IEqualityComparer) uses for this field.
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IEnumerable<CalendarDiffShiftLabel>>(comp, @this.shiftLabels) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((@this.isEmphasized ? 1 : 0) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.labelMinWidth) + ((num << 6) + (num >> 2)));
      num = -1640531527 + ((@this.isLabelMonospace ? 1 : 0) + ((num << 6) + (num >> 2)));
      // A null label contributes 0 instead of throwing.
      num = -1640531527 + ((@this.label == null ? 0 : @this.label.GetHashCode()) + ((num << 6) + (num >> 2)));
      return num;
    }

    internal static bool equalsCalendarDiffLabeledShifts(TimelineDetails.CalendarDiffLabeledShiftsDataContext @this, TimelineDetails.CalendarDiffLabeledShiftsDataContext obj)
    {
      // The static string.Equals treats two null labels as equal, and a null on only one side
      // gives false without throwing.
      if (!string.Equals(@this.label, obj.label))
      {
        return false;
      }
      else if (@this.isLabelMonospace != obj.isLabelMonospace)
      {
        return false;
      }
      else if (!@this.labelMinWidth.Equals(obj.labelMinWidth))
      {
        // Reached when labelMinWidth differs. The check uses double.Equals, under which two NaN
        // widths count as equal.
        return false;
      }
      else if (@this.isEmphasized != obj.isEmphasized)
      {
        return false;
      }
      else if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IEnumerable<CalendarDiffShiftLabel>>(@this.shiftLabels, obj.shiftLabels))
      {
        // Reached when F# generic equality reports the two shiftLabels sequences as different.
        return false;
      }
      else if (@this.areShiftLabelsMonospace != obj.areShiftLabelsMonospace)
      {
        return false;
      }
      else
      {
        // leftIndentation is compared last, also with double.Equals.
        return @this.leftIndentation.Equals(obj.leftIndentation);
      }
    }

    /// <summary>
    /// Turns two minute-of-day offsets into DateTimes on one fixed day and lets
    /// Helpers.getNiceShiftTimeString format the pair. For example, 480 and 1020 become 08:00 and
    /// 17:00 of that day. A finish of 1440 lands at midnight of the following day.
    /// </summary>
    internal static string getShiftTimeString(int start, int finish)
    {
      DateTime dt = new DateTime(2020, 1, 1);
      return Da.Shared.Helpers.getNiceShiftTimeString(dt.AddMinutes((double)start), dt.AddMinutes((double)finish));
    }

    /// <summary>
    /// Builds the label row for one day's shifts. An empty array gives a single "nonworking" label.
    /// Otherwise there is one time-range label per shift, in array order, and every label has type
    /// Other. A prefix, when present, is attached once, to the first label only. For example,
    /// prefix "(std.)" with shifts 480–720 and 780–1020 gives "(std.) &lt;first range&gt;" followed
    /// by a plain "&lt;second range&gt;".
    /// </summary>
    internal static CalendarDiffShiftLabel[] getDayShiftsLabels(FSharpValueOption<string> prefix, Primavera.WorkShift[] shifts)
    {
      if (shifts.Length == 0)
      {
        string arg;
        // Tag 0 is ValueNone, so no prefix is added.
        if (prefix.Tag == 0)
        {
          arg = "nonworking";
        }
        else
        {
          // With a prefix, the single label reads "<prefix> nonworking".
          arg = $"{prefix.Item} nonworking";
        }
        return new CalendarDiffShiftLabel[] { new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, arg) };
      }
      else
      {
        // The array is sized to the shift count, which is never 0 in this branch, so index 0 used
        // below always exists.
        CalendarDiffShiftLabel[] strArrays = new CalendarDiffShiftLabel[shifts.Length];
        for (int i = 0; i < strArrays.Length; i++)
        {
          // StartMinute and FinishMinute are minute-of-day offsets, formatted through
          // getShiftTimeString.
          strArrays[i] = new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, TimelineDetails.getShiftTimeString(shifts[i].StartMinute, shifts[i].FinishMinute));
        }
        if (prefix.Tag == 0)
        {
          return strArrays;
        }
        else
        {
          // Replaces the first label with a new one that keeps its label type; only the text gains
          // the prefix.
          strArrays[0] = new CalendarDiffShiftLabel(strArrays[0].labelType, $"{prefix.Item} {strArrays[0].label}");
          return strArrays;
        }
      }
    }

    /// <summary>
    /// Converts diffShifts output into labels, keeping the order in which diffShifts produced the
    /// ranges. An empty diff becomes one "none" label of type Other. Otherwise each (type, start,
    /// end) entry becomes a Removed or Added label showing its time range.
    /// </summary>
    internal static CalendarDiffShiftLabel[] getDayDiffLabels(List<ValueTuple<TimelineDetails.DiffType, int, int>> diffBuf)
    {
      if (diffBuf.Count == 0)
      {
        // An empty diff still yields one label, so the Change row built from it is never blank.
        return new CalendarDiffShiftLabel[] { new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none") };
      }
      // The capacity is twice the diff count, which covers the one label per entry that the loop
      // adds.
      List<CalendarDiffShiftLabel> calendarDiffShiftLabels = new List<CalendarDiffShiftLabel>(2 * diffBuf.Count);
      foreach (ValueTuple<TimelineDetails.DiffType, int, int> diff in diffBuf)
      {
        // Only Removal maps to Removed; the other DiffType case, Addition, maps to Added.
        CalendarDiffShiftLabelType calendarDiffShiftLabelType = diff.Item1.IsRemoval ? CalendarDiffShiftLabelType.Removed : CalendarDiffShiftLabelType.Added;
        calendarDiffShiftLabels.Add(new CalendarDiffShiftLabel(calendarDiffShiftLabelType, TimelineDetails.getShiftTimeString(diff.Item2, diff.Item3)));
      }
      return calendarDiffShiftLabels.ToArray();
    }

    /// <summary>
    /// Sweeps one day from minute 0 toward 1440 across two shift lists at once. It appends the
    /// minute ranges worked only before (Removal) or only after (Addition); ranges worked in both
    /// produce nothing. Indices only move forward, so each array must be ordered by start and free
    /// of overlaps. Output is appended to and never cleared. Example: before [480,1020] and after
    /// [540,1020] yield one Removal (480,540). The before shift starts first and is cut at 540, and
    /// from 540 to 1020 both lists work together.
    /// </summary>
    internal static void diffShifts(Primavera.WorkShift[] beforeShifts, Primavera.WorkShift[] afterShifts, List<ValueTuple<TimelineDetails.DiffType, int, int>> output)
    {
      // beforeIdx and afterIdx point at the current shift of each list. minute is the sweep
      // position, and everything before it is already classified.
      int beforeIdx = 0;
      int afterIdx = 0;
      int minute = 0;
      // The loop also ends when both lists run out, because that branch sets minute to
      // int.MaxValue.
      while (minute < 1440)
      {
        // This is the start of the unclassified part of the current before shift, clamped to
        // minute so that a shift partly consumed earlier resumes where the sweep stopped.
        // int.MaxValue marks an exhausted list so it never wins a comparison.
        int beforeStart = beforeIdx < beforeShifts.Length ? Math.Max(minute, beforeShifts[beforeIdx].StartMinute) : int.MaxValue;
        int afterStart = afterIdx < afterShifts.Length ? Math.Max(minute, afterShifts[afterIdx].StartMinute) : int.MaxValue;
        // Only the before list is working from beforeStart. The removal runs until the before
        // shift ends or the after shift starts, whichever comes first.
        if (beforeStart < afterStart)
        {
          int beforeFinish = beforeShifts[beforeIdx].FinishMinute;
          // Math.Max(minute, beforeFinish) keeps end from moving backwards when the shift finished
          // before minute.
          int end = Math.Min(Math.Max(minute, beforeFinish), afterStart);
          // Zero-length ranges are skipped, so a shift that already ended only advances its index.
          if (beforeStart < end)
          {
            output.Add(new ValueTuple<TimelineDetails.DiffType, int, int>(TimelineDetails.DiffType.Removal, beforeStart, end));
          }
          // The before shift is consumed only if it finished by end. Otherwise the after shift
          // starts inside it, and the equal-start branch handles the overlap on the next round.
          if (beforeFinish <= end)
          {
            beforeIdx++;
          }
          minute = end;
        }
        else if (afterStart < beforeStart)
        {
          // Mirror of the branch above with the roles swapped: minutes worked only in the after
          // list become an Addition up to the next before start.
          int afterFinish = afterShifts[afterIdx].FinishMinute;
          int end = Math.Min(Math.Max(minute, afterFinish), beforeStart);
          if (afterStart < end)
          {
            output.Add(new ValueTuple<TimelineDetails.DiffType, int, int>(TimelineDetails.DiffType.Addition, afterStart, end));
          }
          if (afterFinish <= end)
          {
            afterIdx++;
          }
          minute = end;
        }
        else if (afterStart != int.MaxValue)
        {
          // Both lists work from the same minute, so nothing is emitted. The sweep jumps to the
          // earlier finish and consumes whichever shift or shifts end there. Example: before
          // [480,720] and after [480,600] give end 600 and consume only the after shift, and the
          // next round emits Removal (600,720).
          int beforeFinish = beforeShifts[beforeIdx].FinishMinute;
          int afterFinish = afterShifts[afterIdx].FinishMinute;
          // The outer Math.Max keeps the sweep from moving backwards when both shifts already
          // ended before minute.
          int end = Math.Max(minute, Math.Min(beforeFinish, afterFinish));
          if (beforeFinish <= end)
          {
            beforeIdx++;
          }
          if (afterFinish <= end)
          {
            afterIdx++;
          }
          minute = end;
        }
        else
        {
          // Both starts are int.MaxValue, meaning both lists are exhausted, so the sweep jumps
          // past 1440 and stops.
          minute = int.MaxValue;
        }
      }
    }

    /// <summary>
    /// Shared scratch list holding the (type, start, end) ranges of the most recent diff.
    /// createItemsForCalendarDay reads it to build the Change row and the emphasis flags. The
    /// calendar methods read its Count right after each call to classify the day. Nothing may clear
    /// or refill it between those steps.
    /// </summary>
    internal static readonly List<ValueTuple<TimelineDetails.DiffType, int, int>> calendarDiffBuf =
            new List<ValueTuple<TimelineDetails.DiffType, int, int>>();

    /// <summary>
    /// Appends the rows for one day to output: a day row under parentId, then Before, After and
    /// Change rows under the day row. Each row's id is its index in output, so the index captured
    /// before an Add is used as the parent of later rows. With performDiff true it recomputes
    /// calendarDiffBuf from the two shift lists. With false it uses calendarDiffBuf as the caller
    /// left it, which must already hold the diff of these same shifts, or be empty to show no
    /// change.
    /// </summary>
    public static void createItemsForCalendarDay(bool performDiff, Primavera.WorkShift[] beforeShifts, FSharpValueOption<string> beforePrefix, Primavera.WorkShift[] afterShifts, FSharpValueOption<string> afterPrefix, string dayLabel, double dayLabelMinWidth, int parentId, double baseIndentation, List<SuperListBoxItem> output)
    {
      if (performDiff)
      {
        // Clearing first is required because diffShifts only appends.
        calendarDiffBuf.Clear();
        TimelineDetails.diffShifts(beforeShifts, afterShifts, calendarDiffBuf);
      }
      // dayShiftsLabels is the before side and dayShiftsLabels1 the after side. A prefix such as
      // "(std.)" reaches only the first label of each.
      CalendarDiffShiftLabel[] dayShiftsLabels = TimelineDetails.getDayShiftsLabels(beforePrefix, beforeShifts);
      CalendarDiffShiftLabel[] dayShiftsLabels1 = TimelineDetails.getDayShiftsLabels(afterPrefix, afterShifts);
      // Read from the shared buffer in both modes, including when performDiff is false.
      CalendarDiffShiftLabel[] dayDiffLabels = TimelineDetails.getDayDiffLabels(TimelineDetails.calendarDiffBuf);
      // The day row shows the after shifts next to the day name and is emphasized only when the
      // diff is non-empty.
      TimelineDetails.CalendarDiffLabeledShiftsDataContext calendarDiffLabeledShiftsDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext(dayLabel, true, dayLabelMinWidth, TimelineDetails.calendarDiffBuf.Count > 0, dayShiftsLabels1, true, baseIndentation);
      int count = output.Count;
      // The eighth argument is true exactly when the diff is empty. The Before, After and Change
      // rows below always pass true there.
      output.Add(new SuperListBoxItem(count, calendarDiffLabeledShiftsDataContext, parentId, 3, false, false, false, TimelineDetails.calendarDiffBuf.Count == 0, false));
      // The Before row sits 20 units beyond baseIndentation, uses a 40-wide label column and is
      // never emphasized.
      TimelineDetails.CalendarDiffLabeledShiftsDataContext calendarDiffLabeledShiftsDataContext1 = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Before", true, 40, false, dayShiftsLabels, true, baseIndentation + 20);
      int count1 = output.Count;
      output.Add(new SuperListBoxItem(count1, calendarDiffLabeledShiftsDataContext1, count, 3, false, false, false, true, false));
      // When a row has more than three labels, each label is also appended as its own level-4
      // child of that row, wrapped in a one-element sequence. With three or fewer labels, only the
      // row itself is added.
      if (dayShiftsLabels.Length > 3)
      {
        for (int i = 0; i < dayShiftsLabels.Length; i++)
        {
          CalendarDiffShiftLabel calendarDiffShiftLabel = dayShiftsLabels[i];
          output.Add(new SuperListBoxItem(output.Count, SeqModule.Singleton<CalendarDiffShiftLabel>(calendarDiffShiftLabel), count1, 4, false, false, false, false, false));
        }
      }
      // The After and Change rows are emphasized whenever the diff is non-empty, just like the day
      // row.
      TimelineDetails.CalendarDiffLabeledShiftsDataContext calendarDiffLabeledShiftsDataContext2 = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("After", true, 40, TimelineDetails.calendarDiffBuf.Count > 0, dayShiftsLabels1, true, baseIndentation + 20);
      int count2 = output.Count;
      output.Add(new SuperListBoxItem(count2, calendarDiffLabeledShiftsDataContext2, count, 3, false, false, false, true, false));
      if (dayShiftsLabels1.Length > 3)
      {
        for (int j = 0; j < dayShiftsLabels1.Length; j++)
        {
          CalendarDiffShiftLabel calendarDiffShiftLabel1 = dayShiftsLabels1[j];
          output.Add(new SuperListBoxItem(output.Count, SeqModule.Singleton<CalendarDiffShiftLabel>(calendarDiffShiftLabel1), count2, 4, false, false, false, false, false));
        }
      }
      // The Change row shows the Added and Removed ranges, or a single "none" label for an empty
      // diff.
      TimelineDetails.CalendarDiffLabeledShiftsDataContext calendarDiffLabeledShiftsDataContext3 = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Change", true, 40, TimelineDetails.calendarDiffBuf.Count > 0, dayDiffLabels, true, baseIndentation + 20);
      int count3 = output.Count;
      output.Add(new SuperListBoxItem(count3, calendarDiffLabeledShiftsDataContext3, count, 3, false, false, false, true, false));
      if (dayDiffLabels.Length > 3)
      {
        for (int k = 0; k < dayDiffLabels.Length; k++)
        {
          CalendarDiffShiftLabel calendarDiffShiftLabel2 = dayDiffLabels[k];
          output.Add(new SuperListBoxItem(output.Count, SeqModule.Singleton<CalendarDiffShiftLabel>(calendarDiffShiftLabel2), count3, 4, false, false, false, false, false));
        }
      }
    }

    // --- Kitchen Sink --- //

    internal static readonly List<int> removedExceptionIdxs = new List<int>();

    /// <summary>
    /// Indices into the after calendar's exception array whose date has no match in the before
    /// calendar. Like removedExceptionIdxs, it is filled by the date merge in the calendar methods
    /// and read again at their end for the counts in the returned details.
    /// </summary>
    internal static readonly List<int> addedExceptionIdxs = new List<int>();

    /// <summary>
    /// Pairs of (before index, after index) for exceptions dated the same in both calendars. They
    /// are later split into updated and unchanged by diffing their shifts.
    /// </summary>
    internal static readonly List<ValueTuple<int, int>> retainedExceptionIdxPairs = new List<ValueTuple<int, int>>();

    /// <summary>
    /// After-side indices of retained exceptions whose shifts diff to nothing. They are listed
    /// under the Unchanged group.
    /// </summary>
    internal static readonly List<int> unchangedExceptionAfterIdxs = new List<int>();

    /// <summary>
    /// Reads (numAddedActs, numRemovedActs, numAddedRels, numRemovedRels) from a child that is a
    /// ScheduleRevision whose target props are StructureChange. Any other child throws, so every
    /// group summed with this must hold only such children.
    /// </summary>
    private static ValueTuple<int, int, int, int> getStructureChangeCounts(TimelineNode child)
    {
      if (child.nodeType is TimelineNodeType.ScheduleRevision scheduleRevision && scheduleRevision.item.targetProps is RevisionTargetProps.StructureChange structureChange)
      {
        var counts = structureChange.item;
        return new ValueTuple<int, int, int, int>(counts.numAddedActs, counts.numRemovedActs, counts.numAddedRels, counts.numRemovedRels);
      }
      throw new Exception("impossible");
    }

    /// <summary>
    /// Element-wise sum of two count tuples, used as the Aggregate step. For example, (1,0,2,0)
    /// plus (0,1,1,3) gives (1,1,3,3).
    /// </summary>
    private static ValueTuple<int, int, int, int> addCounts(ValueTuple<int, int, int, int> x, ValueTuple<int, int, int, int> y)
    {
      return new ValueTuple<int, int, int, int>(x.Item1 + y.Item1, x.Item2 + y.Item2, x.Item3 + y.Item3, x.Item4 + y.Item4);
    }

    /// <summary>
    /// ValueNone becomes null. ValueSome m becomes baseDate plus m minutes, so 2880 gives the
    /// moment two days after baseDate.
    /// </summary>
    private static DateTime? addMinutesToDate(DateTime baseDate, FSharpValueOption<int> minutes)
    {
      return minutes.Tag == 0 ? (DateTime?)null : baseDate.AddMinutes((double)minutes.Item);
    }

    /// <summary>
    /// Builds the details for a group node from the tag of its revKind. Tags 2 to 13 each map to
    /// one group details type carrying the group description. Tag 1 sums the structure-change
    /// counts of all children into the inversion variant, which has no description. Tag 0, or any
    /// tag above 13, sums them into the plain network variant with the description. matchValue must
    /// be the node's ScheduleRevisionGroup type, or the cast throws.
    /// </summary>
    internal static ITimelineNodeDetails getScheduleRevisionGroupDetails(TimelineNode node, int periodNum, TimelineNodeType matchValue)
    {
      TimelineNodeType.ScheduleRevisionGroup scheduleRevisionGroup = (TimelineNodeType.ScheduleRevisionGroup)matchValue;
      ScheduleRevisionGroupProps scheduleRevisionGroupProp = scheduleRevisionGroup.item;
      SyntheticEventKind syntheticEventKind = scheduleRevisionGroupProp.revKind;
      switch (syntheticEventKind.Tag)
      {
        case 1:
        {
          // Aggregate has no seed, so a group with no children throws InvalidOperationException.
          // Children that are not structure changes throw from getStructureChangeCounts.
          ValueTuple<int, int, int, int> counts = node.children.Select(child => getStructureChangeCounts(child)).Aggregate((x, y) => addCounts(x, y));
          return new NetworkRevisedWithInversionGroupDetails(periodNum, counts.Item1, counts.Item2, counts.Item3, counts.Item4);
        }
        case 2:
          return new CalendarDefinitionRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 3:
          return new CalendarAssignmentRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 4:
          return new ActivityTypeRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 5:
          return new ConstraintRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 6:
          return new ActualStartRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 7:
          return new ActualFinishRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 8:
          return new RemainingDurationRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 9:
          return new SuspendResumeRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 10:
          return new WbsAssignmentRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 11:
          return new ActivityNameRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 12:
          return new LagRevisedGroupDetails(scheduleRevisionGroupProp.description);
        case 13:
          return new WbsNodeNameRevisedGroupDetails(scheduleRevisionGroupProp.description);
        default:
        {
          ValueTuple<int, int, int, int> counts = node.children.Select(child => getStructureChangeCounts(child)).Aggregate((x, y) => addCounts(x, y));
          return new NetworkRevisedGroupDetails(periodNum, counts.Item1, counts.Item2, counts.Item3, counts.Item4, scheduleRevisionGroupProp.description);
        }
      }
    }

    /// <summary>
    /// Builds the details for a single revision from the tag of its annotated event. Calendar
    /// edits, calendar reassignment, duration, lag and structure events go to helper methods. The
    /// other cases build an activity data context (IconMode.Normal, relationship PF) for the
    /// affected activity and pass the before and after values from the event. Minute offsets are
    /// turned into dates against baseDate, which getForNode passes as the unified schedule's data
    /// date. The default case treats tag 0, or any unlisted tag, as a structure change.
    /// </summary>
    internal static ITimelineNodeDetails getScheduleRevisionDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, DateTime baseDate, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, int periodNum, Customization.CustomizedDiff diff, DateTime beforeDate, DateTime afterDate, TimelineNodeType matchValue)
    {
      TimelineNodeType.ScheduleRevision scheduleRevision = (TimelineNodeType.ScheduleRevision)matchValue;
      ScheduleRevisionProps scheduleRevisionProp = scheduleRevision.item;
      AnnotatedSyntheticEvent annotatedSyntheticEvent = scheduleRevisionProp.revision;
      switch (annotatedSyntheticEvent.Tag)
      {
        case 1:
          return getStructureInvertedDetails(views, partitioned, scheduleRevisionProp, annotatedSyntheticEvent, null);
        case 2:
          return getCalendarEditedDetails(views, partitioned, inputs, annotatedSyntheticEvent);
        case 3:
          return getCalendarReassignedDetails(views, partitioned, diff, annotatedSyntheticEvent);
        case 4:
        {
          var activityTypeChanged = ((AnnotatedSyntheticEvent.AnnotatedActivityTypeChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityTypeChanged.@event.ams)), IconMode.Normal, Primavera.RelationshipType.PF);
          return new ActivityTypeRevisedDetails(activityDataContext, Annotations.getActivityTypeLabel(activityTypeChanged.@event.amt), Annotations.getActivityTypeLabel(activityTypeChanged.@event.amu));
        }
        case 5:
        {
          var constraintChanged = ((AnnotatedSyntheticEvent.AnnotatedConstraintChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(constraintChanged.@event.amv)), IconMode.Normal, Primavera.RelationshipType.PF);
          Primavera.ActivityConstraint oldConstraint = constraintChanged.@event.amw;
          // A constraint counts as present only if it differs from AsSoonAsPossible under F#
          // generic equality. The label is printed either way.
          bool hasOldConstraint = !oldConstraint.Equals(Primavera.ActivityConstraint.AsSoonAsPossible, LanguagePrimitives.GenericEqualityComparer);
          string oldConstraintLabel = Helpers.printConstraint(oldConstraint);
          Primavera.ActivityConstraint newConstraint = constraintChanged.@event.amy;
          bool hasNewConstraint = !newConstraint.Equals(Primavera.ActivityConstraint.AsSoonAsPossible, LanguagePrimitives.GenericEqualityComparer);
          return new ConstraintRevisedDetails(activityDataContext, hasOldConstraint, oldConstraintLabel, hasNewConstraint, Helpers.printConstraint(newConstraint));
        }
        case 6:
        {
          var actualStartChanged = ((AnnotatedSyntheticEvent.AnnotatedActualStartImproperlyChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(actualStartChanged.@event.anb)), IconMode.Normal, Primavera.RelationshipType.PF);
          // The first argument true marks the start-date variant, while case 7 passes false.
          // Either optional date becomes null when the event holds ValueNone. The details then
          // reuse the description's before and after dates.
          ActualDateImproperlyChangedDescription description = new ActualDateImproperlyChangedDescription(true, addMinutesToDate(baseDate, actualStartChanged.@event.anc), addMinutesToDate(baseDate, actualStartChanged.@event.ane), beforeDate);
          return new ActualStartRevisedDetails(activityDataContext, description.beforeDate, description.afterDate, description);
        }
        case 7:
        {
          var actualFinishChanged = ((AnnotatedSyntheticEvent.AnnotatedActualFinishImproperlyChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(actualFinishChanged.@event.ang)), IconMode.Normal, Primavera.RelationshipType.PF);
          ActualDateImproperlyChangedDescription description = new ActualDateImproperlyChangedDescription(false, addMinutesToDate(baseDate, actualFinishChanged.@event.anh), addMinutesToDate(baseDate, actualFinishChanged.@event.ani), beforeDate);
          return new ActualFinishRevisedDetails(activityDataContext, description.beforeDate, description.afterDate, description);
        }
        case 8:
          return getForecastDurationChangedDetails(views, inputs, periodNum, diff, beforeDate, afterDate, annotatedSyntheticEvent);
        case 9:
        {
          var suspendResumeChanged = ((AnnotatedSyntheticEvent.AnnotatedSuspendResumeChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(suspendResumeChanged.@event.ano)), IconMode.Normal, Primavera.RelationshipType.PF);
          // Passes the event's anp, anr, anq and ans offsets in that order, each null when absent.
          return new SuspendResumeRevisedDetails(activityDataContext, addMinutesToDate(baseDate, suspendResumeChanged.@event.anp), addMinutesToDate(baseDate, suspendResumeChanged.@event.anr), addMinutesToDate(baseDate, suspendResumeChanged.@event.anq), addMinutesToDate(baseDate, suspendResumeChanged.@event.ans));
        }
        case 10:
        {
          var wbsNodeChanged = ((AnnotatedSyntheticEvent.AnnotatedActivityWbsNodeChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(wbsNodeChanged.@event.ant)), IconMode.Normal, Primavera.RelationshipType.PF);
          // The WBS nodes are taken from the unified schedule by the indices anu and anv. Each
          // node's id is mapped to a name index through the snapshot it belongs to, so the old
          // path uses diff.before and the new path uses diff.after.
          var wbs = partitioned.unified.schedule.cww;
          Types.UnifiedWbsNode oldWbsNode = wbs.nodes.rawArrayUnsafe[wbsNodeChanged.@event.anu];
          Types.UnifiedWbsNode newWbsNode = wbs.nodes.rawArrayUnsafe[wbsNodeChanged.@event.anv];
          string oldWbsPath = wbs.nodeNames.rawArrayUnsafe[diff.before.wbsNodeName.rawArrayUnsafe[oldWbsNode.id]];
          string newWbsPath = wbs.nodeNames.rawArrayUnsafe[diff.after.wbsNodeName.rawArrayUnsafe[newWbsNode.id]];
          return new WbsAssignmentRevisedDetails(activityDataContext, oldWbsNode.fullCode, oldWbsPath, newWbsNode.fullCode, newWbsPath);
        }
        case 11:
        {
          var activityNameChanged = ((AnnotatedSyntheticEvent.AnnotatedActivityNameChanged)annotatedSyntheticEvent).item;
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityNameChanged.@event.anw)), IconMode.Normal, Primavera.RelationshipType.PF);
          // The old and new names are both read from the same unified name table, at the indices
          // anx and any.
          var names = partitioned.unified.schedule.cwu.cwq;
          return new ActivityNameRevisedDetails(activityDataContext, names.rawArrayUnsafe[activityNameChanged.@event.anx], names.rawArrayUnsafe[activityNameChanged.@event.any]);
        }
        case 12:
          return getLagChangedDetails(views, partitioned, inputs, annotatedSyntheticEvent);
        case 13:
        {
          var wbsNodeNameChanged = ((AnnotatedSyntheticEvent.AnnotatedWbsNodeNameChanged)annotatedSyntheticEvent).item;
          var wbs = partitioned.unified.schedule.cww;
          // This event is not tied to an activity, so there is no activity context, only the
          // node's fullCode and the two names at the indices aof and aog.
          return new WbsNodeNameRevisedDetails(wbs.nodes.rawArrayUnsafe[wbsNodeNameChanged.aoe].fullCode, wbs.nodeNames.rawArrayUnsafe[wbsNodeNameChanged.aof], wbs.nodeNames.rawArrayUnsafe[wbsNodeNameChanged.aog]);
        }
        default:
          return getStructureChangedDetails(views, partitioned, scheduleRevisionProp, annotatedSyntheticEvent, null);
      }
    }

    /// <summary>
    /// Builds the details for an edited calendar definition. It first lists the activities that use
    /// the calendar, then builds a tree of rows: the calendar name as root, a Standard Week section
    /// with one day block per weekday, and an Exceptions section with Removed, Added, Updated and
    /// Unchanged groups. Exceptions of the two versions are matched by date with a merge. Section
    /// rows whose text depends on counts are first added as null placeholders to reserve their
    /// index, then overwritten once the counts are known.
    /// </summary>
    internal static ITimelineNodeDetails getCalendarEditedDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, AnnotatedSyntheticEvent matchValue)
    {
      var calendarEdited = ((AnnotatedSyntheticEvent.AnnotatedCalendarEdited)matchValue).item;
      int calendarIdx = calendarEdited.@event.amj;
      // These items use the activity index as id and -1 as parent, so they form a separate list
      // apart from items.
      List<SuperListBoxItem> assignedActivityItems = new List<SuperListBoxItem>();
      var activityParameters = inputs.activities.rawArrayUnsafe;
      for (int activityIdx = 0; activityIdx < activityParameters.Length; activityIdx++)
      {
        var parameters = activityParameters[activityIdx];
        // An activity is listed only if bit 128 of exists_hasSuspension is set and its calendarId
        // equals the edited calendar index.
        if ((parameters.exists_hasSuspension & 128) != 0 && parameters.calendarId == calendarIdx)
        {
          TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityIdx)), IconMode.None, Primavera.RelationshipType.PF);
          assignedActivityItems.Add(new SuperListBoxItem(activityIdx, activityDataContext, -1, 0, false, false, false, false, false));
        }
      }
      var calendars = partitioned.unified.schedule.cwv;
      var unifiedCalendar = calendars.calendars.rawArrayUnsafe[calendarIdx];
      // The before and after versions come from the event's amk and amm indices. Each points to a
      // processed calendar whose Calendar holds the standard shifts and exceptions.
      var beforeVersion = calendars.versions.rawArrayUnsafe[calendarEdited.@event.amk];
      var afterVersion = calendars.versions.rawArrayUnsafe[calendarEdited.@event.amm];
      Primavera.Calendar beforeCalendar = calendars.processedCalendars.rawArrayUnsafe[beforeVersion.processedId].calendar;
      Primavera.Calendar afterCalendar = calendars.processedCalendars.rawArrayUnsafe[afterVersion.processedId].calendar;
      List<SuperListBoxItem> items = new List<SuperListBoxItem>();
      int numDaysAdded = 0;
      int numDaysRemoved = 0;
      int numDaysEdited = 0;
      // Ids equal list indices, so rootId is 0 here.
      int rootId = items.Count;
      items.Add(new SuperListBoxItem(rootId, unifiedCalendar.name, -1, 0, false, false, false, false, false));
      int standardWeekId = items.Count;
      // Placeholder with null data and parent -1, overwritten at the same index once the weekday
      // counts are known.
      items.Add(new SuperListBoxItem(standardWeekId, null, -1, 0, false, false, false, false, false));
      // StandardShifts is indexed 0 to 6 like DayOfWeek, where 0 is Sunday; the exception code
      // below indexes it with (int)DayOfWeek. AbbreviatedDayNames of the current culture uses the
      // same order.
      for (int i = 0; i < 7; i++)
      {
        Primavera.WorkShift[] beforeShifts = beforeCalendar.StandardShifts[i];
        Primavera.WorkShift[] afterShifts = afterCalendar.StandardShifts[i];
        string dayName = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[i];
        TimelineDetails.createItemsForCalendarDay(true, beforeShifts, FSharpValueOption<string>.ValueNone, afterShifts, FSharpValueOption<string>.ValueNone, dayName, 20, standardWeekId, 40, items);
        // calendarDiffBuf still holds this day's diff. An empty diff means the day is unchanged,
        // so it is not counted.
        if (TimelineDetails.calendarDiffBuf.Count <= 0)
        {
          continue;
        }
        // A day that becomes nonworking counts as removed, a day that becomes working counts as
        // added, and any other difference counts as edited. For example, 480–1020 changing to
        // nonworking adds one to numDaysRemoved.
        if (afterShifts.Length == 0)
        {
          numDaysRemoved++;
        }
        else if (beforeShifts.Length == 0)
        {
          numDaysAdded++;
        }
        else
        {
          numDaysEdited++;
        }
      }
      int numWeekDaysEdited = numDaysAdded + numDaysRemoved + numDaysEdited;
      // 0 gives "no changes", 1 gives "one week day edited", and 3 gives "3 week days edited".
      string weekLabel = numWeekDaysEdited == 0 ? "no changes" : numWeekDaysEdited == 1 ? "one week day edited" : $"{numWeekDaysEdited} week days edited";
      TimelineDetails.CalendarDiffLabeledShiftsDataContext standardWeekDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Standard Week", false, 89, numWeekDaysEdited > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, weekLabel)), false, 20);
      // Overwrites the placeholder at the same index, now parented to rootId.
      items[standardWeekId] = new SuperListBoxItem(standardWeekId, standardWeekDataContext, rootId, 3, false, false, false, numWeekDaysEdited == 0, false);
      // The shared lists still hold the previous call's results, so they are cleared before the
      // merge.
      TimelineDetails.removedExceptionIdxs.Clear();
      TimelineDetails.addedExceptionIdxs.Clear();
      TimelineDetails.retainedExceptionIdxPairs.Clear();
      TimelineDetails.unchangedExceptionAfterIdxs.Clear();
      Primavera.CalendarException[] beforeExceptions = beforeCalendar.Exceptions;
      Primavera.CalendarException[] afterExceptions = afterCalendar.Exceptions;
      int beforeIdx = 0;
      int afterIdx = 0;
      // Two-pointer merge by Date. It pairs exceptions correctly only if both arrays are ordered
      // by date. DateTime.MaxValue marks an exhausted side so the other side drains. Example:
      // before dates day 1 and day 5, and after dates day 5 and day 9, give removed [0], retained
      // [(1,0)] and added [1].
      while (beforeIdx < beforeExceptions.Length || afterIdx < afterExceptions.Length)
      {
        DateTime beforeExceptionDate = beforeIdx < beforeExceptions.Length ? beforeExceptions[beforeIdx].Date : DateTime.MaxValue;
        DateTime afterExceptionDate = afterIdx < afterExceptions.Length ? afterExceptions[afterIdx].Date : DateTime.MaxValue;
        if (DateTime.Compare(beforeExceptionDate, afterExceptionDate) < 0)
        {
          TimelineDetails.removedExceptionIdxs.Add(beforeIdx);
          beforeIdx += 1;
        }
        else if (DateTime.Compare(afterExceptionDate, beforeExceptionDate) < 0)
        {
          TimelineDetails.addedExceptionIdxs.Add(afterIdx);
          afterIdx += 1;
        }
        else
        {
          // Same date on both sides: the pair is kept for a shift-level diff later, even if the
          // shifts are identical.
          TimelineDetails.retainedExceptionIdxPairs.Add(new ValueTuple<int, int>(beforeIdx, afterIdx));
          beforeIdx += 1;
          afterIdx += 1;
        }
      }
      int exceptionsId = items.Count;
      items.Add(new SuperListBoxItem(exceptionsId, null, -1, 0, false, false, false, false, false));
      // "none" when nothing was removed, otherwise "<n> exceptions removed".
      CalendarDiffShiftLabel removedLabel = TimelineDetails.removedExceptionIdxs.Count != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{TimelineDetails.removedExceptionIdxs.Count} exceptions removed") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext removedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Removed", false, 62, TimelineDetails.removedExceptionIdxs.Count > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(removedLabel), false, 40);
      int removedId = items.Count;
      items.Add(new SuperListBoxItem(removedId, removedDataContext, exceptionsId, 3, false, false, false, TimelineDetails.removedExceptionIdxs.Count == 0, false));
      foreach (int removedIdx in TimelineDetails.removedExceptionIdxs)
      {
        Primavera.CalendarException exception = beforeExceptions[removedIdx];
        string dateLabel = exception.Date.ToString("ddd, MM/dd/yy");
        // A removed exception day is compared with the after calendar's standard shifts for the
        // same weekday, which are labeled with the "(std.)" prefix.
        TimelineDetails.createItemsForCalendarDay(true, exception.Shifts, FSharpValueOption<string>.ValueNone, afterCalendar.StandardShifts[(int)exception.Date.DayOfWeek], FSharpValueOption<string>.NewValueSome("(std.)"), dateLabel, 88, removedId, 60, items);
      }
      CalendarDiffShiftLabel addedLabel = TimelineDetails.addedExceptionIdxs.Count != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{TimelineDetails.addedExceptionIdxs.Count} exceptions added") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext addedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Added", false, 62, TimelineDetails.addedExceptionIdxs.Count > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(addedLabel), false, 40);
      int addedId = items.Count;
      items.Add(new SuperListBoxItem(addedId, addedDataContext, exceptionsId, 3, false, false, false, TimelineDetails.addedExceptionIdxs.Count == 0, false));
      foreach (int addedIdx in TimelineDetails.addedExceptionIdxs)
      {
        Primavera.CalendarException exception = afterExceptions[addedIdx];
        string dateLabel = exception.Date.ToString("ddd, MM/dd/yy");
        // Added exceptions are compared the other way round: the before calendar's standard shifts
        // for that weekday against the exception's shifts.
        TimelineDetails.createItemsForCalendarDay(true, beforeCalendar.StandardShifts[(int)exception.Date.DayOfWeek], FSharpValueOption<string>.NewValueSome("(std.)"), exception.Shifts, FSharpValueOption<string>.ValueNone, dateLabel, 88, addedId, 60, items);
      }
      int numUpdated = 0;
      int numUnchanged = 0;
      int updatedId = items.Count;
      // Placeholder reserved before its children so that they can use updatedId as their parent.
      // It is overwritten once numUpdated is known.
      items.Add(new SuperListBoxItem(updatedId, null, -1, 0, false, false, false, false, false));
      foreach (ValueTuple<int, int> retainedExceptionIdxPair in TimelineDetails.retainedExceptionIdxPairs)
      {
        int beforeExceptionIdx = retainedExceptionIdxPair.Item1;
        int afterExceptionIdx = retainedExceptionIdxPair.Item2;
        // The diff is computed here, not inside createItemsForCalendarDay, so that its Count can
        // choose the group. The call with performDiff false below then reuses this buffer content.
        TimelineDetails.calendarDiffBuf.Clear();
        Primavera.WorkShift[] beforeShifts = beforeExceptions[beforeExceptionIdx].Shifts;
        Primavera.WorkShift[] afterShifts = afterExceptions[afterExceptionIdx].Shifts;
        TimelineDetails.diffShifts(beforeShifts, afterShifts, TimelineDetails.calendarDiffBuf);
        if (TimelineDetails.calendarDiffBuf.Count == 0)
        {
          numUnchanged++;
          TimelineDetails.unchangedExceptionAfterIdxs.Add(afterExceptionIdx);
        }
        else
        {
          numUpdated++;
          // Rows for updated exceptions show the before exception's date, which equals the after
          // date because of how the pairs were formed.
          TimelineDetails.createItemsForCalendarDay(false, beforeShifts, FSharpValueOption<string>.ValueNone, afterShifts, FSharpValueOption<string>.ValueNone, beforeExceptions[beforeExceptionIdx].Date.ToString("ddd, MM/dd/yy"), 88, updatedId, 60, items);
        }
      }
      CalendarDiffShiftLabel updatedLabel = numUpdated != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{numUpdated} exceptions updated") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext updatedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Updated", false, 62, numUpdated > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(updatedLabel), false, 40);
      items[updatedId] = new SuperListBoxItem(updatedId, updatedDataContext, exceptionsId, 3, false, false, false, numUpdated == 0, false);
      CalendarDiffShiftLabel unchangedLabel = numUnchanged != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{numUnchanged} exceptions unchanged") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext unchangedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Unchanged", false, 62, false, SeqModule.Singleton<CalendarDiffShiftLabel>(unchangedLabel), false, 40);
      int unchangedId = items.Count;
      // The Unchanged group is never emphasized, and its eighth argument is always true.
      items.Add(new SuperListBoxItem(unchangedId, unchangedDataContext, exceptionsId, 3, false, false, false, true, false));
      // Emptied so that the calls below, which skip the diff, show each unchanged exception with a
      // "none" Change row and no emphasis.
      TimelineDetails.calendarDiffBuf.Clear();
      foreach (int unchangedExceptionAfterIdx in TimelineDetails.unchangedExceptionAfterIdxs)
      {
        Primavera.CalendarException exception = afterExceptions[unchangedExceptionAfterIdx];
        // Both sides get the same shifts, since they diffed to nothing.
        TimelineDetails.createItemsForCalendarDay(false, exception.Shifts, FSharpValueOption<string>.ValueNone, exception.Shifts, FSharpValueOption<string>.ValueNone, exception.Date.ToString("ddd, MM/dd/yy"), 88, unchangedId, 60, items);
      }
      // Unchanged exceptions do not count as edited. For example, 1 removed, 2 added and 0 updated
      // give "3 exceptions edited".
      int numExceptionsEdited = TimelineDetails.removedExceptionIdxs.Count + TimelineDetails.addedExceptionIdxs.Count + numUpdated;
      string exceptionsLabel = numExceptionsEdited == 0 ? "no changes" : numExceptionsEdited == 1 ? "one exception edited" : $"{numExceptionsEdited} exceptions edited";
      TimelineDetails.CalendarDiffLabeledShiftsDataContext exceptionsDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Exceptions", false, 89, numExceptionsEdited > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, exceptionsLabel)), false, 20);
      items[exceptionsId] = new SuperListBoxItem(exceptionsId, exceptionsDataContext, rootId, 3, false, false, false, numExceptionsEdited == 0, false);
      // The exception counts are read from the shared lists, which still hold this call's results.
      return new CalendarDefinitionRevisedDetails(unifiedCalendar.name, numDaysAdded, numDaysRemoved, numDaysEdited, TimelineDetails.addedExceptionIdxs.Count, TimelineDetails.removedExceptionIdxs.Count, numUpdated, items, assignedActivityItems.Count, assignedActivityItems);
    }

    /// <summary>
    /// Builds the details for an activity moved from one calendar version to another. The row tree
    /// has the same shape as in getCalendarEditedDetails: Standard Week, then Exceptions with
    /// Removed, Added, Updated and Unchanged groups. Here the root row carries a
    /// CalendarAssigmentRevisedRootNodeDataContext with the activity and both version names, and no
    /// assigned-activity list is built. The versions are looked up through diff.before and
    /// diff.after by the event's amp and amq indices. It uses the same static buffers, so the same
    /// clearing rules apply.
    /// </summary>
    internal static ITimelineNodeDetails getCalendarReassignedDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, Customization.CustomizedDiff diff, AnnotatedSyntheticEvent matchValue)
    {
      var calendarReassigned = ((AnnotatedSyntheticEvent.AnnotatedCalendarReassigned)matchValue).item;
      var beforeVersion = diff.before.calendarVersion.rawArrayUnsafe[calendarReassigned.@event.amp];
      var afterVersion = diff.after.calendarVersion.rawArrayUnsafe[calendarReassigned.@event.amq];
      Primavera.Calendar beforeCalendar = partitioned.unified.schedule.cwv.processedCalendars.rawArrayUnsafe[beforeVersion.processedId].calendar;
      Primavera.Calendar afterCalendar = partitioned.unified.schedule.cwv.processedCalendars.rawArrayUnsafe[afterVersion.processedId].calendar;
      List<SuperListBoxItem> items = new List<SuperListBoxItem>();
      int numDaysAdded = 0;
      int numDaysRemoved = 0;
      int numDaysEdited = 0;
      // The moved activity is the one at the event's amo index.
      TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(calendarReassigned.@event.amo)), IconMode.Normal, Primavera.RelationshipType.PF);
      TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext rootDataContext = new TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext(activityDataContext, beforeVersion.verName, afterVersion.verName);
      int rootId = items.Count;
      items.Add(new SuperListBoxItem(rootId, rootDataContext, -1, 0, false, false, false, false, false));
      int standardWeekId = items.Count;
      items.Add(new SuperListBoxItem(standardWeekId, null, -1, 0, false, false, false, false, false));
      // Days are counted as in getCalendarEditedDetails: removed if the after day is nonworking,
      // added if the before day was, otherwise edited. Days with no diff are skipped.
      for (int i = 0; i < 7; i++)
      {
        Primavera.WorkShift[] beforeShifts = beforeCalendar.StandardShifts[i];
        Primavera.WorkShift[] afterShifts = afterCalendar.StandardShifts[i];
        string dayName = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[i];
        TimelineDetails.createItemsForCalendarDay(true, beforeShifts, FSharpValueOption<string>.ValueNone, afterShifts, FSharpValueOption<string>.ValueNone, dayName, 20, standardWeekId, 40, items);
        if (TimelineDetails.calendarDiffBuf.Count <= 0)
        {
          continue;
        }
        if (afterShifts.Length == 0)
        {
          numDaysRemoved++;
        }
        else if (beforeShifts.Length == 0)
        {
          numDaysAdded++;
        }
        else
        {
          numDaysEdited++;
        }
      }
      int numWeekDaysEdited = numDaysAdded + numDaysRemoved + numDaysEdited;
      string weekLabel = numWeekDaysEdited == 0 ? "no changes" : numWeekDaysEdited == 1 ? "one week day edited" : $"{numWeekDaysEdited} week days edited";
      TimelineDetails.CalendarDiffLabeledShiftsDataContext standardWeekDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Standard Week", false, 89, numWeekDaysEdited > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, weekLabel)), false, 20);
      items[standardWeekId] = new SuperListBoxItem(standardWeekId, standardWeekDataContext, rootId, 3, false, false, false, numWeekDaysEdited == 0, false);
      // Resets the shared lists left by any earlier calendar diff before merging this pair's
      // exceptions by date.
      TimelineDetails.removedExceptionIdxs.Clear();
      TimelineDetails.addedExceptionIdxs.Clear();
      TimelineDetails.retainedExceptionIdxPairs.Clear();
      TimelineDetails.unchangedExceptionAfterIdxs.Clear();
      Primavera.CalendarException[] beforeExceptions = beforeCalendar.Exceptions;
      Primavera.CalendarException[] afterExceptions = afterCalendar.Exceptions;
      int beforeIdx = 0;
      int afterIdx = 0;
      // Same date merge as in getCalendarEditedDetails, so both exception arrays must be ordered
      // by date.
      while (beforeIdx < beforeExceptions.Length || afterIdx < afterExceptions.Length)
      {
        DateTime beforeExceptionDate = beforeIdx < beforeExceptions.Length ? beforeExceptions[beforeIdx].Date : DateTime.MaxValue;
        DateTime afterExceptionDate = afterIdx < afterExceptions.Length ? afterExceptions[afterIdx].Date : DateTime.MaxValue;
        if (DateTime.Compare(beforeExceptionDate, afterExceptionDate) < 0)
        {
          TimelineDetails.removedExceptionIdxs.Add(beforeIdx);
          beforeIdx += 1;
        }
        else if (DateTime.Compare(afterExceptionDate, beforeExceptionDate) < 0)
        {
          TimelineDetails.addedExceptionIdxs.Add(afterIdx);
          afterIdx += 1;
        }
        else
        {
          TimelineDetails.retainedExceptionIdxPairs.Add(new ValueTuple<int, int>(beforeIdx, afterIdx));
          beforeIdx += 1;
          afterIdx += 1;
        }
      }
      int exceptionsId = items.Count;
      items.Add(new SuperListBoxItem(exceptionsId, null, -1, 0, false, false, false, false, false));
      CalendarDiffShiftLabel removedLabel = TimelineDetails.removedExceptionIdxs.Count != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{TimelineDetails.removedExceptionIdxs.Count} exceptions removed") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext removedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Removed", false, 62, TimelineDetails.removedExceptionIdxs.Count > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(removedLabel), false, 40);
      int removedId = items.Count;
      items.Add(new SuperListBoxItem(removedId, removedDataContext, exceptionsId, 3, false, false, false, TimelineDetails.removedExceptionIdxs.Count == 0, false));
      foreach (int removedIdx in TimelineDetails.removedExceptionIdxs)
      {
        Primavera.CalendarException exception = beforeExceptions[removedIdx];
        string dateLabel = exception.Date.ToString("ddd, MM/dd/yy");
        // Removed exceptions are diffed against the after calendar's standard shifts for their
        // weekday.
        TimelineDetails.createItemsForCalendarDay(true, exception.Shifts, FSharpValueOption<string>.ValueNone, afterCalendar.StandardShifts[(int)exception.Date.DayOfWeek], FSharpValueOption<string>.NewValueSome("(std.)"), dateLabel, 88, removedId, 60, items);
      }
      CalendarDiffShiftLabel addedLabel = TimelineDetails.addedExceptionIdxs.Count != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{TimelineDetails.addedExceptionIdxs.Count} exceptions added") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext addedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Added", false, 62, TimelineDetails.addedExceptionIdxs.Count > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(addedLabel), false, 40);
      int addedId = items.Count;
      items.Add(new SuperListBoxItem(addedId, addedDataContext, exceptionsId, 3, false, false, false, TimelineDetails.addedExceptionIdxs.Count == 0, false));
      foreach (int addedIdx in TimelineDetails.addedExceptionIdxs)
      {
        Primavera.CalendarException exception = afterExceptions[addedIdx];
        string dateLabel = exception.Date.ToString("ddd, MM/dd/yy");
        // Added exceptions are diffed as the before calendar's standard weekday shifts against the
        // exception's shifts.
        TimelineDetails.createItemsForCalendarDay(true, beforeCalendar.StandardShifts[(int)exception.Date.DayOfWeek], FSharpValueOption<string>.NewValueSome("(std.)"), exception.Shifts, FSharpValueOption<string>.ValueNone, dateLabel, 88, addedId, 60, items);
      }
      int numUpdated = 0;
      int numUnchanged = 0;
      int updatedId = items.Count;
      items.Add(new SuperListBoxItem(updatedId, null, -1, 0, false, false, false, false, false));
      foreach (ValueTuple<int, int> retainedExceptionIdxPair in TimelineDetails.retainedExceptionIdxPairs)
      {
        int beforeExceptionIdx = retainedExceptionIdxPair.Item1;
        int afterExceptionIdx = retainedExceptionIdxPair.Item2;
        // The diff is recomputed for each retained pair. createItemsForCalendarDay below is called
        // with performDiff false and reuses it.
        TimelineDetails.calendarDiffBuf.Clear();
        Primavera.WorkShift[] beforeShifts = beforeExceptions[beforeExceptionIdx].Shifts;
        Primavera.WorkShift[] afterShifts = afterExceptions[afterExceptionIdx].Shifts;
        TimelineDetails.diffShifts(beforeShifts, afterShifts, TimelineDetails.calendarDiffBuf);
        if (TimelineDetails.calendarDiffBuf.Count == 0)
        {
          numUnchanged++;
          TimelineDetails.unchangedExceptionAfterIdxs.Add(afterExceptionIdx);
        }
        else
        {
          numUpdated++;
          TimelineDetails.createItemsForCalendarDay(false, beforeShifts, FSharpValueOption<string>.ValueNone, afterShifts, FSharpValueOption<string>.ValueNone, beforeExceptions[beforeExceptionIdx].Date.ToString("ddd, MM/dd/yy"), 88, updatedId, 60, items);
        }
      }
      CalendarDiffShiftLabel updatedLabel = numUpdated != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{numUpdated} exceptions updated") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext updatedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Updated", false, 62, numUpdated > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(updatedLabel), false, 40);
      items[updatedId] = new SuperListBoxItem(updatedId, updatedDataContext, exceptionsId, 3, false, false, false, numUpdated == 0, false);
      CalendarDiffShiftLabel unchangedLabel = numUnchanged != 0 ? new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, $"{numUnchanged} exceptions unchanged") : new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, "none");
      TimelineDetails.CalendarDiffLabeledShiftsDataContext unchangedDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Unchanged", false, 62, false, SeqModule.Singleton<CalendarDiffShiftLabel>(unchangedLabel), false, 40);
      int unchangedId = items.Count;
      items.Add(new SuperListBoxItem(unchangedId, unchangedDataContext, exceptionsId, 3, false, false, false, true, false));
      // Cleared so that unchanged exceptions render with an empty Change row.
      TimelineDetails.calendarDiffBuf.Clear();
      foreach (int unchangedExceptionAfterIdx in TimelineDetails.unchangedExceptionAfterIdxs)
      {
        Primavera.CalendarException exception = afterExceptions[unchangedExceptionAfterIdx];
        TimelineDetails.createItemsForCalendarDay(false, exception.Shifts, FSharpValueOption<string>.ValueNone, exception.Shifts, FSharpValueOption<string>.ValueNone, exception.Date.ToString("ddd, MM/dd/yy"), 88, unchangedId, 60, items);
      }
      int numExceptionsEdited = TimelineDetails.removedExceptionIdxs.Count + TimelineDetails.addedExceptionIdxs.Count + numUpdated;
      string exceptionsLabel = numExceptionsEdited == 0 ? "no changes" : numExceptionsEdited == 1 ? "one exception edited" : $"{numExceptionsEdited} exceptions edited";
      TimelineDetails.CalendarDiffLabeledShiftsDataContext exceptionsDataContext = new TimelineDetails.CalendarDiffLabeledShiftsDataContext("Exceptions", false, 89, numExceptionsEdited > 0, SeqModule.Singleton<CalendarDiffShiftLabel>(new CalendarDiffShiftLabel(CalendarDiffShiftLabelType.Other, exceptionsLabel)), false, 20);
      items[exceptionsId] = new SuperListBoxItem(exceptionsId, exceptionsDataContext, rootId, 3, false, false, false, numExceptionsEdited == 0, false);
      // The activity view passed here is the NetworkRevisionDetailActivityDataContext stored in
      // the root context above.
      return new CalendarAssignmentRevisedDetails(rootDataContext.activityView, rootDataContext.beforeCalendarName, rootDataContext.afterCalendarName, numDaysAdded, numDaysRemoved, numDaysEdited, TimelineDetails.addedExceptionIdxs.Count, TimelineDetails.removedExceptionIdxs.Count, numUpdated, items);
    }

    /// <summary>
    /// Builds the remaining-duration details for one activity. Each duration is in minutes and is
    /// given twice: divided by 1440 for calendar days, and by the HoursPerDay × 60 of the
    /// activity's calendar for work days. For example, 4800 minutes on an 8-hour calendar is 10
    /// work days and about 3.33 calendar days.
    /// </summary>
    internal static ITimelineNodeDetails getForecastDurationChangedDetails(Annotations.ScheduleElementViews views, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, int periodNum, Customization.CustomizedDiff diff, DateTime beforeDate, DateTime afterDate, AnnotatedSyntheticEvent matchValue)
    {
      var forecastDurationChanged = ((AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)matchValue).item;
      int activityIdx = forecastDurationChanged.@event.anj;
      // The conversion factors belong to the calendar that inputs assigns to this activity.
      Primavera.TimeConversionFactors timeConversionFactors = inputs.calendars.rawArrayUnsafe[inputs.activities.rawArrayUnsafe[activityIdx].calendarId].calendar.ConversionFactors;
      // beforeDuration comes from the before snapshot's activityRemainingDuration. The difference
      // subtracts the event's anm value from it, so it is positive when anm is smaller.
      int beforeDuration = diff.before.activityRemainingDuration.rawArrayUnsafe[activityIdx];
      int durationDifference = beforeDuration - forecastDurationChanged.@event.anm;
      TimelineDetails.NetworkRevisionDetailActivityDataContext activityDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(activityIdx)), IconMode.Normal, Primavera.RelationshipType.PF);
      return new RemainingDurationRevisedDetails(
          forecastDurationChanged.@event.ank,
          periodNum,
          beforeDate,
          afterDate,
          (double)beforeDuration / 1440,
          beforeDuration / (timeConversionFactors.HoursPerDay * 60d),
          (double)forecastDurationChanged.@event.anm / 1440,
          forecastDurationChanged.@event.anm / (timeConversionFactors.HoursPerDay * 60d),
          (double)forecastDurationChanged.@event.ann / 1440,
          forecastDurationChanged.@event.ann / (timeConversionFactors.HoursPerDay * 60d),
          (double)forecastDurationChanged.@event.anl / 1440,
          forecastDurationChanged.@event.anl / (timeConversionFactors.HoursPerDay * 60d),
          (double)durationDifference / 1440,
          durationDifference / (timeConversionFactors.HoursPerDay * 60d),
          activityDataContext);
    }

    /// <summary>
    /// Builds the lag details for one relationship. The old and new lags, in minutes, are shown as
    /// calendar days (/1440) and as work days using the predecessor's calendar HoursPerDay. For
    /// example, 960 minutes at 8 hours a day is 2 work days. The successor context uses
    /// IconMode.RecognizedRelationship and the relationship's own type, looked up by anz, while the
    /// predecessor keeps PF.
    /// </summary>
    internal static ITimelineNodeDetails getLagChangedDetails(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, Types.ScheduleInputs<Calendars.ProcessedCalendar> inputs, AnnotatedSyntheticEvent matchValue)
    {
      var lagChanged = ((AnnotatedSyntheticEvent.AnnotatedLagChanged)matchValue).item;
      Primavera.TimeConversionFactors timeConversionFactors = inputs.calendars.rawArrayUnsafe[inputs.activities.rawArrayUnsafe[lagChanged.@event.aoa].calendarId].calendar.ConversionFactors;
      TimelineDetails.NetworkRevisionDetailActivityDataContext predecessorDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(lagChanged.@event.aoa)), IconMode.Normal, Primavera.RelationshipType.PF);
      TimelineDetails.NetworkRevisionDetailActivityDataContext successorDataContext = new TimelineDetails.NetworkRevisionDetailActivityDataContext(views.activityViews.GetActivityView(FSharpValueOption<int>.NewValueSome(lagChanged.@event.aob)), IconMode.RecognizedRelationship, partitioned.unified.schedule.cwu.cwi.rawArrayUnsafe[lagChanged.@event.anz].relType);
      int oldLag = lagChanged.@event.aoc;
      int newLag = lagChanged.@event.aod;
      return new LagRevisedDetails((double)oldLag / 1440, oldLag / (timeConversionFactors.HoursPerDay * 60d), (double)newLag / 1440, newLag / (timeConversionFactors.HoursPerDay * 60d), predecessorDataContext, successorDataContext);
    }

    /// <summary>
    /// Public entry point. It finds the node's period, that period's customized diff and
    /// simulation, and dispatches on the node type to build the details. Dates are formed as the
    /// unified schedule's data date plus minute offsets from the simulation. Node types without
    /// their own case are treated as progress intervals.
    /// </summary>
    public static ITimelineNodeDetails getForNode(Annotations.ScheduleElementViews views, DelayCalculation.PartitionedDataset partitioned, DelayCalculation.CachedScheduleInputsAndOutputs inputsOutputs, Guid annotationSetId, NetworkRenderInputs rendering, TimelineNodePtr nodePtr)
    {
      DateTime dataDate = partitioned.unified.schedule.cwt;
      var inputs = inputsOutputs.inputs;
      TimelineNode node = nodePtr.Node;
      // periodId indexes the per-period diff and simulation arrays, while periodNumber is the
      // number the details display.
      int periodId = TimelineModule.getPeriodId(node);
      int periodNumber = TimelineModule.getPeriodNumber(node);
      Customization.CustomizedDiff diff = partitioned.customized.diffs.rawArrayUnsafe[periodId];
      Simulation.DiffSimulation diffSimulation = partitioned.simulated.simulations.rawArrayUnsafe[periodId];
      DateTime beforeDataDate = diff.before.xerProject.DataDate;
      DateTime afterDataDate = diff.after.xerProject.DataDate;
      // True when the simulation's backward pass targets ProjectFinish, compared with F# generic
      // equality.
      bool backwardPassFromProjectFinish = partitioned.simulated.simulationParameters.target.Equals(SchedulingEngine.BackwardPassTarget.ProjectFinish, LanguagePrimitives.GenericEqualityComparer);
      TimelineNodeType aRD = node.nodeType;
      switch (aRD)
      {
        case TimelineNodeType.TimelinePeriod timelinePeriod:
        {
          TimelinePeriodProps timelinePeriodProp = timelinePeriod.item;
          // Counts every annotated event across all schedule revision events of the period, not
          // only those under this node.
          int totalScheduleRevisions = diffSimulation.scheduleRevisionEvents.Sum(revision => revision.Item2.annotatedEvents.Length);
          // The net delay is delayAmount minus recoveryAmount, in minutes. For example,
          // initialTargetFinish 14400 with delay 2880 and recovery 1440 gives 1 day net and a date
          // 11 days after dataDate. The other delay amounts work the same way, and netImpact is
          // shown separately in days.
          return new TimelinePeriodDetails(
              periodNumber,
              beforeDataDate,
              afterDataDate,
              diff.before.xerProject.ContainingFile,
              diff.after.xerProject.ContainingFile,
              backwardPassFromProjectFinish,
              dataDate.AddMinutes((double)diffSimulation.initialTargetFinish),
              (double)(timelinePeriodProp.targetFinishStats.delayAmount - timelinePeriodProp.targetFinishStats.recoveryAmount) / 1440,
              dataDate.AddMinutes((double)(diffSimulation.initialTargetFinish + timelinePeriodProp.targetFinishStats.delayAmount - timelinePeriodProp.targetFinishStats.recoveryAmount)),
              (double)(timelinePeriodProp.targetFinishStats.otherDelayAmount - timelinePeriodProp.targetFinishStats.otherRecoveryAmount) / 1440,
              dataDate.AddMinutes((double)diffSimulation.finalTargetFinish),
              (double)timelinePeriodProp.targetFinishStats.netImpact / 1440,
              totalScheduleRevisions,
              timelinePeriodProp.description);
        }

        case TimelineNodeType.TimelineInstant timelineInstant:
        {
          TimelineInstantProps timelineInstantProp = timelineInstant.item;
          // Only the instant equal to the before snapshot's dataDate gets period-begin details.
          // Every other instant gets the default details value.
          if (timelineInstantProp.instant != diff.before.dataDate)
          {
            return Annotations.TimelineNodeDetailsModule.defaultValue;
          }
          else
          {
            return new PeriodBeginInstantDetails(periodNumber, beforeDataDate, diff.before.xerProject.ContainingFile);
          }
        }

        case TimelineNodeType.ScheduleRevisedEvent scheduleRevisedEvent:
        {
          ScheduleRevisedEventProps scheduleRevisedEventProp = scheduleRevisedEvent.item;
          int totalScheduleRevisions = diffSimulation.scheduleRevisionEvents.Sum(revision => revision.Item2.annotatedEvents.Length);
          // The stats come from the root period node, not from the event node. A root of any other
          // type throws.
          TimelineNodeType root = TimelineModule.getRoot(node).nodeType;
          TimelinePeriodProps rootPeriodProp;
          if (root is TimelineNodeType.TimelinePeriod rootPeriod)
          {
            rootPeriodProp = rootPeriod.item;
          }
          else
          {
            throw new Exception("impossible");
          }
          return new ScheduleRevisedEventDetails(
              periodNumber,
              beforeDataDate,
              afterDataDate,
              backwardPassFromProjectFinish,
              dataDate.AddMinutes((double)diffSimulation.initialTargetFinish),
              (double)(rootPeriodProp.targetFinishStats.delayAmount - rootPeriodProp.targetFinishStats.recoveryAmount) / 1440,
              dataDate.AddMinutes((double)(diffSimulation.initialTargetFinish + rootPeriodProp.targetFinishStats.delayAmount - rootPeriodProp.targetFinishStats.recoveryAmount)),
              (double)(rootPeriodProp.targetFinishStats.otherDelayAmount - rootPeriodProp.targetFinishStats.otherRecoveryAmount) / 1440,
              dataDate.AddMinutes((double)diffSimulation.finalTargetFinish),
              totalScheduleRevisions,
              scheduleRevisedEventProp.description);
        }

        case TimelineNodeType.EngineEvent engineEvent:
        {
          EngineEventProps engineEventProp = engineEvent.item;
          // Only the first event of the node's partition is inspected. Any detail other than
          // ForwardPassModeChangedTo yields the default value.
          Simulation.SimulationEventDetail simulationEventDetail = diffSimulation.events.rawArrayUnsafe[engineEventProp.partition.firstEventIndex].detail;
          if (simulationEventDetail is Simulation.SimulationEventDetail.ForwardPassModeChangedTo forwardPassModeChangedTo)
          {
            // isP6Mode is true when the new forward pass mode equals ForwardPassMode.P6.
            bool isP6Mode = forwardPassModeChangedTo.item.Equals(Types.ForwardPassMode.P6, LanguagePrimitives.GenericEqualityComparer);
            return new ForwardPassModeChangedDetails(isP6Mode, engineEventProp.targetFinishStats.netImpact, backwardPassFromProjectFinish, engineEventProp.description);
          }
          return Annotations.TimelineNodeDetailsModule.defaultValue;
        }

        case TimelineNodeType.ScheduleRevisionGroup _:
          return TimelineDetails.getScheduleRevisionGroupDetails(node, periodNumber, aRD);

        case TimelineNodeType.ScheduleRevision _:
          return TimelineDetails.getScheduleRevisionDetails(views, partitioned, dataDate, inputs, periodNumber, diff, beforeDataDate, afterDataDate, aRD);

        default:
          // Any node type not matched above falls through to here.
          return TimelineDetails.getProgressIntervalDetails(views, partitioned, dataDate, diff, diffSimulation, backwardPassFromProjectFinish, aRD, null);
      }
    }

    #region Wrappers for derived records

    /// <summary>Record wrapper with strongly-typed properties to use in
    /// WPF DataTemplates.</summary>
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProgressIntervalLine1DataContext : IEquatable<ProgressIntervalLine1DataContext>, IStructuralEquatable
    {
        /// <summary>
        /// Backing fields for the get-only properties below. Equality and hashing read these fields
        /// directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Types.GlobalActivityView _activityView;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PushPullSummary _pushPullSummary;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _showSummary;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Types.GlobalActivityView activityView
        {
            get
            {
                return _activityView;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public PushPullSummary pushPullSummary
        {
            get
            {
                return _pushPullSummary;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public bool showSummary
        {
            get
            {
                return _showSummary;
            }
        }

        public ProgressIntervalLine1DataContext(Types.GlobalActivityView activityView, PushPullSummary pushPullSummary, bool showSummary)
        {
            _activityView = activityView;
            _pushPullSummary = pushPullSummary;
            _showSummary = showSummary;
        }

        /// <summary>
        /// Formats the whole record with F# structured "%+A" printing.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProgressIntervalLine1DataContext, string>>(new PrintfFormat<FSharpFunc<ProgressIntervalLine1DataContext, string>, Unit, string, string, ProgressIntervalLine1DataContext>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Combines showSummary, pushPullSummary and activityView in reverse field order, with the
        /// same shift-and-add step as hashCalendarDiffLabeledShifts. pushPullSummary and
        /// activityView are hashed through the comparer passed in.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int i = 0;
            i = -1640531527 + ((_showSummary ? 1 : 0) + ((i << 6) + (i >> 2)));
            i = -1640531527 + (_pushPullSummary.GetHashCode(comp) + ((i << 6) + (i >> 2)));
            i = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Types.GlobalActivityView>(comp, _activityView) + ((i << 6) + (i >> 2)));
            return i;
        }

        /// <summary>
        /// The default hash routes through LanguagePrimitives.GenericEqualityComparer.
        /// </summary>
        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or any other type. Otherwise activityView and pushPullSummary are
        /// compared through comp, and showSummary directly.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TimelineDetails.ProgressIntervalLine1DataContext objTemp = obj as TimelineDetails.ProgressIntervalLine1DataContext;
            if (objTemp == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Types.GlobalActivityView>(comp, _activityView, objTemp._activityView)
                && _pushPullSummary.Equals(objTemp._pushPullSummary, comp)
                && _showSummary == objTemp._showSummary;
        }

        /// <summary>
        /// Null gives false. activityView uses F# ER generic equality and pushPullSummary its own
        /// typed Equals.
        /// </summary>
        public bool Equals(TimelineDetails.ProgressIntervalLine1DataContext obj)
        {
            if (obj == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Types.GlobalActivityView>(_activityView, obj._activityView)
                && _pushPullSummary.Equals(obj._pushPullSummary)
                && _showSummary == obj._showSummary;
        }

        public override sealed bool Equals(object obj)
        {
            return Equals(obj as TimelineDetails.ProgressIntervalLine1DataContext);
        }
    }

    /// <summary>Record wrapper with strongly-typed properties to use in
    /// WPF DataTemplates.</summary>
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class NetworkRevisionDetailActivityDataContext : IEquatable<TimelineDetails.NetworkRevisionDetailActivityDataContext>, IStructuralEquatable
    {
        /// <summary>
        /// Backing fields for the get-only properties below. Equality and hashing read them
        /// directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Types.GlobalActivityView _activityView;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IconMode _iconMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Primavera.RelationshipType _successorType;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public Types.GlobalActivityView activityView
        {
            get
            {
                return _activityView;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public IconMode iconMode
        {
            get
            {
                return _iconMode;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public Primavera.RelationshipType successorType
        {
            get
            {
                return _successorType;
            }
        }

        public NetworkRevisionDetailActivityDataContext(Types.GlobalActivityView activityView, IconMode iconMode, Primavera.RelationshipType successorType)
        {
            _activityView = activityView;
            _iconMode = iconMode;
            _successorType = successorType;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.NetworkRevisionDetailActivityDataContext, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.NetworkRevisionDetailActivityDataContext, string>, Unit, string, string, TimelineDetails.NetworkRevisionDetailActivityDataContext>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Hashes successorType, then iconMode, both as integer values, then activityView through
        /// comp.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int i = 0;
            i = -1640531527 + ((int)_successorType + ((i << 6) + (i >> 2)));
            i = -1640531527 + ((int)_iconMode + ((i << 6) + (i >> 2)));
            i = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Types.GlobalActivityView>(comp, _activityView) + ((i << 6) + (i >> 2)));
            return i;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Null or another type gives false. The two enums compare by value.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TimelineDetails.NetworkRevisionDetailActivityDataContext objTemp = obj as TimelineDetails.NetworkRevisionDetailActivityDataContext;
            if (objTemp == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Types.GlobalActivityView>(comp, _activityView, objTemp._activityView)
                && _iconMode == objTemp._iconMode
                && _successorType == objTemp._successorType;
        }

        /// <summary>
        /// Null gives false. activityView uses F# ER generic equality.
        /// </summary>
        public bool Equals(TimelineDetails.NetworkRevisionDetailActivityDataContext obj)
        {
            if (obj == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Types.GlobalActivityView>(_activityView, obj._activityView)
                && _iconMode == obj._iconMode
                && _successorType == obj._successorType;
        }

        public override sealed bool Equals(object obj)
        {
            return Equals(obj as TimelineDetails.NetworkRevisionDetailActivityDataContext);
        }
    }

    /// <summary>
    /// Two-case tag used by diffShifts: Addition (tag 0) for minutes worked only after, Removal
    /// (tag 1) for minutes worked only before. Equality, hashing and ordering look only at the tag.
    /// </summary>
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, Size = 1, CharSet = CharSet.Auto)]
    [Struct()]
    internal struct DiffType : IEquatable<TimelineDetails.DiffType>, IStructuralEquatable, IComparable<TimelineDetails.DiffType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag value: 0 is Addition and 1 is Removal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _tag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        internal static TimelineDetails.DiffType Addition
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                // Each access builds a new value. Values compare equal by tag, so which instance
                // is used does not matter.
                return new TimelineDetails.DiffType(0, false);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        internal bool IsAddition
        {
            [DebuggerNonUserCode()]
            get
            {
                return this._tag == 0;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        internal static TimelineDetails.DiffType Removal
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return new TimelineDetails.DiffType(1, new byte());
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        internal bool IsRemoval
        {
            [DebuggerNonUserCode()]
            get
            {
                return this._tag == 1;
            }
        }

        /// <summary>
        /// Both constructors only store the tag. The second parameter is ignored and only selects
        /// an overload.
        /// </summary>
        [DebuggerNonUserCode()]
        internal DiffType(int _tag, bool a)
        {
            this._tag = _tag;
        }

        [DebuggerNonUserCode()]
        internal DiffType(int _tag, byte a)
        {
            this._tag = _tag;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [DebuggerNonUserCode()]
        internal int Tag
        {
            [DebuggerNonUserCode()]
            get
            {
                return _tag;
            }
        }

        [SpecialName()]
        [DebuggerNonUserCode()]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.DiffType, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.DiffType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.DiffType, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.DiffType, string>, Unit, string, string, TimelineDetails.DiffType>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Returns the tag difference, so Addition sorts before Removal (0 - 1 = -1).
        /// </summary>
        public int CompareTo(TimelineDetails.DiffType obj)
        {
            int num = _tag;
            int tag = obj._tag;
            if (num == tag)
            {
                return 0;
            }
            else
            {
                return num - tag;
            }
        }

        /// <summary>
        /// Casts obj directly, so null or a value of another type throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((TimelineDetails.DiffType)obj);
        }

        /// <summary>
        /// comp is not consulted; the ordering depends on the tag alone.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            TimelineDetails.DiffType diffType = (TimelineDetails.DiffType)obj;
            int num = _tag;
            int num1 = diffType._tag;
            if (num == num1)
            {
                return 0;
            }
            else
            {
                return num - num1;
            }
        }

        /// <summary>
        /// The hash is the tag itself, 0 or 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return _tag;
        }

        public override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The type test comes first, so an object of another type gives false instead of throwing.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TimelineDetails.DiffType>(obj)))
            {
                return false;
            }
            TimelineDetails.DiffType diffType = (TimelineDetails.DiffType)obj;
            return _tag == diffType._tag;
        }

        public bool Equals(TimelineDetails.DiffType obj)
        {
            int num = _tag;
            return num == obj._tag;
        }

        public override bool Equals(object obj)
        {
            if (!(LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<TimelineDetails.DiffType>(obj)))
            {
                return false;
            }
            return Equals((TimelineDetails.DiffType)obj);
        }
    }

    /// <summary>Record wrapper with strongly-typed properties to use in
    /// WPF DataTemplates.</summary>
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarDiffCategoryDataContext : IEquatable<TimelineDetails.CalendarDiffCategoryDataContext>, IStructuralEquatable, IComparable<TimelineDetails.CalendarDiffCategoryDataContext>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Backing fields for the two properties. compareFields and the equality methods read them
        /// directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _isStandard;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int _numEditedDays;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public bool isStandard
        {
            get
            {
                return _isStandard;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int numEditedDays
        {
            get
            {
                return _numEditedDays;
            }
        }

        public CalendarDiffCategoryDataContext(bool isStandard, int numEditedDays)
        {
            _isStandard = isStandard;
            _numEditedDays = numEditedDays;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.CalendarDiffCategoryDataContext, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.CalendarDiffCategoryDataContext, string>, Unit, string, string, TimelineDetails.CalendarDiffCategoryDataContext>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by isStandard first, with false before true, then by numEditedDays ascending. For
        /// example, (false, 5) comes before (true, 0), and (true, 2) before (true, 3).
        /// </summary>
        private int compareFields(TimelineDetails.CalendarDiffCategoryDataContext other)
        {
            int thisStandard = _isStandard ? 1 : 0;
            int otherStandard = other._isStandard ? 1 : 0;
            int result = thisStandard < otherStandard ? -1 : (thisStandard > otherStandard ? 1 : 0);
            if (result != 0)
            {
                return result;
            }
            return _numEditedDays < other._numEditedDays ? -1 : (_numEditedDays > other._numEditedDays ? 1 : 0);
        }

        /// <summary>
        /// A null argument compares as smaller, so this returns 1.
        /// </summary>
        public int CompareTo(TimelineDetails.CalendarDiffCategoryDataContext obj)
        {
            if (obj == null)
            {
                return 1;
            }
            return compareFields(obj);
        }

        /// <summary>
        /// Direct cast: a non-null object of another type throws InvalidCastException, while null
        /// reaches the typed overload and yields 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((TimelineDetails.CalendarDiffCategoryDataContext)obj);
        }

        /// <summary>
        /// comp is not consulted.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            TimelineDetails.CalendarDiffCategoryDataContext objTemp = (TimelineDetails.CalendarDiffCategoryDataContext)obj;
            if (objTemp == null)
            {
                return 1;
            }
            return compareFields(objTemp);
        }

        /// <summary>
        /// Hashes numEditedDays, then isStandard, with the same shift-and-add step as the other
        /// records.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int i = 0;
            i = -1640531527 + (_numEditedDays + ((i << 6) + (i >> 2)));
            i = -1640531527 + ((_isStandard ? 1 : 0) + ((i << 6) + (i >> 2)));
            return i;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Null or another type gives false. Both fields are compared directly.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TimelineDetails.CalendarDiffCategoryDataContext objTemp = obj as TimelineDetails.CalendarDiffCategoryDataContext;
            if (objTemp == null)
            {
                return false;
            }
            return _isStandard == objTemp._isStandard && _numEditedDays == objTemp._numEditedDays;
        }

        public bool Equals(TimelineDetails.CalendarDiffCategoryDataContext obj)
        {
            if (obj == null)
            {
                return false;
            }
            return _isStandard == obj._isStandard && _numEditedDays == obj._numEditedDays;
        }

        public override sealed bool Equals(object obj)
        {
            return Equals(obj as TimelineDetails.CalendarDiffCategoryDataContext);
        }
    }

    /// <summary>Record wrapper with strongly-typed properties to use in
    /// WPF DataTemplates.</summary>
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarDiffLabeledShiftsDataContext : IEquatable<TimelineDetails.CalendarDiffLabeledShiftsDataContext>, IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _label;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _isLabelMonospace;

        /// <summary>
        /// Callers pass 20 for weekday names, 88 for exception dates, 40 for Before, After and
        /// Change rows, 62 for exception groups and 89 for section rows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double _labelMinWidth;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _isEmphasized;

        /// <summary>
        /// Typed as IEnumerable: callers pass arrays from getDayShiftsLabels or getDayDiffLabels,
        /// or single-element sequences from SeqModule.Singleton.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IEnumerable<CalendarDiffShiftLabel> _shiftLabels;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool _areShiftLabelsMonospace;

        /// <summary>
        /// The calendar methods pass 20 for section rows, 40 for the exception groups, a base of 40
        /// for weekday blocks or 60 for exception-day blocks, and that base plus 20 for their
        /// Before, After and Change rows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal double _leftIndentation;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string label
        {
            get
            {
                return _label;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public bool isLabelMonospace
        {
            get
            {
                return _isLabelMonospace;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double labelMinWidth
        {
            get
            {
                return _labelMinWidth;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public bool isEmphasized
        {
            get
            {
                return _isEmphasized;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public IEnumerable<CalendarDiffShiftLabel> shiftLabels
        {
            get
            {
                return _shiftLabels;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public bool areShiftLabelsMonospace
        {
            get
            {
                return _areShiftLabelsMonospace;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public double leftIndentation
        {
            get
            {
                return _leftIndentation;
            }
        }

        public CalendarDiffLabeledShiftsDataContext(string label, bool isLabelMonospace, double labelMinWidth, bool isEmphasized, IEnumerable<CalendarDiffShiftLabel> shiftLabels, bool areShiftLabelsMonospace, double leftIndentation)
        {
            _label = label;
            _isLabelMonospace = isLabelMonospace;
            _labelMinWidth = labelMinWidth;
            _isEmphasized = isEmphasized;
            _shiftLabels = shiftLabels;
            _areShiftLabelsMonospace = areShiftLabelsMonospace;
            _leftIndentation = leftIndentation;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.CalendarDiffLabeledShiftsDataContext, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.CalendarDiffLabeledShiftsDataContext, string>, Unit, string, string, TimelineDetails.CalendarDiffLabeledShiftsDataContext>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Delegates to hashCalendarDiffLabeledShifts, which sits next to the typed equality
        /// helper.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            return TimelineDetails.hashCalendarDiffLabeledShifts(comp, this);
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Compares the double fields with ==, under which NaN differs from NaN, and compares
        /// shiftLabels through comp.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TimelineDetails.CalendarDiffLabeledShiftsDataContext objTemp = obj as TimelineDetails.CalendarDiffLabeledShiftsDataContext;
            if (objTemp == null)
            {
                return false;
            }
            return string.Equals(_label, objTemp._label)
                && _isLabelMonospace == objTemp._isLabelMonospace
                && _labelMinWidth == objTemp._labelMinWidth
                && _isEmphasized == objTemp._isEmphasized
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IEnumerable<CalendarDiffShiftLabel>>(comp, _shiftLabels, objTemp._shiftLabels)
                && _areShiftLabelsMonospace == objTemp._areShiftLabelsMonospace
                && _leftIndentation == objTemp._leftIndentation;
        }

        /// <summary>
        /// Null gives false. Otherwise equalsCalendarDiffLabeledShifts decides.
        /// </summary>
        public bool Equals(TimelineDetails.CalendarDiffLabeledShiftsDataContext obj)
        {
            if (obj == null)
            {
                return false;
            }
            else
            {
                return TimelineDetails.equalsCalendarDiffLabeledShifts(this, obj);
            }
        }

        public override sealed bool Equals(object obj)
        {
            return Equals(obj as TimelineDetails.CalendarDiffLabeledShiftsDataContext);
        }
    }

    /// <summary>Record wrapper with strongly-typed properties to use in
    /// WPF DataTemplates.</summary>
    [Serializable()]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarAssigmentRevisedRootNodeDataContext : IEquatable<TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext>, IStructuralEquatable
    {
        /// <summary>
        /// activityView is typed object. getCalendarReassignedDetails stores a
        /// NetworkRevisionDetailActivityDataContext in it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object _activityView;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _beforeCalendarName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string _afterCalendarName;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public object activityView
        {
            get
            {
                return _activityView;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string beforeCalendarName
        {
            get
            {
                return _beforeCalendarName;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public string afterCalendarName
        {
            get
            {
                return _afterCalendarName;
            }
        }

        public CalendarAssigmentRevisedRootNodeDataContext(object activityView, string beforeCalendarName, string afterCalendarName)
        {
            _activityView = activityView;
            _beforeCalendarName = beforeCalendarName;
            _afterCalendarName = afterCalendarName;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext, string>>(new PrintfFormat<FSharpFunc<TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext, string>, Unit, string, string, TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Hashes afterCalendarName and beforeCalendarName, where a null name contributes 0, then
        /// activityView through comp.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int i = 0;
            i = -1640531527 + ((_afterCalendarName == null ? 0 : _afterCalendarName.GetHashCode()) + ((i << 6) + (i >> 2)));
            i = -1640531527 + ((_beforeCalendarName == null ? 0 : _beforeCalendarName.GetHashCode()) + ((i << 6) + (i >> 2)));
            i = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<object>(comp, _activityView) + ((i << 6) + (i >> 2)));
            return i;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Null or another type gives false. activityView is compared through comp, and the names
        /// with the static string.Equals, so two null names match.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext objTemp = obj as TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext;
            if (objTemp == null)
            {
                return false;
            }
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<object>(comp, _activityView, objTemp._activityView)
                && string.Equals(_beforeCalendarName, objTemp._beforeCalendarName)
                && string.Equals(_afterCalendarName, objTemp._afterCalendarName);
        }

        public bool Equals(TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext obj)
        {
            if (obj == null)
            {
                return false;
            }
            // activityView is compared with F# ER generic equality on its runtime object.
            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<object>(_activityView, obj._activityView)
                && string.Equals(_beforeCalendarName, obj._beforeCalendarName)
                && string.Equals(_afterCalendarName, obj._afterCalendarName);
        }

        public override sealed bool Equals(object obj)
        {
            return Equals(obj as TimelineDetails.CalendarAssigmentRevisedRootNodeDataContext);
        }
    }
    #endregion
	}
}
