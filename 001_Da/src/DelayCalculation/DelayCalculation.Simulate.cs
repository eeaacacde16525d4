using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using static Da.Simulation;
using static Da.Types;
using ProcessedCalendar = Da.Calendars.ProcessedCalendar;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>
        /// The engine inputs of a diff at its period start: the before snapshot over the unified
        /// network, in the topological order of its structure, in P6 forward-pass mode.
        /// </summary>
        internal static ScheduleInputs<ProcessedCalendar> createScheduleInputs(CustomizedDataset dataset, int diffId)
        {
            var diff = dataset.diffs.rawArrayUnsafe[diffId];
            var snapshot = diff.before;
            var unified = dataset.unified.schedule;
            var network = unified.cwu;
            var numActs = network.cwg;
            var rels = network.cwi.rawArrayUnsafe;
            var predHandles = network.cwm.rawArrayUnsafe;
            var succHandles = network.cwn.rawArrayUnsafe;

            var activities = new ActivityParameters[numActs];
            for (var a = 0; a < numActs; a++)
                activities[a] = new ActivityParameters(a, 0, 0, 0, succHandles[a].count == 0 ? -1 : succHandles[a].offset, 0, 0, 0, 0);
            var predecessorRelationships = new RelationshipParameters[rels.Length];
            for (var r = 0; r < rels.Length; r++)
                predecessorRelationships[r] = new RelationshipParameters(r | ((int)rels[r].relType << 25), rels[r].predActId);
            for (var a = 0; a < numActs; a++)
                if (predHandles[a].count > 0)
                    predecessorRelationships[predHandles[a].offset + predHandles[a].count - 1].exists_ignored_hasLag_unused_isFinal_relType_id |= 0x08000000;
            var successorRelationships = new RelationshipParameters[network.cwk.Length];
            for (var p = 0; p < successorRelationships.Length; p++)
                successorRelationships[p] = new RelationshipParameters(network.cwk[p].id | ((int)network.cwk[p].relType << 25), network.cwk[p].succActId);
            for (var a = 0; a < numActs; a++)
                if (succHandles[a].count > 0)
                    successorRelationships[succHandles[a].offset + succHandles[a].count - 1].exists_ignored_hasLag_unused_isFinal_relType_id |= 0x08000000;

            var calendarVersions = (UnifiedCalendarVersion[])snapshot.calendarVersion.rawArrayUnsafe.Clone();
            var calendars = new ProcessedCalendar[calendarVersions.Length];
            for (var c = 0; c < calendars.Length; c++) calendars[c] = unified.cwv.processedCalendars.rawArrayUnsafe[calendarVersions[c].processedId];

            var structure = diff.beforeStructure;
            var inputs = new ScheduleInputs<ProcessedCalendar>(snapshot.dataDate, new TypedIndexArray<ActivityParameters>(activities),
                new TypedIndexArray<int>((int[])snapshot.activityName.rawArrayUnsafe.Clone()), new TypedIndexArray<int>((int[])snapshot.activityWbsNode.rawArrayUnsafe.Clone()),
                new TypedIndexArray<Primavera.ActivityConstraint>((Primavera.ActivityConstraint[])snapshot.activityConstraint.rawArrayUnsafe.Clone()),
                new Dictionary<int, (int, int)>(snapshot.activitySuspendResume),
                new TypedIndexArray<ProcessedCalendar>(calendars), new TypedIndexArray<UnifiedCalendarVersion>(calendarVersions),
                new TypedIndexArray<RelationshipParameters>(predecessorRelationships), successorRelationships,
                new TypedIndexArray<int>(new int[rels.Length]), new TypedIndexArray<int>(new int[rels.Length]),
                new TypedIndexArray<int>((int[])snapshot.wbsNodeName.rawArrayUnsafe.Clone()),
                System.Array.IndexOf(dataset.analyzed.structures.rawArrayUnsafe, structure), structure.cni, new List<int>(),
                0, ForwardPassMode.P6);
            rewindScheduleInputs(dataset, FSharpValueOption<TypedIndexArray<int>>.ValueNone, diffId, inputs);
            return inputs;
        }

        /// <summary>
        /// Resets the inputs to the diff's before snapshot: activities, relationships, lags and their
        /// remaining parts (the given ones, else computed from the actual dates), calendars, names,
        /// WBS, suspensions, structure and forward-pass mode.
        /// </summary>
        internal static void rewindScheduleInputs(CustomizedDataset dataset, FSharpValueOption<TypedIndexArray<int>> initialRemLags, int diffId, ScheduleInputs<ProcessedCalendar> inputs)
        {
            var diff = dataset.diffs.rawArrayUnsafe[diffId];
            var snapshot = diff.before;
            var unified = dataset.unified.schedule;
            var network = unified.cwu;
            var predHandles = network.cwm.rawArrayUnsafe;
            inputs.dataDate = snapshot.dataDate;
            var activities = inputs.activities.rawArrayUnsafe;
            for (var a = 0; a < activities.Length; a++)
            {
                var act = activities[a];
                act.exists_hasSuspension = (byte)((snapshot.activityExists.rawArrayUnsafe[a] ? 0x80 : 0) | (snapshot.activitySuspendResume.ContainsKey(a) ? 0x40 : 0));
                act.calendarId = snapshot.activityCalendarId.rawArrayUnsafe[a];
                act.predsOffset_activityType = ((predHandles[a].count == 0 ? -1 : predHandles[a].offset) << 3) + (int)snapshot.activityType.rawArrayUnsafe[a];
                act.activityConstraint = snapshot.activityCalculationConstraint.rawArrayUnsafe[a];
                act.remainingDuration = snapshot.activityRemainingDuration.rawArrayUnsafe[a];
                act.actualStart = snapshot.activityActualStart.rawArrayUnsafe[a];
                act.actualFinish = snapshot.activityActualFinish.rawArrayUnsafe[a];
            }
            for (var c = 0; c < inputs.calendars.rawArrayUnsafe.Length; c++)
            {
                var version = snapshot.calendarVersion.rawArrayUnsafe[c];
                inputs.calendarVersions.rawArrayUnsafe[c] = version;
                inputs.calendars.rawArrayUnsafe[c] = unified.cwv.processedCalendars.rawArrayUnsafe[version.processedId];
            }
            var exists = snapshot.relationshipExists.rawArrayUnsafe;
            var lags = snapshot.relationshipLag.rawArrayUnsafe;
            var preds = inputs.predecessorRelationships.rawArrayUnsafe;
            for (var r = 0; r < preds.Length; r++)
            {
                var flags = (preds[r].exists_ignored_hasLag_unused_isFinal_relType_id & 0x0FFFFFFF)
                    | (exists[r] ? int.MinValue : 0) | (lags[r] != 0 ? 0x20000000 : 0);
                preds[r].exists_ignored_hasLag_unused_isFinal_relType_id = flags;
                var succPos = network.cwl.rawArrayUnsafe[r];
                inputs.successorRelationships[succPos].exists_ignored_hasLag_unused_isFinal_relType_id =
                    (inputs.successorRelationships[succPos].exists_ignored_hasLag_unused_isFinal_relType_id & 0x0FFFFFFF) | (flags & unchecked((int)0xF0000000));
            }
            System.Array.Copy(lags, inputs.lags.rawArrayUnsafe, lags.Length);
            if (initialRemLags.IsSome)
            {
                System.Array.Copy(initialRemLags.Value.rawArrayUnsafe, inputs.remLags.rawArrayUnsafe, lags.Length);
            }
            else
            {
                for (var r = 0; r < preds.Length; r++)
                    inputs.remLags.rawArrayUnsafe[r] = exists[r] && lags[r] != 0
                        ? SchedulingEngine.computeRemainingLag(inputs, activities[network.cwi.rawArrayUnsafe[r].succActId], preds[r])
                        : lags[r];
            }
            System.Array.Copy(snapshot.activityName.rawArrayUnsafe, inputs.activityNames.rawArrayUnsafe, activities.Length);
            System.Array.Copy(snapshot.activityWbsNode.rawArrayUnsafe, inputs.activityWbsNodes.rawArrayUnsafe, activities.Length);
            System.Array.Copy(snapshot.activityConstraint.rawArrayUnsafe, inputs.activityConstraints.rawArrayUnsafe, activities.Length);
            System.Array.Copy(snapshot.wbsNodeName.rawArrayUnsafe, inputs.wbsNodeNames.rawArrayUnsafe, snapshot.wbsNodeName.rawArrayUnsafe.Length);
            inputs.activitySuspendResumeDates.Clear();
            foreach (var kv in snapshot.activitySuspendResume) inputs.activitySuspendResumeDates.Add(kv.Key, kv.Value);
            var structure = diff.beforeStructure;
            inputs.structure = System.Array.IndexOf(dataset.analyzed.structures.rawArrayUnsafe, structure);
            inputs.topoSortedActivityIds = structure.cni;
            inputs.topoSortedAlapActivityIds.Clear();
            foreach (var a in snapshot.alapActivities) if (snapshot.activityExists.rawArrayUnsafe[a]) inputs.topoSortedAlapActivityIds.Add(a);
            inputs.topoSortedAlapActivityIds.Sort((x, y) => structure.cnj.rawArrayUnsafe[x].CompareTo(structure.cnj.rawArrayUnsafe[y]));
            inputs.activeActivityOffset = 0;
            inputs.currentForwardPassMode = ForwardPassMode.P6;
        }

        /// <summary>
        /// The engine inputs and outputs of each diff, kept between simulations and the views: the
        /// inputs with whether they are checked out and the simulation point they stand at, the
        /// outputs with the target and point they were computed for, and each diff's remaining lags
        /// at its period start.
        /// </summary>
        public sealed partial class ScheduleInputsOutputsCache
        {
            internal readonly Dictionary<int, (ScheduleInputs<ProcessedCalendar>, bool, FSharpValueOption<SimulationPtr>)> inputsCache =
                new Dictionary<int, (ScheduleInputs<ProcessedCalendar>, bool, FSharpValueOption<SimulationPtr>)>();
            internal readonly Dictionary<int, (ScheduleCalculationOutputs, SchedulingEngine.BackwardPassTarget, FSharpValueOption<SimulationPtr>)> outputsCache =
                new Dictionary<int, (ScheduleCalculationOutputs, SchedulingEngine.BackwardPassTarget, FSharpValueOption<SimulationPtr>)>();
            internal readonly Dictionary<int, (TypedIndexArray<int>, Customization.CustomizedDiff)> initialRemLagsCache =
                new Dictionary<int, (TypedIndexArray<int>, Customization.CustomizedDiff)>();
        }

        public partial class CachedScheduleInputs
        {
            internal CachedScheduleInputs(ScheduleInputs<ProcessedCalendar> inputs, FSharpFunc<Unit, Unit> onDispose)
            {
                this.inputs = inputs;
                this.onDispose = onDispose;
            }

            /// <summary>Checks the inputs back in.</summary>
            public void Dispose() => onDispose.Invoke(null);
        }

        public sealed class CachedScheduleInputsAndOutputs : IDisposable
        {
            internal readonly ScheduleInputs<ProcessedCalendar> inputs;
            internal readonly ScheduleCalculationOutputs outputs;
            internal readonly FSharpFunc<Unit, Unit> onDispose;

            internal CachedScheduleInputsAndOutputs(ScheduleInputs<ProcessedCalendar> inputs, ScheduleCalculationOutputs outputs, FSharpFunc<Unit, Unit> onDispose)
            {
                this.inputs = inputs;
                this.outputs = outputs;
                this.onDispose = onDispose;
            }

            public void Dispose() => onDispose.Invoke(null);
        }

        [Serializable]
        internal sealed class CheckInNewDiffInputs : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache _this;
            public int diffId;
            internal CheckInNewDiffInputs(ScheduleInputsOutputsCache _this, int diffId) { this._this = _this; this.diffId = diffId; }
            public override Unit Invoke(Unit unitVar) { checkInDiffInputs(_this, diffId, null); return null; }
        }

        [Serializable]
        internal sealed class CheckInReusedDiffInputs : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache _this;
            public int diffId;
            internal CheckInReusedDiffInputs(ScheduleInputsOutputsCache _this, int diffId) { this._this = _this; this.diffId = diffId; }
            public override Unit Invoke(Unit unitVar) { checkInDiffInputs(_this, diffId, null); return null; }
        }

        public sealed partial class ScheduleInputsOutputsCache
        {
            /// <summary>
            /// Checks out the inputs of the event's period, played back to the event: rewound to the
            /// period start and replayed, unless they already stand at that point.
            /// </summary>
            internal ScheduleInputs<ProcessedCalendar> checkOutInputs(PartitionedDataset dataset, TimelineEventPtr ptr)
            {
                var diffId = ptr.periodId;
                var customized = dataset.customized;
                var simPtr = TimelineModule.convertToSimPtr(dataset.simulated.simulations, ptr);
                if (!inputsCache.ContainsKey(diffId))
                    acquireDiffInputs(this, diffId, customized, customized.diffs.rawArrayUnsafe[diffId], null);
                else if (inputsCache[diffId].Item2)
                    throw new Exception("that diff is already checked out");
                var (inputs, _, atPtr) = inputsCache[diffId];
                if (!atPtr.Equals(FSharpValueOption<SimulationPtr>.NewValueSome(simPtr)))
                {
                    rewindScheduleInputs(customized, FSharpValueOption<TypedIndexArray<int>>.NewValueSome(initialRemLagsCache[diffId].Item1), diffId, inputs);
                    playBackSimulation(customized.unified.schedule, customized.snapshots, customized.analyzed.structures, simPtr, inputs);
                }
                inputsCache[diffId] = (inputs, true, FSharpValueOption<SimulationPtr>.NewValueSome(simPtr));
                return inputs;
            }

            /// <summary>Checks the event's inputs back in, keeping the point they stand at.</summary>
            internal void checkInEventInputs(TimelineEventPtr ptr)
            {
                var (inputs, checkedOut, atPtr) = inputsCache[ptr.periodId];
                if (!checkedOut) throw new Exception("attempting to check in for an event that is not checked out");
                inputsCache[ptr.periodId] = (inputs, false, atPtr);
            }
        }

        [Serializable]
        internal sealed class CheckInEventInputs : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache _this;
            public TimelineEventPtr ptr;
            internal CheckInEventInputs(ScheduleInputsOutputsCache _this, TimelineEventPtr ptr) { this._this = _this; this.ptr = ptr; }
            public override Unit Invoke(Unit unitVar) { _this.checkInEventInputs(ptr); return null; }
        }

        [Serializable]
        internal sealed class CheckInEventInputsAndOutputs : FSharpFunc<Unit, Unit>
        {
            public ScheduleInputsOutputsCache _this;
            public TimelineEventPtr ptr;
            internal CheckInEventInputsAndOutputs(ScheduleInputsOutputsCache _this, TimelineEventPtr ptr) { this._this = _this; this.ptr = ptr; }
            public override Unit Invoke(Unit unitVar) { _this.checkInEventInputs(ptr); return null; }
        }

        /// <summary>Marks every period's progress as not yet begun.</summary>
        [Serializable]
        internal sealed class ResetPeriodProgress : OptimizedClosures.FSharpFunc<int, Customization.CustomizedDiff, Unit>
        {
            public Dictionary<int, double> fractionCompleteByPeriod;
            internal ResetPeriodProgress(Dictionary<int, double> fractionCompleteByPeriod) { this.fractionCompleteByPeriod = fractionCompleteByPeriod; }
            public override Unit Invoke(int i, Customization.CustomizedDiff diff)
            {
                fractionCompleteByPeriod[i] = 0.0;
                return null;
            }
        }

        /// <summary>Records a period's progress and reports the average over all periods.</summary>
        [Serializable]
        internal sealed class PeriodProgressReporter : FSharpFunc<double, Unit>
        {
            public FSharpFunc<int, Unit> reportPercent;
            public Dictionary<int, double> fractionCompleteByPeriod;
            public double invNumPeriods;
            public int periodId;

            internal PeriodProgressReporter(FSharpFunc<int, Unit> reportPercent, Dictionary<int, double> fractionCompleteByPeriod, double invNumPeriods, int periodId)
            {
                this.reportPercent = reportPercent;
                this.fractionCompleteByPeriod = fractionCompleteByPeriod;
                this.invNumPeriods = invNumPeriods;
                this.periodId = periodId;
            }

            public override Unit Invoke(double fraction)
            {
                double total = 0.0;
                lock (fractionCompleteByPeriod)
                {
                    fractionCompleteByPeriod[periodId] = fraction;
                    foreach (var kv in fractionCompleteByPeriod) total += kv.Value;
                }
                reportPercent.Invoke((int)(100.0 * total * invNumPeriods));
                return null;
            }
        }

        /// <summary>
        /// Simulates one period: from the before snapshot, the progress up to the next data date
        /// (actual starts and finishes replayed, work done down to the after snapshot's remaining
        /// durations) in the simulation's forward-pass mode, then, back in P6 mode, the revisions
        /// one batch at a time, each annotated and measured by how it moves the target finish.
        /// </summary>
        [Serializable]
        internal sealed class DiffSimulator : FSharpFunc<Customization.CustomizedDiff, DiffSimulation>
        {
            public CancellationToken token;
            public ApplicationContext ctx;
            public ScheduleInputsOutputsCache inputsCache;
            public FSharpFunc<int, Unit> reportPercent;
            public CustomizedDataset dataset;
            public Dictionary<int, double> fractionCompleteByPeriod;
            public double invNumPeriods;
            public SimulationParameters simulationParameters;

            internal DiffSimulator(CancellationToken token, ApplicationContext ctx, ScheduleInputsOutputsCache inputsCache, FSharpFunc<int, Unit> reportPercent, CustomizedDataset dataset, Dictionary<int, double> fractionCompleteByPeriod, double invNumPeriods, SimulationParameters simulationParameters)
            {
                this.token = token;
                this.ctx = ctx;
                this.inputsCache = inputsCache;
                this.reportPercent = reportPercent;
                this.dataset = dataset;
                this.fractionCompleteByPeriod = fractionCompleteByPeriod;
                this.invNumPeriods = invNumPeriods;
                this.simulationParameters = simulationParameters;
            }

            public override DiffSimulation Invoke(Customization.CustomizedDiff diff)
            {
                CachedScheduleInputs cached;
                lock (inputsCache) cached = acquireDiffInputs(inputsCache, diff.id, dataset, diff, null);
                try
                {
                    return simulate(cached.inputs, diff);
                }
                finally
                {
                    lock (inputsCache) cached.Dispose();
                }
            }

            private DiffSimulation simulate(ScheduleInputs<ProcessedCalendar> inputs, Customization.CustomizedDiff diff)
            {
                var parameters = simulationParameters;
                var target = parameters.target;
                var unified = dataset.unified;
                var numActs = inputs.activities.rawArrayUnsafe.Length;
                var periodStart = diff.before.dataDate;
                var periodFinish = diff.after.dataDate;
                var outputs = createScheduleOutputs(inputs);
                var buffers = outputs.buffers;
                var forwardPass = outputs.forwardPass;
                var backwardPassA = new FSharpRef<ScheduleCalculationBackwardPassOutput>(outputs.backwardPass);
                var backwardPassB = new FSharpRef<ScheduleCalculationBackwardPassOutput>(createScheduleOutputs(inputs).backwardPass);
                var getTargetFinish = new TargetFinishOfForwardPass(inputs, target);
                var events = new List<SimulationEvent>();
                var consumptionIntervals = new List<DurationConsumptionInterval>();
                var scheduleRevisionEvents = new List<ValueTuple<int, ScheduleRevisionBatch>>();
                TypedIndexArray<int> initialRemLags;
                lock (inputsCache) initialRemLags = inputsCache.initialRemLagsCache[diff.id].Item1;

                SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPassA.contents);
                var maxProjectFinish = new FSharpRef<int>(forwardPass.cuj);
                var initialTargetFinish = getTargetFinish.Invoke(forwardPass);
                var currTargetFinish = new FSharpRef<int>(initialTargetFinish);

                void switchForwardPassMode(ForwardPassMode mode, int at)
                {
                    inputs.currentForwardPassMode = mode;
                    SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPassB.contents);
                    updateMaxProjectFinish(maxProjectFinish, forwardPass);
                    var newTargetFinish = getTargetFinish.Invoke(forwardPass);
                    events.Add(new SimulationEvent(events.Count, at, at, newTargetFinish - currTargetFinish.contents, SimulationEventDetail.NewForwardPassModeChangedTo(mode)));
                    var swap = backwardPassA.contents;
                    backwardPassA.contents = backwardPassB.contents;
                    backwardPassB.contents = swap;
                    currTargetFinish.contents = newTargetFinish;
                }

                // Progress, in the simulation's forward-pass mode.
                var switchToSDAModeEventIdx = events.Count;
                switchForwardPassMode(ForwardPassMode.SDA, periodStart);
                var upcomingActualStarts = new Queue<ActivityStartedEvent>(diff.actualStarts);
                var upcomingActualFinishes = new Queue<ActivityFinishedEvent>(diff.actualFinishes);
                var actMinRemainingBeforeStall = new Dictionary<int, int>();
                var remainingForActivity = new RemainingForActivity(inputs, diff);
                foreach (var act in diff.inProgressActsAtPeriodStart)
                {
                    var remaining = remainingForActivity.Invoke(act);
                    actMinRemainingBeforeStall[remaining.Item1] = remaining.Item2;
                }
                var startingActivities = new List<int>();
                var finishingActivities = new List<int>();
                var startingEarlyActivities = new HashSet<(int, int)>();
                var finishingEarlyActivities = new HashSet<(int, int)>();
                var earlyActuals = new List<EarlyActual>();
                // Actual dates at the period start itself are applied before the first interval.
                while (upcomingActualStarts.Count > 0 && upcomingActualStarts.Peek().ama <= periodStart) startingActivities.Add(upcomingActualStarts.Dequeue().alz);
                while (upcomingActualFinishes.Count > 0 && upcomingActualFinishes.Peek().amc <= periodStart) finishingActivities.Add(upcomingActualFinishes.Dequeue().amb);
                applyActualsAtIntervalFinish(parameters, inputs, diff, events, buffers, forwardPass, actMinRemainingBeforeStall, getTargetFinish,
                    startingActivities, finishingActivities, startingEarlyActivities, finishingEarlyActivities, earlyActuals,
                    backwardPassA, backwardPassB, maxProjectFinish, currTargetFinish, periodStart);
                if (periodFinish > periodStart)
                {
                    var periodLength = periodFinish - periodStart;
                    var reportingUnit = Math.Max(1, periodLength / 100);
                    simulateProgressIntervals(token, createProgressCallback(reportPercent, fractionCompleteByPeriod, invNumPeriods, diff.id), parameters, inputs, diff, events,
                        periodStart, periodFinish, 1.0 / periodLength, reportingUnit, buffers, forwardPass, upcomingActualStarts, upcomingActualFinishes,
                        actMinRemainingBeforeStall, new TypedIndexArray<int>(new int[inputs.calendars.rawArrayUnsafe.Length]),
                        new TypedIndexArray<bool>(new bool[numActs]), new TypedIndexArray<bool>(new bool[numActs]), new TypedIndexArray<bool>(new bool[numActs]),
                        new HashSet<int>(), new SchedulingEngine.ImpulseData(int.MaxValue, int.MaxValue, int.MaxValue) { actMinRemainingBeforeStall = actMinRemainingBeforeStall }, getTargetFinish, new int[numActs],
                        new List<int>(), new List<int>(), new List<int>(), new HashSet<int>(), startingActivities, finishingActivities,
                        startingEarlyActivities, finishingEarlyActivities, new List<int>(), new HashSet<int>(), new List<StartJump>(), new List<FinishJump>(),
                        new List<ActivityInterval>(), earlyActuals, consumptionIntervals, backwardPassA, backwardPassB, maxProjectFinish, currTargetFinish,
                        new FSharpRef<int>(int.MaxValue), new FSharpRef<bool>(false), new FSharpRef<int>(0), new FSharpRef<int>(periodStart + reportingUnit), periodStart);
                }

                // Revisions, in P6 mode, at the period finish.
                var switchToP6ModeEventIdx = events.Count;
                switchForwardPassMode(ForwardPassMode.P6, periodFinish);
                var after = diff.after;
                var floats = new RevisionFloats(target, inputs, buffers, forwardPass, backwardPassB.contents);
                var numRemDurationUpdates = 0;
                foreach (var batch in diff.syntheticBatches)
                {
                    var generated = new List<SyntheticEvent>();
                    foreach (var slot in batch.slots)
                    {
                        if (slot.IsSyntheticEvent)
                        {
                            generated.Add(slot.Item);
                            continue;
                        }
                        for (var a = 0; a < numActs; a++)
                        {
                            var act = inputs.activities.rawArrayUnsafe[a];
                            if ((act.exists_hasSuspension & 0x80) == 0 || act.actualFinish < int.MaxValue) continue;
                            if (act.remainingDuration == after.activityRemainingDuration.rawArrayUnsafe[a]) continue;
                            generated.Add(SyntheticEvent.NewForecastDurationChanged(new ForecastDurationChangedEvent(a, after.projectId,
                                diff.before.activityRemainingDuration.rawArrayUnsafe[a], act.remainingDuration, after.activityRemainingDuration.rawArrayUnsafe[a])));
                            numRemDurationUpdates++;
                        }
                    }
                    var annotated = new AnnotatedSyntheticEvent[generated.Count];
                    for (var e = 0; e < annotated.Length; e++)
                        annotated[e] = applyAndAnnotateSyntheticEvent(unified.schedule, unified.snapshots, dataset.analyzed.structures, inputs, floats, generated[e]);
                    SchedulingEngine.schedule(target, inputs, buffers, forwardPass, backwardPassB.contents);
                    updateMaxProjectFinish(maxProjectFinish, forwardPass);
                    var newTargetFinish = getTargetFinish.Invoke(forwardPass);
                    var delta = newTargetFinish - currTargetFinish.contents;
                    var revision = new ScheduleRevisionBatch(batch, generated.ToArray(), annotated, Math.Max(0, delta), Math.Min(0, delta));
                    scheduleRevisionEvents.Add(new ValueTuple<int, ScheduleRevisionBatch>(events.Count, revision));
                    events.Add(new SimulationEvent(events.Count, periodFinish, periodFinish, delta, SimulationEventDetail.NewRevision(revision)));
                    currTargetFinish.contents = newTargetFinish;
                }

                var maxActivityFloat = 0;
                var finalBackwardPass = backwardPassB.contents;
                for (var a = 0; a < numActs; a++)
                {
                    var act = inputs.activities.rawArrayUnsafe[a];
                    if ((act.exists_hasSuspension & 0x80) == 0 || act.actualFinish < int.MaxValue) continue;
                    var activityFloat = Math.Min(finalBackwardPass.cum.rawArrayUnsafe[a], finalBackwardPass.cun.rawArrayUnsafe[a]);
                    if (activityFloat < int.MaxValue / 2) maxActivityFloat = Math.Max(maxActivityFloat, activityFloat);
                }
                lock (fractionCompleteByPeriod) fractionCompleteByPeriod[diff.id] = 1.0;
                return new DiffSimulation(diff, new TypedIndexArray<SimulationEvent>(events.ToArray()), scheduleRevisionEvents.ToArray(),
                    switchToSDAModeEventIdx, switchToP6ModeEventIdx, numRemDurationUpdates, initialRemLags, initialTargetFinish,
                    currTargetFinish.contents, maxProjectFinish.contents, maxActivityFloat, consumptionIntervals.ToArray());
            }
        }
    }
}
