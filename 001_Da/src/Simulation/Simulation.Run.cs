/*
 * Runs a schedule simulation forward one interval at a time, from intervalStart until an interval
 * reaches periodFinish. Each pass follows the same order. First a forward impulse schedule is run
 * and finish jumps are recorded. Then activities are sorted into postponing, stalling and
 * executing groups, and the interval end is picked as the earliest of nine candidate times.
 * Executing work is consumed up to that end and the schedule is run again. Start jumps and the
 * actuals at that end are applied last. All working state lives in caller-owned lists, queues and
 * FSharpRef cells, so it carries over between passes and to the caller. The two backward-pass
 * buffers are swapped after each scheduling call so that A holds the previous result and B is the
 * next buffer handed to the scheduler.
 */
using System;
using System.Collections.Generic;
using UtilFs.Collections;
using Microsoft.FSharp.Core;
using System.Threading;

namespace Da
{
    using static SchedulingEngine;
    using static Calendars;
    using static Types;
    using static UtilFs.General;

    public static partial class Simulation
    {
        /// <summary>
        /// Loops until stop reaches periodFinish and never returns early otherwise; cancellation
        /// surfaces as the exception from token.ThrowIfCancellationRequested. Each FSharpRef
        /// argument is read and rewritten in place, so its final contents are visible to the caller
        /// afterwards.
        /// </summary>
        internal static void simulateProgressIntervals(CancellationToken token, FSharpFunc<double, Unit> reportFraction, SimulationParameters parameters, ScheduleInputs<ProcessedCalendar> scheduleInputs, Customization.CustomizedDiff diff, List<SimulationEvent> events, int periodStart, int periodFinish, double periodInvLength, int periodReportingUnit, ScheduleCalculationBuffers engineBuffers, ScheduleCalculationForwardPassOutput forwardPassOutput, Queue<ActivityStartedEvent> upcomingActualStarts, Queue<ActivityFinishedEvent> upcomingActualFinishes, Dictionary<int, int> actMinRemainingBeforeStall, TypedIndexArray<int> workingMinInIntervalByCalId, TypedIndexArray<bool> actWasPushed, TypedIndexArray<bool> actIsBeingPushed, TypedIndexArray<bool> actIsShifting, HashSet<int> pseudoShiftingALAPActs, ImpulseData impulseData, FSharpFunc<ScheduleCalculationForwardPassOutput, int> getTargetFinish, int[] actRemStartsCopy, List<int> postponingActivities, List<int> executingActivities, List<int> stallingActivities, HashSet<int> activeActivities, List<int> startingActivities, List<int> finishingActivities, HashSet<(int, int)> startingEarlyActivities, HashSet<(int, int)> finishingEarlyActivities, List<int> executingActivitiesWithFinishJump, HashSet<int> activitiesIgnoringStartJump, List<StartJump> startJumps, List<FinishJump> finishJumps, List<ActivityInterval> activityIntervals, List<EarlyActual> earlyActuals, List<DurationConsumptionInterval> consumptionIntervals, FSharpRef<ScheduleCalculationBackwardPassOutput> backwardPassOutputA, FSharpRef<ScheduleCalculationBackwardPassOutput> backwardPassOutputB, FSharpRef<int> maxProjectFinish, FSharpRef<int> currTargetFinish, FSharpRef<int> nextFutureRemStart, FSharpRef<bool> isCriticalShiftingActivity, FSharpRef<int> numSamples, FSharpRef<int> nextReportingMin, int intervalStart)
        {
            // Maps a shift limit to a criticality band; with nearCriticalMax 120, a limit of 0 or
            // below gives Critical, 60 gives NearCritical and 200 gives NonCritical.
            Criticality criticalityOf(int shiftLimit)
            {
                if (shiftLimit <= 0) return Criticality.Critical;
                if (shiftLimit <= parameters.nearCriticalMax) return Criticality.NearCritical;
                return Criticality.NonCritical;
            }

            // Each iteration simulates one interval [intervalStart, stop); the only exits are the
            // periodFinish break and a cancellation exception.
            while (true)
            {
                // The sample count also paces the cancellation check at the bottom of the loop.
                numSamples.contents++;

                // Snapshots cuf before the forward impulse overwrites forwardPassOutput, so the
                // finish-jump scan compares against values from before this pass.
                System.Array.Copy(forwardPassOutput.cuf.rawArrayUnsafe, actRemStartsCopy, actRemStartsCopy.Length);

                // backwardPassOutputB is the buffer given to the scheduler here; the swap below
                // turns it into A.
                scheduleWithImpulse(Impulse.Forward, impulseData, parameters.target, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                updateMaxProjectFinish(maxProjectFinish, forwardPassOutput);
                int newTargetFinish = getTargetFinish.Invoke(forwardPassOutput);
                // Finish jumps are only recorded when the forward impulse pushed the target finish
                // later; an equal or earlier target leaves finishJumps from the last jump event
                // untouched.
                if (newTargetFinish > currTargetFinish.contents)
                {
                    finishJumps.Clear();
                    TypedIndexArray<ActivityStatus> actStatus = forwardPassOutput.ctz;

                    // Activity position and id coincide (actId = actPos), so the snapshot, status
                    // and flag arrays are all indexed the same way.
                    for (int actPos = 0; actPos < actRemStartsCopy.Length; actPos++)
                    {
                        int actId = actPos * 1;
                        // Only activities whose snapshot value equalled intervalStart and that
                        // were not already pushed are checked.
                        if (!((actRemStartsCopy[actPos] != intervalStart) || (actWasPushed.rawArrayUnsafe[actId])))
                        {
                            switch (actStatus.rawArrayUnsafe[actId])
                            {
                                case ActivityStatus.Unstarted:
                                    // A holds the previous backward pass and B the one just
                                    // produced, so criticality comes from A while the sub-chain
                                    // flags cut and cuu come from B.
                                    bool isStartCritical = backwardPassOutputA.contents.cum.rawArrayUnsafe[actId] <= 0;
                                    bool isStartNearCritical = backwardPassOutputA.contents.cun.rawArrayUnsafe[actId] <= 0;
                                    if (isStartCritical || isStartNearCritical)
                                    {
                                        // An activity counts as pullable unless it starts a
                                        // critical (via cut) or near-critical (via cuu) sub-chain
                                        // in B.
                                        bool isStartOfCriticalSubchainInBC = (isStartCritical && backwardPassOutputB.contents.cut.rawArrayUnsafe[actId]) || (isStartNearCritical && backwardPassOutputB.contents.cuu.rawArrayUnsafe[actId]);
                                        bool isPullable = !isStartOfCriticalSubchainInBC;
                                        finishJumps.Add(new FinishJump(actId, true, isPullable));
                                    }

                                    break;
                                case ActivityStatus.InProgress:
                                    // Only in-progress activities with zero minutes left before
                                    // stalling can form a finish jump; the dictionary indexer
                                    // throws if the id has no entry.
                                    if (actMinRemainingBeforeStall[actId] == 0)
                                    {
                                        // True when cun is 0 or negative, the same near-critical
                                        // test applied to starts above.
                                        bool isFinishNeitherFastNorNearFast = !(backwardPassOutputA.contents.cun.rawArrayUnsafe[actId] > 0);
                                        if (isFinishNeitherFastNorNearFast)
                                        {
                                            bool isFinishOfCriticalSubchainInBC = backwardPassOutputB.contents.cuu.rawArrayUnsafe[actId];
                                            bool isPullable = !isFinishOfCriticalSubchainInBC;
                                            finishJumps.Add(new FinishJump(actId, false, isPullable));
                                        }
                                    }

                                    break;
                            }
                        }
                    }

                    // The event id is the current event count, so ids run 0, 1, 2… in insertion
                    // order; the float value is the target-finish increase.
                    if (finishJumps.Count > 0) { events.Add(new SimulationEvent(events.Count * 1, intervalStart, intervalStart, newTargetFinish - currTargetFinish.contents, SimulationEventDetail.NewFinishJumps(finishJumps.ToArray()))); }
                }

                // Swap so A now holds the buffer just filled and B the older one, which the next
                // scheduling call reuses.
                ScheduleCalculationBackwardPassOutput swap = backwardPassOutputA.contents;
                backwardPassOutputA.contents = backwardPassOutputB.contents;
                backwardPassOutputB.contents = swap;
                currTargetFinish.contents = newTargetFinish;
                // These collections describe only the current interval and are rebuilt from
                // scratch by the scan below.
                postponingActivities.Clear();
                executingActivities.Clear();
                stallingActivities.Clear();
                activeActivities.Clear();
                // int.MaxValue means no later candidate was found; min9 then ignores it.
                nextFutureRemStart.contents = int.MaxValue;
                TypedIndexArray<ActivityParameters> activities = scheduleInputs.activities;
                int actPos_1 = 0;
                TypedIndexArray<int> actFinishes = forwardPassOutput.cuf;

                // The do/while runs over ids 0..Length-1 and is skipped entirely when there are no
                // activities.
                int i = actFinishes.rawArrayUnsafe.Length - 1;
                if (i >= actPos_1)
                {
                    do
                    {
                        int actId_1 = actPos_1 * 1;
                        int actFinish = forwardPassOutput.cuf.rawArrayUnsafe[actId_1];

                        // Activities whose cuf equals intervalStart and that are not being pushed
                        // are active in this interval; other statuses such as finished are not
                        // classified.
                        if (actFinish == intervalStart && !actIsBeingPushed.rawArrayUnsafe[actId_1])
                        {
                            ActivityParameters act = activities.rawArrayUnsafe[actId_1];
                            // Bit 128 of exists_hasSuspension gates every classification here;
                            // activities without it are never active and never set
                            // nextFutureRemStart.
                            if ((act.exists_hasSuspension & 128) != 0)
                            {
                                ActivityStatus status = forwardPassOutput.ctz.rawArrayUnsafe[actId_1];
                                switch (status)
                                {
                                    case ActivityStatus.Unstarted:
                                        postponingActivities.Add(actId_1);
                                        activeActivities.Add(actId_1);
                                        break;
                                    // Zero minutes left before stall puts an in-progress activity
                                    // in the stalling group; otherwise it executes and consumes
                                    // duration in this interval.
                                    case ActivityStatus.InProgress:
                                        if (actMinRemainingBeforeStall[actId_1] == 0)
                                        {
                                            stallingActivities.Add(actId_1);
                                        }
                                        else
                                        {
                                            executingActivities.Add(actId_1);
                                        }

                                        activeActivities.Add(actId_1);
                                        break;
                                }
                            }
                        }
                        else if (actFinish > intervalStart)
                        {
                            // Activities that are shifting only qualify when they are in
                            // pseudoShiftingALAPActs.
                            bool matchesConstraint = !actIsShifting.rawArrayUnsafe[actId_1] || pseudoShiftingALAPActs.Contains(actId_1);
                            if (matchesConstraint)
                            {
                                ActivityParameters futureAct = activities.rawArrayUnsafe[actId_1];
                                if ((futureAct.exists_hasSuspension & 128) != 0)
                                {
                                    // The earliest later cuf becomes a candidate interval end, so
                                    // the interval stops when the next such activity becomes due.
                                    nextFutureRemStart.contents = Math.Min(nextFutureRemStart.contents, actFinish);
                                }
                            }
                        }

                        actPos_1++;
                    }
                    while (actPos_1 != i + 1);
                }

                // The impulse offsets are relative to intervalStart, with int.MaxValue meaning
                // none; for example intervalStart 480 and cqa 60 give 540.
                int nextPotentialCalendarChange = (impulseData.cqa == int.MaxValue) ? int.MaxValue : intervalStart + impulseData.cqa;
                int nextPotentialActEnabling = (impulseData.cqb == int.MaxValue) ? int.MaxValue : intervalStart + impulseData.cqb;
                int nextPotentialDataDateChange = (impulseData.cqc == int.MaxValue) ? int.MaxValue : intervalStart + impulseData.cqc;
                int nextSchedulableStart;
                // The queue heads give the next actual start (ama) and finish (amc); an empty
                // queue yields no candidate.
                if (upcomingActualStarts.Count <= 0)
                {
                    nextSchedulableStart = int.MaxValue;
                }
                else
                {
                    ActivityStartedEvent nextStart = upcomingActualStarts.Peek();
                    nextSchedulableStart = nextStart.ama;
                }

                int nextSchedulableFinish;
                if (upcomingActualFinishes.Count <= 0)
                {
                    nextSchedulableFinish = int.MaxValue;
                }
                else
                {
                    ActivityFinishedEvent nextFinish = upcomingActualFinishes.Peek();
                    nextSchedulableFinish = nextFinish.amc;
                }

                // The executing activity closest to stalling bounds the interval, so no executing
                // activity runs past its stall point; with none executing, this candidate stays
                // int.MaxValue.
                int minRemainingBeforeStall = int.MaxValue;
                foreach (int actId_2 in executingActivities)
                {
                    minRemainingBeforeStall = Math.Min(minRemainingBeforeStall, actMinRemainingBeforeStall[actId_2]);
                }

                int nextPotentialDc = (minRemainingBeforeStall == int.MaxValue) ? int.MaxValue : intervalStart + minRemainingBeforeStall;
                // The scan below sets this flag when a real shifting activity has no more work
                // under the current shift limits, and stops at the first such activity.
                isCriticalShiftingActivity.contents = false;
                TypedIndexArray<int> fastShiftLimit = backwardPassOutputA.contents.cum;
                TypedIndexArray<int> nearFastShiftLimit = backwardPassOutputA.contents.cun;
                int actPos_2 = 0;
                bool hasActShifting = true;

                while (actPos_2 < actIsShifting.rawArrayUnsafe.Length && hasActShifting)
                {
                    int actId_3 = actPos_2 * 1;
                    ActivityParameters shiftingAct = scheduleInputs.activities.rawArrayUnsafe[actId_3];
                    bool hasNoMoreWork;
                    // Near-critical with no actual finish means no more work; otherwise a critical
                    // limit means no more work only when the activity has no actual start.
                    if (nearFastShiftLimit.rawArrayUnsafe[actId_3] <= 0 && !(shiftingAct.actualFinish < int.MaxValue))
                    {
                        hasNoMoreWork = true;
                    }
                    else if (fastShiftLimit.rawArrayUnsafe[actId_3] <= 0)
                    {
                        hasNoMoreWork = !(shiftingAct.actualStart < int.MaxValue);
                    }
                    else
                    {
                        hasNoMoreWork = false;
                    }

                    if (hasNoMoreWork)
                    {
                        // Activities that are only pseudo-shifting ALAP do not count as real
                        // shifting.
                        bool isRealShifting = actIsShifting.rawArrayUnsafe[actId_3] && !pseudoShiftingALAPActs.Contains(actId_3);
                        if (isRealShifting)
                        {
                            isCriticalShiftingActivity.contents = true;
                            hasActShifting = false;
                        }
                    }

                    actPos_2++;
                }

                int nextEvent;
                // With a critical shifting activity, float-based stops are dropped and nextEvent
                // gives no candidate.
                if (isCriticalShiftingActivity.contents)
                {
                    nextEvent = int.MaxValue;
                }
                else
                {
                    // dcLimit is the smallest positive adjusted shift limit among postponing and
                    // stalling activities.
                    int dcLimit = int.MaxValue;
                    foreach (int actId_4 in postponingActivities)
                    {
                        int heightMin = Math.Min(backwardPassOutputA.contents.cum.rawArrayUnsafe[actId_4], backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_4]);
                        // Limits above nearCriticalMax are reduced by it, so the stop lands where
                        // the activity would enter the near-critical band. With nearCriticalMax
                        // 120, a limit of 200 gives 80, a limit of 50 stays 50, and 0 or less is
                        // skipped.
                        int hmin = heightMin > parameters.nearCriticalMax ? heightMin - parameters.nearCriticalMax : heightMin;
                        if (hmin > 0) dcLimit = Math.Min(dcLimit, hmin);
                    }

                    // Stalling activities use only cun, matching the near-critical test used for
                    // their finish jumps.
                    foreach (int actId_5 in stallingActivities)
                    {
                        int heightMin_2 = backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_5];
                        int hmin = heightMin_2 > parameters.nearCriticalMax ? heightMin_2 - parameters.nearCriticalMax : heightMin_2;
                        if (hmin > 0) dcLimit = Math.Min(dcLimit, hmin);
                    }

                    int eventCandidate = intervalStart + dcLimit;
                    // With no limit, intervalStart + int.MaxValue wraps negative for any positive
                    // intervalStart, so a negative sum is read as no candidate.
                    nextEvent = eventCandidate < 0 ? int.MaxValue : eventCandidate;
                }

                // The interval ends at the earliest of the nine candidate times; periodFinish
                // keeps it from running past the period.
                int stop = min9(nextPotentialCalendarChange, nextPotentialActEnabling, nextPotentialDataDateChange, nextSchedulableStart, nextSchedulableFinish, nextPotentialDc, periodFinish, nextEvent, nextFutureRemStart.contents);
                // The scheduling choice below uses an impulse when stop equals this value. That
                // happens either when stop hits the next activity enabling or when an executing
                // activity finishes with a jump.
                int potentialDcLimit = nextPotentialActEnabling;
                executingActivitiesWithFinishJump.Clear();
                if (executingActivities.Count > 0)
                {
                    int calIndex = 0;
                    int indexLimit_5 = scheduleInputs.calendars.rawArrayUnsafe.Length - 1;

                    if (indexLimit_5 >= calIndex)
                    {
                        do
                        {
                            // Working minutes between intervalStart and stop are computed once per
                            // calendar and shared by all executing activities on that calendar.
                            workingMinInIntervalByCalId.rawArrayUnsafe[calIndex * 1] = scheduleInputs.calendars.rawArrayUnsafe[calIndex * 1].GetWorkingMinutesBetween(intervalStart, stop);
                            calIndex++;
                        }
                        while (calIndex != indexLimit_5 + 1);
                    }

                    foreach (int actId_6 in executingActivities)
                    {
                        ActivityParameters act_1 = scheduleInputs.activities.rawArrayUnsafe[actId_6];
                        int workingMinInInterval = workingMinInIntervalByCalId.rawArrayUnsafe[act_1.calendarId];
                        int remainingBeforeStall = actMinRemainingBeforeStall[actId_6];
                        // Work is capped by the minutes left before stalling. For example, 90
                        // working minutes with 60 left before stall consume 60, leave 0 before
                        // stall, and cut remainingDuration by 60.
                        int effectivelyWorkedDuration = Math.Min(workingMinInInterval, remainingBeforeStall);
                        actMinRemainingBeforeStall[actId_6] = remainingBeforeStall - effectivelyWorkedDuration;
                        int remainingDuration = act_1.remainingDuration - effectivelyWorkedDuration;
                        act_1.remainingDuration = remainingDuration;
                        // An activity that completes exactly at stop, when the calendar distance
                        // at stop is not positive, is a finish-jump candidate and forces the
                        // impulse path.
                        if (remainingDuration == 0)
                        {
                            UncompressedCalendar calendar = scheduleInputs.calendars.rawArrayUnsafe[act_1.calendarId].buffers;
                            if (!(calendar.realTimeDistanceToNextNonworkingPeriod[stop] > 0))
                            {
                                executingActivitiesWithFinishJump.Add(actId_6);
                                potentialDcLimit = stop;
                            }
                        }
                    }
                }

                // The data date moves to stop before rescheduling, so the next scheduling call
                // works from the end of this interval.
                scheduleInputs.dataDate = stop;
                // The finish-jump activities are marked shifting before the backward impulse.
                if (stop == potentialDcLimit)
                {
                    foreach (int actId_7 in executingActivitiesWithFinishJump)
                    {
                        actIsShifting.rawArrayUnsafe[actId_7] = true;
                    }

                    scheduleWithImpulse(Impulse.Backward, impulseData, parameters.target, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                }
                else
                {
                    // Without a jump at stop, a plain schedule is enough.
                    schedule(parameters.target, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                }

                updateMaxProjectFinish(maxProjectFinish, forwardPassOutput);
                newTargetFinish = getTargetFinish.Invoke(forwardPassOutput);
                // This difference is the change in target finish over the interval, stored as the
                // interval event's float value.
                int newSumOfTotalFloat = newTargetFinish - currTargetFinish.contents;
                activityIntervals.Clear();
                foreach (int actId_8 in postponingActivities)
                {
                    // Postponing and executing activities use the smaller of cum and cun; stalling
                    // ones use cun only.
                    activityIntervals.Add(new ActivityInterval(actId_8, IntervalStatus.Postponing, criticalityOf(Math.Min(backwardPassOutputA.contents.cum.rawArrayUnsafe[actId_8], backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_8]))));
                }

                foreach (int actId_9 in stallingActivities)
                {
                    activityIntervals.Add(new ActivityInterval(actId_9, IntervalStatus.Stalling, criticalityOf(backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_9])));
                }

                foreach (int actId_10 in executingActivities)
                {
                    activityIntervals.Add(new ActivityInterval(actId_10, IntervalStatus.Executing, criticalityOf(Math.Min(backwardPassOutputA.contents.cum.rawArrayUnsafe[actId_10], backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_10]))));
                }

