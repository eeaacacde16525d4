using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Primavera
{
    /// <summary>
    /// One working period of a day, in minutes from that day's midnight: [StartMinute, FinishMinute).
    /// A shift that runs to midnight finishes at 1440.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public readonly struct WorkShift : IEquatable<WorkShift>, IStructuralEquatable
    {
        internal readonly int _startMinute;
        internal readonly int _finishMinute;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int StartMinute => _startMinute;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int FinishMinute => _finishMinute;

        public WorkShift(int startMinute, int finishMinute)
        {
            _startMinute = startMinute;
            _finishMinute = finishMinute;
        }

        public bool Equals(WorkShift obj) => _startMinute == obj._startMinute && _finishMinute == obj._finishMinute;
        public override bool Equals(object obj) => obj is WorkShift other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => -1640531527 + _finishMinute + ((-1640531527 + _startMinute) << 6) + ((-1640531527 + _startMinute) >> 2);
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
        public override string ToString() => $"{_startMinute / 60:00}:{_startMinute % 60:00}-{_finishMinute / 60:00}:{_finishMinute % 60:00}";
    }

    /// <summary>The working shifts of one calendar date that differs from the standard week (none: a holiday).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CalendarException
    {
        internal readonly DateTime _date;
        internal readonly WorkShift[] _shifts;

        /// <summary>The day (midnight).</summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public DateTime Date => _date;

        /// <summary>The day's shifts, sorted by start.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public WorkShift[] Shifts => _shifts;

        public CalendarException(DateTime date, WorkShift[] shifts)
        {
            _date = date;
            _shifts = shifts;
        }
    }

    /// <summary>The calendar's factors to convert working hours into days.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class TimeConversionFactors : IEquatable<TimeConversionFactors>, IStructuralEquatable
    {
        internal readonly double _hoursPerDay;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public double HoursPerDay => _hoursPerDay;

        public TimeConversionFactors(double hoursPerDay)
        {
            _hoursPerDay = hoursPerDay;
        }

        public bool Equals(TimeConversionFactors obj) => obj is not null && _hoursPerDay.Equals(obj._hoursPerDay);
        public override bool Equals(object obj) => obj is TimeConversionFactors other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => -1640531527 + _hoursPerDay.GetHashCode();
        public int GetHashCode(IEqualityComparer comp) => GetHashCode();
    }

    /// <summary>A work calendar: the standard week and the dated exceptions to it.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Calendar
    {
        internal readonly string _name;
        internal readonly WorkShift[][] _standardShifts;
        internal readonly CalendarException[] _exceptions;
        internal readonly TimeConversionFactors _conversionFactors;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public string Name => _name;

        /// <summary>Seven entries indexed by (int)DayOfWeek (Sunday = 0), each the day's shifts sorted by start.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public WorkShift[][] StandardShifts => _standardShifts;

        /// <summary>Sorted by Date, one per date.</summary>
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public CalendarException[] Exceptions => _exceptions;

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public TimeConversionFactors ConversionFactors => _conversionFactors;

        public Calendar(string name, WorkShift[][] standardShifts, CalendarException[] exceptions, TimeConversionFactors conversionFactors)
        {
            _name = name;
            _standardShifts = standardShifts;
            _exceptions = exceptions;
            _conversionFactors = conversionFactors;
        }

        public override string ToString() => _name;
    }
}
