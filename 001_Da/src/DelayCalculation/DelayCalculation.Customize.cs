using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// Turns each diff into the period the simulation runs: the actual starts and finishes to
        /// replay, the activities in progress at the period start, and the revisions found between
        /// the two snapshots as synthetic batches, applied in this order at the period end: the
        /// structure changes (one inversion when the structure changes, else a batch per change
        /// batch), calendar edits and reassignments, type, constraint and improper actual-date
        /// changes, the remaining-duration updates, suspend/resume, WBS, name and lag changes.
        /// </summary>
        public static CustomizedDataset customizeDataset(CancellationToken token, StructureAnalyzedDataset analyzed)
        {
            var stopwatch = Stopwatch.StartNew();
            var diffed = analyzed.diffed;
            var structures = analyzed.structures.rawArrayUnsafe;
            var structuresByProject = analyzed.structuresByProject.rawArrayUnsafe;
            var diffs = diffed.diffs.rawArrayUnsafe;
            var customized = new Customization.CustomizedDiff[diffs.Length];
            for (var d = 0; d < diffs.Length; d++)
            {
                token.ThrowIfCancellationRequested();
                var diff = diffs[d];
                var before = diff.aom;
                var after = diff.aon;
                var beforeStructure = structuresByProject[before.projectId];
                var afterStructure = structuresByProject[after.projectId];

                var inProgress = new List<int>();
                var exists = before.activityExists.rawArrayUnsafe;
                for (var a = 0; a < exists.Length; a++)
                    if (exists[a] && before.activityActualStart.rawArrayUnsafe[a] < int.MaxValue && before.activityActualFinish.rawArrayUnsafe[a] == int.MaxValue)
                        inProgress.Add(a);

                var batches = new List<SyntheticBatch>();
                void add(Customization.SyntheticEventSlot slot) =>
                    batches.Add(new SyntheticBatch(batches.Count, new[] { slot }));
                void addEvent(SyntheticEvent e) => add(Customization.SyntheticEventSlot.NewSyntheticEvent(e));

                if (diff.aoo.Length > 0)
                {
                    if (!ReferenceEquals(beforeStructure, afterStructure))
                        addEvent(SyntheticEvent.NewStructureInverted(new StructureInvertedEvent(after.projectId, diff.aoo,
                            System.Array.IndexOf(structures, beforeStructure), System.Array.IndexOf(structures, afterStructure))));
                    else
                        foreach (var batch in diff.aoo) addEvent(SyntheticEvent.NewStructureChanged(new StructureChangedEvent(after.projectId, batch)));
                }
                foreach (var e in diff.calendarEdits) addEvent(SyntheticEvent.NewCalendarEdited(e));
                foreach (var e in diff.calendarReassignments) addEvent(SyntheticEvent.NewCalendarReassigned(e));
                foreach (var e in diff.typeChanges) addEvent(SyntheticEvent.NewActivityTypeChanged(e));
                foreach (var e in diff.constraintChanges) addEvent(SyntheticEvent.NewConstraintChanged(e));
                foreach (var e in diff.actualStartImproperChanges) addEvent(SyntheticEvent.NewActualStartImproperlyChanged(e));
                foreach (var e in diff.actualFinishImproperChanges) addEvent(SyntheticEvent.NewActualFinishImproperlyChanged(e));
                add(Customization.SyntheticEventSlot.RemDurationUpdates);
                foreach (var e in diff.suspendResumeChanges) addEvent(SyntheticEvent.NewSuspendResumeChanged(e));
                foreach (var e in diff.wbsNodeChanges) addEvent(SyntheticEvent.NewActivityWbsNodeChanged(e));
                foreach (var e in diff.nameChanges) addEvent(SyntheticEvent.NewActivityNameChanged(e));
                foreach (var e in diff.lagChanges) addEvent(SyntheticEvent.NewLagChanged(e));
                foreach (var e in diff.wbsNodeNameChanges) addEvent(SyntheticEvent.NewWbsNodeNameChanged(e));

                var actsWithImproperStarts = new HashSet<int>();
                foreach (var e in diff.actualStartImproperChanges) actsWithImproperStarts.Add(e.anb);

                customized[d] = new Customization.CustomizedDiff(diff.aol, before, after, beforeStructure,
                    diff.actualStarts, diff.actualFinishes, inProgress.ToArray(), batches.ToArray(), actsWithImproperStarts);
            }
            return new CustomizedDataset(analyzed, diffed, analyzed.unified, analyzed.unified.snapshots, analyzed.structuresByProject,
                new TypedIndexArray<Customization.CustomizedDiff>(customized), stopwatch.Elapsed);
        }
    }
}
