/*
 * Defines the data behind calendar lookups and the objects that serve them. UncompressedCalendar
 * holds four int arrays indexed by minute and CompressedCalendar holds eight read-only buffers.
 * ProcessedFormat is a three-case union choosing between them or NoNonworkingTime, and all three
 * get structural equality and hashing over their fields. ProcessedCalendar owns one
 * UncompressedCalendar and, before each checked lookup, grows it through extendUncompressed,
 * publishing the new tables with Interlocked.CompareExchange; its unchecked variants read the
 * current arrays as they are. ProcessedCalendarCache hands out one ProcessedCalendar per calendar
 * through a ConcurrentDictionary of Lazy values, CalendarShiftsComparer defines calendar equality
 * by shifts and exceptions, and CreateProcessedCalendar builds each new entry with a fresh id.
 */
using System;

namespace Da
{

    public static partial class Calendars
    {
        /// <summary>
        /// Immutable record of eight ReadOnlyMemory buffers in three groups: working time,
        /// real-time start, and shift to next start or finish. Each group has an index buffer and a
        /// byte template buffer, and the last two groups add one more int buffer. The
        /// CompilationMapping attributes record each field's position for F# reflection and
        /// printing.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class CompressedCalendar : IEquatable<CompressedCalendar>, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// The backing fields are internal so hashCompressedCalendar and the equality code can
            /// read them directly; the public properties below only expose them.
            /// </summary>
            internal System.ReadOnlyMemory<int> _toWorkingTimeIndex;
            internal System.ReadOnlyMemory<byte> _toWorkingTimeTemplates;
            internal System.ReadOnlyMemory<int> _toRealTimeStartIndex;
            internal System.ReadOnlyMemory<int> _toRealTimeStartCumulativeGaps;
            internal System.ReadOnlyMemory<byte> _toRealTimeStartTemplates;
            internal System.ReadOnlyMemory<int> _shiftToNextStartOrFinishIndex;
            internal System.ReadOnlyMemory<int> _shiftToNextStartOrFinishGapFinishes;
            internal System.ReadOnlyMemory<byte> _shiftToNextStartOrFinishTemplates;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public System.ReadOnlyMemory<int> toWorkingTimeIndex { get { return this._toWorkingTimeIndex; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public System.ReadOnlyMemory<byte> toWorkingTimeTemplates { get { return this._toWorkingTimeTemplates; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public System.ReadOnlyMemory<int> toRealTimeStartIndex { get { return this._toRealTimeStartIndex; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public System.ReadOnlyMemory<int> toRealTimeStartCumulativeGaps { get { return this._toRealTimeStartCumulativeGaps; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            public System.ReadOnlyMemory<byte> toRealTimeStartTemplates { get { return this._toRealTimeStartTemplates; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            public System.ReadOnlyMemory<int> shiftToNextStartOrFinishIndex { get { return this._shiftToNextStartOrFinishIndex; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            public System.ReadOnlyMemory<int> shiftToNextStartOrFinishGapFinishes { get { return this._shiftToNextStartOrFinishGapFinishes; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            public System.ReadOnlyMemory<byte> shiftToNextStartOrFinishTemplates { get { return this._shiftToNextStartOrFinishTemplates; } }

            /// <summary>
            /// Stores the eight buffers as given, with no copying or validation. ReadOnlyMemory is
            /// a view, so later writes to the underlying arrays show through and change equality
            /// and hashing results.
            /// </summary>
            public CompressedCalendar(System.ReadOnlyMemory<int> toWorkingTimeIndex, System.ReadOnlyMemory<byte> toWorkingTimeTemplates, System.ReadOnlyMemory<int> toRealTimeStartIndex, System.ReadOnlyMemory<int> toRealTimeStartCumulativeGaps, System.ReadOnlyMemory<byte> toRealTimeStartTemplates, System.ReadOnlyMemory<int> shiftToNextStartOrFinishIndex, System.ReadOnlyMemory<int> shiftToNextStartOrFinishGapFinishes, System.ReadOnlyMemory<byte> shiftToNextStartOrFinishTemplates)
            {
                this._toWorkingTimeIndex = toWorkingTimeIndex;
                this._toWorkingTimeTemplates = toWorkingTimeTemplates;
                this._toRealTimeStartIndex = toRealTimeStartIndex;
                this._toRealTimeStartCumulativeGaps = toRealTimeStartCumulativeGaps;
                this._toRealTimeStartTemplates = toRealTimeStartTemplates;
                this._shiftToNextStartOrFinishIndex = shiftToNextStartOrFinishIndex;
                this._shiftToNextStartOrFinishGapFinishes = shiftToNextStartOrFinishGapFinishes;
                this._shiftToNextStartOrFinishTemplates = shiftToNextStartOrFinishTemplates;
            }

            /// <summary>
            /// Formats the record with the F# %+A pattern, which prints every field with its name.
            /// </summary>
            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Calendars.CompressedCalendar, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Calendars.CompressedCalendar, string>, Microsoft.FSharp.Core.Unit, string, string, Calendars.CompressedCalendar>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Structural hash computed by hashCompressedCalendar with the caller's comparer. A
            /// null receiver hashes to 0, the same convention the other records here follow.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                CompressedCalendar _ = this;
                if (_ != null)
                {
                    return Calendars.hashCompressedCalendar(comp, _, null);
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// The default hash is the comparer overload called with F# GenericEqualityComparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Comparer-aware equality. Anything that is not a CompressedCalendar is unequal, and
            /// two records are compared field by field in equalsCompressedCalendarWithComparer. A
            /// null receiver equals only null.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                CompressedCalendar _ = this;
                if (_ != null)
                {
                    if (obj is CompressedCalendar)
                    {
                        return Calendars.equalsCompressedCalendarWithComparer(_, (CompressedCalendar)obj, comp, null);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Compares the eight buffers in declaration order with F# equality-relation semantics
            /// and stops at the first mismatch. A null argument is unequal, and a null receiver
            /// equals only null.
            /// </summary>
            public bool Equals(CompressedCalendar obj)
            {
                CompressedCalendar _ = this;
                if (_ != null)
                {
                    if (obj != null)
                    {
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<int>>(_._toWorkingTimeIndex, obj._toWorkingTimeIndex))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(_._toWorkingTimeTemplates, obj._toWorkingTimeTemplates))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<int>>(_._toRealTimeStartIndex, obj._toRealTimeStartIndex))
                                {
                                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<int>>(_._toRealTimeStartCumulativeGaps, obj._toRealTimeStartCumulativeGaps))
                                    {
                                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(_._toRealTimeStartTemplates, obj._toRealTimeStartTemplates))
                                        {
                                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<int>>(_._shiftToNextStartOrFinishIndex, obj._shiftToNextStartOrFinishIndex))
                                            {
                                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<int>>(_._shiftToNextStartOrFinishGapFinishes, obj._shiftToNextStartOrFinishGapFinishes))
                                                {
                                                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ReadOnlyMemory<byte>>(_._shiftToNextStartOrFinishTemplates, obj._shiftToNextStartOrFinishTemplates);
                                                }
                                                else
                                                {
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Routes object equality through the typed overload; objects of other types, and null,
            /// give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is CompressedCalendar)
                {
                    return this.Equals((CompressedCalendar)obj);
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Minute-indexed lookup tables. Three of the arrays are indexed by a real minute counted
        /// from the owning calendar's base time, and toRealTimeStart by a working minute. Besides
        /// equality and hashing, the record supports ordering, comparing the arrays in field order.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public sealed class UncompressedCalendar : IEquatable<UncompressedCalendar>, System.Collections.IStructuralEquatable, IComparable<UncompressedCalendar>, IComparable, System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Working-minute count per real minute; ProcessedCalendar treats its length as the
            /// size of the real-time domain.
            /// </summary>
            internal int[] _toWorkingTime;
            /// <summary>
            /// Real start minute per working minute; its length is the size of the working-time
            /// domain. Finish lookups read entry input - 1.
            /// </summary>
            internal int[] _toRealTimeStart;
            /// <summary>
            /// Per real minute, the value returned by ShiftToNextStartOrFinish.
            /// </summary>
            internal int[] _shiftToNextStartOrFinish;
            /// <summary>
            /// Per real minute, the value returned by GetRealTimeDistanceToNextNonworkingPeriod.
            /// </summary>
            internal int[] _realTimeDistanceToNextNonworkingPeriod;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int[] toWorkingTime { get { return this._toWorkingTime; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public int[] toRealTimeStart { get { return this._toRealTimeStart; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public int[] shiftToNextStartOrFinish { get { return this._shiftToNextStartOrFinish; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            public int[] realTimeDistanceToNextNonworkingPeriod { get { return this._realTimeDistanceToNextNonworkingPeriod; } }

            /// <summary>
            /// Keeps the given arrays by reference without copying, so writes made to them
            /// afterwards alter equality, ordering and hash results.
            /// </summary>
            public UncompressedCalendar(int[] toWorkingTime, int[] toRealTimeStart, int[] shiftToNextStartOrFinish, int[] realTimeDistanceToNextNonworkingPeriod)
            {
                this._toWorkingTime = toWorkingTime;
                this._toRealTimeStart = toRealTimeStart;
                this._shiftToNextStartOrFinish = shiftToNextStartOrFinish;
                this._realTimeDistanceToNextNonworkingPeriod = realTimeDistanceToNextNonworkingPeriod;
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Calendars.UncompressedCalendar, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Calendars.UncompressedCalendar, string>, Microsoft.FSharp.Core.Unit, string, string, Calendars.UncompressedCalendar>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders lexicographically by toWorkingTime, then toRealTimeStart, then
            /// shiftToNextStartOrFinish, then realTimeDistanceToNextNonworkingPeriod, using F#
            /// generic comparison for the arrays. The first nonzero result is returned as is rather
            /// than reduced to -1 or 1. A null argument sorts below a non-null receiver, giving 1,
            /// and two nulls compare equal.
            /// </summary>
            public int CompareTo(UncompressedCalendar obj)
            {
                UncompressedCalendar _ = this;
                if (_ != null)
                {
                    if (obj != null)
                    {
                        var compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._toWorkingTime, obj._toWorkingTime);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._toRealTimeStart, obj._toRealTimeStart);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._shiftToNextStartOrFinish, obj._shiftToNextStartOrFinish);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._realTimeDistanceToNextNonworkingPeriod, obj._realTimeDistanceToNextNonworkingPeriod);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException for an object of another type; a null object
            /// becomes a null typed argument and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((UncompressedCalendar)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(UncompressedCalendar), but the caller's comparer is
            /// applied to the arrays. The cast runs before the null check, so a non-null object of
            /// another type throws instead of comparing.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                UncompressedCalendar _ = this;
                var objTyped = (UncompressedCalendar)obj;
                if (_ != null)
                {
                    if (obj != null)
                    {
                        var compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(comp, _._toWorkingTime, objTyped._toWorkingTime);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(comp, _._toRealTimeStart, objTyped._toRealTimeStart);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(comp, _._shiftToNextStartOrFinish, objTyped._shiftToNextStartOrFinish);
                        if (compareVal < 0)
                        {
                            return compareVal;
                        }
                        else
                        {
                            if (compareVal > 0)
                            {
                                return compareVal;
                            }
                        }
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int[]>(comp, _._realTimeDistanceToNextNonworkingPeriod, objTyped._realTimeDistanceToNextNonworkingPeriod);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (obj != null)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Folds the four array hashes, starting from zero, in reverse field order using the
            /// same shift-and-add mixing as the other records here. The comparer decides how each
            /// array is hashed, and changing the fold order changes every hash value.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                UncompressedCalendar _ = this;
                if (_ != null)
                {
                    var hashResult = 0;
                    hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, _._realTimeDistanceToNextNonworkingPeriod) + ((hashResult << 6) + (hashResult >> 2)));
                    hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, _._shiftToNextStartOrFinish) + ((hashResult << 6) + (hashResult >> 2)));
                    hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, _._toRealTimeStart) + ((hashResult << 6) + (hashResult >> 2)));
                    hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int[]>(comp, _._toWorkingTime) + ((hashResult << 6) + (hashResult >> 2)));
                    return hashResult;
                }
                else
                {
                    return 0;
                }
            }

            /// <summary>
            /// The default hash is the comparer overload called with F# GenericEqualityComparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Compares the four arrays in field order with the given comparer and stops at the
            /// first mismatch. Objects of another type are unequal, and a null receiver equals only
            /// null.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                UncompressedCalendar _ = this;
                if (_ != null)
                {
                    if (obj is UncompressedCalendar)
                    {
                        var t1 = (UncompressedCalendar)obj;
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, _._toWorkingTime, t1._toWorkingTime))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, _._toRealTimeStart, t1._toRealTimeStart))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, _._shiftToNextStartOrFinish, t1._shiftToNextStartOrFinish))
                                {
                                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int[]>(comp, _._realTimeDistanceToNextNonworkingPeriod, t1._realTimeDistanceToNextNonworkingPeriod);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Typed equality with F# equality-relation semantics over the four arrays in field
            /// order; a null argument gives false.
            /// </summary>
            public bool Equals(UncompressedCalendar obj)
            {
                UncompressedCalendar _ = this;
                if (_ != null)
                {
                    if (obj != null)
                    {
                        if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(_._toWorkingTime, obj._toWorkingTime))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(_._toRealTimeStart, obj._toRealTimeStart))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(_._shiftToNextStartOrFinish, obj._shiftToNextStartOrFinish))
                                {
                                    return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<int[]>(_._realTimeDistanceToNextNonworkingPeriod, obj._realTimeDistanceToNextNonworkingPeriod);
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Routes object equality through the typed overload; objects of other types, and null,
            /// give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is UncompressedCalendar)
                {
                    return this.Equals((UncompressedCalendar)obj);
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// F# union with three cases and tags: NoNonworkingTime is 0, Uncompressed is 1 and carries
        /// an UncompressedCalendar, Compressed is 2 and carries a CompressedCalendar. Each case
        /// with a payload is a nested subclass, and the case is found by a type test, not by a
        /// stored tag field.
        /// </summary>
        [Serializable]
        [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        public abstract class ProcessedFormat : IEquatable<ProcessedFormat>, System.Collections.IStructuralEquatable
        {
            /// <summary>
            /// Case 1, wrapping the uncompressed tables. Calendars.extend unwraps item, extends it
            /// and wraps the result in a new Uncompressed.
            /// </summary>
            [Serializable]
            public class Uncompressed : ProcessedFormat
            {
                internal readonly UncompressedCalendar item;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
                public UncompressedCalendar Item => this.item;

                internal Uncompressed(UncompressedCalendar item) : base()
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 2, wrapping a CompressedCalendar.
            /// </summary>
            [Serializable]
            public class Compressed : ProcessedFormat
            {
                internal readonly CompressedCalendar item;

                [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
                public CompressedCalendar Item => this.item;

                internal Compressed(CompressedCalendar item) : base()
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 0 carries no payload, so one shared instance serves every use.
            /// </summary>
            [Serializable]
            internal class _NoNonworkingTime : ProcessedFormat { internal _NoNonworkingTime() : base() {} }

            /// <summary>
            /// The single NoNwworkingTime value; both the NoNonworkingTime property and
            /// Calendars.extend hand out this instance.
            /// </summary>
            internal static readonly ProcessedFormat _unique_NoNonworkingTime = new _NoNonworkingTime();

            /// <summary>
            /// The internal constructor limits subclasses of the union to this assembly.
            /// </summary>
            internal ProcessedFormat() : base()
            { }

            public static ProcessedFormat NoNonworkingTime { [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] get => _unique_NoNonworkingTime; }

            /// <summary>
            /// Type test against the hidden case class; true for the shared instance.
            /// </summary>
            public bool IsNoNonworkingTime => (this is ProcessedFormat._NoNonworkingTime);

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
            public static ProcessedFormat NewUncompressed(UncompressedCalendar item)  => new Uncompressed(item);

            public bool IsUncompressed => (this is ProcessedFormat.Uncompressed);

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
            public static ProcessedFormat NewCompressed(CompressedCalendar item)  => new Compressed(item);

            public bool IsCompressed => (this is ProcessedFormat.Compressed);

            /// <summary>
            /// Derives the tag from the runtime type: Compressed gives 2, Uncompressed gives 1, and
            /// anything else gives 0.
            /// </summary>
            public int Tag
            {
                get
                {
                    if (this is ProcessedFormat.Compressed) return 2;
                    else if (this is ProcessedFormat.Uncompressed) return 1;
                    return 0;
                }
            }

            /// <summary>
            /// Text shown in the debugger, produced with the %+0.8A format.
            /// </summary>
            internal object __DebugDisplay()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<ProcessedFormat, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ProcessedFormat, string>, Microsoft.FSharp.Core.Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Calendars.ProcessedFormat, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Calendars.ProcessedFormat, string>, Microsoft.FSharp.Core.Unit, string, string, Calendars.ProcessedFormat>("%+A")).Invoke(this);
            }

            /// <summary>
            /// NoNonworkingTime hashes to 0. The other cases seed the hash with their tag, 1 or 2,
            /// and fold in the payload's comparer-aware hash, so the tag contributes to the result.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                ProcessedFormat _ = this;
                if (_ != null)
                {
                    var hashResult = 0;
                    if (_ is ProcessedFormat.Uncompressed)
                    {
                        ProcessedFormat.Uncompressed tagged = (ProcessedFormat.Uncompressed)_;
                        hashResult = 1;
                        hashResult = -1640531527 + (tagged.item.GetHashCode(comp) + ((hashResult << 6) + (hashResult >> 2)));
                    }
                    else if (_ is ProcessedFormat.Compressed)
                    {
                        ProcessedFormat.Compressed tagged = (ProcessedFormat.Compressed)_;
                        hashResult = 2;
                        hashResult = -1640531527 + (tagged.item.GetHashCode(comp) + ((hashResult << 6) + (hashResult >> 2)));
                    }
                    else
                    {
                        hashResult = 0;
                    }
                    return hashResult;
                }
                else
                {
                    return 0;
                }
            }

            public sealed override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Two values are equal only when both sides have the same tag and, for cases with a
            /// payload, the payloads are equal under the comparer; two NoNonworkingTime values are
            /// equal. The tags are recomputed by type tests on both sides before the payload casts,
            /// so each cast always matches its case.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                ProcessedFormat _ = this;
                if (_ != null)
                {
                    if (obj is ProcessedFormat)
                    {
                        var objTyped = (ProcessedFormat)obj;
                        int tagThis = _ is ProcessedFormat.Compressed ? 2 : (_ is ProcessedFormat.Uncompressed ? 1 : 0);
                        int tagThat = objTyped is ProcessedFormat.Compressed ? 2 : (objTyped is ProcessedFormat.Uncompressed ? 1 : 0);
                        if (tagThis == tagThat)
                        {
                            if (_ is ProcessedFormat.Uncompressed)
                            {
                                ProcessedFormat.Uncompressed tag1 = (ProcessedFormat.Uncompressed)_;
                                ProcessedFormat.Uncompressed tag2 = (ProcessedFormat.Uncompressed)objTyped;
                                UncompressedCalendar u1 = tag1.item, u2 = tag2.item;
                                return u1.Equals(u2, comp);
                            }
                            else if (_ is ProcessedFormat.Compressed)
                            {
                                ProcessedFormat.Compressed tag1 = (ProcessedFormat.Compressed)_;
                                ProcessedFormat.Compressed tag2 = (ProcessedFormat.Compressed)objTyped;
                                CompressedCalendar c1 = tag1.item, c2 = tag2.item;
                                return c1.Equals(c2, comp);
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Typed equality: the tag is compared first, then the payload's own typed Equals.
            /// NoNonworkingTime matches NoNonworkingTime, and a null argument gives false.
            /// </summary>
            public bool Equals(ProcessedFormat obj)
            {
                ProcessedFormat _ = this;
                if (_ != null)
                {
                    if (obj != null)
                    {
                        int tagThis = _ is ProcessedFormat.Compressed ? 2 : (_ is ProcessedFormat.Uncompressed ? 1 : 0);
                        int tagThat = obj is ProcessedFormat.Compressed ? 2 : (obj is ProcessedFormat.Uncompressed ? 1 : 0);
                        if (tagThis == tagThat)
                        {
                            if (_ is ProcessedFormat.Uncompressed)
                            {
                                ProcessedFormat.Uncompressed tag1 = (ProcessedFormat.Uncompressed)_;
                                ProcessedFormat.Uncompressed tag2 = (ProcessedFormat.Uncompressed)obj;
                                return tag1.item.Equals(tag2.item);
                            }
                            else if (_ is ProcessedFormat.Compressed)
                            {
                                ProcessedFormat.Compressed tag1 = (ProcessedFormat.Compressed)_;
                                ProcessedFormat.Compressed tag2 = (ProcessedFormat.Compressed)obj;
                                return tag1.item.Equals(tag2.item);
                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return obj == null;
                }
            }

            /// <summary>
            /// Routes object equality through the typed overload; objects of other types, and null,
            /// give false.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is ProcessedFormat)
                {
                    return this.Equals((ProcessedFormat)obj);
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Result of getCalendarIntervalShifts: the shifts re-measured from the interval's first
        /// day, the number of days covered, and the index of the exception after the last one used,
        /// or int.MaxValue when none fell on or after the first day. Being a struct, copies share
        /// the same shifts list.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.Struct]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public struct GetCalendarIntervalShiftsOutput : IEquatable<GetCalendarIntervalShiftsOutput>, System.Collections.IStructuralEquatable
        {
            internal System.Collections.Generic.IReadOnlyList<Primavera.WorkShift> _shifts;
            internal int _numDaysInInterval;
            internal int _nextExceptionIdx;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public System.Collections.Generic.IReadOnlyList<Primavera.WorkShift> shifts { get { return this._shifts; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public int numDaysInInterval { get { return this._numDaysInInterval; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            public int nextExceptionIdx { get { return this._nextExceptionIdx; } }

            public GetCalendarIntervalShiftsOutput(System.Collections.Generic.IReadOnlyList<Primavera.WorkShift> shifts, int numDaysInInterval, int nextExceptionIdx)
            {
                this._shifts = shifts;
                this._numDaysInInterval = numDaysInInterval;
                this._nextExceptionIdx = nextExceptionIdx;
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Calendars.GetCalendarIntervalShiftsOutput, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Calendars.GetCalendarIntervalShiftsOutput, string>, Microsoft.FSharp.Core.Unit, string, string, Calendars.GetCalendarIntervalShiftsOutput>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Folds nextExceptionIdx, then numDaysInInterval, then the shifts hash, starting from
            /// zero. The two integers enter the mix directly, without a hash call.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                var hashResult = 0;
                hashResult = -1640531527 + (this._nextExceptionIdx + ((hashResult << 6) + (hashResult >> 2)));
                hashResult = -1640531527 + (this._numDaysInInterval + ((hashResult << 6) + (hashResult >> 2)));
                hashResult = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<System.Collections.Generic.IReadOnlyList<Primavera.WorkShift>>(comp, this._shifts) + ((hashResult << 6) + (hashResult >> 2)));
                return hashResult;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Accepts only a boxed GetCalendarIntervalShiftsOutput. It compares the shifts with
            /// the given comparer, then the day count, then the exception index.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Calendars.GetCalendarIntervalShiftsOutput>(obj))
                {
                    var other = (GetCalendarIntervalShiftsOutput)obj;
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Collections.Generic.IReadOnlyList<Primavera.WorkShift>>(comp, this._shifts, other._shifts))
                    {
                        if (this._numDaysInInterval == other._numDaysInInterval)
                        {
                            return this._nextExceptionIdx == other._nextExceptionIdx;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Typed equality: the shifts are compared with F# equality-relation semantics, then
            /// the day count and the exception index.
            /// </summary>
            public bool Equals(GetCalendarIntervalShiftsOutput obj)
            {
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<System.Collections.Generic.IReadOnlyList<Primavera.WorkShift>>(this._shifts, obj._shifts))
                {
                    if (this._numDaysInInterval == obj._numDaysInInterval)
                    {
                        return this._nextExceptionIdx == obj._nextExceptionIdx;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Accepts only a boxed GetCalendarIntervalShiftsOutput and delegates to the typed
            /// overload; anything else gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Calendars.GetCalendarIntervalShiftsOutput>(obj))
                {
                    return this.Equals((GetCalendarIntervalShiftsOutput)obj);
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Pairs the last value seen with a flag saying whether it was nonworking. Values are
        /// ordered by the value first and then by the flag, and compared and hashed field by field.
        /// </summary>
        [Serializable]
        [Microsoft.FSharp.Core.Struct]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
        public struct FillState : IEquatable<FillState>, System.Collections.IStructuralEquatable, IComparable<FillState>, IComparable, System.Collections.IStructuralComparable
        {
            internal int _lastSeenValue;
            internal bool _lastSeenValueWasNonworking;

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            public int lastSeenValue { get { return this._lastSeenValue; } }

            [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            public bool lastSeenValueWasNonworking { get { return this._lastSeenValueWasNonworking; } }

            public FillState(int lastSeenValue, bool lastSeenValueWasNonworking)
            {
                this._lastSeenValue = lastSeenValue;
                this._lastSeenValueWasNonworking = lastSeenValueWasNonworking;
            }

            public override string ToString()
            {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<Calendars.FillState, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<Calendars.FillState, string>, Microsoft.FSharp.Core.Unit, string, string, Calendars.FillState>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Compares lastSeenValue first and maps any difference to -1 or 1. Ties are broken on
            /// the flag with false before true, so (5, false) sorts before (5, true).
            /// </summary>
            public int CompareTo(FillState obj)
            {
                FillState _ = this;
                var compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._lastSeenValue, obj._lastSeenValue);
                if (compareVal < 0)
                {
                    return -1;
                }
                else
                {
                    if (compareVal > 0)
                    {
                        return 1;
                    }
                }
                compareVal = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, _._lastSeenValueWasNonworking, obj._lastSeenValueWasNonworking);
                return compareVal;
            }

            /// <summary>
            /// The unboxing cast throws for null or for an object of another type.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((FillState)obj);
            }

            /// <summary>
            /// Same ordering as CompareTo(FillState), computed with plain integer and flag tests.
            /// The unboxing cast throws for null or another type.
            /// </summary>
            public int CompareTo(object obj, System.Collections.IComparer comp)
            {
                FillState other = (FillState)obj;
                int compareVal = this._lastSeenValue < other._lastSeenValue ? -1 : (this._lastSeenValue > other._lastSeenValue ? 1 : 0);
                if (compareVal < 0)
                {
                    return compareVal;
                }
                else
                {
                    if (compareVal > 0)
                    {
                        return compareVal;
                    }
                }
                int thisFlag = this._lastSeenValueWasNonworking ? 1 : 0;
                int otherFlag = other._lastSeenValueWasNonworking ? 1 : 0;
                return thisFlag < otherFlag ? -1 : (thisFlag > otherFlag ? 1 : 0);
            }

            /// <summary>
            /// Folds the flag, as 0 or 1, and then lastSeenValue, starting from zero with the
            /// shared shift-and-add mixing.
            /// </summary>
            public int GetHashCode(System.Collections.IEqualityComparer comp)
            {
                var hashResult = 0;
                hashResult = -1640531527 + ((this._lastSeenValueWasNonworking ? 1 : 0) + ((hashResult << 6) + (hashResult >> 2)));
                hashResult = -1640531527 + (this._lastSeenValue + ((hashResult << 6) + (hashResult >> 2)));
                return hashResult;
            }

            public override int GetHashCode()
            {
                return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Accepts only a boxed FillState and compares the value, then the flag.
            /// </summary>
            public bool Equals(object obj, System.Collections.IEqualityComparer comp)
            {
                if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Calendars.FillState>(obj))
                {
                    var other = (FillState)obj;
                    if (this._lastSeenValue == other._lastSeenValue)
                    {
                        return this._lastSeenValueWasNonworking == other._lastSeenValueWasNonworking;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Equal when both the value and the flag match.
            /// </summary>
            public bool Equals(FillState obj)
            {
                if (this._lastSeenValue == obj._lastSeenValue)
                {
                    return this._lastSeenValueWasNonworking == obj._lastSeenValueWasNonworking;
                }
                else
                {
                    return false;
                }
            }

            /// <summary>
            /// Accepts only a boxed FillState and delegates to the typed overload.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Calendars.FillState>(obj))
                {
                    return this.Equals((FillState)obj);
                }
                else
                {
                    return false;
                }
            }

        }

        [Serializable]
        public partial class ProcessedCalendar
        {
            /// <summary>
            /// Identifier taken from the owning cache's counter when the entry was created.
            /// </summary>
            internal int id;
            /// <summary>
            /// The source calendar. Extensions walk its standard shifts and exceptions, and the
            /// negative-minute lookup reads it directly.
            /// </summary>
            internal Primavera.Calendar calendar;
            /// <summary>
            /// The DateTime that real minute 0 in every table corresponds to.
            /// </summary>
            internal DateTime baseDateTime;
            /// <summary>
            /// Current tables. EnsureDomainRealTime replaces the reference rather than the arrays,
            /// so readers copy the reference into a local before indexing it.
            /// </summary>
            internal Calendars.UncompressedCalendar buffers;

            public int Id { get { return this.id; } }

            /// <summary>
            /// Highest real minute the tables cover: 1439 when toWorkingTime holds 1440 entries.
            /// </summary>
            public int DomainMaxRealTime { get { return this.buffers._toWorkingTime.Length - 1; } }

            public Primavera.Calendar SourceCalendar { get { return this.calendar; } }

            /// <summary>
            /// Makes real minute maxValue addressable. When it lies beyond the table, a larger
            /// table set is built from the current one by extendUncompressed and published with
            /// CompareExchange.
            /// </summary>
            public void EnsureDomainRealTime(int maxValue)
            {
                Calendars.UncompressedCalendar oldUn = this.buffers;
                if (maxValue >= oldUn._toWorkingTime.Length)
                {
                    Calendars.UncompressedCalendar newUn = Calendars.extendUncompressed(this.calendar, maxValue, this.baseDateTime, oldUn);
                    Calendars.UncompressedCalendar current = oldUn;
                    // The loop retries until the published reference covers maxValue. The first
                    // successful swap returns the old short table, so a second pass finds newUn,
                    // or a longer table stored by another thread, and exits. When two threads
                    // race, the table stored first stays if it already covers the other caller's
                    // maxValue.
                    while (maxValue >= current._toWorkingTime.Length)
                    {
                        current = System.Threading.Interlocked.CompareExchange<Calendars.UncompressedCalendar>(ref this.buffers, newUn, current);
                    }
                }
            }

            /// <summary>
            /// Makes working minute maxValue addressable by growing the real-time range far enough.
            /// remMinutes counts the working minutes missing from the table: a length of 100 and
            /// maxValue 104 give 5. That many working minutes are then walked from the first real
            /// minute not yet covered, and the resulting real minute becomes the bound passed to
            /// EnsureDomainRealTime.
            /// </summary>
            public void EnsureDomainWorkingTime(int maxValue)
            {
                Calendars.UncompressedCalendar oldUn = this.buffers;
                if (maxValue >= oldUn._toRealTimeStart.Length)
                {
                    int remMinutes = maxValue - oldUn._toRealTimeStart.Length + 1;
                    // Real minute toWorkingTime.Length, as a DateTime from the base, is the first
                    // minute the table does not cover.
                    DateTime d1 = Calendars.getStartForward(this.calendar, this.baseDateTime.AddMinutes((double)oldUn._toWorkingTime.Length), remMinutes);
                    TimeSpan timeSpan = d1 - this.baseDateTime;
                    int firstRealMinute = (int)(timeSpan.TotalMinutes);
                    this.EnsureDomainRealTime(firstRealMinute);
                }
            }

            /// <summary>
            /// Checked lookup: the tables are extended first, then a fresh snapshot is read, so any
            /// non-negative real minute works. A negative input extends nothing and fails at the
            /// array index.
            /// </summary>
            public int ToWorkingTime(int input)
            {
                this.EnsureDomainRealTime(input);
                Calendars.UncompressedCalendar un = this.buffers;
                return un._toWorkingTime[input];
            }

            /// <summary>
            /// Working-minute lookups grow the tables through the working-time domain rather than
            /// the real-time one.
            /// </summary>
            public int ToRealTimeStart(int input)
            {
                this.EnsureDomainWorkingTime(input);
                Calendars.UncompressedCalendar un = this.buffers;
                return un._toRealTimeStart[input];
            }

            /// <summary>
            /// Same result as Calendars.toRealTimeFinish, after making sure entry input - 1 exists.
            /// With toRealTimeStart = [0, 1, 2, 5], input 4 gives 6.
            /// </summary>
            public int ToRealTimeFinish(int input)
            {
                this.EnsureDomainWorkingTime(input);
                Calendars.UncompressedCalendar un = this.buffers;
                if (input == 0)
                {
                    return 0;
                }
                else
                {
                    return un._toRealTimeStart[input - 1] + 1;
                }
            }

            /// <summary>
            /// Checked real-minute lookup; the tables are extended to input before the read.
            /// </summary>
            public int ShiftToNextStartOrFinish(int input)
            {
                this.EnsureDomainRealTime(input);
                Calendars.UncompressedCalendar un = this.buffers;
                return un._shiftToNextStartOrFinish[input];
            }

            /// <summary>
            /// Moves a real minute back to the nearest working-minute boundary. input is returned
            /// unchanged if a working minute starts there. Otherwise the result is the real minute
            /// just after the previous working minute starts, or 0 when there is none. If
            /// toWorkingTime[4] is 3 and toRealTimeStart is [0, 1, 2, 5], then 5 ≠ 4, so the result
            /// is toRealTimeStart[2] + 1 = 3.
            /// </summary>
            public int ShiftToPrevStartOrFinish(int input)
            {
                this.EnsureDomainRealTime(input);
                int curr;
                Calendars.UncompressedCalendar un = this.buffers;
                curr = un._toWorkingTime[input];
                un = this.buffers;
                // The length test keeps the index inside toRealTimeStart when curr reaches its
                // end.
                if (curr < un._toRealTimeStart.Length && un._toRealTimeStart[curr] == input)
                {
                    return input;
                }
                else
                {
                    un = this.buffers;
                    if (curr == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return un._toRealTimeStart[curr - 1] + 1;
                    }
                }
            }

            /// <summary>
            /// Checked real-minute lookup; the tables are extended to input before the read.
            /// </summary>
            public int GetRealTimeDistanceToNextNonworkingPeriod(int input)
            {
                this.EnsureDomainRealTime(input);
                Calendars.UncompressedCalendar un = this.buffers;
                return un._realTimeDistanceToNextNonworkingPeriod[input];
            }

            /// <summary>
            /// Computes the value straight from the calendar, without the tables, so it serves real
            /// minutes before baseDateTime, which the tables cannot index. Exceptions from the
            /// input's own date onward are passed, together with the input DateTime and true for
            /// prevMinWasNonworking.
            /// </summary>
            public int GetRealTimeDistanceToNextNonworkingPeriodForNegative(int input)
            {
                DateTime inputDateTime = this.baseDateTime.AddMinutes((double)input);
                var idx_ = Microsoft.FSharp.Collections.ArrayModule.TryFindIndex((Microsoft.FSharp.Core.FSharpFunc<Primavera.CalendarException, bool>)(new ExceptionOnOrAfterDate(inputDateTime)), this.calendar.Exceptions);
                var nextExns =
                    idx_ == null
                    ? Span<Primavera.CalendarException>.Empty
                    : new Span<Primavera.CalendarException>(this.calendar.Exceptions).Slice(idx_.Value);
                return getNextNonworkingPeriodOffsetPartial(nextExns, this.calendar.StandardShifts, inputDateTime, true);
            }

            /// <summary>
            /// Unchecked variant: nothing is extended, so input must already lie within the current
            /// tables or the array index throws.
            /// </summary>
            public int ToWorkingTimeUnsafe(int input)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                return un._toWorkingTime[input];
            }

            /// <summary>
            /// Unchecked variant of ToRealTimeStart; input must already be a valid working-minute
            /// index.
            /// </summary>
            public int ToRealTimeStartUnsafe(int input)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                return un._toRealTimeStart[input];
            }

            /// <summary>
            /// Unchecked variant of ToRealTimeFinish; input - 1 must already be a valid
            /// working-minute index when input is not 0.
            /// </summary>
            public int ToRealTimeFinishUnsafe(int input)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                if (input == 0)
                {
                    return 0;
                }
                else
                {
                    return un._toRealTimeStart[input - 1] + 1;
                }
            }

            /// <summary>
            /// Unchecked variant of ShiftToNextStartOrFinish over the current tables.
            /// </summary>
            public int ShiftToNextStartOrFinishUnsafe(int input)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                return un._shiftToNextStartOrFinish[input];
            }

            /// <summary>
            /// Unchecked variant of GetRealTimeDistanceToNextNonworkingPeriod over the current
            /// tables.
            /// </summary>
            public int GetRealTimeDistanceToNextNonworkingPeriodUnsafe(int input)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                return un._realTimeDistanceToNextNonworkingPeriod[input];
            }

            /// <summary>
            /// Extends the tables to the larger of the two minutes, then subtracts their working
            /// counts; a finish before start gives a negative count. toWorkingTime[10] = 8 and
            /// toWorkingTime[2] = 2 give 6.
            /// </summary>
            public int GetWorkingMinutesBetween(int start, int finish)
            {
                if (start < finish)
                {
                    this.EnsureDomainRealTime(finish);
                }
                else
                {
                    this.EnsureDomainRealTime(start);
                }
                Calendars.UncompressedCalendar un = this.buffers;
                int finishWorking = un._toWorkingTime[finish];
                un = this.buffers;
                return finishWorking - un._toWorkingTime[start];
            }

            /// <summary>
            /// Same subtraction as GetWorkingMinutesBetween without extension; both minutes must
            /// already lie within toWorkingTime.
            /// </summary>
            public int GetWorkingMinutesBetweenUnsafe(int start, int finish)
            {
                Calendars.UncompressedCalendar un = this.buffers;
                int finishWorking = un._toWorkingTime[finish];
                un = this.buffers;
                return finishWorking - un._toWorkingTime[start];
            }

        }

        [Serializable]
        public partial class ProcessedCalendarCache
        {
            /// <summary>
            /// Passed to every ProcessedCalendar this cache creates, so all of them share the same
            /// real minute 0.
            /// </summary>
            internal DateTime baseDate;
            /// <summary>
            /// Holds one Lazy per calendar key. Storing Lazy values means a factory runs only for
            /// the entry kept by GetOrAdd.
            /// </summary>
            internal System.Collections.Concurrent.ConcurrentDictionary<Primavera.Calendar, System.Lazy<Calendars.ProcessedCalendar>> cache;
            /// <summary>
            /// Counter advanced with Interlocked.Increment so each created ProcessedCalendar gets
            /// the next id.
            /// </summary>
            internal int nextProcessedCalendarId;

            /// <summary>
            /// Returns the shared ProcessedCalendar for calendar, creating it on first request, and
            /// makes sure its tables reach initialDomainMaxRealTime even when an earlier caller
            /// asked for less. A Lazy is built on every call. When an entry already exists,
            /// GetOrAdd returns it and the new Lazy is dropped without its factory running, since
            /// only the stored Lazy's Value is read.
            /// </summary>
            public Calendars.ProcessedCalendar GetProcessedCalendar(Primavera.Calendar calendar, int initialDomainMaxRealTime)
            {
                var lazyNew = Microsoft.FSharp.Control.LazyExtensions.Create<ProcessedCalendar>((Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, ProcessedCalendar>)(new CreateProcessedCalendar(this, calendar, initialDomainMaxRealTime)));
                var lazyActual = this.cache.GetOrAdd(calendar, lazyNew);
                var real = lazyActual.Value;
                real.EnsureDomainRealTime(initialDomainMaxRealTime);
                return real;
            }

            /// <summary>
            /// Two shift arrays match when they have the same length and each pair at the same
            /// position has equal start and finish. Order matters, so [a, b] differs from [b, a].
            /// The loop checks every pair even after a mismatch.
            /// </summary>
            internal bool areShiftsEqual(Primavera.WorkShift[] shifts1, Primavera.WorkShift[] shifts2)
            {
                if (shifts1.Length != shifts2.Length)
                {
                    return false;
                }
                else
                {
                    var result = true;
                    int i = 0;
                    while (i < shifts1.Length)
                    {
                        var one = shifts1[i];
                        var two = shifts2[i];
                        if (one.StartMinute != two.StartMinute || one.FinishMinute != two.FinishMinute)
                        {
                            result = false;
                        }
                        i++;
                    }
                    return result;
                }
            }
        }

        [Serializable]
        internal sealed partial class CalendarShiftsComparer : System.Collections.Generic.IEqualityComparer<Primavera.Calendar>
        {
            /// <summary>
            /// Cache whose areShiftsEqual performs the shift comparisons.
            /// </summary>
            public Calendars.ProcessedCalendarCache owner;

            /// <summary>
            /// Calendars are equal when they have the same number of exceptions, the same shifts on
            /// each of the seven standard weekdays, and pairwise equal exception dates and shifts
            /// in array order. After the first differing weekday, the remaining weekdays are not
            /// compared, and the exception loop stops at the first mismatch.
            /// </summary>
            bool System.Collections.Generic.IEqualityComparer<Primavera.Calendar>.Equals(Primavera.Calendar cal1, Primavera.Calendar cal2)
            {
                if (cal1.Exceptions.Length != cal2.Exceptions.Length)
                {
                    return false;
                }
                else
                {
                    bool res = true;
                    int i = 0;
                    while (i < 7)
                    {
                        if (res)
                        {
                            res = this.owner.areShiftsEqual(cal1.StandardShifts[i], cal2.StandardShifts[i]);
                        }
                        else
                        {
                            res = false;
                        }
                        i++;
                    }
                    i = 0;
                    while (res && i < cal1.Exceptions.Length)
                    {
                        Primavera.CalendarException e1 = cal1.Exceptions[i];
                        Primavera.CalendarException e2 = cal2.Exceptions[i];
                        if (e1.Date != e2.Date || !this.owner.areShiftsEqual(e1.Shifts, e2.Shifts))
                        {
                            res = false;
                        }
                        i++;
                    }
                    return res;
                }
            }

            /// <summary>
            /// Hashes the exception count and each standard shift, with a ×31 fold. Exception
            /// contents are left out, which stays consistent with Equals because equal calendars
            /// share the count and the standard shifts. With no exceptions and a first shift
            /// [480,1020] on day 0, hashCode goes 0·31 + 480 = 480, then 480·31 + 1020 = 15900.
            /// </summary>
            int System.Collections.Generic.IEqualityComparer<Primavera.Calendar>.GetHashCode(Primavera.Calendar cal)
            {
                int hashCode = cal.Exceptions.Length;
                int i = 0;
                while (i < 7)
                {
                    Primavera.WorkShift[] dayShifts_ = cal.StandardShifts[i];
                    // Offsets each start and finish by 1440 minutes per weekday, so identical
                    // shifts on different days feed different values: [480,1020] on day 1
                    // contributes 1920 and 2460.
                    int d = 24 * 60 * i;
                    int j = 0;
                    while (j < dayShifts_.Length)
                    {
                        Primavera.WorkShift s = dayShifts_[j];
                        hashCode = hashCode * 31 + (d + s.StartMinute);
                        hashCode = hashCode * 31 + (d + s.FinishMinute);
                        j++;
                    }
                    i++;
                }
                return hashCode;
            }
        }

        [Serializable]
        internal sealed partial class CreateProcessedCalendar : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Calendars.ProcessedCalendar>
        {
            /// <summary>
            /// Values captured when the Lazy is built, read only when it is first forced.
            /// </summary>
            public Calendars.ProcessedCalendarCache owner;
            public Primavera.Calendar calendar;
            public int initialDomainMaxRealTime;

            /// <summary>
            /// Runs when the cache entry's Lazy is first read. It takes the next id from the
            /// owner's counter and builds the ProcessedCalendar with the cache's base date and the
            /// requested initial domain.
            /// </summary>
            public override Calendars.ProcessedCalendar Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                var nextId = System.Threading.Interlocked.Increment(ref this.owner.nextProcessedCalendarId);
                return new Calendars.ProcessedCalendar(nextId * 1, this.calendar, this.initialDomainMaxRealTime, this.owner.baseDate);
            }
        }
    }

}
