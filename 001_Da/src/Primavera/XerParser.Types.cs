using System;
using System.Collections;
using System.IO;
using Microsoft.FSharp.Core;

namespace Primavera
{
    /// <summary>Reads P6 XER files: the projects they hold and the schedule of one of them.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class XerParser
    {
        /// <summary>How much of the calendars' data is read.</summary>
        public enum CalendarMode
        {
            /// <summary>The standard week and the dated exceptions.</summary>
            FullCalendarData = 0
        }

        /// <summary>Options of ParseSchedule.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Options
        {
            internal readonly bool _strict;
            internal readonly CalendarMode _calendarMode;

            /// <summary>
            /// When true, a relationship to an activity missing from the file or an activity whose
            /// calendar is missing fails the parse (Unknown); when false the relationship is left out
            /// and the activity takes the project's default calendar.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool Strict => _strict;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public CalendarMode CalendarMode => _calendarMode;

            public Options(bool strict, CalendarMode calendarMode)
            {
                _strict = strict;
                _calendarMode = calendarMode;
            }
        }

        /// <summary>
        /// What a schedule uses of the P6 features the analysis does not model: each non-zero count
        /// or true flag is a reason to refuse the schedule (DelayCalculation.advancedFeaturesAreAcceptable).
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class AdvancedScheduleFeatureStats : IEquatable<AdvancedScheduleFeatureStats>, IStructuralEquatable
        {
            internal readonly int _numResourceDependentActivities;
            internal readonly bool _usesExternalRelationships;
            internal readonly int _numExternalRelationships;
            internal readonly int _numActivitiesWithExternalStartOrFinish;
            internal readonly bool _usesNonstandardProgressedSchedulingMode;
            internal readonly bool _usesNonstandardStartToStartLagMode;
            internal readonly bool _usesNonstandardLagCalendarMode;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int NumResourceDependentActivities => _numResourceDependentActivities;

            /// <summary>The project does not ignore relationships to and from other projects.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public bool UsesExternalRelationships => _usesExternalRelationships;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int NumExternalRelationships => _numExternalRelationships;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int NumActivitiesWithExternalStartOrFinish => _numActivitiesWithExternalStartOrFinish;

            /// <summary>Progressed activities are scheduled other than with Retained Logic.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public bool UsesNonstandardProgressedSchedulingMode => _usesNonstandardProgressedSchedulingMode;

            /// <summary>Start-to-start lag is counted from other than the Early Start.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public bool UsesNonstandardStartToStartLagMode => _usesNonstandardStartToStartLagMode;

            /// <summary>Lags are counted on other than the predecessor activity's calendar.</summary>
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public bool UsesNonstandardLagCalendarMode => _usesNonstandardLagCalendarMode;

            public AdvancedScheduleFeatureStats(int numResourceDependentActivities, bool usesExternalRelationships,
                int numExternalRelationships, int numActivitiesWithExternalStartOrFinish,
                bool usesNonstandardProgressedSchedulingMode, bool usesNonstandardStartToStartLagMode,
                bool usesNonstandardLagCalendarMode)
            {
                _numResourceDependentActivities = numResourceDependentActivities;
                _usesExternalRelationships = usesExternalRelationships;
                _numExternalRelationships = numExternalRelationships;
                _numActivitiesWithExternalStartOrFinish = numActivitiesWithExternalStartOrFinish;
                _usesNonstandardProgressedSchedulingMode = usesNonstandardProgressedSchedulingMode;
                _usesNonstandardStartToStartLagMode = usesNonstandardStartToStartLagMode;
                _usesNonstandardLagCalendarMode = usesNonstandardLagCalendarMode;
            }

            public bool Equals(AdvancedScheduleFeatureStats obj) =>
                obj is not null
                && _numResourceDependentActivities == obj._numResourceDependentActivities
                && _usesExternalRelationships == obj._usesExternalRelationships
                && _numExternalRelationships == obj._numExternalRelationships
                && _numActivitiesWithExternalStartOrFinish == obj._numActivitiesWithExternalStartOrFinish
                && _usesNonstandardProgressedSchedulingMode == obj._usesNonstandardProgressedSchedulingMode
                && _usesNonstandardStartToStartLagMode == obj._usesNonstandardStartToStartLagMode
                && _usesNonstandardLagCalendarMode == obj._usesNonstandardLagCalendarMode;

            public override bool Equals(object obj) => obj is AdvancedScheduleFeatureStats other && Equals(other);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

            public override int GetHashCode()
            {
                int h = 0;
                h = -1640531527 + (_usesNonstandardLagCalendarMode ? 1 : 0) + ((h << 6) + (h >> 2));
                h = -1640531527 + (_usesNonstandardStartToStartLagMode ? 1 : 0) + ((h << 6) + (h >> 2));
                h = -1640531527 + (_usesNonstandardProgressedSchedulingMode ? 1 : 0) + ((h << 6) + (h >> 2));
                h = -1640531527 + _numActivitiesWithExternalStartOrFinish + ((h << 6) + (h >> 2));
                h = -1640531527 + _numExternalRelationships + ((h << 6) + (h >> 2));
                h = -1640531527 + (_usesExternalRelationships ? 1 : 0) + ((h << 6) + (h >> 2));
                return -1640531527 + _numResourceDependentActivities + ((h << 6) + (h >> 2));
            }

            public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        }

        /// <summary>What ParseSchedule gives: the schedule and its use of unsupported features.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Output
        {
            internal readonly Schedule _schedule;
            internal readonly AdvancedScheduleFeatureStats _advancedFeatureStats;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Schedule Schedule => _schedule;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public AdvancedScheduleFeatureStats AdvancedFeatureStats => _advancedFeatureStats;

            public Output(Schedule schedule, AdvancedScheduleFeatureStats advancedFeatureStats)
            {
                _schedule = schedule;
                _advancedFeatureStats = advancedFeatureStats;
            }
        }

        /// <summary>Why ParseProjectInfos failed.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ParseProjectInfosError
        {
            public static class Tags
            {
                public const int FileNotFound = 0;
                public const int Unknown = 1;
            }

            [Serializable]
            public sealed class FileNotFound : ParseProjectInfosError
            {
                internal readonly FileNotFoundException item;
                internal FileNotFound(FileNotFoundException item) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FileNotFoundException Item => item;
                public override int Tag => Tags.FileNotFound;
            }

            [Serializable]
            public sealed class Unknown : ParseProjectInfosError
            {
                internal readonly Exception item;
                internal Unknown(Exception item) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public Exception Item => item;
                public override int Tag => Tags.Unknown;
            }

            internal ParseProjectInfosError() { }

            public abstract int Tag { get; }

            public static ParseProjectInfosError NewFileNotFound(FileNotFoundException item) => new FileNotFound(item);
            public static ParseProjectInfosError NewUnknown(Exception item) => new Unknown(item);
        }

        /// <summary>Why ParseSchedule failed. Exceptions compare by reference.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class ParseScheduleError : IEquatable<ParseScheduleError>, IStructuralEquatable
        {
            public static class Tags
            {
                public const int FileNotFound = 0;
                public const int BadCalendarData = 1;
                public const int Unknown = 2;
            }

            [Serializable]
            public sealed class FileNotFound : ParseScheduleError
            {
                internal readonly FileNotFoundException item;
                internal FileNotFound(FileNotFoundException item) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public FileNotFoundException Item => item;
                public override int Tag => Tags.FileNotFound;
            }

            /// <summary>The named calendar's data could not be read.</summary>
            [Serializable]
            public sealed class BadCalendarData : ParseScheduleError
            {
                internal readonly string _calendarName;
                internal readonly Exception item2;
                internal BadCalendarData(string calendarName, Exception item2)
                {
                    _calendarName = calendarName;
                    this.item2 = item2;
                }

                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public string calendarName => _calendarName;

                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                public Exception Item2 => item2;
                public override int Tag => Tags.BadCalendarData;
            }

            [Serializable]
            public sealed class Unknown : ParseScheduleError
            {
                internal readonly Exception item;
                internal Unknown(Exception item) { this.item = item; }

                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public Exception Item => item;
                public override int Tag => Tags.Unknown;
            }

            internal ParseScheduleError() { }

            public abstract int Tag { get; }

            public static ParseScheduleError NewFileNotFound(FileNotFoundException item) => new FileNotFound(item);
            public static ParseScheduleError NewBadCalendarData(string calendarName, Exception item2) => new BadCalendarData(calendarName, item2);
            public static ParseScheduleError NewUnknown(Exception item) => new Unknown(item);

            public bool Equals(ParseScheduleError obj)
            {
                if (obj is null || Tag != obj.Tag) return false;
                return this switch
                {
                    FileNotFound f => ReferenceEquals(f.item, ((FileNotFound)obj).item),
                    BadCalendarData b => string.Equals(b._calendarName, ((BadCalendarData)obj)._calendarName)
                                         && ReferenceEquals(b.item2, ((BadCalendarData)obj).item2),
                    _ => ReferenceEquals(((Unknown)this).item, ((Unknown)obj).item)
                };
            }

            public override bool Equals(object obj) => obj is ParseScheduleError other && Equals(other);
            public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

            public override int GetHashCode()
            {
                int payload = this switch
                {
                    FileNotFound f => f.item?.GetHashCode() ?? 0,
                    BadCalendarData b => (b._calendarName?.GetHashCode() ?? 0) * 31 + (b.item2?.GetHashCode() ?? 0),
                    _ => ((Unknown)this).item?.GetHashCode() ?? 0
                };
                return -1640531527 + payload + ((Tag << 6) + (Tag >> 2));
            }

            public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        }
    }
}
