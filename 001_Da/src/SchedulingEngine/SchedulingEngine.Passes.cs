using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Da;
using static Da.Types;
using ProcessedCalendar = Da.Calendars.ProcessedCalendar;

// The program's CPM scheduling engine: forward pass, backward pass, critical set, remaining lags.
// Times are real minutes from the unified base date; durations and lags are working minutes
// (durations on the activity's calendar, lags on the predecessor's: the P6 default lag calendar).
// Floats are real minutes (late - early), as the simulation consumes them.
public static partial class SchedulingEngine
{
    const int RelExistsIgnoredMask = unchecked((int)0xC0000000);
    const int RelExists = int.MinValue;
    const int RelIsFinal = 0x08000000;
    const int RelIdMask = 0x01FFFFFF;

    static bool relIsActive(int flags) => (flags & RelExistsIgnoredMask) == RelExists;

    static Primavera.RelationshipType relTypeOf(int flags) => (Primavera.RelationshipType)((flags >> 25) & 3);

    /// <summary>The relationship leaves the predecessor at its finish (FS, FF), else at its start (SS, SF).</summary>
    static bool isFromFinish(Primavera.RelationshipType t) => t == Primavera.RelationshipType.FS || t == Primavera.RelationshipType.FF;

    /// <summary>The relationship holds the successor's finish (FF, SF), else its start (FS, SS).</summary>
    static bool isToFinish(Primavera.RelationshipType t) => t == Primavera.RelationshipType.FF || t == Primavera.RelationshipType.SF;

    static bool isStartMilestone(ActivityParameters a) => (Primavera.ActivityType)(a.predsOffset_activityType & 7) == Primavera.ActivityType.StartMilestone;

    static bool isFinishMilestone(ActivityParameters a) => (Primavera.ActivityType)(a.predsOffset_activityType & 7) == Primavera.ActivityType.FinishMilestone;

    // Working-time conversions; instants before the base date count as working time.
    static int working(ProcessedCalendar cal, int t) => t <= 0 ? t : cal.ToWorkingTime(t);

    static int realStart(ProcessedCalendar cal, int w) => w < 0 ? cal.ToRealTimeStart(0) + w : cal.ToRealTimeStart(w);

    static int realFinish(ProcessedCalendar cal, int w) => w <= 0 ? w : cal.ToRealTimeFinish(w);

    static bool isWorkingMinute(ProcessedCalendar cal, int t) => t >= 0 && cal.ToWorkingTime(t + 1) > cal.ToWorkingTime(t);

    /// <summary>The date a relationship imposes on its successor's start (FS, SS) or finish (FF, SF).</summary>
    static int drivingDate<T>(ScheduleInputs<T> inputs, int flags, ActivityParameters pred, int predRemStart, int predRemFinish, bool predIsPushed, out bool isPushed, out bool anchorIsActual) where T : ProcessedCalendar
    {
        var type = relTypeOf(flags);
        int relId = flags & RelIdMask;
        bool fromFinish = isFromFinish(type);
        int anchor;
        if (fromFinish)
        {
            anchorIsActual = pred.actualFinish < int.MaxValue;
            anchor = anchorIsActual ? pred.actualFinish : predRemFinish;
        }
        else
        {
            anchorIsActual = pred.actualStart < int.MaxValue;
            anchor = anchorIsActual ? pred.actualStart : predRemStart;
        }
        isPushed = predIsPushed && !anchorIsActual;
        ProcessedCalendar lagCal = inputs.calendars.rawArrayUnsafe[pred.calendarId];
        if (anchorIsActual)
        {
            // The lag still to elapse counts from the data date.
            int remLag = inputs.remLags.rawArrayUnsafe[relId];
            if (remLag == 0) return anchor;
            int w = working(lagCal, inputs.dataDate) + remLag;
            return fromFinish ? realFinish(lagCal, w) : realStart(lagCal, w);
        }
        int lag = inputs.lags.rawArrayUnsafe[relId];
        if (lag == 0) return anchor;
        int wl = working(lagCal, anchor) + lag;
        return fromFinish && !isPushed ? realFinish(lagCal, wl) : realStart(lagCal, wl);
    }

