using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Primavera;
using UtilFs.Collections;
using Xunit;
using static Da.Types;
using RT = Primavera.RelationshipType;

namespace Da.Tests
{
    /// <summary>
    /// The CPM engine on a hand-built network. Calendar: every day worked round the clock except
    /// Sunday; the base date is Monday 1 Jan 2024, so day 6 (and 13) is the non-working day. Data date:
    /// day 2. Working time w (days) maps to real time w for w &lt; 6, else w + 1.
    ///
    ///   A  in progress (started day 0), 2 days left            -> 2..4
    ///   B  3 days, FS A                                         -> 4..8  (over the Sunday)
    ///   C  2 days, SS B + 1 day                                 -> 5..8
    ///   D  1 day,  FF B + 1 day                                 -> 8..9
    ///   E  2 days, FS C, start on or after day 9                -> 9..11
    ///   F  1 day,  FS D, SF E + 2 days                          -> 10..11
    ///   G  finish milestone, FS E, FS F, FS H                   -> 11
    ///   H  1 day, ALAP, FS A                                    -> 4..5 early, placed 10..11
    /// </summary>
    public class EngineTests
    {
        const int D = 1440;
        const int A = 0, B = 1, C = 2, Dd = 3, E = 4, F = 5, G = 6, H = 7;

        static readonly (int p, int s, RT t, int lag)[] Rels =
        {
            (A, B, RT.FS, 0), (B, C, RT.SS, D), (B, Dd, RT.FF, D), (C, E, RT.FS, 0), (Dd, F, RT.FS, 0),
            (E, F, RT.SF, 2 * D), (E, G, RT.FS, 0), (F, G, RT.FS, 0), (H, G, RT.FS, 0), (A, H, RT.FS, 0),
        };

        static Calendars.ProcessedCalendar SixDayCalendar(DateTime baseDate)
        {
            var allDay = new[] { new WorkShift(0, 1440) };
            var week = new WorkShift[7][];
            for (int d = 0; d < 7; d++) week[d] = d == (int)DayOfWeek.Sunday ? new WorkShift[0] : allDay;
            var calendar = new Calendar("six days", week, new CalendarException[0], new TimeConversionFactors(24));
            return new Calendars.ProcessedCalendar(0, calendar, 40 * D, baseDate);
        }

        sealed class Network
        {
            public ScheduleInputs<Calendars.ProcessedCalendar> inputs;
            public ScheduleCalculationOutputs outputs;
            public int[] relIdOf;
        }