                // The interval event spans intervalStart to stop and lists every active activity
                // with its group and criticality.
                events.Add(new SimulationEvent(events.Count * 1, intervalStart, stop, newSumOfTotalFloat, SimulationEventDetail.NewInterval(activityIntervals.ToArray())));

                // Second swap of the pass: A becomes the output of the schedule just run.
                swap = backwardPassOutputA.contents;
                backwardPassOutputA.contents = backwardPassOutputB.contents;
                backwardPassOutputB.contents = swap;
                currTargetFinish.contents = newTargetFinish;
                startingActivities.Clear();
                finishingActivities.Clear();
                // Dequeues every actual start dated exactly stop; the loop stops at the first head
                // with another time or when the queue is empty.
                while (true)
                {
                    bool startsNow;
                    if (upcomingActualStarts.Count > 0)
                    {
                        ActivityStartedEvent upcomingStart = upcomingActualStarts.Peek();
                        startsNow = upcomingStart.ama == stop;
                    }
                    else
                    {
                        startsNow = false;
                    }

                    if (!startsNow) break;
                    ActivityStartedEvent startedEvent = upcomingActualStarts.Dequeue();
                    startingActivities.Add(startedEvent.alz);
                }

                // Same for actual finishes dated exactly stop.
                while (true)
                {
                    bool finishesNow;
                    if (upcomingActualFinishes.Count > 0)
                    {
                        ActivityFinishedEvent upcomingFinish = upcomingActualFinishes.Peek();
                        finishesNow = upcomingFinish.amc == stop;
                    }
                    else
                    {
                        finishesNow = false;
                    }

                    if (!finishesNow) break;
                    ActivityFinishedEvent finishedEvent = upcomingActualFinishes.Dequeue();
                    finishingActivities.Add(finishedEvent.amb);
                }

