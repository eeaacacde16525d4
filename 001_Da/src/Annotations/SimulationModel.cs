/*
 * Defines the immutable records behind a schedule's simulation view, plus helpers that place
 * annotations on network views. ActivityFindState and SimulationSettings compare, hash and test
 * equality field by field. SimulationModel gathers the schedule, its partitioned data, caches and
 * per-view states into one record, and it answers vertex hover queries by passing itself to
 * VertexHoverData.forNode. The TimelineNodeDetailsModule helpers build list sources, node caption
 * annotations and edge label positions only from the arguments they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Collections.Extensions;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Da.Shared;
using static Trees;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
namespace Da
{
    using static global::Da.Types;
    using static global::Da.Calendars;
    using static global::Da.DelayCalculation;
    using static global::Da.Report;
    using static global::SchedulingEngine;

    /// <summary>
    /// Contains types and functions used for the annotations of elements in network and Gantt chart views, etc.
    ///
    /// Annotations are text labels, icons, or two-dimensional shapes which can be attached to elements of different views.
    /// </summary>
    public static partial class Annotations
    {
        public sealed partial class ActivityFindState : IEquatable<ActivityFindState>, IStructuralEquatable, IComparable<ActivityFindState>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Orders two find states by isActive first, then openFindSearchAutomatically, and only
            /// if both match by activity. bool.CompareTo puts false before true, so an inactive
            /// state sorts before an active one whatever its activity. A non-null state sorts after
            /// null (1), null sorts before a non-null obj (-1), and two nulls are equal (0).
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                // The cast throws InvalidCastException when obj is a non-null object of another
                // type; a null obj passes through to the null checks below.
                ActivityFindState another = (ActivityFindState)obj;
                if (this != null)
                {
                    if ((ActivityFindState)obj != null)
                    {
                        // Returns as soon as a flag differs, so activity is compared only when
                        // both flags match.
                        int num = this.isActive.CompareTo(another.isActive);
                        if (num < 0)
                        {
                            return num;
                        }
                        if (0 < num)
                        {
                            return num;
                        }
                        int num2 = this.openFindSearchAutomatically.CompareTo(another.openFindSearchAutomatically);
                        if (num2 < 0)
                        {
                            return num2;
                        }
                        if (0 < num2)
                        {
                            return num2;
                        }
                        // activity is a value option, and its ordering uses the comparer passed by
                        // the caller instead of a default one.
                        return this.activity.CompareTo((object)((ActivityFindState)obj).activity, comp);
                    }
                    return 1;
                }
                if ((ActivityFindState)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            
            /// <summary>
            /// Mixes the same three fields that Equals compares, so equal states hash alike. Each
            /// step computes num = -1640531527 + (fieldHash + (num &lt;&lt; 6) + (num &gt;&gt; 2)),
            /// starting from num = 0 and folding in activity, then openFindSearchAutomatically,
            /// then isActive. Each flag adds 1 for true and 0 for false. Changing the field order
            /// changes every hash value.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    int num2 = -1640531527;
                    FSharpValueOption<ActivityToFind> fsharpValueOption = this.activity;
                    // With num still 0, the shift terms vanish, so after this step num is the
                    // constant plus the activity hash.
                    num = num2 + (fsharpValueOption.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.openFindSearchAutomatically ? 1 : 0) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this.isActive ? 1 : 0) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            
            /// <summary>
            /// Hashes through F#'s generic equality comparer, so the contents of activity count,
            /// not its reference.
            /// </summary>
            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            
            /// <summary>
            /// Returns false when obj is null or another type. Otherwise it checks the two flags
            /// and then compares activity with the supplied comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    ActivityFindState activityFindState;
                    if ((activityFindState = (obj as ActivityFindState)) != null)
                    {
                        if (this.isActive == activityFindState.isActive)
                        {
                            if (this.openFindSearchAutomatically == activityFindState.openFindSearchAutomatically)
                            {
                                FSharpValueOption<ActivityToFind> fsharpValueOption = this.activity;
                                return fsharpValueOption.Equals((object)activityFindState.activity, comp);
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
                return obj == null;
            }
            
            /// <summary>
            /// Typed equality without a comparer. The flags must match exactly, and activity is
            /// compared with F#'s equivalence-relation generic equality.
            /// </summary>
            public bool Equals(ActivityFindState obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this.isActive == obj.isActive)
                        {
                            if (this.openFindSearchAutomatically == obj.openFindSearchAutomatically)
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<ActivityToFind>>(this.activity, obj.activity);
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
                return obj == null;
            }
            
            /// <summary>
            /// Routes through the typed Equals; null or any other type gives false without
            /// throwing.
            /// </summary>
            public override bool Equals(object obj)
            {
                ActivityFindState activityFindState;
                if ((activityFindState = (obj as ActivityFindState)) != null)
                {
                    return this.Equals(activityFindState);
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Immutable record of four values: a backward-pass target, an element handle, a
        /// near-critical editing flag and a day count. All four take part in equality, hashing and
        /// ordering.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulationSettings : IEquatable<SimulationSettings>, IStructuralEquatable, IComparable<SimulationSettings>, IComparable, IStructuralComparable
        {
            internal readonly BackwardPassTarget _target;
            
            internal readonly Da.Shared.ElementHandle _targetHandle;
            
            internal readonly bool _isEditingNearCritical;
            
            internal readonly double _nearCriticalMaxDays;
            
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public BackwardPassTarget target
            {
                get
                {
                    return this._target;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public Da.Shared.ElementHandle targetHandle
            {
                get
                {
                    return this._targetHandle;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public bool isEditingNearCritical
            {
                get
                {
                    return this._isEditingNearCritical;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public double nearCriticalMaxDays
            {
                get
                {
                    return this._nearCriticalMaxDays;
                }
            }
            
            /// <summary>
            /// Stores the arguments unchanged with no checks, so nearCriticalMaxDays can be
            /// negative, infinite or NaN.
            /// </summary>
            public SimulationSettings(BackwardPassTarget target, Da.Shared.ElementHandle targetHandle, bool isEditingNearCritical, double nearCriticalMaxDays)
            {
                this._target = target;
                this._targetHandle = targetHandle;
                this._isEditingNearCritical = isEditingNearCritical;
                this._nearCriticalMaxDays = nearCriticalMaxDays;
            }
            
            /// <summary>
            /// Formats with F#'s "%+A" structured printing, which lists each field by name.
            /// </summary>
            public override string ToString()
            {
                return PrintFormatToString<FSharpFunc<SimulationSettings, string>>(new PrintfFormat<FSharpFunc<SimulationSettings, string>, Unit, string, string, SimulationSettings>("%+A")).Invoke(this);
            }
            
            /// <summary>
            /// Compares target with F#'s generic comparer first. A negative result returns at once.
            /// A zero or positive result goes, with both records, to
            /// compareSimulationSettingsFromTargetHandleIfTied, which produces the final answer in
            /// those cases. Null handling matches the other overloads: non-null beats null, and two
            /// nulls are equal.
            /// </summary>
            public int CompareTo(SimulationSettings obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int num = this._target.CompareTo((object)obj._target, LanguagePrimitives.GenericComparer);
                        if (num < 0)
                        {
                            return num;
                        }
                        else
                        {
                            return global::Da.Annotations.compareSimulationSettingsFromTargetHandleIfTied(this, obj, num, null);
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }
                if (obj != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            
            /// <summary>
            /// Casts and delegates. A null obj reaches the typed overload and yields 1; a non-null
            /// object of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((SimulationSettings)obj);
            }
            
            /// <summary>
            /// After the null cases, the whole field comparison is handed to
            /// compareSimulationSettingsWithComparer together with the caller's comparer.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                SimulationSettings another = (SimulationSettings)obj;
                if (this != null)
                {
                    if ((SimulationSettings)obj != null)
                    {
                        return global::Da.Annotations.compareSimulationSettingsWithComparer(comp, this, another, null);
                    }
                    else
                    {
                        return 1;
                    }
                }
                if ((SimulationSettings)obj != null)
                {
                    return -1;
                }
                return 0;
            }
            
            /// <summary>
            /// Uses the same mixing step as ActivityFindState but folds the fields in reverse
            /// declaration order: nearCriticalMaxDays, the flag, targetHandle, then target, so
            /// target is mixed in last. Any change to the set of fields compared in Equals must be
            /// mirrored here so that equal records keep equal hashes.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // The double is hashed through the supplied comparer instead of
                    // double.GetHashCode, so the comparer controls how the day count hashes.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this._nearCriticalMaxDays) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + ((this._isEditingNearCritical ? 1 : 0) + ((num << 6) + (num >> 2)));
                    int num2 = -1640531527;
                    Da.Shared.ElementHandle elementHandle = this._targetHandle;
                    num = num2 + (elementHandle.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (this._target.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    return num;
                }
                return 0;
            }
            
            public override int GetHashCode()
            {
                return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            
            /// <summary>
            /// Checks target and targetHandle with the supplied comparer, then the flag, then the
            /// day count. The day count uses ==, so under this overload two records whose
            /// nearCriticalMaxDays are both NaN compare unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this != null)
                {
                    SimulationSettings simulationSettings;
                    if ((simulationSettings = (obj as SimulationSettings)) != null)
                    {
                        if (this._target.Equals((object)simulationSettings._target, comp))
                        {
                            Da.Shared.ElementHandle elementHandle = this._targetHandle;
                            if (elementHandle.Equals((object)simulationSettings._targetHandle, comp))
                            {
                                if (this._isEditingNearCritical == simulationSettings._isEditingNearCritical)
                                {
                                    return this._nearCriticalMaxDays == simulationSettings._nearCriticalMaxDays;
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
                return obj == null;
            }
            
            /// <summary>
            /// Typed equality: target and targetHandle use their own Equals without a comparer, the
            /// flag must match, and the day count is then tested with explicit NaN handling.
            /// </summary>
            public bool Equals(SimulationSettings obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (this._target.Equals(obj._target))
                        {
                            Da.Shared.ElementHandle elementHandle = this._targetHandle;
                            if (elementHandle.Equals(obj._targetHandle))
                            {
                                if (this._isEditingNearCritical == obj._isEditingNearCritical)
                                {
                                    double num = this._nearCriticalMaxDays;
                                    double num2 = obj._nearCriticalMaxDays;
                                    // Equal numbers, including 0.0 against -0.0, return true here.
                                    if (num == num2)
                                    {
                                        return true;
                                    }
                                    // num != num holds only for NaN. NaN against NaN returns true,
                                    // while NaN against 3.0 returns false.
                                    if (num != num)
                                    {
                                        return num2 != num2;
                                    }
                                    return false;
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
                return obj == null;
            }
            
            /// <summary>
            /// Routes through the typed Equals; null or any other type gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                SimulationSettings simulationSettings;
                if ((simulationSettings = (obj as SimulationSettings)) != null)
                {
                    return this.Equals(simulationSettings);
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Eleven-field immutable record for one simulation. ReferenceEquality makes two models
        /// equal only when they are the same instance, even if every field matches, so a model must
        /// not be expected to match an equal-looking copy in a dictionary or comparison.
        /// </summary>
        [Serializable]
        [ReferenceEquality]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class SimulationModel : IVertexHoverDataLookup
        {
            internal readonly string _name;
            
            internal readonly SimulationSettings _simulationSettings;
            
            internal readonly UnifiedSchedule<ProcessedCalendar> _unifiedSchedule;
            
            internal readonly PartitionedDataset _partitioned;
            
            internal readonly TimelineState _timelineState;
            
            internal readonly ScheduleInputsOutputsCache _scheduleCache;
            
            internal readonly ReportData _reportView;
            
            internal readonly NetworkViewState _networkView;
            
            internal readonly GanttViewState _ganttView;
            
            internal readonly ScheduleElementViews _scheduleElementViews;
            
            internal readonly ActivityFindState _activityFind;
            
            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string name
            {
                get
                {
                    return this._name;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 1)]
            public SimulationSettings simulationSettings
            {
                get
                {
                    return this._simulationSettings;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 2)]
            public UnifiedSchedule<ProcessedCalendar> unifiedSchedule
            {
                get
                {
                    return this._unifiedSchedule;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 3)]
            public PartitionedDataset partitioned
            {
                get
                {
                    return this._partitioned;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 4)]
            public TimelineState timelineState
            {
                get
                {
                    return this._timelineState;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 5)]
            public ScheduleInputsOutputsCache scheduleCache
            {
                get
                {
                    return this._scheduleCache;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 6)]
            public ReportData reportView
            {
                get
                {
                    return this._reportView;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 7)]
            public NetworkViewState networkView
            {
                get
                {
                    return this._networkView;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 8)]
            public GanttViewState ganttView
            {
                get
                {
                    return this._ganttView;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 9)]
            public ScheduleElementViews scheduleElementViews
            {
                get
                {
                    return this._scheduleElementViews;
                }
            }
            
            [CompilationMapping(SourceConstructFlags.Field, 10)]
            public ActivityFindState activityFind
            {
                get
                {
                    return this._activityFind;
                }
            }
            
            /// <summary>
            /// Stores every reference exactly as given, with no null checks; a model built from the
            /// same objects shares them with its caller.
            /// </summary>
            public SimulationModel(string name, SimulationSettings simulationSettings, UnifiedSchedule<ProcessedCalendar> unifiedSchedule, PartitionedDataset partitioned, TimelineState timelineState, ScheduleInputsOutputsCache scheduleCache, ReportData reportView, NetworkViewState networkView, GanttViewState ganttView, ScheduleElementViews scheduleElementViews, ActivityFindState activityFind)
            {
                this._name = name;
                this._simulationSettings = simulationSettings;
                this._unifiedSchedule = unifiedSchedule;
                this._partitioned = partitioned;
                this._timelineState = timelineState;
                this._scheduleCache = scheduleCache;
                this._reportView = reportView;
                this._networkView = networkView;
                this._ganttView = ganttView;
                this._scheduleElementViews = scheduleElementViews;
                this._activityFind = activityFind;
            }
            
            public override string ToString()
            {
                // Prints every field by name with "%+A", including the nested schedule and view
                // states.
                return PrintFormatToString<FSharpFunc<SimulationModel, string>>(new PrintfFormat<FSharpFunc<SimulationModel, string>, Unit, string, string, SimulationModel>("%+A")).Invoke(this);
            }
            
            /// <summary>
            /// Hover lookups made through IVertexHoverDataLookup are answered by
            /// VertexHoverData.forNode from this model's own data, with the vertex id passed on
            /// unchanged.
            /// </summary>
            Da.Shared.VertexHoverData IVertexHoverDataLookup.Query(int vertexId)
            {
                return Annotations.VertexHoverData.forNode(this, vertexId * 1);
            }
        }
        
        /// <summary>
        /// Presents a GlobalActivityViews value as a single list section that has no header item
        /// and whose elements are its views list.
        /// </summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class GlobalActivityViewsSection : IListSection
        {
            /// <summary>
            /// This public field is not set by any constructor shown; reading Elements before it is
            /// assigned throws NullReferenceException.
            /// </summary>
            public GlobalActivityViews activityViews;
            
            object IListSection.SectionItem
            {
                get
                {
                    // Always null, meaning the section carries no item of its own above its
                    // elements.
                    return null;
                }
            }
            
            IList IListSection.Elements
            {
                get
                {
                    // Hands out the views list itself rather than a copy, so changes to that list
                    // show through this section.
                    return this.activityViews.views;
                }
            }
        }
        
        [RequireQualifiedAccess]
        [CompilationMapping(SourceConstructFlags.Module)]
        public static partial class TimelineNodeDetailsModule
        {
            /// <summary>
            /// Returns the emptyNodeDetails value held in Da.StartupCode.Annotations, typed as the
            /// interface.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static ITimelineNodeDetails defaultValue
            {
                get
                {
                    return global::Da.StartupCode.Annotations.emptyNodeDetails;
                }
            }
            
            /// <summary>
            /// Returns the emptyTimelineNodeDetails value held in Da.StartupCode.Annotations, as
            /// the concrete TimelineNodeDetails type.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Value)]
            public static TimelineNodeDetails empty
            {
                get
                {
                    return global::Da.StartupCode.Annotations.emptyTimelineNodeDetails;
                }
            }
            
            /// <summary>
            /// Wraps the array in a SingleSectionListSource tagged with id; the array itself is
            /// passed through, not copied.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal static IListSource getFlatListSource<a>(Guid id, a[] elements)
            {
                return new global::Da.Annotations.TimelineNodeDetailsModule.SingleSectionListSource<a>(id, elements);
            }
            
            /// <summary>
            /// Builds exactly one Node-type annotation at position. It holds one subannotation
            /// carrying the view's code and name with the Calendar icon, and that subannotation
            /// holds one item pairing label with a Contribution measurement of contribution.
            /// </summary>
            internal static GeometryAnnotation[] captionAnnotForVertex(GlobalActivityView globalActivityView, Point position, string label, int contribution)
            {
                GeometrySubannotationItem geometrySubannotationItem = new GeometrySubannotationItem(label, GeometrySubannotationMeasurement.NewContribution(contribution));
                string code = globalActivityView.code;
                string name = globalActivityView.name;
                GeometrySubannotationItem[] subannotations = new GeometrySubannotationItem[1] { geometrySubannotationItem };
                GeometrySubannotation item = new GeometrySubannotation(code, name, GeometrySubannotationIcon.Calendar, subannotations);
                GeometryAnnotation[] array = new GeometryAnnotation[1];
                // A view without an id gets -1 as the annotation's element id, so the annotation
                // is still built rather than skipped.
                int orElse = global::UtilFs.ValueOption.getOrElse<int>(-1, globalActivityView.id);
                GeometrySubannotation[] subannotations2 = new GeometrySubannotation[1] { item };
                array[0] = new GeometryAnnotation(orElse, GeometryType.Node, position, subannotations2);
                return array;
            }
            
            /// <summary>
            /// Finds where an edge label should sit. A straight edge gets the midpoint between its
            /// two centres. A bent edge, drawn as two segments through edge.midpoint, gets the
            /// point halfway along the total length of those two segments.
            /// </summary>
            internal static Point getEdgePosition(EdgeStaticData edge)
            {
                Point center = edge.center1;
                Point center2 = edge.center2;
                if (edge.useMidpoint)
                {
                    Point midpoint = edge.midpoint;
                    global::System.Windows.Vector v = center - midpoint;
                    global::System.Windows.Vector v2 = center2 - midpoint;
                    double length = v.Length;
                    double length2 = v2.Length;
                    // num is half the length of the two-segment path. The halfway point always
                    // lies on the longer segment, since num minus the shorter length is never
                    // negative.
                    double num = 0.5 * (length + length2);
                    // Example: centre1 (0,0), centre2 (10,0), midpoint (0,5) give lengths 5 and
                    // about 11.18, so num is about 8.09. The else branch returns the point about
                    // 3.09 from midpoint toward centre2.
                    if (length >= length2)
                    {
                        v.Normalize();
                        // Steps (num - length2) from midpoint back toward centre1, which is the
                        // same point as walking num from centre2.
                        return midpoint + (num - length2) * v;
                    }
                    else
                    {
                        v2.Normalize();
                        return midpoint + (num - length) * v2;
                    }
                }
                // Example: centres (0,0) and (10,0) give (5,0).
                return center + 0.5 * (center2 - center);
            }
            
            /// <summary>
            /// Calls addToGroupBox with the geometry lookup, the grouper, the network and the
            /// fragnet flag, and wraps what it returns as an F# function from an int to unit. The
            /// returned function therefore works on the same dictionaries the caller passes in
            /// here.
            /// </summary>
            internal static FSharpFunc<int, Unit> getHoverDataForEdge(Dictionary<int, RelationshipGeometry> relationshipGeometryLookup, MultiValueDictionary<(GeometryType, FSharpValueOption<int>), (UnifiedRel, int, bool)> relGrouper, UnifiedNetwork network, bool isFragnetEdge)
            {
                return FuncConvert.FromFunc(global::Da.Annotations.TimelineNodeDetailsModule.addToGroupBox(relationshipGeometryLookup, relGrouper, network, isFragnetEdge));
            }
        }
    }
}