        /// <summary>Packs activities and relationships the way the unified network does: relationship ids
        /// run per successor, the successor copy is grouped per predecessor. Topological order = ids.</summary>
        static Network Build((int p, int s, RT t, int lag)[] rels, ActivityType[] types, int[] durations, int[] constraints, int[] actualStarts, int dataDate)
        {
            int n = types.Length;
            var bySucc = Enumerable.Range(0, rels.Length).OrderBy(i => rels[i].s).ThenBy(i => i).ToArray();
            var relIdOf = new int[rels.Length];
            for (int id = 0; id < bySucc.Length; id++) relIdOf[bySucc[id]] = id;
            var preds = new RelationshipParameters[rels.Length];
            var predOff = Enumerable.Repeat(-1, n).ToArray();
            var lags = new int[rels.Length];
            for (int id = 0; id < bySucc.Length; id++)
            {
                var r = rels[bySucc[id]];
                if (predOff[r.s] < 0) predOff[r.s] = id;
                bool isFinal = id == bySucc.Length - 1 || rels[bySucc[id + 1]].s != r.s;
                preds[id] = new RelationshipParameters(RelationshipParameters.GetExistsIgnoredHasLagIsFinalRelTypeId(true, false, r.lag != 0, isFinal, r.t, id), r.p);
                lags[id] = r.lag;
            }
            var byPred = Enumerable.Range(0, rels.Length).OrderBy(i => rels[i].p).ThenBy(i => relIdOf[i]).ToArray();
            var succs = new RelationshipParameters[rels.Length];
            var succOff = Enumerable.Repeat(-1, n).ToArray();
            for (int k = 0; k < byPred.Length; k++)
            {
                var r = rels[byPred[k]];
                if (succOff[r.p] < 0) succOff[r.p] = k;
                bool isFinal = k == byPred.Length - 1 || rels[byPred[k + 1]].p != r.p;
                succs[k] = new RelationshipParameters(RelationshipParameters.GetExistsIgnoredHasLagIsFinalRelTypeId(true, false, r.lag != 0, isFinal, r.t, relIdOf[byPred[k]]), r.s);
            }
            var acts = Enumerable.Range(0, n).Select(i => new ActivityParameters(i, ActivityParameters.GetExistsHasSuspension(true, false), 0,
                ActivityParameters.GetPredsOffsetActivityType(predOff[i], types[i]), succOff[i], constraints[i], durations[i],
                actualStarts[i], int.MaxValue)).ToArray();
            var alap = Enumerable.Range(0, n).Where(i => (constraints[i] & 7) == (int)ActivityConstraintType.ALAP).ToList();
            var inputs = new ScheduleInputs<Calendars.ProcessedCalendar>(
                dataDate, new TypedIndexArray<ActivityParameters>(acts), new TypedIndexArray<int>(new int[n]), new TypedIndexArray<int>(new int[n]),
                new TypedIndexArray<ActivityConstraint>(new ActivityConstraint[n]), new Dictionary<int, (int, int)>(),
                new TypedIndexArray<Calendars.ProcessedCalendar>(new[] { SixDayCalendar(new DateTime(2024, 1, 1)) }),
                new TypedIndexArray<UnifiedCalendarVersion>(new UnifiedCalendarVersion[1]),
                new TypedIndexArray<RelationshipParameters>(preds), succs, new TypedIndexArray<int>(lags), new TypedIndexArray<int>((int[])lags.Clone()),
                new TypedIndexArray<int>(new int[1]), 0, Enumerable.Range(0, n).ToArray(), alap, 0, ForwardPassMode.P6);
            return new Network { inputs = inputs, outputs = Simulation.createScheduleOutputs(inputs), relIdOf = relIdOf };
        }

        const int None = int.MaxValue;
        const ActivityType Task = ActivityType.TaskDependent;

        static Network Build()
        {
            var net = Build(Rels, new[] { Task, Task, Task, Task, Task, Task, ActivityType.FinishMilestone, Task },
                new[] { 2 * D, 3 * D, 2 * D, D, 2 * D, D, 0, D },
                new[] { 0, 0, 0, 0, ActivityParameters.GetActivityConstraint(ActivityConstraintType.SOOA, 9 * D), 0, 0, ActivityParameters.GetActivityConstraint(ActivityConstraintType.ALAP, 0) },
                new[] { 0, None, None, None, None, None, None, None }, 2 * D);
            net.inputs.topoSortedActivityIds = new[] { A, B, C, Dd, E, F, H, G };
            return net;
        }

        static void Schedule(Network net, SchedulingEngine.BackwardPassTarget target)
        {
            var o = net.outputs;
            SchedulingEngine.schedule(target, net.inputs, o.buffers, o.forwardPass, o.backwardPass);
            SchedulingEngine.computeCriticalSet(SchedulingEngine.CriticalSetCalculationMode.Normal, net.inputs, o.buffers, o.forwardPass, o.backwardPass, o.criticalSet);
        }

        static int[] Days(TypedIndexArray<int> xs) => xs.rawArrayUnsafe.Select(x => x == int.MaxValue ? -1 : x / D).ToArray();

