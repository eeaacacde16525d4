/*
 * Converts between real time and working time for calendars built from weekly standard shifts plus
 * dated exceptions, and supplies the helpers that fill minute-indexed lookup tables. The
 * day-walking methods share one pattern. Starting from a day, they take that day's shifts from the
 * first remaining exception when its Date equals the day, and otherwise from the standard shifts
 * for its weekday. They then move to the next day, dropping the consumed exception from the front
 * of the span. Callers must therefore pass exceptions sorted by date and sliced so none precede
 * the start day. The UncompressedCalendar readers index prebuilt arrays directly, and the vector
 * fill routines write runs of constant, rising or falling values into such arrays.
 */
using System;
using System.Linq;
using System.Numerics;

namespace Da
{

    public static partial class Calendars
    {
        /// <summary>
        /// Holds 0, 1, ..., Vector&lt;int&gt;.Count - 1, one entry per vector lane, so adding it to
        /// a broadcast start value gives a vector of consecutive values.
        /// </summary>
        private static readonly int[] increasingArrayValue = Enumerable.Range(0, Vector<int>.Count).ToArray();

        /// <summary>
        /// Vector form of increasingArrayValue. It is built once at type initialization and added
        /// to a broadcast starting value in fillIncreasingSubarray.
        /// </summary>
        private static readonly Vector<int> increasingVectorValue = new Vector<int>(increasingArrayValue);

        /// <summary>
        /// Holds 0, -1, ..., -(Vector&lt;int&gt;.Count - 1). With 8 lanes that is 0 down to -7, the
        /// per-lane offsets for a falling run.
        /// </summary>
        private static readonly int[] decreasingArrayValue = Enumerable.Range(0, Vector<int>.Count).Select(i => -i).ToArray();

        /// <summary>
        /// Vector form of decreasingArrayValue, used by fillDecreasingSubarray as the lane offsets
        /// below its starting value.
        /// </summary>
        private static readonly Vector<int> decreasingVectorValue = new Vector<int>(decreasingArrayValue);

