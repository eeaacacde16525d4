/*
 * Applies synthetic schedule-edit events to a mutable ScheduleInputs in place, and compares two
 * critical sets to classify how they differ. applySyntheticEvent switches on the event Tag and
 * edits activity, relationship, calendar, WBS and name arrays; constraint and lag edits go through
 * helper methods. Activity and relationship parameters are structs, so they are changed through
 * ref locals that write straight into the backing arrays. The annotate methods make the same
 * change for one event kind but read the activity's float from RevisionFloats before the change
 * and call afterFloat after it, then return both floats with the event. topoSortedAlapActivityIds
 * is kept ordered by the cnj rank of the current structure, and the constraint and
 * structure-inversion paths both depend on that ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Da.Shared;
using UtilFs.Collections;

namespace Da
{
  public static partial class Simulation {
    /// <summary>
    /// Returns Different when the key sets differ, SameSetDifferentFloat when the keys match but
    /// some value differs under F# generic equality, otherwise Same. Example: A={1:3, 2:0} and
    /// B={1:3, 2:4} have equal counts and no missing key, but key 2 differs, so the result is
    /// SameSetDifferentFloat.
    /// </summary>
    internal static CriticalSetStatus compareCriticalSets<TK, TV>(Dictionary<TK, TV> criticalSetA, Dictionary<TK, TV> criticalSetB) where TK : notnull {
        // The loop only looks up A's keys in B, so this count check is what proves the key sets
        // equal: with equal counts and no key of A missing from B, B can hold no extra keys.
        if (criticalSetA.Count != criticalSetB.Count) {
            return CriticalSetStatus.Different;
        }
        bool hasMiss = false;
        bool isDiff = false;
        foreach (KeyValuePair<TK, TV> pair in criticalSetA) {
            if (criticalSetB.TryGetValue(pair.Key, out TV valueB)) {
                // After the first value difference, further equality calls are skipped. The loop
                // still runs to the end because a missing key outranks a value difference.
                if (!isDiff) {
                    isDiff = !Microsoft.FSharp.Core.LanguagePrimitives.GenericEquality(pair.Value, valueB);
                }
            } else {
                hasMiss = true;
            }
        }
        if (hasMiss) {
            return CriticalSetStatus.Different;
        } else if (isDiff) {
            return CriticalSetStatus.SameSetDifferentFloat;
        } else {
            return CriticalSetStatus.Same;
        }
    }

    /// <summary>
    /// Same classification as compareCriticalSets, but for activity-id sets whose floats are stored
    /// in arrays indexed by activity id. Both arrays must be long enough to index every id in
    /// setIdsA.
    /// </summary>
    internal static CriticalSetStatus compareCriticalSetsFromEngineOutput(HashSet<int> setIdsA, int[] actStartTotalFloatA, 
    HashSet<int> setIdsB, int[] actStartTotalFloatB) {
        if (setIdsA.Count != setIdsB.Count) {
            return CriticalSetStatus.Different;
        }
        bool hasMiss = false;
        bool isDiff = false;
        // Floats are compared even for an id missing from setIdsB. That comparison cannot change
        // the result, because any miss gives Different.
        foreach (var actId in setIdsA) {
            if (!hasMiss) {
                hasMiss = !setIdsB.Contains(actId);
            }
            if (!isDiff) {
                isDiff = actStartTotalFloatA[actId] != actStartTotalFloatB[actId];
            }
        }
        if (hasMiss) {
            return CriticalSetStatus.Different;
        } else if (isDiff) {
            return CriticalSetStatus.SameSetDifferentFloat;
        } else {
            return CriticalSetStatus.Same;
        }
    }

    /// <summary>
    /// Writes the new packed constraint (amz) and constraint value (amy) for activity amv. It then
    /// adds or removes the activity in topoSortedAlapActivityIds, based on whether the old packed
    /// code had low three bits equal to 5 and whether the new value equals AsLateAsPossible.
    /// </summary>
    internal static void applyConstraintChanged(TypedIndexArray<ScheduleStructure.AnalyzedStructure> structures, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, 
    SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        ConstraintChangedEvent item = ((SyntheticEvent.ConstraintChanged)@event).item;
        // The ref local makes the later assignment change the array element itself, not a copy of
        // the struct.
        ref Types.ActivityParameters other = ref schedule.activities.rawArrayUnsafe[item.amv];
        bool was_cm = (other.activityConstraint & 7) == 5;
        bool new_cm = item.amy.Equals((object)Primavera.ActivityConstraint.AsLateAsPossible, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        {
            other.activityConstraint = item.amz;
        }
        {
            schedule.activityConstraints.rawArrayUnsafe[item.amv] = item.amy;
        }
        // Leaving the marked state removes the first occurrence of the id. List.Remove does
        // nothing if the id is not present.
        if (was_cm && !new_cm) {
            schedule.topoSortedAlapActivityIds.Remove(item.amv);
            return;
        }
        // When the state is unchanged, the list is already correct: either the id is in it, or it
        // does not belong there.
        if (was_cm && new_cm) { return; }
        if (!new_cm) {
            return;
        }
        // Entering the marked state inserts the id before the first entry whose rank in the
        // current structure's cnj is greater, so the list stays in ascending rank order. Example:
        // for listed ranks [4,7,9] and a new rank of 7, FindIndex stops at 9 (index 2), giving
        // ranks [4,7,7,9]. Equal ranks therefore go after the existing ones.
        int structureId = schedule.structure;
        TypedIndexArray<int> toposorted_rank = structures.rawArrayUnsafe[structureId].cnj;
        int activityId = item.amv;
        int rank = toposorted_rank.rawArrayUnsafe[activityId];
        int num = schedule.topoSortedAlapActivityIds.FindIndex((int y) => (toposorted_rank.rawArrayUnsafe[y] > rank));
        // No entry has a greater rank, so the id goes at the end.
        if (num == -1) {
            schedule.topoSortedAlapActivityIds.Add(item.amv);
            return;
        }
        schedule.topoSortedAlapActivityIds.Insert(num, item.amv);
    }

    /// <summary>
    /// Sets bit 29 of the packed flags when the new lag aod is non-zero and clears it when the lag
    /// is zero. The bit is updated on predecessor relationship anz and on the successor
    /// relationship that unifiedSchedule.cwu.cwl maps anz to. The method then stores the lag and
    /// recomputes the remaining lag from activity aob.
    /// </summary>
    internal static void applyLagChanged(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        LagChangedEvent item = ((SyntheticEvent.LagChanged)@event).item;
        bool hasLag = item.aod != 0;
        ref Types.RelationshipParameters other = ref schedule.predecessorRelationships.rawArrayUnsafe[item.anz];
        // 1 << 29 is 0x20000000. OR sets only that bit, and AND with its complement clears only
        // that bit, so the other packed fields are kept.
        other.exists_ignored_hasLag_unused_isFinal_relType_id = (hasLag ? other.exists_ignored_hasLag_unused_isFinal_relType_id | 1 << 29 : other.exists_ignored_hasLag_unused_isFinal_relType_id & ~(1 << 29));
        ref Types.RelationshipParameters unifiedRel = ref schedule.successorRelationships[unifiedSchedule.cwu.cwl.rawArrayUnsafe[item.anz]];
        unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id = (hasLag ? unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id | 1 << 29 : unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id & ~(1 << 29));
        schedule.lags.rawArrayUnsafe[item.anz] = item.aod;
        // This runs after the flag and the lag are written, so computeRemainingLag receives the
        // updated relationship and a lag array that already holds the new value.
        schedule.remLags.rawArrayUnsafe[item.anz] = SchedulingEngine.computeRemainingLag(schedule, schedule.activities.rawArrayUnsafe[item.aob], other);
    }

    internal static void applySyntheticEvent(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, TypedIndexArray<Types.ScheduleSnapshot> snapshots, TypedIndexArray<ScheduleStructure.AnalyzedStructure> structures, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, SyntheticEvent @event) {
        // Every tag not listed below falls to default and is cast to StructureChanged, so any
        // other event kind throws InvalidCastException there.
        switch (@event.Tag) {
            default: {
                StructureChangedEvent item = ((SyntheticEvent.StructureChanged)@event).item;
                Types.UnifiedSchedule<Calendars.ProcessedCalendar> buf = unifiedSchedule;
                Types.ScheduleInputs<Calendars.ProcessedCalendar> cal = schedule;
                int snapshotId = item.amd;
                // The batch is applied against the snapshot named by the event (amd).
                applyStructureChangeBatch(buf, cal, snapshots.rawArrayUnsafe[snapshotId], item.ame);
                return;
            }

            // All batches are applied in array order against one snapshot before the structure
            // switches. The schedule then takes structure ami and its cni order. The ALAP list is
            // re-sorted by the new cnj ranks, because the rank-based insertion in
            // applyConstraintChanged assumes the list is sorted by the current structure.
            case 1: {
                StructureInvertedEvent item2 = ((SyntheticEvent.StructureInverted)@event).item;
                int snapshotId = item2.amf;
                Types.ScheduleSnapshot snapshot = snapshots.rawArrayUnsafe[snapshotId];
                ScheduleStructure.StructureChangeBatch[] amg = item2.amg;
                int i = 0;
                while (i < amg.Length) {
                    Simulation.applyStructureChangeBatch(unifiedSchedule, schedule, snapshot, amg[i]);
                    i++;
                }
                int structureId = item2.ami;
                ScheduleStructure.AnalyzedStructure finStruct = structures.rawArrayUnsafe[structureId];
                schedule.structure = item2.ami;
                schedule.topoSortedActivityIds = finStruct.cni;
                ResizeArray.sortBy<int, int>(Microsoft.FSharp.Core.FSharpFunc<int, int>.FromConverter((int self) => finStruct.cnj.rawArrayUnsafe[self]), schedule.topoSortedAlapActivityIds);
                return;
            }

            case 2: {
                CalendarEditedEvent item3 = ((SyntheticEvent.CalendarEdited)@event).item;
                // The calendar slot amj takes the processed calendar at index amn and the version
                // at index amm from the unified schedule.
                schedule.calendars.rawArrayUnsafe[item3.amj] = unifiedSchedule.cwv.processedCalendars.rawArrayUnsafe[item3.amn];
                schedule.calendarVersions.rawArrayUnsafe[item3.amj] = unifiedSchedule.cwv.versions.rawArrayUnsafe[item3.amm];
                return;
            }

            case 3: {
                ActivityCalendarReassignedEvent item4 = ((SyntheticEvent.CalendarReassigned)@event).item;
                // Only the calendar id changes; durations and dates are not recomputed here.
                schedule.activities.rawArrayUnsafe[item4.amo].calendarId = item4.amq;
                return;
            }

            case 4: {
                ActivityTypeChangedEvent item5 = ((SyntheticEvent.ActivityTypeChanged)@event).item;
                ref Types.ActivityParameters actParams = ref schedule.activities.rawArrayUnsafe[item5.ams];
                ref Types.ActivityParameters other = ref actParams;
                // Masking with -8 (~7) keeps every bit above the low three and clears those three,
                // then the new type is added. Example: 43 (40 + 3) with amu = 1 gives 40 + 1 = 41.
                // This holds only for type values 0 to 7.
                other.predsOffset_activityType = (actParams.predsOffset_activityType & -8) + (int)item5.amu;
                // int.MaxValue means no actual finish. A finished activity has zero remaining
                // duration; otherwise the remaining duration comes from snapshot amr for this
                // activity id.
                actParams.remainingDuration = ((actParams.actualFinish < int.MaxValue) ? 0 : snapshots.rawArrayUnsafe[item5.amr].activityRemainingDuration.rawArrayUnsafe[actParams.id]);
                return;
            }

            case 5: {
                Simulation.applyConstraintChanged(structures, schedule, @event, null);
                return;
            }

            case 6: {
                ActualStartImproperlyChangedEvent item6 = ((SyntheticEvent.ActualStartImproperlyChanged)@event).item;
                ref Types.ActivityParameters actParams2 = ref schedule.activities.rawArrayUnsafe[item6.anb];
                Microsoft.FSharp.Core.FSharpValueOption<int> ane = item6.ane;
                // No new start: the start is cleared. If the activity had a finish, the finish is
                // cleared too and the snapshot remaining duration is restored, so an activity
                // never keeps a finish without a start.
                if (ane.IsNone) {
                    actParams2.actualStart = int.MaxValue;
                    if (actParams2.actualFinish < int.MaxValue) {
                        actParams2.actualFinish = int.MaxValue;
                        actParams2.remainingDuration = snapshots.rawArrayUnsafe[item6.ana].activityRemainingDuration.rawArrayUnsafe[actParams2.id];
                    }
                    return;
                }
                var newStart = ane.Item;
                actParams2.actualStart = newStart;
                // The finish is moved to the new start when it falls before it, or when the type
                // code is 1 or 2. Example: start 10 and finish 8 become finish 10 with zero
                // remaining duration. An unset finish (int.MaxValue) is never below the new start,
                // so only types 1 and 2 collapse an unfinished activity.
                if (actParams2.actualFinish < newStart || (actParams2.predsOffset_activityType & 7) == 1 || (actParams2.predsOffset_activityType & 7) == 2) {
                    actParams2.actualFinish = newStart;
                    actParams2.remainingDuration = 0;
                }
                return;
            }

            case 7: {
                ActualFinishImproperlyChangedEvent item7 = ((SyntheticEvent.ActualFinishImproperlyChanged)@event).item;
                ref Types.ActivityParameters actParams3 = ref schedule.activities.rawArrayUnsafe[item7.ang];
                Microsoft.FSharp.Core.FSharpValueOption<int> ani = item7.ani;
                // Clearing the finish leaves the actual start in place and restores remaining
                // duration from snapshot anf.
                if (ani.IsNone) {
                    actParams3.actualFinish = int.MaxValue;
                    actParams3.remainingDuration = snapshots.rawArrayUnsafe[item7.anf].activityRemainingDuration.rawArrayUnsafe[actParams3.id];
                    return;
                }
                var newFinish = ani.Item;
                actParams3.actualFinish = newFinish;
                actParams3.remainingDuration = 0;
                // The start is pulled back to the new finish when it is later. An unset start
                // (int.MaxValue) is always later, so setting a finish on an unstarted activity
                // also sets its start to that date. Types 1 and 2 always get start equal to
                // finish.
                if (actParams3.actualStart > newFinish || (actParams3.predsOffset_activityType & 7) == 1 || (actParams3.predsOffset_activityType & 7) == 2) {
                    actParams3.actualStart = newFinish;
                }
                return;
            }

            case 8: {
                ForecastDurationChangedEvent item8 = ((SyntheticEvent.ForecastDurationChanged)@event).item;
                ref Types.ActivityParameters actParams4 = ref schedule.activities.rawArrayUnsafe[item8.anj];
                // A new forecast duration is ignored for a finished activity, whose remaining
                // duration stays at 0.
                actParams4.remainingDuration = ((actParams4.actualFinish < int.MaxValue) ? 0 : item8.ann);
                return;
            }

            case 9: {
                SuspendResumeChangedEvent item9 = ((SyntheticEvent.SuspendResumeChanged)@event).item;
                // Both dates absent: the dictionary entry is removed and bit 6 is cleared (191 is
                // the byte mask with only bit 6, value 64, unset).
                if (item9.anr.IsNone && item9.ans.IsNone) {
                    schedule.activitySuspendResumeDates.Remove(item9.ano);
                    ref Types.ActivityParameters actParams5 = ref schedule.activities.rawArrayUnsafe[item9.ano];
                    ref Types.ActivityParameters other2 = ref actParams5;
                    other2.exists_hasSuspension = (byte)(actParams5.exists_hasSuspension & 191u);
                } else {
                    // The indexer adds or overwrites the entry. A missing resume date is stored as
                    // int.MinValue, and bit 6 is then set.
                    schedule.activitySuspendResumeDates[item9.ano] = ValueTuple.Create<int, int>(Microsoft.FSharp.Core.ValueOption.GetValue<int>(item9.anr), (item9.ans.IsNone ? int.MinValue : (item9.ans.Item * 1)));
                    ref Types.ActivityParameters actParams6 = ref schedule.activities.rawArrayUnsafe[item9.ano];
                    ref Types.ActivityParameters other3 = ref actParams6;
                    other3.exists_hasSuspension = (byte)(actParams6.exists_hasSuspension | 64u);
                }
                return;
            }

            case 0xa: {
                ActivityWbsNodeChangedEvent item10 = ((SyntheticEvent.ActivityWbsNodeChanged)@event).item;
                // The WBS node id amv of activity ant is replaced; no other structure refers to it
                // here.
                schedule.activityWbsNodes.rawArrayUnsafe[item10.ant] = item10.anv;
                return;
            }

            case 0xb: {
                ActivityNameChangedEvent item11 = ((SyntheticEvent.ActivityNameChanged)@event).item;
                schedule.activityNames.rawArrayUnsafe[item11.anw] = item11.any;
                return;
            }

            case 0xc: {
                Simulation.applyLagChanged(unifiedSchedule, schedule, @event, null);
                return;
            }

            case 0xd: {
                WbsNodeNameChangedEvent item12 = ((SyntheticEvent.WbsNodeNameChanged)@event).item;
                schedule.wbsNodeNames.rawArrayUnsafe[item12.aoe] = item12.aog;
                return;
            }
        }
    }

    /// <summary>
    /// Makes the same constraint and ALAP-list change as applyConstraintChanged, written as if/else
    /// rather than early returns. It returns the float read before the change and the float after
    /// it with the event.
    /// </summary>
    internal static AnnotatedSyntheticEvent annotateConstraintChanged(TypedIndexArray<ScheduleStructure.AnalyzedStructure> structures, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        ConstraintChangedEvent item = ((SyntheticEvent.ConstraintChanged)@event).item;
        // The before float has to be read before any schedule field changes.
        int beforeFloat = floats.activityFloat(item.amv);
        ref Types.ActivityParameters other = ref schedule.activities.rawArrayUnsafe[item.amv];
        bool were_cm = (other.activityConstraint & 7) == 5;
        bool new_cm = item.amy.Equals((object)Primavera.ActivityConstraint.AsLateAsPossible, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        {
            other.activityConstraint = item.amz;
        }
        {
            schedule.activityConstraints.rawArrayUnsafe[item.amv] = item.amy;
        }
        if (were_cm && !new_cm) {
            schedule.topoSortedAlapActivityIds.Remove(item.amv);
        } else if (!were_cm && new_cm) { int structureId = schedule.structure;
            TypedIndexArray<int> toposorted_rank = structures.rawArrayUnsafe[structureId].cnj;
            int activityId = item.amv;
            int rank = toposorted_rank.rawArrayUnsafe[activityId];
            int num = schedule.topoSortedAlapActivityIds.FindIndex((int y) => (toposorted_rank.rawArrayUnsafe[y] > rank));
            if (num == -1) {
                schedule.topoSortedAlapActivityIds.Add(item.amv);
            } else {
                schedule.topoSortedAlapActivityIds.Insert(num, item.amv);
            }
        }
        
        // The EventWithFloats arguments are in the order after float, before float, then the
        // event.
        return AnnotatedSyntheticEvent.NewAnnotatedConstraintChanged(new EventWithFloats<int,int,ConstraintChangedEvent>(floats.afterFloat(item.amv), beforeFloat, item));
    }

    /// <summary>
    /// Makes the same actual-start change as case 6 of applySyntheticEvent, between the
    /// before-float and after-float reads for activity anb.
    /// </summary>
    internal static AnnotatedSyntheticEvent annotateActualStartChanged(TypedIndexArray<Types.ScheduleSnapshot> snapshots, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        ActualStartImproperlyChangedEvent item = ((SyntheticEvent.ActualStartImproperlyChanged)@event).item;
        int beforeFloat = floats.activityFloat(item.anb);
        ref Types.ActivityParameters other = ref schedule.activities.rawArrayUnsafe[item.anb];
        Microsoft.FSharp.Core.FSharpValueOption<int> ane = item.ane;
        if (ane.IsNone) {
            other.actualStart = int.MaxValue;
            if (other.actualFinish < int.MaxValue) {
                other.actualFinish = int.MaxValue;
                int num = snapshots.rawArrayUnsafe[item.ana].activityRemainingDuration.rawArrayUnsafe[other.id];
                other.remainingDuration = num;
            }
        } else {
            var newStart = ane.Item;
            other.actualStart = newStart;
            if (other.actualFinish < newStart || (other.predsOffset_activityType & 7) == 1 || (other.predsOffset_activityType & 7) == 2) {
                other.actualFinish = newStart;
                other.remainingDuration = 0;
            }
        }
        
        return AnnotatedSyntheticEvent.NewAnnotatedActualStartImproperlyChanged(new EventWithFloats<int,int,ActualStartImproperlyChangedEvent>(floats.afterFloat(item.anb), beforeFloat, item));
    }

    /// <summary>
    /// Makes the same actual-finish change as case 7, including pulling the start back to the new
    /// finish, and records floats for activity ang.
    /// </summary>
    internal static AnnotatedSyntheticEvent annotateActualFinishChanged(TypedIndexArray<Types.ScheduleSnapshot> snapshots, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        ActualFinishImproperlyChangedEvent item = ((SyntheticEvent.ActualFinishImproperlyChanged)@event).item;
        int beforeFloat = floats.activityFloat(item.ang);
        ref Types.ActivityParameters other = ref schedule.activities.rawArrayUnsafe[item.ang];
        Microsoft.FSharp.Core.FSharpValueOption<int> ani = item.ani;
        if (ani.IsNone) {
            other.actualFinish = int.MaxValue;
            int num = snapshots.rawArrayUnsafe[item.anf].activityRemainingDuration.rawArrayUnsafe[other.id];
            other.remainingDuration = num;
        } else {
            var newFinish = ani.Item;
            other.actualFinish = newFinish;
            other.remainingDuration = 0;
            if (other.actualStart > newFinish || (other.predsOffset_activityType & 7) == 1 || (other.predsOffset_activityType & 7) == 2) {
                other.actualStart = newFinish;
            }
        }
        
        return AnnotatedSyntheticEvent.NewAnnotatedActualFinishImproperlyChanged(new EventWithFloats<int,int,ActualFinishImproperlyChangedEvent>(floats.afterFloat(item.ang), beforeFloat, item));
    }

    /// <summary>
    /// Makes the same suspend/resume change as case 9, and records floats for activity ano.
    /// </summary>
    internal static AnnotatedSyntheticEvent annotateSuspendResumeChanged(Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        SuspendResumeChangedEvent item = ((SyntheticEvent.SuspendResumeChanged)@event).item;
        int beforeFloat = floats.activityFloat(item.ano);
        if (item.anr.IsNone && item.ans.IsNone) {
            schedule.activitySuspendResumeDates.Remove(item.ano);
            ref Types.ActivityParameters actParams = ref schedule.activities.rawArrayUnsafe[item.ano];
            ref Types.ActivityParameters other = ref actParams;
            other.exists_hasSuspension = (byte)(actParams.exists_hasSuspension & 191u);
        } else {
            schedule.activitySuspendResumeDates[item.ano] = ValueTuple.Create<int, int>(Microsoft.FSharp.Core.ValueOption.GetValue<int>(item.anr), (item.ans.IsNone ? int.MinValue : (item.ans.Item * 1)));
            ref Types.ActivityParameters actParams2 = ref schedule.activities.rawArrayUnsafe[item.ano];
            ref Types.ActivityParameters other2 = ref actParams2;
            other2.exists_hasSuspension = (byte)(actParams2.exists_hasSuspension | 64u);
        }
        
        return AnnotatedSyntheticEvent.NewAnnotatedSuspendResumeChanged(new EventWithFloats<int,int,SuspendResumeChangedEvent>(floats.afterFloat(item.ano), beforeFloat, item));
    }

    /// <summary>
    /// Makes the same flag, lag and remaining-lag change as applyLagChanged. The floats read are
    /// those of activity aob, not of relationship anz.
    /// </summary>
    internal static AnnotatedSyntheticEvent annotateLagChanged(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, RevisionFloats floats, SyntheticEvent @event, Microsoft.FSharp.Core.Unit unitVar) {
        LagChangedEvent item = ((SyntheticEvent.LagChanged)@event).item;
        int beforeFloat = floats.activityFloat(item.aob);
        bool hasLag = item.aod != 0;
        ref Types.RelationshipParameters other = ref schedule.predecessorRelationships.rawArrayUnsafe[item.anz];
        other.exists_ignored_hasLag_unused_isFinal_relType_id = (hasLag ? other.exists_ignored_hasLag_unused_isFinal_relType_id | 1 << 29 : other.exists_ignored_hasLag_unused_isFinal_relType_id & ~(1 << 29));
        ref Types.RelationshipParameters unifiedRel = ref schedule.successorRelationships[unifiedSchedule.cwu.cwl.rawArrayUnsafe[item.anz]];
        unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id = (hasLag ? unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id | 1 << 29 : unifiedRel.exists_ignored_hasLag_unused_isFinal_relType_id & ~(1 << 29));
        schedule.lags.rawArrayUnsafe[item.anz] = item.aod;
        schedule.remLags.rawArrayUnsafe[item.anz] = SchedulingEngine.computeRemainingLag(schedule, schedule.activities.rawArrayUnsafe[item.aob], other);
        
        // afterFloat runs only after remLags has been updated, so the after value is read once
        // every lag field is in its new state.
        return AnnotatedSyntheticEvent.NewAnnotatedLagChanged(new EventWithFloats<int,int,LagChangedEvent>(floats.afterFloat(item.aob), beforeFloat, item));
    }
  }
}
