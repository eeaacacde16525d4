/*
 * The helpers TimelineAggregation's records and windows call: the field-by-field compare and
 * equality of the progress statistics, their conversion from minutes to days, and the slice of a
 * sorted run of intervals that overlaps a window.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class TimelineAggregation
    {
        static double[] progressStatsFields(ActivityProgressStats s) => new[]
        {
            s._criticalDelayDays, s._nearCriticalDelayDays, s._nonCriticalDelayDays, s._totalDelayDays, s._prematureStart,
            s._earlyFinish, s._delayImpactDays, s._accelImpactDays, s._netImpactDays
        };

        /// <summary>Compares the fields after the first (criticalDelayDays), in order.</summary>
        internal static int compareProgressStatsFields(ActivityProgressStats @this, ActivityProgressStats obj, Unit unitVar) =>
            compareProgressStatsFieldsWith(LanguagePrimitives.GenericComparer, @this, obj, null);

        internal static int compareProgressStatsFieldsWith(IComparer comp, ActivityProgressStats @this, ActivityProgressStats obj, Unit unitVar)
        {
            double[] x = progressStatsFields(@this), y = progressStatsFields(obj);
            for (int i = 1; i < x.Length; i++)
            {
                int c = x[i] < y[i] ? -1 : x[i] > y[i] ? 1 : x[i] == y[i] ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        /// <summary>All fields equal (PER: NaN differs from NaN).</summary>
        internal static bool equalsProgressStatsWith(ActivityProgressStats @this, ActivityProgressStats obj, Unit unitVar)
        {
            double[] x = progressStatsFields(@this), y = progressStatsFields(obj);
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i]) return false;
            }
            return true;
        }

        /// <summary>The fields after the first equal (ER: NaN equals NaN).</summary>
        internal static bool equalsProgressStatsFields(ActivityProgressStats @this, ActivityProgressStats obj, Unit unitVar)
        {
            double[] x = progressStatsFields(@this), y = progressStatsFields(obj);
            for (int i = 1; i < x.Length; i++)
            {
                if (!(x[i] == y[i] || (double.IsNaN(x[i]) && double.IsNaN(y[i])))) return false;
            }
            return true;
        }

        static int[] accumulatorFields(ActivityProgressStatsAccumulator a) => new[]
        {
            a._criticalDelay, a._nearCriticalDelay, a._nonCriticalDelay, a._ooss, a._earlyFinish, a._delayImpact, a._accelImpact
        };

        internal static int compareAccumulatorFields(ActivityProgressStatsAccumulator @this, ActivityProgressStatsAccumulator obj, Unit unitVar)
        {
            int[] x = accumulatorFields(@this), y = accumulatorFields(obj);
            for (int i = 0; i < x.Length; i++)
            {
                int c = x[i].CompareTo(y[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        internal static int compareAccumulatorFieldsWith(ActivityProgressStatsAccumulator @this, object obj, ActivityProgressStatsAccumulator other, Unit unitVar) =>
            other == null ? 1 : compareAccumulatorFields(@this, other, null);

        /// <summary>The accumulated minutes as days; the total delay is the three delays, the net impact delay plus acceleration.</summary>
        internal static ActivityProgressStats toProgressStats(ActivityProgressStatsAccumulator a)
        {
            double days(int minutes) => minutes / 1440.0;
            return new ActivityProgressStats(days(a._criticalDelay), days(a._nearCriticalDelay), days(a._nonCriticalDelay),
                days(a._criticalDelay + a._nearCriticalDelay + a._nonCriticalDelay), days(a._ooss), days(a._earlyFinish),
                days(a._delayImpact), days(a._accelImpact), days(a._delayImpact + a._accelImpact));
        }

        /// <summary>
        /// The items of a run sorted by start (and not overlapping each other) that overlap the
        /// window [windowStart, windowFinish]: the first whose finish is after the window start
        /// through the last whose start is before the window finish.
        /// </summary>
        internal static ReadOnlyMemory<T> getOverlappingSlice<a, b, T>(int windowStart, int windowFinish, FSharpFunc<T, int> startOf, FSharpFunc<T, int> finishOf, ReadOnlyMemory<T> source)
        {
            ReadOnlySpan<T> items = source.Span;
            int lo = 0, hi = items.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (finishOf.Invoke(items[mid]) <= windowStart) lo = mid + 1; else hi = mid;
            }
            int first = lo;
            hi = items.Length;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (startOf.Invoke(items[mid]) < windowFinish) lo = mid + 1; else hi = mid;
            }
            return source.Slice(first, lo - first);
        }

        /// <summary>The instants of a sorted run that fall in [windowStart, windowFinish].</summary>
        public static ReadOnlyMemory<Shared.ActivityTimelineInstant> windowActivityTimelineInstants(int windowStart, int windowFinish, ReadOnlyMemory<Shared.ActivityTimelineInstant> source)
        {
            ReadOnlySpan<Shared.ActivityTimelineInstant> items = source.Span;
            int first = 0;
            while (first < items.Length && items[first].instant < windowStart) first++;
            int last = first;
            while (last < items.Length && items[last].instant <= windowFinish) last++;
            return source.Slice(first, last - first);
        }
    }
}

namespace Da
{
    using System.Collections.Generic;
    using Da.Shared;

    public static partial class TimelineAggregation
    {
        static ActivityEventCriticality toActivityEventCriticality(Simulation.Criticality criticality) =>
            criticality.Tag == 1 ? ActivityEventCriticality.NearCritical
            : criticality.Tag == 2 ? ActivityEventCriticality.NonCritical
            : ActivityEventCriticality.Critical;

        static void addTo<T>(Dictionary<int, List<T>> byActivity, int activityId, T item)
        {
            if (!byActivity.TryGetValue(activityId, out List<T> list))
            {
                list = new List<T>();
                byActivity.Add(activityId, list);
            }
            list.Add(item);
        }

        /// <summary>
        /// A period's simulation per activity: the stretches it was delayed (postponed or
        /// stalled) with how critical it was, and the instants its start or finish jumped; with
        /// their counts.
        /// </summary>
        internal static (Dictionary<int, List<ActivityTimelineInterval>> intervals, Dictionary<int, List<ActivityTimelineInstant>> instants, int numIntervals, int numInstants) collectSimulationTimeline(Simulation.DiffSimulation simulation)
        {
            var intervals = new Dictionary<int, List<ActivityTimelineInterval>>();
            var instants = new Dictionary<int, List<ActivityTimelineInstant>>();
            int numIntervals = 0, numInstants = 0;
            foreach (Simulation.SimulationEvent simulationEvent in simulation.events.rawArrayUnsafe)
            {
                var jumpCriticality = simulationEvent.targetFinishDelta != 0 ? ActivityEventCriticality.Critical : ActivityEventCriticality.NonCritical;
                switch (simulationEvent.detail)
                {
                    case Simulation.SimulationEventDetail.StartJumps starts:
                        foreach (Simulation.StartJump jump in starts.item)
                        {
                            addTo(instants, jump.activityId, new ActivityTimelineInstant(simulationEvent.start, jumpCriticality));
                            numInstants++;
                        }
                        break;
                    case Simulation.SimulationEventDetail.FinishJumps finishes:
                        foreach (Simulation.FinishJump jump in finishes.item)
                        {
                            addTo(instants, jump.activityId, new ActivityTimelineInstant(simulationEvent.start, jumpCriticality));
                            numInstants++;
                        }
                        break;
                    case Simulation.SimulationEventDetail.EarlyActuals actuals:
                        foreach (Simulation.EarlyActual actual in actuals.item)
                        {
                            addTo(instants, actual.activityId, new ActivityTimelineInstant(simulationEvent.start, jumpCriticality));
                            numInstants++;
                        }
                        break;
                    case Simulation.SimulationEventDetail.Interval interval:
                        foreach (Simulation.ActivityInterval activityInterval in interval.item)
                        {
                            if (activityInterval.status == Simulation.IntervalStatus.Postponing || activityInterval.status == Simulation.IntervalStatus.Stalling)
                            {
                                addTo(intervals, activityInterval.activityId, new ActivityTimelineInterval(simulationEvent.start, simulationEvent.finish, toActivityEventCriticality(activityInterval.criticality)));
                                numIntervals++;
                            }
                        }
                        break;
                }
            }
            return (intervals, instants, numIntervals, numInstants);
        }
    }
}

namespace Da
{
    using System.Collections.Generic;
    using Da.Shared;

    public static partial class TimelineAggregation
    {
        /// <summary>
        /// The working stretches of a calendar over the simulated periods, each period on the
        /// calendar's version in the period's first snapshot: per day its exception's shifts, or
        /// else the day of the week's standard shifts (minutes from the base date).
        /// </summary>
        internal static ReadOnlyMemory<CalendarWorkingInterval> calendarWorkingIntervals(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> simulations, Types.UnifiedCalendar calendar)
        {
            DateTime baseDate = unifiedSchedule.cwt;
            var intervals = new List<CalendarWorkingInterval>();
            foreach (Simulation.DiffSimulation simulation in simulations.rawArrayUnsafe)
            {
                Types.UnifiedCalendarVersion version = simulation.diff.before.calendarVersion.rawArrayUnsafe[calendar.id];
                Primavera.Calendar primaveraCalendar = unifiedSchedule.cwv.processedCalendars.rawArrayUnsafe[version.processedId].calendar;
                var exceptions = new Dictionary<DateTime, Primavera.WorkShift[]>();
                foreach (Primavera.CalendarException exception in primaveraCalendar.Exceptions)
                {
                    exceptions[exception.Date.Date] = exception.Shifts;
                }
                int periodStart = simulation.diff.before.dataDate;
                int periodFinish = simulation.diff.after.dataDate;
                for (DateTime day = baseDate.AddMinutes(periodStart).Date; day < baseDate.AddMinutes(periodFinish); day = day.AddDays(1.0))
                {
                    int dayStart = (int)(day - baseDate).TotalMinutes;
                    Primavera.WorkShift[] shifts = exceptions.TryGetValue(day, out var exceptionShifts) ? exceptionShifts : primaveraCalendar.StandardShifts[(int)day.DayOfWeek];
                    foreach (Primavera.WorkShift shift in shifts)
                    {
                        int start = Math.Max(periodStart, dayStart + shift.StartMinute);
                        int finish = Math.Min(periodFinish, dayStart + shift.FinishMinute);
                        if (start >= finish) continue;
                        if (intervals.Count > 0 && intervals[intervals.Count - 1].finish >= start)
                        {
                            var last = intervals[intervals.Count - 1];
                            intervals[intervals.Count - 1] = new CalendarWorkingInterval(last.start, Math.Max(last.finish, finish));
                        }
                        else
                        {
                            intervals.Add(new CalendarWorkingInterval(start, finish));
                        }
                    }
                }
            }
            return new ReadOnlyMemory<CalendarWorkingInterval>(intervals.ToArray());
        }
    }
}
