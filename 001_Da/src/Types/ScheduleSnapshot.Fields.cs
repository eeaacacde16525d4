using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Primavera;
using UtilFs.Collections;

namespace Da
{
    public static partial class Types
    {
        /// <summary>The fields of a snapshot, in the order of its constructor.</summary>
        public sealed partial class ScheduleSnapshot
        {
            /// <summary>The snapshot's index in the dataset.</summary>
            public int projectId { get; }
            public ProjectInfo xerProject { get; }
            public int dataDate { get; }
            public FSharpValueOption<int> xerProjectFinish { get; }
            public TypedIndexArray<bool> wbsNodeExists { get; }
            public TypedIndexArray<int> wbsNodeName { get; }
            public TypedIndexArray<UnifiedCalendarVersion> calendarVersion { get; }
            public TypedIndexArray<bool> activityExists { get; }
            public TypedIndexArray<int> activityCalendarId { get; }
            public TypedIndexArray<ActivityType> activityType { get; }
            public TypedIndexArray<ActivityConstraint> activityConstraint { get; }
            public TypedIndexArray<int> activityCalculationConstraint { get; }
            public TypedIndexArray<int> activityRemainingDuration { get; }
            public TypedIndexArray<int> activityActualStart { get; }
            public TypedIndexArray<int> activityActualFinish { get; }
            public TypedIndexArray<int> activityWbsNode { get; }
            public TypedIndexArray<int> activityName { get; }
            public Dictionary<int, (int, int)> activitySuspendResume { get; }
            public int[] alapActivities { get; }
            public TypedIndexArray<bool> relationshipExists { get; }
            public TypedIndexArray<int> relationshipLag { get; }
        }
    }
}
