using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace Da
{
    public static partial class Calendars
    {
        internal static bool equalsCompressedCalendarWithComparer(CompressedCalendar @this, CompressedCalendar obj, System.Collections.IEqualityComparer comp, Unit unitVar)
        {
            return GenericEqualityWithComparerIntrinsic(comp, @this._toWorkingTimeIndex, obj._toWorkingTimeIndex)
                && GenericEqualityWithComparerIntrinsic(comp, @this._toWorkingTimeTemplates, obj._toWorkingTimeTemplates)
                && GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartIndex, obj._toRealTimeStartIndex)
                && GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartCumulativeGaps, obj._toRealTimeStartCumulativeGaps)
                && GenericEqualityWithComparerIntrinsic(comp, @this._toRealTimeStartTemplates, obj._toRealTimeStartTemplates)
                && GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishIndex, obj._shiftToNextStartOrFinishIndex)
                && GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishGapFinishes, obj._shiftToNextStartOrFinishGapFinishes)
                && GenericEqualityWithComparerIntrinsic(comp, @this._shiftToNextStartOrFinishTemplates, obj._shiftToNextStartOrFinishTemplates);
        }

        private static readonly UncompressedCalendar emptyUncompressed = new UncompressedCalendar(new int[0], new int[0], new int[0], new int[0]);

        private static int clampToInt(long value) => value > int.MaxValue ? int.MaxValue : (int)value;

        /// <summary>
        /// Extends the four per-minute arrays of a calendar up to (at least) real minute
        /// requestedMaxRealTimeMinute after baseDateTime, always to a midnight, keeping the old prefix:
        /// toWorkingTime[t] = working minutes in [0, t); toRealTimeStart[w] = real minute at which working
        /// minute w starts; shiftToNextStartOrFinish[t] = t on a working minute, else the real minute at which
        /// the next working period starts; realTimeDistanceToNextNonworkingPeriod[t] = minutes from t to the
        /// next non-working minute on a working minute (int.MaxValue when none comes), else 0.
        /// </summary>
        internal static UncompressedCalendar extendUncompressed(Primavera.Calendar calendar, int requestedMaxRealTimeMinute, DateTime baseDateTime, UncompressedCalendar old)
        {
            int oldLength = old._toWorkingTime.Length;
            if (requestedMaxRealTimeMinute < oldLength)
            {
                return old;
            }
            int oldWorking = old._toRealTimeStart.Length;
            DateTime firstDay = baseDateTime.AddMinutes(oldLength).Date;
            DateTime lastDay = baseDateTime.AddMinutes(requestedMaxRealTimeMinute).Date;
            // Real minute of firstDay's midnight (negative on the first extension when the base is not a midnight).
            int firstDayOffset = (int)Math.Floor((firstDay - baseDateTime).TotalMinutes);
            int length = (int)Math.Round((lastDay.AddDays(1.0) - baseDateTime).TotalMinutes);

            GetCalendarIntervalShiftsOutput intervalShifts = getCalendarIntervalShifts(calendar, firstDay, lastDay);
            // Working runs in real minutes within [oldLength, length), adjacent shifts merged.
            var runs = new List<(int start, int finish)>(intervalShifts.shifts.Count);
            int newWorking = 0;
            for (int i = 0; i < intervalShifts.shifts.Count; i++)
            {
                Primavera.WorkShift shift = intervalShifts.shifts[i];
                int start = Math.Max(oldLength, firstDayOffset + shift.StartMinute);
                int finish = Math.Min(length, firstDayOffset + shift.FinishMinute);
                if (finish <= start)
                {
                    continue;
                }
                if (runs.Count > 0 && runs[runs.Count - 1].finish >= start)
                {
                    var last = runs[runs.Count - 1];
                    newWorking += Math.Max(0, finish - last.finish);
                    runs[runs.Count - 1] = (last.start, Math.Max(last.finish, finish));
                }
                else
                {
                    newWorking += finish - start;
                    runs.Add((start, finish));
                }
            }

            // What lies beyond the new domain: where the next non-working period starts if the domain ends
            // working, and where the next working period starts if it ends non-working.
            DateTime nextDay = lastDay.AddDays(1.0);
            Primavera.CalendarException[] exns = calendar.Exceptions;
            var nextExnIdx = Microsoft.FSharp.Collections.ArrayModule.TryFindIndex(new ExceptionOnOrAfterDay(nextDay), exns);
            Span<Primavera.CalendarException> remExns =
                nextExnIdx == null
                ? Span<Primavera.CalendarException>.Empty
                : new Span<Primavera.CalendarException>(exns).Slice(nextExnIdx.Value);
            bool endsWorking = runs.Count > 0 && runs[runs.Count - 1].finish == length;
            int nextNonworkingAfterDomain = endsWorking ? getNextNonworkingPeriodOffset(remExns, calendar.StandardShifts, nextDay, false) : 0;
            int nextStartAfterDomain = endsWorking ? length : (hasWorkingTimeFrom(calendar, remExns) ? clampToInt((long)length + getNextWorkingMinOffset(remExns, calendar.StandardShifts, nextDay, 0)) : int.MaxValue);

            var toWorkingTimeArr = new int[length];
            var toRealTimeStartArr = new int[oldWorking + newWorking];
            var shiftArr = new int[length];
            var distanceArr = new int[length];
            Array.Copy(old._toWorkingTime, toWorkingTimeArr, oldLength);
            Array.Copy(old._toRealTimeStart, toRealTimeStartArr, oldWorking);
            Array.Copy(old._shiftToNextStartOrFinish, shiftArr, oldLength);
            Array.Copy(old._realTimeDistanceToNextNonworkingPeriod, distanceArr, oldLength);

            int t = oldLength;
            int w = oldWorking;
            for (int i = 0; i < runs.Count; i++)
            {
                var (start, finish) = runs[i];
                int gap = start - t;
                fillSubarray(toWorkingTimeArr, t, gap, w);
                fillSubarray(shiftArr, t, gap, start);
                fillSubarray(distanceArr, t, gap, 0);
                int len = finish - start;
                fillIncreasingSubarray(toWorkingTimeArr, start, len, w);
                fillIncreasingSubarray(toRealTimeStartArr, w, len, start);
                fillIncreasingSubarray(shiftArr, start, len, start);
                long runDistance = finish < length ? len
                    : (nextNonworkingAfterDomain == int.MaxValue ? int.MaxValue : (long)len + nextNonworkingAfterDomain);
                fillDecreasingSubarray(distanceArr, start, len, clampToInt(runDistance));
                w += len;
                t = finish;
            }
            fillSubarray(toWorkingTimeArr, t, length - t, w);
            fillSubarray(shiftArr, t, length - t, nextStartAfterDomain);
            fillSubarray(distanceArr, t, length - t, 0);
            return new UncompressedCalendar(toWorkingTimeArr, toRealTimeStartArr, shiftArr, distanceArr);
        }

        // Whether any working minute comes at all (getNextWorkingMinOffset searches until it finds one).
        private static bool hasWorkingTimeFrom(Primavera.Calendar calendar, Span<Primavera.CalendarException> remExns)
        {
            for (int d = 0; d < 7; d++)
            {
                if (calendar.StandardShifts[d].Length > 0) return true;
            }
            for (int i = 0; i < remExns.Length; i++)
            {
                if (remExns[i].Shifts.Length > 0) return true;
            }
            return false;
        }

        public partial class ProcessedCalendar
        {
            public ProcessedCalendar(int id, Primavera.Calendar calendar, int initialDomainMaxRealTime, DateTime baseDateTime)
            {
                this.id = id;
                this.calendar = calendar;
                this.baseDateTime = baseDateTime;
                this.buffers = extendUncompressed(calendar, Math.Max(0, initialDomainMaxRealTime), baseDateTime, emptyUncompressed);
            }
        }

        public partial class ProcessedCalendarCache
        {
            public ProcessedCalendarCache(DateTime baseDate)
            {
                this.baseDate = baseDate;
                this.cache = new System.Collections.Concurrent.ConcurrentDictionary<Primavera.Calendar, Lazy<ProcessedCalendar>>(new CalendarShiftsComparer(this));
                this.nextProcessedCalendarId = -1;
            }
        }

        internal sealed partial class CalendarShiftsComparer
        {
            internal CalendarShiftsComparer(ProcessedCalendarCache owner)
            {
                this.owner = owner;
            }
        }

        internal sealed partial class CreateProcessedCalendar
        {
            internal CreateProcessedCalendar(ProcessedCalendarCache owner, Primavera.Calendar calendar, int initialDomainMaxRealTime)
            {
                this.owner = owner;
                this.calendar = calendar;
                this.initialDomainMaxRealTime = initialDomainMaxRealTime;
            }
        }
    }
}
