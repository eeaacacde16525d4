/*
 * Provides the value semantics and small helper types for the scheduling data. ScheduleInputs gets
 * field-by-field structural equality. Cancellable<T> is a two-case union: Complete carries a
 * value, and Canceled is one shared instance; it has matching equality, ordering and hashing.
 * CalendarView pairs a calendar version with a color. GlobalActivityView raises PropertyChanged
 * from its Name and Color setters only when the value really changes. UnifiedSchedule.empty builds
 * a schedule with no activities, relationships or calendars, and a work breakdown structure
 * holding only a root node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using Primavera;
using UtilFs.Collections;
using Date = System.DateTime;

// ReSharper disable once CheckNamespace

namespace Da {
    public static partial class Types {
        public sealed partial class ScheduleInputs<TProcessedCalendar> : IEquatable<ScheduleInputs<TProcessedCalendar>>, IStructuralEquatable {
            /// <summary>
            /// Compares every field in turn and stops at the first mismatch. Collection fields go
            /// through the supplied comparer. dataDate, structure and activeActivityOffset use ==.
            /// currentForwardPassMode uses its own comparer-taking Equals. An obj that is not a
            /// ScheduleInputs of the same TProcessedCalendar yields false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) {
                return this != null
                    ? (obj is ScheduleInputs<TProcessedCalendar> objTyped) && dataDate == objTyped.dataDate
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activities, objTyped.activities)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityNames, objTyped.activityNames)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityWbsNodes, objTyped.activityWbsNodes)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityConstraints, objTyped.activityConstraints)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activitySuspendResumeDates, objTyped.activitySuspendResumeDates)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, calendars, objTyped.calendars)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, calendarVersions, objTyped.calendarVersions)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, predecessorRelationships, objTyped.predecessorRelationships)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, successorRelationships, objTyped.successorRelationships)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lags, objTyped.lags)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, remLags, objTyped.remLags)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, wbsNodeNames, objTyped.wbsNodeNames)
                        && structure == objTyped.structure
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, topoSortedActivityIds, objTyped.topoSortedActivityIds)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, topoSortedAlapActivityIds, objTyped.topoSortedAlapActivityIds)
                        && activeActivityOffset == objTyped.activeActivityOffset
                        && currentForwardPassMode.Equals((object)objTyped.currentForwardPassMode, comp)
                    : obj == null;
            }
            /// <summary>
            /// Typed counterpart of the comparer overload with the same field order. It uses F#
            /// equivalence-relation equality (GenericEqualityERIntrinsic), under which a NaN found
            /// inside the compared values counts as equal to itself.
            /// </summary>
            public bool Equals(ScheduleInputs<TProcessedCalendar> obj) =>this != null
                    ? obj != null && dataDate == obj.dataDate
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activities, obj.activities)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityNames, obj.activityNames)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityWbsNodes, obj.activityWbsNodes)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityConstraints, obj.activityConstraints)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activitySuspendResumeDates, obj.activitySuspendResumeDates)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(calendars, obj.calendars)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(calendarVersions, obj.calendarVersions)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(predecessorRelationships, obj.predecessorRelationships)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(successorRelationships, obj.successorRelationships)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lags, obj.lags)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(remLags, obj.remLags)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(wbsNodeNames, obj.wbsNodeNames)
                        && structure == obj.structure
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(topoSortedActivityIds, obj.topoSortedActivityIds)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(topoSortedAlapActivityIds, obj.topoSortedAlapActivityIds)
                        && activeActivityOffset == obj.activeActivityOffset
                        && currentForwardPassMode.Equals(obj.currentForwardPassMode)
                    : (obj == null);
            /// <summary>
            /// Returns false for null or any other type; otherwise it defers to the typed Equals.
            /// </summary>
            public override sealed bool Equals(object obj) => obj is ScheduleInputs<TProcessedCalendar> t && Equals(t);
        }

        /// <summary>
        /// Abstract base of a union with exactly two nested cases, Complete and _Canceled. Its
        /// constructor is internal, so outside code builds values only through NewComplete and the
        /// Canceled property.
        /// </summary>
        [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public abstract class Cancellable<T> : IEquatable<Cancellable<T>>, IStructuralEquatable, IComparable<Cancellable<T>>, IComparable, IStructuralComparable {
            [Serializable, SpecialName, DebuggerTypeProxy(typeof(Cancellable<>.CompleteDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class Complete : Cancellable<T> {
                /// <summary>
                /// Payload of a completed case, set once by the constructor and read through Item
                /// or the debugger proxy.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly T item;

                /// <summary>Get the data for the case.</summary>
                [DebuggerNonUserCode]
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                public T Item => this.item;

                /// <summary>
                /// Internal, so callers go through NewComplete rather than constructing the case
                /// directly.
                /// </summary>
                [DebuggerNonUserCode]
                internal Complete(T item) {
                    this.item = item;
                }
            }

            /// <summary>
            /// Case without data. Only the single instance held in _unique_Canceled is created in
            /// this code, so every Canceled value shown here is that same object.
            /// </summary>
            [Serializable, SpecialName, DebuggerTypeProxy(typeof(Cancellable<>.CanceledDebugTypeProxy)), DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _Canceled : Cancellable<T> { [DebuggerNonUserCode] internal _Canceled() { } }

            /// <summary>
            /// Supplies the debugger view of a Complete value, exposing only its Item.
            /// </summary>
            [SpecialName]
            internal class CompleteDebugTypeProxy {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal Complete _obj;

                [DebuggerNonUserCode]
                public CompleteDebugTypeProxy(Complete obj) {
                    _obj = obj;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public T Item => _obj.item;
            }

            /// <summary>
            /// Debugger view for the canceled case, which has no fields to show.
            /// </summary>
            [SpecialName]
            internal class CanceledDebugTypeProxy {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _Canceled _obj;

                [DebuggerNonUserCode]
                public CanceledDebugTypeProxy(_Canceled obj) {
                    _obj = obj;
                }
            }

            /// <summary>
            /// Shared instance returned by Canceled, so repeated cancellations allocate nothing.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly Cancellable<T> _unique_Canceled = new _Canceled();

            [DebuggerNonUserCode]
            internal Cancellable() { }

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsComplete => this is Complete;

            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static Cancellable<T> Canceled {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get => _unique_Canceled;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
            public bool IsCanceled => this is _Canceled;

            /// <summary>
            /// 0 for Complete and 1 for Canceled. These match the union case indices marked on
            /// NewComplete and Canceled, and CompareTo and Equals rely on them.
            /// </summary>
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag => this is _Canceled ? 1 : 0;

            /// <summary>
            /// Backs the DebuggerDisplay attributes by formatting the value with F#'s structured
            /// "%+0.8A" printer.
            /// </summary>
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Cancellable<T>, string>>(
                new PrintfFormat<FSharpFunc<Cancellable<T>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static Cancellable<T> NewComplete(T item) => new Complete(item);
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Cancellable<T>, string>>(
                new PrintfFormat<FSharpFunc<Cancellable<T>, string>, Unit, string, string, Cancellable<T>>("%+A")).Invoke(this);
            /// <summary>
            /// Values of the same case compare equal when both are Canceled. Two Complete values
            /// are ordered by their items using the generic comparer. Different cases return the
            /// tag difference, so Complete (0) against Canceled (1) gives -1, and Complete values
            /// sort first. A null argument makes a non-null value compare greater (1).
            /// </summary>
            public int CompareTo(Cancellable<T> obj) => this != null
                    ? obj != null
                        ? (this is _Canceled ? 1 : 0) == (obj is _Canceled ? 1 : 0)
                            ? this is Complete
                                ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((Complete)this).item, ((Complete)obj).item)
                                : 0
                            : (this is _Canceled ? 1 : 0) - (obj is _Canceled ? 1 : 0)
                        : 1
                    : obj == null ? 0 : -1;

            /// <summary>
            /// The cast throws InvalidCastException when obj is some other type. A null obj passes
            /// through the cast and yields 1.
            /// </summary>
            public int CompareTo(object obj) => CompareTo((Cancellable<T>)obj);

            /// <summary>
            /// Same ordering as the typed CompareTo, except that the items of two Complete values
            /// are compared with the caller's comparer instead of the generic one.
            /// </summary>
            public int CompareTo(object obj, IComparer comp) {
                Cancellable<T> cancellable = (Cancellable<T>)obj;
                if (this != null) {
                    if (cancellable == null)
                        return 1;
                    int v0 = this is _Canceled ? 1 : 0;
                    int v1 = cancellable is _Canceled ? 1 : 0;
                    // The casts to Complete are reached only when both tags are equal and this is
                    // Complete, so the argument is Complete as well.
                    return v0 == v1 ? this is Complete ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((Complete)this).item, ((Complete)cancellable).item) : 0 : v0 - v1;
                }
                if (cancellable != null)
                    return -1;
                return 0;
            }

            /// <summary>
            /// For Complete, num starts at 0, so the shift terms add nothing and the result is
            /// -1640531527 plus the item hash; an item hash of 5 gives -1640531522. The canceled
            /// case hashes to its tag, 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this != null) {
                    int num = 0;
                    var complete = this as Complete;
                    if (complete != null) {
                        num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, complete.item) + ((num << 6) + (num >> 2)));
                        return num;
                    }
                    return this is _Canceled ? 1 : 0;
                }
                return 0;
            }

            /// <summary>
            /// Hashes with F#'s generic equality comparer, the same comparer the Color setter uses.
            /// </summary>
            public sealed override int GetHashCode() => this.GetHashCode((IEqualityComparer)LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Tags must match first. Two Canceled values are then equal. For Complete, the cast of
            /// the other value cannot fail because the tags already agree, and the items are
            /// compared with the given comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => this != null
                    ? (obj is Cancellable<T> cancellable) && (this is _Canceled ? 1 : 0) == (cancellable is _Canceled ? 1 : 0) && (!(this is Complete complete) || LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, complete.item, ((Complete)cancellable).item))
                    : obj == null;
            // ReSharper disable once BaseObjectEqualsIsObjectEquals
            public bool Equals(Cancellable<T> obj) => this != null
                ? obj != null && (this is _Canceled ? 1 : 0) == (obj is _Canceled ? 1 : 0) && (!(this is Complete c) || LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(c.item, ((Complete)obj).item))
                : obj == null;

            /// <summary>
            /// Null or a foreign type gives false before the typed Equals runs.
            /// </summary>
            public override sealed bool Equals(object obj) => obj is Cancellable<T> cancellable && this.Equals(cancellable);
        }
        /// <summary>
        /// Immutable pairing of a calendar version with a display color. The backing fields are
        /// internal and set only by the constructor.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class CalendarView : IEquatable<CalendarView>, IStructuralEquatable {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal UnifiedCalendarVersion _calendar;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Da.Shared.Color _color;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public UnifiedCalendarVersion calendar => this._calendar;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Da.Shared.Color color => this._color;

            public CalendarView(UnifiedCalendarVersion calendar, Da.Shared.Color color) {
                this._calendar = calendar;
                this._color = color;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<CalendarView, string>>(
                new PrintfFormat<FSharpFunc<CalendarView, string>, Unit, string, string, CalendarView>("%+A")).Invoke(this);

            /// <summary>
            /// Folds color first and then calendar into the same running value. Color hash c gives
            /// num = -1640531527 + c. The calendar hash is then added together with (num &lt;&lt;
            /// 6) + (num &gt;&gt; 2) of that intermediate. Swapping the two steps would change
            /// every hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) {
                if (this == null)
                    return 0;
                int num = 0;
                num = -1640531527 + (this._color.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (this._calendar.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                return num;
            }

            public sealed override int GetHashCode() => this.GetHashCode((IEqualityComparer)LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Equal only when both calendar and color match under the supplied comparer; calendar
            /// is checked first.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => this != null
                    ? (obj is CalendarView calendarView) && this._calendar.Equals((object)calendarView._calendar, comp) && this._color.Equals((object)calendarView._color, comp)
                    : obj == null;

            // ReSharper disable once BaseObjectEqualsIsObjectEquals
            public bool Equals(CalendarView obj) => this != null
                ? obj != null && this._calendar.Equals(obj._calendar) && this._color.Equals(obj._color)
                : obj == null;

            public override sealed bool Equals(object obj) => obj is CalendarView calendarView && this.Equals(calendarView);
        }
        [Serializable]
        [CompilationMapping(SourceConstructFlags.ObjectType)]
        public partial class GlobalActivityView : INotifyPropertyChanged {
            internal FSharpValueOption<int> id;
            internal string code;

            public FSharpValueOption<int> Id => this.id;
            public string Code => this.code;

            /// <summary>The view's place in its list, section 0 (GlobalActivityViews.GetActivityElementHandle of its id).</summary>
            public Da.Shared.ElementHandle Handle => new Da.Shared.ElementHandle(0, this.id.IsSome ? 1 + this.id.Item : 0);
            
            /// <summary>
            /// Event source fired by the Name and Color setters. It must be assigned before either
            /// setter stores a new value, or the Trigger call fails on null.
            /// </summary>
            internal FSharpEvent<PropertyChangedEventHandler, PropertyChangedEventArgs> ev;

            internal bool exists;
            /// <summary>
            /// string.Equals compares by ordinal value and treats two nulls as equal. Assigning the
            /// current name again therefore changes nothing and raises no event.
            /// </summary>
            public string Name {
                get => this.name;
                set {
                    if (string.Equals(value, this.name))
                        return;
                    this.name = value;
                    this.ev.Trigger((object)this, new PropertyChangedEventArgs("Name"));
                }
            }

            internal string name;
            internal bool isMilestone;
            internal bool isCalloutActive;
            /// <summary>
            /// Write-only here. The new color is compared against the old one with F#'s generic
            /// equality comparer, and "Color" is announced only when they differ.
            /// </summary>
            public Da.Shared.Color Color {
                set {
                    Da.Shared.Color color = this.color;
                    if (value.Equals((object)color, LanguagePrimitives.GenericEqualityComparer))
                        return;
                    this.color = value;
                    this.ev.Trigger(this, new PropertyChangedEventArgs("Color"));
                }
            }

            internal Da.Shared.Color color;
        }

        /// <summary>
        /// Module of helpers for building UnifiedSchedule values.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Module)]
        public static class UnifiedSchedule {
            /// <summary>
            /// Every call allocates fresh objects, including a new Dictionary, so callers may
            /// change one empty schedule without affecting another. The data date is
            /// DateTime.MinValue. The network has zero counts and empty arrays, and there are no
            /// calendars.
            /// </summary>
            public static UnifiedSchedule<TProcessedCalendar> empty<TProcessedCalendar>() {
                // Root node with id 0, empty strings, no parent and no children. The same instance
                // is both the only entry of the node array and the WBS root. The one-entry name
                // array beside it keeps index 0 lined up with this node.
                var rootNode = new UnifiedWbsNode(0, "", "", 0, FSharpValueOption<UnifiedWbsNode>.ValueNone, new UnifiedWbsNode[0]);
                return new UnifiedSchedule<TProcessedCalendar>(
                    Date.MinValue,
                    new UnifiedNetwork(
                        0, 0, TypedIndexArray<UnifiedRel>.Empty, 
                        TypedIndexArray<UnifiedRel>.Empty, new UnifiedRel[0],
                        UtilFs.Collections.TypedIndexArray<int>.Empty,
                        TypedIndexArray<RelsHandle>.Empty,
                        TypedIndexArray<RelsHandle>.Empty,
                        TypedIndexArray<string>.Empty,
                        new Dictionary<string, int>(),
                        TypedIndexArray<string>.Empty,
                        TypedIndexArray<int>.Empty,
                        TypedIndexArray<int>.Empty),
                    new UnifiedCalendars<TProcessedCalendar>(
                        TypedIndexArray<UnifiedCalendar>.Empty,
                        TypedIndexArray<UnifiedCalendarVersion>.Empty,
                        TypedIndexArray<TProcessedCalendar>.Empty),
                    new UnifiedWbs(
                        new UtilFs.Collections.TypedIndexArray<UnifiedWbsNode>(new []{rootNode}),
                        rootNode,
                        new UtilFs.Collections.TypedIndexArray<string>(new [] { "" }))
                );
            }
        }
    }
}
