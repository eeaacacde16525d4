/*
 * Derives, for one partition of a simulation's event array, the target-finish statistics and the
 * per-activity sub-events that a timeline shows. compileTargetFinishStats and getSubEvents are the
 * entry points. Each inspects the partition's first event, then either hands the whole inclusive
 * event range to a scan (computeProgressStats or collectSubEvents) or answers from that single
 * event. Both scans treat the same four event kinds in the same way: jump events credit their
 * signed targetFinishDelta, and interval events credit the delta's sign times the event length
 * clipped to the partition. Each credit is split into a non-negative push and a pull magnitude,
 * keyed by activity id and sub-event type. The stats path reuses a caller-supplied dictionary as
 * scratch state and clears it first, while the sub-event path builds its own accumulators and
 * turns them into TimelineSubEvent values at the end.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using Da.Shared;
using UtilFs;
using UtilFs.Collections;
using System.Collections.Generic;
using System.Linq;
using static Da.Types;
using static Da.Simulation;
using CoordinateInterval = Da.Shared.CoordinateInterval;

namespace Da
{
  public static partial class TimelineModule
  {
    /// <summary>
    /// Sums the partition's target-finish movement and finds the largest per-activity push and
    /// pull. accUp collects non-negative credits and accDown the magnitude of negative ones, so
    /// both stay non-negative. subEventCounters maps (activity id, sub-event type) to (push, pull)
    /// and is overwritten on each call. Example: deltas +3, -2 and +5 on jumps of one postponed
    /// activity give accUp 8, accDown 2 and net 6, and that key ends at (8, 2).
    /// </summary>
    internal static TargetFinishStats computeProgressStats(Dictionary<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>> subEventCounters,
        DiffSimulation simulation, int initialTargetFinish, SimulationEventPartition partition, Unit unitVar)
    {
      return ((Func<TargetFinishStats>)(() =>
      {
        var accUp = (int)0;
        var accDown = (int)0;
        // The dictionary is reused across calls, so clearing is needed; stale entries from an
        // earlier partition would otherwise feed the maxima computed below.
        subEventCounters.Clear();
        // Both bounds are inclusive, so a partition whose first and last index are equal still
        // processes one event.
        for (var eventIdx = partition.firstEventIndex; eventIdx <= partition.lastEventIndex; eventIdx++)
        {
          var current = simulation.events.rawArrayUnsafe[eventIdx];
          var detail = current.detail;
          switch (detail.Tag)
          {
            // Start jumps: the event's delta counts toward the totals once, however many jumps it
            // carries, while each non-partial jump also credits that full delta to its own
            // activity.
            case 0:
              {
                var jumps = ((SimulationEventDetail.StartJumps)(detail)).Item;
                // Zero counts as upward and adds nothing; a negative delta is subtracted, so
                // accDown grows by its magnitude, e.g. -4 adds 4.
                if (current.targetFinishDelta >= 0)
                  accUp += current.targetFinishDelta;
                else
                  accDown -= current.targetFinishDelta;
                for (var idx = 0; idx < jumps.Length; idx++)
                {
                  var jump = jumps[idx];
                  var matchValue = default(ValueTuple<int, int>);
                  var optionValue = General.tryGetValue<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>>(
                    subEventCounters, new ValueTuple<int, TimelineSubEventType>(jump.activityId,
                      jump.isPostponement ? (TimelineSubEventType.Postponement) : TimelineSubEventType.Stall));
                  // A missing key starts from (0, 0), so an activity's first credit simply becomes
                  // its value.
                  if (optionValue.IsNone)
                  {
                    matchValue = new ValueTuple<int, int>(0, 0);
                  }
                  else
                  {
                    matchValue = optionValue.Value;
                  }
                  var curPush = matchValue.Item1;
                  var curPull = matchValue.Item2;
                  // Partial-driver jumps are kept out of the per-activity counters, but the event
                  // total taken above still includes their event's delta.
                  if (jump.isPartialDriver)
                    continue;
                  // Push grows by the positive part of the delta and pull by the magnitude of the
                  // negative part; one of the two additions is always zero, so a delta of -3 turns
                  // (5, 1) into (5, 4).
                  subEventCounters[new ValueTuple<int, TimelineSubEventType>(jump.activityId,
                      (jump.isPostponement ? (TimelineSubEventType.Postponement) : (TimelineSubEventType.Stall)))] =
                  (new ValueTuple<int, int>((curPush + ((current.targetFinishDelta >= 0) ?
                      current.targetFinishDelta : 0)),
                   (curPull - ((current.targetFinishDelta >= 0) ?
                      0 : current.targetFinishDelta))));
                }
                break;
              }
            // Finish jumps follow exactly the same key rule, totals and partial-driver exclusion
            // as start jumps.
            case 1:
              {
                var jumps = ((SimulationEventDetail.FinishJumps)(detail)).Item;
                if (current.targetFinishDelta >= 0)
                  accUp += current.targetFinishDelta;
                else
                  accDown -= current.targetFinishDelta;
                for (var idx = 0; idx < jumps.Length; idx++)
                {
                  var jump = jumps[idx];
                  var matchValue = default(ValueTuple<int, int>);
                  var optionValue = General.tryGetValue<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>>(subEventCounters, new ValueTuple<int, TimelineSubEventType>(jump.activityId, (jump.isPostponement ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall)));
                  if (optionValue.IsNone)
                  {
                    matchValue = new ValueTuple<int, int>(0, 0);
                  }
                  else
                  {
                    matchValue = optionValue.Value;
                  }
                  var curPush = matchValue.Item1;
                  var curPull = matchValue.Item2;
                  if (jump.isPartialDriver)
                    continue;
                  subEventCounters[new ValueTuple<int, TimelineSubEventType>(jump.activityId,
                      (jump.isPostponement ? (TimelineSubEventType.Postponement) : (TimelineSubEventType.Stall)))] =
                  (new ValueTuple<int, int>((curPush + ((current.targetFinishDelta >= 0) ?
                      current.targetFinishDelta : 0)),
                   (curPull - ((current.targetFinishDelta >= 0) ?
                      0 : current.targetFinishDelta))));
                }
                break;
              }
            // Early actuals are keyed as EarlyStart or EarlyFinish, and only jumps flagged
            // hasImpact are credited; the event total is taken regardless.
            case 2:
              {
                var jumps = ((SimulationEventDetail.EarlyActuals)(detail)).Item;
                if (current.targetFinishDelta >= 0)
                  accUp += current.targetFinishDelta;
                else
                  accDown -= current.targetFinishDelta;
                for (var idx = 0; idx < jumps.Length; idx++)
                {
                  var jump = jumps[idx];
                  var matchValue = default(ValueTuple<int, int>);
                  var optionValue = General.tryGetValue<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>>(
                    subEventCounters, new ValueTuple<int, TimelineSubEventType>(jump.activityId, (jump.isStart ?
                      TimelineSubEventType.EarlyStart : TimelineSubEventType.EarlyFinish)));
                  if (optionValue.IsNone)
                  {
                    matchValue = new ValueTuple<int, int>(0, 0);
                  }
                  else
                  {
                    matchValue = optionValue.Value;
                  }
                  var curPush = matchValue.Item1;
                  var curPull = matchValue.Item2;
                  // Without impact the looked-up value is discarded and no key is created, so such
                  // activities never reach the maxima.
                  if (jump.hasImpact)
                  {
                    subEventCounters[new ValueTuple<int, TimelineSubEventType>(jump.activityId, ((jump.isStart ?
                        TimelineSubEventType.EarlyStart : TimelineSubEventType.EarlyFinish)))] =
                    (new ValueTuple<int, int>((curPush + ((current.targetFinishDelta >= 0) ?
                        current.targetFinishDelta : 0)),
                     (curPull - ((current.targetFinishDelta >= 0) ?
                        0 : current.targetFinishDelta))));
                  }
                }
                break;
              }
            // Interval events weigh time rather than a single jump: the event's span is clipped to
            // the partition and signed by the direction of the delta.
            case 3:
              {
                var intervals = ((SimulationEventDetail.Interval)(detail)).Item;
                var partitionL = partition.startInstant;
                var intervalL = Math.Max(partitionL, current.start);
                var partitionR = partition.finishInstant;
                var intervalR = Math.Min(partitionR, current.finish);
                // Example: partition [100, 200] and event [80, 130] clip to [100, 130], a duration
                // of 30; a negative delta makes correct -30, which adds 30 to accDown. Only the
                // delta's sign is used, not its size.
                var duration = intervalR - intervalL;
                var correct = Math.Sign(current.targetFinishDelta) * duration;
                if (correct >= 0)
                  accUp += correct;
                else
                  accDown -= correct;
                for (var idx = 0; idx < intervals.Length; idx++)
                {
                  var interval = intervals[idx];
                  // Only postponing and stalling intervals are tracked; every other status is
                  // skipped.
                  if (interval.status != IntervalStatus.Postponing)
                  {
                    if (interval.status != IntervalStatus.Stalling)
                    {
                      continue;
                    }
                  }
                  var matchValue = default(ValueTuple<int, int>);
                  var optionValue = General.tryGetValue<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>>(
                    subEventCounters,
                  (new ValueTuple<int, TimelineSubEventType>(interval.activityId,
                        ((interval.status == IntervalStatus.Postponing) ?
                            TimelineSubEventType.Postponement : TimelineSubEventType.Stall))));
                  if (optionValue.IsNone)
                  {
                    matchValue = new ValueTuple<int, int>(0, 0);
                  }
                  else
                  {
                    matchValue = optionValue.Value;
                  }
                  var curPush = matchValue.Item1;
                  var curPull = matchValue.Item2;
                  // Only critical intervals credit their activity, whereas the event totals above
                  // took the clipped duration for every interval event.
                  if (interval.criticality.Equals(Criticality.Critical))
                  {
                    subEventCounters[new ValueTuple<int, TimelineSubEventType>(interval.activityId, (((interval.status == IntervalStatus.Postponing) ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall)))] =
                    (new ValueTuple<int, int>((curPush + ((correct >= 0)
                        ? correct : 0)), (curPull - ((correct >= 0)
                        ? 0 : correct))));
                  }
                }
                break;
              }
            default:
              {
                // Any other tag, including the revision kind handled in compileTargetFinishStats,
                // throws here, so a partition passed to this scan may contain only tags 0 to 3.
                throw new Exception("impossible");
              }
          }
        }
        // The maxima start at 0, and every stored push and pull is non-negative, so an empty
        // dictionary yields 0 for both.
        var actualMaxPush = 0;
        var actualMaxPull = 0;
        // The push and pull maxima are taken independently and may come from different activities.
        using (var enumerator = subEventCounters.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            var matchValue = enumerator.Current.Value;
            var curPush = matchValue.Item1;
            var curPull = matchValue.Item2;
            if ((actualMaxPush < curPush))
              actualMaxPush = curPush;
            if ((actualMaxPull < curPull))
              actualMaxPull = curPull;
          }
        }
        // Zeros sit where the revision case in compileTargetFinishStats passes its stored push and
        // pull; the net figure here is accUp - accDown.
        return new TargetFinishStats(initialTargetFinish, accUp, (int)0, accDown, (int)0, (accUp - accDown), actualMaxPush, actualMaxPull);
      })).Invoke();
    }
    /// <summary>
    /// Chooses how to summarise a partition from the kind of its first event alone. Progress kinds
    /// (tags 0 to 3) scan the whole partition, and a revision reports its stored push and pull with
    /// no per-activity maxima. Any other kind reports only the first event's delta, split into an
    /// upward part and the magnitude of its downward part. Example: a delta of -4 in that last case
    /// gives upward 0, downward 4 and net -4.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1 })]
    internal static TargetFinishStats compileTargetFinishStats(Dictionary<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>> subEventCounters, DiffSimulation simulation,
        int initialTargetFinish, SimulationEventPartition partition)
    {
      return ((Func<TargetFinishStats>)(() =>
      {
        // For tags 4 and above only this event is read; later events in the partition do not
        // affect those results.
        var detail = simulation.events.rawArrayUnsafe[partition.firstEventIndex];
        var matchValue = detail.detail;
        switch (matchValue.Tag)
        {
          case 0:
          case 1:
          case 2:
          case 3:
            {
              var res = computeProgressStats(subEventCounters, simulation, initialTargetFinish, partition, null);
              return res;
            }
          case 4:
            {
              var revisions = ((SimulationEventDetail.Revision)(matchValue)).Item;
              // The net figure comes from the event's targetFinishDelta rather than being computed
              // from the revision's push and pull.
              return new TargetFinishStats(initialTargetFinish, 0, revisions.targetFinishPush, 0, revisions.targetFinishPull, detail.targetFinishDelta, 0, 0);
            }
          default:
            {
              // Math.Abs of the non-positive branch gives the downward magnitude; a delta of +7
              // yields upward 7, downward 0 and net 7.
              return new TargetFinishStats(initialTargetFinish, ((detail.targetFinishDelta >= 0)
          ? detail.targetFinishDelta : 0), (int)0, Math.Abs(((detail.targetFinishDelta >= 0)
          ? 0 : detail.targetFinishDelta)), (int)0, detail.targetFinishDelta, 0, 0);
            }
        }
      })).Invoke();
    }
    /// <summary>
    /// Builds one accumulator per (activity id, sub-event type) across the partition, recording
    /// amounts, push and pull, slip points at jump instants, and intervals tagged with a push/pull
    /// type, then maps each accumulator to a TimelineSubEvent. Push and pull follow the same
    /// crediting rules as computeProgressStats, so for any key both scans fill they end with the
    /// same values.
    /// </summary>
    internal static TimelineSubEvent[] collectSubEvents<a>(ScheduleInputs<a> scheduleInputs,
      DiffSimulation simulation, SimulationEventPartition partition, Unit unitVar)
    {
      // Unlike the stats scan, a key is created even for entries that earn no push or pull,
      // because each still records a slip point, an amount or an interval.
      var @this = new Dictionary<ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator>();
      // Holds ids of activities whose early actual was a forced start; the set ignores duplicates
      // and is handed to SubEventBuilder.
      var activitiesA = new HashSet<int>();
      for (var eventIdx = partition.firstEventIndex; eventIdx <= partition.lastEventIndex; eventIdx++)
      {
        var current = simulation.events.rawArrayUnsafe[eventIdx];
        var detail = current.detail;
        switch (detail.Tag)
        {
          case 0:
            {
              var jumps = ((SimulationEventDetail.StartJumps)(detail)).Item;
              for (var idx = 0; idx < (jumps.Length); idx++)
              {
                var jump = jumps[idx];
                var matchValue_ = default(TimelineSubEventAccumulator);
                var optionValue = General.tryGetValue(@this, new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isPostponement ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall));
                if (optionValue.IsNone)
                {
                  matchValue_ = new TimelineSubEventAccumulator(((int)0), ((int)0), ((int)0), new List<ValueTuple<CoordinateInterval, PushPullType>>(), new List<ValueTuple<double, PushPullType>>());
                  @this.Add(new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isPostponement ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall), matchValue_);
                }
                else
                {
                  matchValue_ = optionValue.Value;
                }
                var accumulator = matchValue_;
                // This is the same partial-driver exclusion as in computeProgressStats, but the
                // jump still leaves a slip point below.
                if (!jump.isPartialDriver)
                {
                  accumulator.push = (accumulator.push + ((current.targetFinishDelta >= 0) ? current.targetFinishDelta : 0));
                  accumulator.pull = (accumulator.pull - ((current.targetFinishDelta >= 0) ? 0 : current.targetFinishDelta));
                }
                // Partial drivers get PartialPush or AntiPartialPush and other jumps Push or
                // AntiPush; a zero delta counts on the push side.
                PushPullType packedValue0;
                if (jump.isPartialDriver)
                {
                  if (current.targetFinishDelta >= 0)
                  {
                    packedValue0 = PushPullType.PartialPush;
                  }
                  else
                  {
                    packedValue0 = PushPullType.AntiPartialPush;
                  }
                }
                else if (current.targetFinishDelta >= 0)
                {
                  packedValue0 = PushPullType.Push;
                }
                else
                {
                  packedValue0 = PushPullType.AntiPush;
                }
                // The point is placed at the event's start instant, and one point is added per
                // jump.
                accumulator.slipPoints.Add(new ValueTuple<double, PushPullType>(current.start, packedValue0));
              }
              break;
            }
          // Finish jumps mirror start jumps exactly, including slip-point typing.
          case 1:
            {
              var jumps = ((SimulationEventDetail.FinishJumps)(detail)).Item;
              for (var idx = 0; idx < (jumps.Length); idx++)
              {
                var jump = jumps[idx];
                var matchValue_ = default(TimelineSubEventAccumulator);
                var optionValue = General.tryGetValue(@this, new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isPostponement ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall));
                if (optionValue.IsNone)
                {
                  matchValue_ = new TimelineSubEventAccumulator(((int)0), ((int)0), ((int)0), new List<ValueTuple<CoordinateInterval, PushPullType>>(), new List<ValueTuple<double, PushPullType>>());
                  @this.Add(new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isPostponement ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall), matchValue_);
                }
                else
                {
                  matchValue_ = optionValue.Value;
                }
                var accumulator = matchValue_;
                if (!jump.isPartialDriver)
                {
                  accumulator.push = (accumulator.push + ((current.targetFinishDelta >= 0) ? current.targetFinishDelta : 0));
                  accumulator.pull = (accumulator.pull - ((current.targetFinishDelta >= 0) ? 0 : current.targetFinishDelta));
                }
                PushPullType packedValue1;
                if (jump.isPartialDriver)
                {
                  if (current.targetFinishDelta >= 0)
                  {
                    packedValue1 = PushPullType.PartialPush;
                  }
                  else
                  {
                    packedValue1 = PushPullType.AntiPartialPush;
                  }
                }
                else if (current.targetFinishDelta >= 0)
                {
                  packedValue1 = PushPullType.Push;
                }
                else
                {
                  packedValue1 = PushPullType.AntiPush;
                }
                accumulator.slipPoints.Add(new ValueTuple<double, PushPullType>(current.start, packedValue1));
              }
              break;
            }
          case 2:
            {
              var jumps = ((SimulationEventDetail.EarlyActuals)(detail)).Item;
              for (var idx = 0; idx < (jumps.Length); idx++)
              {
                var jump = jumps[idx];
                var matchValue_ = default(TimelineSubEventAccumulator);
                var optionValue = General.tryGetValue(@this, new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isStart ? TimelineSubEventType.EarlyStart : TimelineSubEventType.EarlyFinish));
                if (optionValue.IsNone)
                {
                  matchValue_ = new TimelineSubEventAccumulator(((int)0), ((int)0), ((int)0), new List<ValueTuple<CoordinateInterval, PushPullType>>(), new List<ValueTuple<double, PushPullType>>());
                  @this.Add(new ValueTuple<int, TimelineSubEventType>(jump.activityId, jump.isStart ? TimelineSubEventType.EarlyStart : TimelineSubEventType.EarlyFinish), matchValue_);
                }
                else
                {
                  matchValue_ = optionValue.Value;
                }
                var accumulator = matchValue_;
                // amount accumulates the working-time change of every early actual, whether or not
                // it has impact.
                accumulator.amount = (accumulator.amount + jump.workingTimeDelta);
                if (jump.hasImpact)
                {
                  accumulator.push = (accumulator.push + ((current.targetFinishDelta >= 0) ? current.targetFinishDelta : 0));
                  accumulator.pull = (accumulator.pull - ((current.targetFinishDelta >= 0) ? 0 : current.targetFinishDelta));
                }
                PushPullType packedValue2;
                // Zero is treated differently from jumps here. With impact, a zero delta is
                // AntiNeutral rather than Push; without impact, only a positive delta is Neutral,
                // and zero or negative is AntiNeutral.
                if (jump.hasImpact)
                {
                  if ((current.targetFinishDelta > 0L))
                  {
                    packedValue2 = PushPullType.Push;
                  }
                  else if ((current.targetFinishDelta == 0L))
                  {
                    packedValue2 = PushPullType.AntiNeutral;
                  }
                  else
                  {
                    packedValue2 = PushPullType.AntiPush;
                  }
                }
                else if ((current.targetFinishDelta > 0L))
                {
                  packedValue2 = PushPullType.Neutral;
                }
                else
                {
                  packedValue2 = PushPullType.AntiNeutral;
                }
                accumulator.slipPoints.Add(new ValueTuple<double, PushPullType>(current.start, packedValue2));
                if (jump.forcedStart)
                {
                  activitiesA.Add(jump.activityId);
                }
              }
              break;
            }
          case 3:
            {
              var intervals = ((SimulationEventDetail.Interval)(detail)).Item;
              var partitionL = partition.startInstant;
              var intervalL = Math.Max(partitionL, current.start);
              var partitionR = partition.finishInstant;
              var intervalR = Math.Min(partitionR, current.finish);
              // This is the same clipping as in computeProgressStats. amount then gets the clipped
              // duration for every postponing or stalling interval, critical or not.
              var duration = (intervalR - intervalL);
              var correct = ((Math.Sign(current.targetFinishDelta) * duration));
              for (var idx = 0; idx < (intervals.Length); idx++)
              {
                var interval = intervals[idx];
                if ((interval.status != IntervalStatus.Postponing))
                {
                  if ((interval.status != IntervalStatus.Stalling))
                  {
                    continue;
                  }
                }
                var matchValue_ = default(TimelineSubEventAccumulator);
                var optionValue = General.tryGetValue(@this, new ValueTuple<int, TimelineSubEventType>(interval.activityId, interval.status == IntervalStatus.Postponing ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall));
                if (optionValue.IsNone)
                {
                  matchValue_ = new TimelineSubEventAccumulator(((int)0), ((int)0), ((int)0), new List<ValueTuple<CoordinateInterval, PushPullType>>(), new List<ValueTuple<double, PushPullType>>());
                  @this.Add(new ValueTuple<int, TimelineSubEventType>(interval.activityId, interval.status == IntervalStatus.Postponing ? TimelineSubEventType.Postponement : TimelineSubEventType.Stall), matchValue_);
                }
                else
                {
                  matchValue_ = optionValue.Value;
                }
                var accumulator = matchValue_;
                accumulator.amount = (accumulator.amount + duration);
                if (interval.criticality.Equals(Criticality.Critical))
                {
                  accumulator.push = (accumulator.push + ((correct >= 0) ? correct : 0));
                  accumulator.pull = (accumulator.pull - ((correct >= 0) ? 0 : correct));
                }
                // Critical intervals are typed Push or AntiPush and non-critical ones Neutral or
                // AntiNeutral, with a zero delta on the non-negative side.
                PushPullType packedValue4;
                if (interval.criticality.IsCritical)
                {
                  if (current.targetFinishDelta >= 0)
                  {
                    packedValue4 = PushPullType.Push;
                  }
                  else
                  {
                    packedValue4 = PushPullType.AntiPush;
                  }
                }
                else if (current.targetFinishDelta >= 0)
                {
                  packedValue4 = PushPullType.Neutral;
                }
                else
                {
                  packedValue4 = PushPullType.AntiNeutral;
                }
                // Touching pieces of the same type are merged, so a run of events shows as one
                // span. Example: [10, 15] Push followed by [15, 20] Push becomes [10, 20]; a
                // following [20, 25] AntiPush, or a [22, 25] Push after a gap, is appended
                // separately.
                if ((accumulator.intervals.Count == 0))
                {
                  accumulator.intervals.Add(new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(intervalL, intervalR), packedValue4));
                }
                else
                {
                  var matchValue_0 = accumulator.intervals[(accumulator.intervals.Count - 1)];
                  var lastPushPullType = matchValue_0.Item2;
                  var item = matchValue_0.Item1;
                  // Only the last stored piece is compared, so a new piece merges only with the
                  // one stored just before it.
                  if (((item.Finish == intervalL) && (lastPushPullType == packedValue4)))
                  {
                    var lastIntervals = accumulator.intervals;
                    var lastIdx = (accumulator.intervals.Count - 1);
                    lastIntervals[lastIdx] = new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(item.Start, intervalR), packedValue4);
                  }
                  else
                  {
                    accumulator.intervals.Add(new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(intervalL, intervalR), packedValue4));
                  }
                }
              }
              break;
            }
          default:
            {
              throw new Exception("impossible");
            }
        }
      }
      // scale is the reciprocal of the partition length, e.g. a span of 50 gives 0.02; a
      // zero-length partition gets 0 instead of a division by zero. Both it and the start instant
      // go to SubEventBuilder.
      var partitionL2 = (double)partition.startInstant;
      var span = (partition.finishInstant - partitionL2);
      var scale = ((span == 0.0) ? 0.0 : (1.0 / span));
      // One TimelineSubEvent is produced per dictionary entry, in the dictionary's enumeration
      // order.
      return SeqModule.ToArray(SeqModule.Map(new SubEventBuilder<a>(scheduleInputs, activitiesA, partitionL2, scale), @this));
    }
    /// <summary>
    /// Reads the hours-per-day conversion factor of an activity's calendar. The activity's
    /// calendarId indexes the calendar array, and that entry is cast to ProcessedCalendar; an entry
    /// of another type makes the cast throw InvalidCastException.
    /// </summary>
    internal static double getHoursPerDay<a>(ScheduleInputs<a> scheduleInputs, int actId)
    {
      var calendars = scheduleInputs.calendars;
      var calendarIdx = scheduleInputs.activities.rawArrayUnsafe[actId].calendarId;
      return ((Calendars.ProcessedCalendar)(object)calendars.rawArrayUnsafe[calendarIdx]).calendar.ConversionFactors.HoursPerDay;
    }
    /// <summary>
    /// Returns the partition's sub-events, or an empty array when its first event is not
    /// progress-related; that first event alone decides for the whole partition.
    /// </summary>
    [CompilationArgumentCounts(new int[]{ 1, 1, 1 })]
    public static TimelineSubEvent[] getSubEvents<a>(ScheduleInputs<a> scheduleInputs,
      DiffSimulation simulation, SimulationEventPartition partition)
    {
      var matchValue = simulation.events.rawArrayUnsafe[partition.firstEventIndex];
      if (matchValue.IsProgressRelated)
      {
        var res = collectSubEvents(scheduleInputs, simulation, partition, null);
        return res;
      }
      else
      {
        return new TimelineSubEvent[]{};
      }
    }
  }
}
