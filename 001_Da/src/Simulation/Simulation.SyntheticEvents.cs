/*
 * Applies recorded synthetic edits to mutable schedule inputs one event at a time, and tags each
 * edit with the activity float measured before and after it. The dispatcher changes ScheduleInputs
 * in place and reads floats through the shared RevisionFloats object, so events must be applied in
 * their recorded order. The file also picks the target finish for a backward pass, compares and
 * normalizes sequences of simulation events, and handles the end of an interval: it writes actual
 * starts and finishes, reschedules, and records activities whose forecast dates ran past that
 * interval.
 */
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
        /// <summary>
        /// Matches the event case, changes the schedule for it, and wraps the event with the after
        /// float first and the before float second. Several cases hand off to annotate helpers and
        /// pass null as their last argument. An unmatched case throws MatchFailureException.
        /// </summary>
        internal static AnnotatedSyntheticEvent applyAndAnnotateSyntheticEvent(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, TypedIndexArray<ScheduleStructure.AnalyzedStructure> structures, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent event_)
        {
            if (event_ is SyntheticEvent.StructureChanged structureChanged)
            {
                var eventArgs = structureChanged.item;
                int revision = eventArgs.amd;
                // The before floats must be read before applyStructureChangeBatch runs, so that
                // they describe the unchanged schedule; rescheduledFloats is called only after the
                // change.
                var before = floats.copyFloats();
                applyStructureChangeBatch(unifiedSchedule, schedule, snapshots.rawArrayUnsafe[revision], eventArgs.ame);
                var after = floats.rescheduledFloats();

                // Reduces the before-float pair to a single value for the activities touched by
                // this batch.
                int beforeFloat = ScheduleStructure.getBatchMinBeforeActivityFloat(unifiedSchedule.cwu, before.Item1, before.Item2, eventArgs.ame);

                return AnnotatedSyntheticEvent.NewAnnotatedStructureChanged(new EventWithFloats<int, int, StructureChangedEvent>(ScheduleStructure.getBatchMinAfterActivityFloat(unifiedSchedule.cwu, after.Item1, after.Item2, eventArgs.ame), beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.StructureInverted structureInverted)
            {
                var eventArgs = structureInverted.item;
                int revision = eventArgs.amf;
                var snapshot = snapshots.rawArrayUnsafe[revision];
                var batches = eventArgs.amg;
                var before = floats.copyFloats();
                // Every batch is applied against the same snapshot of revision amf before any
                // after float is read.
                for (int batchIndex = 0; batchIndex < batches.Length; batchIndex++)
                    applyStructureChangeBatch(unifiedSchedule, schedule, snapshot, batches[batchIndex]);
                int newStructureIndex = eventArgs.ami;
                var structure = structures.rawArrayUnsafe[newStructureIndex];
                // Switches the schedule to the new structure index and replaces its topological
                // order. The ALAP list is then sorted in place by each activity's cnj entry: if
                // cnj gives 5 for activity 2 and 3 for activity 7, activity 7 comes first.
                schedule.structure = eventArgs.ami;
                schedule.topoSortedActivityIds = structure.cni;
                ResizeArray.sortBy<int, int>(FSharpFunc<int, int>.FromConverter(actId => structure.cnj.rawArrayUnsafe[actId]), schedule.topoSortedAlapActivityIds);
                var after = floats.rescheduledFloats();

                // Both values start at int.MaxValue so that Math.Min leaves the smallest value
                // over all batches; if the array has no batches, both stay at int.MaxValue.
                int beforeFloat = int.MaxValue, afterFloat = int.MaxValue;
                foreach (var batch in batches)
                {
                    beforeFloat = Math.Min(beforeFloat, ScheduleStructure.getBatchMinBeforeActivityFloat(unifiedSchedule.cwu, before.Item1, before.Item2, batch));
                    afterFloat = Math.Min(afterFloat, ScheduleStructure.getBatchMinAfterActivityFloat(unifiedSchedule.cwu, after.Item1, after.Item2, batch));
                }

                return AnnotatedSyntheticEvent.NewAnnotatedStructureInverted(new EventWithFloats<int, int, StructureInvertedEvent>(afterFloat, beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.CalendarEdited calendarEdited)
            {
                var eventArgs = calendarEdited.item;
                // Replaces calendar slot amj with processed calendar amn and its version amm, both
                // taken from the unified schedule.
                schedule.calendars.rawArrayUnsafe[eventArgs.amj] = unifiedSchedule.cwv.processedCalendars.rawArrayUnsafe[eventArgs.amn];
                schedule.calendarVersions.rawArrayUnsafe[eventArgs.amj] = unifiedSchedule.cwv.versions.rawArrayUnsafe[eventArgs.amm];
                // The returned floats are dropped; the call is made only to reschedule after the
                // calendar swap. The activity count is reported as 0.
                floats.rescheduledFloats();
                return AnnotatedSyntheticEvent.NewAnnotatedCalendarEdited(new CalendarEditWithActivityCount<CalendarEditedEvent, int>(eventArgs, 0));
            }
            else if (event_ is SyntheticEvent.CalendarReassigned calendarReassigned)
            {
                var eventArgs = calendarReassigned.item;
                // The before float is read before calendarId changes. afterFloat is evaluated
                // inside the return expression, so it runs after the assignment.
                int beforeFloat = floats.activityFloat(eventArgs.amo);
                schedule.activities.rawArrayUnsafe[eventArgs.amo].calendarId = eventArgs.amq;

                return AnnotatedSyntheticEvent.NewAnnotatedCalendarReassigned(new EventWithFloats<int, int, ActivityCalendarReassignedEvent>(floats.afterFloat(eventArgs.amo), beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityTypeChanged activityTypeChanged)
            {
                var eventArgs = activityTypeChanged.item;
                int beforeFloat = floats.activityFloat(eventArgs.ams);
                var activityParameters = schedule.activities.rawArrayUnsafe[eventArgs.ams];
                Primavera.ActivityType actType = eventArgs.amu;
                // The low three bits hold the activity type. Masking with ~7 clears them, and the
                // new type is then added: a value of 21 with type 2 gives 16 + 2 = 18. The type
                // must fit in 0..7, or it spills into the higher bits.
                activityParameters.predsOffset_activityType = (activityParameters.predsOffset_activityType & ~7) + (int)actType;
                // A finished activity (actualFinish below int.MaxValue) gets 0 remaining. Any
                // other activity takes its remaining duration from the snapshot of revision amr,
                // looked up by the activity's id field.
                activityParameters.remainingDuration = (activityParameters.actualFinish < int.MaxValue ? 0 : snapshots.rawArrayUnsafe[eventArgs.amr].activityRemainingDuration.rawArrayUnsafe[activityParameters.id]);

                return AnnotatedSyntheticEvent.NewAnnotatedActivityTypeChanged(new EventWithFloats<int, int, ActivityTypeChangedEvent>(floats.afterFloat(eventArgs.ams), beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.ConstraintChanged)
            {
                return annotateConstraintChanged(structures, schedule, floats, event_, null);
            }
            else if (event_ is SyntheticEvent.ActualStartImproperlyChanged)
            {
                return annotateActualStartChanged(snapshots, schedule, floats, event_, null);
            }
            else if (event_ is SyntheticEvent.ActualFinishImproperlyChanged)
            {
                return annotateActualFinishChanged(snapshots, schedule, floats, event_, null);
            }
            else if (event_ is SyntheticEvent.ForecastDurationChanged forecastDurationChanged)
            {
                var eventArgs = forecastDurationChanged.item;
                int beforeFloat = floats.activityFloat(eventArgs.anj);
                var activityParameters = schedule.activities.rawArrayUnsafe[eventArgs.anj];
                // int.MaxValue in actualFinish means no actual finish, so only unfinished
                // activities take the new duration ann; finished ones keep 0.
                activityParameters.remainingDuration = (activityParameters.actualFinish == int.MaxValue ? eventArgs.ann : 0);

                return AnnotatedSyntheticEvent.NewAnnotatedForecastDurationChanged(new EventWithRevisedFloats<int, int, ForecastDurationChangedEvent>(floats.afterFloat(eventArgs.anj), beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.SuspendResumeChanged)
            {
                return annotateSuspendResumeChanged(schedule, floats, event_, null);
            }
            else if (event_ is SyntheticEvent.ActivityWbsNodeChanged activityWbsNodeChanged)
            {
                var eventArgs = activityWbsNodeChanged.item;
                int beforeFloat = floats.activityFloat(eventArgs.ant);
                schedule.activityWbsNodes.rawArrayUnsafe[eventArgs.ant] = eventArgs.anv;

                // No reschedule happens here, so the before float is reported in both positions.
                return AnnotatedSyntheticEvent.NewAnnotatedActivityWbsNodeChanged(new EventWithFloats<int, int, ActivityWbsNodeChangedEvent>(beforeFloat, beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.ActivityNameChanged activityNameChanged)
            {
                var eventArgs = activityNameChanged.item;
                int beforeFloat = floats.activityFloat(eventArgs.anw);
                schedule.activityNames.rawArrayUnsafe[eventArgs.anw] = eventArgs.any;

                return AnnotatedSyntheticEvent.NewAnnotatedActivityNameChanged(new EventWithRevisedFloats<int, int, ActivityNameChangedEvent>(beforeFloat, beforeFloat, eventArgs));
            }
            else if (event_ is SyntheticEvent.LagChanged)
            {
                return annotateLagChanged(unifiedSchedule, schedule, floats, event_, null);
            }
            else if (event_ is SyntheticEvent.WbsNodeNameChanged wbsNodeNameChanged)
            {
                var eventArgs = wbsNodeNameChanged.item;
                // Only the WBS node name changes, and the event is returned without floats.
                schedule.wbsNodeNames.rawArrayUnsafe[eventArgs.aoe] = eventArgs.aog;

                return AnnotatedSyntheticEvent.NewAnnotatedWbsNodeNameChanged(eventArgs);
            }
            else throw new MatchFailureException();
        }

        /// <summary>
        /// For an activity target, a completed activity gives its actual finish and any other
        /// status gives the forward pass cug entry for that activity. Every other target kind gives
        /// the forward pass cuj value.
        /// </summary>
        public static int getTargetFinish<a>(SchedulingEngine.BackwardPassTarget target, Types.ScheduleInputs<a> scheduleInputs, Types.ScheduleCalculationForwardPassOutput forwardPass)
        {
            if (target is SchedulingEngine.BackwardPassTarget.Activity actTarget)
            {
                var actId = actTarget.item;
                switch (forwardPass.ctz.rawArrayUnsafe[actId])
                {
                    case Types.ActivityStatus.Complete:
                        return scheduleInputs.activities.rawArrayUnsafe[actId].actualFinish;
                    default:
                        return forwardPass.cug.rawArrayUnsafe[actId];
                }
            }
            else return forwardPass.cuj;
        }

        /// <summary>
        /// Maps 0, 1 and 2 to Critical, NearCritical and NonCritical; any other index throws.
        /// </summary>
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

        /// <summary>
        /// The length check must come first, because ArrayModule.Zip throws on arrays of different
        /// lengths. The four dictionaries are shared by one EventsEqual instance across all pairs,
        /// so the comparison keeps state and runs pair by pair in order; ForAll stops at the first
        /// unequal pair.
        /// </summary>
        public static bool areSimEventSequencesEquivalent(SimulationEvent[] simEvents1, SimulationEvent[] simEvents2)
        {
            if (simEvents1.Length != simEvents2.Length)
                return false;

            var actRemainingIntervals = new Dictionary<int, (IntervalStatus, Criticality)>();
            var actStartFinishStabilities = new Dictionary<int, (bool, bool)>();
            var actStartFinishMilestones = new Dictionary<int, (bool, bool)>();
            var activityStats = new Dictionary<int, (int, int, bool, bool, bool)>();

            return ArrayModule.ForAll<Tuple<SimulationEvent, SimulationEvent>>(
                new EventsEqual(actRemainingIntervals, actStartFinishStabilities, actStartFinishMilestones, activityStats),
                ArrayModule.Zip<SimulationEvent, SimulationEvent>(simEvents1, simEvents2));
        }

        /// <summary>
        /// Array.chunk groups events using IntervalEventsEqual, which shares one dictionary across
        /// the whole pass. MergeEventGroup then turns each group, together with its index, into one
        /// event.
        /// </summary>
        public static SimulationEvent[] normalizeSimEvents(SimulationEvent[] simEvents)
        {
            var activityStatusesBeforeFinish = new Dictionary<int, (IntervalStatus, Criticality)>();
            return ArrayModule.MapIndexed<SimulationEvent[], SimulationEvent>(MergeEventGroup.Instance,
                UtilFs.Collections.Array.chunk<SimulationEvent>(new IntervalEventsEqual(activityStatusesBeforeFinish), simEvents));
        }

        /// <summary>
        /// Nothing happens, not even clearing the reused buffers, when no activity starts or
        /// finishes at intervalFinish. Otherwise the method writes actuals, reschedules, emits at
        /// most one EarlyActuals event, swaps the backward-pass buffers and updates the stall
        /// bookkeeping.
        /// </summary>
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
                // The forecast dates must be collected before the actuals are written, because
                // SchedulingEngine.schedule overwrites forwardPassOutput. Starting activities are
                // read from cuf and finishing activities from cug, and only values later than
                // intervalFinish are kept.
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
                    scheduleInputs.activities.rawArrayUnsafe[startingActivityId].actualStart = intervalFinish;
                foreach (int finishingActivityId in finishingActivities)
                {
                    var activityParams = scheduleInputs.activities.rawArrayUnsafe[finishingActivityId];
                    // An actual start that was already recorded is kept; int.MaxValue means there
                    // is none, and the interval end is used in that case.
                    if (!(activityParams.actualStart < int.MaxValue))
                        activityParams.actualStart = intervalFinish;
                    activityParams.actualFinish = intervalFinish;
                    activityParams.remainingDuration = 0;
                }
                // Reschedules into forwardPassOutput and into the B backward buffer, which leaves
                // the A buffer holding the previous pass for the checks below.
                SchedulingEngine.schedule(parameters.target, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                updateMaxProjectFinish(maxProjectFinish, forwardPassOutput);
                int targetFinish = getTargetFinish.Invoke(forwardPassOutput);
                earlyActuals_.Clear();
                foreach ((int finishingActivityId, int actualFinish) in startingEarlyActivities_)
                {
                    var act = scheduleInputs.activities.rawArrayUnsafe[finishingActivityId];
                    // Activities whose type bits equal 2 are skipped in this loop, and those equal
                    // to 1 are skipped in the next one.
                    if ((act.predsOffset_activityType & 7) != 2)
                    {
                        // Set only when the new target finish is earlier than the current one and
                        // the previous backward pass, held in A, flags this activity in cut.
                        bool isTodoFinishOfAct = targetFinish < currTargetFinish.contents && backwardPassOutputA.contents.cut.rawArrayUnsafe[finishingActivityId];
                        var calendar = scheduleInputs.calendars.rawArrayUnsafe[act.calendarId];
                        // Counts the working minutes on the activity's own calendar between the
                        // interval end and the recorded forecast value.
                        int quickestStart = calendar.GetWorkingMinutesBetweenUnsafe(intervalFinish, actualFinish);
                        earlyActuals_.Add(new EarlyActual(finishingActivityId, actualFinish, quickestStart, true, false, isTodoFinishOfAct));
                    }
                }
                foreach ((int startingActivityId, int actualStart) in finishingEarlyActivities_)
                {
                    var act = scheduleInputs.activities.rawArrayUnsafe[startingActivityId];
                    if ((act.predsOffset_activityType & 7) != 1)
                    {
                        bool isQuickestFinish = targetFinish < currTargetFinish.contents && backwardPassOutputA.contents.cuu.rawArrayUnsafe[startingActivityId];
                        var calendar = scheduleInputs.calendars.rawArrayUnsafe[act.calendarId];
                        int quickestStart = calendar.GetWorkingMinutesBetweenUnsafe(intervalFinish, actualStart);
                        bool isNew = !actMinRemainingBeforeStall.ContainsKey(startingActivityId);
                        earlyActuals_.Add(new EarlyActual(startingActivityId, actualStart, quickestStart, false, isNew, isQuickestFinish));
                    }
                }
                // The event carries the change in target finish: a new target of 900 against a
                // current 1000 gives -100.
                if (earlyActuals_.Count > 0)
                    events.Add(new SimulationEvent(events.Count * 1, intervalFinish, intervalFinish, targetFinish - currTargetFinish.contents, SimulationEventDetail.NewEarlyActuals(earlyActuals_.ToArray())));
                // Swaps the buffers so that the pass just computed becomes A, and the old A
                // becomes the scratch buffer for the next call.
                var fwdPassA = backwardPassOutputA.contents;
                var fwdPassB = backwardPassOutputB.contents;
                backwardPassOutputA.contents = fwdPassB;
                backwardPassOutputB.contents = fwdPassA;

                // Updated only after the delta above has been computed from the old value.
                currTargetFinish.contents = targetFinish;
                foreach (int startingActivity in startingActivities)
                {
                    int minRemaining = diff.after.activityRemainingDuration.rawArrayUnsafe[startingActivity];
                    // Stores the remaining duration minus the after-diff remaining, floored at 0:
                    // 600 - 480 = 120, while 480 - 600 gives 0. Add throws if the activity is
                    // already present, so an activity must not start twice.
                    actMinRemainingBeforeStall.Add(startingActivity, Math.Max(0, scheduleInputs.activities.rawArrayUnsafe[startingActivity].remainingDuration - minRemaining));
                }
                // A finishing activity must have been registered when it started, unless it is
                // listed in actsWithImproperStarts; otherwise the method throws.
                foreach (int finishingActivity in finishingActivities)
                    if (!actMinRemainingBeforeStall.Remove(finishingActivity) && !diff.actsWithImproperStarts.Contains(finishingActivity))
                        throw new Exception("finishing act wasn't in actMinRemainingBeforeStall");
            }
        }
    }
}
