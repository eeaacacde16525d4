using System;
using System.Collections;
using Microsoft.FSharp.Core;

// What the report's activity timelines and project-overview chart read: the visible time range, the
// zoom of an activity timeline, its tool tip, and a delay/recovery pair.
namespace Da.Shared
{
    /// <summary>A visible range of time: start and finish.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct TimescaleRange : IEquatable<TimescaleRange>, IStructuralEquatable
    {
        internal DateTime _start;
        internal DateTime _finish;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public DateTime start => _start;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public DateTime finish => _finish;

        public TimescaleRange(DateTime start, DateTime finish)
        {
            _start = start;
            _finish = finish;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_finish.GetHashCode() + ((num << 6) + (num >> 2)));
            return -1640531527 + (_start.GetHashCode() + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is TimescaleRange other && Equals(other);

        public bool Equals(TimescaleRange obj) => DateTime.Equals(_start, obj._start) && DateTime.Equals(_finish, obj._finish);

        public override bool Equals(object obj) => obj is TimescaleRange other && Equals(other);
    }

    /// <summary>
    /// The zoom of an activity timeline, as fractions of the period: visible start and finish
    /// (horizontal), visible top and bottom (vertical). (0, 1, 0, 1) shows the whole period.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct ActivityTimelineTransform : IEquatable<ActivityTimelineTransform>, IStructuralEquatable
    {
        internal double _visibleStartFraction;
        internal double _visibleFinishFraction;
        internal double _visibleTopFraction;
        internal double _visibleBottomFraction;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double visibleStartFraction => _visibleStartFraction;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public double visibleFinishFraction => _visibleFinishFraction;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public double visibleTopFraction => _visibleTopFraction;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public double visibleBottomFraction => _visibleBottomFraction;

        public ActivityTimelineTransform(double visibleStartFraction, double visibleFinishFraction, double visibleTopFraction, double visibleBottomFraction)
        {
            _visibleStartFraction = visibleStartFraction;
            _visibleFinishFraction = visibleFinishFraction;
            _visibleTopFraction = visibleTopFraction;
            _visibleBottomFraction = visibleBottomFraction;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_visibleBottomFraction.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_visibleTopFraction.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_visibleFinishFraction.GetHashCode() + ((num << 6) + (num >> 2)));
            return -1640531527 + (_visibleStartFraction.GetHashCode() + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is ActivityTimelineTransform other
            && _visibleStartFraction == other._visibleStartFraction
            && _visibleFinishFraction == other._visibleFinishFraction
            && _visibleTopFraction == other._visibleTopFraction
            && _visibleBottomFraction == other._visibleBottomFraction;

        public bool Equals(ActivityTimelineTransform obj) =>
            _visibleStartFraction.Equals(obj._visibleStartFraction)
            && _visibleFinishFraction.Equals(obj._visibleFinishFraction)
            && _visibleTopFraction.Equals(obj._visibleTopFraction)
            && _visibleBottomFraction.Equals(obj._visibleBottomFraction);

        public override bool Equals(object obj) => obj is ActivityTimelineTransform other && Equals(other);
    }

    /// <summary>What the tool tip over an activity timeline shows: a title and its text.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityTimelineToolTipData
    {
        internal string _title;
        internal string _text;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string title => _title;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public string text => _text;

        public ActivityTimelineToolTipData(string title, string text)
        {
            _title = title;
            _text = text;
        }
    }

    /// <summary>Delay and recovery (minutes) making up one part of a period's net impact.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CurDeltaBreakdown : IEquatable<CurDeltaBreakdown>, IStructuralEquatable
    {
        internal int _delay;
        internal int _recovery;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int delay => _delay;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int recovery => _recovery;

        public CurDeltaBreakdown(int delay, int recovery)
        {
            _delay = delay;
            _recovery = recovery;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_recovery + ((num << 6) + (num >> 2)));
            return -1640531527 + (_delay + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CurDeltaBreakdown);

        public bool Equals(CurDeltaBreakdown obj) => obj != null && _delay == obj._delay && _recovery == obj._recovery;

        public override bool Equals(object obj) => Equals(obj as CurDeltaBreakdown);
    }
}
