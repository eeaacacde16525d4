/*
 * What the timeline aggregates per activity and per calendar for the Gantt and the report:
 * the stretches an activity was delayed or worked in (with how critical it was), the instants it
 * jumped, and a calendar's working stretches, all in minutes from the base date.
 */
using System;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    [Serializable]
    public enum ActivityEventCriticality
    {
        NonCritical,
        NearCritical,
        Critical
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public readonly struct ActivityTimelineInterval
    {
        public ActivityTimelineInterval(int start, int finish, ActivityEventCriticality criticality)
        {
            Start = start;
            Finish = finish;
            this.criticality = criticality;
        }

        public int Start { get; }
        public int Finish { get; }
        public ActivityEventCriticality criticality { get; }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public readonly struct ActivityTimelineInstant
    {
        public ActivityTimelineInstant(int instant, ActivityEventCriticality criticality)
        {
            this.instant = instant;
            this.criticality = criticality;
        }

        public int instant { get; }
        public ActivityEventCriticality criticality { get; }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public readonly struct CalendarWorkingInterval
    {
        public CalendarWorkingInterval(int start, int finish)
        {
            this.start = start;
            this.finish = finish;
        }

        public int start { get; }
        public int finish { get; }
    }
}
