using System;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Primavera
{
    /// <summary>
    /// The activity type. The engine packs it into 3 bits (Types.ActivityParameters), so the
    /// values stay below 8; StartMilestone = 1 and FinishMilestone = 2 are read as such there.
    /// </summary>
    public enum ActivityType
    {
        TaskDependent = 0,
        StartMilestone = 1,
        FinishMilestone = 2,
        LevelOfEffort = 3,
        SummaryWBS = 4,
        ResourceDependent = 5,
        ExternalInterest = 6
    }

    /// <summary>
    /// The relationship type. FS … SF fit the engine's 2-bit field (Types.RelationshipParameters);
    /// PF stands for "no relationship" where a type is shown for an activity alone.
    /// </summary>
    public enum RelationshipType
    {
        FS = 0,
        SS = 1,
        FF = 2,
        SF = 3,
        PF = 4
    }

    /// <summary>One activity of a schedule. Durations are in working minutes of its calendar.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Activity
    {
        internal readonly string _code;
        internal readonly string _name;
        internal readonly ActivityType _activityType;
        internal readonly int _calendarId;
        internal readonly int _wbsId;
        internal readonly ActivityConstraint _constraint;
        internal readonly int _remainingDuration;
        internal readonly FSharpValueOption<DateTime> _actualStart;
        internal readonly FSharpValueOption<DateTime> _actualFinish;
        internal readonly FSharpValueOption<DateTime> _suspendDate;
        internal readonly FSharpValueOption<DateTime> _resumeDate;

        /// <summary>The activity ID shown to the user (task_code).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Code => _code;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Name => _name;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public ActivityType ActivityType => _activityType;

        /// <summary>Index into Schedule.Calendars.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int CalendarId => _calendarId;

        /// <summary>Index into Schedule.WbsNodes.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public int WbsId => _wbsId;

        [CompilationMapping(SourceConstructFlags.Field, 5)]
        public ActivityConstraint Constraint => _constraint;

        /// <summary>Remaining duration in working minutes (0 once finished).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 6)]
        public int RemainingDuration => _remainingDuration;

        [CompilationMapping(SourceConstructFlags.Field, 7)]
        public FSharpValueOption<DateTime> ActualStart => _actualStart;

        [CompilationMapping(SourceConstructFlags.Field, 8)]
        public FSharpValueOption<DateTime> ActualFinish => _actualFinish;

        [CompilationMapping(SourceConstructFlags.Field, 9)]
        public FSharpValueOption<DateTime> SuspendDate => _suspendDate;

        [CompilationMapping(SourceConstructFlags.Field, 10)]
        public FSharpValueOption<DateTime> ResumeDate => _resumeDate;

        public Activity(string code, string name, ActivityType activityType, int calendarId, int wbsId,
            ActivityConstraint constraint, int remainingDuration, FSharpValueOption<DateTime> actualStart,
            FSharpValueOption<DateTime> actualFinish, FSharpValueOption<DateTime> suspendDate,
            FSharpValueOption<DateTime> resumeDate)
        {
            _code = code;
            _name = name;
            _activityType = activityType;
            _calendarId = calendarId;
            _wbsId = wbsId;
            _constraint = constraint;
            _remainingDuration = remainingDuration;
            _actualStart = actualStart;
            _actualFinish = actualFinish;
            _suspendDate = suspendDate;
            _resumeDate = resumeDate;
        }

        public override string ToString() => $"[{_code}] {_name}";
    }

    /// <summary>A logic relationship. Activity ids are indices into Schedule.Activities.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Relationship
    {
        internal readonly int _predActId;
        internal readonly int _succActId;
        internal readonly RelationshipType _relType;
        internal readonly int _lag;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int PredActId => _predActId;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int SuccActId => _succActId;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public RelationshipType RelType => _relType;

        /// <summary>Lag in working minutes (may be negative).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public int Lag => _lag;

        public Relationship(int predActId, int succActId, RelationshipType relType, int lag)
        {
            _predActId = predActId;
            _succActId = succActId;
            _relType = relType;
            _lag = lag;
        }
    }

    /// <summary>A node of the project's WBS. The project's own node is index 0 and has no parent.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WbsNode
    {
        internal readonly string _code;
        internal readonly string _name;
        internal readonly FSharpValueOption<int> _parentId;

        /// <summary>The node's own short code (wbs_short_name).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Code => _code;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string Name => _name;

        /// <summary>Index into Schedule.WbsNodes; parents come before their children.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpValueOption<int> ParentId => _parentId;

        public WbsNode(string code, string name, FSharpValueOption<int> parentId)
        {
            _code = code;
            _name = name;
            _parentId = parentId;
        }
    }

    /// <summary>The schedule of one project as read from an XER file.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Schedule
    {
        internal readonly TypedIndexArray<Activity> _activities;
        internal readonly TypedIndexArray<Relationship[]> _predecessors;
        internal readonly TypedIndexArray<Calendar> _calendars;
        internal readonly TypedIndexArray<WbsNode> _wbsNodes;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public TypedIndexArray<Activity> Activities => _activities;

        /// <summary>Per activity (the successor), its predecessor relationships.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public TypedIndexArray<Relationship[]> Predecessors => _predecessors;

        /// <summary>The calendars the activities use (Activity.CalendarId).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public TypedIndexArray<Calendar> Calendars => _calendars;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public TypedIndexArray<WbsNode> WbsNodes => _wbsNodes;

        public Schedule(TypedIndexArray<Activity> activities, TypedIndexArray<Relationship[]> predecessors,
            TypedIndexArray<Calendar> calendars, TypedIndexArray<WbsNode> wbsNodes)
        {
            _activities = activities;
            _predecessors = predecessors;
            _calendars = calendars;
            _wbsNodes = wbsNodes;
        }
    }
}
