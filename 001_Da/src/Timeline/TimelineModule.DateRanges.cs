/*
 * Builds and compares timeline column-header records, caches revision sort-key lists by event
 * kind, and picks display widths and header data for schedule-revision rows and group rows. Group
 * rows are appended to a list shared through TimelineStartup. SameProgressWeek decides whether two
 * simulation event partitions share a Sunday-based calendar week. The three fragment classes
 * lazily yield formatted date text followed by a fixed suffix.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using UtilFs;
using UtilFs.Collections;
using static Da.Shared.Helpers;

namespace Da
{
  public static partial class TimelineModule
  {
    /// <summary>
    /// Folds all twelve label and tooltip strings, starting at column5ToolTip, into one hash, with
    /// null counting as 0. Each step adds the constant, the field's hash, and the running hash
    /// shifted left by 6 and right by 2. With every field null, the first step gives -1640531527.
    /// Overflow wraps silently, because C# arithmetic is unchecked by default.
    /// </summary>
    internal static int revisionGroup6HeadersHashCode(TimelineModule.RevisionGroup6ColumnHeaders @this, Microsoft.FSharp.Core.Unit unitVar0)
    {
      string[] fields = new string[]
      {
        @this.column5ToolTip, @this.column5Label, @this.column4ToolTip, @this.column4Label, @this.column3ToolTip, @this.column3Label,
        @this.column2ToolTip, @this.column2Label, @this.column1ToolTip, @this.column1Label, @this.column0ToolTip, @this.column0Label
      };
      int hash = 0;
      foreach (string field in fields)
      {
        int fieldHash = field != null ? field.GetHashCode() : 0;
        hash = -1640531527 + (fieldHash + ((hash << 6) + (hash >> 2)));
      }
      return hash;
    }

    /// <summary>
    /// Compares nine fields, from column1ToolTip through column5ToolTip, by ordinal string
    /// equality; two nulls count as equal. The column0 pair and column1Label are not checked here,
    /// so a caller must compare them separately.
    /// </summary>
    internal static bool revisionGroup6HeadersEqualFromFourth(TimelineModule.RevisionGroup6ColumnHeaders @this, TimelineModule.RevisionGroup6ColumnHeaders that, Microsoft.FSharp.Core.Unit unitVar0)
    {
      return string.Equals(@this.column1ToolTip, that.column1ToolTip)
          && string.Equals(@this.column2Label, that.column2Label)
          && string.Equals(@this.column2ToolTip, that.column2ToolTip)
          && string.Equals(@this.column3Label, that.column3Label)
          && string.Equals(@this.column3ToolTip, that.column3ToolTip)
          && string.Equals(@this.column4Label, that.column4Label)
          && string.Equals(@this.column4ToolTip, that.column4ToolTip)
          && string.Equals(@this.column5Label, that.column5Label)
          && string.Equals(@this.column5ToolTip, that.column5ToolTip);
    }

    /// <summary>
    /// Same as the method above, but it also compares column1Label, so only the column0 pair is
    /// left out.
    /// </summary>
    internal static bool revisionGroup6HeadersEqualFromThird(TimelineModule.RevisionGroup6ColumnHeaders @this, TimelineModule.RevisionGroup6ColumnHeaders obj, Microsoft.FSharp.Core.Unit unitVar0)
    {
      return string.Equals(@this.column1Label, obj.column1Label)
          && string.Equals(@this.column1ToolTip, obj.column1ToolTip)
          && string.Equals(@this.column2Label, obj.column2Label)
          && string.Equals(@this.column2ToolTip, obj.column2ToolTip)
          && string.Equals(@this.column3Label, obj.column3Label)
          && string.Equals(@this.column3ToolTip, obj.column3ToolTip)
          && string.Equals(@this.column4Label, obj.column4Label)
          && string.Equals(@this.column4ToolTip, obj.column4ToolTip)
          && string.Equals(@this.column5Label, obj.column5Label)
          && string.Equals(@this.column5ToolTip, obj.column5ToolTip);
    }

    public static TimelineModule.RevisionGroup6ColumnHeaders networkRevisedHeaders
    {
      [CompilationMapping(SourceConstructFlags.Value)]
      get
      {
        return TimelineStartup.networkRevisedHeaders;
      }
    }

    public static TimelineModule.RevisionGroup3ColumnHeaders lagRevisedHeaders
    {
      [CompilationMapping(SourceConstructFlags.Value)]
      get
      {
        return TimelineStartup.lagRevisedHeaders;
      }
    }

    /// <summary>
    /// Returns the shared list itself, so every Add through this property changes the one buffer
    /// that other code reads.
    /// </summary>
    public static List<Controls.SuperListBoxItem> addToListBoxBuf
    {
      [CompilationMapping(SourceConstructFlags.Value)]
      get
      {
        return TimelineStartup.listBoxItemsBuf;
      }
    }

    /// <summary>
    /// Memoizes sort keys per event kind: on a miss it builds the list with getKeyArray and stores
    /// it. Later calls for that kind return the same list instance, so changing a returned list
    /// affects all later callers.
    /// </summary>
    internal static List<(Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection)> getOrAddKeyArray(TimelineModule.RevisionSortKeys sortKeys, Dictionary<SyntheticEventKind, List<(Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection)>> sortKeyArraysByKind, SyntheticEventKind kind)
    {
      FSharpValueOption<List<(Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection)>> obj = UtilFs.General.__na0737b51f2201b12c048cd47(sortKeyArraysByKind, kind);
      // Tag 0 is ValueNone, meaning the dictionary has no entry yet, so the Add below cannot hit a
      // duplicate key.
      if (obj.Tag == 0)
      {
        List<(Da.Shared.RevisionKey, Da.Shared.RevisionKeyDirection)> revisionKeyList = TimelineModule.getKeyArray(kind, sortKeys);
        sortKeyArraysByKind.Add(kind, revisionKeyList);
        return revisionKeyList;
      }
      else
        return obj.Item;
    }

    internal static (object, int, bool) scheduleRevisionItemWidth(TimelineNodeType matchValue, Microsoft.FSharp.Core.Unit unitVar0)
    {
      // The cast throws InvalidCastException if matchValue is any node type other than
      // ScheduleRevision.
      TimelineNodeType.ScheduleRevision scheduleRevision = (TimelineNodeType.ScheduleRevision) matchValue;
      ScheduleRevisionProps obj1 = scheduleRevision.item;
      // Each width is exactly 10 more than the group width chosen for the same tag in
      // addRevisionGroupItem. For example, tag 8 gives 710 here and 700 there. The returned flag
      // is always true.
      switch (obj1.revision.Tag)
      {
        case 2:
          return (obj1, 810, true);
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 9:
        case 10:
        case 11:
          return (obj1, 670, true);
        case 8:
          return (obj1, 710, true);
        case 12:
          return (obj1, 1110, true);
        case 13:
          return (obj1, 910, true);
        default:
          return (obj1, 1010, true);
      }
    }

    /// <summary>
    /// Chooses a width and header payload from the group's revKind tag, then appends one header
    /// item to the shared buffer. That item carries headerItemId, the node key and five false
    /// flags.
    /// </summary>
    internal static void addRevisionGroupItem(TimelineNode node, TimelineNodeType matchValue, Microsoft.FSharp.Core.Unit unitVar0)
    {
      TimelineNodeType.ScheduleRevisionGroup scheduleRevisionGroup = (TimelineNodeType.ScheduleRevisionGroup) matchValue;
      ScheduleRevisionGroupProps obj1 = scheduleRevisionGroup.item;
      SyntheticEventKind syntheticEventKind = obj1.revKind;
      int width;
      object headerData;
      switch (syntheticEventKind.Tag)
      {
        case 2:
          width = 800;
          // Tag 2 gets an empty string rather than a header record.
          headerData = (object) "";
          break;
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
        case 9:
        case 10:
        case 11:
          width = 660;
          headerData = (object) activityFloatBeforeAndAfterHeaders;
          break;
        case 8:
          width = 700;
          headerData = (object) forecastDurationChangedHeaders;
          break;
        case 12:
          width = 1100;
          headerData = (object) lagRevisedHeaders;
          break;
        case 13:
          width = 900;
          headerData = (object) new RevisionGroup1ColumnHeaders<string, string>("wbs node", "The WBS code and (changed) name. Drag the left border of the Timeline pane to increase the amount of visible text.");
          break;
        default:
          width = 1000;
          headerData = (object) networkRevisedHeaders;
          break;
      }
      TimelineModule.addToListBoxBuf.Add(new Controls.SuperListBoxItem(obj1.headerItemId, headerData, node.key, width, false, false, false, false, false));
    }

    /// <summary>
    /// Two-argument closure that is true only when both partitions start with a progress-related
    /// event and their start instants fall in the same week.
    /// </summary>
    internal sealed class SameProgressWeek : OptimizedClosures.FSharpFunc<SimulationEventPartition, SimulationEventPartition, bool>
    {
      public DateTime baseDate;
      public Simulation.DiffSimulation simulation;

      [System.Diagnostics.DebuggerNonUserCode]
      internal SameProgressWeek(DateTime baseDate, Simulation.DiffSimulation simulation)
      {
        this.baseDate = baseDate;
        this.simulation = simulation;
      }

      public override bool Invoke(SimulationEventPartition evt1, SimulationEventPartition evt2)
      {
        TypedIndexArray<Simulation.SimulationEvent> typedIndexArray = this.simulation.events;
        // Only the first event of each partition decides the progress check; the rest of the
        // partition's events are not looked at.
        if (!typedIndexArray.rawArrayUnsafe[evt1.firstEventIndex].IsProgressRelated)
          return false;
        typedIndexArray = this.simulation.events;
        if (!typedIndexArray.rawArrayUnsafe[evt2.firstEventIndex].IsProgressRelated)
          return false;
        // startInstant is read as minutes after baseDate.
        DateTime dateTime1 = this.baseDate.AddMinutes((double) evt1.startInstant);
        DateTime dateTime2 = this.baseDate.AddMinutes((double) evt2.startInstant);
        DateTime date1 = dateTime1.Date;
        // DayOfWeek counts Sunday as 0, so subtracting it moves each date back to its week's
        // Sunday. A Wednesday (3) goes back 3 days. A Saturday and the next day, a Sunday, map to
        // different Sundays and give false.
        DateTime dateTime3 = date1.AddDays(-(double) (int) dateTime1.DayOfWeek);
        DateTime date2 = dateTime2.Date;
        return DateTime.Equals(dateTime3, date2.AddDays(-(double) (int) dateTime2.DayOfWeek));
      }
    }

    /// <summary>
    /// Enumerable that yields the start date's fragments, then " - ", then the finish date's
    /// fragments. The fields are read each time it is enumerated, so assigning them after
    /// construction changes later output.
    /// </summary>
    internal sealed class DateRangeFragments : IEnumerable<Da.Shared.TextFragment>
    {
      public DateTime startDt;
      public DateTime finishDt;

      public DateRangeFragments(DateTime startDt, DateTime finishDt)
      {
        this.startDt = startDt;
        this.finishDt = finishDt;
      }

      public IEnumerator<Da.Shared.TextFragment> GetEnumerator()
      {
        foreach (Da.Shared.TextFragment fragment in Da.Shared.Helpers.getNiceDateTimeFragments(this.startDt))
          yield return fragment;
        yield return new Da.Shared.TextFragment(" - ", Da.Shared.TextFragmentEmphasis.Normal);
        foreach (Da.Shared.TextFragment fragment in Da.Shared.Helpers.getNiceDateTimeFragments(this.finishDt))
          yield return fragment;
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return this.GetEnumerator();
      }
    }

    /// <summary>
    /// Yields the start date's fragments followed by a " through end of day" suffix, computed again
    /// on each enumeration.
    /// </summary>
    internal sealed class ThroughEndOfDayFragments : IEnumerable<Da.Shared.TextFragment>
    {
      public DateTime startDt;

      public ThroughEndOfDayFragments(DateTime startDt)
      {
        this.startDt = startDt;
      }

      public IEnumerator<Da.Shared.TextFragment> GetEnumerator()
      {
        foreach (Da.Shared.TextFragment fragment in Da.Shared.Helpers.getNiceDateTimeFragments(this.startDt))
          yield return fragment;
        yield return new Da.Shared.TextFragment(" through end of day", Da.Shared.TextFragmentEmphasis.Normal);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return this.GetEnumerator();
      }
    }

    /// <summary>
    /// Wraps fragments that were already built, rather than a date, and appends a week suffix that
    /// begins with a narrow Unicode space.
    /// </summary>
    internal sealed class ThroughEndOfWeekFragments : IEnumerable<Da.Shared.TextFragment>
    {
      public Da.Shared.TextFragment[] frags;

      public ThroughEndOfWeekFragments(Da.Shared.TextFragment[] frags)
      {
        this.frags = frags;
      }

      public IEnumerator<Da.Shared.TextFragment> GetEnumerator()
      {
        foreach (Da.Shared.TextFragment fragment in this.frags)
          yield return fragment;
        yield return new Da.Shared.TextFragment(" \u2006through end of week", Da.Shared.TextFragmentEmphasis.Normal);
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return this.GetEnumerator();
      }
    }
  }
}
