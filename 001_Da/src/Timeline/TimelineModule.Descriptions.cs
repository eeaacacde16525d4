/*
 * Builds the display text for timeline nodes and answers structural questions about a timeline
 * tree. The description builders turn a partition's minute offsets into DateTimes relative to a
 * schedule's base time. They pick a wording from whether the start and finish fall exactly on
 * midnight and whether they share a calendar date. They return emphasis-tagged text fragments
 * together with a duration category. The tree queries walk a TimelineNode down through last
 * children, up through parent links, or to the root, and read a field from the first node whose
 * type carries it.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;

namespace Da
{
  public static partial class TimelineModule
  {
    /// <summary>
    /// Describes a non-zero partition under daily partitioning and pairs the text with its duration
    /// category. The finishDtIsDayAligned flag comes from the caller rather than being computed
    /// here, and unitVar is not read. In every branch the short and full descriptions are the same
    /// array, and details is passed as null.
    /// </summary>
    internal static global::System.ValueTuple<global::Da.TimelineNodeDescription, global::Da.Shared.TimelineEventDurationType> getDayPartitionDescription(global::Da.SimulationEventPartition @event, global::System.DateTime startDt, global::System.DateTime finishDt, bool finishDtIsDayAligned, global::Microsoft.FSharp.Core.Unit unitVar)
    {
      global::Da.Shared.TextFragment[] matchValue;
      if (finishDtIsDayAligned)
      {
        // Instants are minute offsets, so a difference of 1440 is exactly 24 hours. Only that
        // length gets the single-day wording: a span from Mon 00:00 to Tue 00:00 reads "Mon,
        // <date> through end of day" and is classed as a whole day.
        if ((@event.finishInstant - @event.startInstant) == 1440)
        {
          // "ddd" and "M/d" are .NET custom date formats, so the weekday abbreviation and the date
          // separator follow the current culture. Each trailing space sits inside its fragment, so
          // the fragments can be concatenated directly.
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment("through end of day", global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesWholeDay);
        }
        
        else
        {
          // A finish at midnight covers none of its own day, so the last day named is the day
          // before it. For example, Mon 00:00 to Thu 00:00 reads "Mon, ... through Wed, ...".
          global::System.DateTime lastDayInclusive = finishDt.AddDays(-1.0);
          // The word "through" is padded with U+2006 six-per-em spaces, which are narrower than
          // the ordinary spaces used in the other fragments.
          matchValue = (new global::Da.Shared.TextFragment[5]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment("\u2006through\u2006 ", global::Da.Shared.TextFragmentEmphasis.Weak),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger),
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
      
      else
      {
        // Comparing only the Date parts ignores time of day, so 09:00 and 17:30 on the same day
        // count as the same date.
        bool isSameDate = System.DateTime.Equals(finishDt.Date, startDt.Date);
        
        if (isSameDate)
        {
          // When both ends share a date, the text is the start date followed by "until" and the
          // finish time. The time comes from getNiceTimeString and is inserted through the F# %P()
          // interpolation hole. The result is classed as a single date.
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(PrintfModule.PrintFormatToStringThen<string>(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("until %P()", new object[]{global::Da.Shared.Helpers.getNiceTimeString(finishDt)}, null)), global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
        }
        
        else
        {
          // When the dates differ and the finish is not at midnight, only the start date is
          // printed, followed by the start and finish times joined by " - ". The finish date does
          // not appear, yet the category is a span.
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d, "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(PrintfModule.PrintFormatToStringThen<string>(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, System.Tuple<string, string>>("%P() - %P()", new object[]{global::Da.Shared.Helpers.getNiceTimeString(startDt), global::Da.Shared.Helpers.getNiceTimeString(finishDt)}, null)), global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
    }

    /// <summary>
    /// Describes a non-zero partition under weekly partitioning. A week-aligned finish is checked
    /// before the day-aligned flags. When neither the week case nor the both-ends-at-midnight case
    /// applies, the call passes to getOtherPartitionDescription with the same dates and flags. The
    /// event is read only for its length in the whole-day test.
    /// </summary>
    internal static global::System.ValueTuple<global::Da.TimelineNodeDescription, global::Da.Shared.TimelineEventDurationType> getWeekPartitionDescription(global::Da.SimulationEventPartition @event, global::System.DateTime startDt, global::System.DateTime finishDt, bool startDtIsDayAligned, bool finishDtIsDayAligned, bool finishDtIsWeekAligned, global::Microsoft.FSharp.Core.Unit unitVar)
    {
      global::Da.Shared.TextFragment[] matchValue;
      if (finishDtIsWeekAligned)
      {
        // This tests midnight directly on startDt instead of using the startDtIsDayAligned flag. A
        // start at exactly 00:00 prints the date alone; any other start time is formatted by
        // getNiceDateTimeFragments.
        if (System.DateTime.Equals(startDt.Date, startDt) == true)
        {
          matchValue = (new global::Da.Shared.TextFragment[2]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
          });
          // The short description holds only the start. The full description is a new array made
          // by appending a Weak "+ 168h" fragment, preceded by a U+2002 en space, so matchValue
          // itself is left unchanged. "168h" is literal text and is not derived from the event's
          // instants.
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, Microsoft.FSharp.Collections.SeqModule.ToArray<global::Da.Shared.TextFragment>(Microsoft.FSharp.Collections.SeqModule.Append<global::Da.Shared.TextFragment>(matchValue, Microsoft.FSharp.Collections.SeqModule.Singleton<global::Da.Shared.TextFragment>(new global::Da.Shared.TextFragment("\u2002+ 168h", global::Da.Shared.TextFragmentEmphasis.Weak))))), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
        
        else
        {
          matchValue = global::Da.Shared.Helpers.getNiceDateTimeFragments(startDt);
          // This uses the same "+ 168h" suffix as the midnight case; only the way the start is
          // rendered differs.
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, Microsoft.FSharp.Collections.SeqModule.ToArray<global::Da.Shared.TextFragment>(Microsoft.FSharp.Collections.SeqModule.Append<global::Da.Shared.TextFragment>(matchValue, Microsoft.FSharp.Collections.SeqModule.Singleton<global::Da.Shared.TextFragment>(new global::Da.Shared.TextFragment("\u2002+ 168h", global::Da.Shared.TextFragmentEmphasis.Weak))))), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
      
      else if (startDtIsDayAligned && finishDtIsDayAligned)
      {
        // This is the same 1440-minute test as in the daily builder. A span from Wed 00:00 to Thu
        // 00:00 is labeled "through end of day" and classed as a whole day.
        if ((@event.finishInstant - @event.startInstant) == 1440)
        {
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment("through end of day", global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesWholeDay);
        }
        
        else
        {
          // The label backs off one day from the midnight finish to name the last day actually
          // covered. For example, Mon 00:00 to Sat 00:00 reads "Mon, ... through Fri, ...". Here
          // "through " uses plain spaces, unlike the padded word in the daily builder.
          global::System.DateTime lastDayInclusive = finishDt.AddDays(-1.0);
          matchValue = (new global::Da.Shared.TextFragment[5]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment("through ", global::Da.Shared.TextFragmentEmphasis.Weak),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger),
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
      
      else
      {
        // This branch is reached when the finish is not week-aligned and the two ends are not both
        // at midnight.
        return global::Da.TimelineModule.getOtherPartitionDescription(startDt, finishDt, startDtIsDayAligned, finishDtIsDayAligned, null);
      }
    }

    /// <summary>
    /// Builds a description from the start and finish DateTimes and the caller's alignment flags
    /// alone. The branches are tried in order: start at midnight, then finish at midnight, then
    /// neither. In each branch a same-date test picks the single-date or span category. The short
    /// and full descriptions share one array, and details is null.
    /// </summary>
    internal static global::System.ValueTuple<global::Da.TimelineNodeDescription, global::Da.Shared.TimelineEventDurationType> getOtherPartitionDescription(global::System.DateTime startDt, global::System.DateTime finishDt, bool startDtIsDayAligned, bool finishDtIsDayAligned, global::Microsoft.FSharp.Core.Unit unitVar)
    {
      global::Da.Shared.TextFragment[] matchValue;
      if (startDtIsDayAligned)
      {
        // With a midnight start and a finish later the same day, the text is the start date, then
        // "until" and the finish time from getNiceTimeString.
        if (System.DateTime.Equals(finishDt.Date, startDt.Date) == true)
        {
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(PrintfModule.PrintFormatToStringThen<string>(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, string>("until %P()", new object[]{global::Da.Shared.Helpers.getNiceTimeString(finishDt)}, null)), global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
        }
        
        else
        {
          // The single quotes in "'until' ddd, " make "until" literal text in the .NET format
          // string, so its letters are not read as format specifiers. In this branch finishDt is
          // printed as is, whereas the finish-at-midnight branch below subtracts a day first.
          matchValue = (new global::Da.Shared.TextFragment[4]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(finishDt.ToString("'until' ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(finishDt.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
      
      else if (finishDtIsDayAligned)
      {
        // Only the finish is at midnight here. If it shares the start's date, the start date is
        // printed alone, with no time or "until" part.
        if (System.DateTime.Equals(finishDt.Date, startDt.Date) == true)
        {
          matchValue = (new global::Da.Shared.TextFragment[2]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
        }
        
        else
        {
          // Example: Mon 14:00 to Thu 00:00 reads "Mon, ... through Wed, ...", because the
          // midnight finish adds no time on Thursday. The start time is dropped from the text.
          global::System.DateTime lastDayInclusive = finishDt.AddDays(-1.0);
          matchValue = (new global::Da.Shared.TextFragment[4]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("'through' ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(lastDayInclusive.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
      
      else
      {
        // Neither end is at midnight, so the dates alone decide between a time range and a date
        // span.
        bool isSameDate = System.DateTime.Equals(finishDt.Date, startDt.Date);
        
        if (isSameDate)
        {
          // On a single date the text is the start date followed by a comma, then the start and
          // finish times joined by " - ". The comma comes from the "M/d, " format, which differs
          // from the "M/d " used in other branches.
          matchValue = (new global::Da.Shared.TextFragment[3]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d, "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(PrintfModule.PrintFormatToStringThen<string>(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, System.Tuple<string, string>>("%P() - %P()", new object[]{global::Da.Shared.Helpers.getNiceTimeString(startDt), global::Da.Shared.Helpers.getNiceTimeString(finishDt)}, null)), global::Da.Shared.TextFragmentEmphasis.Weak)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSingle);
        }
        
        else
        {
          // When the dates differ and neither end is at midnight, the text is the start date
          // followed by "until" and the finish date. No times are shown even though both ends fall
          // mid-day.
          matchValue = (new global::Da.Shared.TextFragment[4]
          {
            new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(startDt.ToString("M/d, "), global::Da.Shared.TextFragmentEmphasis.Stronger),
            new global::Da.Shared.TextFragment(finishDt.ToString("'until' ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
            new global::Da.Shared.TextFragment(finishDt.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
          });
          return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesStartEndOuterDateSpan);
        }
      }
    }

    /// <summary>
    /// Describes a progress event under the given partitioning scheme. Its minute instants are
    /// converted to DateTimes by adding them to unifiedSchedule.cwt. Under the daily and other
    /// schemes, zero-length events are labeled as instants. The weekly scheme hands every event,
    /// including zero-length ones, to describeWeeklyPeriod. The type parameter appears only in the
    /// schedule's type.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static global::System.ValueTuple<global::Da.TimelineNodeDescription, global::Da.Shared.TimelineEventDurationType> getProgressEventDescription<a>(global::Da.Types.UnifiedSchedule<a> unifiedSchedule, global::Da.Shared.TimelinePartitionScheme scheme, global::Da.SimulationEventPartition @event)
    {
      global::System.DateTime docDt = unifiedSchedule.cwt;
      // Example: a base time at 00:00 with startInstant 600 and finishInstant 2040 gives 10:00
      // that day to 10:00 the next day, since 2040 minutes is 34 hours.
      global::System.DateTime startDt = docDt.AddMinutes(@event.startInstant);
      global::System.DateTime finishDt = docDt.AddMinutes(@event.finishInstant);
      
      switch (scheme.Tag)
      {
        case global::Da.Shared.TimelinePartitionScheme.Tags.Daily:
        {
          // Equal instants mean zero length. The single moment is formatted by
          // getNiceDateTimeFragments, and the result is classed as ZeroMinutesInstant.
          if (@event.startInstant == @event.finishInstant)
          {
            global::Da.Shared.TextFragment[] m1 = global::Da.Shared.Helpers.getNiceDateTimeFragments(startDt);
            return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(m1, null, m1), global::Da.Shared.TimelineEventDurationType.ZeroMinutesInstant);
          }
          
          else
          {
            // Daily periods of non-zero length are handed to describeDailyPeriod.
            return global::Da.TimelineModule.describeDailyPeriod(startDt, finishDt, null);
          }
        }
        
        case global::Da.Shared.TimelinePartitionScheme.Tags.Weekly:
        {
          return global::Da.TimelineModule.describeWeeklyPeriod(@event, startDt, finishDt, null);
        }
        
        // Any scheme tag other than Daily or Weekly takes this branch.
        default:
        {
          if (@event.startInstant == @event.finishInstant)
          {
            global::Da.Shared.TextFragment[] m1 = global::Da.Shared.Helpers.getNiceDateTimeFragments(startDt);
            return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(m1, null, m1), global::Da.Shared.TimelineEventDurationType.ZeroMinutesInstant);
          }
          
          else
          {
            // A DateTime equal to its own Date part is exactly midnight.
            bool startDtIsDayAligned = System.DateTime.Equals(startDt.Date, startDt);
            bool finishDtIsDayAligned = System.DateTime.Equals(finishDt.Date, finishDt);
            if (startDtIsDayAligned && finishDtIsDayAligned)
            {
              // With both ends at midnight, the finish is backed off one day. For example, Mon
              // 00:00 to the following Mon 00:00 reads "Mon, ... through Sun, ...".
              global::System.DateTime lastDayInclusive = finishDt.AddDays(-1.0);
              global::Da.Shared.TextFragment[] matchValue = (new global::Da.Shared.TextFragment[5]
              {
                new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
                new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
                new global::Da.Shared.TextFragment("\u2006through\u2006 ", global::Da.Shared.TextFragmentEmphasis.Weak),
                new global::Da.Shared.TextFragment(lastDayInclusive.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
                new global::Da.Shared.TextFragment(lastDayInclusive.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger),
              });
              // Both wordings in this branch are classed as NonzeroMinutesPositiveProgress, so the
              // category does not distinguish whole days from partial ones.
              return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesPositiveProgress);
            }
            
            else
            {
              // If either end is off midnight, the finish date is shown unchanged after "until"
              // and no times are printed. "until" has no trailing space because the next format, "
              // ddd, ", starts with one.
              global::Da.Shared.TextFragment[] matchValue = (new global::Da.Shared.TextFragment[5]
              {
                new global::Da.Shared.TextFragment(startDt.ToString("ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
                new global::Da.Shared.TextFragment(startDt.ToString("M/d "), global::Da.Shared.TextFragmentEmphasis.Stronger),
                new global::Da.Shared.TextFragment("until", global::Da.Shared.TextFragmentEmphasis.Weak),
                new global::Da.Shared.TextFragment(finishDt.ToString(" ddd, "), global::Da.Shared.TextFragmentEmphasis.Weaker),
                new global::Da.Shared.TextFragment(finishDt.ToString("M/d"), global::Da.Shared.TextFragmentEmphasis.Stronger)
              });
              return global::System.ValueTuple.Create(new global::Da.TimelineNodeDescription(matchValue, null, matchValue), global::Da.Shared.TimelineEventDurationType.NonzeroMinutesPositiveProgress);
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps an engine event detail to a prebuilt description. Only a detail with Tag 5 is handled,
    /// and it is read as ForwardPassModeChangedTo; every other tag throws.
    /// </summary>
    internal static global::Da.TimelineNodeDescription getEngineEventDescription(global::Da.Simulation.SimulationEventDetail simEvtDetail)
    {
      if (simEvtDetail.Tag == 5)
      {
        global::Da.Simulation.SimulationEventDetail.ForwardPassModeChangedTo _forwardPassModeChangedTo = (global::Da.Simulation.SimulationEventDetail.ForwardPassModeChangedTo)simEvtDetail;
        
        // IsP6 chooses between the two prebuilt descriptions, and the chosen field is returned as
        // is.
        if (_forwardPassModeChangedTo.item.IsP6)
        {
          return global::Da.TimelineModule.changeToP6ModeDesc;
        }
        
        else
        {
          return global::Da.TimelineModule.changeToSdaModeDesc;
        }
      }
      
      else
      {
        // Only the mode-change detail is handled here; the exception message does not say which
        // tag arrived.
        throw new System.Exception("impossible");
      }
    }

    /// <summary>
    /// Builds a description for a group of synthetic revision events of one kind. The kind selects
    /// a prebuilt description. A Weak fragment holding the count in parentheses is then combined
    /// with that description's short text through Array.add. details and fullDescription are
    /// carried over unchanged, so the count appears only in the short description.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static global::Da.TimelineNodeDescription getRevisionGroupDescription<a>(a numRevisions, global::Da.SyntheticEventKind kind)
    {
      global::Da.TimelineNodeDescription desc;
      
      switch (kind.Tag)
      {
        case global::Da.SyntheticEventKind.Tags.StructureInvertedKind:
        {
          desc = global::Da.TimelineModule.structuresInvertedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.CalendarEditedKind:
        {
          desc = global::Da.TimelineModule.calendarsEditedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.CalendarReassignedKind:
        {
          desc = global::Da.TimelineModule.calendarsReassignedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ActivityTypeChangedKind:
        {
          desc = global::Da.TimelineModule.activityTypesChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ConstraintChangedKind:
        {
          desc = global::Da.TimelineModule.constraintsChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.SuspendResumeChangedKind:
        {
          desc = global::Da.TimelineModule.suspendResumesChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ActualStartImproperlyChangedKind:
        {
          desc = global::Da.TimelineModule.actualStartsImproperlyChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ActualFinishImproperlyChangedKind:
        {
          desc = global::Da.TimelineModule.actualFinishesImproperlyChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ForecastDurationChangedKind:
        {
          desc = global::Da.TimelineModule.remainingDurationsRevisedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ActivityWbsNodeChangedKind:
        {
          desc = global::Da.TimelineModule.activityWbsNodesChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.ActivityNameChangedKind:
        {
          desc = global::Da.TimelineModule.activityNamesChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.LagChangedKind:
        {
          desc = global::Da.TimelineModule.lagsChangedDesc;
          break;
        }
        
        case global::Da.SyntheticEventKind.Tags.WbsNodeNameChangedKind:
        {
          desc = global::Da.TimelineModule.wbsNodeNamesChangedDesc;
          break;
        }
        
        // Any kind without its own case above falls back to structuresChangedDesc.
        default:
        {
          desc = global::Da.TimelineModule.structuresChangedDesc;
          break;
        }
      }
      
      // A numRevisions of 3 formats through the %P() hole as " (3)"; the leading space is part of
      // the fragment.
      global::Da.Shared.TextFragment revisionsDescPart = new global::Da.Shared.TextFragment(PrintfModule.PrintFormatToStringThen<string>(new Microsoft.FSharp.Core.PrintfFormat<string, Microsoft.FSharp.Core.Unit, string, string, a>(" (%P())", new object[]{numRevisions}, null)), global::Da.Shared.TextFragmentEmphasis.Weak);
      global::Da.Shared.TextFragment[] m2 = desc.description;
      // A new TimelineNodeDescription is built from the selected one, and the prebuilt field
      // itself is not reassigned.
      return new global::Da.TimelineNodeDescription(global::Da.UtilFsCandidates.Array.@add<global::Da.Shared.TextFragment, global::Da.Shared.TextFragment>(revisionsDescPart, m2), desc.details, desc.fullDescription);
    }

    /// <summary>
    /// Finds the last event index covered by a node. A period carries no index of its own, so the
    /// loop steps into its last child, repeating through nested periods until it reaches a node
    /// type that has lastEventIdx. An empty period's children would be indexed at Count - 1 = -1,
    /// so a period is assumed to have at least one child. Node types without a case climb to the
    /// parent instead.
    /// </summary>
    internal static int getLastEventIdx(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            global::System.Collections.Generic.IReadOnlyList<global::Da.TimelineNode> children = node.children;
            node = children[children.Count - 1];
            break;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            return ((global::Da.TimelineNodeType.TimelineInstant)matchValue).item.lastEventIdx;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            return ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.lastEventIdx;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            return ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.lastEventIdx;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            return ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.lastEventIdx;
          }
          
          // Types not listed above defer to their parent. Climbing past the root without a match
          // throws.
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Follows parent links until it reaches a node with no parent; a node that is already the root
    /// returns itself. The walk is a loop rather than recursion, so tree depth does not grow the
    /// call stack.
    /// </summary>
    public static global::Da.TimelineNode getRoot(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> matchValue = node.parent;
        
        if (matchValue.IsNone)
        {
          return node;
        }
        
        node = matchValue.Item;
      }
    }

    /// <summary>
    /// Reads periodId from the tree's root, which must be a TimelinePeriod; any other root type
    /// throws. Because the walk always goes to the root, every node in one tree gives the same
    /// answer.
    /// </summary>
    public static int getPeriodId(global::Da.TimelineNode node)
    {
      global::Da.TimelineNodeType matchValue = global::Da.TimelineModule.getRoot(node).nodeType;
      
      if (matchValue.Tag == global::Da.TimelineNodeType.Tags.TimelinePeriod)
      {
        global::Da.TimelineNodeType.TimelinePeriod period = (global::Da.TimelineNodeType.TimelinePeriod)matchValue;
        return period.item.periodId;
      }
      
      else
      {
        throw new System.Exception("impossible");
      }
    }

    /// <summary>
    /// Works like getPeriodId but returns the root period's periodNumber. It throws on the same
    /// non-period root.
    /// </summary>
    public static int getPeriodNumber(global::Da.TimelineNode node)
    {
      global::Da.TimelineNodeType matchValue = global::Da.TimelineModule.getRoot(node).nodeType;
      
      if (matchValue.Tag == global::Da.TimelineNodeType.Tags.TimelinePeriod)
      {
        global::Da.TimelineNodeType.TimelinePeriod period = (global::Da.TimelineNodeType.TimelinePeriod)matchValue;
        return period.item.periodNumber;
      }
      
      else
      {
        throw new System.Exception("impossible");
      }
    }

    /// <summary>
    /// Only a ScheduleRevisedEvent yields a batch id. The other four listed types return ValueNone
    /// straight away without looking at their ancestors. Unlisted types climb to the parent, and
    /// reaching the root without a listed type throws.
    /// </summary>
    public static global::Microsoft.FSharp.Core.FSharpValueOption<int> tryGetBatchId(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            return global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            global::Da.ScheduleRevisedEventProps props = ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item;
            return global::Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(props.batchId);
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// All five listed node types carry targetFinishStats, so the value comes from the node itself
    /// when its type is listed. Otherwise it comes from the nearest listed ancestor, and the method
    /// throws if there is none.
    /// </summary>
    public static global::Da.TargetFinishStats getTargetFinishStats(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            return ((global::Da.TimelineNodeType.TimelinePeriod)matchValue).item.targetFinishStats;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            return ((global::Da.TimelineNodeType.TimelineInstant)matchValue).item.targetFinishStats;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            return ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.targetFinishStats;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            return ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.targetFinishStats;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            return ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.targetFinishStats;
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Tests whether an instant lies within the node's range with both ends included. For example,
    /// a partition from 0 to 1440 contains 0, 720 and 1440. Unlisted node types use the range of
    /// their nearest listed ancestor.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static bool containsInstantInclusive(int instant, global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        global::Da.SimulationEventPartition partition;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            partition = ((global::Da.TimelineNodeType.TimelinePeriod)matchValue).item.partition;
            return partition.startInstant <= instant && instant <= partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            // An instant node contains only its own instant under the inclusive test.
            return ((global::Da.TimelineNodeType.TimelineInstant)matchValue).item.instant == instant;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            partition = ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.partition;
            return partition.startInstant <= instant && instant <= partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            partition = ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.partition;
            return partition.startInstant <= instant && instant <= partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            partition = ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.partition;
            return partition.startInstant <= instant && instant <= partition.finishInstant;
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Strict counterpart of containsInstantInclusive. A partition from 0 to 1440 contains 720 but
    /// not 0 or 1440, and a zero-length partition contains nothing. Unlisted types climb to their
    /// parent, as in the inclusive test.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new int[] { 1, 1 })]
    public static bool containsInstantExclusive(int instant, global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        global::Da.SimulationEventPartition partition;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            partition = ((global::Da.TimelineNodeType.TimelinePeriod)matchValue).item.partition;
            return partition.startInstant < instant && instant < partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            // A single point has no interior, so an instant node never strictly contains any
            // instant, including its own.
            return false;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            partition = ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.partition;
            return partition.startInstant < instant && instant < partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            partition = ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.partition;
            return partition.startInstant < instant && instant < partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            partition = ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.partition;
            return partition.startInstant < instant && instant < partition.finishInstant;
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Returns the start of the node's own range, or that of its nearest listed ancestor. An
    /// instant node returns its single instant, so getStartInstant and getFinishInstant agree for
    /// it.
    /// </summary>
    public static int getStartInstant(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            return ((global::Da.TimelineNodeType.TimelinePeriod)matchValue).item.partition.startInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            return ((global::Da.TimelineNodeType.TimelineInstant)matchValue).item.instant;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            return ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.partition.startInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            return ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.partition.startInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            return ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.partition.startInstant;
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Mirrors getStartInstant and returns the finish instead. For a partition from 600 to 2040 the
    /// two methods return 600 and 2040.
    /// </summary>
    public static int getFinishInstant(global::Da.TimelineNode node)
    {
      while (true)
      {
        global::Da.TimelineNodeType matchValue = node.nodeType;
        
        switch (matchValue.Tag)
        {
          case global::Da.TimelineNodeType.Tags.TimelinePeriod:
          {
            return ((global::Da.TimelineNodeType.TimelinePeriod)matchValue).item.partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.TimelineInstant:
          {
            return ((global::Da.TimelineNodeType.TimelineInstant)matchValue).item.instant;
          }
          
          case global::Da.TimelineNodeType.Tags.ProgressInterval:
          {
            return ((global::Da.TimelineNodeType.ProgressInterval)matchValue).item.partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.ScheduleRevisedEvent:
          {
            return ((global::Da.TimelineNodeType.ScheduleRevisedEvent)matchValue).item.partition.finishInstant;
          }
          
          case global::Da.TimelineNodeType.Tags.EngineEvent:
          {
            return ((global::Da.TimelineNodeType.EngineEvent)matchValue).item.partition.finishInstant;
          }
          
          default:
          {
            global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.TimelineNode> parent = node.parent;
            
            if (parent.IsNone)
            {
              throw new System.Exception("impossible");
            }
            
            node = parent.Item;
            break;
          }
        }
      }
    }
  }
}