                // The start-jump check only runs on the jump or enabling path chosen above.
                if (stop == potentialDcLimit)
                {
                    activitiesIgnoringStartJump.Clear();
                    foreach (int actId_11 in finishingActivities)
                    {
                        // A finishing activity that was active in this interval and whose cug
                        // equals stop is closed out at stop. It is also excluded from start jumps.
                        if (activeActivities.Contains(actId_11) && forwardPassOutput.cug.rawArrayUnsafe[actId_11] == stop)
                        {
                            activitiesIgnoringStartJump.Add(actId_11);
                            ActivityParameters act_2 = scheduleInputs.activities.rawArrayUnsafe[actId_11];
                            // An actual start is only filled in when none is set yet
                            // (int.MaxValue), so an earlier recorded start is kept.
                            if (!(act_2.actualStart < int.MaxValue)) act_2.actualStart = stop;
                            act_2.actualFinish = stop;
                            act_2.remainingDuration = 0;
                        }
                    }

                    // Reschedules with the closed-out activities so that startAlteredTargetFinish
                    // reflects them.
                    schedule(parameters.target, scheduleInputs, engineBuffers, forwardPassOutput, backwardPassOutputB.contents);
                    updateMaxProjectFinish(maxProjectFinish, forwardPassOutput);

                    int startAlteredTargetFinish = getTargetFinish.Invoke(forwardPassOutput);
                    // Start jumps are recorded only when this reschedule moved the target finish
                    // later, using the same A/B criticality and pullability tests as the finish
                    // jumps.
                    if (startAlteredTargetFinish > currTargetFinish.contents)
                    {
                        startJumps.Clear();
                        foreach (int actId_12 in postponingActivities)
                        {
                            bool isStartCritical = backwardPassOutputA.contents.cum.rawArrayUnsafe[actId_12] <= 0;
                            bool isStartNearCritical = backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_12] <= 0;
                            if ((isStartCritical || isStartNearCritical) && !activitiesIgnoringStartJump.Contains(actId_12))
                            {
                                bool isStartOfCriticalSubchainInBC = (isStartCritical && backwardPassOutputB.contents.cut.rawArrayUnsafe[actId_12]) || (isStartNearCritical && backwardPassOutputB.contents.cuu.rawArrayUnsafe[actId_12]);
                                bool isPullable = !isStartOfCriticalSubchainInBC;
                                startJumps.Add(new StartJump(actId_12, true, isPullable));
                            }
                        }

                        foreach (int actId_13 in stallingActivities)
                        {
                            bool isFinishNeitherFastNorNearFast = !(backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_13] > 0);
                            if (isFinishNeitherFastNorNearFast && !activitiesIgnoringStartJump.Contains(actId_13))
                            {
                                bool isFinishOfCriticalSubchainInBC = backwardPassOutputB.contents.cuu.rawArrayUnsafe[actId_13];
                                bool isPullable = !isFinishOfCriticalSubchainInBC;
                                startJumps.Add(new StartJump(actId_13, false, isPullable));
                            }
                        }

