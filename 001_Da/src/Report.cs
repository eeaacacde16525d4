/*
 * Builds the per-period report model for a schedule delay analysis and moves between its sections.
 * buildPeriodData turns one customized diff and its simulation into a PeriodData with one
 * ActivitySummary per entry that TimelineAggregation returns. buildIntervalValues checks simulated
 * target-finish figures against each other and against the xer files, and buildMismatchMessage
 * explains any disagreement. ReportData holds the overview, the periods, the loaded section and
 * saved timeline zoom states. goToSection saves the zoom of the section being left and restores or
 * resets the zoom of the next one, writing into one ReportDataVM object that is passed into every
 * record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using PrintfFormat = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.Report.ProjectOverviewData, string>, Microsoft.FSharp.Core.Unit, string, string, Da.Report.ProjectOverviewData>;
using PrintfFormat_2 = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.Report.ActivitySummary, string>, Microsoft.FSharp.Core.Unit, string, string, Da.Report.ActivitySummary>;
using PrintfFormat_3 = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.Report.PeriodData, string>, Microsoft.FSharp.Core.Unit, string, string, Da.Report.PeriodData>;
using PrintfFormat_4 = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.Report.LoadedReportSection, string>, Microsoft.FSharp.Core.Unit, string, string, Da.Report.LoadedReportSection>;
using PrintfFormat_5 = Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Da.Report.ReportData, string>, Microsoft.FSharp.Core.Unit, string, string, Da.Report.ReportData>;
namespace Da
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class Report
  {
    /// <summary>
    /// Range used by goToSection for the project overview (section 0) when no zoom state is stored
    /// for that section.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    public static TimescaleRange emptyRange => global::Da.ModuleData.Report.domain;

    /// <summary>
    /// Folds all seven ActivitySummary fields into one hash, starting from 0 and going in reverse
    /// field order (vm first, id last). Each step adds the field's hash and the shifted running
    /// value to a fixed constant, so the result depends on field order as well as field values.
    /// </summary>
    internal static int hashActivitySummary(IEqualityComparer comp, Report.ActivitySummary _this, Unit unitVar)
    {
      int num = 0;
      // Each step computes constant + fieldHash + (num << 6) + (num >> 2). In the default
      // unchecked context the int arithmetic wraps on overflow instead of throwing.
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Report.ReportDataVM>(comp, _this.vm) + ((num << 6) + (num >> 2)));
      int num2 = -1640531527;
      FSharpValueOption<string> nearCriticalThreshold = _this.nearCriticalThreshold;
      num = num2 + (nearCriticalThreshold.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.timelineData.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.stats.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      int num3 = -1640531527;
      string name = _this.name;
      int num4;
      // String fields use string.GetHashCode directly, not comp, and a null name or code
      // contributes 0, so null strings never throw here.
      if (name != null) { num4 = name.GetHashCode(); } else { num4 = 0; }
      num = num3 + (num4 + ((num << 6) + (num >> 2)));
      int num5 = -1640531527;
      name = _this.code;
      int num6;
      if (name != null) { num6 = name.GetHashCode(); } else { num6 = 0; }
      num = num5 + (num6 + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.id + ((num << 6) + (num >> 2)));
      return num;
    }

    /// <summary>
    /// Structural equality under a caller-supplied comparer. Returns false when obj is null or not
    /// an ActivitySummary. It compares id, code and name first and stops at the first mismatch.
    /// Strings use ordinal string.Equals, stats, timeline data and the option use comp, and vm goes
    /// through F# generic equality with comp.
    /// </summary>
    internal static bool equalsActivitySummary(Report.ActivitySummary _this, object obj, IEqualityComparer comp, Unit unitVar)
    {
      Report.ActivitySummary _that = obj as Report.ActivitySummary;
      if (_that != null)
      {
        if (_this.id == _that.id)
        {
          if (string.Equals(_this.code, _that.code))
          {
            if (string.Equals(_this.name, _that.name))
            {
              if (_this.stats.Equals(_that.stats, comp))
              {
                if (_this.timelineData.Equals(_that.timelineData, comp))
                {
                  if (_this.nearCriticalThreshold.Equals(_that.nearCriticalThreshold, comp))
                  {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Report.ReportDataVM>(comp, _this.vm, _that.vm);
                  }
                  else { return false; }
                }
                else { return false; }
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return false; }
      }
      else { return false; }
    }

    /// <summary>
    /// Uses the same combining step as hashActivitySummary over all ten PeriodData fields in
    /// reverse order. diffId and reportSectionId are included here even though equalsPeriodData
    /// does not compare them, because the Equals overload that calls it checks those two first.
    /// </summary>
    internal static int hashPeriodData(IEqualityComparer comp, Report.PeriodData _this, Unit unitVar)
    {
      int num = 0;
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Report.ReportDataVM>(comp, _this.vm) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Report.ActivitySummary[]>(comp, _this.activitySummaries) + ((num << 6) + (num >> 2)));
      int num2 = -1640531527;
      FSharpValueOption<string> nearCriticalThreshold = _this.nearCriticalThreshold;
      num = num2 + (nearCriticalThreshold.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      int num3 = -1640531527;
      // The same local is reused for targetActivityId, which is also a string value option.
      nearCriticalThreshold = _this.targetActivityId;
      num = num3 + (nearCriticalThreshold.GetHashCode(comp) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TextFragment[]>(comp, _this.rangeFragments) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, _this.periodFinish) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DateTime>(comp, _this.periodStart) + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.periodNumber + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.reportSectionId + ((num << 6) + (num >> 2)));
      num = -1640531527 + (_this.diffId + ((num << 6) + (num >> 2)));
      return num;
    }

    /// <summary>
    /// Compares the PeriodData fields left after the caller has matched diffId and reportSectionId,
    /// which this method never reads, so both arguments must be non-null. Scalar and date fields
    /// come first so cheap mismatches exit early. The TextFragment and ActivitySummary arrays are
    /// then compared element by element under comp, and vm last.
    /// </summary>
    internal static bool equalsPeriodData(Report.PeriodData _this, Report.PeriodData that, IEqualityComparer comp, Unit unitVar)
    {
      if (_this.periodNumber == that.periodNumber)
      {
        if (DateTime.Equals(_this.periodStart, that.periodStart))
        {
          if (DateTime.Equals(_this.periodFinish, that.periodFinish))
          {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TextFragment[]>(comp, _this.rangeFragments, that.rangeFragments))
            {
              if (_this.targetActivityId.Equals(that.targetActivityId, comp))
              {
                if (_this.nearCriticalThreshold.Equals(that.nearCriticalThreshold, comp))
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Report.ActivitySummary[]>(comp, _this.activitySummaries, that.activitySummaries))
                  {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Report.ReportDataVM>(comp, _this.vm, that.vm);
                  }
                  else { return false; }
                }
                else { return false; }
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return false; }
      }
      else { return false; }
    }

    /// <summary>
    /// Builds the five styled pieces that label a period. The before snapshot's data date and the
    /// after snapshot's data date each appear as abbreviated month and day, then an apostrophe and
    /// two-digit year, joined by " to ". Data dates are minute offsets from baseDate. The year
    /// pieces get Subtle emphasis, and month names follow the current culture.
    /// </summary>
    internal static TextFragment[] buildRangeFragments(DateTime baseDate, int idx, Customization.CustomizedDiff diff)
    {
      DateTime periodStart = baseDate.AddMinutes(diff.before.dataDate);
      DateTime periodFinish = baseDate.AddMinutes(diff.after.dataDate);
      return new TextFragment[]
      {
        new TextFragment(periodStart.ToString("MMM d "), TextFragmentEmphasis.Normal),
        new TextFragment(periodStart.ToString("\\'yy"), TextFragmentEmphasis.Subtle),
        new TextFragment(" to ", TextFragmentEmphasis.Normal),
        new TextFragment(periodFinish.ToString("MMM d "), TextFragmentEmphasis.Normal),
        new TextFragment(periodFinish.ToString("\\'yy"), TextFragmentEmphasis.Subtle)
      };
    }

    /// <summary>
    /// Builds the diagnostic text shown when buildIntervalValues finds disagreeing target-finish
    /// figures. Each failed check appends its own paragraph in a fixed order, each followed by a
    /// blank line. A closing contact sentence is always appended. All int dates are minute offsets
    /// from baseDate and are printed with DateTime.ToString in the current culture.
    /// </summary>
    internal static string buildMismatchMessage(DelayCalculation.PartitionedDataset partitioned, DateTime baseDate, int idx, Simulation.DiffSimulation sim, TargetFinishStats targetFinishStats, int cumStart, int cumFinish, FSharpValueOption<int> xerCumStart, FSharpValueOption<int> xerCumFinish, bool startMatchesPrevFinish, bool startDatesMatch, bool finishDatesMatch, bool netAgreesWithDates, Unit unitVar)
    {
      StringBuilder builder = new StringBuilder();
      // Reached only for idx ≥ 1, because buildIntervalValues sets startMatchesPrevFinish to true
      // for the first period. That keeps the idx - 1 index valid.
      if (!(startMatchesPrevFinish))
      {
        int item = partitioned.simulated.simulations.rawArrayUnsafe[(idx - 1)].finalTargetFinish;
        StringBuilder stringBuilder = builder;
        string format = "The calculated target finish date at the end of the previous period (%P()) does not match the calculated target finish date at the start of the current period (%P()).";
        object[] objArray = new object[2];
        object[] objArray2 = objArray;
        int num = 0;
        DateTime dateTime = baseDate.AddMinutes(item);
        objArray2[num] = dateTime.ToString();
        object[] objArray3 = objArray;
        int num2 = 1;
        dateTime = baseDate.AddMinutes(cumStart);
        objArray3[num2] = dateTime.ToString();
        // The %P() markers are filled in order from the object array. The previous finish must
        // stay at index 0 and the current start at index 1.
        StringBuilder stringBuilder2 = stringBuilder.AppendLine(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string>>(format, objArray, null)));
        stringBuilder2.AppendLine();
      }
      // startDatesMatch is false only when xerCumStart holds a value, so reading its Value below
      // cannot hit an empty option.
      if (!(startDatesMatch))
      {
        StringBuilder stringBuilder3 = builder;
        string format2 = "Calculated project finish date at period start is %P(), which does not match xer date of %P(). ";
        object[] objArray4 = new object[2];
        object[] objArray5 = objArray4;
        int num3 = 0;
        DateTime dateTime = baseDate.AddMinutes(cumStart);
        objArray5[num3] = dateTime.ToString();
        object[] objArray6 = objArray4;
        int num4 = 1;
        dateTime = baseDate.AddMinutes(xerCumStart.Value);
        objArray6[num4] = dateTime.ToString();
        StringBuilder stringBuilder4 = stringBuilder3.Append(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string>>(format2, objArray4, null)));
        StringBuilder stringBuilder5;
        string format3 = "Please verify that the .xer file (%P()) has up-to-date dates (i.e. the schedule was recalculated before exporting).";
        // Names the before snapshot's xer file, since the period-start date being checked comes
        // from the before side of the diff.
        object[] objArray7 = new object[] { sim.diff.before.xerProject.ContainingFile };
        stringBuilder5 = stringBuilder4.AppendLine(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, string>(format3, objArray7, null)));
        stringBuilder5.AppendLine();
      }
      // Mirrors the start check for the period finish. xerCumFinish is known to hold a value here,
      // and the after snapshot's file is named.
      if (!(finishDatesMatch))
      {
        StringBuilder stringBuilder6 = builder;
        string format4 = "Calculated project finish date at period finish is %P(), which does not match xer date of %P(). ";
        object[] objArray8 = new object[2];
        object[] objArray9 = objArray8;
        int num5 = 0;
        DateTime dateTime = baseDate.AddMinutes(cumFinish);
        objArray9[num5] = dateTime.ToString();
        object[] objArray10 = objArray8;
        int num6 = 1;
        dateTime = baseDate.AddMinutes(xerCumFinish.Value);
        objArray10[num6] = dateTime.ToString();
        StringBuilder stringBuilder7 = stringBuilder6.Append(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string>>(format4, objArray8, null)));
        StringBuilder stringBuilder8;
        string format5 = "Please verify that the .xer file (%P()) has up-to-date dates (i.e. the schedule was recalculated before exporting).";
        object[] objArray11 = new object[] { sim.diff.after.xerProject.ContainingFile };
        stringBuilder8 = stringBuilder7.AppendLine(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, string>(format5, objArray11, null)));
        stringBuilder8.AppendLine();
      }
      // Added only when both xer date checks passed. When either failed, the net-impact comparison
      // is left out of the message.
      if (startDatesMatch && (finishDatesMatch && !(netAgreesWithDates)))
      {
        StringBuilder stringBuilder9 = builder;
        string format6 = "The calculated net impact to the target finish date (%P() days) does not match the actual delta of that date from period start to period finish (%P() days).";
        object[] objArray12 = new object[2];
        object[] objArray13 = objArray12;
        int num7 = 0;
        // Minutes become days by dividing by 1440 and are printed with at most one decimal. A
        // netImpact of 2160 minutes shows as "1.5" and 2880 shows as "2".
        double num8 = targetFinishStats.netImpact / 1440d;
        objArray13[num7] = num8.ToString("0.#");
        object[] objArray14 = objArray12;
        int num9 = 1;
        num8 = (cumFinish - cumStart) / 1440d;
        objArray14[num9] = num8.ToString("0.#");
        StringBuilder stringBuilder10 = stringBuilder9.AppendLine(PrintfModule.PrintFormatToStringThen<string>(new PrintfFormat<string, Unit, string, string, Tuple<string, string>>(format6, objArray12, null)));
        stringBuilder10.AppendLine();
      }
      StringBuilder stringBuilder11;
      // The closing sentence depends only on the two xer checks. When both passed, the contact
      // request is unconditional; otherwise it is qualified by whether the source of the problem
      // is apparent.
      if (startDatesMatch && finishDatesMatch)
      {
        stringBuilder11 = builder.Append("Please contact Belrovel.");
      }
      else
      {
        stringBuilder11 = builder.Append("Please contact Belrovel if the source of the problem is not apparent.");
      }
      StringBuilder x = stringBuilder11;
      return ((Object) x).ToString();
    }

    /// <summary>
    /// Assembles the PeriodData for one diff. It partitions the diff's simulation events into a
    /// window from the before data date to the after data date, asks TimelineAggregation for
    /// per-activity progress stats at NearCritical criticality, and wraps each (activity id, stats)
    /// pair in an ActivitySummary. Code, name, calendar and actual dates are all looked up by that
    /// activity id, so the passed arrays must share the diff's activity indexing.
    /// </summary>
    internal static PeriodData buildPeriodData(DelayCalculation.PartitionedDataset partitioned, DateTime baseDate, FSharpValueOption<string> targetActivityId, FSharpValueOption<string> nearCriticalThreshold, TypedIndexArray<TextFragment[]> periodFragments, TypedIndexArray<string> codes, TypedIndexArray<string> names, ReportDataVM vm, int idx, Customization.CustomizedDiff diff)
    {
      // Simulations are indexed by diff.id, not by idx.
      Simulation.DiffSimulation diffSimulation = partitioned.simulated.simulations.rawArrayUnsafe[diff.id];
      int periodStartTime = diff.before.dataDate; int periodFinishTime = diff.after.dataDate;
      // Event indices 0 to Length - 1 take in every event of this diff's simulation. An empty
      // events array gives a finish index of -1.
      SimulationEventPartition partition = new SimulationEventPartition(periodStartTime, periodFinishTime, 0, diffSimulation.events.rawArrayUnsafe.Length - 1);
      List<ValueTuple<int, TimelineAggregation.ActivityProgressStats>> activityStats = TimelineAggregation.computeProgressStats(Simulation.Criticality.NearCritical, diffSimulation, partition);
      TypedIndexArray<int> beforeNameIds = diff.before.activityName;
      TypedIndexArray<int> afterActualStarts = diff.after.activityActualStart;
      TypedIndexArray<int> afterActualFinishes = diff.after.activityActualFinish;
      // Summaries keep the order of the list returned by computeProgressStats.
      Report.ActivitySummary[] activitySummaries = activityStats.Select(m =>
      {
        int id = m.Item1;
        // The calendar comes from the before snapshot.
        int calendarId = diff.before.activityCalendarId.rawArrayUnsafe[id];
        // Calendar working intervals and the activity's own intervals and instants are all clipped
        // to the partition window. Actual start and finish come from the after snapshot, so
        // actuals recorded by the end of the period are included.
        ActivityTimelineData timelineData = new ActivityTimelineData(
          id,
          baseDate,
          partition.startInstant,
          partition.finishInstant,
          TimelineAggregation.windowCalendarWorkingIntervals(partition.startInstant, partition.finishInstant, partitioned.calendarWorkingIntervals.rawArrayUnsafe[calendarId]),
          TimelineAggregation.windowActivityTimelineIntervals(partition.startInstant, partition.finishInstant, partitioned.activityTimelineIntervalsAndInstants.intervals.rawArrayUnsafe[id]),
          TimelineAggregation.windowActivityTimelineInstants(partition.startInstant, partition.finishInstant, partitioned.activityTimelineIntervalsAndInstants.instants.rawArrayUnsafe[id]),
          afterActualStarts.rawArrayUnsafe[id],
          afterActualFinishes.rawArrayUnsafe[id]);
        // Names are stored indirectly: the before snapshot maps the activity id to a name id,
        // which then indexes names. Codes are indexed directly by activity id.
        return new Report.ActivitySummary(id, codes.rawArrayUnsafe[id], names.rawArrayUnsafe[beforeNameIds.rawArrayUnsafe[id]], m.Item2, timelineData, nearCriticalThreshold, vm);
      }).ToArray();
      // reportSectionId and periodNumber are both idx + 1, because section 0 is the overview.
      // goToSection relies on section k mapping to periods[k - 1]. The range fragments are looked
      // up by diff.id rather than idx.
      return new Report.PeriodData(diff.id, ((idx + 1) * 1), ((idx + 1) * 1), baseDate.AddMinutes(diff.before.dataDate), baseDate.AddMinutes(diff.after.dataDate), periodFragments.rawArrayUnsafe[diff.id], targetActivityId, nearCriticalThreshold, activitySummaries, vm);
    }

    /// <summary>
    /// Computes the values charted for one period, as minute offsets from baseTargetFinish. It runs
    /// four checks: the start equals the previous period's simulated finish, the simulated start
    /// and finish equal the xer project finish dates, and the simulated change equals the
    /// timeline's net impact. Any failure yields a message from buildMismatchMessage, and a net
    /// mismatch is also flagged in the last constructor argument.
    /// </summary>
    internal static CurCumIntervalValues buildIntervalValues(DelayCalculation.PartitionedDataset partitioned, DateTime baseDate, FSharpValueOption<string> targetActivityId, TypedIndexArray<TextFragment[]> periodFragments, int baseTargetFinish, int idx, Simulation.DiffSimulation sim)
    {
      // The timeline root node for this diff must be a TimelinePeriod, which is where the
      // target-finish stats are read from. Any other node type throws.
      TimelineNodeType nodeType = partitioned.timeline.periodRoots.rawArrayUnsafe[sim.diff.id].nodeType;
      TargetFinishStats targetFinishStats;
      if (nodeType is TimelineNodeType.TimelinePeriod timelinePeriod)
      {
        targetFinishStats = timelinePeriod.Item.targetFinishStats;
      }
      else
      {
        throw new Exception("impossible");
      }
      int cumStart = sim.initialTargetFinish;
      int cumFinish = sim.finalTargetFinish;
      // xer project finish dates are used only when targetActivityId is empty. Otherwise both stay
      // ValueNone, which makes startDatesMatch and finishDatesMatch true and both xer deltas null.
      FSharpValueOption<int> xerCumStart = targetActivityId.IsNone ? sim.diff.before.xerProjectFinish : FSharpValueOption<int>.ValueNone;
      FSharpValueOption<int> xerCumFinish = targetActivityId.IsNone ? sim.diff.after.xerProjectFinish : FSharpValueOption<int>.ValueNone;
      // The first period has no predecessor and always passes. The || short-circuits before the
      // idx - 1 lookup is made.
      bool startMatchesPrevFinish = idx == 0 || partitioned.simulated.simulations.rawArrayUnsafe[idx - 1].finalTargetFinish == sim.initialTargetFinish;
      bool startDatesMatch = xerCumStart.IsNone || xerCumStart.Value == cumStart;
      bool finishDatesMatch = xerCumFinish.IsNone || xerCumFinish.Value == cumFinish;
      // Example: with cumStart 12000 and cumFinish 14880 the change is 2880 minutes, and the check
      // passes only if the timeline's netImpact is also 2880.
      bool netAgreesWithDates = cumFinish - cumStart == targetFinishStats.netImpact;
      string message;
      // A null message means every check passed.
      if (startMatchesPrevFinish && startDatesMatch && finishDatesMatch && netAgreesWithDates)
      {
        message = null;
      }
      else
      {
        message = buildMismatchMessage(partitioned, baseDate, idx, sim, targetFinishStats, cumStart, cumFinish, xerCumStart, xerCumFinish, startMatchesPrevFinish, startDatesMatch, finishDatesMatch, netAgreesWithDates, null);
      }
      // Example: xerCumStart 12880 with baseTargetFinish 10000 gives a start delta of 2880
      // minutes. Without an xer value the delta is null.
      int? xerStartDelta = xerCumStart.IsSome ? xerCumStart.Value - baseTargetFinish : (int?) null;
      int? xerFinishDelta = xerCumFinish.IsSome ? xerCumFinish.Value - baseTargetFinish : (int?) null;
      // Argument order: label fragments, 1-based period number, raw start and finish minutes,
      // simulated start and finish deltas, xer deltas, delay/recovery breakdown, other
      // delay/recovery breakdown, net impact, message, and whether the net check failed.
      return new CurCumIntervalValues(
        periodFragments.rawArrayUnsafe[sim.diff.id],
        idx + 1,
        sim.diff.before.dataDate,
        sim.diff.after.dataDate,
        cumStart - baseTargetFinish,
        cumFinish - baseTargetFinish,
        xerStartDelta,
        xerFinishDelta,
        new CurDeltaBreakdown(targetFinishStats.delayAmount, targetFinishStats.recoveryAmount),
        new CurDeltaBreakdown(targetFinishStats.otherDelayAmount, targetFinishStats.otherRecoveryAmount),
        targetFinishStats.netImpact,
        message,
        !netAgreesWithDates);
    }

    /// <summary>
    /// Names the loaded report section. ProjectOverview is a single shared instance with Tag 0, and
    /// Period carries an int and has Tag 1. Equality, hashing and ordering look at the tag first
    /// and then at the Period's int, so the overview sorts before every period and periods sort by
    /// their number.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class LoadedReportSection : IEquatable<Report.LoadedReportSection>, IStructuralEquatable, IComparable<Report.LoadedReportSection>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// The only instance behind ProjectOverview, so overview values are also equal by reference.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly LoadedReportSection _unique_ProjectOverview = new LoadedReportSection._ProjectOverview();

      /// <summary>
      /// Debugger display text, printed with F# %A formatting.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.LoadedReportSection, string>>(new PrintfFormat<FSharpFunc<Report.LoadedReportSection, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

      [DebuggerNonUserCode]
      internal LoadedReportSection()
      {
      }

      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public static Report.LoadedReportSection ProjectOverview => _unique_ProjectOverview;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsProjectOverview => this is Report.LoadedReportSection._ProjectOverview;

      /// <summary>
      /// Each call allocates a new Period. Two periods with the same item are equal through Equals,
      /// not by reference.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Report.LoadedReportSection NewPeriod(int item)
      {
        return new Report.LoadedReportSection.Period(item);
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public bool IsPeriod => this is Report.LoadedReportSection.Period;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [DebuggerNonUserCode]
      public int Tag
      {
        [DebuggerNonUserCode]
        get
        {
          int num;
          if (this is Report.LoadedReportSection.Period) { num = 1; } else { num = 0; }
          return num;
        }
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.LoadedReportSection, string>>(new PrintfFormat_4("%+A")).Invoke(this);

      /// <summary>
      /// Orders by tag, then by Period.item. Overview against Period 3 gives 0 - 1 = -1, and Period
      /// 5 against Period 3 gives 1. A null argument sorts before any instance.
      /// </summary>
      public int CompareTo(Report.LoadedReportSection obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int thisTag = this.Tag;
            int thatTag = obj.Tag;
            if (thisTag == thatTag)
            {
              if (this is Report.LoadedReportSection.Period thisPeriod && obj is Report.LoadedReportSection.Period thatPeriod)
              {
                if (thisPeriod.item < thatPeriod.item) { return -1; }
                return thisPeriod.item > thatPeriod.item ? 1 : 0;
              }
              return 0;
            }
            return thisTag - thatTag;
          }
          return 1;
        }
        return obj != null ? -1 : 0;
      }

      /// <summary>
      /// Casts without a type test, so a non-null argument of another type throws
      /// InvalidCastException.
      /// </summary>
      public int CompareTo(object obj) => CompareTo((Report.LoadedReportSection) obj);

      /// <summary>
      /// The comparer is ignored, since ordering needs only the tag and an int.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) => CompareTo((Report.LoadedReportSection) obj);

      /// <summary>
      /// A Period's hash starts from 1 and mixes in item once. The overview hashes to its tag, 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          if (this is Report.LoadedReportSection.Period period)
          {
            int num = 1;
            num = -1640531527 + (period.item + ((num << 6) + (num >> 2)));
            return num;
          }
          return this.Tag;
        }
        else
        {
          return 0;
        }
      }

      public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// A null argument or one of another type is unequal. comp is not needed because the cases
      /// hold at most an int.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.LoadedReportSection that = obj as Report.LoadedReportSection;
          if (that != null)
          {
            return Equals(that);
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      /// <summary>
      /// Equal when the tags match and, for two Periods, their items match. Two overview values are
      /// always equal.
      /// </summary>
      public bool Equals(Report.LoadedReportSection obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (this.Tag == obj.Tag)
            {
              if (this is Report.LoadedReportSection.Period thisPeriod && obj is Report.LoadedReportSection.Period thatPeriod)
              {
                return thisPeriod.item == thatPeriod.item;
              }
              return true;
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      /// <summary>
      /// Null or another type returns false; everything else goes to the typed Equals.
      /// </summary>
      public override sealed bool Equals(object obj)
      {
        Report.LoadedReportSection _that = obj as Report.LoadedReportSection;
        if (_that != null)
        {
          return Equals(_that);
        }
        else
        {
          return false;
        }
      }

      /// <summary>
      /// Payload-free case behind ProjectOverview. IsProjectOverview tests for this type.
      /// </summary>
      [SpecialName]
      [Serializable]
      [DebuggerTypeProxy(typeof (Report.LoadedReportSection.ProjectOverviewDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _ProjectOverview : Report.LoadedReportSection
      {
        [DebuggerNonUserCode]
        internal _ProjectOverview()
        {
        }
      }

      /// <summary>
      /// Period case. Its item is the only value used by equality, hashing and ordering.
      /// </summary>
      [SpecialName]
      [Serializable]
      [DebuggerTypeProxy(typeof (Report.LoadedReportSection.PeriodDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Period : Report.LoadedReportSection
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int item;

        [DebuggerNonUserCode]
        internal Period(int item)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxies that show each case's fields in the debugger's variable views.
      /// </summary>
      [SpecialName]
      internal class ProjectOverviewDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Report.LoadedReportSection._ProjectOverview _obj;

        [DebuggerNonUserCode]
        public ProjectOverviewDebugView(Report.LoadedReportSection._ProjectOverview obj)
        {
          this._obj = obj;
        }
      }

      [SpecialName]
      internal class PeriodDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Report.LoadedReportSection.Period _obj;

        [DebuggerNonUserCode]
        public PeriodDebugView(Report.LoadedReportSection.Period obj)
        {
          this._obj = obj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public int Item
        {
          [DebuggerNonUserCode]
          get
          {
            return this._obj.item;
          }
        }
      }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class ReportDataVM : INotifyPropertyChanged
    {
      /// <summary>
      /// Event storage behind INotifyPropertyChanged. The setters below trigger it only when a
      /// value actually changes. One instance of this view model is passed into ReportData,
      /// PeriodData and ActivitySummary, so changes made here are seen through all of them.
      /// </summary>
      internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> ev;

      /// <summary>
      /// Backing field for CurrentTransform. goToSection reads it directly to decide whether the
      /// section being left needs saving.
      /// </summary>
      internal ActivityTimelineTransform currentTransform;

      /// <summary>
      /// Backing field for CurrentRange, saved with the transform when a section is left.
      /// </summary>
      internal TimescaleRange currentRange;

      internal ActivityTimelineToolTipData currentToolTipData;

      /// <summary>
      /// Bounds of the loaded period. The CurrentTransform setter maps its fractions onto this
      /// span, so both bounds must be set before the transform. goToSection sets both to
      /// DateTime.MinValue for the overview.
      /// </summary>
      internal DateTime _tmpPeriodStart;

      internal DateTime _tmpPeriodFinish;

      /// <summary>
      /// Plain setter that raises no change event.
      /// </summary>
      public DateTime PeriodStart
      {
        get
        {
          return this._tmpPeriodStart;
        }
        set
        {
          this._tmpPeriodStart = value;
        }
      }

      /// <summary>
      /// Plain setter that raises no change event, like PeriodStart.
      /// </summary>
      public DateTime PeriodFinish
      {
        get
        {
          return this._tmpPeriodFinish;
        }
        set
        {
          this._tmpPeriodFinish = value;
        }
      }

      /// <summary>
      /// Write-only. When the new transform differs from the stored one, it turns the visible start
      /// and finish fractions into dates inside the loaded period and sets CurrentRange, which may
      /// raise its own event first. It then raises CurrentTransform. An equal transform is still
      /// stored, but nothing is recomputed or raised.
      /// </summary>
      public ActivityTimelineTransform CurrentTransform
      {
        set
        {
          Report.ReportDataVM vm = this;
          bool flag;
          ActivityTimelineTransform currentTransform = this.currentTransform;
          flag = !value.Equals(currentTransform, LanguagePrimitives.GenericEqualityComparer);
          this.currentTransform = value;
          if (flag)
          {
            // Example: a period of 14400 minutes with fractions 0.25 and 0.5 gives a range from
            // start + 3600 to start + 7200 minutes, rounded to whole minutes. For the overview
            // both bounds are MinValue, so the span is 0 and the range collapses to MinValue.
            double periodMinutes = (this._tmpPeriodFinish - this._tmpPeriodStart).TotalMinutes;
            DateTime visibleStart = this._tmpPeriodStart.AddMinutes(Math.Round(periodMinutes * this.currentTransform.visibleStartFraction));
            DateTime visibleFinish = this._tmpPeriodStart.AddMinutes(Math.Round(periodMinutes * this.currentTransform.visibleFinishFraction));
            vm.CurrentRange = new TimescaleRange(visibleStart, visibleFinish);
            this.ev.Trigger(this, new PropertyChangedEventArgs("CurrentTransform"));
          }
        }
      }

      /// <summary>
      /// Write-only. Raises CurrentRange only when the new value differs under F# generic equality.
      /// </summary>
      public TimescaleRange CurrentRange
      {
        set
        {
          bool flag;
          TimescaleRange currentRange = this.currentRange;
          flag = !value.Equals(currentRange, LanguagePrimitives.GenericEqualityComparer);
          this.currentRange = value;
          if (flag)
          {
            this.ev.Trigger(this, new PropertyChangedEventArgs("CurrentRange"));
          }
        }
      }
    }

    /// <summary>
    /// One activity's row within a period: id, code, name, progress stats, clipped timeline data,
    /// near-critical threshold and the view model. Fields are set only by the constructor, and
    /// equality and hashing cover all seven fields.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivitySummary : IEquatable<Report.ActivitySummary>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _id;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _code;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _name;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TimelineAggregation.ActivityProgressStats _stats;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal ActivityTimelineData _timelineData;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<string> _nearCriticalThreshold;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Report.ReportDataVM _vm;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int id => _id;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public string code => _code;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public string name => _name;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public TimelineAggregation.ActivityProgressStats stats => _stats;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public ActivityTimelineData timelineData => _timelineData;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public FSharpValueOption<string> nearCriticalThreshold => _nearCriticalThreshold;

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public Report.ReportDataVM vm => _vm;

      public ActivitySummary(int id, string code, string name, TimelineAggregation.ActivityProgressStats stats, ActivityTimelineData timelineData, FSharpValueOption<string> nearCriticalThreshold, Report.ReportDataVM vm)
      {
        this._id = id;
        this._code = code;
        this._name = name;
        this._stats = stats;
        this._timelineData = timelineData;
        this._nearCriticalThreshold = nearCriticalThreshold;
        this._vm = vm;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.ActivitySummary, string>>(new PrintfFormat_2("%+A")).Invoke(this);

      /// <summary>
      /// Delegates to hashActivitySummary with the given comparer. The parameterless override
      /// passes F#'s generic equality comparer.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.ActivitySummary _this = this;
          Unit unitVar = null;
          return Report.hashActivitySummary(comp, _this, unitVar);
        }
        else
        {
          return 0;
        }
      }

      public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Delegates to equalsActivitySummary, which also handles a null or foreign obj.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.ActivitySummary _this = this;
          object _that = obj;
          Unit unitVar = null;
          return Report.equalsActivitySummary(_this, _that, comp, unitVar);
        }
        else
        {
          return !(obj != null);
        }
      }

      /// <summary>
      /// Same field order as equalsActivitySummary, but stats and timeline data use their own
      /// Equals, and the option and vm use F# ER equality instead of a supplied comparer.
      /// </summary>
      public bool Equals(Report.ActivitySummary obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (this.id == obj.id)
            {
              if (string.Equals(this.code, obj.code))
              {
                if (string.Equals(this.name, obj.name))
                {
                  if (this.stats.Equals(obj.stats))
                  {
                    if (this.timelineData.Equals(obj.timelineData))
                    {
                      if ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<string>>(this.nearCriticalThreshold, obj.nearCriticalThreshold)))
                      {
                        return (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Report.ReportDataVM>(this.vm, obj.vm));
                      }
                      else { return false; }
                    }
                    else { return false; }
                  }
                  else { return false; }
                }
                else { return false; }
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      public override sealed bool Equals(object obj)
      {
        Report.ActivitySummary _that = obj as Report.ActivitySummary;
        if (_that != null)
        {
          return Equals(_that);
        }
        else
        {
          return false;
        }
      }
    }

    /// <summary>
    /// One report period: diff and section ids, 1-based number, start and finish dates, label
    /// fragments, target activity, near-critical threshold, activity summaries and the view model.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PeriodData : IEquatable<Report.PeriodData>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _diffId;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _reportSectionId;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _periodNumber;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal DateTime _periodStart;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal DateTime _periodFinish;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TextFragment[] _rangeFragments;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<string> _targetActivityId;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpValueOption<string> _nearCriticalThreshold;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Report.ActivitySummary[] _activitySummaries;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Report.ReportDataVM _vm;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public int diffId => _diffId;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public int reportSectionId => _reportSectionId;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int periodNumber => _periodNumber;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public DateTime periodStart => _periodStart;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public DateTime periodFinish => _periodFinish;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public TextFragment[] rangeFragments => _rangeFragments;

      [CompilationMapping(SourceConstructFlags.Field, 6)]
      public FSharpValueOption<string> targetActivityId => _targetActivityId;

      [CompilationMapping(SourceConstructFlags.Field, 7)]
      public FSharpValueOption<string> nearCriticalThreshold => _nearCriticalThreshold;

      [CompilationMapping(SourceConstructFlags.Field, 8)]
      public Report.ActivitySummary[] activitySummaries => _activitySummaries;

      [CompilationMapping(SourceConstructFlags.Field, 9)]
      public Report.ReportDataVM vm => _vm;

      public PeriodData(int diffId, int reportSectionId, int periodNumber, DateTime periodStart, DateTime periodFinish, TextFragment[] rangeFragments, FSharpValueOption<string> targetActivityId, FSharpValueOption<string> nearCriticalThreshold, Report.ActivitySummary[] activitySummaries, Report.ReportDataVM vm)
      {
        this._diffId = diffId;
        this._reportSectionId = reportSectionId;
        this._periodNumber = periodNumber;
        this._periodStart = periodStart;
        this._periodFinish = periodFinish;
        this._rangeFragments = rangeFragments;
        this._targetActivityId = targetActivityId;
        this._nearCriticalThreshold = nearCriticalThreshold;
        this._activitySummaries = activitySummaries;
        this._vm = vm;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.PeriodData, string>>(new PrintfFormat_3("%+A")).Invoke(this);

      /// <summary>
      /// Delegates to hashPeriodData, which covers every field including the two ids.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.PeriodData _this = this;
          Unit unitVar = null;
          return Report.hashPeriodData(comp, _this, unitVar);
        }
        else
        {
          return 0;
        }
      }

      public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Checks diffId and reportSectionId here, then hands the remaining fields to
      /// equalsPeriodData.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.PeriodData _this = this;
          Report.PeriodData _that = obj as Report.PeriodData;
          Unit unitVar = null;
          if (_that != null)
          {
            if (_this.diffId == _that.diffId)
            {
              if (_this.reportSectionId == _that.reportSectionId)
              {
                return Report.equalsPeriodData(_this, _that, comp, unitVar);
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      /// <summary>
      /// A non-null argument is compared by Report.equalsPeriodDataER; null is unequal.
      /// </summary>
      public bool Equals(Report.PeriodData obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            return Report.equalsPeriodDataER(this, obj, null);
          }
          else
          {
            return false;
          }
        }
        else { return !(obj != null); }
      }

      public override sealed bool Equals(object obj)
      {
        Report.PeriodData _that = obj as Report.PeriodData;
        if (_that != null)
        {
          return Equals(_that);
        }
        else
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Content of section 0: the dataset name and the overall current/cumulative chart data.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ProjectOverviewData : IEquatable<Report.ProjectOverviewData>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal string _datasetName;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal CurCumChartData _overallCurCumChartData;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public string datasetName => _datasetName;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public CurCumChartData overallCurCumChartData => _overallCurCumChartData;

      public ProjectOverviewData(string datasetName, CurCumChartData overallCurCumChartData)
      {
        this._datasetName = datasetName;
        this._overallCurCumChartData = overallCurCumChartData;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.ProjectOverviewData, string>>(new PrintfFormat("%+A")).Invoke(this);

      /// <summary>
      /// Hashes the chart data through comp, then the name with null as 0, using the same combining
      /// step as the other records.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          num = -1640531527 + (_overallCurCumChartData.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          int num2 = -1640531527;
          string datasetName = _datasetName;
          int num3;
          if (datasetName != null) { num3 = datasetName.GetHashCode(); } else { num3 = 0; }
          num = num2 + (num3 + ((num << 6) + (num >> 2)));
          return num;
        }
        else
        {
          return 0;
        }
      }

      public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Name is compared with ordinal string.Equals first, then the chart data under comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.ProjectOverviewData _this = this;
          Report.ProjectOverviewData _that = obj as Report.ProjectOverviewData;
          if (_that != null)
          {
            if (string.Equals(_this.datasetName, _that.datasetName))
            {
              return _this.overallCurCumChartData.Equals(_that.overallCurCumChartData, comp);
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      /// <summary>
      /// Like the comparer overload, but the chart data uses its own Equals.
      /// </summary>
      public bool Equals(Report.ProjectOverviewData obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (string.Equals(this.datasetName, obj.datasetName))
            {
              return this.overallCurCumChartData.Equals(obj.overallCurCumChartData);
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      public override sealed bool Equals(object obj)
      {
        Report.ProjectOverviewData _that = obj as Report.ProjectOverviewData;
        if (_that != null)
        {
          return Equals(_that);
        }
        else
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Whole report state passed through navigation. It holds the overview, the periods indexed
    /// from 0, the loaded section id (0 for the overview, k for periods[k - 1]), the section list,
    /// saved zoom states keyed by section id, and the view model. goToSection returns a new
    /// ReportData instead of changing this one, though it does change vm.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ReportData : IEquatable<Report.ReportData>, IStructuralEquatable
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Report.ProjectOverviewData _overview;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<Report.PeriodData> _periods;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal int _loadedSection;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal TypedIndexArray<Report.LoadedReportSection> _sections;

      /// <summary>
      /// Immutable F# map from section id to the transform and range last used there. goToSection
      /// adds an entry only when a section is left with a transform other than (0, 1, 0, 1).
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>> _storedTimelineAdjustments;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal Report.ReportDataVM _vm;

      [CompilationMapping(SourceConstructFlags.Field, 0)]
      public Report.ProjectOverviewData overview => _overview;

      [CompilationMapping(SourceConstructFlags.Field, 1)]
      public TypedIndexArray<Report.PeriodData> periods => _periods;

      [CompilationMapping(SourceConstructFlags.Field, 2)]
      public int loadedSection => _loadedSection;

      [CompilationMapping(SourceConstructFlags.Field, 3)]
      public TypedIndexArray<Report.LoadedReportSection> sections => _sections;

      [CompilationMapping(SourceConstructFlags.Field, 4)]
      public FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>> storedTimelineAdjustments => _storedTimelineAdjustments;

      [CompilationMapping(SourceConstructFlags.Field, 5)]
      public Report.ReportDataVM vm => _vm;

      public ReportData(Report.ProjectOverviewData overview, TypedIndexArray<Report.PeriodData> periods, int loadedSection, TypedIndexArray<Report.LoadedReportSection> sections, FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>> storedTimelineAdjustments, Report.ReportDataVM vm)
      {
        this._overview = overview;
        this._periods = periods;
        this._loadedSection = loadedSection;
        this._sections = sections;
        this._storedTimelineAdjustments = storedTimelineAdjustments;
        this._vm = vm;
      }

      public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Report.ReportData, string>>(new PrintfFormat_5("%+A")).Invoke(this);

      /// <summary>
      /// Mixes vm, the map, sections, loadedSection, periods and overview in that order, with the
      /// same step as the other records.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Report.ReportDataVM>(comp, this._vm) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>>(comp, this._storedTimelineAdjustments) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TypedIndexArray<Report.LoadedReportSection>>(comp, this._sections) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (this._loadedSection + ((num << 6) + (num >> 2)));
          num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TypedIndexArray<Report.PeriodData>>(comp, this._periods) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (this._overview.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          return num;
        }
        else
        {
          return 0;
        }
      }

      public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

      /// <summary>
      /// Checks overview, periods, loadedSection, sections, the map and vm in that order under
      /// comp, stopping at the first difference.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Report.ReportData _this = this;
          Report.ReportData _that = obj as Report.ReportData;
          if (_that != null)
          {
            Report.ProjectOverviewData overview = _this.overview;
            if (overview.Equals(_that.overview, comp))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<Report.PeriodData>>(comp, _this.periods, _that.periods))
              {
                if (_this.loadedSection == _that.loadedSection)
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TypedIndexArray<Report.LoadedReportSection>>(comp, _this.sections, _that.sections))
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>>(comp, _this.storedTimelineAdjustments, _that.storedTimelineAdjustments))
                    {
                      return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Report.ReportDataVM>(comp, _this.vm, _that.vm);
                    }
                    else { return false; }
                  }
                  else { return false; }
                }
                else { return false; }
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      /// <summary>
      /// Same order as the comparer overload, using F# ER equality for the array, map and vm
      /// fields.
      /// </summary>
      public bool Equals(Report.ReportData obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            if (this.overview.Equals(obj.overview))
            {
              if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<Report.PeriodData>>(this.periods, obj.periods))
              {
                if (this.loadedSection == obj.loadedSection)
                {
                  if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TypedIndexArray<Report.LoadedReportSection>>(this.sections, obj.sections))
                  {
                    if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>>(this.storedTimelineAdjustments, obj.storedTimelineAdjustments))
                    {
                      return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Report.ReportDataVM>(this.vm, obj.vm);
                    }
                    else
                    {
                      return false;
                    }
                  }
                  else { return false; }
                }
                else { return false; }
              }
              else { return false; }
            }
            else { return false; }
          }
          else { return false; }
        }
        else { return !(obj != null); }
      }

      public override sealed bool Equals(object obj)
      {
        Report.ReportData _that = obj as Report.ReportData;
        if (_that != null)
        {
          return Equals(_that);
        }
        else
        {
          return false;
        }
      }
    }

    /// <summary>
    /// Switches the report to sectionId. It first saves the current zoom of the section being left,
    /// or drops its entry. It then sets the new period bounds on the view model and restores or
    /// resets the new section's transform and range. Finally it updates the controller's template
    /// ids for both sections and returns a new ReportData. Asking for the section already loaded
    /// returns report unchanged.
    /// </summary>
    public static ReportData goToSection(SuperListBoxController controller, ReportData report, int sectionId)
    {
      if (sectionId != report.loadedSection)
      {
        // (0, 1, 0, 1) is the same transform applied below when nothing is stored. Leaving a
        // section in that state removes its map entry instead of storing it, so a later visit
        // starts from the default.
        var timelineAdjustments = (!(report.vm.currentTransform.Equals(new ActivityTimelineTransform(0d, 1d, 0d, 1d), LanguagePrimitives.GenericEqualityComparer))) ? MapModule.Add<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>(report.loadedSection, new ValueTuple<ActivityTimelineTransform, TimescaleRange>(report.vm.currentTransform, report.vm.currentRange), report.storedTimelineAdjustments) : MapModule.Remove<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>(report.loadedSection, report.storedTimelineAdjustments);
        // Section 0 has no period, so its bounds become MinValue; section k uses periods[k - 1].
        // These bounds must be in place before CurrentTransform is assigned, because its setter
        // reads them.
        if (sectionId == 0)
        {
          report.vm.PeriodStart = DateTime.MinValue;
          report.vm.PeriodFinish = DateTime.MinValue;
        }
        else
        {
          PeriodData period = (report.periods).rawArrayUnsafe[((sectionId - 1) * 1)];
          report.vm.PeriodStart = period.periodStart;
          report.vm.PeriodFinish = period.periodFinish;
        }
        FSharpValueOption<ValueTuple<ActivityTimelineTransform, TimescaleRange>> storedAdjustment = UtilFsCandidates.Map.tryGetv<int, ValueTuple<ActivityTimelineTransform, TimescaleRange>>(sectionId, report.storedTimelineAdjustments);
        TimescaleRange adjustedRange;
        // With nothing stored, the transform is reset and the range becomes the whole period, or
        // emptyRange for the overview. CurrentRange is assigned explicitly because the transform
        // setter recomputes the range only when the transform changes.
        if (storedAdjustment.IsNone)
        {
          if (sectionId == 0)
          {
            adjustedRange = emptyRange;
          }
          else
          {
            PeriodData period = (report.periods).rawArrayUnsafe[((sectionId - 1) * 1)];
            adjustedRange = new TimescaleRange(period.periodStart, period.periodFinish);
          }
          TimescaleRange storedOrEmpty = adjustedRange;
          report.vm.CurrentTransform = new ActivityTimelineTransform(0d, 1d, 0d, 1d);
          report.vm.CurrentRange = storedOrEmpty;
        }
        else
        {
          // Restores the saved pair. The transform setter may compute a range from the fractions,
          // but the saved range is assigned after it and wins.
          ValueTuple<ActivityTimelineTransform, TimescaleRange> foundAdjustment = storedAdjustment.Value;
          ActivityTimelineTransform adjustedTransform = foundAdjustment.Item1;
          foundAdjustment = storedAdjustment.Value;
          TimescaleRange storedOrEmpty = foundAdjustment.Item2;
          report.vm.CurrentTransform = adjustedTransform;
          report.vm.CurrentRange = storedOrEmpty;
        }
        // The section being left gets template id 0 and the newly loaded section gets 1.
        controller.UpdateTemplateId((report.loadedSection), 0);
        controller.UpdateTemplateId(sectionId, 1);
        // The new record keeps the same vm object and carries the updated map, including the entry
        // for the section just left.
        return (new ReportData((report.overview), (report.periods), sectionId, (report.sections), timelineAdjustments, (report.vm)));
      }
      else
      {
        return report;
      }
    }
  }
}
