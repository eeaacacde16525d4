using System;
using System.Linq;
using Primavera;
using UtilFs.Collections;
using Xunit;
using static Da.Calendars;
using static Da.Types;

namespace Da.Tests
{
    public class CalendarTests
    {
        // Monday to Friday 08:00-12:00 and 13:00-17:00; Monday 11 January 2021 is a holiday.
        private static readonly WorkShift[] day = { new WorkShift(8 * 60, 12 * 60), new WorkShift(13 * 60, 17 * 60) };
        private static readonly WorkShift[] none = new WorkShift[0];
        private static readonly Calendar calendar = new Calendar(
            "5d2s",
            new[] { none, day, day, day, day, day, none },
            new[] { new CalendarException(new DateTime(2021, 1, 11), none) },
            new TimeConversionFactors(8.0));

        // A Sunday noon, so the first day is partial; the initial domain covers one day and the queries
        // below extend it.
        private static readonly DateTime baseDate = new DateTime(2021, 1, 3, 12, 0, 0);

        private static ProcessedCalendar processed() => new ProcessedCalendarCache(baseDate).GetProcessedCalendar(calendar, 1440);

        private static int m(int month, int dayOfMonth, int hour, int minute = 0) =>
            dateTimeToMin(baseDate, new DateTime(2021, month, dayOfMonth, hour, minute, 0));

        [Fact]
        public void WorkingMinutesBetweenInstantsSkipWeekendAndHoliday()
        {
            var cal = processed();

            // Fri 8 Jan 10:00 → Tue 12 Jan 10:00: 120 + 240 on Friday, nothing on the weekend and the
            // Monday holiday, 120 on Tuesday.
            Assert.Equal(480, cal.GetWorkingMinutesBetween(m(1, 8, 10), m(1, 12, 10)));
            // Within one day across the lunch break.
            Assert.Equal(90, cal.GetWorkingMinutesBetween(m(1, 4, 11, 15), m(1, 4, 13, 45)));
            // Nothing on Sunday.
            Assert.Equal(0, cal.ToWorkingTime(m(1, 4, 8)));
        }

        [Fact]
        public void WorkingTimeConvertsToRealStartAndFinish()
        {
            var cal = processed();
            int week1 = cal.ToWorkingTime(m(1, 8, 17));
            Assert.Equal(5 * 480, week1);

            // The first working minute after the first week starts on Tuesday after the holiday, while
            // that much work finishes on Friday evening.
            Assert.Equal(m(1, 12, 8), cal.ToRealTimeStart(week1));
            Assert.Equal(m(1, 8, 17), cal.ToRealTimeFinish(week1));
            // A morning's work finishes at noon and the next minute starts after lunch.
            Assert.Equal(m(1, 4, 12), cal.ToRealTimeFinish(240));
            Assert.Equal(m(1, 4, 13), cal.ToRealTimeStart(240));
            Assert.Equal(0, cal.ToRealTimeFinish(0));
        }

        [Fact]
        public void NextWorkingStartAfterNonworkingInstant()
        {
            var cal = processed();

            Assert.Equal(m(1, 12, 8), cal.ShiftToNextStartOrFinish(m(1, 9, 10)));
            Assert.Equal(m(1, 8, 13), cal.ShiftToNextStartOrFinish(m(1, 8, 12, 30)));
            Assert.Equal(m(1, 8, 9), cal.ShiftToNextStartOrFinish(m(1, 8, 9)));
            Assert.Equal(m(1, 8, 12), cal.ShiftToPrevStartOrFinish(m(1, 8, 12, 30)));
            // An evening past the last working minute of the calendar's domain.
            Assert.Equal(m(1, 15, 17), processed().ShiftToPrevStartOrFinish(m(1, 15, 20)));
        }

        [Fact]
        public void DistanceToNextNonworkingPeriod()
        {
            var cal = processed();

            Assert.Equal(60, cal.GetRealTimeDistanceToNextNonworkingPeriod(m(1, 8, 16)));
            Assert.Equal(0, cal.GetRealTimeDistanceToNextNonworkingPeriod(m(1, 8, 12)));
            // Before the base date: from Saturday noon the next non-working period after the coming
            // run starts at Monday noon, measured from Saturday noon (not from the next midnight).
            Assert.Equal(48 * 60, cal.GetRealTimeDistanceToNextNonworkingPeriodForNegative(dateTimeToMin(baseDate, new DateTime(2021, 1, 2, 12, 0, 0))));
            // From Monday 9:00 (before base date, within the morning shift) to noon.
            var early = new ProcessedCalendarCache(new DateTime(2021, 1, 5)).GetProcessedCalendar(calendar, 1440);
            Assert.Equal(180, early.GetRealTimeDistanceToNextNonworkingPeriodForNegative(-15 * 60));
        }

