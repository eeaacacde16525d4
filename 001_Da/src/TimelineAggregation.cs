/*
 * Turns the events of diff simulations into per-activity timelines and progress figures.
 * compileActivityTimelineIntervalsAndInstants collects each simulation's intervals and instants by
 * activity. It finds the span of simulations each activity occurs in and packs everything into two
 * flat buffers, sliced per activity. computeProgressImpacts and computeProgressStats walk the
 * events of one partition, keyed by activity id. They sum delay, recovery or acceleration and
 * track the earliest start of an event that touched each activity; the stats pass then filters by
 * a criticality threshold and sorts by that earliest start. The record types carry these results
 * with structural equality, hashing and ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace Da
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class TimelineAggregation
    {
        /// <summary>
        /// Immutable per-activity result of the progress statistics, nine doubles fixed at
        /// construction. Equality and hashing cover all nine fields. Ordering tests
        /// criticalDelayDays first and leaves any tie to compareProgressStatsFields, so two records
        /// with different critical delays are ordered by that field alone.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ActivityProgressStats : IEquatable<ActivityProgressStats>, IStructuralEquatable, IComparable<ActivityProgressStats>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Arguments map one to one onto the readonly fields in declaration order. Nothing is
            /// checked, so NaN or negative day counts are stored exactly as given and flow into
            /// equality, hashing and ordering.
            /// </summary>
            public ActivityProgressStats(double criticalDelayDays, double nearCriticalDelayDays, double nonCriticalDelayDays, double totalDelayDays, double prematureStart, double earlyFinish, double delayImpactDays, double accelImpactDays, double netImpactDays)
            {
                _criticalDelayDays = criticalDelayDays;
                _nearCriticalDelayDays = nearCriticalDelayDays;
                _nonCriticalDelayDays = nonCriticalDelayDays;
                _totalDelayDays = totalDelayDays;
                _prematureStart = prematureStart;
                _earlyFinish = earlyFinish;
                _delayImpactDays = delayImpactDays;
                _accelImpactDays = accelImpactDays;
                _netImpactDays = netImpactDays;
            }

            /// <summary>
            /// The backing fields are internal rather than private so module-level helpers such as
            /// hashProgressStats can read them directly without going through the properties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _criticalDelayDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _nearCriticalDelayDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _nonCriticalDelayDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _totalDelayDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _prematureStart;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _earlyFinish;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _delayImpactDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _accelImpactDays;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _netImpactDays;

            /// <summary>
            /// Read-only views of the fields. The CompilationMapping index gives each field's
            /// position, which matches the constructor's argument order (0 for criticalDelayDays
            /// through 8 for netImpactDays).
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public double criticalDelayDays => this._criticalDelayDays;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public double nearCriticalDelayDays => this._nearCriticalDelayDays;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public double nonCriticalDelayDays => this._nonCriticalDelayDays;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double totalDelayDays => this._totalDelayDays;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public double prematureStart => this._prematureStart;

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public double earlyFinish => this._earlyFinish;

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public double delayImpactDays => this._delayImpactDays;

            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public double accelImpactDays => this._accelImpactDays;

            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public double netImpactDays => this._netImpactDays;

            /// <summary>
            /// Formats with the %+A pattern, which prints the record's field names next to their
            /// values; the output is meant for display, not for parsing.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ActivityProgressStats, string>, Unit, string, string, ActivityProgressStats>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Null sorts before any instance and two nulls compare equal. Between two instances,
            /// criticalDelayDays decides first: 2.0 against 5.0 returns -1 without looking at any
            /// other field. Only equal critical delays reach compareProgressStatsFields for the
            /// rest.
            /// </summary>
            public int CompareTo(ActivityProgressStats obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int result;
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        // The three direct tests settle every ordinary pair of doubles. Only when
                        // NaN is involved do all three fail, and then the generic comparer picks
                        // the order so the result is still a consistent integer.
                        if (_criticalDelayDays < obj._criticalDelayDays) result = -1;
                        else if (_criticalDelayDays > obj._criticalDelayDays) result = 1;
                        else if (_criticalDelayDays == obj._criticalDelayDays) result = 0;
                        else result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comparer, _criticalDelayDays, obj._criticalDelayDays);

                        // A non-zero result on the first field is final. The two checks return it
                        // unchanged so that only an exact tie falls through to the remaining
                        // fields.
                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        return compareProgressStatsFields(this, obj, (Unit)null);
                    }

                    // A non-null instance is greater than a null argument.
                    return 1;
                }

                if (obj != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Casts before delegating, so an argument of another type throws InvalidCastException.
            /// A null argument passes the cast and reaches the typed overload, which returns 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ActivityProgressStats)obj);
            }

            /// <summary>
            /// Same ordering as the typed overload, except that the supplied comparer settles the
            /// NaN case on the first field and is handed on to compareProgressStatsFieldsWith for
            /// the remaining fields.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var activityProgressStats = (ActivityProgressStats)obj;
                if (this != null)
                {
                    if (activityProgressStats != null)
                    {
                        int comparison;
                        // As in the typed overload, direct comparisons handle ordinary values and
                        // the comparer is consulted only when one side is NaN.
                        if (_criticalDelayDays < activityProgressStats._criticalDelayDays) comparison = -1;
                        else if (_criticalDelayDays > activityProgressStats._criticalDelayDays) comparison = 1;
                        else if (_criticalDelayDays == activityProgressStats._criticalDelayDays) comparison = 0;
                        else comparison = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, _criticalDelayDays, activityProgressStats._criticalDelayDays);

                        int result = comparison;
                        if (result < 0)
                        {
                            return result;
                        }

                        if (result > 0)
                        {
                            return result;
                        }

                        return compareProgressStatsFieldsWith(comp, this, activityProgressStats, (Unit)null);
                    }

                    return 1;
                }

                if (activityProgressStats != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Structural hash over all nine fields through hashProgressStats, with the given
            /// comparer hashing each double; it agrees with Equals, since equal records hash each
            /// field alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    return hashProgressStats(comp, this, null);
                }

                return 0;
            }

            /// <summary>
            /// Routes through the generic equality comparer so the plain hash matches the
            /// structural form used by hashed collections.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns true only for another ActivityProgressStats whose fields match according to
            /// equalsProgressStatsWith; any other object gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is ActivityProgressStats activityProgressStats)
                    {
                        return equalsProgressStatsWith(this, activityProgressStats, null);
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Checks criticalDelayDays here and hands the remaining fields to
            /// equalsProgressStatsFields, so a difference in the first field short-circuits the
            /// rest. Two records whose critical delays are both NaN still count as equal on that
            /// field.
            /// </summary>
            public bool Equals(ActivityProgressStats obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        double value = _criticalDelayDays;
                        double otherValue = obj._criticalDelayDays;
                        bool same;
                        // == is false for NaN, so NaN is tested separately: NaN matches only NaN,
                        // and any other unequal pair is a mismatch.
                        if (value == otherValue)
                        {
                            same = true;
                        }
                        else if (double.IsNaN(value))
                        {
                            same = double.IsNaN(otherValue);
                        }
                        else
                        {
                            same = false;
                        }

                        if (same)
                        {
                            return equalsProgressStatsFields(this, obj, null);
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Any object that is not an ActivityProgressStats, including null, returns false
            /// before the typed overload runs.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is ActivityProgressStats other)
                {
                    return Equals(other);
                }

                return false;
            }
        }

        /// <summary>
        /// Mixes the field hashes from the last field back to the first. Each step adds the field's
        /// hash, the running value shifted left by 6 and right by 2, and a fixed constant, so
        /// swapping two field values changes the result. The unitVar argument is never read.
        /// </summary>
        internal static int hashProgressStats(IEqualityComparer comp, ActivityProgressStats @this, Unit unitVar)
        {
            int hash = 0;
            // With the running hash at 0 both shifts give 0, so the first step yields just the
            // constant plus the hash of netImpactDays; later steps fold the earlier value in
            // through the shifts.
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._netImpactDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._accelImpactDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._delayImpactDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._earlyFinish) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._prematureStart) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._totalDelayDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._nonCriticalDelayDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._nearCriticalDelayDays) + ((hash << 6) + (hash >> 2)));
            hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, @this._criticalDelayDays) + ((hash << 6) + (hash >> 2)));
            return hash;
        }

        /// <summary>
        /// Mutable per-activity tally used while computeProgressStats walks a partition. Each field
        /// is an integer sum that DelayAccumulation or the early-actual branch adds to in place.
        /// One instance per activity lives in the accumulators dictionary, and updates go through
        /// that shared reference, so nothing has to be written back into the dictionary.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ActivityProgressStatsAccumulator : IEquatable<ActivityProgressStatsAccumulator>, IStructuralEquatable, IComparable<ActivityProgressStatsAccumulator>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Every construction in computeProgressStats passes seven zeros and builds the sums up
            /// from there.
            /// </summary>
            public ActivityProgressStatsAccumulator(int criticalDelay, int nearCriticalDelay, int nonCriticalDelay, int ooss, int earlyFinish, int delayImpact, int accelImpact)
            {
                this.criticalDelay = criticalDelay;
                this.nearCriticalDelay = nearCriticalDelay;
                this.nonCriticalDelay = nonCriticalDelay;
                this.ooss = ooss;
                this.earlyFinish = earlyFinish;
                this.delayImpact = delayImpact;
                this.accelImpact = accelImpact;
            }

            /// <summary>
            /// Public mutable backing fields. The properties below are plain get/set wrappers over
            /// them, while GetHashCode and Equals read the fields directly.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _criticalDelay;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _nearCriticalDelay;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _nonCriticalDelay;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _ooss;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _earlyFinish;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _delayImpact;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int _accelImpact;

            /// <summary>
            /// Read and written through DelayAccumulation: a Critical call adds its amount here,
            /// which is the clipped interval overlap for critical postponing or stalling intervals
            /// and zero for jumps.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int criticalDelay
            {
                get
                {
                    return _criticalDelay;
                }
                set
                {
                    _criticalDelay = value;
                }
            }

            /// <summary>
            /// Receives the overlap of near-critical postponing or stalling intervals;
            /// near-critical jumps pass amount 0 and leave it unchanged.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int nearCriticalDelay
            {
                get
                {
                    return _nearCriticalDelay;
                }
                set
                {
                    _nearCriticalDelay = value;
                }
            }

            /// <summary>
            /// Receives the overlap of non-critical postponing or stalling intervals; these
            /// intervals never record an earliest impact.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int nonCriticalDelay
            {
                get
                {
                    return _nonCriticalDelay;
                }
                set
                {
                    _nonCriticalDelay = value;
                }
            }

            /// <summary>
            /// Lowered in computeProgressStats by forecast minus event start for each early actual
            /// flagged isStart; for example, forecast 12 and event start 9 reduce it by 3.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int ooss
            {
                get
                {
                    return _ooss;
                }
                set
                {
                    _ooss = value;
                }
            }

            /// <summary>
            /// Lowered the same way for early actuals that are not starts; forecast 20 and event
            /// start 15 reduce it by 5.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public int earlyFinish
            {
                get
                {
                    return _earlyFinish;
                }
                set
                {
                    _earlyFinish = value;
                }
            }

            /// <summary>
            /// Changed only when DelayAccumulation runs with Critical criticality. It receives the
            /// full targetFinishDelta for non-partial start or finish jumps, or the overlap signed
            /// by targetFinishDelta for critical intervals.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public int delayImpact
            {
                get
                {
                    return _delayImpact;
                }
                set
                {
                    _delayImpact = value;
                }
            }

            /// <summary>
            /// Adds the targetFinishDelta of each early actual that has an impact. Together with
            /// delayImpact it decides whether an activity survives the Critical threshold filter,
            /// which drops activities where both are zero.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public int accelImpact
            {
                get
                {
                    return _accelImpact;
                }
                set
                {
                    _accelImpact = value;
                }
            }

            /// <summary>
            /// Prints the current tallies with %+A; because the fields are mutable, the text
            /// reflects the moment of the call.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ActivityProgressStatsAccumulator, string>, Unit, string, string, ActivityProgressStatsAccumulator>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Null sorts first and two nulls are equal; between two instances the whole comparison
            /// is delegated to compareAccumulatorFields.
            /// </summary>
            public int CompareTo(ActivityProgressStatsAccumulator obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return compareAccumulatorFields(this, obj, null);
                    }

                    return 1;
                }

                if (obj != null)
                {
                    return -1;
                }

                return 0;
            }

            public int CompareTo(object obj)
            {
                return CompareTo((ActivityProgressStatsAccumulator)obj);
            }

            /// <summary>
            /// Casts first, so an argument of another type throws before any comparison happens.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (ActivityProgressStatsAccumulator)obj;
                if (this != null)
                {
                    return compareAccumulatorFieldsWith(this, obj, other, null);
                }

                if (other != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Hashes the seven ints directly, from accelImpact back to criticalDelay, with the
            /// same shift-and-add mixing as the other records; the comparer is not needed for ints.
            /// Since the fields are mutable, the hash changes whenever a tally changes, so an
            /// instance must not be modified while it sits in a hashed set or serves as a
            /// dictionary key.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    // First step from hash 0: both shifts give 0, so with accelImpact 5 the hash
                    // becomes the constant plus 5.
                    hash = -1640531527 + (_accelImpact + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_delayImpact + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_earlyFinish + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_ooss + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_nonCriticalDelay + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_nearCriticalDelay + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (_criticalDelay + ((hash << 6) + (hash >> 2)));
                    return hash;
                }

                return 0;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Field-by-field equality in declaration order, stopping at the first field that
            /// differs. An argument that is not an accumulator gives false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is ActivityProgressStatsAccumulator activityProgressStatsAccumulator)
                    {
                        if (_criticalDelay == activityProgressStatsAccumulator._criticalDelay)
                        {
                            if (_nearCriticalDelay == activityProgressStatsAccumulator._nearCriticalDelay)
                            {
                                if (_nonCriticalDelay == activityProgressStatsAccumulator._nonCriticalDelay)
                                {
                                    if (_ooss == activityProgressStatsAccumulator._ooss)
                                    {
                                        if (_earlyFinish == activityProgressStatsAccumulator._earlyFinish)
                                        {
                                            if (_delayImpact == activityProgressStatsAccumulator._delayImpact)
                                            {
                                                return _accelImpact == activityProgressStatsAccumulator._accelImpact;
                                            }

                                            return false;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Same field-by-field test for a typed argument; a null argument gives false unless
            /// this is also null.
            /// </summary>
            public bool Equals(ActivityProgressStatsAccumulator obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (_criticalDelay == obj._criticalDelay)
                        {
                            if (_nearCriticalDelay == obj._nearCriticalDelay)
                            {
                                if (_nonCriticalDelay == obj._nonCriticalDelay)
                                {
                                    if (_ooss == obj._ooss)
                                    {
                                        if (_earlyFinish == obj._earlyFinish)
                                        {
                                            if (_delayImpact == obj._delayImpact)
                                            {
                                                return _accelImpact == obj._accelImpact;
                                            }

                                            return false;
                                        }

                                        return false;
                                    }

                                    return false;
                                }

                                return false;
                            }

                            return false;
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Forwards only accumulator arguments to the typed overload; anything else, null
            /// included, is unequal.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is ActivityProgressStatsAccumulator other)
                {
                    return Equals(other);
                }

                return false;
            }
        }

        /// <summary>
        /// Output of compileActivityTimelineIntervalsAndInstants: two arrays indexed by activity
        /// id. Each entry is a slice of one shared flat buffer holding that activity's intervals or
        /// instants. Equality is structural over the two arrays, and the type offers no ordering.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ActivityTimelineIntervalsAndInstants : IEquatable<ActivityTimelineIntervalsAndInstants>, IStructuralEquatable
        {
            /// <summary>
            /// Stores the two arrays as given without copying; both index arrays are expected to
            /// have one slot per activity.
            /// </summary>
            public ActivityTimelineIntervalsAndInstants(UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>> intervals, UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInstant>> instants)
            {
                _intervals = intervals;
                _instants = instants;
            }

            /// <summary>
            /// Slot i is an empty slice when activity i occurs in none of the simulations.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>> _intervals;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInstant>> _instants;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>> intervals => this._intervals;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Da.Shared.ActivityTimelineInstant>> instants => this._instants;

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ActivityTimelineIntervalsAndInstants, string>, Unit, string, string, ActivityTimelineIntervalsAndInstants>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Hashes instants first and intervals second with the shift-and-add mixing, using the
            /// comparer for the element hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int hash = 0;
                    hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, _instants) + ((hash << 6) + (hash >> 2)));
                    hash = -1640531527 + (GenericHashWithComparerIntrinsic(comp, _intervals) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }

                return 0;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    if (obj is ActivityTimelineIntervalsAndInstants activityTimelineIntervalsAndInstants)
                    {
                        // Intervals are compared before instants, and the comparer is passed down
                        // to the element comparison; a mismatch in intervals skips the instants.
                        if (GenericEqualityWithComparerIntrinsic(comp, _intervals, activityTimelineIntervalsAndInstants._intervals))
                        {
                            return GenericEqualityWithComparerIntrinsic(comp, _instants, activityTimelineIntervalsAndInstants._instants);
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            /// <summary>
            /// Compares with the generic ER equality, intervals first, then instants.
            /// </summary>
            public bool Equals(ActivityTimelineIntervalsAndInstants obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (GenericEqualityERIntrinsic(_intervals, obj._intervals))
                        {
                            return GenericEqualityERIntrinsic(_instants, obj._instants);
                        }

                        return false;
                    }

                    return false;
                }

                return obj == null;
            }

            public sealed override bool Equals(object obj)
            {
                if (obj is ActivityTimelineIntervalsAndInstants other)
                {
                    return Equals(other);
                }

                return false;
            }
        }

        /// <summary>
        /// Per-activity result of computeProgressImpacts: summed delay, summed recovery and the
        /// earliest start of any event that touched the activity. Being a readonly struct, it is
        /// replaced rather than modified on every change, which is why computeProgressImpacts
        /// writes a fresh value back into the dictionary after each event.
        /// </summary>
        [Serializable]
        [Struct]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public readonly struct Impacts : IEquatable<Impacts>, IStructuralEquatable, IComparable<Impacts>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _delay;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _recovery;

            /// <summary>
            /// The minimum event start seen for the activity. Each Impacts built in
            /// computeProgressImpacts takes it from an event start, and later updates only ever
            /// lower it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _earliestCriticalOrNearCriticalImpact;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public int delay => this._delay;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public int recovery => this._recovery;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public int earliestCriticalOrNearCriticalImpact => this._earliestCriticalOrNearCriticalImpact;

            /// <summary>
            /// Stores the three values as given; no relation between delay and recovery is
            /// enforced.
            /// </summary>
            public Impacts(int delay, int recovery, int earliestCriticalOrNearCriticalImpact)
            {
                _delay = delay;
                _recovery = recovery;
                _earliestCriticalOrNearCriticalImpact = earliestCriticalOrNearCriticalImpact;
            }

            /// <summary>
            /// Prints delay, recovery and earliest impact with their field names via %+A.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<Impacts, string>, Unit, string, string, Impacts>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Lexicographic order on delay, then recovery, then earliest impact. Example: (3, 1,
            /// 10) against (3, 2, 5) ties on delay and returns -1 from recovery without reading the
            /// third field.
            /// </summary>
            public int CompareTo(Impacts obj)
            {
                int result;
                int left = this._delay;
                int right = obj._delay;
                // Explicit three-way tests rather than subtraction keep extreme values from
                // overflowing into the wrong sign.
                if (left < right) result = -1;
                else result = left > right ? 1 : 0;

                int delayComparison = result;
                if (delayComparison < 0)
                {
                    return delayComparison;
                }

                if (delayComparison > 0)
                {
                    return delayComparison;
                }

                left = this._recovery;
                right = obj._recovery;
                if (left < right) result = -1;
                else result = left > right ? 1 : 0;

                int recoveryComparison = result;
                if (recoveryComparison < 0)
                {
                    return recoveryComparison;
                }

                if (recoveryComparison > 0)
                {
                    return recoveryComparison;
                }

                left = this._earliestCriticalOrNearCriticalImpact;
                right = obj._earliestCriticalOrNearCriticalImpact;
                if (left < right) return -1;
                return left > right ? 1 : 0;
            }

            /// <summary>
            /// Unboxes the argument, so null or a boxed value of another type throws rather than
            /// returning a result.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((Impacts)obj);
            }

            /// <summary>
            /// Same ordering as the typed overload. The comparer goes unused because every field is
            /// an int, and the cast throws for null or a wrong type.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var impacts = (Impacts)obj;
                int result;
                int left = _delay;
                int right = impacts._delay;
                if (left < right) result = -1;
                else result = left > right ? 1 : 0;

                int delayComparison = result;
                if (delayComparison < 0)
                {
                    return delayComparison;
                }

                if (delayComparison > 0)
                {
                    return delayComparison;
                }

                left = this._recovery;
                right = impacts._recovery;
                if (left < right) result = -1;
                else result = left > right ? 1 : 0;

                int recoveryComparison = result;
                if (recoveryComparison < 0)
                {
                    return recoveryComparison;
                }

                if (recoveryComparison > 0)
                {
                    return recoveryComparison;
                }

                left = this._earliestCriticalOrNearCriticalImpact;
                right = impacts._earliestCriticalOrNearCriticalImpact;
                if (left < right) return -1;
                return left > right ? 1 : 0;
            }

            /// <summary>
            /// Mixes earliest impact, then recovery, then delay. The comparer is ignored because
            /// ints need none, and the final step returns directly instead of storing the result.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (_earliestCriticalOrNearCriticalImpact + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (_recovery + ((hash << 6) + (hash >> 2)));
                return -1640531527 + (_delay + ((hash << 6) + (hash >> 2)));
            }

            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Returns false unless obj is a boxed Impacts; otherwise the three fields are compared
            /// in declaration order.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Impacts>(obj))
                {
                    return false;
                }

                var impacts = (Impacts)obj;
                if (_delay == impacts._delay)
                {
                    if (_recovery == impacts._recovery)
                    {
                        return _earliestCriticalOrNearCriticalImpact == impacts._earliestCriticalOrNearCriticalImpact;
                    }

                    return false;
                }

                return false;
            }

            /// <summary>
            /// Delay minus recovery: delay 7 and recovery 3 give 4, and a recovery larger than the
            /// delay makes it negative.
            /// </summary>
            public int Net => _delay - _recovery;

            /// <summary>
            /// Field-wise equality; a struct has no null case, so only the three values matter.
            /// </summary>
            public bool Equals(Impacts obj)
            {
                if (_delay == obj._delay)
                {
                    if (_recovery == obj._recovery)
                    {
                        return _earliestCriticalOrNearCriticalImpact == obj._earliestCriticalOrNearCriticalImpact;
                    }

                    return false;
                }

                return false;
            }

            /// <summary>
            /// Type-tests before unboxing so that null or a foreign type returns false instead of
            /// throwing.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!LanguagePrimitives.IntrinsicFunctions.TypeTestGeneric<Impacts>(obj))
                {
                    return false;
                }

                return Equals((Impacts)obj);
            }
        }

        /// <summary>
        /// Start selector for calendar intervals, passed to getOverlappingSlice. The single shared
        /// Instance is reused, so windowing allocates no new function object per call.
        /// </summary>
        [Serializable]
        internal sealed class CalendarIntervalStart : FSharpFunc<Da.Shared.CalendarWorkingInterval, int>
        {
            public override int Invoke(Da.Shared.CalendarWorkingInterval interval)
            {
                return interval.start;
            }

            internal static readonly CalendarIntervalStart Instance = new CalendarIntervalStart();
        }

        /// <summary>
        /// Finish selector paired with CalendarIntervalStart for the same windowing call.
        /// </summary>
        [Serializable]
        internal sealed class CalendarIntervalFinish : FSharpFunc<Da.Shared.CalendarWorkingInterval, int>
        {
            public override int Invoke(Da.Shared.CalendarWorkingInterval interval)
            {
                return interval.finish;
            }

            internal static readonly CalendarIntervalFinish Instance = new CalendarIntervalFinish();
        }

        /// <summary>
        /// Start selector for activity timeline intervals, reused through its shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class ActivityIntervalStart : FSharpFunc<Shared.ActivityTimelineInterval, int>
        {
            public override int Invoke(Shared.ActivityTimelineInterval interval)
            {
                return interval.Start;
            }

            internal static readonly ActivityIntervalStart Instance = new ActivityIntervalStart();
        }

        /// <summary>
        /// Finish selector for activity timeline intervals, the counterpart of
        /// ActivityIntervalStart.
        /// </summary>
        [Serializable]
        internal sealed class ActivityIntervalFinish : FSharpFunc<Shared.ActivityTimelineInterval, int>
        {
            public override int Invoke(Shared.ActivityTimelineInterval interval)
            {
                return interval.Finish;
            }

            internal static readonly ActivityIntervalFinish Instance = new ActivityIntervalFinish();
        }

        /// <summary>
        /// Carries the earliestImpacts map into the sort at the end of computeProgressStats.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal sealed class EarliestImpactComparison
        {
            public Dictionary<int, int> activityEarliestCriticalOrNearCriticalImpacts;

            public EarliestImpactComparison(Dictionary<int, int> activityEarliestCriticalOrNearCriticalImpacts)
            {
                this.activityEarliestCriticalOrNearCriticalImpacts = activityEarliestCriticalOrNearCriticalImpacts;
            }

            /// <summary>
            /// Orders two result entries by their activities' earliest impact start. An activity
            /// missing from the map gets int.MaxValue, so it sorts after every activity that has
            /// one. Example: starts 5 and missing compare as 5 against int.MaxValue, giving -1.
            /// </summary>
            internal int Invoke((int activityId, ActivityProgressStats stats) left, (int activityId, ActivityProgressStats stats) right)
            {
                if (!activityEarliestCriticalOrNearCriticalImpacts.TryGetValue(left.activityId, out int value))
                {
                    value = int.MaxValue;
                }

                if (!activityEarliestCriticalOrNearCriticalImpacts.TryGetValue(right.activityId, out int otherValue))
                {
                    otherValue = int.MaxValue;
                }

                return value.CompareTo(otherValue);
            }
        }

        /// <summary>
        /// Function object that adds one delay contribution to an accumulator according to
        /// criticality. accumulateDelay creates it, and computeProgressStats invokes it straight
        /// away on the activity's accumulator.
        /// </summary>
        [Serializable]
        internal sealed class DelayAccumulation : FSharpFunc<ActivityProgressStatsAccumulator, Unit>
        {
            public Da.Shared.ActivityEventCriticality criticality;
            public int amount;
            public int targetDelta;

            internal DelayAccumulation(Da.Shared.ActivityEventCriticality criticality, int amount, int targetDelta)
            {
                this.criticality = criticality;
                this.amount = amount;
                this.targetDelta = targetDelta;
            }

            /// <summary>
            /// NonCritical and NearCritical only add amount to their own delay sums, while Critical
            /// also adds targetDelta to delayImpact. Example: a critical interval with overlap 3
            /// and a negative target delta arrives as amount 3 and targetDelta -3, so criticalDelay
            /// rises by 3 and delayImpact falls by 3. Jumps pass amount 0, so for them only a
            /// Critical call changes anything.
            /// </summary>
            public override Unit Invoke(ActivityProgressStatsAccumulator stats)
            {
                switch (criticality)
                {
                    case Da.Shared.ActivityEventCriticality.NonCritical:
                        stats.nonCriticalDelay = stats.nonCriticalDelay + amount;
                        return null;
                    case Da.Shared.ActivityEventCriticality.NearCritical:
                        stats.nearCriticalDelay = stats.nearCriticalDelay + amount;
                        return null;
                    case Da.Shared.ActivityEventCriticality.Critical:
                        stats.criticalDelay = stats.criticalDelay + amount;
                        stats.delayImpact = stats.delayImpact + targetDelta;
                        return null;
                    // Any other criticality value throws, so a new enum member needs its own case
                    // here before it can be accumulated.
                    default:
                        throw new Exception("impossible");
                }
            }
        }

        /// <summary>
        /// Builds per-activity interval and instant slices over all simulations in three passes.
        /// The first collects each simulation's timeline and notes the span of simulation indices
        /// each activity occurs in. The second totals the counts to size two flat buffers. The
        /// third copies each activity's elements contiguously and records the slice.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static ActivityTimelineIntervalsAndInstants compileActivityTimelineIntervalsAndInstants<TCalendar>(Types.UnifiedSchedule<TCalendar> unifiedSchedule, UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> simulations)
        {
            // Null simulations storage throws ArgumentNullException. Each tuple holds per-activity
            // interval and instant lists plus their total counts, at the same index as its
            // simulation.
            var ops = simulations.rawArrayUnsafe;
            ops = ops ?? throw new System.ArgumentNullException("array");
            var array = new (Dictionary<int, List<Da.Shared.ActivityTimelineInterval>> intervals, Dictionary<int, List<Da.Shared.ActivityTimelineInstant>> instants, int numIntervals, int numInstants)[ops.Length];
            for (var index = 0; index < array.Length; index++)
            {
                array[index] = collectSimulationTimeline(ops[index]);
            }

            var items = array;
            // Maps each activity id to the first and last simulation index that holds any interval
            // or instant for it. Since i only grows, the first value is kept and the last
            // overwritten; an activity seen in simulations 1 and 3 ends as (1, 3).
            var dictionary = new Dictionary<int, (int Start, int Finish)>();
            for (var i = 0; i < items.Length; i++)
            {
                (Dictionary<int, List<Da.Shared.ActivityTimelineInterval>> intervals, Dictionary<int, List<Da.Shared.ActivityTimelineInstant>> instants, int numIntervals, int numInstants) tuple = items[i];
                Dictionary<int, List<Da.Shared.ActivityTimelineInterval>> item = tuple.intervals;
                Dictionary<int, List<Da.Shared.ActivityTimelineInstant>> item2 = tuple.instants;
                foreach (var keyValue in item)
                {
                    var key = keyValue.Key;
                    // ValueNone (tag 0) means the activity is new, so its range starts and ends at
                    // this simulation.
                    var range = UtilFs.General.tryGetValue<int, (int Start, int Finish)>((IDictionary<int, (int Start, int Finish)>)dictionary, key);
                    if (range.Tag == 0)
                    {
                        dictionary[keyValue.Key] = (i, i);
                    }
                    else
                    {
                        var first = range.Item.Start;
                        dictionary[keyValue.Key] = (first, i);
                    }
                }

                // Instants extend the same range as intervals, so an activity with instants but no
                // intervals still gets a range and a slot.
                foreach (var keyValue2 in item2)
                {
                    var key = keyValue2.Key;
                    var range = UtilFs.General.tryGetValue<int, (int Start, int Finish)>((IDictionary<int, (int Start, int Finish)>)dictionary, key);
                    if (range.Tag == 0)
                    {
                        dictionary[keyValue2.Key] = (i, i);
                    }
                    else
                    {
                        var first = range.Item.Start;
                        dictionary[keyValue2.Key] = (first, i);
                    }
                }
            }

            // The totals size the flat buffers, and checked addition throws OverflowException
            // rather than wrapping past the int range. The copy loop fills exactly this many slots
            // only if each numIntervals and numInstants equals the number of elements in that
            // simulation's lists.
            var items2 = array;
            items2 = items2 ?? throw new System.ArgumentNullException("array");
            var totalIntervals = 0;
            for (var j = 0; j < items2.Length; j++)
            {
                totalIntervals = checked(totalIntervals + items2[j].numIntervals);
            }

            var items3 = array;
            items3 = items3 ?? throw new System.ArgumentNullException("array");
            var totalInstants = 0;
            for (var k = 0; k < items3.Length; k++)
            {
                totalInstants = checked(totalInstants + items3[k].numInstants);
            }

            // One flat buffer per kind. Every activity's slice points into these shared arrays, so
            // no array is allocated per activity.
            var allIntervals = Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<Da.Shared.ActivityTimelineInterval>(totalIntervals);
            var allInstants = Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<Da.Shared.ActivityTimelineInstant>(totalInstants);
            var intervalPosition = 0;
            var instantPosition = 0;
            UtilFs.Collections.TypedIndexArray<System.ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>> intervals;
            // Both index arrays are sized from unifiedSchedule.cwu.cwg and indexed by activity id,
            // so every id found in the simulations must be below that value. Ids that never appear
            // keep a default, empty ReadOnlyMemory.
            int activityCount = unifiedSchedule.cwu.cwg;
            intervals = new UtilFs.Collections.TypedIndexArray<System.ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>>(Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<System.ReadOnlyMemory<Da.Shared.ActivityTimelineInterval>>(activityCount));
            activityCount = unifiedSchedule.cwu.cwg;
            var instants = new UtilFs.Collections.TypedIndexArray<System.ReadOnlyMemory<Da.Shared.ActivityTimelineInstant>>(Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<System.ReadOnlyMemory<Da.Shared.ActivityTimelineInstant>>(activityCount));
            // For each activity, copy its elements from every simulation in its range into the
            // next free stretch of each buffer, then record that stretch as its slice.
            var ranges = dictionary.GetEnumerator();
            try
            {
                while (ranges.MoveNext())
                {
                    var activityRange = ranges.Current;
                    var activityId = activityRange.Key;
                    var (first, last) = activityRange.Value;
                    // Marks where this activity's run begins; the slice length is how far the
                    // position advances while copying.
                    var intervalStart = intervalPosition;
                    var instantStart = instantPosition;
                    var simulationIndex = first;
                    // Simulations inside the range that lack the activity return ValueNone and add
                    // nothing; range (1, 3) still visits simulation 2. Within a slice, elements
                    // appear in simulation order, then in list order.
                    if (last >= simulationIndex)
                    {
                        do
                        {
                            var simulationTimeline = items[simulationIndex];
                            Dictionary<int, List<Da.Shared.ActivityTimelineInterval>> simulationIntervals = simulationTimeline.intervals;
                            Dictionary<int, List<Da.Shared.ActivityTimelineInstant>> simulationInstants = simulationTimeline.instants;
                            var activityIntervals = UtilFs.General.tryGetValue<int, List<Shared.ActivityTimelineInterval>>((IDictionary<int, List<Shared.ActivityTimelineInterval>>)simulationIntervals, activityId);
                            if (activityIntervals.Tag == 0)
                            {
                            }
                            else
                            {
                                var list = activityIntervals.Item;
                                var enumerator = list.GetEnumerator();
                                try
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        var activityTimelineInterval = enumerator.Current;
                                        // Writes at the running position, which the same
                                        // count-driven sizing guarantees is inside the buffer.
                                        allIntervals[intervalPosition] = activityTimelineInterval;
                                        intervalPosition++;
                                    }
                                }
                                finally
                                {
                                    enumerator.Dispose();
                                }
                            }

                            var activityInstants = UtilFs.General.tryGetValue<int, List<Shared.ActivityTimelineInstant>>((IDictionary<int, List<Shared.ActivityTimelineInstant>>)simulationInstants, activityId);
                            if (activityInstants.Tag == 0)
                            {
                            }
                            else
                            {
                                var list2 = activityInstants.Item;
                                var enumerator2 = list2.GetEnumerator();
                                try
                                {
                                    while (enumerator2.MoveNext())
                                    {
                                        var activityTimelineInstant = enumerator2.Current;
                                        allInstants[instantPosition] = activityTimelineInstant;
                                        instantPosition++;
                                    }
                                }
                                finally
                                {
                                    enumerator2.Dispose();
                                }
                            }

                            // Stepping up to last + 1 makes the range inclusive at both ends.
                            simulationIndex += 1;
                        } while (simulationIndex != last + 1);
                    }

                    // Slices never overlap because the positions only move forward. Example:
                    // intervalStart 4 and intervalPosition 7 give a three-element slice starting
                    // at buffer index 4.
                    intervals.rawArrayUnsafe[activityId] = new ReadOnlyMemory<Shared.ActivityTimelineInterval>(allIntervals, intervalStart, intervalPosition - intervalStart);
                    // Instants get their slice the same way, from their own buffer and position.
                    instants.rawArrayUnsafe[activityId] = new ReadOnlyMemory<Shared.ActivityTimelineInstant>(allInstants, instantStart, instantPosition - instantStart);
                }
            }
            finally
            {
                ranges.Dispose();
            }

            // The record only wraps the two index arrays; the flat buffers stay alive through the
            // slices that point into them.
            return new ActivityTimelineIntervalsAndInstants(intervals, instants);
        }

        /// <summary>
        /// Builds one interval slice per calendar in unifiedSchedule.cwv.calendars, in the same
        /// order, by running calendarWorkingIntervals on each with the schedule and all
        /// simulations. The result is indexed like the calendars array.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1 })]
        public static UtilFs.Collections.TypedIndexArray<ReadOnlyMemory<Shared.CalendarWorkingInterval>> compileCalendarWorkingIntervals(Types.UnifiedSchedule<Calendars.ProcessedCalendar> unifiedSchedule, UtilFs.Collections.TypedIndexArray<Simulation.DiffSimulation> simulations)
        {
            Types.UnifiedCalendar[] ops = unifiedSchedule.cwv.calendars.rawArrayUnsafe;
            // A null calendars array throws ArgumentNullException before any slice is built.
            ops = ops ?? throw new System.ArgumentNullException("array");
            var array = new System.ReadOnlyMemory<Shared.CalendarWorkingInterval>[ops.Length];
            for (var index = 0; index < array.Length; index++)
            {
                array[index] = calendarWorkingIntervals(unifiedSchedule, simulations, ops[index]);
            }

            return new UtilFs.Collections.TypedIndexArray<System.ReadOnlyMemory<Da.Shared.CalendarWorkingInterval>>(array);
        }

        /// <summary>
        /// Restricts a calendar interval slice to a window by passing the bounds and the start and
        /// finish selectors to getOverlappingSlice. The shared selector instances keep repeated
        /// calls from allocating function objects.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static ReadOnlyMemory<Shared.CalendarWorkingInterval> windowCalendarWorkingIntervals(int windowStart, int windowFinish, ReadOnlyMemory<Shared.CalendarWorkingInterval> source)
        {
            return getOverlappingSlice<int, int, Shared.CalendarWorkingInterval>(
                windowStart,
                windowFinish,
                TimelineAggregation.CalendarIntervalStart.Instance,
                TimelineAggregation.CalendarIntervalFinish.Instance,
                source);
        }

        /// <summary>
        /// Same windowing for activity timeline intervals, using the activity start and finish
        /// selectors.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static ReadOnlyMemory<Shared.ActivityTimelineInterval> windowActivityTimelineIntervals(
            int windowStart,
            int windowFinish,
            ReadOnlyMemory<Shared.ActivityTimelineInterval> source)
        {
            return getOverlappingSlice<int, int, Shared.ActivityTimelineInterval>(windowStart, windowFinish, ActivityIntervalStart.Instance, ActivityIntervalFinish.Instance, source);
        }

        /// <summary>
        /// Fills output with one Impacts per activity touched by the events from
        /// partition.firstEventIndex through lastEventIndex inclusive. The dictionary is cleared
        /// first, so one instance can be reused across partitions. Each update reads the current
        /// value and writes back a new struct, because Impacts cannot change in place.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static void computeProgressImpacts(
            Simulation.DiffSimulation simulation,
            SimulationEventPartition partition,
            Dictionary<int, Impacts> output)
        {
            output.Clear();
            UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> events = simulation.events;
            var lastEventIndex = partition.lastEventIndex;
            var eventIndex = partition.firstEventIndex;
            // An empty partition, with the last index below the first, skips the loop and leaves
            // output empty; otherwise the do-while visits each index once.
            if (lastEventIndex >= eventIndex)
            {
                do
                {
                    Simulation.SimulationEvent simulationEvent = events.rawArrayUnsafe[eventIndex];
                    var detail = simulationEvent.detail;
                    // Tags 0 to 3 are start jumps, finish jumps, early actuals and intervals; any
                    // other tag changes nothing.
                    switch (detail.Tag)
                    {
                        case 0:
                            {
                                var starts = ((Simulation.SimulationEventDetail.StartJumps)detail).item;
                                for (var i = 0; i < starts.Length; i++)
                                {
                                    Simulation.StartJump start = starts[i];
                                    // A partial driver only records the event start as a candidate
                                    // earliest impact, with zero delay. A full driver also adds
                                    // the event's targetFinishDelta to delay.
                                    if (start.isPartialDriver)
                                    {
                                        FSharpValueOption<Impacts> existing =
                                            UtilFs.General.tryGetValue<int, Impacts>(
                                                output,
                                                start.activityId);
                                        if (existing.Tag == 0)
                                        {
                                            // First sight of the activity: delay and recovery
                                            // start at zero and the earliest impact is this
                                            // event's start.
                                            output.Add(start.activityId, new Impacts(0, 0, simulationEvent.start));
                                        }
                                        else
                                        {
                                            Impacts impacts = existing.Item;
                                            int earliest = impacts.earliestCriticalOrNearCriticalImpact;
                                            int eventStart = simulationEvent.start;
                                            // Keeps the smaller start: earliest 12 and event start
                                            // 9 give 9.
                                            int newEarliest = earliest < eventStart ? earliest : eventStart;
                                            output[start.activityId] = new Impacts(impacts.delay, impacts.recovery, newEarliest);
                                        }
                                    }
                                    else
                                    {
                                        FSharpValueOption<Impacts> existing =
                                            UtilFs.General.tryGetValue<int, Impacts>(
                                                output,
                                                start.activityId);
                                        if (existing.Tag == 0)
                                        {
                                            output.Add(
                                                start.activityId,
                                                new Impacts(simulationEvent.targetFinishDelta, 0, simulationEvent.start));
                                        }
                                        else
                                        {
                                            Impacts impacts = existing.Item;
                                            // Example: delay 2, targetFinishDelta 3, earliest 10
                                            // and event start 14 become delay 5 with earliest
                                            // still 10.
                                            output[start.activityId] = new Impacts(
                                                impacts.delay + simulationEvent.targetFinishDelta,
                                                impacts.recovery,
                                                Math.Min(impacts.earliestCriticalOrNearCriticalImpact, simulationEvent.start));
                                        }
                                    }
                                }

                                break;
                            }
                        case 1:
                            {
                                // Finish jumps follow exactly the same rules as start jumps, keyed
                                // by the jumping activity.
                                var finishes = ((Simulation.SimulationEventDetail.FinishJumps)detail).item;
                                for (var j = 0; j < finishes.Length; j++)
                                {
                                    Simulation.FinishJump finishJump = finishes[j];
                                    if (finishJump.isPartialDriver)
                                    {
                                        FSharpValueOption<Impacts> existing =
                                            UtilFs.General.tryGetValue<int, Impacts>(
                                                output,
                                                finishJump.activityId);
                                        if (existing.Tag == 0)
                                        {
                                            output.Add(
                                                finishJump.activityId,
                                                new Impacts(0, 0, simulationEvent.start));
                                        }
                                        else
                                        {
                                            Impacts impacts = existing.Item;
                                            int earliest = impacts.earliestCriticalOrNearCriticalImpact;
                                            int eventStart = simulationEvent.start;
                                            int newEarliest = earliest < eventStart ? earliest : eventStart;
                                            output[finishJump.activityId] = new Impacts(impacts.delay, impacts.recovery, newEarliest);
                                        }
                                    }
                                    else
                                    {
                                        FSharpValueOption<Impacts> existing =
                                            UtilFs.General.tryGetValue<int, Impacts>(
                                                output,
                                                finishJump.activityId);
                                        if (existing.Tag == 0)
                                        {
                                            output.Add(
                                                finishJump.activityId,
                                                new Impacts(simulationEvent.targetFinishDelta, 0, simulationEvent.start));
                                        }
                                        else
                                        {
                                            Impacts impacts = existing.Item;
                                            output[finishJump.activityId] = new Impacts(
                                                impacts.delay + simulationEvent.targetFinishDelta,
                                                impacts.recovery,
                                                Math.Min(impacts.earliestCriticalOrNearCriticalImpact, simulationEvent.start));
                                        }
                                    }
                                }

                                break;
                            }
                        case 2:
                            {
                                var actuals = ((Simulation.SimulationEventDetail.EarlyActuals)detail).item;
                                for (var k = 0; k < actuals.Length; k++)
                                {
                                    Simulation.EarlyActual earlyActual = actuals[k];
                                    // Only early actuals with an impact count, and their
                                    // targetFinishDelta is subtracted from recovery: a delta of -4
                                    // raises recovery by 4 and lowers Net by 4.
                                    if (earlyActual.hasImpact)
                                    {
                                        FSharpValueOption<Impacts> existing =
                                            UtilFs.General.tryGetValue<int, Impacts>(
                                                output,
                                                earlyActual.activityId);
                                        if (existing.Tag == 0)
                                        {
                                            output.Add(
                                                earlyActual.activityId,
                                                new Impacts(0, -simulationEvent.targetFinishDelta, simulationEvent.start));
                                        }
                                        else
                                        {
                                            Impacts impacts = existing.Item;
                                            int recovery = impacts.recovery - simulationEvent.targetFinishDelta;
                                            int earliest = impacts.earliestCriticalOrNearCriticalImpact;
                                            int eventStart = simulationEvent.start;
                                            int newEarliest = earliest < eventStart ? earliest : eventStart;
                                            output[earlyActual.activityId] = new Impacts(impacts.delay, recovery, newEarliest);
                                        }
                                    }
                                }

                                break;
                            }
                        case 3:
                            {
                                var interval = (Simulation.SimulationEventDetail.Interval)detail;
                                Simulation.ActivityInterval[] activityIntervals = interval.item;
                                // The overlap is the event's span clipped to the partition window,
                                // from the later of the two starts to the earlier of the two
                                // finishes. Example: window 10–20 and event 8–15 give 10 to 15, an
                                // overlap of 5.
                                int overlapStart = partition.startInstant < simulationEvent.start ? simulationEvent.start : partition.startInstant;
                                int overlapFinish = partition.finishInstant < simulationEvent.finish ? partition.finishInstant : simulationEvent.finish;
                                int overlap = overlapFinish - overlapStart;
                                // The sign of targetFinishDelta is applied to the overlap: with
                                // overlap 5, a negative delta adds -5 to delay and a zero delta
                                // adds nothing.
                                int signedOverlap = Math.Sign(simulationEvent.targetFinishDelta) * overlap;
                                var intervalIndex = 0;
                                while (intervalIndex < activityIntervals.Length)
                                {
                                    Simulation.ActivityInterval activityInterval = activityIntervals[intervalIndex];
                                    // Only postponing or stalling intervals count. Critical ones
                                    // add the signed overlap to delay, and near-critical ones only
                                    // record the earliest start. Any other criticality leaves
                                    // output untouched, so such an activity may not get an entry
                                    // at all.
                                    if (activityInterval.status == Simulation.IntervalStatus.Postponing ||
                                        activityInterval.status == Simulation.IntervalStatus.Stalling)
                                    {
                                        if (activityInterval.criticality.Equals(Simulation.Criticality.Critical))
                                        {
                                            FSharpValueOption<Impacts> existing =
                                                UtilFs.General.tryGetValue<int, Impacts>(
                                                    output,
                                                    activityInterval.activityId);
                                            if (existing.Tag == 0)
                                            {
                                                output.Add(
                                                    activityInterval.activityId,
                                                    new Impacts(signedOverlap, 0, simulationEvent.start));
                                            }
                                            else
                                            {
                                                Impacts impacts = existing.Item;
                                                int delay = impacts.delay + signedOverlap;
                                                int earliest = impacts.earliestCriticalOrNearCriticalImpact;
                                                int eventStart = simulationEvent.start;
                                                int newEarliest = earliest < eventStart ? earliest : eventStart;
                                                output[activityInterval.activityId] = new Impacts(delay, impacts.recovery, newEarliest);
                                            }
                                        }
                                        else if (activityInterval.criticality.Equals(Simulation.Criticality.NearCritical))
                                        {
                                            FSharpValueOption<Impacts> existing =
                                                UtilFs.General.tryGetValue<int, Impacts>(
                                                    output,
                                                    activityInterval.activityId);
                                            if (existing.Tag == 0)
                                            {
                                                output.Add(
                                                    activityInterval.activityId,
                                                    new Impacts(0, 0, simulationEvent.start));
                                            }
                                            else
                                            {
                                                Impacts impacts = existing.Item;
                                                int earliest = impacts.earliestCriticalOrNearCriticalImpact;
                                                int eventStart = simulationEvent.start;
                                                int newEarliest = earliest < eventStart ? earliest : eventStart;
                                                output[activityInterval.activityId] = new Impacts(impacts.delay, impacts.recovery, newEarliest);
                                            }
                                        }
                                    }

                                    intervalIndex++;
                                }

                                break;
                            }
                    }

                    // Advances to the next event; the loop ends after lastEventIndex has been
                    // handled.
                    eventIndex++;
                } while (eventIndex != lastEventIndex + 1);
            }
        }

        /// <summary>
        /// Wraps the three values in a DelayAccumulation; the caller invokes the result immediately
        /// on one accumulator.
        /// </summary>
        internal static FSharpFunc<ActivityProgressStatsAccumulator, Unit> accumulateDelay(Da.Shared.ActivityEventCriticality criticality, int amount, int targetDelta)
        {
            return new DelayAccumulation(criticality, amount, targetDelta);
        }

        /// <summary>
        /// Walks the same event range as computeProgressImpacts but keeps richer tallies in
        /// accumulators and tracks each activity's earliest impacting start separately. It then
        /// converts the tallies with toProgressStats, filters them by criticalityThreshold and
        /// sorts by earliest impact. The order of the result depends on earliestImpacts, not on
        /// activity id.
        /// </summary>
        [CompilationArgumentCounts(new[] { 1, 1, 1 })]
        public static List<(int, ActivityProgressStats)> computeProgressStats(Simulation.Criticality criticalityThreshold, Simulation.DiffSimulation simulation, SimulationEventPartition partition)
        {
            // accumulators gains an entry for every activity that any counted event touches,
            // earliestImpacts only for activities with an impact. Every key of earliestImpacts is
            // also in accumulators, since each branch that records an earliest start finds or
            // creates the accumulator in the same step; the filter below relies on this.
            var accumulators = new Dictionary<int, ActivityProgressStatsAccumulator>();
            var earliestImpacts = new Dictionary<int, int>();
            UtilFs.Collections.TypedIndexArray<Simulation.SimulationEvent> events = simulation.events;
            var lastEventIndex = partition.lastEventIndex;
            var eventIndex = partition.firstEventIndex;
            if (lastEventIndex >= eventIndex)
            {
                do
                {
                    Simulation.SimulationEvent simulationEvent = events.rawArrayUnsafe[eventIndex];
                    var detail = simulationEvent.detail;
                    switch (detail.Tag)
                    {
                        case 0:
                            {
                                var starts = ((Simulation.SimulationEventDetail.StartJumps)detail).item;
                                for (var i = 0; i < starts.Length; i++)
                                {
                                    Simulation.StartJump startJump = starts[i];
                                    Da.Shared.ActivityEventCriticality criticality;
                                    // Partial drivers count as NearCritical and full drivers as
                                    // Critical. With amount 0, only the Critical case changes the
                                    // accumulator, adding targetFinishDelta to delayImpact.
                                    if (startJump.isPartialDriver)
                                    {
                                        criticality = Da.Shared.ActivityEventCriticality.NearCritical;
                                    }
                                    else
                                    {
                                        criticality = Da.Shared.ActivityEventCriticality.Critical;
                                    }

                                    var activityId = startJump.activityId;
                                    int eventStart = simulationEvent.start;
                                    // Every start jump records its event start as a candidate
                                    // earliest impact, partial driver or not.
                                    FSharpValueOption<int> earliest =
                                        UtilFs.General.tryGetValue<int, int>(earliestImpacts, activityId);
                                    if (earliest.Tag == 0)
                                    {
                                        earliestImpacts[activityId] = eventStart;
                                    }
                                    else
                                    {
                                        if (eventStart < earliest.Item)
                                        {
                                            earliestImpacts[activityId] = eventStart;
                                        }
                                    }

                                    FSharpValueOption<ActivityProgressStatsAccumulator> found =
                                        UtilFs.General.tryGetValue<int, ActivityProgressStatsAccumulator>(accumulators, activityId);
                                    ActivityProgressStatsAccumulator accumulator;
                                    if (found.Tag == 0)
                                    {
                                        // A new activity starts from an all-zero accumulator that
                                        // is stored before it is updated, so the Invoke below
                                        // changes the stored instance.
                                        accumulator = new ActivityProgressStatsAccumulator(0, 0, 0, 0, 0, 0, 0);
                                        accumulators.Add(activityId, accumulator);
                                    }
                                    else
                                    {
                                        accumulator = found.Item;
                                    }

                                    // Amount 0 leaves the delay counters untouched; only the
                                    // target delta matters for jumps.
                                    accumulateDelay(criticality, 0, simulationEvent.targetFinishDelta).Invoke(accumulator);
                                }

                                break;
                            }
                        case 1:
                            {
                                var finishes = ((Simulation.SimulationEventDetail.FinishJumps)detail).item;
                                for (var j = 0; j < finishes.Length; j++)
                                {
                                    Simulation.FinishJump finishJump = finishes[j];
                                    Da.Shared.ActivityEventCriticality criticality;
                                    // Finish jumps classify and accumulate exactly like start
                                    // jumps.
                                    if (finishJump.isPartialDriver)
                                    {
                                        criticality = Da.Shared.ActivityEventCriticality.NearCritical;
                                    }
                                    else
                                    {
                                        criticality = Da.Shared.ActivityEventCriticality.Critical;
                                    }

                                    var activityId = finishJump.activityId;
                                    int eventStart = simulationEvent.start;
                                    FSharpValueOption<int> earliest =
                                        UtilFs.General.tryGetValue<int, int>(earliestImpacts, activityId);
                                    if (earliest.Tag == 0)
                                    {
                                        earliestImpacts[activityId] = eventStart;
                                    }
                                    else
                                    {
                                        if (eventStart < earliest.Item)
                                        {
                                            earliestImpacts[activityId] = eventStart;
                                        }
                                    }

                                    FSharpValueOption<ActivityProgressStatsAccumulator> found =
                                        UtilFs.General.tryGetValue<int, ActivityProgressStatsAccumulator>(accumulators, activityId);
                                    ActivityProgressStatsAccumulator accumulator;
                                    if (found.Tag == 0)
                                    {
                                        accumulator = new ActivityProgressStatsAccumulator(0, 0, 0, 0, 0, 0, 0);
                                        accumulators.Add(activityId, accumulator);
                                    }
                                    else
                                    {
                                        accumulator = found.Item;
                                    }

                                    accumulateDelay(criticality, 0, simulationEvent.targetFinishDelta).Invoke(accumulator);
                                }

                                break;
                            }
                        case 2:
                            {
                                var actuals = ((Simulation.SimulationEventDetail.EarlyActuals)detail).item;
                                for (var k = 0; k < actuals.Length; k++)
                                {
                                    Simulation.EarlyActual earlyActual = actuals[k];
                                    // Every early actual gets an accumulator even without an
                                    // impact, so it can still appear in NonCritical results.
                                    var activityId = earlyActual.activityId;
                                    FSharpValueOption<ActivityProgressStatsAccumulator> found =
                                        UtilFs.General.tryGetValue<int, ActivityProgressStatsAccumulator>(accumulators, activityId);
                                    ActivityProgressStatsAccumulator accumulator;
                                    if (found.Tag == 0)
                                    {
                                        accumulator = new ActivityProgressStatsAccumulator(0, 0, 0, 0, 0, 0, 0);
                                        accumulators.Add(activityId, accumulator);
                                    }
                                    else
                                    {
                                        accumulator = found.Item;
                                    }

                                    // The gap between forecast and event start is subtracted from
                                    // ooss for starts or from earlyFinish for finishes. Forecast
                                    // 20 and event start 15 lower the chosen counter by 5, while a
                                    // forecast before the event start raises it.
                                    if (earlyActual.isStart)
                                    {
                                        accumulator.ooss = accumulator.ooss - (earlyActual.forecast - simulationEvent.start);
                                    }
                                    else
                                    {
                                        accumulator.earlyFinish = accumulator.earlyFinish - (earlyActual.forecast - simulationEvent.start);
                                    }

                                    // Only actuals with an impact record an earliest start and add
                                    // targetFinishDelta to accelImpact, which keeps them in
                                    // Critical-threshold results.
                                    if (earlyActual.hasImpact)
                                    {
                                        int eventStart = simulationEvent.start;
                                        FSharpValueOption<int> earliest =
                                            UtilFs.General.tryGetValue<int, int>(earliestImpacts, activityId);
                                        if (earliest.Tag == 0)
                                        {
                                            earliestImpacts[activityId] = eventStart;
                                        }
                                        else
                                        {
                                            if (eventStart < earliest.Item)
                                            {
                                                earliestImpacts[activityId] = eventStart;
                                            }
                                        }

                                        accumulator.accelImpact = accumulator.accelImpact + simulationEvent.targetFinishDelta;
                                    }
                                }

                                break;
                            }
                        case 3:
                            {
                                var interval = (Simulation.SimulationEventDetail.Interval)detail;
                                Simulation.ActivityInterval[] activityIntervals = interval.item;
                                // Same clipped overlap as in computeProgressImpacts. Here the
                                // amount is the overlap without a sign, while targetDelta carries
                                // the sign of targetFinishDelta.
                                int overlapStart = partition.startInstant < simulationEvent.start ? simulationEvent.start : partition.startInstant;
                                int overlapFinish = partition.finishInstant < simulationEvent.finish ? partition.finishInstant : simulationEvent.finish;
                                int overlap = overlapFinish - overlapStart;
                                var intervalIndex = 0;
                                while (intervalIndex < activityIntervals.Length)
                                {
                                    Simulation.ActivityInterval activityInterval = activityIntervals[intervalIndex];
                                    Da.Shared.ActivityEventCriticality activityEventCriticality;
                                    // Criticality tag 1 maps to NearCritical, tag 2 to NonCritical
                                    // and every other tag to Critical.
                                    switch (activityInterval.criticality.Tag)
                                    {
                                        case 1:
                                            activityEventCriticality = Da.Shared.ActivityEventCriticality.NearCritical;
                                            break;
                                        case 2:
                                            activityEventCriticality = Da.Shared.ActivityEventCriticality.NonCritical;
                                            break;
                                        default:
                                            activityEventCriticality = Da.Shared.ActivityEventCriticality.Critical;
                                            break;
                                    }

                                    // Only postponing and stalling intervals are tallied.
                                    // Non-critical ones add to nonCriticalDelay but never set an
                                    // earliest impact, so they are reported only under the
                                    // NonCritical threshold.
                                    if (activityInterval.status == Simulation.IntervalStatus.Postponing ||
                                        activityInterval.status == Simulation.IntervalStatus.Stalling)
                                    {
                                        var activityId = activityInterval.activityId;
                                        FSharpValueOption<ActivityProgressStatsAccumulator> found =
                                            UtilFs.General.tryGetValue<int, ActivityProgressStatsAccumulator>(accumulators, activityId);
                                        ActivityProgressStatsAccumulator accumulator;
                                        if (found.Tag == 0)
                                        {
                                            accumulator = new ActivityProgressStatsAccumulator(0, 0, 0, 0, 0, 0, 0);
                                            accumulators.Add(activityId, accumulator);
                                        }
                                        else
                                        {
                                            accumulator = found.Item;
                                        }

                                        // Example: overlap 4 and targetFinishDelta 6 give amount 4
                                        // and targetDelta 4; for a critical interval,
                                        // criticalDelay and delayImpact both rise by 4.
                                        accumulateDelay(activityEventCriticality, overlap, Math.Sign(simulationEvent.targetFinishDelta) * overlap).Invoke(accumulator);
                                        // Critical and near-critical intervals both record the
                                        // event start as a candidate earliest impact; the two
                                        // branches do the same work.
                                        if (activityEventCriticality == Da.Shared.ActivityEventCriticality.Critical)
                                        {
                                            int eventStart = simulationEvent.start;
                                            FSharpValueOption<int> earliest =
                                                UtilFs.General.tryGetValue<int, int>(earliestImpacts, activityId);
                                            if (earliest.Tag == 0)
                                            {
                                                earliestImpacts[activityId] = eventStart;
                                            }
                                            else
                                            {
                                                if (eventStart < earliest.Item)
                                                {
                                                    earliestImpacts[activityId] = eventStart;
                                                }
                                            }
                                        }
                                        else if (activityEventCriticality ==
                                                 Da.Shared.ActivityEventCriticality.NearCritical)
                                        {
                                            int eventStart = simulationEvent.start;
                                            FSharpValueOption<int> earliest =
                                                UtilFs.General.tryGetValue<int, int>(earliestImpacts, activityId);
                                            if (earliest.Tag == 0)
                                            {
                                                earliestImpacts[activityId] = eventStart;
                                            }
                                            else
                                            {
                                                if (eventStart < earliest.Item)
                                                {
                                                    earliestImpacts[activityId] = eventStart;
                                                }
                                            }
                                        }
                                    }

                                    intervalIndex++;
                                }

                                break;
                            }
                    }

                    // Advances through the inclusive event range, as in computeProgressImpacts.
                    eventIndex++;
                } while (eventIndex != lastEventIndex + 1);
            }

            // The threshold picks the source set. NonCritical reports every accumulator, and any
            // other threshold reports only activities with a recorded earliest impact. Capacity
            // matches that source so the list never has to grow.
            var capacity = criticalityThreshold.Equals(Simulation.Criticality.NonCritical)
                ? accumulators.Count
                : earliestImpacts.Count;
            var list = new List<(int, ActivityProgressStats)>(capacity);
            if (criticalityThreshold.Equals(Simulation.Criticality.NonCritical))
            {
                var accumulatorEntries = accumulators.GetEnumerator();
                try
                {
                    while (accumulatorEntries.MoveNext())
                    {
                        var entry = accumulatorEntries.Current;
                        list.Add(
                            new ValueTuple<int, ActivityProgressStats>(
                                entry.Key,
                                toProgressStats(entry.Value)));
                    }
                }
                finally
                {
                    accumulatorEntries.Dispose();
                }
            }
            else
            {
                var impactEntries = earliestImpacts.GetEnumerator();
                try
                {
                    while (impactEntries.MoveNext())
                    {
                        var entry = impactEntries.Current;
                        // This lookup cannot miss, because every earliestImpacts key has an
                        // accumulator.
                        ActivityProgressStatsAccumulator accumulator = accumulators[entry.Key];
                        // Under a threshold that is neither NonCritical nor NearCritical, an
                        // activity whose delayImpact and accelImpact are both zero is dropped. An
                        // activity touched only by near-critical intervals or partial-driver jumps
                        // adds to neither, so it is skipped.
                        if (!criticalityThreshold.Equals(Simulation.Criticality.NearCritical) &&
                            accumulator.delayImpact == 0 &&
                            accumulator.accelImpact == 0)
                        {
                            continue;
                        }

                        list.Add(
                            new ValueTuple<int, ActivityProgressStats>(
                                entry.Key,
                                toProgressStats(accumulator)));
                    }
                }
                finally
                {
                    impactEntries.Dispose();
                }
            }

            // Sorts by earliest impact start through EarliestImpactComparison, with activities
            // lacking one at the end. List.Sort is not stable, so entries with equal earliest
            // starts come out in no guaranteed order.
            list.Sort(new EarliestImpactComparison(earliestImpacts).Invoke);
            return list;
        }
    }
}