    /// <summary>
    /// CPM forward pass: remaining early dates from the data date, in topological order. With
    /// updateRemainingLags, the remaining lags of relationships whose anchor is actual are first run
    /// down by the working time elapsed since the previous pass's data date.
    /// </summary>
    public static void forwardPass<T>(bool updateRemainingLags, ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd, Impulse impulse, ImpulseData impulseData) where T : ProcessedCalendar
    {
        int dd = inputs.dataDate;
        ActivityParameters[] acts = inputs.activities.rawArrayUnsafe;
        RelationshipParameters[] preds = inputs.predecessorRelationships.rawArrayUnsafe;
        T[] cals = inputs.calendars.rawArrayUnsafe;
        ActivityStatus[] statuses = fwd.ctz.rawArrayUnsafe;
        bool[] hasRetainedAncestor = fwd.cua.rawArrayUnsafe;
        bool[] startHasRetainedAncestor = fwd.cub.rawArrayUnsafe;
        int[] relDrivingDates = fwd.cuc.rawArrayUnsafe;
        bool[] relDrivingDateIsActive = fwd.cud.rawArrayUnsafe;
        bool[] relDrivingDateIsRetained = fwd.cue.rawArrayUnsafe;
        int[] remStarts = fwd.cuf.rawArrayUnsafe;
        int[] remFinishes = fwd.cug.rawArrayUnsafe;
        int[] logicalStarts = fwd.cuh.rawArrayUnsafe;

        if (updateRemainingLags && dd > fwd.cty)
        {
            int prev = fwd.cty;
            int[] remLags = inputs.remLags.rawArrayUnsafe;
            for (int relId = 0; relId < preds.Length; relId++)
            {
                int flags = preds[relId].exists_ignored_hasLag_unused_isFinal_relType_id;
                if (!relIsActive(flags) || remLags[relId] <= 0) continue;
                ActivityParameters pred = acts[preds[relId].relatedId];
                int anchor = isFromFinish(relTypeOf(flags)) ? pred.actualFinish : pred.actualStart;
                if (anchor == int.MaxValue || anchor >= dd) continue;
                int from = Math.Max(anchor, prev);
                int elapsed = cals[pred.calendarId].GetWorkingMinutesBetween(Math.Max(0, from), dd);
                remLags[relId] = Math.Max(0, remLags[relId] - elapsed);
            }
        }
        fwd.cty = dd;
        fwd.cui.Clear();

        // Forward impulse: work that starts at the data date slips by an infinitesimal, unless it is
        // in progress with work left before it stalls; a date so pushed sits at the right limit of its
        // working position (matters across non-working gaps).
        bool[] pushedStart = impulse == Impulse.Forward ? new bool[acts.Length] : null;
        bool[] pushedFinish = impulse == Impulse.Forward ? new bool[acts.Length] : null;

        int projectFinish = int.MinValue;
        int[] order = inputs.topoSortedActivityIds;
        for (int k = 0; k < order.Length; k++)
        {
            int id = order[k];
            ActivityParameters a = acts[id];
            int off = a.predsOffset_activityType >> 3;
            bool exists = (a.exists_hasSuspension & 128) != 0;
            if (!exists || a.actualFinish < int.MaxValue)
            {
                if (off >= 0)
                {
                    for (int idx = off; ; idx++)
                    {
                        int flags = preds[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                        int relId = flags & RelIdMask;
                        relDrivingDateIsActive[relId] = false;
                        relDrivingDateIsRetained[relId] = false;
                        relDrivingDates[relId] = int.MinValue;
                        if ((flags & RelIsFinal) != 0) break;
                    }
                }
                hasRetainedAncestor[id] = false;
                startHasRetainedAncestor[id] = false;
                if (!exists)
                {
                    statuses[id] = ActivityStatus.Unstarted;
                    remStarts[id] = int.MaxValue;
                    remFinishes[id] = int.MaxValue;
                    logicalStarts[id] = int.MaxValue;
                }
                else
                {
                    statuses[id] = ActivityStatus.Complete;
                    remStarts[id] = a.actualStart < int.MaxValue ? a.actualStart : a.actualFinish;
                    remFinishes[id] = a.actualFinish;
                    logicalStarts[id] = remStarts[id];
                    projectFinish = Math.Max(projectFinish, a.actualFinish);
                }
                continue;
            }

            bool started = a.actualStart < int.MaxValue;
            ProcessedCalendar cal = cals[a.calendarId];
            int startDrive = int.MinValue, finishDrive = int.MinValue;
            bool startDrivePushed = false, finishDrivePushed = false;
            bool retained = false, startRetained = false;
            if (off >= 0)
            {
                for (int idx = off; ; idx++)
                {
                    int flags = preds[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                    int relId = flags & RelIdMask;
                    int p = preds[idx].relatedId;
                    var type = relTypeOf(flags);
                    ActivityParameters pa = acts[p];
                    // The remaining work of an activity in progress waits only on its FS, FF and SF
                    // predecessors (retained logic); its start is past.
                    bool applies = relIsActive(flags) && (pa.exists_hasSuspension & 128) != 0 && !(started && type == Primavera.RelationshipType.SS);
                    if (!applies)
                    {
                        relDrivingDateIsActive[relId] = false;
                        relDrivingDateIsRetained[relId] = false;
                        relDrivingDates[relId] = int.MinValue;
                    }
                    else
                    {
                        int d = drivingDate(inputs, flags, pa, remStarts[p], remFinishes[p], pushedFinish != null && (isFromFinish(type) ? pushedFinish[p] : pushedStart[p]), out bool pushed, out bool actual);
                        relDrivingDates[relId] = d;
                        relDrivingDateIsActive[relId] = true;
                        bool isRetained = started && !actual;
                        relDrivingDateIsRetained[relId] = isRetained;
                        retained |= isRetained || hasRetainedAncestor[p];
                        if (isToFinish(type))
                        {
                            if (d > finishDrive) { finishDrive = d; finishDrivePushed = pushed; }
                            else if (d == finishDrive) finishDrivePushed |= pushed;
                        }
                        else
                        {
                            startRetained |= isRetained || startHasRetainedAncestor[p];
                            if (d > startDrive) { startDrive = d; startDrivePushed = pushed; }
                            else if (d == startDrive) startDrivePushed |= pushed;
                        }
                    }
                    if ((flags & RelIsFinal) != 0) break;
                }
            }
            hasRetainedAncestor[id] = retained;
            startHasRetainedAncestor[id] = startRetained;

            var ct = (ActivityConstraintType)(a.activityConstraint & 7);
            int cd = a.activityConstraint >> 3;
            int dur = isStartMilestone(a) || isFinishMilestone(a) ? 0 : a.remainingDuration;

            // Earliest start.
            int es = dd;
            bool esPushed = pushedStart != null && (!started || (impulseData.actMinRemainingBeforeStall != null && impulseData.actMinRemainingBeforeStall.TryGetValue(id, out int left) && left == 0));
            if (startDrive > es) { es = startDrive; esPushed = startDrivePushed; }
            else if (startDrive == es) esPushed |= startDrivePushed;
            int logicalStart = startDrive;
            if (!started)
            {
                if (ct == ActivityConstraintType.SOOA || ct == ActivityConstraintType.MS)
                {
                    logicalStart = ct == ActivityConstraintType.MS ? cd : Math.Max(logicalStart, cd);
                    int c = Math.Max(dd, cd);
                    if (ct == ActivityConstraintType.MS) { es = c; esPushed = false; }
                    else if (c > es) { es = c; esPushed = false; }
                }
                if (logicalStart == int.MinValue) logicalStart = dd;
            }
            else
            {
                logicalStart = a.actualStart;
                if ((a.exists_hasSuspension & 64) != 0 && inputs.activitySuspendResumeDates.TryGetValue(id, out var sr) && sr.resume != int.MinValue && sr.resume > es)
                {
                    es = sr.resume;
                    esPushed = false;
                }
            }

            // Earliest finish the finish-side logic and constraints allow.
            int fmin = finishDrive;
            bool fminPushed = finishDrivePushed;
            if (ct == ActivityConstraintType.FOOA || ct == ActivityConstraintType.MF)
            {
                int c = Math.Max(dd, cd);
                if (ct == ActivityConstraintType.MF || c > fmin) { fmin = c; fminPushed = false; }
            }

            int ws = working(cal, es);
            int start = realStart(cal, ws);
            bool startPushed = esPushed && start == es;
            int wf = ws + dur;
            bool finishPushed = startPushed;
            if (fmin != int.MinValue)
            {
                int wfMin = working(cal, fmin);
                bool pushedMin = fminPushed && isWorkingMinute(cal, fmin);
                if (ct == ActivityConstraintType.MF && !started)
                {
                    // A mandatory finish overrides the logic, not the data date.
                    wf = Math.Max(working(cal, dd) + dur, wfMin);
                    ws = wf - dur;
                    start = realStart(cal, ws);
                    startPushed = false;
                    finishPushed = false;
                }
                else if (wfMin > wf || (wfMin == wf && pushedMin))
                {
                    finishPushed = pushedMin || (wfMin == wf && finishPushed);
                    wf = wfMin;
                    if (!started)
                    {
                        ws = wf - dur;
                        start = realStart(cal, ws);
                        startPushed = finishPushed;
                    }
                }
            }

            int finish;
            if (isFinishMilestone(a))
            {
                // A finish milestone has a finish only.
                int f0 = realFinish(cal, wf);
                finish = finishPushed || f0 < Math.Max(es, fmin) ? realStart(cal, wf) : f0;
                start = finish;
            }
            else if (dur == 0 && wf == ws)
            {
                if (started) start = es;
                finish = start;
            }
            else
            {
                finish = finishPushed ? realStart(cal, wf) : realFinish(cal, wf);
            }

            statuses[id] = started ? ActivityStatus.InProgress : ActivityStatus.Unstarted;
            remStarts[id] = start;
            remFinishes[id] = finish;
            logicalStarts[id] = logicalStart;
            if (pushedStart != null)
            {
                pushedStart[id] = startPushed;
                pushedFinish[id] = finishPushed;
            }
            projectFinish = Math.Max(projectFinish, finish);
        }
        if (projectFinish == int.MinValue) projectFinish = dd;
        fwd.cuj = projectFinish;

        placeAlapActivities(inputs, buffers, fwd);

        if (impulse != Impulse.None)
        {
            computeImpulseData(inputs, fwd, impulseData);
        }
    }

    /// <summary>
    /// ALAP activities (kept in topological order) are moved as late as their successors' early dates
    /// and the project finish allow, last first.
    /// </summary>
    static void placeAlapActivities<T>(ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd) where T : ProcessedCalendar
    {
        ActivityParameters[] acts = inputs.activities.rawArrayUnsafe;
        RelationshipParameters[] succs = inputs.successorRelationships;
        RelationshipParameters[] preds = inputs.predecessorRelationships.rawArrayUnsafe;
        int[] remStarts = fwd.cuf.rawArrayUnsafe;
        int[] remFinishes = fwd.cug.rawArrayUnsafe;
        int[] backwardRemStarts = buffers.actBackwardRemStarts.rawArrayUnsafe;
        int postAlapFinish = fwd.cuj;
        List<int> alap = inputs.topoSortedAlapActivityIds;
        for (int k = alap.Count - 1; k >= 0; k--)
        {
            int id = alap[k];
            ActivityParameters a = acts[id];
            if ((a.exists_hasSuspension & 128) == 0 || a.actualStart < int.MaxValue || (a.activityConstraint & 7) != (int)ActivityConstraintType.ALAP) continue;
            ProcessedCalendar cal = inputs.calendars.rawArrayUnsafe[a.calendarId];
            int dur = isStartMilestone(a) || isFinishMilestone(a) ? 0 : a.remainingDuration;
            int ews = working(cal, remStarts[id]);
            int ewf = isFinishMilestone(a) ? working(cal, remFinishes[id]) : ews + dur;
            int lwf = int.MaxValue;
            bool hasSuccessor = false;
            for (int idx = a.succsOffset; idx >= 0; idx++)
            {
                int flags = succs[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                int s = succs[idx].relatedId;
                ActivityParameters sa = acts[s];
                var type = relTypeOf(flags);
                if (relIsActive(flags) && (sa.exists_hasSuspension & 128) != 0 && sa.actualFinish == int.MaxValue && !(sa.actualStart < int.MaxValue && !isFromFinish(type) && !isToFinish(type)))
                {
                    hasSuccessor = true;
                    int lag = inputs.lags.rawArrayUnsafe[flags & RelIdMask];
                    int bound = working(cal, isToFinish(type) ? remFinishes[s] : remStarts[s]) - lag;
                    lwf = Math.Min(lwf, isFromFinish(type) ? bound : bound + dur);
                }
                if ((flags & RelIsFinal) != 0) break;
            }
            if (!hasSuccessor) lwf = working(cal, fwd.cuj);
            backwardRemStarts[id] = lwf == int.MaxValue ? int.MaxValue : realStart(cal, lwf - dur);
            if (lwf == int.MaxValue || lwf <= ewf) continue;
            int start = realStart(cal, lwf - dur);
            int finish = dur == 0 ? (isFinishMilestone(a) ? realFinish(cal, lwf) : start) : realFinish(cal, lwf);
            if (isFinishMilestone(a)) start = finish;
            remStarts[id] = start;
            remFinishes[id] = finish;
            postAlapFinish = Math.Max(postAlapFinish, finish);
            // The dates the moved activity imposes on its successors.
            for (int idx = a.succsOffset; idx >= 0; idx++)
            {
                int relId = succs[idx].exists_ignored_hasLag_unused_isFinal_relType_id & RelIdMask;
                int flags = preds[relId].exists_ignored_hasLag_unused_isFinal_relType_id;
                if (fwd.cud.rawArrayUnsafe[relId])
                {
                    fwd.cuc.rawArrayUnsafe[relId] = drivingDate(inputs, flags, a, start, finish, false, out _, out _);
                }
                if ((succs[idx].exists_ignored_hasLag_unused_isFinal_relType_id & RelIsFinal) != 0) break;
            }
        }
        fwd.cuk = postAlapFinish;
    }

    /// <summary>
    /// Offsets from the data date until the next potential calendar change (a working/non-working
    /// boundary of a calendar in use), activity enabling (a remaining start or resume after the data
    /// date) and data-date-driven change (a constraint date or the lapse of a remaining lag).
    /// </summary>
    static void computeImpulseData<T>(ScheduleInputs<T> inputs, ScheduleCalculationForwardPassOutput fwd, ImpulseData impulseData) where T : ProcessedCalendar
    {
        int dd = inputs.dataDate;
        ActivityParameters[] acts = inputs.activities.rawArrayUnsafe;
        RelationshipParameters[] preds = inputs.predecessorRelationships.rawArrayUnsafe;
        int calendarChange = int.MaxValue, enabling = int.MaxValue, dataDateChange = int.MaxValue;
        var seenCalendars = new HashSet<int>();
        for (int id = 0; id < acts.Length; id++)
        {
            ActivityParameters a = acts[id];
            if ((a.exists_hasSuspension & 128) == 0 || a.actualFinish < int.MaxValue) continue;
            if (seenCalendars.Add(a.calendarId))
            {
                ProcessedCalendar cal = inputs.calendars.rawArrayUnsafe[a.calendarId];
                int toChange = isWorkingMinute(cal, dd)
                    ? cal.GetRealTimeDistanceToNextNonworkingPeriod(dd)
                    : realStart(cal, working(cal, dd)) - dd;
                if (toChange > 0) calendarChange = Math.Min(calendarChange, toChange);
            }
            int rs = fwd.cuf.rawArrayUnsafe[id];
            if (rs > dd && rs != int.MaxValue) enabling = Math.Min(enabling, rs - dd);
            if ((a.exists_hasSuspension & 64) != 0 && inputs.activitySuspendResumeDates.TryGetValue(id, out var sr) && sr.resume != int.MinValue && sr.resume > dd)
            {
                enabling = Math.Min(enabling, sr.resume - dd);
            }
            var ct = (ActivityConstraintType)(a.activityConstraint & 7);
            int cd = a.activityConstraint >> 3;
            if (ct != ActivityConstraintType.ASAP && ct != ActivityConstraintType.ALAP && cd > dd)
            {
                dataDateChange = Math.Min(dataDateChange, cd - dd);
            }
        }
        int[] remLags = inputs.remLags.rawArrayUnsafe;
        for (int relId = 0; relId < preds.Length; relId++)
        {
            if (!fwd.cud.rawArrayUnsafe[relId] || remLags[relId] <= 0) continue;
            int flags = preds[relId].exists_ignored_hasLag_unused_isFinal_relType_id;
            ActivityParameters pred = acts[preds[relId].relatedId];
            int anchor = isFromFinish(relTypeOf(flags)) ? pred.actualFinish : pred.actualStart;
            int d = fwd.cuc.rawArrayUnsafe[relId];
            if (anchor != int.MaxValue && d > dd) dataDateChange = Math.Min(dataDateChange, d - dd);
        }
        impulseData.cqa = calendarChange;
        impulseData.cqb = enabling;
        impulseData.cqc = dataDateChange;
    }

    /// <summary>
    /// Backward pass from the target: late dates, total floats (late minus early, real minutes; an
    /// activity that does not lead to the target has int.MaxValue), weak criticality, relationship floats.
    /// </summary>
    static void backwardPass<T>(BackwardPassTarget target, ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd, ScheduleCalculationBackwardPassOutput bwd) where T : ProcessedCalendar
    {
        int dd = inputs.dataDate;
        ActivityParameters[] acts = inputs.activities.rawArrayUnsafe;
        RelationshipParameters[] succs = inputs.successorRelationships;
        RelationshipParameters[] preds = inputs.predecessorRelationships.rawArrayUnsafe;
        int[] remStarts = fwd.cuf.rawArrayUnsafe;
        int[] remFinishes = fwd.cug.rawArrayUnsafe;
        int[] relDrivingDates = fwd.cuc.rawArrayUnsafe;
        bool[] relDrivingDateIsActive = fwd.cud.rawArrayUnsafe;
        int[] startFloats = bwd.cum.rawArrayUnsafe;
        int[] finishFloats = bwd.cun.rawArrayUnsafe;
        int[] lateStarts = bwd.cuo.rawArrayUnsafe;
        int[] lateFinishes = bwd.cup.rawArrayUnsafe;
        int[] logicalLateStarts = bwd.cuq.rawArrayUnsafe;
        bool[] drivenByProjectFinish = bwd.cur.rawArrayUnsafe;
        int[] weakCutoffs = bwd.cus.rawArrayUnsafe;
        bool[] startWeaklyCritical = bwd.cut.rawArrayUnsafe;
        bool[] finishWeaklyCritical = bwd.cuu.rawArrayUnsafe;
        int[] relSuccBiasedFloat = bwd.cuv.rawArrayUnsafe;
        int[] relTotalFloat = bwd.cuw.rawArrayUnsafe;
        bwd.cul = dd;

        int targetId = target is BackwardPassTarget.Activity t ? t.item : -1;
        int targetFinish = targetId < 0
            ? fwd.cuj
            : (acts[targetId].actualFinish < int.MaxValue ? acts[targetId].actualFinish : remFinishes[targetId]);

        System.Array.Fill(relSuccBiasedFloat, int.MaxValue);
        System.Array.Fill(relTotalFloat, int.MaxValue);

        int[] order = inputs.topoSortedActivityIds;
        for (int k = order.Length - 1; k >= 0; k--)
        {
            int id = order[k];
            ActivityParameters a = acts[id];
            bool started = a.actualStart < int.MaxValue;
            bool live = (a.exists_hasSuspension & 128) != 0 && a.actualFinish == int.MaxValue;
            int lwf = int.MaxValue;
            bool byTarget = false;
            if (live)
            {
                ProcessedCalendar cal = inputs.calendars.rawArrayUnsafe[a.calendarId];
                int dur = isStartMilestone(a) || isFinishMilestone(a) ? 0 : a.remainingDuration;
                if (targetId < 0 || targetId == id)
                {
                    lwf = working(cal, targetFinish);
                    byTarget = true;
                }
                for (int idx = a.succsOffset; idx >= 0; idx++)
                {
                    int flags = succs[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                    int relId = flags & RelIdMask;
                    int s = succs[idx].relatedId;
                    var type = relTypeOf(flags);
                    if (relDrivingDateIsActive[relId] && !(started && !isFromFinish(type)))
                    {
                        int succLate = isToFinish(type) ? lateFinishes[s] : logicalLateStarts[s];
                        if (succLate != int.MaxValue)
                        {
                            relSuccBiasedFloat[relId] = succLate - relDrivingDates[relId];
                            int bound = working(cal, succLate) - inputs.lags.rawArrayUnsafe[relId];
                            if (!isFromFinish(type)) bound += dur;
                            if (bound < lwf) { lwf = bound; byTarget = false; }
                        }
                    }
                    if ((flags & RelIsFinal) != 0) break;
                }
                if (lwf != int.MaxValue)
                {
                    var ct = (ActivityConstraintType)(a.activityConstraint & 7);
                    int cd = a.activityConstraint >> 3;
                    if (ct == ActivityConstraintType.MF) lwf = Math.Min(lwf, working(cal, cd));
                    else if (ct == ActivityConstraintType.MS && !started) lwf = Math.Min(lwf, working(cal, cd) + dur);

                    int es = remStarts[id], ef = remFinishes[id];
                    int ewf = working(cal, ef);
                    // The late finish sits on the same side of a non-working gap as the early one.
                    bool finishAtRightLimit = ef != realFinish(cal, ewf);
                    int lf = finishAtRightLimit ? realStart(cal, lwf) : realFinish(cal, lwf);
                    int ls;
                    if (isFinishMilestone(a)) ls = lf;
                    else if (dur == 0 && !started) ls = lf = realStart(cal, lwf);
                    else if (dur == 0) ls = lf;
                    else ls = realStart(cal, lwf - dur);
                    logicalLateStarts[id] = ls;
                    lateStarts[id] = Math.Max(ls, dd);
                    lateFinishes[id] = lf;
                    startFloats[id] = ls - es;
                    finishFloats[id] = lf - ef;
                    drivenByProjectFinish[id] = byTarget;
                    weakCutoffs[id] = ls;
                    continue;
                }
            }
            logicalLateStarts[id] = int.MaxValue;
            lateStarts[id] = int.MaxValue;
            lateFinishes[id] = int.MaxValue;
            startFloats[id] = int.MaxValue;
            finishFloats[id] = int.MaxValue;
            drivenByProjectFinish[id] = false;
            weakCutoffs[id] = int.MaxValue;
        }

        // Relationship total floats, and weak criticality: a critical start (finish) is weakly critical
        // when no critical relationship drives it, i.e. it heads a critical subchain.
        for (int k = 0; k < order.Length; k++)
        {
            int id = order[k];
            ActivityParameters a = acts[id];
            bool startDriven = false, finishDriven = false;
            int off = a.predsOffset_activityType >> 3;
            if (off >= 0 && startFloats[id] != int.MaxValue)
            {
                for (int idx = off; ; idx++)
                {
                    int flags = preds[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                    int relId = flags & RelIdMask;
                    if (relDrivingDateIsActive[relId] && relSuccBiasedFloat[relId] != int.MaxValue)
                    {
                        int p = preds[idx].relatedId;
                        var type = relTypeOf(flags);
                        int predFloat = isFromFinish(type) ? finishFloats[p] : startFloats[p];
                        int succFloat = isToFinish(type) ? finishFloats[id] : startFloats[id];
                        relTotalFloat[relId] = Math.Min(relSuccBiasedFloat[relId], Math.Min(predFloat, succFloat));
                        if (relSuccBiasedFloat[relId] <= 0 && relTotalFloat[relId] <= 0 && isDriving(inputs, a, type, relDrivingDates[relId], remStarts[id], remFinishes[id]))
                        {
                            if (isToFinish(type)) finishDriven = true; else startDriven = true;
                        }
                    }
                    if ((flags & RelIsFinal) != 0) break;
                }
            }
            bool startCritical = startFloats[id] != int.MaxValue && startFloats[id] <= 0;
            bool finishCritical = finishFloats[id] != int.MaxValue && finishFloats[id] <= 0;
            startWeaklyCritical[id] = startCritical && !startDriven && !finishDriven;
            finishWeaklyCritical[id] = finishCritical && !finishDriven && !(startCritical && startDriven);
        }
    }

    /// <summary>The relationship's date is what holds the successor's start (finish): equal in working time.</summary>
    static bool isDriving<T>(ScheduleInputs<T> inputs, ActivityParameters succ, Primavera.RelationshipType type, int drivingDate, int remStart, int remFinish) where T : ProcessedCalendar
    {
        ProcessedCalendar cal = inputs.calendars.rawArrayUnsafe[succ.calendarId];
        int early = isToFinish(type) ? remFinish : remStart;
        return working(cal, drivingDate) >= working(cal, early);
    }

    /// <summary>Forward pass, then the backward pass from the target.</summary>
    public static void schedule<T>(BackwardPassTarget target, ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd, ScheduleCalculationBackwardPassOutput bwd) where T : ProcessedCalendar
    {
        forwardPass(true, inputs, buffers, fwd, Impulse.None, ImpulseDataModule.empty);
        backwardPass(target, inputs, buffers, fwd, bwd);
    }

    /// <summary>As schedule, evaluated an instant after (Forward) or before (Backward) the data date; fills impulseData.</summary>
    public static void scheduleWithImpulse<T>(Impulse impulse, ImpulseData impulseData, BackwardPassTarget target, ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd, ScheduleCalculationBackwardPassOutput bwd) where T : ProcessedCalendar
    {
        forwardPass(true, inputs, buffers, fwd, impulse, impulseData);
        backwardPass(target, inputs, buffers, fwd, bwd);
    }

    /// <summary>
    /// The critical set: from the activities whose late finish the target sets at no float, back along
    /// driving relationships of no float. Also the data-date advance before another activity may join.
    /// </summary>
    public static void computeCriticalSet<T>(CriticalSetCalculationMode mode, ScheduleInputs<T> inputs, ScheduleCalculationBuffers buffers, ScheduleCalculationForwardPassOutput fwd, ScheduleCalculationBackwardPassOutput bwd, ScheduleCalculationCriticalSetOutput criticalSet) where T : ProcessedCalendar
    {
        int dd = inputs.dataDate;
        ActivityParameters[] acts = inputs.activities.rawArrayUnsafe;
        RelationshipParameters[] preds = inputs.predecessorRelationships.rawArrayUnsafe;
        int[] startFloats = bwd.cum.rawArrayUnsafe;
        int[] finishFloats = bwd.cun.rawArrayUnsafe;
        HashSet<int> actIds = criticalSet.criticalSetActIds;
        HashSet<int> relIds = criticalSet.criticalSetRelIds;
        actIds.Clear();
        relIds.Clear();
        List<int> sources = buffers.logicSourceIds;
        Stack<int> stack = buffers.criticalSetVisitationStack;
        sources.Clear();
        stack.Clear();
        for (int id = 0; id < acts.Length; id++)
        {
            if (bwd.cur.rawArrayUnsafe[id] && finishFloats[id] <= 0) sources.Add(id);
        }
        foreach (int id in sources)
        {
            if (actIds.Add(id)) stack.Push(id);
        }
        while (stack.Count > 0)
        {
            int id = stack.Pop();
            ActivityParameters a = acts[id];
            int off = a.predsOffset_activityType >> 3;
            if (off < 0) continue;
            for (int idx = off; ; idx++)
            {
                int flags = preds[idx].exists_ignored_hasLag_unused_isFinal_relType_id;
                int relId = flags & RelIdMask;
                var type = relTypeOf(flags);
                int succFloat = isToFinish(type) ? finishFloats[id] : startFloats[id];
                int p = preds[idx].relatedId;
                if (fwd.cud.rawArrayUnsafe[relId] && acts[p].actualFinish == int.MaxValue && succFloat <= 0
                    && bwd.cuv.rawArrayUnsafe[relId] <= 0
                    && isDriving(inputs, a, type, fwd.cuc.rawArrayUnsafe[relId], fwd.cuf.rawArrayUnsafe[id], fwd.cug.rawArrayUnsafe[id]))
                {
                    relIds.Add(relId);
                    if (actIds.Add(p)) stack.Push(p);
                }
                if ((flags & RelIsFinal) != 0) break;
            }
        }

        // An activity outside the set joins once the data date has reached its remaining start and
        // then eaten its float.
        int next = int.MaxValue;
        for (int id = 0; id < acts.Length; id++)
        {
            if (actIds.Contains(id)) continue;
            ActivityParameters a = acts[id];
            if ((a.exists_hasSuspension & 128) == 0 || a.actualFinish < int.MaxValue) continue;
            int fl = Math.Min(startFloats[id], finishFloats[id]);
            if (fl == int.MaxValue) continue;
            int wait = Math.Max(0, fwd.cuf.rawArrayUnsafe[id] - dd);
            next = Math.Min(next, wait + Math.Max(0, fl));
        }
        criticalSet.timeUntilNextPotentialSetAddition = next == int.MaxValue ? FSharpValueOption<int>.ValueNone : FSharpValueOption<int>.NewValueSome(next);
    }

    /// <summary>
    /// The lag of a relationship still to elapse at the data date: the whole lag while its anchor (the
    /// predecessor's finish for FS/FF, start for SS/SF) is not actual, else what the working time on
    /// the predecessor's calendar since the anchor has not used up.
    /// </summary>
    public static int computeRemainingLag<T>(ScheduleInputs<T> inputs, ActivityParameters succAct, RelationshipParameters predRel) where T : ProcessedCalendar
    {
        int flags = predRel.exists_ignored_hasLag_unused_isFinal_relType_id;
        int lag = inputs.lags.rawArrayUnsafe[flags & RelIdMask];
        if (succAct.actualFinish < int.MaxValue) return 0;
        ActivityParameters pred = inputs.activities.rawArrayUnsafe[predRel.relatedId];
        int anchor = isFromFinish(relTypeOf(flags)) ? pred.actualFinish : pred.actualStart;
        if (anchor == int.MaxValue) return lag;
        int elapsed = anchor < inputs.dataDate ? inputs.calendars.rawArrayUnsafe[pred.calendarId].GetWorkingMinutesBetween(Math.Max(0, anchor), inputs.dataDate) : 0;
        return Math.Max(0, lag - elapsed);
    }
}
