using System;
using System.Collections;
using Microsoft.FSharp.Core;

// The data the report's charts draw: an activity's timeline over a period, and the project overview's
// current/cumulative chart of the target finish, period by period. Times are minutes from baseDate.
namespace Da.Shared
{
    /// <summary>An activity's timeline in one period: working time of its calendar, its intervals and instants.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ActivityTimelineData : IEquatable<ActivityTimelineData>, IStructuralEquatable
    {
        internal int _activityId;
        internal DateTime _baseDate;
        internal int _windowStart;
        internal int _windowFinish;
        internal ReadOnlyMemory<CalendarWorkingInterval> _calendarWorkingIntervals;
        internal ReadOnlyMemory<ActivityTimelineInterval> _intervals;
        internal ReadOnlyMemory<ActivityTimelineInstant> _instants;
        internal int _actualStart;
        internal int _actualFinish;

        public int activityId => _activityId;
        public DateTime baseDate => _baseDate;
        public int windowStart => _windowStart;
        public int windowFinish => _windowFinish;
        public ReadOnlyMemory<CalendarWorkingInterval> calendarWorkingIntervals => _calendarWorkingIntervals;
        public ReadOnlyMemory<ActivityTimelineInterval> intervals => _intervals;
        public ReadOnlyMemory<ActivityTimelineInstant> instants => _instants;
        public int actualStart => _actualStart;
        public int actualFinish => _actualFinish;

        public ActivityTimelineData(int activityId, DateTime baseDate, int windowStart, int windowFinish,
            ReadOnlyMemory<CalendarWorkingInterval> calendarWorkingIntervals, ReadOnlyMemory<ActivityTimelineInterval> intervals,
            ReadOnlyMemory<ActivityTimelineInstant> instants, int actualStart, int actualFinish)
        {
            _activityId = activityId;
            _baseDate = baseDate;
            _windowStart = windowStart;
            _windowFinish = windowFinish;
            _calendarWorkingIntervals = calendarWorkingIntervals;
            _intervals = intervals;
            _instants = instants;
            _actualStart = actualStart;
            _actualFinish = actualFinish;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_actualFinish + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_actualStart + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_windowFinish + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_windowStart + ((num << 6) + (num >> 2)));
            return -1640531527 + (_activityId + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as ActivityTimelineData);

        public bool Equals(ActivityTimelineData obj) =>
            obj != null && _activityId == obj._activityId && DateTime.Equals(_baseDate, obj._baseDate)
            && _windowStart == obj._windowStart && _windowFinish == obj._windowFinish
            && _calendarWorkingIntervals.Equals(obj._calendarWorkingIntervals)
            && _intervals.Equals(obj._intervals)
            && _instants.Equals(obj._instants)
            && _actualStart == obj._actualStart && _actualFinish == obj._actualFinish;

        public override bool Equals(object obj) => Equals(obj as ActivityTimelineData);
    }

    /// <summary>
    /// One period of the overview chart: its range text and number, its start and finish, the target
    /// finish at its start and finish and in the XER files (relative to the first period's), the
    /// progress and revision parts of its impact, the net impact, and the mismatch message if any.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CurCumIntervalValues : IEquatable<CurCumIntervalValues>, IStructuralEquatable
    {
        internal TextFragment[] _rangeFragments;
        internal int _periodNumber;
        internal int _periodStart;
        internal int _periodFinish;
        internal int _cumStart;
        internal int _cumFinish;
        internal int? _xerCumStart;
        internal int? _xerCumFinish;
        internal CurDeltaBreakdown _progress;
        internal CurDeltaBreakdown _revisions;
        internal int _net;
        internal string _message;
        internal bool _isMismatch;

        public TextFragment[] rangeFragments => _rangeFragments;
        public int periodNumber => _periodNumber;
        public int periodStart => _periodStart;
        public int periodFinish => _periodFinish;
        public int cumStart => _cumStart;
        public int cumFinish => _cumFinish;
        public int? xerCumStart => _xerCumStart;
        public int? xerCumFinish => _xerCumFinish;
        public CurDeltaBreakdown progress => _progress;
        public CurDeltaBreakdown revisions => _revisions;
        public int net => _net;
        public string message => _message;
        public bool isMismatch => _isMismatch;

        public CurCumIntervalValues(TextFragment[] rangeFragments, int periodNumber, int periodStart, int periodFinish, int cumStart, int cumFinish,
            int? xerCumStart, int? xerCumFinish, CurDeltaBreakdown progress, CurDeltaBreakdown revisions, int net, string message, bool isMismatch)
        {
            _rangeFragments = rangeFragments;
            _periodNumber = periodNumber;
            _periodStart = periodStart;
            _periodFinish = periodFinish;
            _cumStart = cumStart;
            _cumFinish = cumFinish;
            _xerCumStart = xerCumStart;
            _xerCumFinish = xerCumFinish;
            _progress = progress;
            _revisions = revisions;
            _net = net;
            _message = message;
            _isMismatch = isMismatch;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_net + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_cumFinish + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_cumStart + ((num << 6) + (num >> 2)));
            return -1640531527 + (_periodNumber + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CurCumIntervalValues);

        public bool Equals(CurCumIntervalValues obj) =>
            obj != null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_rangeFragments, obj._rangeFragments)
            && _periodNumber == obj._periodNumber && _periodStart == obj._periodStart && _periodFinish == obj._periodFinish
            && _cumStart == obj._cumStart && _cumFinish == obj._cumFinish
            && _xerCumStart == obj._xerCumStart && _xerCumFinish == obj._xerCumFinish
            && _progress.Equals(obj._progress) && _revisions.Equals(obj._revisions)
            && _net == obj._net && string.Equals(_message, obj._message) && _isMismatch == obj._isMismatch;

        public override bool Equals(object obj) => Equals(obj as CurCumIntervalValues);
    }

    /// <summary>The project overview's chart: its base date, the first period's target finish, and the periods.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CurCumChartData : IEquatable<CurCumChartData>, IStructuralEquatable
    {
        internal DateTime _baseDate;
        internal int _baseTargetFinish;
        internal CurCumIntervalValues[] _intervals;

        public DateTime baseDate => _baseDate;
        public int baseTargetFinish => _baseTargetFinish;
        public CurCumIntervalValues[] intervals => _intervals;

        public CurCumChartData(DateTime baseDate, int baseTargetFinish, CurCumIntervalValues[] intervals)
        {
            _baseDate = baseDate;
            _baseTargetFinish = baseTargetFinish;
            _intervals = intervals;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _intervals) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_baseTargetFinish + ((num << 6) + (num >> 2)));
            return -1640531527 + (_baseDate.GetHashCode() + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj as CurCumChartData);

        public bool Equals(CurCumChartData obj) =>
            obj != null && DateTime.Equals(_baseDate, obj._baseDate) && _baseTargetFinish == obj._baseTargetFinish
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_intervals, obj._intervals);

        public override bool Equals(object obj) => Equals(obj as CurCumChartData);
    }
}
