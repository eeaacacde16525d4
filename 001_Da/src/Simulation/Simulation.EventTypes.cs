/*
 * Defines value types for a project-schedule simulation and the union of event kinds that carries
 * them. FinishJump, ActivityInterval and EarlyActual are structs that compare, hash and test
 * equality field by field, in declaration order. ScheduleRevisionBatch is a sealed record-style
 * class that holds an input batch, two event arrays and two target finish values. Its arrays are
 * compared and hashed element by element through the F# generic helpers. SimulationEventDetail is
 * a tagged union whose integer tag picks one of six cases, each built by a static factory and
 * tested by a matching Is property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Simulation
    {
        public partial struct FinishJump : IEquatable<FinishJump>
        {
            /// <summary>
            /// Structural equality required by IStructuralEquatable; every field is a primitive, so
            /// the comparer argument is never consulted and the result matches Equals(FinishJump).
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                object obj2 = obj;
                // A null or a boxed value of any other type yields false rather than throwing, so
                // this is safe to call from heterogeneous collections.
                if (obj2 != null && (obj2 is FinishJump))
                {
                    var other = (FinishJump)obj2;
                    // Fields are checked in declaration order and the first mismatch returns
                    // false; two jumps are equal only when id, postponement flag and
                    // partial-driver flag all agree.
                    if (this.activityId == other.activityId)
                    {
                        if (this.isPostponement == other.isPostponement)
                        {
                            return this.isPartialDriver == other.isPartialDriver;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Stores the three values as given; no range check is made, so any int id and any flag
            /// combination is accepted.
            /// </summary>
            public FinishJump(int activityId, bool isPostponement, bool isPartialDriver)
            {
                this.activityId = activityId;
                this.isPostponement = isPostponement;
                this.isPartialDriver = isPartialDriver;
            }
            public int ActivityId
            {
                get
                {
                    return this.activityId;
                }
            }
            public bool IsPostponement
            {
                get
                {
                    return this.isPostponement;
                }
            }
            public bool IsPartialDriver
            {
                get
                {
                    return this.isPartialDriver;
                }
            }
            /// <summary>
            /// Typed equality that avoids boxing; it applies the same three-field rule as the
            /// structural overload above.
            /// </summary>
            public bool Equals(FinishJump obj)
            {
                if (this.activityId == obj.activityId)
                {
                    if (this.isPostponement == obj.isPostponement)
                    {
                        return this.isPartialDriver == obj.isPartialDriver;
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Unboxes only after the type test, so passing null or a different type returns false
            /// instead of raising an invalid cast.
            /// </summary>
            public override bool Equals(object obj)
            {
                object obj2 = obj;
                if (obj2 != null && (obj2 is FinishJump))
                {
                    return Equals((FinishJump)obj2);
                }
                return false;
            }
        }

        /// <summary>
        /// Immutable triple of activity id, interval status and criticality, ordered and hashed so
        /// it can serve as a sorted-set element or dictionary key.
        /// </summary>
        [Serializable]
        [Struct]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public struct ActivityInterval : IEquatable<ActivityInterval>, IStructuralEquatable, IComparable<ActivityInterval>, System.IComparable, IStructuralComparable
        {
            internal int activityId;

            /// <summary>
            /// Compared by its underlying integer value in the comparer overload, so the ordering
            /// follows the numeric values of IntervalStatus members rather than their names.
            /// </summary>
            internal IntervalStatus status;

            internal Criticality criticality;

            /// <summary>
            /// Lexicographic order: activityId first, then status, then criticality; a later field
            /// is looked at only when all earlier ones tie. Example: ids 3 and 7 give a negative
            /// result at once whatever the status or criticality.
            /// </summary>
            public int CompareTo(ActivityInterval obj)
            {
                var inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                int num = inst.Compare(activityId, obj.activityId);
                if (num != 0)
                {
                    return num;
                }
                inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                num = inst.Compare(status, obj.status);
                if (num != 0)
                {
                    return num;
                }
                inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                // Criticality is compared through its own comparer-taking CompareTo, handing it
                // the F# generic comparer so nested values are ordered structurally.
                return criticality.CompareTo(obj.criticality, inst);
            }

            /// <summary>
            /// The cast unboxes, so null throws NullReferenceException and a boxed value of another
            /// type throws InvalidCastException; neither is caught here.
            /// </summary>
            public int CompareTo(object obj)
            {
                var obj2 = (ActivityInterval)obj;
                return CompareTo(obj2);
            }

            /// <summary>
            /// Same field order as the typed CompareTo, but ints are compared directly and only
            /// criticality receives the supplied comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var tuple = this;
                var tuple2 = (ActivityInterval)obj;
                int num = tuple.activityId.CompareTo(tuple2.activityId);
                if (num != 0)
                {
                    return num;
                }
                // Casting to int makes the comparison numeric, which matches the GenericComparer
                // result used in the typed overload for an enum status.
                int num2 = ((int)tuple.status).CompareTo((int)tuple2.status);
                if (num2 != 0)
                {
                    return num2;
                }
                return tuple.criticality.CompareTo(tuple2.criticality, comp);
            }

            /// <summary>
            /// Folds the fields into one int from last to first: each step adds the field hash to a
            /// shifted mix of the running value and a fixed constant. The sums routinely pass int
            /// range, so the result depends on int arithmetic wrapping around rather than throwing.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                // With num starting at 0 both shift terms are 0, so this step yields criticality's
                // hash minus 1640531527; for a criticality hash of 5 that is -1640531522.
                num = criticality.GetHashCode(comp) + ((num << 6) + (num >> 2)) - 1640531527;
                num = ((int)status + ((num << 6) + (num >> 2)) - 1640531527);
                return activityId + ((num << 6) + (num >> 2)) - 1640531527;
            }

            /// <summary>
            /// Uses the F# generic equality comparer, keeping this hash consistent with Equals,
            /// which compares the same three fields.
            /// </summary>
            public override int GetHashCode()
            {
                var inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer;
                return GetHashCode(inst);
            }

            /// <summary>
            /// Equality via the supplied comparer, used only for criticality; id and status are
            /// compared with == since they are plain values.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                object obj2 = obj;
                if (obj2 != null && (obj2 is ActivityInterval))
                {
                    var tuple = this;
                    var tuple2 = (ActivityInterval)obj2;
                    if (tuple.activityId == tuple2.activityId)
                    {
                        if (tuple.status == tuple2.status)
                        {
                            return tuple.criticality.Equals(tuple2.criticality, comp);
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            public ActivityInterval(int activityId, IntervalStatus status, Criticality criticality)
            {
                this.activityId = activityId;
                this.status = status;
                this.criticality = criticality;
            }
            public int ActivityId
            {
                get
                {
                    return this.activityId;
                }
            }
            public IntervalStatus Status
            {
                get
                {
                    return this.status;
                }
            }
            public Criticality Criticality
            {
                get
                {
                    return this.criticality;
                }
            }
            /// <summary>
            /// Typed equality that skips the comparer and calls criticality's own Equals; it agrees
            /// with the structural overload whenever Criticality's two Equals forms agree.
            /// </summary>
            public bool Equals(ActivityInterval obj)
            {
                if (this.activityId == obj.activityId)
                {
                    if (this.status == obj.status)
                    {
                        return this.criticality.Equals(obj.criticality);
                    }
                    return false;
                }
                return false;
            }
            /// <summary>
            /// Null or a foreign type gives false; otherwise it defers to the typed overload so
            /// both paths share one rule.
            /// </summary>
            public override bool Equals(object obj)
            {
                object obj2 = obj;
                if (obj2 != null && (obj2 is ActivityInterval))
                {
                    return Equals((ActivityInterval)obj2);
                }
                return false;
            }
        }

        /// <summary>
        /// Immutable record of an actual that arrived ahead of its forecast, with all six fields
        /// taking part in ordering, equality and hashing.
        /// </summary>
        [Serializable]
        [Struct]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public struct EarlyActual : IEquatable<EarlyActual>, IStructuralEquatable, IComparable<EarlyActual>, System.IComparable, IStructuralComparable
        {
            internal int activityId;

            internal int forecast;

            internal int workingTimeDelta;

            internal bool isStart;

            internal bool forcedStart;

            internal bool hasImpact;

            /// <summary>
            /// Lexicographic over activityId, forecast, workingTimeDelta, isStart, forcedStart,
            /// hasImpact in that order. Example: same id, forecasts 10 and 12 gives a negative
            /// result at the forecast step and the four later fields are never compared.
            /// </summary>
            public int CompareTo(EarlyActual obj)
            {
                var comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                int num = comp.Compare(activityId, obj.activityId);
                if (num != 0)
                {
                    return num;
                }
                comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                num = comp.Compare(forecast, obj.forecast);
                if (num != 0)
                {
                    return num;
                }
                comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                num = comp.Compare(workingTimeDelta, obj.workingTimeDelta);
                if (num != 0)
                {
                    return num;
                }
                comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                // For bools false sorts before true, so for equal id, forecast and delta a finish
                // actual (isStart false) orders before a start actual.
                num = comp.Compare(isStart, obj.isStart);
                if (num != 0)
                {
                    return num;
                }
                comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                int result = comp.Compare(forcedStart, obj.forcedStart);
                if (result != 0)
                {
                    return result;
                }
                comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                return comp.Compare(hasImpact, obj.hasImpact);
            }

            /// <summary>
            /// Unboxing cast: null throws NullReferenceException and a wrong type throws
            /// InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                var obj2 = (EarlyActual)obj;
                return CompareTo(obj2);
            }

            /// <summary>
            /// The comparer argument is unused because every field is a primitive; each field uses
            /// its own CompareTo in the same order as the typed overload.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var tuple = this;
                var tuple2 = (EarlyActual)obj;
                int num = tuple.activityId.CompareTo(tuple2.activityId);
                if (num != 0)
                {
                    return num;
                }
                int num2 = tuple.forecast.CompareTo(tuple2.forecast);
                if (num2 != 0)
                {
                    return num2;
                }
                int num3 = tuple.workingTimeDelta.CompareTo(tuple2.workingTimeDelta);
                if (num3 != 0)
                {
                    return num3;
                }
                int num4 = tuple.isStart.CompareTo(tuple2.isStart);
                if (num4 != 0)
                {
                    return num4;
                }
                int num5 = tuple.forcedStart.CompareTo(tuple2.forcedStart);
                if (num5 != 0)
                {
                    return num5;
                }
                return tuple.hasImpact.CompareTo(tuple2.hasImpact);
            }

            /// <summary>
            /// Mixes fields from last to first, bools counting as 0 or 1, so activityId has the
            /// most direct influence on the final value; int overflow wraps by design of the
            /// mixing.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int num = 0;
                // From num 0 this step gives 1 - 1640531527 = -1640531526 when hasImpact is true,
                // and -1640531527 when it is false.
                num = ((hasImpact ? 1 : 0) + ((num << 6) + (num >> 2)) - 1640531527);
                num = ((forcedStart ? 1 : 0) + ((num << 6) + (num >> 2)) - 1640531527);
                num = ((isStart ? 1 : 0) + ((num << 6) + (num >> 2)) - 1640531527);
                num = (workingTimeDelta + ((num << 6) + (num >> 2)) - 1640531527);
                num = (forecast + ((num << 6) + (num >> 2)) - 1640531527);
                return activityId + ((num << 6) + (num >> 2)) - 1640531527;
            }

            /// <summary>
            /// Routes through the comparer overload, which ignores the comparer, so both hash forms
            /// always return the same value.
            /// </summary>
            public override int GetHashCode()
            {
                var inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer;
                return GetHashCode(inst);
            }

            /// <summary>
            /// Same six-field rule as Equals(EarlyActual); the comparer is not needed because no
            /// field is a reference type.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                object obj2 = obj;
                if (obj2 != null && (obj2 is EarlyActual))
                {
                    var tuple = this;
                    var tuple2 = (EarlyActual)obj2;
                    if (tuple.activityId == tuple2.activityId)
                    {
                        if (tuple.forecast == tuple2.forecast)
                        {
                            if (tuple.workingTimeDelta == tuple2.workingTimeDelta)
                            {
                                if (tuple.isStart == tuple2.isStart)
                                {
                                    if (tuple.forcedStart == tuple2.forcedStart)
                                    {
                                        return tuple.hasImpact == tuple2.hasImpact;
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
            /// <summary>
            /// Copies the six arguments unchanged; forecast and workingTimeDelta may be any int,
            /// including negative or zero.
            /// </summary>
            public EarlyActual(int activityId, int forecast, int workingTimeDelta, bool isStart, bool forcedStart, bool hasImpact)
            {
                this.activityId = activityId;
                this.forecast = forecast;
                this.workingTimeDelta = workingTimeDelta;
                this.isStart = isStart;
                this.forcedStart = forcedStart;
                this.hasImpact = hasImpact;
            }
            public int ActivityId
            {
                get
                {
                    return this.activityId;
                }
            }
            public int Forecast
            {
                get
                {
                    return this.forecast;
                }
            }
            public int WorkingTimeDelta
            {
                get
                {
                    return this.workingTimeDelta;
                }
            }
            public bool IsStart
            {
                get
                {
                    return this.isStart;
                }
            }
            public bool ForcedStart
            {
                get
                {
                    return this.forcedStart;
                }
            }
            public bool HasImpact
            {
                get
                {
                    return this.hasImpact;
                }
            }
            /// <summary>
            /// The first differing field short-circuits to false, checking in the same order that
            /// CompareTo uses.
            /// </summary>
            public bool Equals(EarlyActual obj)
            {
                if (this.activityId == obj.activityId)
                {
                    if (this.forecast == obj.forecast)
                    {
                        if (this.workingTimeDelta == obj.workingTimeDelta)
                        {
                            if (this.isStart == obj.isStart)
                            {
                                if (this.forcedStart == obj.forcedStart)
                                {
                                    return this.hasImpact == obj.hasImpact;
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
            /// <summary>
            /// Null or another type returns false before the unboxing cast can throw.
            /// </summary>
            public override bool Equals(object obj)
            {
                object obj2 = obj;
                if (obj2 != null && (obj2 is EarlyActual))
                {
                    return Equals((EarlyActual)obj2);
                }
                return false;
            }
        }

        /// <summary>
        /// Record of one revision step: the input batch, the events generated from it, their
        /// annotated form and two target finish values. The arrays are shared references, so
        /// changing them after construction changes this object's equality, hash and order.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ScheduleRevisionBatch : IEquatable<ScheduleRevisionBatch>, IStructuralEquatable, IComparable<ScheduleRevisionBatch>, System.IComparable, IStructuralComparable
        {
            /// <summary>
            /// Backing fields are hidden from the debugger; the public lowercase properties below
            /// expose them read-only.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SyntheticBatch _inputBatch;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SyntheticEvent[] _generatedSyntheticEvents;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AnnotatedSyntheticEvent[] _annotatedEvents;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _targetFinishPush;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _targetFinishPull;

            /// <summary>
            /// The index in each CompilationMapping gives the field's position, matching
            /// constructor argument order and the order used by comparison and equality.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public SyntheticBatch inputBatch => _inputBatch;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public SyntheticEvent[] generatedSyntheticEvents => _generatedSyntheticEvents;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public AnnotatedSyntheticEvent[] annotatedEvents => _annotatedEvents;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int targetFinishPush => _targetFinishPush;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public int targetFinishPull => _targetFinishPull;

            /// <summary>
            /// Stores the arrays as references without copying or null checks; a null array is kept
            /// as null and handled by the F# generic helpers during hashing and equality.
            /// </summary>
            public ScheduleRevisionBatch(SyntheticBatch inputBatch, SyntheticEvent[] generatedSyntheticEvents, AnnotatedSyntheticEvent[] annotatedEvents, int targetFinishPush, int targetFinishPull)
            {
                this._inputBatch = inputBatch;
                this._generatedSyntheticEvents = generatedSyntheticEvents;
                this._annotatedEvents = annotatedEvents;
                this._targetFinishPush = targetFinishPush;
                this._targetFinishPull = targetFinishPull;
            }

            /// <summary>
            /// F# %+A formatting prints the record structurally with field names and nested values,
            /// so output size grows with the event arrays.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleRevisionBatch, string>>(new PrintfFormat<FSharpFunc<ScheduleRevisionBatch, string>, Unit, string, string, ScheduleRevisionBatch>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Null sorts before any instance, and two nulls are equal; for two instances the input
            /// batch is compared first.
            /// </summary>
            public int CompareTo(ScheduleRevisionBatch obj)
            {
                ScheduleRevisionBatch x = this;
                if (x != null)
                {
                    if (obj != null)
                    {
                        IComparer inst;
                        inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                        int num = x._inputBatch.CompareTo(obj._inputBatch, inst);
                        // A negative input-batch result is final; zero or positive is handed on
                        // together with the remaining fields to CompareScheduleRevisionBatchRest.
                        if (num < 0)
                        {
                            return num;
                        }
                        return Simulation.CompareScheduleRevisionBatchRest(this, obj, num, null);
                    }
                    return 1;
                }
                return (obj != null) ? (-1) : 0;
            }

            /// <summary>
            /// A reference cast, so null passes through as a null batch and gets 1 from the typed
            /// CompareTo; a wrong type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                var obj2 = (ScheduleRevisionBatch)obj;
                return CompareTo(obj2);
            }

            /// <summary>
            /// Same null rules as the typed CompareTo, but the caller's comparer is used for the
            /// input batch and passed on for the remaining fields.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var x = this;
                var other = (ScheduleRevisionBatch)obj;
                if (x != null)
                {
                    if (other != null)
                    {
                        int num = x._inputBatch.CompareTo(other._inputBatch, comp);
                        if (num < 0)
                        {
                            return num;
                        }
                        return Simulation.CompareScheduleRevisionBatchRestWithComparer(comp, this, other, num, null);
                    }
                    return 1;
                }
                return (other != null) ? (-1) : 0;
            }

            /// <summary>
            /// Combines fields from targetFinishPull back to inputBatch, hashing each array element
            /// by element with the comparer so equal contents in different arrays hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    int hash = _targetFinishPull;
                    num = (hash + ((num << 6) + (num >> 2)) - 1640531527);
                    hash = _targetFinishPush;
                    num = (hash + ((num << 6) + (num >> 2)) - 1640531527);
                    // The F# generic hash reads array contents, not array identity; a batch whose
                    // annotated events are later changed will hash differently.
                    hash = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _annotatedEvents);
                    num = (hash + ((num << 6) + (num >> 2)) - 1640531527);
                    hash = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _generatedSyntheticEvents);
                    num = (hash + ((num << 6) + (num >> 2)) - 1640531527);
                    hash = _inputBatch.GetHashCode(comp);
                    return hash + ((num << 6) + (num >> 2)) - 1640531527;
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                var inst = Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer;
                return GetHashCode(inst);
            }

            /// <summary>
            /// Fields are checked in record order and the first mismatch returns false; arrays are
            /// equal when their lengths and elements match under the comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                ScheduleRevisionBatch scheduleRevisionBatch = this;
                if (scheduleRevisionBatch != null)
                {
                    var other = obj as ScheduleRevisionBatch;
                    if (other != null)
                    {
                        if (scheduleRevisionBatch._inputBatch.Equals(other._inputBatch, comp))
                        {
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, scheduleRevisionBatch._generatedSyntheticEvents, other._generatedSyntheticEvents))
                            {
                                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, scheduleRevisionBatch._annotatedEvents, other._annotatedEvents))
                                {
                                    if (scheduleRevisionBatch._targetFinishPush == other._targetFinishPush)
                                    {
                                        return scheduleRevisionBatch._targetFinishPull == other._targetFinishPull;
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
                // Only reached for a null receiver, where equality holds exactly when obj is also
                // null.
                return obj == null;
            }

            /// <summary>
            /// Typed equality: null argument gives false. The input batch uses its own Equals and
            /// the arrays use F# generic equality, so both arrays must match element by element.
            /// </summary>
            public bool Equals(ScheduleRevisionBatch obj)
            {
                ScheduleRevisionBatch x = this;
                if (x != null)
                {
                    if (obj != null)
                    {
                        bool inst;
                        inst = this._inputBatch.Equals(obj._inputBatch);
                        // The && chain stops at the first failing field, so cheap int comparisons
                        // run only after the batch and both arrays already match.
                        return (inst && (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_generatedSyntheticEvents, obj._generatedSyntheticEvents) && (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_annotatedEvents, obj._annotatedEvents) && _targetFinishPush == obj._targetFinishPush))) && _targetFinishPull == obj._targetFinishPull;
                    }
                    return false;
                }
                return obj == null;
            }

            /// <summary>
            /// A non-batch or null argument makes the as-cast yield null and the result false
            /// without calling the typed overload.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var ps = obj as ScheduleRevisionBatch;
                bool ret = ps != null && Equals(ps);
                return ret;
            }
        }

        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [Serializable]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract partial class SimulationEventDetail : IEquatable<SimulationEventDetail>, IStructuralEquatable, IComparable<SimulationEventDetail>, System.IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case discriminator fixed at construction: 0 StartJumps, 1 FinishJumps, 2
            /// EarlyActuals, 3 Interval, 4 Revision, 5 ForwardPassModeChangedTo.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// Internal so only the case classes in this assembly can create instances, which keeps
            /// the tag in the 0 to 5 range.
            /// </summary>
            [DebuggerNonUserCode]
            internal SimulationEventDetail(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Each New factory wraps its payload in the matching case object; the number in its
            /// CompilationMapping must equal the tag that case stores.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static SimulationEventDetail NewStartJumps(StartJump[] item)
            {
                return new StartJumps(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsStartJumps
            {
                [DebuggerNonUserCode]
                get
                {
                    // Case tests read the stored tag instead of using type checks, so each is a
                    // single integer comparison.
                    return Tag == 0;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static SimulationEventDetail NewFinishJumps(FinishJump[] item)
            {
                return new FinishJumps(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsFinishJumps
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static SimulationEventDetail NewEarlyActuals(EarlyActual[] item)
            {
                return new EarlyActuals(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsEarlyActuals
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            public static SimulationEventDetail NewInterval(ActivityInterval[] item)
            {
                return new Interval(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsInterval
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 3;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            public static SimulationEventDetail NewRevision(ScheduleRevisionBatch item)
            {
                return new Revision(item);
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsRevision
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 4;
                }
            }

            [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
            public static SimulationEventDetail NewForwardPassModeChangedTo(Types.ForwardPassMode item)
            {
                return new ForwardPassModeChangedTo(item);
            }

            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsForwardPassModeChangedTo
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 5;
                }
            }

            /// <summary>
            /// Exposes the discriminator so callers can switch on the case; its values line up with
            /// the UnionCase indices on the factories.
            /// </summary>
            [DebuggerNonUserCode]
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._tag;
                }
            }
        }
    }
}
