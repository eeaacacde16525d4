using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;
using static Da.DelayCalculation;

namespace Da.Tests
{
    /// <summary>
    /// The delay-analysis pipeline on one small project in two updates: in the week between them
    /// Design started on time but kept 16 of its 40 hours, Build's remaining duration grew from 40
    /// to 64 hours and a relationship Inspect → Build was added.
    /// </summary>
    public class PipelineTests
    {
        private static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);

        private static SnapshotToLoad snapshot(string name, int nodeId)
        {
            var info = XerParser.ParseProjectInfos(file(name)).ResultValue.Single();
            return new SnapshotToLoad(nodeId, nodeId + 100, info);
        }

        private static LoadedDataset loadUpdates()
        {
            var result = loadDataset(CancellationToken.None, new[] { snapshot("update2.xer", 2), snapshot("update1.xer", 1) });
            Assert.True(result.IsOk);
            return result.ResultValue;
        }

        private static readonly FSharpFunc<int, Unit> ignorePercent = FuncConvert.FromAction<int>(_ => { });

        private static int act(UnifiedDataset unified, string code) => unified.schedule.cwu.cwp[code];

        private static LoadFailure failureOf(string name)
        {
            var result = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot(name, 2) });
            Assert.True(result.IsError);
            var problem = Assert.Single(result.ErrorValue.problemsByProject);
            Assert.Equal(2, problem.Item1.xerNodeId);
            return problem.Item2;
        }

        [Fact]
        public void TwoUpdatesLoadInDataDateOrder()
        {
            var loaded = loadUpdates();

            Assert.Equal(new[] { new DateTime(2024, 1, 8, 8, 0, 0), new DateTime(2024, 1, 15, 8, 0, 0) },
                loaded.projectInfos.rawArrayUnsafe.Select(p => p.DataDate));
            Assert.Equal(2, loaded.schedules.rawArrayUnsafe.Length);
            Assert.Equal(new DateTime(2024, 1, 2), loaded.baseDate);
        }

        [Fact]
        public void LoadChecksRefuseBadSets()
        {
            Assert.Throws<Exception>(() => loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1) }));
            Assert.Throws<Exception>(() => loadDataset(CancellationToken.None, new[] { snapshot("update2.xer", 1), snapshot("cycle.xer", 2) }));

            var cycle = Assert.IsType<LoadFailure.HasCycle>(failureOf("cycle.xer"));
            Assert.Contains("A1010", cycle.Item.Select(a => a.Code));
            Assert.Contains("A1040", cycle.Item.Select(a => a.Code));
            var unsupported = Assert.IsType<LoadFailure.UsesUnsupportedFeatures>(failureOf("unsupported.xer"));
            Assert.True(unsupported.Item.UsesNonstandardProgressedSchedulingMode);
        }

        [Fact]
        public void DiffFindsTheStartTheDurationAndTheAddedRelationship()
        {
            var unified = unifyDataset(CancellationToken.None, ignorePercent, loadUpdates());
            var diff = Assert.Single(diffDataset(CancellationToken.None, unified).diffs.rawArrayUnsafe);

            var started = Assert.Single(diff.actualStarts);
            Assert.Equal(act(unified, "A1010"), started.alz);
            Assert.Equal((int)(new DateTime(2024, 1, 8, 8, 0, 0) - unified.schedule.cwt).TotalMinutes, started.ama);

            var build = act(unified, "A1020");
            Assert.Equal(40 * 60, diff.aom.activityRemainingDuration.rawArrayUnsafe[build]);
            Assert.Equal(64 * 60, diff.aon.activityRemainingDuration.rawArrayUnsafe[build]);

            var batch = Assert.Single(diff.aoo);
            var added = Assert.Single(batch.addedRelationships);
            var rel = unified.schedule.cwu.cwi.rawArrayUnsafe[added];
            Assert.Equal((act(unified, "A1030"), build), (rel.predActId, rel.succActId));
            Assert.Empty(batch.removedRelationships);
            Assert.Empty(diff.constraintChanges);
        }

        [Fact]
        public void StructureAnalysisOrdersTheUnionOfTheUpdates()
        {
            var unified = unifyDataset(CancellationToken.None, ignorePercent, loadUpdates());
            var analyzed = analyzeStructureOfDataset(CancellationToken.None, ignorePercent, diffDataset(CancellationToken.None, unified));

            var structure = Assert.Single(analyzed.structures.rawArrayUnsafe);
            var order = structure.cni.Select(a => unified.schedule.cwu.cwo.rawArrayUnsafe[a]).ToList();
            Assert.Equal(5, order.Count);
            Assert.True(order.IndexOf("A1030") < order.IndexOf("A1020"), "the relationship added in the second update orders Inspect before Build");
            Assert.All(analyzed.structuresByProject.rawArrayUnsafe, s => Assert.Same(structure, s));

            var diff = Assert.Single(customizeDataset(CancellationToken.None, analyzed).diffs.rawArrayUnsafe);
            Assert.Equal(new[] { true, false }, diff.syntheticBatches.Select(b => b.slots.Single().IsSyntheticEvent));
            Assert.IsType<SyntheticEvent.StructureChanged>(diff.syntheticBatches[0].slots[0].Item);
        }

        [Fact]
        public void SimulationYieldsTheProgressDelayAndTheRevisions()
        {
            var unified = unifyDataset(CancellationToken.None, ignorePercent, loadUpdates());
            var analyzed = analyzeStructureOfDataset(CancellationToken.None, ignorePercent, diffDataset(CancellationToken.None, unified));
            var customized = customizeDataset(CancellationToken.None, analyzed);
            var simulated = simulateDataset(CancellationToken.None, null, new ScheduleInputsOutputsCache(),
                SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, ignorePercent, customized);

            var simulation = Assert.Single(simulated.simulations.rawArrayUnsafe);
            var events = simulation.events.rawArrayUnsafe;
            var progressDelay = events.Where(e => e.detail is Simulation.SimulationEventDetail.Interval).Sum(e => e.targetFinishDelta);
            Assert.True(progressDelay > 0, "Design's missing progress delays the finish");

            var revisions = simulation.scheduleRevisionEvents.Select(r => r.Item2).ToArray();
            var duration = Assert.Single(revisions, r => r.generatedSyntheticEvents.Any(e => e is SyntheticEvent.ForecastDurationChanged));
            var durationEvent = ((SyntheticEvent.ForecastDurationChanged)duration.generatedSyntheticEvents.Single()).Item;
            Assert.Equal((act(unified, "A1020"), 64 * 60), (durationEvent.anj, durationEvent.ann));
            Assert.True(duration.targetFinishPush > 0);
            var structure = Assert.Single(revisions, r => r.generatedSyntheticEvents.Any(e => e is SyntheticEvent.StructureChanged));
            Assert.True(structure.targetFinishPush > 0);
            Assert.True(simulation.finalTargetFinish > simulation.initialTargetFinish);
        }

        [Fact]
        public void ReversedRelationshipStartsANewStructure()
        {
            var loaded = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2), snapshot("update3.xer", 3) }).ResultValue;
            var unified = unifyDataset(CancellationToken.None, ignorePercent, loaded);
            var analyzed = analyzeStructureOfDataset(CancellationToken.None, ignorePercent, diffDataset(CancellationToken.None, unified));

            var structures = analyzed.structures.rawArrayUnsafe;
            Assert.Equal(2, structures.Length);
            Assert.Equal(new[] { structures[0], structures[0], structures[1] }, analyzed.structuresByProject.rawArrayUnsafe);
            var order = structures[1].cni.Select(a => unified.schedule.cwu.cwo.rawArrayUnsafe[a]).ToList();
            Assert.True(order.IndexOf("A1020") < order.IndexOf("A1030"), "the third update orders Build before Inspect");

            var customized = customizeDataset(CancellationToken.None, analyzed);
            var inverted = Assert.IsType<SyntheticEvent.StructureInverted>(customized.diffs.rawArrayUnsafe[1].syntheticBatches[0].slots.Single().Item);
            Assert.Equal((0, 1), (inverted.Item.amh, inverted.Item.ami));
            Assert.Equal(act(unified, "A1010"), Assert.Single(customized.diffs.rawArrayUnsafe[1].actualFinishes).amb);

            var simulated = simulateDataset(CancellationToken.None, null, new ScheduleInputsOutputsCache(),
                SchedulingEngine.BackwardPassTarget.ProjectFinish, 0, ignorePercent, customized);
            Assert.Equal(2, simulated.simulations.rawArrayUnsafe.Length);
        }
    }
}
