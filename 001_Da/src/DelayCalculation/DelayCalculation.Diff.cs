using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>Diffs each snapshot against the next (diffSnapshots).</summary>
        public static DiffedDataset diffDataset(CancellationToken token, UnifiedDataset dataset)
        {
            var stopwatch = Stopwatch.StartNew();
            var snapshots = dataset.snapshots.rawArrayUnsafe;
            var differ = new SnapshotDiffer(dataset);
            var diffs = new DiffedSnapshots[Math.Max(0, snapshots.Length - 1)];
            for (var i = 0; i < diffs.Length; i++)
            {
                token.ThrowIfCancellationRequested();
                diffs[i] = differ.Invoke(i, new Tuple<Types.ScheduleSnapshot, Types.ScheduleSnapshot>(snapshots[i], snapshots[i + 1]));
            }
            return new DiffedDataset(dataset, new TypedIndexArray<DiffedSnapshots>(diffs), stopwatch.Elapsed);
        }

        internal sealed partial class SnapshotDiffer
        {
            public override DiffedSnapshots Invoke(int id, Tuple<Types.ScheduleSnapshot, Types.ScheduleSnapshot> pair) =>
                diffSnapshots(dataset, id, pair.Item1, pair.Item2);
        }
    }
}
