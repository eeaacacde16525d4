using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Primavera;
using static Primavera.XerParser;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>Reads one snapshot's schedule and applies the load checks (LoadSnapshot).</summary>
        internal static FSharpResult<Schedule, LoadFailure> loadProjectFile(CancellationToken token, Options options, SnapshotToLoad snapshot) =>
            new LoadSnapshot(token, options).Invoke(snapshot);

        /// <summary>
        /// The loaded dataset: the snapshots in data-date order, their schedules, the base date (the
        /// midnight before the earliest planned start or actual date) and an id made from the first
        /// and last snapshots.
        /// </summary>
        internal static FSharpResult<LoadedDataset, LoadFailureInfo> loadedDataSetResult(SnapshotToLoad[] snapshots, Stopwatch stopwatch, SnapshotToLoad[] sortedSnapshots, Schedule[] loadedSchedules, Unit unitVar)
        {
            var projectInfos = sortedSnapshots.Select(s => s.projectInfo).ToArray();
            var earliestPlannedStart = sortedSnapshots.Select(SnapshotPlannedStart.Instance.Invoke).Min();
            var earliestScheduleDate = loadedSchedules.Select((schedule, i) => ProjectScheduleDate.Instance.Invoke((i, schedule))).Min();
            var baseDate = (earliestScheduleDate < earliestPlannedStart ? earliestScheduleDate : earliestPlannedStart).Date;
            var first = projectInfos[0];
            var last = projectInfos[projectInfos.Length - 1];
            var datasetId =
                new FormatStep1(ExtraTopLevelOperators.PrintFormatToString(
                        new PrintfFormat<FSharpFunc<string, FSharpFunc<int, FSharpFunc<string, FSharpFunc<int, string>>>>, Unit, string, string>("%s@%d-%s@%d")))
                    .Invoke(first.ProjectId).Invoke((int)(first.DataDate - baseDate).TotalMinutes)
                    .Invoke(last.ProjectId).Invoke((int)(last.DataDate - baseDate).TotalMinutes);
            return FSharpResult<LoadedDataset, LoadFailureInfo>.NewOk(
                new LoadedDataset(new TypedIndexArray<ProjectInfo>(projectInfos), new TypedIndexArray<Schedule>(loadedSchedules),
                    baseDate, datasetId, stopwatch.Elapsed));
        }

        internal sealed partial class ProjectScheduleDate
        {
            /// <summary>The earliest actual date of the schedule (DateTime.MaxValue if nothing has started).</summary>
            public override DateTime Invoke(ValueTuple<int, Schedule> indexedSchedule)
            {
                var earliest = DateTime.MaxValue;
                foreach (var act in indexedSchedule.Item2.Activities.rawArrayUnsafe)
                {
                    if (act.ActualStart.IsSome && act.ActualStart.Value < earliest) earliest = act.ActualStart.Value;
                }
                return earliest;
            }
        }
    }
}

