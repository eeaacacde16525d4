/*
 * Supports searchable list views and month-based time colouring for annotations.
 * GlobalActivityViews holds an array of activity views whose element 0 is a leading entry. Its
 * Query method keeps that entry, refilters the rest by a search string, and returns one reused
 * QueryListVisibleSection whose phantom flag says whether the leading entry really matched.
 * TimeColorer maps a date to a per-month colour and label by counting months from a start year.
 * TimeRangeView pairs a colour range with a year string. The record types compare and hash field
 * by field with FSharp.Core helpers, and AnnotationState carries an annotation set's visibility,
 * set id, pages and page selection.
 */
namespace Da
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;
    using Da.Shared;
    using Primavera;

    public static partial class Annotations
    {
        /// <summary>
        /// Result of a list query for a single section: the ascending indices of the elements that
        /// stay visible, plus a flag saying whether the first element is kept only as a
        /// placeholder. The flag has a setter, so one instance can be updated across queries; the
        /// index list is fixed once constructed.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class QueryListVisibleSection : IEquatable<QueryListVisibleSection>, IStructuralEquatable, IListVisibleSection
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool isFirstElementPhantomField;
            /// <summary>
            /// Holds a reference to the list passed in, so later changes made through that list
            /// show up in sortedVisibleElementIdxs.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal IReadOnlyList<int> sortedVisibleElementIdxsField;

            #region Query Views

            /// <summary>
            /// GlobalActivityViews.Query writes this setter after each search instead of building a
            /// new record.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool isFirstElementPhantom
            {
                get
                {
                    return this.isFirstElementPhantomField;
                }
                set
                {
                    this.isFirstElementPhantomField = value;
                }
            }
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public IReadOnlyList<int> sortedVisibleElementIdxs
            {
                get
                {
                    return this.sortedVisibleElementIdxsField;
                }
            }

            #endregion

            /// <summary>
            /// Stores both values as given, with no sorting or checks, so a caller relying on the
            /// name must pass indices already in ascending order.
            /// </summary>
            public QueryListVisibleSection(bool isFirstElementPhantom, IReadOnlyList<int> sortedVisibleElementIdxs)
            {
                this.isFirstElementPhantomField = isFirstElementPhantom;
                this.sortedVisibleElementIdxsField = sortedVisibleElementIdxs;
            }
            /// <summary>
            /// Renders the record with the FSharp.Core %+A structured formatter, which shows field
            /// names next to their values.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<QueryListVisibleSection, string>>(new PrintfFormat<FSharpFunc<QueryListVisibleSection, string>, Unit, string, string, QueryListVisibleSection>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Folds the list hash first and the flag second. Each step computes h = K + (value +
            /// (h &lt;&lt; 6) + (h &gt;&gt; 2)) from a running h that starts at 0, where K is a
            /// fixed constant. For a list hash L and a true flag, h becomes K + L and then K + (1 +
            /// ((K + L) &lt;&lt; 6) + ((K + L) &gt;&gt; 2)).
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                {
                    if (this != null)
                    {
                        var h0 = 0;
                        // Because each step shifts and adds the previous result, field order
                        // matters: swapping these two lines would change every hash this type
                        // produces.
                        h0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IReadOnlyList<int>>(comp, this.sortedVisibleElementIdxsField) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + ((this.isFirstElementPhantomField ? 1 : 0) + ((h0 << 6) + (h0 >> 2)));
                        return h0;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Delegates with the FSharp.Core generic equality comparer, so the result matches
            /// GetHashCode(comp) when that same comparer is passed.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Compares the cheap flag first and reaches the list comparison, through the supplied
            /// comparer, only when the flags agree. Null or any other type is unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    var tmp = obj as QueryListVisibleSection;
                    if (tmp != null)
                    {
                        if (this.isFirstElementPhantomField == tmp.isFirstElementPhantomField)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IReadOnlyList<int>>(comp, this.sortedVisibleElementIdxsField, tmp.sortedVisibleElementIdxsField);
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
            /// Always section 0, which matches GlobalActivityViews: it exposes a single section and
            /// accepts only handles with sectionIdx 0.
            /// </summary>
            int IListVisibleSection.SectionIdx
            {
                get { return 0; }
            }
            bool IListVisibleSection.IsFirstElementPhantom
            {
                get { return this.isFirstElementPhantomField; }
            }
            IReadOnlyList<int> IListVisibleSection.SortedVisibleElementIdxs
            {
                get { return this.sortedVisibleElementIdxsField; }
            }
            /// <summary>
            /// Same order as the comparer overload, but the lists go through FSharp.Core generic
            /// equality rather than a caller-supplied comparer.
            /// </summary>
            public bool Equals(QueryListVisibleSection obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.isFirstElementPhantomField == obj.isFirstElementPhantomField)
                        {
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IReadOnlyList<int>>(this.sortedVisibleElementIdxsField, obj.sortedVisibleElementIdxsField);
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
            /// Null and other types give false; otherwise this defers to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var tmp = obj as QueryListVisibleSection;
                if (tmp != null)
                {
                    return Equals(tmp);
                }
                else
                {
                    return false;
                }
            }
        }

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Reads the palette hue array from the startup code's static on every access, so it
        /// reflects whatever that static currently holds.
        /// </summary>
        internal static double[] hues => global::Da.StartupCode.Annotations.paletteHues;
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Maps each listed ActivityType to its display label. Any other value falls through to
        /// "Unknown" rather than throwing.
        /// </summary>
        public static string getActivityTypeLabel(ActivityType activityType) => activityType switch
        {
            ActivityType.TaskDependent => "Task Dependent",
            ActivityType.StartMilestone => "Start Milestone",
            ActivityType.FinishMilestone => "Finish Milestone",
            ActivityType.LevelOfEffort => "Level of Effort",
            ActivityType.SummaryWBS => "WBS Summary",
            ActivityType.ResourceDependent => "Resource Dependent",
            _ => "Unknown"
        };

        #region GlobalActivityViews

        /// <summary>
        /// Searchable single-section list over all activity views. Element 0 is a leading entry
        /// that every query keeps. visibleElementIdxs and listVisibleSection are shared by every
        /// Query call, so a result reflects only the most recent search.
        /// </summary>
        [Serializable]
        public class GlobalActivityViews : ISearchableListSource
        {
            #region Global List Views

            /// <summary>
            /// Element order used by both GetActivityView(ElementHandle) and Query; views[0] is the
            /// leading entry.
            /// </summary>
            internal Types.GlobalActivityView[] views;
            /// <summary>
            /// Returned unchanged through ISearchableListSource.Sections.
            /// </summary>
            internal IReadOnlyList<IListSection> sourceSections;
            /// <summary>
            /// Scratch list refilled by each Query. Afterwards it holds 0 followed by the matching
            /// view indices in ascending order.
            /// </summary>
            internal List<int> visibleElementIdxs;
            /// <summary>
            /// The one result object that Query updates in place and returns every time.
            /// </summary>
            internal QueryListVisibleSection listVisibleSection;
            /// <summary>
            /// Indexed by activity id; the last slot serves the no-id case in
            /// GetActivityView(FSharpValueOption&lt;int&gt;).
            /// </summary>
            internal Types.GlobalActivityView[] lookupById;

            #endregion

            #region API

            /// <summary>
            /// Only sectionIdx 0 is accepted, and elementIdx must lie in 0..views.Length-1. With 5
            /// views, elementIdx 4 returns views[4], while 5 or -1 throws ArgumentException naming
            /// handle.
            /// </summary>
            public Types.GlobalActivityView GetActivityView(ElementHandle handle)
            {
                if (handle.sectionIdx == 0)
                {
                    if (handle.elementIdx >= 0)
                    {
                        if (handle.elementIdx < views.Length)
                        {
                            return views[handle.elementIdx];
                        }
                    }
                }
                throw new ArgumentException("out of range", nameof(handle));
            }

            /// <summary>
            /// ValueNone reads the last slot, so lookupById must be non-empty. A Some id outside
            /// the array throws IndexOutOfRangeException.
            /// </summary>
            public Types.GlobalActivityView GetActivityView(FSharpValueOption<int> id)
            {
                if (id.Tag == FSharpValueOption<int>.Tags.ValueNone)
                {
                    return lookupById[lookupById.Length - 1];
                }
                else
                {
                    return lookupById[id.Item];
                }
            }

            /// <summary>
            /// Builds a section-0 handle without any range check: ValueNone gives ElementHandle(0,
            /// 0) and id n gives ElementHandle(0, n + 1). For example, id 3 yields ElementHandle(0,
            /// 4).
            /// </summary>
            public ElementHandle GetActivityElementHandle(FSharpValueOption<int> id)
            {
                if (id.Tag == FSharpValueOption<int>.Tags.ValueNone)
                {
                    return new ElementHandle(0, 0);
                }
                else
                {
                    return new ElementHandle(0, 1 + id.Item);
                }
            }

            #endregion

            #region Global Queries

            /// <summary>
            /// Exposes the section list supplied at setup, while Query always reports a single
            /// visible section.
            /// </summary>
            IReadOnlyList<IListSection> ISearchableListSource.Sections => this.sourceSections;

            /// <summary>
            /// Matches each view whose code or name contains searchText, case-insensitively under
            /// the current culture. An empty searchText matches every view, since every string
            /// contains the empty string. A null searchText makes Contains throw
            /// ArgumentNullException. views must have at least one entry because views[0] is read
            /// unconditionally.
            /// </summary>
            IReadOnlyList<IListVisibleSection> ISearchableListSource.Query(string searchText)
            {
                var sw = Stopwatch.StartNew();
                {
                    // Cleared first so indices from the previous search never leak into this
                    // result.
                    this.visibleElementIdxs.Clear();
                    var firstView = this.views[0];
                    // The leading entry is tested separately because it is shown regardless. This
                    // flag only records that it failed to match (true), meaning it is present
                    // merely as a placeholder.
                    var isFirstElementPhantom = !(firstView.code.Contains(searchText, StringComparison.CurrentCultureIgnoreCase) || firstView.name.Contains(searchText, StringComparison.CurrentCultureIgnoreCase));
                    // Added regardless of the match, so every result begins with index 0.
                    this.visibleElementIdxs.Add(0);
                    {
                        // Appending in increasing viewIdx keeps the list sorted without a separate
                        // sort. With views 0..4 and matches at 2 and 4, the list becomes [0, 2,
                        // 4].
                        for (var viewIdx = 1; viewIdx < this.views.Length; viewIdx++)
                        {
                            var view = this.views[viewIdx];
                            var isViewShown =
                                view.code.Contains(searchText, StringComparison.CurrentCultureIgnoreCase) ||
                                view.name.Contains(searchText, StringComparison.CurrentCultureIgnoreCase)
                                ;
                            if (isViewShown)
                            {
                                this.visibleElementIdxs.Add(viewIdx);
                            }
                        }
                    }
                    sw.Stop();
                    // Mutates the shared object, so any array returned by an earlier call now
                    // shows this flag too.
                    this.listVisibleSection.isFirstElementPhantom = isFirstElementPhantom;
                    // Only the one-element array is new on each call; the section inside it is
                    // always the same instance.
                    return new IListVisibleSection[] { this.listVisibleSection };
                }
            }

            #endregion
        }
        #endregion

        #region TimeColorer

        /// <summary>
        /// Colours and labels dates by month. A date maps to month index 12 * (dt.Year - startYear)
        /// + dt.Month - 1, so January of startYear is 0 and March of the following year is 12 + 3 -
        /// 1 = 14. monthColors and monthLabels are indexed by that number.
        /// </summary>
        [Serializable]
        public class TimeColorer
        {
            #region Visibiliity

            /// <summary>
            /// Year whose January is month index 0.
            /// </summary>
            internal int startYear;
            /// <summary>
            /// One colour per month index from startYear onward. Its length decides which indices
            /// count as covered in both GetColor and GetLabel.
            /// </summary>
            internal Color[] monthColors;
            /// <summary>
            /// Labels indexed like monthColors; GetLabel needs at least as many entries here as
            /// monthColors has.
            /// </summary>
            internal string[] monthLabels;
            internal TimeRangeView[] yearViews;

            #endregion

            #region API

            /// <summary>
            /// Months before startYear give a negative index, and months past the end of
            /// monthColors give one beyond its length. Both fall back to Helpers.Colors.gray
            /// instead of throwing.
            /// </summary>
            public Color GetColor(DateTime dt) =>
                (12 * (dt.Year - startYear) + dt.Month - 1) switch
                {
                    var monthIdx when monthIdx >= 0 && monthIdx < this.monthColors.Length => this.monthColors[monthIdx],
                    _ => Helpers.Colors.gray
                };

            /// <summary>
            /// The covered range is checked against monthColors, not monthLabels. Uncovered months
            /// get the full month name and four-digit year, formatted under the current culture.
            /// </summary>
            public string GetLabel(DateTime dt) =>
                (12 * (dt.Year - startYear) + dt.Month - 1) switch
                {
                    var monthIdx when monthIdx >= 0 && monthIdx < this.monthColors.Length => this.monthLabels[monthIdx],
                    _ => dt.ToString("MMMM yyyy")
                };

            /// <summary>
            /// Returns the stored array itself, not a copy made here.
            /// </summary>
            public TimeRangeView[] YearViews => this.yearViews;

            #endregion
        }

        /// <summary>
        /// Record with get-only properties pairing a start and finish colour with a year string.
        /// Ordering compares startColor, then finishColor, then year ordinally. Equality and
        /// hashing use the same three fields.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class TimeRangeView : IEquatable<TimeRangeView>, IStructuralEquatable, IComparable<TimeRangeView>, IComparable, IStructuralComparable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color startColorField;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color finishColorField;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string yearField;

            #region Query Views

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public Color startColor => this.startColorField;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Color finishColor => this.finishColorField;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public string year => this.yearField;

            #endregion

            #region Construction

            /// <summary>
            /// Stores the values as given. year is not checked and may be null; the comparison,
            /// equality and hashing code all handle a null year.
            /// </summary>
            public TimeRangeView(Color startColor, Color finishColor, string year)
            {
                this.startColorField = startColor;
                this.finishColorField = finishColor;
                this.yearField = year;
            }

            #endregion

            #region Behavior

            /// <summary>
            /// Renders with the FSharp.Core %+A structured formatter.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimeRangeView, string>>(new PrintfFormat<FSharpFunc<TimeRangeView, string>, Unit, string, string, TimeRangeView>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Null sorts before any instance, and two nulls are equal. Otherwise the first
            /// non-zero result wins: startColor, then finishColor through the FSharp.Core generic
            /// comparer, then year. With equal colours, years "A" and "B" give a negative result.
            /// </summary>
            public int CompareTo(TimeRangeView obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        var comparer = LanguagePrimitives.GenericComparer;
                        var num = this.startColorField.CompareTo((object)obj.startColorField, comparer);
                        if (num != 0)
                        {
                            return num;
                        }
                        num = this.finishColorField.CompareTo((object)obj.finishColorField, comparer);
                        if (num != 0)
                        {
                            return num;
                        }
                        // Ordinal comparison, so the result does not depend on the current
                        // culture, and a null year sorts before any non-null one.
                        return string.CompareOrdinal(this.yearField, obj.yearField);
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
            /// Casts before comparing, so an argument of another type throws InvalidCastException,
            /// while null falls through to the null rules.
            /// </summary>
            public int CompareTo(object obj)
            {
                var tmp = (TimeRangeView)obj;
                return CompareTo(tmp);
            }
            /// <summary>
            /// Same ordering as the typed CompareTo, except the colours go through the caller's
            /// comparer. The year is still compared ordinally whatever comp is.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var tmp = (TimeRangeView)obj;
                if (this != null)
                {
                    if (tmp != null)
                    {
                        var n = this.startColorField.CompareTo((object)tmp.startColorField, comp);
                        if (n != 0)
                        {
                            return n;
                        }
                        n = this.finishColorField.CompareTo((object)tmp.finishColorField, comp);
                        if (n != 0)
                        {
                            return n;
                        }
                        return string.CompareOrdinal(this.yearField, tmp.yearField);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (tmp != null)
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
            /// Folds year, then finishColor, then startColor with the same shift-and-add step used
            /// by the other records; a null year contributes 0. The year uses the string's own
            /// hash, which agrees with the ordinal string.Equals used for equality.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                {
                    if (this != null)
                    {
                        var h0 = 0;
                        h0 = -1640531527 + ((this.yearField?.GetHashCode() ?? 0) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + (this.finishColorField.GetHashCode(comp) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + (this.startColorField.GetHashCode(comp) + ((h0 << 6) + (h0 >> 2)));
                        return h0;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Colours are compared through the supplied comparer and the year with ordinal
            /// string.Equals. Null or another type is unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    var tmp = obj as TimeRangeView;
                    if (tmp != null)
                    {
                        if (this.startColorField.Equals((object)tmp.startColorField, comp))
                        {
                            if (this.finishColorField.Equals((object)tmp.finishColorField, comp))
                            {
                                return string.Equals(this.yearField, tmp.yearField);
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
            /// Uses the colours' own Equals without a comparer and stops at the first mismatch.
            /// </summary>
            public bool Equals(TimeRangeView obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.startColorField.Equals(obj.startColorField))
                        {
                            if (this.finishColorField.Equals(obj.finishColorField))
                            {
                                return string.Equals(this.yearField, obj.yearField);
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
            /// Null and other types give false; otherwise this defers to the typed Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var tmp = obj as TimeRangeView;
                if (tmp != null)
                {
                    return Equals(tmp);
                }
                else
                {
                    return false;
                }
            }

            #endregion
        }

        #endregion

        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class AnnotationState : IEquatable<AnnotationState>, IStructuralEquatable
        {
            #region Visibility

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool showField;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Guid setIdField;
            /// <summary>
            /// Kept by reference, so changes to the array elsewhere show up through pages.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AnnotationPage[] pagesField;
            /// <summary>
            /// Index into pages for the selected page; nothing here checks it against pages.Length.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int selectedPageIdxField;
            /// <summary>
            /// Int-keyed page indices, stored by reference so later updates to the dictionary show
            /// through this record.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Dictionary<int, int> cachedSelectedPageByTimelineNodeField;

            #endregion

            #region Behavior

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool show => this.showField;
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Guid setId => this.setIdField;
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public AnnotationPage[] pages => this.pagesField;
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public int selectedPageIdx => this.selectedPageIdxField;
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public Dictionary<int, int> cachedSelectedPageByTimelineNode => this.cachedSelectedPageByTimelineNodeField;

            /// <summary>
            /// Stores every argument as given and keeps references to the pages array and the
            /// dictionary rather than copying them.
            /// </summary>
            public AnnotationState(bool show, Guid setId, AnnotationPage[] pages, int selectedPageIdx, Dictionary<int, int> cachedSelectedPageByTimelineNode)
            {
                this.showField = show;
                this.setIdField = setId;
                this.pagesField = pages;
                this.selectedPageIdxField = selectedPageIdx;
                this.cachedSelectedPageByTimelineNodeField = cachedSelectedPageByTimelineNode;
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AnnotationState, string>>(new PrintfFormat<FSharpFunc<AnnotationState, string>, Unit, string, string, AnnotationState>("%+A")).Invoke(this);
            }

            #endregion

            /// <summary>
            /// Folds the five fields in reverse declaration order: the dictionary, selectedPageIdx,
            /// pages, setId, then show as 1 or 0. Each step is h = K + (value + (h &lt;&lt; 6) + (h
            /// &gt;&gt; 2)), starting from 0, so changing a field or the order of these lines
            /// changes the result.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                {
                    if (this != null)
                    {
                        var h0 = 0;
                        h0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Dictionary<int, int>>(comp, this.cachedSelectedPageByTimelineNodeField) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + (this.selectedPageIdxField + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AnnotationPage[]>(comp, this.pagesField) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, this.setIdField) + ((h0 << 6) + (h0 >> 2)));
                        h0 = -1640531527 + ((this.showField ? 1 : 0) + ((h0 << 6) + (h0 >> 2)));
                        return h0;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Delegates with the FSharp.Core generic equality comparer, matching GetHashCode(comp)
            /// for that comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
        }
    }
}
