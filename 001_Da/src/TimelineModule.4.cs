using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using Da.Shared;
using UtilFs;
using UtilFs.Collections;
using System.Collections.Generic;
using System.Linq;
using static Types;
using static Simulation;
using CoordinateInterval = Da.Shared.CoordinateInterval;

namespace Da
{
  public static partial class TimelineModule
  {
    internal static TargetFinishStats computeProgressStats(Dictionary<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>> subEventCounters,
        DiffSimulation simulation, int initialTargetFinish, SimulationEventPartition partition, Unit unitVar)
    {
      return ((Func<TargetFinishStats>)(() =>
      {
        var accUp = (int)0;
        var accDown = (int)0;
        subEventCounters.Clear();
        for (var eventIdx = partition.Start; eventIdx <= partition.Finish; eventIdx++)
        {
          var current = simulation.events.rawArrayUnsafe[eventIdx];
          var detail = current.detail;
          switch (detail.Tag)
          {
            case (SimulationEventDetail.Tags.StartJumps):
              {
                var jumps = ((SimulationEventDetail.StartJumps)(detail)).Item;
                if (current.delta >= 0)
                  accUp += current.delta;
                else
                  accDown -= current.delta;
                for (var idx = 0; idx < jumps.Length; idx++)
                {
                  var jump = jumps[idx];
                  var matchValue = default(ValueTuple<int, int>);
                  var optionValue = General.tryGetValue<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>>(
                    subEventCounters, new ValueTuple<int, TimelineSubEventType>(jump.activityId,
                      jump.isPostponement ? (TimelineSubEventType.Postponement) : TimelineSubEventType.Stall));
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
                  (new ValueTuple<int, int>((curPush + ((current.delta >= 0) ?
                      current.delta : 0)),
                   (curPull - ((current.delta >= 0) ?
                      0 : current.delta))));
                }
                break;
              }
            case (SimulationEventDetail.Tags.FinishJumps):
              {
                var jumps = ((SimulationEventDetail.FinishJumps)(detail)).Item;
                if (current.delta >= 0)
                  accUp += current.delta;
                else
                  accDown -= current.delta;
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
                  (new ValueTuple<int, int>((curPush + ((current.delta >= 0) ?
                      current.delta : 0)),
                   (curPull - ((current.delta >= 0) ?
                      0 : current.delta))));
                }
                break;
              }
            case (SimulationEventDetail.Tags.EarlyActuals):
              {
                var jumps = ((SimulationEventDetail.EarlyActuals)(detail)).Item;
                if (current.delta >= 0)
                  accUp += current.delta;
                else
                  accDown -= current.delta;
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
                  if (jump.hasImpact)
                  {
                    subEventCounters[new ValueTuple<int, TimelineSubEventType>(jump.activityId, ((jump.isStart ?
                        TimelineSubEventType.EarlyStart : TimelineSubEventType.EarlyFinish)))] =
                    (new ValueTuple<int, int>((curPush + ((current.delta >= 0) ?
                        current.delta : 0)),
                     (curPull - ((current.delta >= 0) ?
                        0 : current.delta))));
                  }
                }
                break;
              }
            case (SimulationEventDetail.Tags.Interval):
              {
                var intervals = ((SimulationEventDetail.Interval)(detail)).Item;
                var partitionL = partition.TestStart;
                var intervalL = Math.Max(partitionL, current.effectiveStart);
                var partitionR = partition.TestFinish;
                var intervalR = Math.Min(partitionR, current.testFinish);
                var duration = intervalR - intervalL;
                var correct = Math.Sign(current.delta) * duration;
                if (correct >= 0)
                  accUp += correct;
                else
                  accDown -= correct;
                for (var idx = 0; idx < intervals.Length; idx++)
                {
                  var interval = intervals[idx];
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
                throw new Exception("impossible");
              }
          }
        }
        var actualMaxPush = 0;
        var actualMaxPull = 0;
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
        return new TargetFinishStats(initialTargetFinish, accUp, (int)0, accDown, (int)0, (accUp - accDown), actualMaxPush, actualMaxPull);
      })).Invoke();
    }
    [CompilationArgumentCounts(new int[]{ 1, 1, 1, 1 })]
    internal static TargetFinishStats compileTargetFinishStats(Dictionary<ValueTuple<int, TimelineSubEventType>, ValueTuple<int, int>> subEventCounters, DiffSimulation simulation,
        int initialTargetFinish, SimulationEventPartition partition)
    {
      return ((Func<TargetFinishStats>)(() =>
      {
        var detail = simulation.events.rawArrayUnsafe[partition.Start];
        var matchValue = detail.detail;
        switch (matchValue.Tag)
        {
          case (SimulationEventDetail.Tags.StartJumps):
          case (SimulationEventDetail.Tags.FinishJumps):
          case (SimulationEventDetail.Tags.EarlyActuals):
          case (SimulationEventDetail.Tags.Interval):
            {
              var res = computeProgressStats(subEventCounters, simulation, initialTargetFinish, partition, null);
              return res;
            }
          case (SimulationEventDetail.Tags.Revision):
            {
              var revisions = ((SimulationEventDetail.Revision)(matchValue)).Item;
              return new TargetFinishStats(initialTargetFinish, 0, revisions.extraImpactUp, 0, revisions.extraImpactDown, detail.delta, 0, 0);
            }
          default:
            {
              return new TargetFinishStats(initialTargetFinish, ((detail.delta >= 0)
          ? detail.delta : 0), (int)0, Math.Abs(((detail.delta >= 0)
          ? 0 : detail.delta)), (int)0, detail.delta, 0, 0);
            }
        }
      })).Invoke();
    }
    internal static TimelineSubEvent[] collectSubEvents<a>(ScheduleInputs<a> scheduleInputs,
      DiffSimulation simulation, SimulationEventPartition partition, Unit unitVar)
    {
      var @this = new Dictionary<ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator>();
      var activitiesA = new HashSet<int>();
      for (var eventIdx = partition.Start; eventIdx <= partition.Finish; eventIdx++)
      {
        var current = simulation.events.rawArrayUnsafe[eventIdx];
        var detail = current.detail;
        switch (detail.Tag)
        {
          case (SimulationEventDetail.Tags.StartJumps):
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
                if (!jump.isPartialDriver)
                {
                  accumulator.push = (accumulator.mutablePush + ((current.delta >= 0) ? current.delta : 0));
                  accumulator.pull = (accumulator.mutablePull - ((current.delta >= 0) ? 0 : current.delta));
                }
                PushPullType packedValue0;
                if (jump.isPartialDriver)
                {
                  if (current.delta >= 0)
                  {
                    packedValue0 = PushPullType.PartialPush;
                  }
                  else
                  {
                    packedValue0 = PushPullType.AntiPartialPush;
                  }
                }
                else if (current.delta >= 0)
                {
                  packedValue0 = PushPullType.Push;
                }
                else
                {
                  packedValue0 = PushPullType.AntiPush;
                }
                accumulator.sizableVariablesDuringTestInterval.Add(new ValueTuple<double, PushPullType>(current.effectiveStart, packedValue0));
              }
              break;
            }
          case (SimulationEventDetail.Tags.FinishJumps):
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
                  accumulator.push = (accumulator.mutablePush + ((current.delta >= 0) ? current.delta : 0));
                  accumulator.pull = (accumulator.mutablePull - ((current.delta >= 0) ? 0 : current.delta));
                }
                PushPullType packedValue1;
                if (jump.isPartialDriver)
                {
                  if (current.delta >= 0)
                  {
                    packedValue1 = PushPullType.PartialPush;
                  }
                  else
                  {
                    packedValue1 = PushPullType.AntiPartialPush;
                  }
                }
                else if (current.delta >= 0)
                {
                  packedValue1 = PushPullType.Push;
                }
                else
                {
                  packedValue1 = PushPullType.AntiPush;
                }
                accumulator.sizableVariablesDuringTestInterval.Add(new ValueTuple<double, PushPullType>(current.effectiveStart, packedValue1));
              }
              break;
            }
          case (SimulationEventDetail.Tags.EarlyActuals):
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
                accumulator.amount = (accumulator.mutableOverallAmount + jump.workingTimeDelta);
                if (jump.hasImpact)
                {
                  accumulator.push = (accumulator.mutablePush + ((current.delta >= 0) ? current.delta : 0));
                  accumulator.pull = (accumulator.mutablePull - ((current.delta >= 0) ? 0 : current.delta));
                }
                PushPullType packedValue2;
                if (jump.hasImpact)
                {
                  if ((current.delta > 0L))
                  {
                    packedValue2 = PushPullType.Push;
                  }
                  else if ((current.delta == 0L))
                  {
                    packedValue2 = PushPullType.AntiNeutral;
                  }
                  else
                  {
                    packedValue2 = PushPullType.AntiPush;
                  }
                }
                else if ((current.delta > 0L))
                {
                  packedValue2 = PushPullType.Neutral;
                }
                else
                {
                  packedValue2 = PushPullType.AntiNeutral;
                }
                accumulator.sizableVariablesDuringTestInterval.Add(new ValueTuple<double, PushPullType>(current.effectiveStart, packedValue2));
                if (jump.forcedStart)
                {
                  activitiesA.Add(jump.activityId);
                }
              }
              break;
            }
          case (SimulationEventDetail.Tags.Interval):
            {
              var intervals = ((SimulationEventDetail.Interval)(detail)).Item;
              var partitionL = partition.TestStart;
              var intervalL = Math.Max(partitionL, current.effectiveStart);
              var partitionR = partition.TestFinish;
              var intervalR = Math.Min(partitionR, current.testFinish);
              var duration = (intervalR - intervalL);
              var correct = ((Math.Sign(current.delta) * duration));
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
                accumulator.amount = (accumulator.mutableOverallAmount + duration);
                if (interval.criticality.Equals(Criticality.Critical))
                {
                  accumulator.push = (accumulator.mutablePush + ((correct >= 0) ? correct : 0));
                  accumulator.pull = (accumulator.mutablePull - ((correct >= 0) ? 0 : correct));
                }
                PushPullType packedValue4;
                if (interval.criticality.IsCritical)
                {
                  if (current.delta >= 0)
                  {
                    packedValue4 = PushPullType.Push;
                  }
                  else
                  {
                    packedValue4 = PushPullType.AntiPush;
                  }
                }
                else if (current.delta >= 0)
                {
                  packedValue4 = PushPullType.Neutral;
                }
                else
                {
                  packedValue4 = PushPullType.AntiNeutral;
                }
                if ((accumulator.intervalsDuringTestInterval.Count == 0))
                {
                  accumulator.intervalsDuringTestInterval.Add(new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(intervalL, intervalR), packedValue4));
                }
                else
                {
                  var matchValue_0 = accumulator.intervalsDuringTestInterval[(accumulator.intervalsDuringTestInterval.Count - 1)];
                  var lastPushPullType = matchValue_0.Item2;
                  var item = matchValue_0.Item1;
                  if (((item.Finish == intervalL) && (lastPushPullType == packedValue4)))
                  {
                    var lastIntervals = accumulator.intervalsDuringTestInterval;
                    var lastIdx = (accumulator.intervalsDuringTestInterval.Count - 1);
                    lastIntervals[lastIdx] = new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(item.Start, intervalR), packedValue4);
                  }
                  else
                  {
                    accumulator.intervalsDuringTestInterval.Add(new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval(intervalL, intervalR), packedValue4));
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
      var partitionL2 = (double)partition.TestStart;
      var span = (partition.TestFinish - partitionL2);
      var scale = ((span == 0.0) ? 0.0 : (1.0 / span));
      return
      SeqModule.ToArray(SeqModule.Map(
      FSharpFunc<KeyValuePair<ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator>, TimelineSubEvent>.FromConverter(
              delegate (KeyValuePair<ValueTuple<int, TimelineSubEventType>, TimelineSubEventAccumulator> matchValue_)
          {
            return new TimelineSubEvent(matchValue_.Key.Item1, matchValue_.Key.Item2,
            matchValue_.Value.amount,
            (new CoordinateInterval((partition.TestStart - partitionL2)*scale, (partition.TestFinish - partitionL2)*scale)),
            matchValue_.Value.push, matchValue_.Value.pull,
                (from interval in matchValue_.Value.intervalsDuringTestInterval
                 select new ValueTuple<CoordinateInterval, PushPullType>(new CoordinateInterval((interval.Item1.Start - partitionL2)*scale,
                (interval.Item1.Finish - partitionL2)*scale), interval.Item2)),
                (from variable in matchValue_.Value.sizableVariablesDuringTestInterval
                 select new ValueTuple<double, PushPullType>((variable.Item1 - partitionL2)*scale, variable.Item2)),
                (activitiesA.Contains(matchValue_.Key.Item1)));
          }), @this));
    }
    internal static double getHoursPerDay<a>(ScheduleInputs<a> scheduleInputs, int actId)
    {
      var calendars = scheduleInputs.calendars;
      var calendarIdx = scheduleInputs.activities.rawArrayUnsafe[actId].calendarIdx;
      return calendars.rawArrayUnsafe[calendarIdx].calendar.HoursPerDay;
    }
    [CompilationArgumentCounts(new int[]{ 1, 1, 1 })]
    public static TimelineSubEvent[] getSubEvents<a>(ScheduleInputs<a> scheduleInputs,
      DiffSimulation simulation, SimulationEventPartition partition)
    {
      var matchValue = simulation.events.rawArrayUnsafe[partition.Start];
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
