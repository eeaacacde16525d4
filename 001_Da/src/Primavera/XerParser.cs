using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Primavera
{
    /// <summary>
    /// The XER text format: a header line starting with ERMHDR, then per table a line
    /// "%T name", a line "%F field…" and lines "%R value…" (tab separated), and "%E" at the end.
    /// </summary>
    public static partial class XerParser
    {
        /// <summary>The rows of one table, with its field names.</summary>
        internal sealed class Table
        {
            internal readonly Dictionary<string, int> fieldIndex = new Dictionary<string, int>(StringComparer.Ordinal);
            internal readonly List<string[]> rows = new List<string[]>();

            internal bool HasField(string field) => fieldIndex.ContainsKey(field);

            /// <summary>The row's value of the field, "" where the field or the value is absent.</summary>
            internal string Get(string[] row, string field) =>
                fieldIndex.TryGetValue(field, out int i) && i < row.Length ? row[i] : "";
        }

        private static readonly Lazy<Encoding> ansiEncoding = new Lazy<Encoding>(() =>
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1252);
        });

        /// <summary>Reads the wanted tables of an XER file (a table absent from the file is absent here).</summary>
        internal static Dictionary<string, Table> readTables(CancellationToken token, string path, ISet<string> wanted)
        {
            var tables = new Dictionary<string, Table>(StringComparer.Ordinal);
            using var reader = new StreamReader(path, ansiEncoding.Value, detectEncodingFromByteOrderMarks: true);
            string header = reader.ReadLine();
            if (header == null || !header.TrimStart('\uFEFF').StartsWith("ERMHDR", StringComparison.Ordinal))
                throw new FormatException($"'{Path.GetFileName(path)}' is not an XER file (no ERMHDR header).");
            Table current = null;
            bool expectFields = false;
            int lineNo = 1;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lineNo++;
                if ((lineNo & 1023) == 0) token.ThrowIfCancellationRequested();
                if (line.StartsWith("%R\t", StringComparison.Ordinal))
                {
                    if (current != null)
                        current.rows.Add(line.Substring(3).Split('\t'));
                }
                else if (line.StartsWith("%T\t", StringComparison.Ordinal))
                {
                    string name = line.Substring(3).Trim();
                    current = wanted.Contains(name) ? new Table() : null;
                    if (current != null) tables[name] = current;
                    expectFields = true;
                }
                else if (line.StartsWith("%F\t", StringComparison.Ordinal))
                {
                    if (!expectFields)
                        throw new FormatException($"Line {lineNo}: field names outside a table.");
                    expectFields = false;
                    if (current != null)
                    {
                        string[] fields = line.Substring(3).Split('\t');
                        for (int i = 0; i < fields.Length; i++)
                            current.fieldIndex[fields[i].Trim()] = i;
                    }
                }
                else if (line.StartsWith("%E", StringComparison.Ordinal))
                {
                    break;
                }
            }
            token.ThrowIfCancellationRequested();
            return tables;
        }

        private static readonly string[] dateFormats = { "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd H:mm", "yyyy-MM-dd" };

        internal static FSharpValueOption<DateTime> parseOptionalDate(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return FSharpValueOption<DateTime>.ValueNone;
            if (DateTime.TryParseExact(value.Trim(), dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                return FSharpValueOption<DateTime>.NewValueSome(date);
            throw new FormatException($"'{value}' is not a date.");
        }

        /// <summary>Hours (a decimal number) to whole minutes; "" is 0.</summary>
        internal static int hoursToMinutes(string value) =>
            string.IsNullOrWhiteSpace(value) ? 0 : (int)Math.Round(double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) * 60.0);

        private static FileNotFoundException asFileNotFound(Exception ex, string path) =>
            ex as FileNotFoundException ?? new FileNotFoundException(ex.Message, path, ex);

        // ------------------------------------------------------------------------------------
        // Project infos

        private static readonly HashSet<string> projectInfoTables = new HashSet<string> { "PROJECT", "PROJWBS" };

        /// <summary>One ProjectInfo per project the XER file holds.</summary>
        public static FSharpResult<ProjectInfo[], ParseProjectInfosError> ParseProjectInfos(string path)
        {
            try
            {
                var tables = readTables(CancellationToken.None, path, projectInfoTables);
                if (!tables.TryGetValue("PROJECT", out Table project))
                    throw new FormatException($"'{Path.GetFileName(path)}' holds no PROJECT table.");
                tables.TryGetValue("PROJWBS", out Table wbs);
                var infos = project.rows
                    .Where(row => project.Get(row, "export_flag") != "N")
                    .Select(row => projectInfoOf(path, project, row, wbs))
                    .ToArray();
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewOk(infos);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(ParseProjectInfosError.NewFileNotFound(asFileNotFound(ex, path)));
            }
            catch (Exception ex)
            {
                return FSharpResult<ProjectInfo[], ParseProjectInfosError>.NewError(ParseProjectInfosError.NewUnknown(ex));
            }
        }

        internal static ProjectInfo projectInfoOf(string path, Table project, string[] row, Table wbs)
        {
            string projId = project.Get(row, "proj_id");
            string shortName = project.Get(row, "proj_short_name");
            string name = shortName;
            if (wbs != null)
            {
                var projectNode = wbs.rows.FirstOrDefault(w => wbs.Get(w, "proj_id") == projId && wbs.Get(w, "proj_node_flag") == "Y");
                if (projectNode != null) name = wbs.Get(projectNode, "wbs_name");
            }
            var plannedStart = parseOptionalDate(project.Get(row, "plan_start_date"));
            var dataDate = parseOptionalDate(project.Get(row, "last_recalc_date"));
            if (dataDate.IsNone) dataDate = plannedStart;
            if (dataDate.IsNone)
                throw new FormatException($"Project '{shortName}' has neither a data date nor a planned start.");
            return new ProjectInfo(path, shortName, name, dataDate.Value,
                plannedStart.IsSome ? plannedStart.Value : dataDate.Value,
                parseOptionalDate(project.Get(row, "scd_end_date")));
        }

        // ------------------------------------------------------------------------------------
        // Schedule

        private static readonly HashSet<string> scheduleTables =
            new HashSet<string> { "PROJECT", "SCHEDOPTIONS", "CALENDAR", "PROJWBS", "TASK", "TASKPRED" };

        /// <summary>Thrown for a calendar whose data can't be read; becomes BadCalendarData.</summary>
        internal sealed class BadCalendarException : Exception
        {
            internal readonly string calendarName;
            internal BadCalendarException(string calendarName, Exception inner) : base(inner.Message, inner)
            {
                this.calendarName = calendarName;
            }
        }

        /// <summary>The schedule of the project the info names (by file and project ID).</summary>
        public static FSharpResult<Output, ParseScheduleError> ParseSchedule(CancellationToken token, Options options, ProjectInfo projectInfo)
        {
            try
            {
                var tables = readTables(token, projectInfo.ContainingFile, scheduleTables);
                return FSharpResult<Output, ParseScheduleError>.NewOk(readSchedule(token, options, projectInfo.ProjectId, tables));
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                return FSharpResult<Output, ParseScheduleError>.NewError(ParseScheduleError.NewFileNotFound(asFileNotFound(ex, projectInfo.ContainingFile)));
            }
            catch (BadCalendarException ex)
            {
                return FSharpResult<Output, ParseScheduleError>.NewError(ParseScheduleError.NewBadCalendarData(ex.calendarName, ex.InnerException));
            }
            catch (Exception ex)
            {
                return FSharpResult<Output, ParseScheduleError>.NewError(ParseScheduleError.NewUnknown(ex));
            }
        }

        private static Table requireTable(Dictionary<string, Table> tables, string name) =>
            tables.TryGetValue(name, out Table table) ? table : throw new FormatException($"The file holds no {name} table.");

        private static Table tableOrEmpty(Dictionary<string, Table> tables, string name) =>
            tables.TryGetValue(name, out Table table) ? table : new Table();

        internal static Output readSchedule(CancellationToken token, Options options, string projectId, Dictionary<string, Table> tables)
        {
            Table project = requireTable(tables, "PROJECT");
            string[] projectRow = project.rows.FirstOrDefault(r => project.Get(r, "proj_short_name") == projectId)
                ?? throw new FormatException($"The file holds no project '{projectId}'.");
            string projId = project.Get(projectRow, "proj_id");

            // WBS: the project's node first, then each node after its parent (by seq_num).
            Table wbs = tableOrEmpty(tables, "PROJWBS");
            var wbsRows = wbs.rows.Where(r => wbs.Get(r, "proj_id") == projId).ToList();
            var wbsIdx = new Dictionary<string, int>();
            var wbsNodes = new List<WbsNode>();
            var childrenOf = wbsRows
                .OrderBy(r => int.TryParse(wbs.Get(r, "seq_num"), out int s) ? s : 0)
                .ToLookup(r => wbs.Get(r, "parent_wbs_id"));
            var rootRow = wbsRows.FirstOrDefault(r => wbs.Get(r, "proj_node_flag") == "Y");
            var pending = new Queue<(string[] row, FSharpValueOption<int> parent)>();
            if (rootRow != null) pending.Enqueue((rootRow, FSharpValueOption<int>.ValueNone));
            else wbsNodes.Add(new WbsNode(projectId, projectId, FSharpValueOption<int>.ValueNone));
            while (pending.Count > 0)
            {
                var (row, parent) = pending.Dequeue();
                string id = wbs.Get(row, "wbs_id");
                if (wbsIdx.ContainsKey(id)) continue;
                wbsIdx.Add(id, wbsNodes.Count);
                wbsNodes.Add(new WbsNode(wbs.Get(row, "wbs_short_name"), wbs.Get(row, "wbs_name"), parent));
                foreach (var child in childrenOf[id])
                    pending.Enqueue((child, FSharpValueOption<int>.NewValueSome(wbsIdx[id])));
            }

            // Activities and the calendars they use.
            Table task = requireTable(tables, "TASK");
            var taskRows = task.rows.Where(r => task.Get(r, "proj_id") == projId).ToArray();
            Table calendar = tableOrEmpty(tables, "CALENDAR");
            var calendarRows = new Dictionary<string, string[]>();
            foreach (var row in calendar.rows)
                calendarRows[calendar.Get(row, "clndr_id")] = row;
            string defaultCalendarId = project.Get(projectRow, "clndr_id");
            var calendarIdx = new Dictionary<string, int>();
            var calendars = new List<Calendar>();

            int calendarIndexOf(string clndrId, string taskCode)
            {
                if (calendarIdx.TryGetValue(clndrId, out int idx)) return idx;
                if (!calendarRows.TryGetValue(clndrId, out string[] row))
                {
                    if (options.Strict || clndrId == defaultCalendarId || !calendarRows.ContainsKey(defaultCalendarId))
                        throw new FormatException($"Activity '{taskCode}' uses calendar {clndrId}, which the file does not hold.");
                    return calendarIndexOf(defaultCalendarId, taskCode);
                }
                string name = calendar.Get(row, "clndr_name");
                Calendar cal;
                try
                {
                    cal = parseCalendar(name, calendar.Get(row, "clndr_data"), calendar.Get(row, "day_hr_cnt"));
                }
                catch (Exception ex)
                {
                    throw new BadCalendarException(name, ex);
                }
                calendarIdx.Add(clndrId, calendars.Count);
                calendars.Add(cal);
                return calendars.Count - 1;
            }

            var taskIdx = new Dictionary<string, int>();
            var activities = new Activity[taskRows.Length];
            int numResourceDependent = 0, numExternalDates = 0;
            for (int i = 0; i < taskRows.Length; i++)
            {
                if ((i & 255) == 0) token.ThrowIfCancellationRequested();
                string[] row = taskRows[i];
                string code = task.Get(row, "task_code");
                taskIdx[task.Get(row, "task_id")] = i;
                ActivityType type = activityTypeOf(task.Get(row, "task_type"));
                if (type == ActivityType.ResourceDependent) numResourceDependent++;
                if (!string.IsNullOrWhiteSpace(task.Get(row, "external_early_start_date")) ||
                    !string.IsNullOrWhiteSpace(task.Get(row, "external_late_end_date")))
                    numExternalDates++;
                if (!wbsIdx.TryGetValue(task.Get(row, "wbs_id"), out int wbsId))
                {
                    if (options.Strict)
                        throw new FormatException($"Activity '{code}' belongs to a WBS node the file does not hold.");
                    wbsId = 0;
                }
                var actualStart = parseOptionalDate(task.Get(row, "act_start_date"));
                var actualFinish = parseOptionalDate(task.Get(row, "act_end_date"));
                if (actualFinish.IsSome && actualStart.IsNone)
                    actualStart = actualFinish;
                activities[i] = new Activity(code, task.Get(row, "task_name"), type,
                    calendarIndexOf(task.Get(row, "clndr_id"), code), wbsId,
                    constraintOf(task.Get(row, "cstr_type"), task.Get(row, "cstr_date"),
                                 task.Get(row, "cstr_type2"), task.Get(row, "cstr_date2")),
                    actualFinish.IsSome ? 0 : Math.Max(0, hoursToMinutes(task.Get(row, "remain_drtn_hr_cnt"))),
                    actualStart, actualFinish,
                    parseOptionalDate(task.Get(row, "suspend_date")), parseOptionalDate(task.Get(row, "resume_date")));
            }

            // Relationships, per successor; those to or from other projects are counted, not kept.
            Table pred = tableOrEmpty(tables, "TASKPRED");
            var predecessors = new List<Relationship>[activities.Length];
            for (int i = 0; i < predecessors.Length; i++) predecessors[i] = new List<Relationship>();
            int numExternalRelationships = 0;
            foreach (var row in pred.rows)
            {
                bool hasSucc = taskIdx.TryGetValue(pred.Get(row, "task_id"), out int succ);
                bool hasPred = taskIdx.TryGetValue(pred.Get(row, "pred_task_id"), out int predId);
                if (hasSucc && hasPred)
                {
                    predecessors[succ].Add(new Relationship(predId, succ, relationshipTypeOf(pred.Get(row, "pred_type")),
                        hoursToMinutes(pred.Get(row, "lag_hr_cnt"))));
                }
                else if (hasSucc || hasPred)
                {
                    string otherProject = hasSucc ? pred.Get(row, "pred_proj_id") : pred.Get(row, "proj_id");
                    if (otherProject != projId && otherProject != "")
                        numExternalRelationships++;
                    else if (options.Strict)
                        throw new FormatException("A relationship links an activity the file does not hold.");
                }
            }

            // Scheduling options (SCHEDOPTIONS, or the PROJECT row in files that carry them there).
            Table schedOptions = tableOrEmpty(tables, "SCHEDOPTIONS");
            string[] schedRow = schedOptions.rows.FirstOrDefault(r => schedOptions.Get(r, "proj_id") == projId);
            string option(string field) =>
                schedRow != null && schedOptions.HasField(field) ? schedOptions.Get(schedRow, field) : project.Get(projectRow, field);
            string outerDepend = option("sched_outer_depend_type");
            string retainedLogic = option("sched_retained_logic");
            string progressOverride = option("sched_progress_override");
            string ssLagFromEarlyStart = option("sched_lag_early_start_flag");
            string lagCalendar = option("sched_calendar_on_relationship_lag");
            var stats = new AdvancedScheduleFeatureStats(
                numResourceDependent,
                outerDepend != "SD_None",
                numExternalRelationships,
                numExternalDates,
                (retainedLogic != "" && retainedLogic != "Y") || progressOverride == "Y",
                ssLagFromEarlyStart != "" && ssLagFromEarlyStart != "Y",
                lagCalendar != "" && lagCalendar != "rcal_Predecessor");

            var schedule = new Schedule(
                new TypedIndexArray<Activity>(activities),
                new TypedIndexArray<Relationship[]>(predecessors.Select(l => l.ToArray()).ToArray()),
                new TypedIndexArray<Calendar>(calendars.ToArray()),
                new TypedIndexArray<WbsNode>(wbsNodes.ToArray()));
            return new Output(schedule, stats);
        }

        internal static ActivityType activityTypeOf(string taskType) => taskType switch
        {
            "TT_Task" => ActivityType.TaskDependent,
            "TT_Rsrc" => ActivityType.ResourceDependent,
            "TT_LOE" => ActivityType.LevelOfEffort,
            "TT_Hammock" => ActivityType.LevelOfEffort,
            "TT_Mile" => ActivityType.StartMilestone,
            "TT_FinMile" => ActivityType.FinishMilestone,
            "TT_WBS" => ActivityType.SummaryWBS,
            _ => throw new FormatException($"Unknown activity type '{taskType}'.")
        };

        internal static RelationshipType relationshipTypeOf(string predType) => predType switch
        {
            "PR_FS" => RelationshipType.FS,
            "PR_SS" => RelationshipType.SS,
            "PR_FF" => RelationshipType.FF,
            "PR_SF" => RelationshipType.SF,
            _ => throw new FormatException($"Unknown relationship type '{predType}'.")
        };

        /// <summary>
        /// The primary constraint (cstr_type/cstr_date) with the secondary one (cstr_type2/cstr_date2)
        /// where the primary is an early or a late date.
        /// </summary>
        internal static ActivityConstraint constraintOf(string type, string date, string type2, string date2)
        {
            DateTime dateOf(string d, string t)
            {
                var v = parseOptionalDate(d);
                return v.IsSome ? v.Value : throw new FormatException($"Constraint {t} has no date.");
            }
            FSharpValueOption<EarlyDateConstraint> early(string t, string d) => t switch
            {
                "CS_MSOA" => FSharpValueOption<EarlyDateConstraint>.NewValueSome(EarlyDateConstraint.NewStartOnOrAfter(dateOf(d, t))),
                "CS_MEOA" => FSharpValueOption<EarlyDateConstraint>.NewValueSome(EarlyDateConstraint.NewFinishOnOrAfter(dateOf(d, t))),
                _ => FSharpValueOption<EarlyDateConstraint>.ValueNone
            };
            FSharpValueOption<LateDateConstraint> late(string t, string d) => t switch
            {
                "CS_MSOB" => FSharpValueOption<LateDateConstraint>.NewValueSome(LateDateConstraint.NewStartOnOrBefore(dateOf(d, t))),
                "CS_MEOB" => FSharpValueOption<LateDateConstraint>.NewValueSome(LateDateConstraint.NewFinishOnOrBefore(dateOf(d, t))),
                _ => FSharpValueOption<LateDateConstraint>.ValueNone
            };
            switch (type)
            {
                case "":
                case "CS_ASAP":
                    return ActivityConstraint.AsSoonAsPossible;
                case "CS_ALAP":
                    return ActivityConstraint.AsLateAsPossible;
                case "CS_MSO":
                    return ActivityConstraint.NewStartOn(dateOf(date, type));
                case "CS_MEO":
                    return ActivityConstraint.NewFinishOn(dateOf(date, type));
                case "CS_MANDSTART":
                    return ActivityConstraint.NewMandatoryStart(dateOf(date, type));
                case "CS_MANDFIN":
                    return ActivityConstraint.NewMandatoryFinish(dateOf(date, type));
                case "CS_MSOA":
                case "CS_MEOA":
                    return ActivityConstraint.NewEarlyDate(Tuple.Create(early(type, date).Value, late(type2, date2)));
                case "CS_MSOB":
                case "CS_MEOB":
                    return ActivityConstraint.NewLateDate(Tuple.Create(late(type, date).Value, early(type2, date2)));
                default:
                    throw new FormatException($"Unknown constraint type '{type}'.");
            }
        }

        // ------------------------------------------------------------------------------------
        // Calendar data: nested nodes "(0||Name(key|value|…)(child nodes))", e.g.
        // (0||CalendarData()((0||DaysOfWeek()((0||2()((0||0(s|08:00|f|16:00)())))…))
        //                    (0||Exceptions()((0||0(d|45292)())…))))
        // Days of the week are 1 (Sunday) … 7 (Saturday); exception dates are OLE date serials.

        internal sealed class CalendarNode
        {
            internal string name;
            internal string[] parameters;
            internal List<CalendarNode> children = new List<CalendarNode>();

            internal CalendarNode Child(string childName) =>
                children.FirstOrDefault(c => string.Equals(c.name, childName, StringComparison.OrdinalIgnoreCase));

            internal string Param(string key)
            {
                for (int i = 0; i + 1 < parameters.Length; i += 2)
                    if (string.Equals(parameters[i].Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return parameters[i + 1].Trim();
                return null;
            }
        }

        private static void skipBlanks(string s, ref int pos)
        {
            while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || char.IsControl(s[pos]))) pos++;
        }

        private static void expect(string s, ref int pos, char c)
        {
            skipBlanks(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
                throw new FormatException($"Calendar data: '{c}' expected at position {pos}.");
            pos++;
        }

        private static string readUntil(string s, ref int pos, char c)
        {
            int end = s.IndexOf(c, pos);
            if (end < 0) throw new FormatException($"Calendar data: '{c}' missing after position {pos}.");
            string text = s.Substring(pos, end - pos);
            pos = end;
            return text;
        }

        internal static CalendarNode parseCalendarNode(string s, ref int pos)
        {
            expect(s, ref pos, '(');
            skipBlanks(s, ref pos);
            string head = readUntil(s, ref pos, '(');
            int sep = head.IndexOf("||", StringComparison.Ordinal);
            if (sep < 0) throw new FormatException($"Calendar data: '||' missing in '{head}'.");
            var node = new CalendarNode { name = head.Substring(sep + 2).Trim() };
            expect(s, ref pos, '(');
            string parameters = readUntil(s, ref pos, ')');
            node.parameters = parameters.Length == 0 ? System.Array.Empty<string>() : parameters.Split('|');
            expect(s, ref pos, ')');
            expect(s, ref pos, '(');
            skipBlanks(s, ref pos);
            while (pos < s.Length && s[pos] == '(')
            {
                node.children.Add(parseCalendarNode(s, ref pos));
                skipBlanks(s, ref pos);
            }
            expect(s, ref pos, ')');
            expect(s, ref pos, ')');
            return node;
        }

        /// <summary>"HH:MM" (also "H:MM", "24:00" and "8:00 AM" forms) to minutes from midnight.</summary>
        internal static int parseTimeOfDay(string value)
        {
            string v = value.Trim();
            bool pm = v.EndsWith("PM", StringComparison.OrdinalIgnoreCase);
            bool am = v.EndsWith("AM", StringComparison.OrdinalIgnoreCase);
            if (pm || am) v = v.Substring(0, v.Length - 2).Trim();
            string[] parts = v.Split(':');
            if (parts.Length < 2 || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out int h)
                || !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out int m) || m > 59 || h > 24)
                throw new FormatException($"'{value}' is not a time of day.");
            if (pm && h < 12) h += 12;
            if (am && h == 12) h = 0;
            int minutes = h * 60 + m;
            if (minutes > 1440) throw new FormatException($"'{value}' is not a time of day.");
            return minutes;
        }

        internal static WorkShift[] parseShifts(CalendarNode day)
        {
            var shifts = new List<WorkShift>();
            foreach (var node in day.children)
            {
                string s = node.Param("s"), f = node.Param("f");
                if (s == null || f == null)
                    throw new FormatException($"Calendar data: a shift lacks its start or finish.");
                int start = parseTimeOfDay(s);
                int finish = parseTimeOfDay(f);
                if (finish == 0) finish = 1440;
                if (finish <= start)
                    throw new FormatException($"Calendar data: the shift {s}-{f} finishes before it starts.");
                shifts.Add(new WorkShift(start, finish));
            }
            return shifts.OrderBy(w => w.StartMinute).ToArray();
        }

        internal static Calendar parseCalendar(string name, string data, string hoursPerDay)
        {
            if (string.IsNullOrWhiteSpace(data))
                throw new FormatException("The calendar has no data.");
            int pos = 0;
            CalendarNode root = parseCalendarNode(data, ref pos);
            CalendarNode week = root.Child("DaysOfWeek") ?? throw new FormatException("Calendar data: no DaysOfWeek.");
            var standardShifts = new WorkShift[7][];
            for (int i = 0; i < 7; i++) standardShifts[i] = System.Array.Empty<WorkShift>();
            foreach (var day in week.children)
            {
                if (!int.TryParse(day.name, NumberStyles.None, CultureInfo.InvariantCulture, out int dayNo) || dayNo < 1 || dayNo > 7)
                    throw new FormatException($"Calendar data: '{day.name}' is not a day of the week.");
                standardShifts[dayNo - 1] = parseShifts(day);
            }
            var exceptions = new SortedDictionary<DateTime, CalendarException>();
            foreach (var exn in root.Child("Exceptions")?.children ?? new List<CalendarNode>())
            {
                string serial = exn.Param("d");
                if (serial == null || !double.TryParse(serial, NumberStyles.Float, CultureInfo.InvariantCulture, out double oaDate))
                    throw new FormatException($"Calendar data: an exception has no date.");
                DateTime date = DateTime.FromOADate(oaDate).Date;
                exceptions[date] = new CalendarException(date, parseShifts(exn));
            }
            double hours = double.TryParse(hoursPerDay, NumberStyles.Float, CultureInfo.InvariantCulture, out double h) && h > 0 ? h : 8.0;
            return new Calendar(name, standardShifts, exceptions.Values.ToArray(), new TimeConversionFactors(hours));
        }
    }
}