        [Fact]
        public void EqualCalendarsShareOneProcessedCalendar()
        {
            var cache = new ProcessedCalendarCache(baseDate);
            var copy = new Calendar("other name", new[] { none, day, day, day, day, day, none },
                new[] { new CalendarException(new DateTime(2021, 1, 11), none) }, new TimeConversionFactors(8.0));
            var noHoliday = new Calendar("5d2s", new[] { none, day, day, day, day, day, none }, new CalendarException[0], new TimeConversionFactors(8.0));

            var a = cache.GetProcessedCalendar(calendar, 1440);
            Assert.Same(a, cache.GetProcessedCalendar(copy, 1440));
            Assert.NotEqual(a.Id, cache.GetProcessedCalendar(noHoliday, 1440).Id);
        }

        [Fact]
        public void ActivityFlagsAndPackedFieldsAreIndependent()
        {
            var act = new ActivityParameters(7, ActivityParameters.GetExistsHasSuspension(true, false), 0,
                ActivityParameters.GetPredsOffsetActivityType(-1, ActivityType.FinishMilestone), -1,
                ActivityParameters.GetActivityConstraint(ActivityConstraintType.FOOA, -30), 0, int.MaxValue, int.MaxValue);

            act.HasSuspension = true;
            Assert.True(act.Exists);
            act.Exists = false;
            Assert.True(act.HasSuspension);
            Assert.False(act.Active);

            Assert.Equal(-1, act.PredsOffset);
            act.ActivityType = ActivityType.StartMilestone;
            Assert.Equal(-1, act.PredsOffset);
            Assert.Equal(ActivityType.StartMilestone, act.ActivityType);

            Assert.Equal(ActivityConstraintType.FOOA, act.ConstraintType);
            Assert.Equal(-30, act.ConstraintDate);
            Assert.False(act.isStarted);
        }

        [Fact]
        public void RelationshipIsActiveWhenItExistsAndIsNotIgnored()
        {
            var rel = new RelationshipParameters(RelationshipParameters.GetExistsIgnoredHasLagIsFinalRelTypeId(true, false, true, true, RelationshipType.SF, 0x01FFFFFF), 3);
            Assert.True(rel.Active);
            Assert.Equal(RelationshipType.SF, rel.RelType);
            Assert.Equal(0x01FFFFFF, rel.Id);
            Assert.True(rel.IsFinal && rel.HasLag);

            rel.Ignored = true;
            Assert.False(rel.Active);
            Assert.True(rel.Exists);
            rel.RelType = RelationshipType.SS;
            Assert.Equal(0x01FFFFFF, rel.Id);
            Assert.True(rel.IsFinal);
        }

        [Fact]
        public void ActivityRelationshipRunsEndAtTheFinalOne()
        {
            static RelationshipParameters r(int id, bool isFinal, int related) =>
                new RelationshipParameters(RelationshipParameters.GetExistsIgnoredHasLagIsFinalRelTypeId(true, false, false, isFinal, RelationshipType.FS, id), related);

            // Activity 2 has predecessors 0 and 1 (relationships 0, 1); activity 0 has successor 2 via
            // relationship 0, activity 1 via relationship 1.
            var preds = new TypedIndexArray<RelationshipParameters>(new[] { r(0, false, 0), r(1, true, 1) });
            var succs = new[] { r(0, true, 2), r(1, true, 2) };
            var acts = new[]
            {
                new ActivityParameters(0, 128, 0, ActivityParameters.GetPredsOffsetActivityType(-1, ActivityType.TaskDependent), 0, 0, 60, int.MaxValue, int.MaxValue),
                new ActivityParameters(1, 128, 0, ActivityParameters.GetPredsOffsetActivityType(-1, ActivityType.TaskDependent), 1, 0, 60, int.MaxValue, int.MaxValue),
                new ActivityParameters(2, 128, 0, ActivityParameters.GetPredsOffsetActivityType(0, ActivityType.TaskDependent), -1, 0, 60, int.MaxValue, int.MaxValue),
            };
            var inputs = new ScheduleInputs<ProcessedCalendar>(0, new TypedIndexArray<ActivityParameters>(acts), null, null, null, null, null, null,
                preds, succs, null, null, null, 0, new[] { 0, 1, 2 }, null, 0, null);

            Assert.Equal(new[] { 0, 1 }, Helpers.getActivityPredecessorRelationships(inputs, acts[2]).ToArray().Select(x => x.relatedId));
            Assert.Equal(new[] { 2 }, Helpers.getActivitySuccessorRelationships(inputs, acts[0]).ToArray().Select(x => x.relatedId));
            Assert.Equal(0, Helpers.getActivityPredecessorRelationships(inputs, acts[0]).Length);
            Assert.Equal(0, Helpers.getActivitySuccessorRelationships(inputs, acts[2]).Length);
            Assert.Equal(2, Helpers.getSuccessorRelationshipWithId(inputs, acts[1], 1).relatedId);
        }
    }
}
