using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using UtilFs.Collections;

namespace Da
{
    public static partial class Simulation
    {
        internal static AnnotatedSyntheticEvent applyAndAnnotateSyntheticEvent(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, TypedIndexArray<ScheduleStructure.akk> structures, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, Random rand, SyntheticEvent event_)
        {
            if (event_ is SyntheticEvent.StructureChanged structureChanged)
            {
                var eventArgs = structureChanged.item;
                int revision = eventArgs.amd;
                applyStructureChangeBatch(unifiedSchedule, schedule, snapshots.rawArrayUnsafe[revision], eventArgs.ame);
                
                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedStructureChanged(new ajw<int, int, StructureChangedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.StructureInverted structureInverted)
            {
                var eventArgs = structureInverted.item;
                int revision = eventArgs.amf;
                var snapshot = snapshots.rawArrayUnsafe[revision];
                var batches = eventArgs.amg;
                for (int batchIndex = 0; batchIndex < batches.Length; batchIndex++)
                    applyStructureChangeBatch(unifiedSchedule, schedule, snapshot, batches[batchIndex]);
                int newStructureIndex = eventArgs.ami;
                var structure = structures.rawArrayUnsafe[newStructureIndex];
                schedule.structure = eventArgs.ami;
                schedule.topoSortedActivityIds = structure.cni;
                ResizeArray.sortBy<int, int>(new aiy(structure), schedule.cyh);

                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedStructureInverted(new ajw<int, int, StructureInvertedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.CalendarEdited calendarEdited)
            {
                var eventArgs = calendarEdited.item;
                schedule.cxy.rawArrayUnsafe[eventArgs.amj] = unifiedSchedule.cwv.cvq.rawArrayUnsafe[eventArgs.amn];
                schedule.cxz.rawArrayUnsafe[eventArgs.amj] = unifiedSchedule.cwv.cvp.rawArrayUnsafe[eventArgs.amm];
                return AnnotatedSyntheticEvent.NewAnnotatedCalendarEdited(new ajx<CalendarEditedEvent, int>(eventArgs, 0));
            }
            else if (event_ is SyntheticEvent.CalendarReassigned calendarReassigned)
            {
                var eventArgs = calendarReassigned.item;
                schedule.cxt.rawArrayUnsafe[eventArgs.amo].calendarId = eventArgs.amq;

                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedCalendarReassigned(new ajw<int, int, ActivityCalendarReassignedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityTypeChanged activityTypeChanged)
            {
                var eventArgs = activityTypeChanged.item;
                var activityParameters = schedule.cxt.rawArrayUnsafe[eventArgs.ams];
                Primavera.ActivityType actType = eventArgs.amu;
                activityParameters.predsOffset_activityType = (activityParameters.ctj & ~7) + (int)actType;
                activityParameters.remainingDuration = (activityParameters.cto < int.MaxValue ? 0 : snapshots.rawArrayUnsafe[eventArgs.amr].cxj.rawArrayUnsafe[activityParameters.ctg]);

                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedActivityTypeChanged(new ajw<int, int, ActivityTypeChangedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityFreeFloatChanged)
            {
                return applyAndAnnotateFreeFloatChanged(structures, schedule, rand, event_, null);
            }
            else if (event_ is SyntheticEvent.ActivityTotalFloatChanged)
            {
                return applyAndAnnotateTotalFloatChanged(snapshots, schedule, rand, event_, null);
            }
            else if (event_ is SyntheticEvent.ActivityDurationChanged)
            {
                return applyAndAnnotateDurationChanged(snapshots, schedule, rand, event_, null);
            }
            else if (event_ is SyntheticEvent.ForecastDurationChanged forecastDurationChanged)
            {
                var eventArgs = forecastDurationChanged.item;
                var activityParameters = schedule.cxt.rawArrayUnsafe[eventArgs.anj];
                activityParameters.remainingDuration = (activityParameters.cto == int.MaxValue ? eventArgs.ann : 0);

                int forwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedForecastDurationChanged(new ajy<int, int, ForecastDurationChangedEvent>(rand.Next(5), forwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityDependencyAdded)
            {
                return applyAndAnnotateDependencyAdded(schedule, rand, event_, null);
            }
            else if (event_ is SyntheticEvent.ActivityWbsNodeChanged activityWbsNodeChanged)
            {
                var eventArgs = activityWbsNodeChanged.item;
                schedule.cxv.rawArrayUnsafe[eventArgs.ant] = eventArgs.anv;

                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedActivityWbsNodeChanged(new ajw<int, int, ActivityWbsNodeChangedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityNameChanged activityNameChanged)
            {
                var eventArgs = activityNameChanged.item;
                schedule.cxu.rawArrayUnsafe[eventArgs.anw] = eventArgs.any;

                int backwardPassType = rand.Next(5);

                return AnnotatedSyntheticEvent.NewAnnotatedActivityNameChanged(new ajy<int, int, ActivityNameChangedEvent>(rand.Next(5), backwardPassType, eventArgs));
            }
            else if (event_ is SyntheticEvent.WbsNodeNameChanged wbsNodeNameChanged)
            {
                var eventArgs = wbsNodeNameChanged.item;
                schedule.cye.rawArrayUnsafe[eventArgs.aoe] = eventArgs.aog;

                return AnnotatedSyntheticEvent.NewAnnotatedWbsNodeNameChanged(eventArgs);
            }
            else if (event_ is SyntheticEvent.ActivityDependencyRemoved)
            {
                return applyAndAnnotateDependencyRemoved(unifiedSchedule, schedule, rand, event_, null);
            }
            else throw new MatchFailureException();
        }

        public static int getTargetFinish<a>(SchedulingEngine.BackwardPassTarget target, Types.ScheduleInputs<a> scheduleInputs, Types.ScheduleCalculationForwardPassOutput forwardPass)
        {
            if (target is SchedulingEngine.BackwardPassTarget.Activity actTarget)
            {
                var actId = actTarget.item;
                switch (forwardPass.ctz.rawArrayUnsafe[actId])
                {
                    case Types.ActivityStatus.Completed:
                        return scheduleInputs.cxt.rawArrayUnsafe[actId].cto;
                    default:
                        return forwardPass.cug.rawArrayUnsafe[actId];
                }
            }
            else return forwardPass.cuj;
        }

        internal static Criticality criticalityFromIndex(int n)
        {
            switch (n)
            {
                case 0: return Criticality.Critical;
                case 1: return Criticality.NearCritical;
                case 2: return Criticality.NonCritical;
                default: throw new Exception("impossible");
            }
        }

        public static bool areSimEventSequencesEquivalent(SimulationEvent[] simEvents1, SimulationEvent[] simEvents2)
        {
            if (simEvents1.Length != simEvents2.Length)
                return false;

            var actRemainingIntervals = new Dictionary<int, (IntervalStatus, Criticality)>();
            var actStartFinishStabilities = new Dictionary<int, (bool, bool)>();
            var actStartFinishMilestones = new Dictionary<int, (bool, bool)>();
            var activityStats = new Dictionary<int, (int, int, bool, bool, bool)>();

            return ArrayModule.ForAll<Tuple<SimulationEvent, SimulationEvent>>(
                new ajl(actRemainingIntervals, actStartFinishStabilities, actStartFinishMilestones, activityStats),
                ArrayModule.Zip<SimulationEvent, SimulationEvent>(simEvents1, simEvents2));
        }

        public static SimulationEvent[] normalizeSimEvents(SimulationEvent[] simEvents)
        {
            var activityStatusesBeforeFinish = new Dictionary<int, (IntervalStatus, Criticality)>();
            return ArrayModule.MapIndexed<SimulationEvent[], SimulationEvent>(ajm.ckv,
                UtilFs.Collections.Array.chunk<SimulationEvent>(new ajo(activityStatusesBeforeFinish), simEvents));
        }

        internal static void applyActualsAtIntervalFinish(SimulationParameters parameters, Types.ScheduleInputs<Calendars.ProcessedCalendar> scheduleInputs, Customization.CustomizedDiff diff, List<SimulationEvent> events,
            Types.ScheduleCalculationBuffers engineBuffers, Types.ScheduleCalculationForwardPassOutput forwardPassOutput, Dictionary<int, int> actMinRemainingBeforeStall,
            FSharpFunc<Types.ScheduleCalculationForwardPassOutput, int> getTargetFinish, List<int> startingActivities, List<int> finishingActivities, HashSet<(int, int)> startingEarlyActivities_,
            HashSet<(int, int)> finishingEarlyActivities_, List<EarlyActual> earlyActuals_, FSharpRef<Types.ScheduleCalculationBackwardPassOutput> backwardPassOutputA, FSharpRef<Types.ScheduleCalculationBackwardPassOutput> backwardPassOutputB, 
            FSharpRef<int> maxProjectFinish, FSharpRef<int> currTargetFinish, int intervalFinish)
        {
            if (startingActivities.Count > 0 || finishingActivities.Count > 0)
            {
                startingEarlyActivities_.Clear();
                finishingEarlyActivities_.Clear();
                foreach (int activityId1 in startingActivities)
                {
                    int activityFinish = forwardPassOutput.cuf.rawArrayUnsafe[activityId1];
                    if (activityFinish > intervalFinish)
                        startingEarlyActivities_.Add((activityId1, activityFinish));
                }
                foreach (int activityId1 in finishingActivities)
                {
                    int activityFinish = forwardPassOutput.cug.rawArrayUnsafe[activityId1];
                    if (activityFinish > intervalFinish)
                        finishingEarlyActivities_.Add((activityId1, activityFinish));
                }
                foreach (int startingActivityId in startingActivities)
                    scheduleInputs.cxt.rawArrayUnsafe[startingActivityId].actualStart = intervalFinish;
                foreach (int finishingActivityId in finishingActivities)
                {
                    var activityParams = scheduleInputs.cxt.rawArrayUnsafe[finishingActivityId];
                    if (!(activityParams.ctn < int.MaxValue))
                        activityParams.actualStart = intervalFinish;
                    activityParams.actualFinish = intervalFinish;
                    activityParams.remainingDuration = 0;
                }
                SchedulingEngine.schedule(parameters.cks, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                updateMaxProjectFinish(maxProjectFinish, forwardPassOutput);
                int targetFinish = getTargetFinish.Invoke(forwardPassOutput);
                earlyActuals_.Clear();
                foreach ((int finishingActivityId, int actualFinish) in startingEarlyActivities_)
                {
                    var act = scheduleInputs.cxt.rawArrayUnsafe[finishingActivityId];
                    if ((act.ctj & 7) != 2)
                    {
                        bool isTodoFinishOfAct = targetFinish < currTargetFinish.contents && backwardPassOutputA.contents.cut.rawArrayUnsafe[finishingActivityId];
                        var calendar = scheduleInputs.cxy.rawArrayUnsafe[act.cti];
                        int quickestStart = calendar.GetWorkingMinutesBetweenUnsafe(intervalFinish, actualFinish);
                        earlyActuals_.Add(new EarlyActual(finishingActivityId, actualFinish, quickestStart, true, false, isTodoFinishOfAct));
                    }
                }
                foreach ((int startingActivityId, int actualStart) in finishingEarlyActivities_)
                {
                    var act = scheduleInputs.cxt.rawArrayUnsafe[startingActivityId];
                    if ((act.ctj & 7) != 1)
                    {
                        bool isQuickestFinish = targetFinish < currTargetFinish.contents && backwardPassOutputA.contents.cuu.rawArrayUnsafe[startingActivityId];
                        var calendar = scheduleInputs.cxy.rawArrayUnsafe[act.cti];
                        int quickestStart = calendar.GetWorkingMinutesBetweenUnsafe(intervalFinish, actualStart);
                        bool isNew = !actMinRemainingBeforeStall.ContainsKey(startingActivityId);
                        earlyActuals_.Add(new EarlyActual(startingActivityId, actualStart, quickestStart, false, isNew, isQuickestFinish));
                    }
                }
                if (earlyActuals_.Count > 0)
                    events.Add(new SimulationEvent(events.Count * 1, intervalFinish, intervalFinish, targetFinish - currTargetFinish.contents, SimulationEventDetail.NewEarlyActuals(earlyActuals_.ToArray())));
                var fwdPassA = backwardPassOutputA.contents;
                var fwdPassB = backwardPassOutputB.contents;
                backwardPassOutputA.contents = fwdPassB;
                backwardPassOutputB.contents = fwdPassA;

                currTargetFinish.contents = targetFinish;
                foreach (int startingActivity in startingActivities)
                {
                    int minRemaining = diff.clc.cxj.rawArrayUnsafe[startingActivity];
                    actMinRemainingBeforeStall.Add(startingActivity, Math.Max(0, scheduleInputs.cxt.rawArrayUnsafe[startingActivity].ctm - minRemaining));
                }
                foreach (int finishingActivity in finishingActivities)
                    if (!actMinRemainingBeforeStall.Remove(finishingActivity) && !diff.cli.Contains(finishingActivity))
                        throw new Exception("finishing act wasn't in actMinRemainingBeforeStall");
            }
        }
    }
}
