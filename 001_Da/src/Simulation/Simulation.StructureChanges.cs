using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class Simulation
    {
        /// <summary>
        /// Brings the inputs in line with a batch of structure changes of the snapshot: removed
        /// activities and relationships stop existing; added ones exist with the snapshot's values.
        /// </summary>
        internal static void applyStructureChangeBatch(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, Types.ScheduleInputs<Calendars.ProcessedCalendar> schedule, Types.ScheduleSnapshot snapshot, ScheduleStructure.StructureChangeBatch batch)
        {
            var network = unifiedSchedule.cwu;
            foreach (int actId in batch.IterateAllRemovedActivities())
            {
                schedule.activities.rawArrayUnsafe[actId].Exists = false;
            }
            foreach (int actId in batch.IterateAllAddedActivities())
            {
                var act = schedule.activities.rawArrayUnsafe[actId];
                bool hasSuspension = snapshot.activitySuspendResume.TryGetValue(actId, out var suspendResume);
                act.exists_hasSuspension = Types.ActivityParameters.GetExistsHasSuspension(true, hasSuspension);
                if (hasSuspension) schedule.activitySuspendResumeDates[actId] = suspendResume; else schedule.activitySuspendResumeDates.Remove(actId);
                act.calendarId = snapshot.activityCalendarId.rawArrayUnsafe[actId];
                act.ActivityType = snapshot.activityType.rawArrayUnsafe[actId];
                act.activityConstraint = snapshot.activityCalculationConstraint.rawArrayUnsafe[actId];
                act.actualStart = snapshot.activityActualStart.rawArrayUnsafe[actId];
                act.actualFinish = snapshot.activityActualFinish.rawArrayUnsafe[actId];
                act.remainingDuration = act.actualFinish < int.MaxValue ? 0 : snapshot.activityRemainingDuration.rawArrayUnsafe[actId];
                schedule.activityConstraints.rawArrayUnsafe[actId] = snapshot.activityConstraint.rawArrayUnsafe[actId];
                schedule.activityNames.rawArrayUnsafe[actId] = snapshot.activityName.rawArrayUnsafe[actId];
                schedule.activityWbsNodes.rawArrayUnsafe[actId] = snapshot.activityWbsNode.rawArrayUnsafe[actId];
            }
            void setExists(int relId, bool exists)
            {
                int lag = snapshot.relationshipLag.rawArrayUnsafe[relId];
                ref var predRel = ref schedule.predecessorRelationships.rawArrayUnsafe[relId];
                ref var succRel = ref schedule.successorRelationships[network.cwl.rawArrayUnsafe[relId]];
                predRel.Exists = exists;
                succRel.Exists = exists;
                if (exists)
                {
                    predRel.HasLag = lag != 0;
                    succRel.HasLag = lag != 0;
                    schedule.lags.rawArrayUnsafe[relId] = lag;
                    schedule.remLags.rawArrayUnsafe[relId] = SchedulingEngine.computeRemainingLag(schedule, schedule.activities.rawArrayUnsafe[network.cwi.rawArrayUnsafe[relId].succActId], predRel);
                }
            }
            foreach (var rel in batch.IterateAllRemovedFragnetRelationships()) setExists(rel, false);
            foreach (var rel in batch.removedRelationships) setExists(rel, false);
            foreach (var rel in batch.IterateAllAddedFragnetRelationships()) setExists(rel, true);
            foreach (var rel in batch.addedRelationships) setExists(rel, true);
        }
    }
}
