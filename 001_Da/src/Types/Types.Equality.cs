using System.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace Da
{
    // The structural comparison/equality of the records' remaining fields, which their
    // CompareTo/Equals members hand over to after the first fields.
    public static partial class Types
    {
        private static int compareInts(int a, int b) => a < b ? -1 : (a > b ? 1 : 0);

        /// <summary>ActivityParameters: compares the fields after id and exists_hasSuspension.</summary>
        internal static int compareActivityParametersFromCalendarId(ActivityParameters @this, ActivityParameters obj, Unit _v)
        {
            int c;
            if ((c = compareInts(@this._calendarId, obj._calendarId)) != 0) return c;
            if ((c = compareInts(@this._predsOffsetActivityType, obj._predsOffsetActivityType)) != 0) return c;
            if ((c = compareInts(@this._succsOffset, obj._succsOffset)) != 0) return c;
            if ((c = compareInts(@this._activityConstraint, obj._activityConstraint)) != 0) return c;
            if ((c = compareInts(@this._remainingDuration, obj._remainingDuration)) != 0) return c;
            if ((c = compareInts(@this._actualStart, obj._actualStart)) != 0) return c;
            return compareInts(@this._actualFinish, obj._actualFinish);
        }

        internal static int compareActivityParametersFromCalendarIdIfTied(ActivityParameters @this, ActivityParameters obj, int order, Unit _v) =>
            order > 0 ? order : compareActivityParametersFromCalendarId(@this, obj, null);

        internal static bool equalsActivityParametersStructural(ActivityParameters @this, ActivityParameters obj, Unit _v) => equalsActivityParameters(@this, obj, null);

        internal static bool equalsActivityParameters(ActivityParameters @this, ActivityParameters obj, Unit _v) =>
            obj != null && @this._id == obj._id && @this._existsHasSuspension == obj._existsHasSuspension
            && @this._calendarId == obj._calendarId && @this._predsOffsetActivityType == obj._predsOffsetActivityType
            && @this._succsOffset == obj._succsOffset && @this._activityConstraint == obj._activityConstraint
            && @this._remainingDuration == obj._remainingDuration && @this._actualStart == obj._actualStart
            && @this._actualFinish == obj._actualFinish;

        /// <summary>ForwardPassOutput: the fields after actHasRetainedAncestor (cuc …).</summary>
        internal static bool equalsForwardPassOutputFromFifth(ScheduleCalculationForwardPassOutput @this, ScheduleCalculationForwardPassOutput obj, IEqualityComparer comp, Unit _v) =>
            GenericEqualityWithComparerIntrinsic(comp, @this.cuc, obj.cuc)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cud, obj.cud)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cue, obj.cue)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cuf, obj.cuf)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cug, obj.cug)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cuh, obj.cuh)
            && GenericEqualityWithComparerIntrinsic(comp, @this.cui, obj.cui)
            && @this.cuj == obj.cuj && @this.cuk == obj.cuk;

        /// <summary>ForwardPassOutput: the fields after actStatuses and actHasRetainedAncestor (cub …).</summary>
        internal static bool equalsForwardPassOutputFromFourth(ScheduleCalculationForwardPassOutput @this, ScheduleCalculationForwardPassOutput obj, Unit _v) =>
            GenericEqualityERIntrinsic(@this.cub, obj.cub)
            && equalsForwardPassOutputFromFifth(@this, obj, LanguagePrimitives.GenericEqualityERComparer, null);

        /// <summary>ScheduleSnapshot: the fields after wbsNodeExists.</summary>
        internal static bool equalsScheduleSnapshotFromWbsNodeName(ScheduleSnapshot @this, ScheduleSnapshot obj, IEqualityComparer comp, Unit _v) =>
            GenericEqualityWithComparerIntrinsic(comp, @this.wbsNodeName, obj.wbsNodeName)
            && GenericEqualityWithComparerIntrinsic(comp, @this.calendarVersion, obj.calendarVersion)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityExists, obj.activityExists)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityCalendarId, obj.activityCalendarId)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityType, obj.activityType)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityConstraint, obj.activityConstraint)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityCalculationConstraint, obj.activityCalculationConstraint)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityRemainingDuration, obj.activityRemainingDuration)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityActualStart, obj.activityActualStart)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityActualFinish, obj.activityActualFinish)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityWbsNode, obj.activityWbsNode)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activityName, obj.activityName)
            && GenericEqualityWithComparerIntrinsic(comp, @this.activitySuspendResume, obj.activitySuspendResume)
            && GenericEqualityWithComparerIntrinsic(comp, @this.alapActivities, obj.alapActivities)
            && GenericEqualityWithComparerIntrinsic(comp, @this.relationshipExists, obj.relationshipExists)
            && GenericEqualityWithComparerIntrinsic(comp, @this.relationshipLag, obj.relationshipLag);

        /// <summary>ScheduleSnapshot: the fields after projectId and xerProject.</summary>
        internal static bool equalsScheduleSnapshotFromDataDate(ScheduleSnapshot @this, ScheduleSnapshot obj, Unit _v) =>
            @this.dataDate == obj.dataDate
            && @this.xerProjectFinish.Equals(obj.xerProjectFinish)
            && GenericEqualityERIntrinsic(@this.wbsNodeExists, obj.wbsNodeExists)
            && equalsScheduleSnapshotFromWbsNodeName(@this, obj, LanguagePrimitives.GenericEqualityERComparer, null);
    }
}
