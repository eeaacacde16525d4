/*
 * Defines immutable view-state records for the annotation, network diagram, Gantt, timeline-detail
 * and activity-constraint views. Each record keeps its fields in internal members and exposes them
 * through read-only lower-case properties. Each record has two equality paths. The typed Equals
 * uses F# equivalence-relation equality on nested values. The IStructuralEquatable overloads pass
 * a caller's comparer down to every field. GetHashCode folds field hashes from the last field back
 * to the first with one shift-and-add mix, the parameterless overrides delegate to the
 * comparer-aware versions, and ToString goes through the F# structured printer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Da.Shared;
using UtilFs.Collections;

namespace Da
{
    public static partial class Annotations
    {
        #region AnnotationState

        public sealed partial class AnnotationState : IEquatable<AnnotationState>, IStructuralEquatable
        {
            /// <summary>
            /// Comparer-aware equality used by F# generic equality and structural collections. bqh
            /// and bqk are compared with ==, and bqi, bqj and bql go through the supplied comparer.
            /// The &amp;&amp; chain stops at the first mismatch, so a different type ends the check
            /// before any field is read.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                    return obj is AnnotationState other
                        && showField == other.showField
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, setIdField, other.setIdField)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, pagesField, other.pagesField)
                        && selectedPageIdxField == other.selectedPageIdxField
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, cachedSelectedPageByTimelineNodeField, other.cachedSelectedPageByTimelineNodeField);

                return null == obj;
            }

            /// <summary>
            /// Typed equality with F# equivalence-relation semantics for bqj and bql, under which a
            /// floating NaN nested inside them counts as equal to itself. A null argument yields
            /// false.
            /// </summary>
            public bool Equals(AnnotationState obj)
            {
                if (this != null)
                    return null != (object)obj 
                        && showField == obj.showField 
                        && setIdField == obj.setIdField
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(pagesField, obj.pagesField)
                        && selectedPageIdxField == obj.selectedPageIdxField 
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(cachedSelectedPageByTimelineNodeField, obj.cachedSelectedPageByTimelineNodeField);

                return null == (object)obj;
            }

            /// <summary>
            /// A non-AnnotationState argument becomes null through the as-cast, so the typed
            /// overload returns false rather than throwing.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as AnnotationState);
        }

        #endregion

        #region NetworkViewState

        /// <summary>
        /// Record behind the network diagram: legend and display modes, near-critical highlighting
        /// settings, annotation state, render inputs and three label collections. The
        /// CompilationMapping indices 0 to 10 on the properties fix the record field order that F#
        /// reflection and the %+A printer follow.
        /// </summary>
        [Serializable] 
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class NetworkViewState : IEquatable<NetworkViewState>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool _isLegendPaneExpanded;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ColorsMode _colorsMode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal LabelsMode _labelsMode;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal bool _showNearCritical;

            /// <summary>
            /// The constructor accepts any pair of threshold values, so keeping
            /// _nearCriticalThreshold at or below _nearCriticalThresholdMax is up to the code that
            /// builds the record.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _nearCriticalThreshold;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal int _nearCriticalThresholdMax;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AnnotationState _annotations;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal NetworkRenderInputs _renderInputs;

            /// <summary>
            /// Compared and hashed through F# generic equality, so how this field takes part in
            /// equality depends on how TypedIndexArray defines Equals and GetHashCode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<string> _singleActCodeAndNameLabels;

            /// <summary>
            /// Both caches are Dictionary instances, which F# generic equality and hashing treat by
            /// reference. Two states holding separate dictionaries with identical entries compare
            /// unequal. Adding entries to a shared dictionary changes neither equality nor hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Dictionary<ValueTuple<int, int>, string> _chainCodeOnlyLabelCache;

            /// <summary>
            /// Keyed by a three-int tuple, where the other cache uses a two-int tuple. Only the
            /// dictionary reference matters for this record's equality, not the keys.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Dictionary<ValueTuple<int, int, int>, string> _chainCodeAndNameLabelCache;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public bool isLegendPaneExpanded => _isLegendPaneExpanded;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public ColorsMode colorsMode => _colorsMode;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public LabelsMode labelsMode => _labelsMode;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public bool showNearCritical => _showNearCritical;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public int nearCriticalThreshold => _nearCriticalThreshold;

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public int nearCriticalThresholdMax => _nearCriticalThresholdMax;

            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public AnnotationState annotations => _annotations;

            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public NetworkRenderInputs renderInputs => _renderInputs;

            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public TypedIndexArray<string> singleActCodeAndNameLabels => _singleActCodeAndNameLabels;

            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public Dictionary<ValueTuple<int, int>, string> chainCodeOnlyLabelCache => _chainCodeOnlyLabelCache;

            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public Dictionary<ValueTuple<int, int, int>, string> chainCodeAndNameLabelCache => _chainCodeAndNameLabelCache;

            /// <summary>
            /// Stores every argument as given, with no copying or checks. The caches and label
            /// array stay shared with the caller, and later mutations through either reference are
            /// visible here.
            /// </summary>
            public NetworkViewState(bool isLegendPaneExpanded, ColorsMode colorsMode, LabelsMode labelsMode, 
                bool showNearCritical, int nearCriticalThreshold, int nearCriticalThresholdMax, AnnotationState annotations, NetworkRenderInputs renderInputs, 
                TypedIndexArray<string> singleActCodeAndNameLabels, Dictionary<ValueTuple<int, int>, string> chainCodeOnlyLabelCache, Dictionary<ValueTuple<int, int, int>, string> chainCodeAndNameLabelCache)
            {
                _isLegendPaneExpanded = isLegendPaneExpanded; _colorsMode = colorsMode; _labelsMode = labelsMode; 
                _showNearCritical = showNearCritical; _nearCriticalThreshold = nearCriticalThreshold; _nearCriticalThresholdMax = nearCriticalThresholdMax; _annotations = annotations; _renderInputs = renderInputs; 
                _singleActCodeAndNameLabels = singleActCodeAndNameLabels; _chainCodeOnlyLabelCache = chainCodeOnlyLabelCache; _chainCodeAndNameLabelCache = chainCodeAndNameLabelCache;
            }

            /// <summary>
            /// Builds a new F# format object on every call and prints the record with the %+A
            /// structured formatter, which also walks nested records and collections.
            /// </summary>
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NetworkViewState, string>>(
                new PrintfFormat<FSharpFunc<NetworkViewState, string>, Unit, string, string, NetworkViewState>("%+A")).Invoke(this);

            /// <summary>
            /// Hash fold from the last field back to the first. Each step computes num =
            /// -1640531527 + (h + (num &lt;&lt; 6) + (num &gt;&gt; 2)), and int overflow wraps in
            /// the default unchecked context. A field hashed here must also be compared in both
            /// Equals overloads, or equal records could hash differently.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // num starts at 0, so the shift terms vanish here and num becomes -1640531527
                    // plus the cache's hash. For a dictionary, that hash is reference-based.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _chainCodeAndNameLabelCache) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _chainCodeOnlyLabelCache) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _singleActCodeAndNameLabels) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _renderInputs) + ((num << 6) + (num >> 2)));
                    // Called directly on the nested record so the comparer flows into
                    // AnnotationState's own structural hash.
                    num = -1640531527 + (_annotations.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (_nearCriticalThresholdMax + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (_nearCriticalThreshold + ((num << 6) + (num >> 2)));
                    // Booleans contribute 1 or 0. For example, with the flag set and a running
                    // value n, this step yields -1640531527 + 1 + (n << 6) + (n >> 2).
                    num = -1640531527 + ((_showNearCritical ? 1 : 0) + ((num << 6) + (num >> 2)));
                    // The mode values hash through their own comparer-aware GetHashCode rather
                    // than the generic helper.
                    num = -1640531527 + (_labelsMode.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (_colorsMode.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((_isLegendPaneExpanded ? 1 : 0) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            /// <summary>
            /// Delegates to the comparer overload with F#'s default generic equality comparer.
            /// Dictionary or HashSet keys built on this record therefore hash every field, the
            /// caches included.
            /// </summary>
            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Compares the cheap value fields first and the nested record and collections last.
            /// Because &amp;&amp; stops at the first mismatch, most unequal states are rejected
            /// before any cache or render input is compared.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                    return obj is NetworkViewState other
                        && _isLegendPaneExpanded == other._isLegendPaneExpanded
                        && _colorsMode.Equals(other._colorsMode, comp)
                        && _labelsMode.Equals(other._labelsMode, comp)
                        && _showNearCritical == other._showNearCritical
                        && _nearCriticalThreshold == other._nearCriticalThreshold
                        && _nearCriticalThresholdMax == other._nearCriticalThresholdMax
                        && _annotations.Equals(other._annotations, comp)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _renderInputs, other._renderInputs)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _singleActCodeAndNameLabels, other._singleActCodeAndNameLabels)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _chainCodeOnlyLabelCache, other._chainCodeOnlyLabelCache)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _chainCodeAndNameLabelCache, other._chainCodeAndNameLabelCache);

                return null == obj;
            }

            /// <summary>
            /// Typed equality used by IEquatable consumers and by the object override. Mode and
            /// annotation fields use their own typed Equals. The remaining fields go through F#
            /// equivalence-relation equality, where NaN equals NaN.
            /// </summary>
            public bool Equals(NetworkViewState obj)
            {
                if (this != null)
                    return null != (object)obj 
                        && _isLegendPaneExpanded == obj._isLegendPaneExpanded
                        && _colorsMode.Equals(obj._colorsMode)
                        && _labelsMode.Equals(obj._labelsMode)
                        && _showNearCritical == obj._showNearCritical
                        && _nearCriticalThreshold == obj._nearCriticalThreshold
                        && _nearCriticalThresholdMax == obj._nearCriticalThresholdMax
                        && _annotations.Equals(obj._annotations)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_renderInputs, obj._renderInputs)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_singleActCodeAndNameLabels, obj._singleActCodeAndNameLabels)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_chainCodeOnlyLabelCache, obj._chainCodeOnlyLabelCache)
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_chainCodeAndNameLabelCache, obj._chainCodeAndNameLabelCache);

                return null == (object)obj;
            }

            /// <summary>
            /// A null or differently typed argument becomes null after the cast and compares
            /// unequal.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as NetworkViewState);
        }

        #endregion

        #region GanttViewState

        /// <summary>
        /// Record for the Gantt view holding only its render inputs and the per-activity label
        /// array. Equality and hashing cover both fields, so replacing either value gives a state
        /// that compares unequal unless the new value is equal under F# generic equality.
        /// </summary>
        [Serializable] 
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class GanttViewState : IEquatable<GanttViewState>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal GanttRenderInputs _renderInputs;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TypedIndexArray<string> _actCodeAndNameLabels;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public GanttRenderInputs renderInputs => _renderInputs;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public TypedIndexArray<string> actCodeAndNameLabels => _actCodeAndNameLabels;

            /// <summary>
            /// Stores both references unchanged, so the label array is shared with the caller.
            /// </summary>
            public GanttViewState(GanttRenderInputs renderInputs, TypedIndexArray<string> actCodeAndNameLabels)
            {
                _renderInputs = renderInputs; _actCodeAndNameLabels = actCodeAndNameLabels;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<GanttViewState, string>>(
                new PrintfFormat<FSharpFunc<GanttViewState, string>, Unit, string, string, GanttViewState>("%+A")).Invoke(this);

            /// <summary>
            /// Two-field fold from last to first. num starts at 0, so the label step yields
            /// -1640531527 + hLabels. The render-input step then gives -1640531527 + (hInputs +
            /// (num &lt;&lt; 6) + (num &gt;&gt; 2)), and that value is returned directly instead of
            /// being assigned back to num.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) 
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _actCodeAndNameLabels) + ((num << 6) + (num >> 2)));
                    return -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _renderInputs) + ((num << 6) + (num >> 2)));
                }
                return 0;
            }

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Render inputs are compared before labels with the caller's comparer. A type mismatch
            /// or the first unequal field ends the check.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                    return obj is GanttViewState other
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _renderInputs, other._renderInputs)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _actCodeAndNameLabels, other._actCodeAndNameLabels);

                return null == obj;
            }

            /// <summary>
            /// Same field order as the comparer overload, but using equivalence-relation semantics
            /// for both fields.
            /// </summary>
            public bool Equals(GanttViewState obj)
            {
                if (this != null)
                    return null != (object)obj 
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_renderInputs, obj._renderInputs) 
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_actCodeAndNameLabels, obj._actCodeAndNameLabels);

                return null == (object)obj;
            }

            public sealed override bool Equals(object obj) => Equals(obj as GanttViewState);
        }

        #endregion

        #region TimelineNodeDetails

        /// <summary>
        /// Detail record for a timeline node: a title made of text fragments, a node type,
        /// description and line-item interfaces, callout geometry and a push-pull summary. F#
        /// generic equality compares the title array element by element. Two details with separate
        /// title arrays that match element by element are therefore equal and hash alike.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class TimelineNodeDetails : IEquatable<TimelineNodeDetails>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TextFragment[] _title;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal TimelineNodeKind _nodeType;

            /// <summary>
            /// Interface-typed fields compare through F# generic equality, which dispatches to the
            /// runtime object's own equality. The result depends on the implementing type.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ITimelineEventDescription _description;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ITimelineEventLineItems _lineItems;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal GeometryCalloutData _geometryCalloutData;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PushPullSummary _summary;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public TextFragment[] title => _title;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public TimelineNodeKind nodeType => _nodeType;

            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public ITimelineEventDescription description => _description;

            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public ITimelineEventLineItems lineItems => _lineItems;

            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public GeometryCalloutData geometryCalloutData => _geometryCalloutData;

            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public PushPullSummary summary => _summary;

            public TimelineNodeDetails(TextFragment[] title, TimelineNodeKind nodeType, ITimelineEventDescription description, ITimelineEventLineItems lineItems, GeometryCalloutData geometryCalloutData, PushPullSummary summary) 
            {
                // The title array is stored without copying. Mutating the caller's array later
                // changes this record's equality and hash.
                _title = title; _nodeType = nodeType; _description = description; _lineItems = lineItems; _geometryCalloutData = geometryCalloutData; _summary = summary;
            }

            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<TimelineNodeDetails, string>>(
                new PrintfFormat<FSharpFunc<TimelineNodeDetails, string>, Unit, string, string, TimelineNodeDetails>("%+A")).Invoke(this);

            /// <summary>
            /// Folds from _summary back to _title with the same mix as the other records. The
            /// nested callout and summary records hash through their own comparer-aware
            /// GetHashCode.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    num = -1640531527 + (_summary.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (_geometryCalloutData.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _lineItems) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _description) + ((num << 6) + (num >> 2)));
                    // The node type enters as its underlying integer. A node type whose value is
                    // 2, for instance, adds 2 before the shifted running value.
                    num = -1640531527 + ((int)_nodeType + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _title) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }

            public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Compares the title array first, element by element, then the node type by value.
            /// After that come the interface fields through the comparer, and finally the nested
            /// records with their own comparer-aware Equals.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                    return obj is TimelineNodeDetails other
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _title, other._title)
                        && _nodeType == other._nodeType
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _description, other._description)
                        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _lineItems, other._lineItems)
                        && _geometryCalloutData.Equals(other._geometryCalloutData, comp)
                        && _summary.Equals(other._summary, comp);

                return null == obj;
            }

            /// <summary>
            /// Typed path with the same field order. Title, description and line items use
            /// equivalence-relation equality, and the callout and summary use their typed Equals.
            /// </summary>
            public bool Equals(TimelineNodeDetails obj)
            {
                if (this != null)
                    return null != (object)obj 
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_title, obj._title) && _nodeType == obj._nodeType 
                        && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_description, obj._description) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_lineItems, obj._lineItems) 
                        && _geometryCalloutData.Equals(obj._geometryCalloutData) && _summary.Equals(obj._summary);

                return null == (object)obj;
            }

            /// <summary>
            /// A null or differently typed argument becomes null after the as-cast, so the typed
            /// overload returns false.
            /// </summary>
            public sealed override bool Equals(object obj) => Equals(obj as TimelineNodeDetails);
        }

        #endregion

        #region ActivityConstraintView

        [Serializable] 
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed partial class ActivityConstraintView : IEquatable<ActivityConstraintView>, IStructuralEquatable, IComparable<ActivityConstraintView>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Constraint text for an activity, paired with a Color. Both fields are fixed at
            /// construction and read through the lower-case properties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string _actConstraint;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Color _color;

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string actConstraint => _actConstraint;

            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Color color => _color;

            /// <summary>
            /// Stores both values unchanged. A null constraint string is accepted as given.
            /// </summary>
            public ActivityConstraintView(string actConstraint, Color color)
            {
                _actConstraint = actConstraint; _color = color;
            }

            /// <summary>
            /// Prints the record with the F# %+A structured formatter, building a new format object
            /// on every call.
            /// </summary>
            public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ActivityConstraintView, string>>(
                new PrintfFormat<FSharpFunc<ActivityConstraintView, string>, Unit, string, string, ActivityConstraintView>("%+A")).Invoke(this);
        }

        #endregion
    }
}