        [Fact]
        public void ScheduleFromProjectFinishGivesHandWorkedDatesFloatsAndCriticalSet()
        {
            var net = Build();
            Schedule(net, SchedulingEngine.BackwardPassTarget.ProjectFinish);
            var fwd = net.outputs.forwardPass;
            var bwd = net.outputs.backwardPass;
            //                    A  B  C  D  E   F   G   H
            Assert.Equal(new[] { 2, 4, 5, 8, 9, 10, 11, 10 }, Days(fwd.actRemStarts));
            Assert.Equal(new[] { 4, 8, 8, 9, 11, 11, 11, 11 }, Days(fwd.actRemFinishes));
            Assert.Equal(11 * D, fwd.projectFinish);
            Assert.Equal(ActivityStatus.InProgress, fwd.actStatuses.rawArrayUnsafe[A]);
            Assert.Equal(new[] { 3, 5, 7, 9, 9, 10, 11, 10 }, Days(bwd.actLogicalLateStarts));
            Assert.Equal(new[] { 5, 9, 9, 10, 11, 11, 11, 11 }, Days(bwd.actLateFinishes));
            // Floats are real minutes: C's start float spans the Sunday, its finish float does not.
            Assert.Equal(new[] { 1, 1, 2, 1, 0, 0, 0, 0 }, Days(bwd.actStartTotalFloats));
            Assert.Equal(new[] { 1, 1, 1, 1, 0, 0, 0, 0 }, Days(bwd.actFinishTotalFloats));
            var cs = net.outputs.criticalSet;
            Assert.Equal(new[] { E, F, G, H }, cs.criticalSetActIds.OrderBy(x => x).ToArray());
            var expectedRels = new[] { 5, 6, 7, 8 }.Select(i => net.relIdOf[i]).OrderBy(x => x).ToArray();
            Assert.Equal(expectedRels, cs.criticalSetRelIds.OrderBy(x => x).ToArray());
            // A, at the data date with a day of float, is the first that may join.
            Assert.Equal(D, cs.timeUntilNextPotentialSetAddition.Item);
        }

        [Fact]
        public void TargetingAnActivityFloatsOnlyItsAncestorsAndMakesThemCritical()
        {
            var net = Build();
            Schedule(net, SchedulingEngine.BackwardPassTarget.NewActivity(C));
            var bwd = net.outputs.backwardPass;
            Assert.Equal(new[] { 0, 0, 0, -1, -1, -1, -1, -1 }, Days(bwd.actStartTotalFloats));
            Assert.Equal(new[] { 0, 0, 0, -1, -1, -1, -1, -1 }, Days(bwd.actFinishTotalFloats));
            var cs = net.outputs.criticalSet;
            Assert.Equal(new[] { A, B, C }, cs.criticalSetActIds.OrderBy(x => x).ToArray());
            Assert.Equal(new[] { net.relIdOf[0], net.relIdOf[1] }.OrderBy(x => x).ToArray(), cs.criticalSetRelIds.OrderBy(x => x).ToArray());
            Assert.True(cs.timeUntilNextPotentialSetAddition.IsNone);
        }

        [Fact]
        public void AlapActivityIsPlacedAgainstItsSuccessor()
        {
            var net = Build();
            var o = net.outputs;
            SchedulingEngine.forwardPass(false, net.inputs, o.buffers, o.forwardPass, SchedulingEngine.Impulse.None, SchedulingEngine.ImpulseDataModule.empty);
            Assert.Equal(10 * D, o.forwardPass.actRemStarts.rawArrayUnsafe[H]);
            Assert.Equal(11 * D, o.forwardPass.actRemFinishes.rawArrayUnsafe[H]);
            // As soon as possible it would run 4..5.
            net.inputs.activities.rawArrayUnsafe[H].activityConstraint = 0;
            SchedulingEngine.forwardPass(false, net.inputs, o.buffers, o.forwardPass, SchedulingEngine.Impulse.None, SchedulingEngine.ImpulseDataModule.empty);
            Assert.Equal(4 * D, o.forwardPass.actRemStarts.rawArrayUnsafe[H]);
        }

        [Fact]
        public void RemainingLagAfterAnActualFinishRunsDownWithTheDataDate()
        {
            // P finished at day 1; FS lag 2 days to S (1 day).
            var net = Build(new[] { (0, 1, RT.FS, 2 * D) }, new[] { Task, Task }, new[] { 0, D }, new int[2], new[] { 0, None }, 2 * D);
            var inputs = net.inputs;
            inputs.activities.rawArrayUnsafe[0].actualFinish = D;
            inputs.remLags.rawArrayUnsafe[0] = SchedulingEngine.computeRemainingLag(inputs, inputs.activities.rawArrayUnsafe[1], inputs.predecessorRelationships.rawArrayUnsafe[0]);
            Assert.Equal(D, inputs.remLags.rawArrayUnsafe[0]);
            Schedule(net, SchedulingEngine.BackwardPassTarget.ProjectFinish);
            Assert.Equal(3 * D, net.outputs.forwardPass.actRemStarts.rawArrayUnsafe[1]);
            inputs.dataDate = 2 * D + D / 2;
            Schedule(net, SchedulingEngine.BackwardPassTarget.ProjectFinish);
            Assert.Equal(D / 2, inputs.remLags.rawArrayUnsafe[0]);
            Assert.Equal(3 * D, net.outputs.forwardPass.actRemStarts.rawArrayUnsafe[1]);
        }

