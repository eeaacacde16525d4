/*
 * Gives these schedule view types value semantics: structural equality, hashing and, for
 * constraint views, search targets and find state, a total ordering. For each type, the typed
 * Equals, the comparer-taking Equals and GetHashCode walk the same fields, so they must change
 * together or hashed collections will disagree with equality. The object-typed overrides pass
 * through to the typed methods. The parameterless GetHashCode hands FSharp.Core's generic equality
 * comparer to the comparer-taking one. Ordering compares fields in declaration order and stops at
 * the first difference; hashing folds the same fields in reverse order into one integer.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using UtilFs.Collections;
using Da.Shared;

namespace Da
{
    public static partial class Annotations
    {
        public sealed partial class ActivityConstraintView : IEquatable<ActivityConstraintView>, IStructuralEquatable, IComparable<ActivityConstraintView>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders first by _actConstraint with an ordinal (char-code) comparison, then by _color with
            /// FSharp.Core's generic comparer; _color only decides the result when the two _actConstraint values
            /// are equal.
            /// </summary>
            public int CompareTo(ActivityConstraintView obj)
            {
                // Any instance sorts after null, so a null argument yields 1 rather than an
                // exception.
                if (obj == null)
                    return 1;
                // The ordinal comparison ignores culture, so "B" sorts before "a" because its code
                // is lower; a null _actConstraint sorts before any non-null one.
                int res = string.CompareOrdinal(_actConstraint, obj._actConstraint);
                if (res != 0)
                    return res;
                return _color.CompareTo((object)obj._color, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// A null argument casts to null and returns 1; an argument of any other type throws
            /// InvalidCastException from the cast rather than returning a result.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ActivityConstraintView)obj);
            }

            /// <summary>
            /// Matches the typed CompareTo except that the caller's comparer, not the generic one,
            /// is used for _color, so nested values follow the caller's comparison rules.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (ActivityConstraintView)obj;
                if (other == null)
                    return 1;
                int res = string.CompareOrdinal(_actConstraint, other._actConstraint);
                if (res != 0)
                    return res;
                return _color.CompareTo((object)other._color, comp);
            }

            /// <summary>
            /// Folds _color first and then _actConstraint into the running value; each step adds the field hash
            /// and (hash &lt;&lt; 6) + (hash &gt;&gt; 2) to the constant, so swapping the two lines
            /// changes every hash value but not equality.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                // With hash starting at 0 the shift terms are 0, so this step yields the constant
                // plus _color's hash; _actConstraint's step then mixes in that result shifted left by 6 and
                // right by 2.
                hash = -1640531527 + (_color.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                // A null _actConstraint contributes 0, which keeps the hash defined for every value that
                // Equals can compare.
                hash = -1640531527 + ((_actConstraint != null ? _actConstraint.GetHashCode() : 0) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            /// <summary>
            /// Sealed so subclasses cannot make hashing diverge from the sealed Equals below.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Unlike CompareTo(object), an argument of another type gives false instead of
            /// throwing, because the as-cast yields null.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var col = obj as ActivityConstraintView;
                if (col == null)
                    return false;
                // string.Equals is ordinal and treats two nulls as equal, matching the ordinal
                // ordering used in CompareTo.
                if (!string.Equals(_actConstraint, col._actConstraint))
                    return false;
                return _color.Equals((object)col._color, comp);
            }

            /// <summary>
            /// Uses _color's own Equals with no comparer, so its default equality applies rather than
            /// the caller's.
            /// </summary>
            public bool Equals(ActivityConstraintView obj)
            {
                if (obj == null)
                    return false;
                if (!string.Equals(_actConstraint, obj._actConstraint))
                    return false;
                return _color.Equals(obj._color);
            }

            /// <summary>
            /// Routes every object comparison through the typed Equals, so the two can never
            /// disagree.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var y = obj as ActivityConstraintView;
                if (y != null)
                    return Equals(y);
                return false;
            }
        }

        /// <summary>
        /// A record-shaped bundle of a schedule's prepared views: activities, calendars indexed and
        /// sorted, constraint views, the work-breakdown nodes with their root, and the time
        /// colorer.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ScheduleElementViews : IEquatable<ScheduleElementViews>, IStructuralEquatable
        {
            public GlobalActivityViews activityViews { get; }
            public TypedIndexArray<Types.CalendarView> calendarViews { get; }
            /// <summary>
            /// Arrays here are compared and hashed element by element through FSharp.Core's generic
            /// equality, so two bundles holding different array instances with equal contents are
            /// equal.
            /// </summary>
            public ActivityConstraintView[] constraintViews { get; }
            public Types.CalendarView[] sortedCalendarViews { get; }
            public TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews { get; }
            public WbsTrees.WbsNodeView rootWbsNodeView { get; }
            public TimeColorer timeColorer { get; }

            public ScheduleElementViews(
                GlobalActivityViews activityViews,
                TypedIndexArray<Types.CalendarView> calendarViews,
                ActivityConstraintView[] constraintViews,
                Types.CalendarView[] sortedCalendarViews,
                TypedIndexArray<WbsTrees.WbsNodeView> wbsNodeViews,
                WbsTrees.WbsNodeView rootWbsNodeView,
                TimeColorer timeColorer)
            {
                this.activityViews = activityViews;
                this.calendarViews = calendarViews;
                this.constraintViews = constraintViews;
                this.sortedCalendarViews = sortedCalendarViews;
                this.wbsNodeViews = wbsNodeViews;
                this.rootWbsNodeView = rootWbsNodeView;
                this.timeColorer = timeColorer;
            }

            /// <summary>
            /// Formats with FSharp.Core's structured "%+A" printer, which walks every field and
            /// nested collection, so the string can be long for a large schedule.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScheduleElementViews, string>>(
                    new PrintfFormat<FSharpFunc<ScheduleElementViews, string>, Unit, string, string, ScheduleElementViews>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Combines all seven fields, last declared first, using the same shift-and-add step as
            /// the other types; each field hash comes from FSharp.Core's generic hashing with the
            /// given comparer, so arrays and nested records hash by content.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, timeColorer) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rootWbsNodeView) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, wbsNodeViews) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, sortedCalendarViews) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, constraintViews) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, calendarViews) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, activityViews) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Checks fields in declaration order and returns false at the first mismatch; the
            /// caller's comparer decides equality for each nested value.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var col = obj as ScheduleElementViews;
                if (col == null)
                    return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, activityViews, col.activityViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, calendarViews, col.calendarViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, constraintViews, col.constraintViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, sortedCalendarViews, col.sortedCalendarViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, wbsNodeViews, col.wbsNodeViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rootWbsNodeView, col.rootWbsNodeView)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, timeColorer, col.timeColorer)) return false;
                return true;
            }

            /// <summary>
            /// Uses FSharp.Core's equivalence-relation equality, under which floating-point NaN
            /// equals NaN, so a value always equals itself even when nested data contains NaN.
            /// </summary>
            public bool Equals(ScheduleElementViews obj)
            {
                if (obj == null)
                    return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityViews, obj.activityViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(calendarViews, obj.calendarViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(constraintViews, obj.constraintViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(sortedCalendarViews, obj.sortedCalendarViews)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(wbsNodeViews, obj.wbsNodeViews)) return false;
                // rootWbsNodeView is compared through its own Equals rather than the generic
                // helper, so its type's equality alone decides this field.
                if (!rootWbsNodeView.Equals(obj.rootWbsNodeView)) return false;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(timeColorer, obj.timeColorer);
            }

            public sealed override bool Equals(object obj)
            {
                var y = obj as ScheduleElementViews;
                if (y != null)
                    return Equals(y);
                return false;
            }
        }

        /// <summary>
        /// A record-shaped snapshot of the timeline view: the optional selected node, two instants,
        /// the revision sort keys and the node details object.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class TimelineState : IEquatable<TimelineState>, IStructuralEquatable
        {
            public FSharpValueOption<TimelineNodePtr> selectedNode { get; }
            public DateTime instant { get; }
            public DateTime targetFinish { get; }
            public TimelineModule.RevisionSortKeys revisionSortKeys { get; }
            public ITimelineNodeDetails details { get; }

            /// <summary>
            /// Stores the arguments unchanged; a new state is built for each change, since every
            /// property is get-only.
            /// </summary>
            public TimelineState(
                FSharpValueOption<TimelineNodePtr> selectedNode,
                DateTime instant,
                DateTime targetFinish,
                TimelineModule.RevisionSortKeys revisionSortKeys,
                ITimelineNodeDetails details)
            {
                this.selectedNode = selectedNode;
                this.instant = instant;
                this.targetFinish = targetFinish;
                this.revisionSortKeys = revisionSortKeys;
                this.details = details;
            }

            /// <summary>
            /// Prints all five fields through the structured "%+A" printer, including the contents
            /// of details.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineState, string>>(
                    new PrintfFormat<FSharpFunc<TimelineState, string>, Unit, string, string, TimelineState>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Folds details first and selectedNode last; the two DateTime fields go through the
            /// generic hash, which, like DateTime.Equals, depends on the tick count.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, details) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (revisionSortKeys.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, targetFinish) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, instant) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (selectedNode.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// selectedNode and revisionSortKeys compare themselves with the supplied comparer,
            /// while details goes through the generic helper with that comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var col = obj as TimelineState;
                if (col == null)
                    return false;
                if (!selectedNode.Equals((object)col.selectedNode, comp)) return false;
                // DateTime.Equals compares ticks only, so two instants with equal ticks but
                // different DateTimeKind count as equal here.
                if (!DateTime.Equals(instant, col.instant)) return false;
                if (!DateTime.Equals(targetFinish, col.targetFinish)) return false;
                if (!revisionSortKeys.Equals((object)col.revisionSortKeys, comp)) return false;
                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, details, col.details);
            }

            /// <summary>
            /// Same field order as the comparer version, but the option and details use
            /// equivalence-relation equality and revisionSortKeys its own Equals.
            /// </summary>
            public bool Equals(TimelineState obj)
            {
                if (obj == null)
                    return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(selectedNode, obj.selectedNode)) return false;
                if (!DateTime.Equals(instant, obj.instant)) return false;
                if (!DateTime.Equals(targetFinish, obj.targetFinish)) return false;
                if (!revisionSortKeys.Equals(obj.revisionSortKeys)) return false;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(details, obj.details);
            }

            public sealed override bool Equals(object obj)
            {
                var y = obj as TimelineState;
                if (y != null)
                    return Equals(y);
                return false;
            }
        }

        /// <summary>
        /// A record-shaped search target: a required element handle plus three optional numeric
        /// ids, orderable so targets can be sorted or kept in ordered collections.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class ActivityToFind : IEquatable<ActivityToFind>, IStructuralEquatable, IComparable<ActivityToFind>, IComparable, IStructuralComparable
        {
            public ElementHandle handle { get; }
            /// <summary>
            /// ValueNone marks an id that is unknown or absent; under generic comparison ValueNone
            /// sorts before any ValueSome.
            /// </summary>
            public FSharpValueOption<int> activityId { get; }
            public FSharpValueOption<int> vertexId { get; }
            public FSharpValueOption<int> barId { get; }

            public ActivityToFind(
                ElementHandle handle,
                FSharpValueOption<int> activityId,
                FSharpValueOption<int> vertexId,
                FSharpValueOption<int> barId)
            {
                this.handle = handle;
                this.activityId = activityId;
                this.vertexId = vertexId;
                this.barId = barId;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityToFind, string>>(
                    new PrintfFormat<FSharpFunc<ActivityToFind, string>, Unit, string, string, ActivityToFind>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Delegates to the comparer version with FSharp.Core's generic comparer, so both
            /// orderings always agree.
            /// </summary>
            public int CompareTo(ActivityToFind obj)
            {
                if (obj == null)
                    return 1;
                return CompareTo((object)obj, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// Throws InvalidCastException for an argument that is not an ActivityToFind; null
            /// returns 1 through the typed overload.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ActivityToFind)obj);
            }

            /// <summary>
            /// Lexicographic order: handle, then activityId, vertexId and barId. For two targets
            /// with equal handles where one has ValueNone activityId and the other ValueSome 5, the
            /// first sorts earlier and the later ids are never examined.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var other = (ActivityToFind)obj;
                if (other == null)
                    return 1;
                int res = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, handle, other.handle);
                if (res != 0) return res;
                res = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, activityId, other.activityId);
                if (res != 0) return res;
                res = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, vertexId, other.vertexId);
                if (res != 0) return res;
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, barId, other.barId);
            }

            /// <summary>
            /// Folds barId first and handle last with the same shift-and-add step, so targets with
            /// the same ids but different handles hash differently.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                int hash = 0;
                hash = -1640531527 + (barId.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (vertexId.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (activityId.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (handle.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Each field checks itself against the other's with the supplied comparer; the first
            /// mismatch ends the check.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                var col = obj as ActivityToFind;
                if (col == null)
                    return false;
                if (!handle.Equals((object)col.handle, comp)) return false;
                if (!activityId.Equals((object)col.activityId, comp)) return false;
                if (!vertexId.Equals((object)col.vertexId, comp)) return false;
                return barId.Equals((object)col.barId, comp);
            }

            /// <summary>
            /// handle uses its own Equals; the three optional ids use equivalence-relation
            /// equality, so ValueNone equals ValueNone and ValueSome 3 equals only ValueSome 3.
            /// </summary>
            public bool Equals(ActivityToFind obj)
            {
                if (obj == null)
                    return false;
                if (!handle.Equals(obj.handle)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(activityId, obj.activityId)) return false;
                if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(vertexId, obj.vertexId)) return false;
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(barId, obj.barId);
            }

            public sealed override bool Equals(object obj)
            {
                var y = obj as ActivityToFind;
                if (y != null)
                    return Equals(y);
                return false;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class ActivityFindState : IEquatable<ActivityFindState>, IStructuralEquatable, IComparable<ActivityFindState>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders before the other fields, so every inactive state sorts ahead of every active
            /// one.
            /// </summary>
            public bool isActive { get; }
            public bool openFindSearchAutomatically { get; }
            /// <summary>
            /// ValueNone when no target is set; otherwise the ActivityToFind to locate.
            /// </summary>
            public FSharpValueOption<ActivityToFind> activity { get; }

            /// <summary>
            /// Stores the arguments unchanged; the flags and the optional target are independent,
            /// so any combination, such as active with no target, can be built.
            /// </summary>
            public ActivityFindState(bool isActive, bool openFindSearchAutomatically, FSharpValueOption<ActivityToFind> activity)
            {
                this.isActive = isActive;
                this.openFindSearchAutomatically = openFindSearchAutomatically;
                this.activity = activity;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityFindState, string>>(
                    new PrintfFormat<FSharpFunc<ActivityFindState, string>, Unit, string, string, ActivityFindState>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by isActive, then openFindSearchAutomatically, then the optional activity,
            /// stopping at the first field that differs.
            /// </summary>
            public int CompareTo(ActivityFindState obj)
            {
                if (obj == null)
                    return 1;
                // Boolean comparison puts false before true, so for states that differ only in
                // this flag the inactive one returns -1.
                int res = isActive.CompareTo(obj.isActive);
                if (res != 0)
                    return res;
                res = openFindSearchAutomatically.CompareTo(obj.openFindSearchAutomatically);
                if (res != 0)
                    return res;
                // Compares the optional targets through FSharp.Core's generic comparer, which
                // places ValueNone first and then uses ActivityToFind's field order.
                return activity.CompareTo((object)obj.activity, LanguagePrimitives.GenericComparer);
            }

            /// <summary>
            /// A null argument casts to null and yields 1; any other non-ActivityFindState argument
            /// throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((ActivityFindState)obj);
            }
        }
    }
}