        /// <summary>
        /// Hashes all eight buffers of a CompressedCalendar. It starts from zero and folds each
        /// buffer's hash in with shift-and-add mixing, so the result depends on the order of the
        /// folds, and reordering them changes every hash. The comparer decides how each
        /// ReadOnlyMemory is hashed.
        /// </summary>
        internal static int hashCompressedCalendar(System.Collections.IEqualityComparer comp, CompressedCalendar calendar, Microsoft.FSharp.Core.Unit unitVar)
        {
            var hashResult = 0;
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, calendar._shiftToNextStartOrFinishTemplates) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, calendar._shiftToNextStartOrFinishGapFinishes) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, calendar._shiftToNextStartOrFinishIndex) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, calendar._toRealTimeStartTemplates) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, calendar._toRealTimeStartCumulativeGaps) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, calendar._toRealTimeStartIndex) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<byte>>(comp, calendar._toWorkingTimeTemplates) + ((hashResult << 6) + (hashResult >> 2)));
            hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ReadOnlyMemory<int>>(comp, calendar._toWorkingTimeIndex) + ((hashResult << 6) + (hashResult >> 2)));
            return hashResult;
        }

        /// <summary>
        /// Reads the working-minute count for real minute input straight from the table. Nothing is
        /// extended here, so input must already lie inside the array or indexing throws.
        /// </summary>
        internal static int toWorkingTime(UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._toWorkingTime[input];
        }

        /// <summary>
        /// Returns the real minute at which working minute input starts, read from the table
        /// without any extension.
        /// </summary>
        internal static int toRealTimeStart(UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._toRealTimeStart[input];
        }

        /// <summary>
        /// Gives the real minute just after working minute input - 1 starts. Working minute 0 maps
        /// to 0 by definition; otherwise the result is one past the start of the previous working
        /// minute. With toRealTimeStart = [0, 1, 2, 5], input 4 gives 5 + 1 = 6.
        /// </summary>
        internal static int toRealTimeFinish(UncompressedCalendar uncompressedData, int input)
        {
            if (input == 0)
            {
                return 0;
            }
            else
            {
                return uncompressedData._toRealTimeStart[input - 1] + 1;
            }
        }

        /// <summary>
        /// Direct table read by real minute, with the same bounds rule as toWorkingTime.
        /// </summary>
        internal static int shiftToNextStartOrFinish(UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._shiftToNextStartOrFinish[input];
        }

        /// <summary>
        /// Direct table read by real minute; the value is whatever the table builder stored for
        /// that minute.
        /// </summary>
        internal static int getRealTimeDistanceToNextNonworkingPeriod(UncompressedCalendar uncompressedData, int input)
        {
            return uncompressedData._realTimeDistanceToNextNonworkingPeriod[input];
        }

        /// <summary>
        /// Negative minute counts move before baseDateTime, matching the offsets the other methods
        /// compute from the same base.
        /// </summary>
        public static DateTime minToDateTime(DateTime baseDateTime, int realTimeMin)
        {
            return baseDateTime.AddMinutes((double)realTimeMin);
        }

        /// <summary>
        /// The int cast truncates toward zero: 90.9 minutes gives 90, and a dt 30 seconds before
        /// the base gives 0 rather than -1.
        /// </summary>
        public static int dateTimeToMin(DateTime baseDateTime, DateTime dt)
        {
            var timeSpan = dt - baseDateTime;
            return (int)(timeSpan.TotalMinutes);
        }

        /// <summary>
        /// Returns the minute offset of the first shift start on the first day, from currDay on,
        /// that has any shift, measured from the point where currOffset was 0. Each empty day adds
        /// 1440 and, if an exception supplied that day, removes it from the span. With currOffset
        /// 0, an empty Saturday and Sunday and a Monday whose first shift starts at 480, the result
        /// is 2 * 1440 + 480 = 3360. The method returns only once it reaches a day with a shift.
        /// </summary>
        internal static int getNextWorkingMinOffset(Span<Primavera.CalendarException> remExceptions, Primavera.WorkShift[][] standardShifts, DateTime currDay, int currOffset)
        {
            while (true)
            {
                // Only the front exception can match, because the span is sorted and begins at or
                // after currDay.
                bool exnTargetsCurrDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                Primavera.WorkShift[] dayShifts = exnTargetsCurrDay ? remExceptions[0].Shifts : standardShifts[(int)(currDay.DayOfWeek)];
                if (dayShifts.Length > 0)
                {
                    // dayShifts[0] is taken as the earliest shift of the day, so shifts within a
                    // day are expected in start order.
                    return currOffset + dayShifts[0].StartMinute;
                }
                else
                {
                    // The exception is dropped only when it supplied this day, which keeps the
                    // front of the span aligned with the following day.
                    Span<Primavera.CalendarException> nextRemExns = exnTargetsCurrDay ? remExceptions.Slice(1) : remExceptions;
                    Primavera.WorkShift[][] nextShifts = standardShifts;
                    DateTime nextDay = currDay.AddDays(1.0);
                    int nextOffset = currOffset + 1440;
                    currOffset = nextOffset;
                    currDay = nextDay;
                    standardShifts = nextShifts;
                    remExceptions = nextRemExns;
                    continue;
                }
            }
        }

        /// <summary>
        /// Finds the offset at which the next nonworking period begins, for calendars whose
        /// standard week is not all 24-hour days. inNonworkingPeriod says whether the minute before
        /// currDay was nonworking. When it is, the nonworking time already under way is passed over
        /// and the result is the start of the following period. A single shift ending at 1440
        /// carries working time across midnight, so the walk moves to the next day with the flag
        /// cleared.
        /// </summary>
        internal static int getNextNonworkingPeriodOffsetIfNot24HrCal(Span<Primavera.CalendarException> remExceptions, Primavera.WorkShift[][] standardShifts, DateTime currDay, int currOffset, bool inNonworkingPeriod)
        {
            while (true)
            {
                bool exnTargetsCurrDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                Primavera.WorkShift[] dayShifts = exnTargetsCurrDay ? remExceptions[0].Shifts : standardShifts[(int)(currDay.DayOfWeek)];
                // On an empty day, an ongoing nonworking period simply grows by a day. If the
                // previous minute was working, this day's midnight opens a new nonworking period.
                if (dayShifts.Length == 0)
                {
                    if (inNonworkingPeriod)
                    {
                        Span<Primavera.CalendarException> nextRemExns = exnTargetsCurrDay ? remExceptions.Slice(1) : remExceptions;
                        Primavera.WorkShift[][] nextShifts = standardShifts;
                        DateTime nextDay = currDay.AddDays(1.0);
                        int nextOffset = currOffset + 1440;
                        bool nextInNonPeriod = true;
                        currOffset = nextOffset;
                        currDay = nextDay;
                        standardShifts = nextShifts;
                        remExceptions = nextRemExns;
                        inNonworkingPeriod = nextInNonPeriod;
                        continue;
                    }
                    else
                    {
                        return currOffset;
                    }
                }
                else if (dayShifts.Length == 1)
                {
                    // Here working time runs up to the shift's finish. Either the ongoing
                    // nonworking period ends when the shift starts, or the shift starts at
                    // midnight and continues the previous day's work. Nonworking time then begins
                    // at the finish unless the shift reaches midnight.
                    if (inNonworkingPeriod || dayShifts[0].StartMinute <= 0)
                    {
                        if (dayShifts[0].FinishMinute < 1440)
                        {
                            return currOffset + dayShifts[0].FinishMinute;
                        }
                        else
                        {
                            Span<Primavera.CalendarException> nextRemExns = exnTargetsCurrDay ? remExceptions.Slice(1) : remExceptions;
                            Primavera.WorkShift[][] nextShifts = standardShifts;
                            DateTime nextDay = currDay.AddDays(1.0);
                            int nextOffset = currOffset + 1440;
                            bool nextInNonPeriod = false;
                            currOffset = nextOffset;
                            currDay = nextDay;
                            standardShifts = nextShifts;
                            remExceptions = nextRemExns;
                            inNonworkingPeriod = nextInNonPeriod;
                            continue;
                        }
                    }
                    else
                    {
                        // The previous day ended in working time and this day opens with a gap, so
                        // midnight starts the next nonworking period.
                        return currOffset;
                    }
                }
                else
                {
                    // With two or more shifts, the end of the first shift is treated as the start
                    // of a gap. Shifts [480,720] and [780,1020] give currOffset + 720 when
                    // inNonworkingPeriod is true. When it is false they give currOffset, because
                    // 480 > 0 leaves a gap from midnight.
                    if (inNonworkingPeriod)
                    {
                        return currOffset + dayShifts[0].FinishMinute;
                    }
                    else
                    {
                        if (dayShifts[0].StartMinute > 0)
                        {
                            return currOffset;
                        }
                        else
                        {
                            return currOffset + dayShifts[0].FinishMinute;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the minutes from currDay to the start of the next nonworking period, or
        /// int.MaxValue when none is found. If any weekday is not a single 1440-minute shift, the
        /// day-by-day walk is used. Otherwise the standard week has no nonworking time, so only
        /// exceptions can create it, and they are scanned directly instead of walking days that
        /// cannot contribute.
        /// </summary>
        internal static int getNextNonworkingPeriodOffset(Span<Primavera.CalendarException> remExceptions, Primavera.WorkShift[][] standardShifts, DateTime currDay, bool prevMinWasNonworking)
        {
            if (Microsoft.FSharp.Collections.ArrayModule.Exists(IsNot24HrShift.Instance, standardShifts))
            {
                return getNextNonworkingPeriodOffsetIfNot24HrCal(remExceptions, standardShifts, currDay, 0, prevMinWasNonworking);
            }
            else
            {
                var res = Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
                // The current nonworking period runs into the exceptions only when the previous
                // minute was nonworking and the first exception falls on currDay. If currDay is a
                // standard 24-hour day, that period already ended at its midnight.
                bool subIntervalIsStartAdjacent = prevMinWasNonworking && remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                // The scan stops at the first hit; because exceptions are in date order, that hit
                // is the nearest.
                for (int exnOffset = 0; exnOffset < remExceptions.Length && res.IsNone; exnOffset++)
                {
                    Primavera.CalendarException currExn = remExceptions[exnOffset];
                    Primavera.WorkShift[] dayShifts = currExn.Shifts;
                    if (dayShifts.Length == 0)
                    {
                        // An empty exception day that extends the ongoing period is skipped.
                        // Otherwise its midnight opens a new period: an empty exception two days
                        // after currDay gives 2880.
                        if (!subIntervalIsStartAdjacent)
                        {
                            var timeSpan = currExn.Date - currDay;
                            res = Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome((int)(timeSpan.TotalMinutes));
                        }
                    }
                    else if (dayShifts.Length == 1)
                    {
                        // A single shift that starts at midnight, or follows a period still under
                        // way, ends working time at its finish. A shift reaching 1440 leaves no
                        // nonworking time that day, so res stays unset and the scan continues.
                        if (subIntervalIsStartAdjacent || dayShifts[0].StartMinute <= 0)
                        {
                            if (dayShifts[0].FinishMinute < 1440)
                            {
                                var timeSpan = currExn.Date - currDay;
                                res = Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome((int)(timeSpan.TotalMinutes) + dayShifts[0].FinishMinute);
                            }
                        }
                        else
                        {
                            // The shift begins after midnight and the day before was working, so
                            // the gap starting at the exception's midnight is the next nonworking
                            // period.
                            var timeSpan = currExn.Date - currDay;
                            res = Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome((int)(timeSpan.TotalMinutes));
                        }
                    }
                    else
                    {
                        if (subIntervalIsStartAdjacent || dayShifts[0].StartMinute <= 0)
                        {
                            var timeSpan = currExn.Date - currDay;
                            res = Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome((int)(timeSpan.TotalMinutes) + dayShifts[0].FinishMinute);
                        }
                        else
                        {
                            var timeSpan = currExn.Date - currDay;
                            res = Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome((int)(timeSpan.TotalMinutes));
                        }
                    }
                    // Adjacency survives only across a run of empty exception days on consecutive
                    // dates. Any working day in between ends the period that was already under
                    // way.
                    subIntervalIsStartAdjacent = subIntervalIsStartAdjacent && dayShifts.Length == 0 && exnOffset < remExceptions.Length - 1 && remExceptions[exnOffset + 1].Date == currExn.Date.AddDays(1.0);
                }
                // int.MaxValue signals that no nonworking period exists among the remaining
                // exceptions.
                return UtilFs.ValueOption.getOrElse<int>(int.MaxValue, res);
            }
        }

        /// <summary>
        /// Works like getNextNonworkingPeriodOffset but starts partway through a day, so the result
        /// counts minutes from currDateTime itself. On the current day, the first shift that
        /// finishes after the current minute ends working time at its finish. If no shift does, the
        /// search resumes at the next midnight and its offset is re-based onto the current minute.
        /// </summary>
        internal static int getNextNonworkingPeriodOffsetPartial(Span<Primavera.CalendarException> remExceptions, Primavera.WorkShift[][] standardShifts, DateTime currDateTime, bool prevMinWasNonworking)
        {
            var currDay = currDateTime.Date;
            bool exnTargetsCurrDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
            Primavera.WorkShift[] dayShifts = exnTargetsCurrDay ? remExceptions[0].Shifts : standardShifts[(int)(currDay.DayOfWeek)];
            Span<Primavera.CalendarException> nextRemExns = exnTargetsCurrDay ? remExceptions.Slice(1) : remExceptions;
            var timeSpan = currDateTime - currDay;
            // Minutes since midnight, truncated: 10:00:30 gives 600.
            int minOfCurrDay = (int)(timeSpan.TotalMinutes);
            if (dayShifts.Length == 0)
            {
                // An empty day is nonworking from now to midnight, so the search from the next
                // midnight is told the previous minute was nonworking.
                return offsetFromNextMidnight(getNextNonworkingPeriodOffset(nextRemExns, standardShifts, currDay.AddDays(1.0), true), minOfCurrDay);
            }
            else
            {
                // With shifts [480,720] and [780,1020] at minute 600, the first shift finishing
                // after 600 is [480,720], giving 720 - 600 = 120. At minute 740 it is [780,1020],
                // giving 280, because the gap already under way is passed over.
                var opt_ = Microsoft.FSharp.Collections.ArrayModule.TryFind((Microsoft.FSharp.Core.FSharpFunc<Primavera.WorkShift, bool>)(new ShiftFinishesAfter(minOfCurrDay)), dayShifts);
                if (opt_ == null)
                {
                    // No shift finishes after the current minute, so the rest of the day is
                    // nonworking unless the last shift reaches 1440, and that decides the flag for
                    // the next day. At minute 1100 with a last finish of 1020, a next-day offset
                    // of 480 becomes 480 + 340 = 820.
                    return offsetFromNextMidnight(getNextNonworkingPeriodOffset(nextRemExns, standardShifts, currDay.AddDays(1.0), dayShifts[dayShifts.Length - 1].FinishMinute < 1440), minOfCurrDay);
                }
                else
                {
                    var opt = opt_;
                    Primavera.WorkShift shifts_ = opt.Value;
                    return shifts_.FinishMinute - minOfCurrDay;
                }
            }
        }

        // An offset measured from the next midnight, re-measured from minute minOfCurrDay of the current day.
        private static int offsetFromNextMidnight(int offset, int minOfCurrDay)
        {
            // int.MaxValue passes through unchanged, so "none found" is not turned into an
            // overflowing sum.
            return offset == int.MaxValue ? int.MaxValue : offset + (1440 - minOfCurrDay);
        }

        /// <summary>
        /// Returns the real DateTime at which working minute remMinutes, counted from zero, begins,
        /// walking shifts forward from currDay. Each shift's length is subtracted from the
        /// remaining count, and the first time the count goes negative the target lies inside that
        /// shift, at its finish plus the negative remainder. For a shift [480,720] and remMinutes
        /// 100, acc becomes 100 - 240 = -140, and the result is currDay plus 720 - 140 = 580
        /// minutes, 100 minutes into the shift.
        /// </summary>
        internal static DateTime getStartForwardInternal(Span<Primavera.CalendarException> remExceptions, Primavera.WorkShift[][] standardShifts, DateTime currDay, int remMinutes)
        {
            while (true)
            {
                bool exnTargetsCurrDay = remExceptions.Length > 0 && remExceptions[0].Date == currDay;
                Primavera.WorkShift[] dayShifts = exnTargetsCurrDay ? remExceptions[0].Shifts : standardShifts[(int)(currDay.DayOfWeek)];
                int acc = remMinutes;
                int probe = 0;
                while (acc >= 0 && probe < dayShifts.Length)
                {
                    int accPrev = acc;
                    Primavera.WorkShift shift = dayShifts[probe];
                    acc = accPrev - (shift.FinishMinute - shift.StartMinute);
                    probe = probe + 1;
                }
                // The test is strictly below zero. With remMinutes 240 on a one-shift day of 240
                // minutes, acc ends at 0, so the walk continues and lands on the start of the next
                // day's first shift rather than the end of this one.
                if (acc < 0)
                {
                    return currDay.AddMinutes((double)(dayShifts[probe - 1].FinishMinute + acc));
                }
                else
                {
                    Span<Primavera.CalendarException> nextRemExns = exnTargetsCurrDay ? remExceptions.Slice(1) : remExceptions;
                    Primavera.WorkShift[][] nextShifts = standardShifts;
                    DateTime nextDay = currDay.AddDays(1.0);
                    remMinutes = acc;
                    currDay = nextDay;
                    standardShifts = nextShifts;
                    remExceptions = nextRemExns;
                    continue;
                }
            }
        }

        /// <summary>
        /// Finds the first exception dated on or after day, slices the exception array from there,
        /// and runs the forward walk; with no such exception, only standard shifts are used.
        /// Exceptions match by exact equality with day advanced in whole days, so an exception
        /// applies only when its Date has the same time of day as day.
        /// </summary>
        public static DateTime getStartForward(Primavera.Calendar calendar, DateTime day, int numMinutes)
        {
            var exnIdx_ = Microsoft.FSharp.Collections.ArrayModule.TryFindIndex((Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>)(new ExceptionOnOrAfterDay(day)), calendar.Exceptions);
            Span<Primavera.CalendarException> nextExns =
                exnIdx_ == null
                ? Span<Primavera.CalendarException>.Empty
                : new Span<Primavera.CalendarException>(calendar.Exceptions).Slice(exnIdx_.Value);
            return Calendars.getStartForwardInternal(nextExns, calendar.StandardShifts, day, numMinutes);
        }

        /// <summary>
        /// Lists the work shifts of every day from firstDay to lastDay inclusive, with start and
        /// finish re-measured in minutes from firstDay; a Tuesday shift [480,1020] in an interval
        /// starting Monday becomes [1920,2460]. The output also carries the day count and the index
        /// of the exception after the last one used, or int.MaxValue if none fell on or after
        /// firstDay.
        /// </summary>
        public static GetCalendarIntervalShiftsOutput getCalendarIntervalShifts(Primavera.Calendar calendar, DateTime firstDay, DateTime lastDay)
        {
            const int maxNumWorkshiftsPerDay = 2;
            // Capacity assumes two shifts per day; days with more still fit because the list
            // grows.
            System.Collections.Generic.List<Primavera.WorkShift> shifts = new System.Collections.Generic.List<Primavera.WorkShift>(maxNumWorkshiftsPerDay * (int)((lastDay - firstDay).TotalDays));
            var exns = calendar.Exceptions;
            var stdShifts = calendar.StandardShifts;
            var nextExnIdxOpt = Microsoft.FSharp.Collections.ArrayModule.TryFindIndex((Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>)(new ExceptionOnOrAfterFirstDay(firstDay)), exns);
            int nextExnIdx_ = nextExnIdxOpt == null ? int.MaxValue : nextExnIdxOpt.Value;
            // Exception positions are held as day numbers from firstDay, so each day needs only an
            // integer compare; int.MaxValue means no exceptions remain.
            int nextExnDay = nextExnIdx_ < exns.Length ? (int)((exns[nextExnIdx_].Date - firstDay).TotalDays) : int.MaxValue;
            int dayOffset = 0;
            // The count is inclusive: Monday to Wednesday gives 1 + 2 = 3 days.
            int numDaysInInterval = 1 + (int)((lastDay - firstDay).TotalDays);
            int currDay = 0;
            while (currDay < numDaysInInterval)
            {
                Primavera.WorkShift[] dayShifts = (currDay == nextExnDay ? exns[nextExnIdx_].Shifts : stdShifts[(int)firstDay.AddDays((double)currDay).DayOfWeek]);
                for (var i = 0; i < dayShifts.Length; i++)
                {
                    var shift = dayShifts[i];
                    shifts.Add(new Primavera.WorkShift(dayOffset + shift.StartMinute, dayOffset + shift.FinishMinute));
                }
                dayOffset += 1440;
                // Once an exception is used, the next one's day number is computed. Exceptions are
                // consumed in array order, so they must be sorted by date.
                if (currDay == nextExnDay)
                {
                    nextExnIdx_ = nextExnIdx_ + 1;
                    nextExnDay = nextExnIdx_ < exns.Length ? (int)((exns[nextExnIdx_].Date - firstDay).TotalDays) : int.MaxValue;
                }
                currDay++;
            }
            return new GetCalendarIntervalShiftsOutput(shifts, numDaysInInterval, nextExnIdx_);
        }

        /// <summary>
        /// Writes value into array[start] through array[start + length - 1], whole vectors first
        /// and then one element at a time. With 8 lanes and length 20, two vector stores fill 16
        /// slots and the scalar loop fills the last 4; length 0 writes nothing.
        /// </summary>
        public static void fillSubarray(int[] array, int start, int length, int value)
        {
            var count = Vector<int>.Count;
            var vec = new Vector<int>(value);
            var i = start;
            // The bound start + length - count guarantees each CopyTo has count slots left inside
            // the range, so no store runs past start + length.
            while (i <= start + length - count)
            {
                vec.CopyTo(array, i);
                i += count;
            }
            while (i < start + length)
            {
                array[i] = value;
                i++;
            }
        }

        public static Vector<int> increasingVector
        {
            get { return increasingVectorValue; }
        }

        internal static int[] increasingArray
        {
            get { return increasingArrayValue; }
        }

        public static Vector<int> decreasingVector
        {
            get { return decreasingVectorValue; }
        }

        internal static int[] decreasingArray
        {
            get { return decreasingArrayValue; }
        }

        /// <summary>
        /// Sets array[start + k] to startingValue + k for every k below length. The first vector is
        /// startingValue plus lane offsets 0 to count - 1, and each later vector adds count to
        /// every lane. The tail computes each value from its distance to start, so both loops
        /// agree. With 4 lanes, start 10, startingValue 100 and length 6, indices 10 to 13 get 100
        /// to 103 and the tail writes 104 and 105.
        /// </summary>
        public static void fillIncreasingSubarray(int[] array, int start, int length, int startingValue)
        {
            var count = Vector<int>.Count;
            var increaseBy = new Vector<int>(Vector<int>.Count);
            var vec = new Vector<int>(startingValue) + increasingVector;
            var i = start;
            while (i <= start + length - count)
            {
                vec.CopyTo(array, i);
                vec += increaseBy;
                i += count;
            }
            while (i < start + length)
            {
                array[i] = startingValue + (i - start);
                i++;
            }
        }

        /// <summary>
        /// Mirrors fillIncreasingSubarray but writes startingValue - k. Lanes start at
        /// startingValue plus 0, -1 and so on, and each vector step subtracts count. startingValue
        /// 50 with 4 lanes gives 50, 49, 48, 47, then 46 onward.
        /// </summary>
        public static void fillDecreasingSubarray(int[] array, int start, int length, int startingValue)
        {
            var count = Vector<int>.Count;
            var increaseBy = new Vector<int>(-1 * Vector<int>.Count);
            var vec = new Vector<int>(startingValue) + decreasingVector;
            var i = start;
            while (i <= start + length - count)
            {
                vec.CopyTo(array, i);
                vec += increaseBy;
                i += count;
            }
            while (i < start + length)
            {
                array[i] = startingValue - (i - start);
                i++;
            }
        }

        /// <summary>
        /// Grows the tables behind format so they reach requestedMaxRealTimeMinute. Uncompressed
        /// tables are extended by extendUncompressed and wrapped in a new Uncompressed case. A
        /// format that is neither uncompressed nor compressed comes back as NoNonworkingTime, which
        /// has no tables to grow.
        /// </summary>
        internal static ProcessedFormat extend(Primavera.Calendar calendar, int requestedMaxRealTimeMinute, DateTime baseDateTime, ProcessedFormat format)
        {
            var formatCase = format;
            if (formatCase is ProcessedFormat.Uncompressed)
            {
                var data = ((ProcessedFormat.Uncompressed)format).item;
                var uncompressed = extendUncompressed(calendar, requestedMaxRealTimeMinute, baseDateTime, data);
                return ProcessedFormat.NewUncompressed(uncompressed);
            }
            else if (formatCase is ProcessedFormat.Compressed)
            {
                throw new System.Exception("not implemented");
            }
            else
            {
                return ProcessedFormat.NoNonworkingTime;
            }
        }

        /// <summary>
        /// Predicate for ArrayModule.Exists over the weekday arrays. It is true for any day that is
        /// not exactly one shift of 1440 minutes, so an empty day or [0,720] counts and [0,1440]
        /// does not. The single Instance is shared because the class holds no state.
        /// </summary>
        [Serializable]
        internal sealed class IsNot24HrShift : Microsoft.FSharp.Core.FSharpFunc<Primavera.WorkShift[], bool>
        {
            internal IsNot24HrShift()
            {
            }

            public override bool Invoke(Primavera.WorkShift[] dayShifts)
            {
                return !(dayShifts.Length == 1 && dayShifts[0].FinishMinute - dayShifts[0].StartMinute == 1440);
            }

            internal static readonly IsNot24HrShift Instance = new IsNot24HrShift();
        }

        /// <summary>
        /// Predicate for TryFind: the first shift whose finish lies after minOfCurrDay is the one
        /// still running or next to start. A finish equal to the current minute counts as already
        /// over.
        /// </summary>
        [Serializable]
        internal sealed class ShiftFinishesAfter : Microsoft.FSharp.Core.FSharpFunc<Primavera.WorkShift, bool>
        {
            public int minOfCurrDay;

            internal ShiftFinishesAfter(int minOfCurrDay)
            {
                this.minOfCurrDay = minOfCurrDay;
            }

            public override bool Invoke(Primavera.WorkShift shift)
            {
                return shift.FinishMinute > this.minOfCurrDay;
            }
        }

        /// <summary>
        /// Keeps exceptions dated at or after day, comparing full DateTime values including the
        /// time of day.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionOnOrAfterDay : Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>
        {
            public DateTime day;

            internal ExceptionOnOrAfterDay(DateTime day)
            {
                this.day = day;
            }

            public override bool Invoke(Primavera.CalendarException exn)
            {
                return exn.Date >= this.day;
            }
        }

        [Serializable]
        internal sealed class ExceptionOnOrAfterFirstDay : Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>
        {
            public DateTime firstDay;

            internal ExceptionOnOrAfterFirstDay(DateTime firstDay)
            {
                this.firstDay = firstDay;
            }

            public override bool Invoke(Primavera.CalendarException exn)
            {
                return exn.Date >= this.firstDay;
            }
        }

        /// <summary>
        /// Same test as ExceptionOnOrAfterDay but against the date part of inputDateTime, so an
        /// exception on the input's own day matches even when the input falls mid-day.
        /// </summary>
        [Serializable]
        internal sealed class ExceptionOnOrAfterDate : Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>
        {
            public DateTime inputDateTime;

            internal ExceptionOnOrAfterDate(DateTime inputDateTime)
            {
                this.inputDateTime = inputDateTime;
            }

            public override bool Invoke(Primavera.CalendarException exn)
            {
                return exn.Date >= this.inputDateTime.Date;
            }
        }
    }
}