        [Fact]
        public void RetainedLogicAndMandatoryStart()
        {
            // S in progress with a day left waits for its unfinished FS predecessor P (2..4).
            var net = Build(new[] { (0, 1, RT.FS, 0) }, new[] { Task, Task }, new[] { 2 * D, D }, new int[2], new[] { None, 0 }, 2 * D);
            Schedule(net, SchedulingEngine.BackwardPassTarget.ProjectFinish);
            var fwd = net.outputs.forwardPass;
            Assert.Equal(new[] { 4, 5 }, new[] { fwd.actRemStarts.rawArrayUnsafe[1] / D, fwd.actRemFinishes.rawArrayUnsafe[1] / D });
            Assert.True(fwd.relDrivingDateIsRetained.rawArrayUnsafe[0]);
            // A mandatory start on day 3 overrides the logic; P must then finish a day earlier than it can.
            net = Build(new[] { (0, 1, RT.FS, 0) }, new[] { Task, Task }, new[] { 2 * D, D },
                new[] { 0, ActivityParameters.GetActivityConstraint(ActivityConstraintType.MS, 3 * D) }, new[] { None, None }, 2 * D);
            Schedule(net, SchedulingEngine.BackwardPassTarget.ProjectFinish);
            Assert.Equal(3 * D, net.outputs.forwardPass.actRemStarts.rawArrayUnsafe[1]);
            Assert.Equal(-D, net.outputs.backwardPass.actFinishTotalFloats.rawArrayUnsafe[0]);
            Assert.Contains(0, net.outputs.criticalSet.criticalSetActIds);
        }

        [Fact]
        public void ForwardImpulseMovesAFinishAtANonWorkingGapAcrossIt()
        {
            // X (4 days from Wednesday) ends as Sunday begins; an instant later it would end on Monday.
            var net = Build(new (int, int, RT, int)[0], new[] { Task }, new[] { 4 * D }, new int[1], new[] { None }, 2 * D);
            var o = net.outputs;
            var impulse = new SchedulingEngine.ImpulseData(0, 0, 0);
            SchedulingEngine.scheduleWithImpulse(SchedulingEngine.Impulse.Forward, impulse, SchedulingEngine.BackwardPassTarget.ProjectFinish, net.inputs, o.buffers, o.forwardPass, o.backwardPass);
            Assert.Equal(7 * D, o.forwardPass.projectFinish);
            Assert.Equal(2 * D, o.forwardPass.actRemStarts.rawArrayUnsafe[0]);
            Assert.Equal(4 * D, impulse.cqa);
            Assert.Equal(int.MaxValue, impulse.cqb);
            SchedulingEngine.schedule(SchedulingEngine.BackwardPassTarget.ProjectFinish, net.inputs, o.buffers, o.forwardPass, o.backwardPass);
            Assert.Equal(6 * D, o.forwardPass.projectFinish);
        }

