/*
 * Defines six event-detail cases, each wrapping one payload, and gives the shared base type
 * value-style equality, hashing, ordering and debugger display. Each case's constructor passes a
 * fixed case number (0 to 5) to the base. Every comparison, equality and hash method first
 * compares or mixes that number through _tag or Tag, and only then looks at the payload. Array
 * payloads go to FSharp.Core generic comparison, equality and hashing, while the batch and mode
 * payloads are asked to compare themselves. Overloads that take an IComparer or IEqualityComparer
 * pass it down, and the plain overloads supply the library's default comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;

namespace Da
{
    public static partial class Simulation
    {
        public abstract partial class SimulationEventDetail : IEquatable<SimulationEventDetail>, IStructuralEquatable, IComparable<SimulationEventDetail>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case 0 wraps an array of StartJump. The debugger shows it through
            /// StartJumpsDebugView and summarises it with __DebugDisplay.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(StartJumpsDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class StartJumps : SimulationEventDetail
            {
                /// <summary>
                /// Hidden from the debugger so that only the Item property shows. The reference is
                /// fixed at construction, but the array elements can still change.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly StartJump[] item;

                /// <summary>
                /// CompilationMapping marks this as field 0 of union case 0 for F# reflection. Item
                /// returns the stored array itself, not a copy, so writing into it changes this
                /// event's equality, hash and order.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public StartJump[] Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                /// <summary>
                /// Internal, so only code in this assembly can create the case. The 0 given to the
                /// base is the number that CompareTo, Equals and GetHashCode switch on for
                /// StartJumps.
                /// </summary>
                [DebuggerNonUserCode]
                internal StartJumps(StartJump[] item) : base(0)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 1 wraps an array of FinishJump. It has the same shape as StartJumps, with case
            /// number 1.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(FinishJumpsDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class FinishJumps : SimulationEventDetail
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly FinishJump[] item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public FinishJump[] Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                /// <summary>
                /// Base number 1 makes FinishJumps sort after StartJumps and before every later
                /// case whenever two different cases are compared.
                /// </summary>
                [DebuggerNonUserCode]
                internal FinishJumps(FinishJump[] item) : base(1)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 2 wraps an array of EarlyActual. The debugger shows it through
            /// EarlyActualsDebugView.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(EarlyActualsDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class EarlyActuals : SimulationEventDetail
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly EarlyActual[] item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public EarlyActual[] Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                [DebuggerNonUserCode]
                internal EarlyActuals(EarlyActual[] item) : base(2)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 3 wraps an array of ActivityInterval. Its attributes name IntervalDebugView,
            /// which works like the other debug views.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(IntervalDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Interval : SimulationEventDetail
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ActivityInterval[] item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 3, 0)]
                public ActivityInterval[] Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                [DebuggerNonUserCode]
                internal Interval(ActivityInterval[] item) : base(3)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 4 wraps a single ScheduleRevisionBatch rather than an array. Comparison,
            /// equality and hashing therefore call the batch's own CompareTo, Equals and
            /// GetHashCode instead of the FSharp.Core array routines.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(RevisionDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Revision : SimulationEventDetail
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly ScheduleRevisionBatch item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 4, 0)]
                public ScheduleRevisionBatch Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                [DebuggerNonUserCode]
                internal Revision(ScheduleRevisionBatch item) : base(4)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case 5 wraps a Types.ForwardPassMode value. It is the case that the default branches
            /// of CompareTo and Equals cast to.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(ForwardPassModeChangedToDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ForwardPassModeChangedTo : SimulationEventDetail
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly Types.ForwardPassMode item;

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 5, 0)]
                public Types.ForwardPassMode Item
                {
                    [DebuggerNonUserCode]
                    get { return item; }
                }

                [DebuggerNonUserCode]
                internal ForwardPassModeChangedTo(Types.ForwardPassMode item) : base(5)
                {
                    this.item = item;
                }
            }

            /// <summary>
            /// DebuggerDisplay calls this with the nq flag, so the debugger shows the formatted
            /// text without quotes. The text comes from F# %A structured printing of the whole
            /// case.
            /// </summary>
            [DebuggerNonUserCode]
            [SpecialName]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimulationEventDetail, string>>(new PrintfFormat<FSharpFunc<SimulationEventDetail, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Formats through F# %A printing with the + flag, so the output includes the case name
            /// and its payload.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SimulationEventDetail, string>>(new PrintfFormat<FSharpFunc<SimulationEventDetail, string>, Unit, string, string, SimulationEventDetail>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders first by case number, then by payload. A null argument sorts before any
            /// instance, so the method returns 1. With two instances of different cases, it returns
            /// the difference of their numbers: StartJumps (0) against Revision (4) gives 0 - 4 =
            /// -4, so StartJumps comes first. With the same case, it compares the payloads using
            /// the library's default GenericComparer.
            /// </summary>
            public int CompareTo(SimulationEventDetail obj)
            {
                if (this != null)
                {
                    var obj2 = (SimulationEventDetail)this;
                    if (obj != null)
                    {
                        var obj3 = (SimulationEventDetail)obj;
                        var i = obj2._tag;
                        var j = obj3._tag;
                        // The casts below only succeed because both sides carry the same case
                        // number. Different cases skip the switch and return i - j.
                        if (i == j)
                        {
                            SimulationEventDetail simulationEventDetail = this;
                            // Arrays are compared with FSharp.Core generic comparison, which
                            // orders them structurally by their elements rather than by reference.
                            switch (Tag)
                            {
                                case 0:
                                    {
                                        var startJumps = (StartJumps)simulationEventDetail;
                                        var startJumps2 = (StartJumps)obj;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, startJumps.item, startJumps2.item);
                                    }
                                case 1:
                                    {
                                        var finishJumps = (FinishJumps)simulationEventDetail;
                                        var finishJumps2 = (FinishJumps)obj;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, finishJumps.item, finishJumps2.item);
                                    }
                                case 2:
                                    {
                                        var earlyActuals = (EarlyActuals)simulationEventDetail;
                                        var earlyActuals2 = (EarlyActuals)obj;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, earlyActuals.item, earlyActuals2.item);
                                    }
                                case 3:
                                    {
                                        var @interval = (Interval)simulationEventDetail;
                                        var @interval2 = (Interval)obj;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, @interval.item, interval2.item);
                                    }
                                case 4:
                                    {
                                        var revision = (Revision)simulationEventDetail;
                                        var revision2 = (Revision)obj;
                                        // Gives the batch the default generic comparer so that its
                                        // own fields are compared with the same rules as the array
                                        // cases.
                                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                        ScheduleRevisionBatch scheduleRevisionBatch = revision.item;
                                        ScheduleRevisionBatch that = revision2.item;
                                        return scheduleRevisionBatch.CompareTo(that, genericComparer);
                                    }
                                // Catches every number other than 0 to 4 and casts to
                                // ForwardPassModeChangedTo. That cast is valid only because 5 is
                                // the only remaining case number.
                                default:
                                    {
                                        var forwardPassModeChangedTo = (ForwardPassModeChangedTo)simulationEventDetail;
                                        var forwardPassModeChangedTo2 = (ForwardPassModeChangedTo)obj;
                                        IComparer genericComparer = LanguagePrimitives.GenericComparer;
                                        Types.ForwardPassMode forwardPassMode = forwardPassModeChangedTo.item;
                                        var that2 = forwardPassModeChangedTo2.item;
                                        return forwardPassMode.CompareTo(that2, genericComparer);
                                    }
                            }
                        }

                        // The case numbers run from 0 to 5, so this difference stays between -5
                        // and 5 and cannot overflow.
                        return i - j;
                    }

                    // A non-null instance sorts after a null argument.
                    return 1;
                }

                if (obj != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Used by the non-generic IComparable. The explicit cast throws InvalidCastException
            /// for an argument of another type. A null argument passes the cast and gives 1 in the
            /// typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((SimulationEventDetail)obj);
            }

            /// <summary>
            /// IStructuralComparable entry point. It follows the same steps as
            /// CompareTo(SimulationEventDetail) but hands the caller's comparer to every payload
            /// comparison, so custom element ordering reaches inside the arrays, the batch and the
            /// mode. The first cast throws InvalidCastException if obj is not a
            /// SimulationEventDetail.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (SimulationEventDetail)obj;
                if (this != null)
                {
                    var obj2 = (SimulationEventDetail)this;
                    if ((SimulationEventDetail)obj != null)
                    {
                        var simulationEventDetail = (SimulationEventDetail)obj;
                        var i = obj2._tag;
                        var j = simulationEventDetail._tag;
                        if (i == j)
                        {
                            SimulationEventDetail simulationEventDetail2 = this;
                            switch (Tag)
                            {
                                case 0:
                                    {
                                        var startJumps = (StartJumps)simulationEventDetail2;
                                        var startJumps2 = (StartJumps)other;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, startJumps.item, startJumps2.item);
                                    }
                                case 1:
                                    {
                                        var finishJumps = (FinishJumps)simulationEventDetail2;
                                        var finishJumps2 = (FinishJumps)other;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, finishJumps.item, finishJumps2.item);
                                    }
                                case 2:
                                    {
                                        var earlyActuals = (EarlyActuals)simulationEventDetail2;
                                        var earlyActuals2 = (EarlyActuals)other;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, earlyActuals.item, earlyActuals2.item);
                                    }
                                case 3:
                                    {
                                        var @interval = (Interval)simulationEventDetail2;
                                        var @interval2 = (Interval)other;
                                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, @interval.item, interval2.item);
                                    }
                                case 4:
                                    {
                                        var revision = (Revision)simulationEventDetail2;
                                        var revision2 = (Revision)other;
                                        var scheduleRevisionBatch = revision.item;
                                        var that = revision2.item;
                                        return scheduleRevisionBatch.CompareTo(that, comp);
                                    }
                                default:
                                    {
                                        var forwardPassModeChangedTo = (ForwardPassModeChangedTo)simulationEventDetail2;
                                        var forwardPassModeChangedTo2 = (ForwardPassModeChangedTo)other;
                                        var forwardPassMode = forwardPassModeChangedTo.item;
                                        var that2 = forwardPassModeChangedTo2.item;
                                        return forwardPassMode.CompareTo(that2, comp);
                                    }
                            }
                        }

                        // Different cases are ordered by case number, whatever comparer was passed
                        // in.
                        return i - j;
                    }

                    return 1;
                }

                if ((SimulationEventDetail)obj != null)
                {
                    return -1;
                }

                return 0;
            }

            /// <summary>
            /// Seeds the hash with the case number, so equal payloads in different cases usually
            /// hash differently. The formula is hash = -1640531527 + payloadHash + ((tag &lt;&lt;
            /// 6) + (tag &gt;&gt; 2)), in int arithmetic that wraps in C#'s default unchecked
            /// context. For tag 0 the added term is 0. For tag 3 it is 192 + 0 = 192. For tag 5 it
            /// is 320 + 1 = 321.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    var num = 0;
                    var current = this;
                    switch (Tag)
                    {
                        case 0:
                            {
                                var startJumps = (StartJumps)current;
                                num = 0;
                                // The array hash comes from FSharp.Core generic hashing with comp,
                                // so arrays with equal elements hash alike. This matches the
                                // structural equality used in Equals.
                                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, startJumps.item) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                        case 1:
                            {
                                var finishJumps = (FinishJumps)current;
                                num = 1;
                                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, finishJumps.item) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                        case 2:
                            {
                                var earlyActuals = (EarlyActuals)current;
                                num = 2;
                                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, earlyActuals.item) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                        case 3:
                            {
                                var @interval = (Interval)current;
                                num = 3;
                                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @interval.item) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                        case 4:
                            {
                                var revision = (Revision)current;
                                num = 4;
                                // Revision and ForwardPassModeChangedTo delegate to the payload's
                                // GetHashCode(comp), so those types must keep their hash
                                // consistent with their Equals(that, comp).
                                num = -1640531527 + (revision.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                        case 5:
                            {
                                var forwardPassModeChangedTo = (ForwardPassModeChangedTo)current;
                                num = 5;
                                num = -1640531527 + (forwardPassModeChangedTo.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                                return num;
                            }
                    }
                }

                // Reached only if Tag is outside 0 to 5. Unlike CompareTo and Equals, this switch
                // names case 5 explicitly instead of using a default branch.
                return 0;
            }

            /// <summary>
            /// Sealed so that no case can override it. It uses GenericEqualityComparer so that the
            /// plain hash agrees with Equals(object) for dictionary and set keys.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// IStructuralEquatable entry point. An argument that is not a SimulationEventDetail
            /// (including null) gives false, and different case numbers give false. Otherwise it
            /// compares the payloads with the supplied comparer, which reaches the array elements,
            /// the batch and the mode.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    // The pattern match handles null and foreign types in one step. It also binds
                    // the typed reference that the casts in the switch rely on.
                    if (!(obj is SimulationEventDetail simulationEventDetail))
                    {
                        return false;
                    }

                    var obj2 = (SimulationEventDetail)this;
                    var obj3 = (SimulationEventDetail)simulationEventDetail;
                    var i = obj2._tag;
                    var j = obj3._tag;
                    // Only equal case numbers lead to a payload check. Two arrays with the same
                    // contents held by StartJumps and FinishJumps are still unequal.
                    if (i == j)
                    {
                        SimulationEventDetail simulationEventDetail2 = this;
                        switch (Tag)
                        {
                            case 0:
                                {
                                    var startJumps = (StartJumps)simulationEventDetail2;
                                    var startJumps2 = (StartJumps)simulationEventDetail;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, startJumps.item, startJumps2.item);
                                }
                            case 1:
                                {
                                    var finishJumps = (FinishJumps)simulationEventDetail2;
                                    var finishJumps2 = (FinishJumps)simulationEventDetail;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, finishJumps.item, finishJumps2.item);
                                }
                            case 2:
                                {
                                    var earlyActuals = (EarlyActuals)simulationEventDetail2;
                                    var earlyActuals2 = (EarlyActuals)simulationEventDetail;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, earlyActuals.item, earlyActuals2.item);
                                }
                            case 3:
                                {
                                    var @interval = (Interval)simulationEventDetail2;
                                    var @interval2 = (Interval)simulationEventDetail;
                                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, @interval.item, interval2.item);
                                }
                            case 4:
                                {
                                    var revision = (Revision)simulationEventDetail2;
                                    var revision2 = (Revision)simulationEventDetail;
                                    ScheduleRevisionBatch scheduleRevisionBatch = revision.item;
                                    var that = revision2.item;
                                    return scheduleRevisionBatch.Equals(that, comp);
                                }
                            default:
                                {
                                    var forwardPassModeChangedTo = (ForwardPassModeChangedTo)simulationEventDetail2;
                                    var forwardPassModeChangedTo2 = (ForwardPassModeChangedTo)simulationEventDetail;
                                    Types.ForwardPassMode forwardPassMode = forwardPassModeChangedTo.item;
                                    var that2 = forwardPassModeChangedTo2.item;
                                    return forwardPassMode.Equals(that2, comp);
                                }
                        }
                    }

                    // Different cases are never equal.
                    return false;
                }

                if (obj != null)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Typed equality used by IEquatable and by Equals(object). It follows the same
            /// case-then-payload steps as Equals(object, comp), but it does not take a comparer.
            /// For arrays it calls GenericEqualityERIntrinsic, the equivalence-relation form of F#
            /// generic equality, which compares elements structurally.
            /// </summary>
            public bool Equals(SimulationEventDetail obj)
            {
                if (this != null)
                {
                    var obj2 = (SimulationEventDetail)this;
                    if (obj != null)
                    {
                        var obj3 = (SimulationEventDetail)obj;
                        var i = obj2._tag;
                        var j = obj3._tag;
                        if (i == j)
                        {
                            SimulationEventDetail simulationEventDetail = this;
                            switch (Tag)
                            {
                                case 0:
                                    {
                                        var startJumps = (StartJumps)simulationEventDetail;
                                        var startJumps2 = (StartJumps)obj;
                                        // Structural element-by-element equality, so two distinct
                                        // arrays with equal contents count as equal.
                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(startJumps.item, startJumps2.item);
                                    }
                                case 1:
                                    {
                                        var finishJumps = (FinishJumps)simulationEventDetail;
                                        var finishJumps2 = (FinishJumps)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(finishJumps.item, finishJumps2.item);
                                    }
                                case 2:
                                    {
                                        var earlyActuals = (EarlyActuals)simulationEventDetail;
                                        var earlyActuals2 = (EarlyActuals)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(earlyActuals.item, earlyActuals2.item);
                                    }
                                case 3:
                                    {
                                        var @interval = (Interval)simulationEventDetail;
                                        var @interval2 = (Interval)obj;
                                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(@interval.item, interval2.item);
                                    }
                                case 4:
                                    {
                                        var revision = (Revision)simulationEventDetail;
                                        var revision2 = (Revision)obj;
                                        // This calls the payload's own Equals with no comparer.
                                        // Hashing, by contrast, calls GetHashCode(comp) on the
                                        // payload, so these two paths must agree for hash
                                        // containers to work.
                                        return revision.item.Equals(revision2.item);
                                    }
                                default:
                                    {
                                        var forwardPassModeChangedTo = (ForwardPassModeChangedTo)simulationEventDetail;
                                        var forwardPassModeChangedTo2 = (ForwardPassModeChangedTo)obj;
                                        return forwardPassModeChangedTo.item.Equals(forwardPassModeChangedTo2.item);
                                    }
                            }
                        }

                        // Different case numbers: not equal. Only a null argument reaches the
                        // false below.
                        return false;
                    }

                    return false;
                }

                if (obj != null)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Sealed so that equality stays defined on the base for every case. Any object that is
            /// not a SimulationEventDetail, null included, is unequal. Otherwise it defers to the
            /// typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (obj is SimulationEventDetail that)
                {
                    return Equals(that);
                }

                return false;
            }

            /// <summary>
            /// Debugger proxy for StartJumps. It exposes only Item, so the debugger window shows
            /// the payload array and not the wrapped instance.
            /// </summary>
            [SpecialName]
            internal class StartJumpsDebugView
            {
                /// <summary>
                /// Hidden so that the proxy shows just Item and not this reference to the wrapped
                /// case.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.StartJumps _obj;

                [DebuggerNonUserCode]
                public StartJumpsDebugView(SimulationEventDetail.StartJumps obj)
                {
                    _obj = obj;
                }

                /// <summary>
                /// Reads the case's internal field directly and returns the same array instance
                /// that StartJumps.Item exposes.
                /// </summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public StartJump[] Item => _obj.item;
            }

            /// <summary>
            /// Debugger proxy for FinishJumps. It works like StartJumpsDebugView and exposes only
            /// the FinishJump array.
            /// </summary>
            [SpecialName]
            internal class FinishJumpsDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.FinishJumps _obj;

                [DebuggerNonUserCode]
                public FinishJumpsDebugView(SimulationEventDetail.FinishJumps obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                public FinishJump[] Item => _obj.item;
            }

            /// <summary>
            /// Debugger proxy for EarlyActuals. It works like the other proxies: it holds a hidden
            /// reference to the case and shows only its array through Item.
            /// </summary>
            [SpecialName]
            internal class EarlyActualsDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SimulationEventDetail.EarlyActuals _obj;

                [DebuggerNonUserCode]
                public EarlyActualsDebugView(SimulationEventDetail.EarlyActuals obj)
                {
                    _obj = obj;
                }

                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                public EarlyActual[] Item => _obj.item;
            }
        }
    }
}