                        // Finish-jump activities only produce a start jump if their
                        // remainingDuration is still 0.
                        foreach (int actId_14 in executingActivitiesWithFinishJump)
                        {
                            ActivityParameters act_3 = scheduleInputs.activities.rawArrayUnsafe[actId_14];
                            if (act_3.remainingDuration == 0)
                            {
                                bool isFinishNeitherFastNorNearFast = !(backwardPassOutputA.contents.cun.rawArrayUnsafe[actId_14] > 0);
                                if (isFinishNeitherFastNorNearFast && !activitiesIgnoringStartJump.Contains(actId_14))
                                {
                                    bool isFinishOfCriticalSubchainInBC = backwardPassOutputB.contents.cuu.rawArrayUnsafe[actId_14];
                                    bool isPullable = !isFinishOfCriticalSubchainInBC;
                                    startJumps.Add(new StartJump(actId_14, false, isPullable));
                                }
                            }
                        }

                        // A start-jump event is zero-length at stop and carries the target-finish
                        // increase.
                        if (startJumps.Count > 0) { events.Add(new SimulationEvent(events.Count * 1, stop, stop, startAlteredTargetFinish - currTargetFinish.contents, SimulationEventDetail.NewStartJumps(startJumps.ToArray()))); }
                    }

                    // This swap and target update only run on the jump path; otherwise A and
                    // currTargetFinish keep the values set after the interval event.
                    swap = backwardPassOutputA.contents;
                    backwardPassOutputA.contents = backwardPassOutputB.contents;
                    backwardPassOutputB.contents = swap;
                    currTargetFinish.contents = startAlteredTargetFinish;
                }

                // Moves activeActivityOffset past the leading run of topologically sorted
                // activities that are finished or lack bit 128. It stops at the first one still
                // open, so later finished activities are not skipped over.
                int[] activityOrder = scheduleInputs.topoSortedActivityIds;
                int finishIndex = scheduleInputs.activeActivityOffset;

                while (true)
                {
                    bool isFinished;
                    if (finishIndex < activityOrder.Length)
                    {
                        int actId_15 = activityOrder[finishIndex];
                        ActivityParameters act_4 = activities.rawArrayUnsafe[actId_15];
                        if (!(act_4.actualFinish < int.MaxValue))
                        {
                            // An activity with no actual finish only counts as finished when bit
                            // 128 is clear.
                            isFinished = (act_4.exists_hasSuspension & 128) == 0;
                        }
                        else
                        {
                            isFinished = true;
                        }
                    }
                    else
                    {
                        isFinished = false;
                    }

                    if (!isFinished) break;
                    finishIndex++;
                }

                scheduleInputs.activeActivityOffset = finishIndex;
                // Actuals at stop are applied after the jump handling, using the starting and
                // finishing lists dequeued above.
                applyActualsAtIntervalFinish(parameters, scheduleInputs, diff, events, engineBuffers, forwardPassOutput, actMinRemainingBeforeStall, getTargetFinish, startingActivities, finishingActivities, startingEarlyActivities, finishingEarlyActivities, earlyActuals, backwardPassOutputA, backwardPassOutputB, maxProjectFinish, currTargetFinish, stop);
                // Records which activities consumed duration over [intervalStart, stop); intervals
                // with nothing executing are left out.
                if (executingActivities.Count > 0)
                {
                    consumptionIntervals.Add(new DurationConsumptionInterval(intervalStart, stop, executingActivities.ToArray()));
                }

                // Reports progress as a fraction of the period. For example, periodStart 0, stop
                // 2500 and periodInvLength 1/10000 report 0.25.
                if (stop >= nextReportingMin.contents)
                {
                    reportFraction.Invoke((stop - periodStart) * periodInvLength);
                    // Advances the next reporting threshold past stop in whole periodReportingUnit
                    // steps, which must be positive for this loop to end.
                    while (stop >= nextReportingMin.contents)
                    {
                        nextReportingMin.contents += periodReportingUnit;
                    }
                }

                // Ends the simulation once an interval reaches periodFinish; the last interval's
                // actuals and report have already been applied.
                if (stop >= periodFinish)
                {
                    break;
                }

                // Cancellation is checked on every eighth sample, when the low three bits of
                // numSamples are zero.
                if ((numSamples.contents & 7) == 0)
                {
                    token.ThrowIfCancellationRequested();
                }

                // The next interval starts where this one stopped.
                intervalStart = stop;
            }
        }
    }
}
