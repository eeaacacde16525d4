using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;

namespace Da.Tests
{
    public class XerParserTests
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "Data", "Xer", "two_projects.xer");

        private static readonly XerParser.Options options = new XerParser.Options(false, XerParser.CalendarMode.FullCalendarData);

        private static ProjectInfo info(string projectId) =>
            XerParser.ParseProjectInfos(file).ResultValue.Single(p => p.ProjectId == projectId);

        private static DateTime d(int year, int month, int day, int hour = 0, int minute = 0) => new DateTime(year, month, day, hour, minute, 0);

        [Fact]
        public void ProjectInfosListEachProjectOfTheFile()
        {
            var result = XerParser.ParseProjectInfos(file);

            Assert.True(result.IsOk);
            var infos = result.ResultValue;
            Assert.Equal(new[] { "P1", "P2" }, infos.Select(p => p.ProjectId));
            Assert.Equal(new[] { "Plant Extension", "Warehouse" }, infos.Select(p => p.ProjectName));
            Assert.Equal(new[] { d(2024, 1, 8, 8), d(2024, 1, 9, 8) }, infos.Select(p => p.DataDate));
            Assert.Equal(d(2024, 1, 2, 8), infos[0].PlannedStart);
            Assert.Equal(FSharpValueOption<DateTime>.NewValueSome(d(2024, 2, 20, 17)), infos[0].CurrentFinish);
            Assert.True(infos[1].CurrentFinish.IsNone);
            Assert.All(infos, p => Assert.Equal(file, p.ContainingFile));
        }

        [Fact]
        public void MissingFileGivesFileNotFound()
        {
            string missing = Path.Combine(AppContext.BaseDirectory, "Data", "Xer", "missing.xer");

            var infos = XerParser.ParseProjectInfos(missing);
            Assert.True(infos.IsError);
            Assert.IsType<XerParser.ParseProjectInfosError.FileNotFound>(infos.ErrorValue);

            var placeholder = new ProjectInfo(missing, "P1", "Plant Extension", d(2024, 1, 8), d(2024, 1, 8), FSharpValueOption<DateTime>.ValueNone);
            var schedule = XerParser.ParseSchedule(CancellationToken.None, options, placeholder);
            Assert.IsType<XerParser.ParseScheduleError.FileNotFound>(schedule.ErrorValue);
        }

        [Fact]
        public void ScheduleCarriesTheFilesActivitiesRelationshipsCalendarsAndWbs()
        {
            var result = XerParser.ParseSchedule(CancellationToken.None, options, info("P1"));

            Assert.True(result.IsOk);
            var schedule = result.ResultValue.Schedule;
            var acts = schedule.Activities.rawArrayUnsafe;

            Assert.Equal(new[] { "A1000", "A1010", "A1020", "A1030", "A1040" }, acts.Select(a => a.Code));
            Assert.Equal("Design", acts[1].Name);
            Assert.Equal(new[] { ActivityType.StartMilestone, ActivityType.TaskDependent, ActivityType.TaskDependent, ActivityType.TaskDependent, ActivityType.FinishMilestone },
                acts.Select(a => a.ActivityType));
            Assert.Equal(FSharpValueOption<DateTime>.NewValueSome(d(2024, 1, 2, 8)), acts[1].ActualStart);
            Assert.True(acts[1].ActualFinish.IsNone && acts[2].ActualStart.IsNone);
            Assert.Equal(new[] { 0, 24 * 60, 40 * 60, 510, 0 }, acts.Select(a => a.RemainingDuration));

            // A start-on-or-after constraint with a finish-on-or-before secondary constraint.
            var constraint = Assert.IsType<ActivityConstraint.EarlyDate>(acts[2].Constraint);
            Assert.Equal(d(2024, 1, 15, 8), Assert.IsType<EarlyDateConstraint.StartOnOrAfter>(constraint.Item.Item1).Item);
            Assert.Equal(d(2024, 2, 1, 17), Assert.IsType<LateDateConstraint.FinishOnOrBefore>(constraint.Item.Item2.Value).Item);
            Assert.True(acts[3].Constraint.IsASAP);

            // Predecessors per successor, each type with its lag in minutes; the relationship
            // from the other project is counted, not kept.
            var rels = schedule.Predecessors.rawArrayUnsafe;
            Assert.Empty(rels[0]);
            Assert.Equal((0, RelationshipType.FS, 0), single(rels[1]));
            Assert.Equal((1, RelationshipType.FS, 480), single(rels[2]));
            Assert.Equal(new[] { (2, RelationshipType.SS, 960), (1, RelationshipType.SF, 120) },
                rels[3].Select(r => (r.PredActId, r.RelType, r.Lag)));
            Assert.Equal((3, RelationshipType.FF, -240), single(rels[4]));
            Assert.All(rels.SelectMany((rs, succ) => rs.Select(r => (r.SuccActId, succ))), p => Assert.Equal(p.succ, p.SuccActId));

            // The calendar: two shifts Monday to Friday, a holiday and a half-day exception.
            var calendar = Assert.Single(schedule.Calendars.rawArrayUnsafe);
            Assert.All(acts, a => Assert.Equal(0, a.CalendarId));
            Assert.Equal("Standard 5x8", calendar.Name);
            Assert.Equal(new[] { new WorkShift(480, 720), new WorkShift(780, 1020) }, calendar.StandardShifts[(int)DayOfWeek.Monday]);
            Assert.Empty(calendar.StandardShifts[(int)DayOfWeek.Saturday]);
            Assert.Empty(calendar.StandardShifts[(int)DayOfWeek.Sunday]);
            Assert.Equal(new[] { d(2024, 1, 1), d(2024, 1, 4) }, calendar.Exceptions.Select(e => e.Date));
            Assert.Empty(calendar.Exceptions[0].Shifts);
            Assert.Equal(new[] { new WorkShift(480, 720) }, calendar.Exceptions[1].Shifts);
            Assert.Equal(8.0, calendar.ConversionFactors.HoursPerDay);

            // WBS: the project's node, then its children by sequence number.
            var wbs = schedule.WbsNodes.rawArrayUnsafe;
            Assert.Equal(new[] { "P1", "ENG", "CON" }, wbs.Select(w => w.Code));
            Assert.True(wbs[0].ParentId.IsNone);
            Assert.Equal(0, wbs[2].ParentId.Value);
            Assert.Equal(new[] { 0, 1, 2, 2, 0 }, acts.Select(a => a.WbsId));

            var stats = result.ResultValue.AdvancedFeatureStats;
            Assert.Equal(new XerParser.AdvancedScheduleFeatureStats(0, true, 1, 0, false, false, false), stats);
        }

        private static (int, RelationshipType, int) single(Relationship[] rels)
        {
            var r = Assert.Single(rels);
            return (r.PredActId, r.RelType, r.Lag);
        }

        [Fact]
        public void UnreadableCalendarGivesBadCalendarDataWithItsName()
        {
            var result = XerParser.ParseSchedule(CancellationToken.None, options, info("P2"));

            var error = Assert.IsType<XerParser.ParseScheduleError.BadCalendarData>(result.ErrorValue);
            Assert.Equal("Broken Cal", error.calendarName);
            Assert.Contains("25:99", error.Item2.Message);
        }

        [Fact]
        public void CancelledParseStops()
        {
            var cancelled = new CancellationToken(true);
            Assert.ThrowsAny<OperationCanceledException>(() => XerParser.ParseSchedule(cancelled, options, info("P1")));
        }
    }
}