        [Fact]
        public void SimulationStepReachingAnActualFinishEmitsAnEarlyActual()
        {
            // X in progress (started day 0) with 3 days left at the period start, day 2; the next
            // snapshot says it finished on day 3, two days before its forecast.
            var net = Build(new (int, int, RT, int)[0], new[] { Task }, new[] { 3 * D }, new int[1], new[] { 0 }, 2 * D);
            var inputs = net.inputs;
            var o = net.outputs;
            TypedIndexArray<int> ints(int v) => new TypedIndexArray<int>(new[] { v });
            var after = new ScheduleSnapshot(1, null, 4 * D, FSharpValueOption<int>.ValueNone, null, null, null, null, null, null, null, null,
                ints(0), ints(0), ints(3 * D), null, null, new Dictionary<int, (int, int)>(), new int[0], null, null);
            var diff = new Customization.CustomizedDiff(0, null, after, null, new ActivityStartedEvent[0], new[] { new ActivityFinishedEvent(0, 3 * D) },
                new[] { 0 }, new SyntheticBatch[0], new HashSet<int>());
            var parameters = new Simulation.SimulationParameters(SchedulingEngine.BackwardPassTarget.ProjectFinish, 0);
            var getTargetFinish = new Simulation.TargetFinishOfForwardPass(inputs, parameters.target);
            SchedulingEngine.schedule(parameters.target, inputs, o.buffers, o.forwardPass, o.backwardPass);
            var events = new List<Simulation.SimulationEvent>();
            var stall = new Dictionary<int, int> { [0] = 3 * D };
            var backwardA = new FSharpRef<ScheduleCalculationBackwardPassOutput>(o.backwardPass);
            var backwardB = new FSharpRef<ScheduleCalculationBackwardPassOutput>(Simulation.createScheduleOutputs(inputs).backwardPass);
            Simulation.simulateProgressIntervals(System.Threading.CancellationToken.None, FSharpFunc<double, Unit>.FromConverter(_ => null), parameters, inputs, diff, events,
                2 * D, 4 * D, 1.0 / (2 * D), D, o.buffers, o.forwardPass, new Queue<ActivityStartedEvent>(), new Queue<ActivityFinishedEvent>(diff.actualFinishes),
                stall, new TypedIndexArray<int>(new int[1]), new TypedIndexArray<bool>(new bool[1]), new TypedIndexArray<bool>(new bool[1]), new TypedIndexArray<bool>(new bool[1]),
                new HashSet<int>(), new SchedulingEngine.ImpulseData(0, 0, 0), getTargetFinish, new int[1], new List<int>(), new List<int>(), new List<int>(), new HashSet<int>(),
                new List<int>(), new List<int>(), new HashSet<(int, int)>(), new HashSet<(int, int)>(), new List<int>(), new HashSet<int>(), new List<Simulation.StartJump>(),
                new List<Simulation.FinishJump>(), new List<Simulation.ActivityInterval>(), new List<Simulation.EarlyActual>(), new List<Simulation.DurationConsumptionInterval>(),
                backwardA, backwardB, new FSharpRef<int>(o.forwardPass.projectFinish), new FSharpRef<int>(getTargetFinish.Invoke(o.forwardPass)),
                new FSharpRef<int>(int.MaxValue), new FSharpRef<bool>(false), new FSharpRef<int>(0), new FSharpRef<int>(3 * D), 2 * D);

            // X works from day 2 to day 3, then its actual finish pulls the project finish in by two days.
            Assert.True(events[0].detail.IsInterval);
            Assert.Equal((2 * D, 3 * D), (events[0].start, events[0].finish));
            var early = Assert.Single(events, e => e.detail.IsEarlyActuals);
            Assert.Equal(3 * D, early.start);
            Assert.Equal(-2 * D, early.targetFinishDelta);
            var actual = Assert.Single(((Simulation.SimulationEventDetail.EarlyActuals)early.detail).Item);
            Assert.Equal(0, actual.activityId);
            Assert.Equal(3 * D, inputs.activities.rawArrayUnsafe[0].actualFinish);
            Assert.Equal(4 * D, events[events.Count - 1].finish);
        }

        [Fact]
        public void RevisionIsAnnotatedWithTheFloatsBeforeAndAfterIt()
        {
            // B's remaining duration grows from 3 to 5 days: through D (FF) and F its day of float goes and the finish slips a day.
            var net = Build();
            var o = net.outputs;
            var floats = new Simulation.RevisionFloats(SchedulingEngine.BackwardPassTarget.ProjectFinish, net.inputs, o.buffers, o.forwardPass, o.backwardPass);
            var revision = SyntheticEvent.NewForecastDurationChanged(new ForecastDurationChangedEvent(B, 1, 3 * D, 3 * D, 5 * D));
            var annotated = Simulation.applyAndAnnotateSyntheticEvent(null, null, null, net.inputs, floats, revision);
            var item = ((AnnotatedSyntheticEvent.AnnotatedForecastDurationChanged)annotated).Item;
            Assert.Equal((D, 0), (item.beforeFloat, item.afterFloat));
            Assert.Equal(5 * D, net.inputs.activities.rawArrayUnsafe[B].remainingDuration);
            Assert.Equal(12 * D, o.forwardPass.projectFinish);
        }
    }
}
