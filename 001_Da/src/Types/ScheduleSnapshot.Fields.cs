using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Primavera;
using UtilFs.Collections;

namespace Da
{
    public static partial class Types
    {
        /// <summary>The fields of a snapshot, in the order of its constructor.</summary>
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class ScheduleSnapshot
        {
            /// <summary>The snapshot's index in the dataset.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int projectId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public ProjectInfo xerProject { get; }
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int dataDate { get; }
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public FSharpValueOption<int> xerProjectFinish { get; }
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public TypedIndexArray<bool> wbsNodeExists { get; }
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public TypedIndexArray<int> wbsNodeName { get; }
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public TypedIndexArray<UnifiedCalendarVersion> calendarVersion { get; }
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public TypedIndexArray<bool> activityExists { get; }
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public TypedIndexArray<int> activityCalendarId { get; }
            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public TypedIndexArray<ActivityType> activityType { get; }
            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public TypedIndexArray<ActivityConstraint> activityConstraint { get; }
            [CompilationMapping(SourceConstructFlags.Field, 11)]
            public TypedIndexArray<int> activityCalculationConstraint { get; }
            [CompilationMapping(SourceConstructFlags.Field, 12)]
            public TypedIndexArray<int> activityRemainingDuration { get; }
            [CompilationMapping(SourceConstructFlags.Field, 13)]
            public TypedIndexArray<int> activityActualStart { get; }
            [CompilationMapping(SourceConstructFlags.Field, 14)]
            public TypedIndexArray<int> activityActualFinish { get; }
            [CompilationMapping(SourceConstructFlags.Field, 15)]
            public TypedIndexArray<int> activityWbsNode { get; }
            [CompilationMapping(SourceConstructFlags.Field, 16)]
            public TypedIndexArray<int> activityName { get; }
            [CompilationMapping(SourceConstructFlags.Field, 17)]
            public Dictionary<int, (int, int)> activitySuspendResume { get; }
            [CompilationMapping(SourceConstructFlags.Field, 18)]
            public int[] alapActivities { get; }
            [CompilationMapping(SourceConstructFlags.Field, 19)]
            public TypedIndexArray<bool> relationshipExists { get; }
            [CompilationMapping(SourceConstructFlags.Field, 20)]
            public TypedIndexArray<int> relationshipLag { get; }
        }
    }
}
