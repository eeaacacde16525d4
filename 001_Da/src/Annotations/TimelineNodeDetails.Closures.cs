/*
 * Supplies the pieces behind a timeline node's details list. getLineItemActivityId turns an
 * element handle into an activity id, based on which line-item kind the details hold, and
 * SingleSectionListSource presents one array as a one-section list. SectionCategoryHeader is a
 * record of a category and a number, with ordinal ordering. The FSharpFunc subclasses are sort
 * keys and grouping steps: activities are ranked by summed push and pull, then by vertex position
 * and order. ActivityGrouper fills a multi-value dictionary whose groups ActivityGroupSortKey and
 * ActivityOrder then rank. The FormatStep classes chain three curried string arguments.
 */
namespace Da {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Da.Shared;
  using Microsoft.Collections.Extensions;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using static Da.Simulation;
  using static Trees;
  using static Da.Types;
  using UtilFs;
  
  public static partial class Annotations {
    public static partial class TimelineNodeDetailsModule {
      /// <summary>
      /// Returns whatever Da.StartupCode.Annotations.emptyIdSet holds. This getter makes no copy
      /// and there is no setter, so any change to the returned HashSet has to go through the set
      /// object itself.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
      internal static global::System.Collections.Generic.HashSet<int> selectedPageIds {
        get {
            return global::Da.StartupCode.Annotations.emptyIdSet;
        }
      }
      
      /// <summary>
      /// Finds the activity id for one element. It tests details.lineItems against each known list
      /// kind in turn, then casts the element to the line-item type that kind stores. Only the
      /// structure-changes kind uses handle.sectionIdx. The activities, delay and relationships
      /// kinds always read section 0, so a handle of (sectionIdx 2, elementIdx 5) on a
      /// relationships list reads Sections[0].Elements[5]. Empty line items and any kind not tested
      /// here give ValueNone. An index past the list, or an element of another type, throws instead
      /// of returning ValueNone.
      /// </summary>
      [global::Microsoft.FSharp.Core.CompilationArgumentCountsAttribute(new int[] {
            1, 
            1, 
            1})]
      public static global::Microsoft.FSharp.Core.FSharpValueOption<int> getLineItemActivityId(global::Da.Annotations.TimelineNodeDetails details, global::Da.Simulation.DiffSimulation simulation, global::Da.Shared.ElementHandle handle) {
        global::Da.Shared.ITimelineEventLineItems lineItems = details.lineItems;
        global::Da.Shared.EmptyLineItems emptyItems = lineItems as global::Da.Shared.EmptyLineItems;
        // An EmptyLineItems value gets ValueNone before any list is indexed.
        if ((object)emptyItems != null) {
            return global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
        }
        
        global::Da.Shared.StructureChangesLineItems structureChangesItems = lineItems as global::Da.Shared.StructureChangesLineItems;
        if ((object)structureChangesItems != null) {
            global::Da.Shared.StructureChangesLineItems scli = structureChangesItems;
            // Here the handle's section index picks the section, so sectionIdx must be below
            // sections.Count and elementIdx below that section's element count.
            global::System.Collections.Generic.IReadOnlyList<global::Da.Shared.IListSection> sections = scli.structureChangesListSource.Sections;
            // This is a hard cast: an element that is not an ActivityOrRelationshipLineItem throws
            // InvalidCastException rather than giving ValueNone.
            global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrRelationshipLineItem item = (global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrRelationshipLineItem) sections[handle.sectionIdx].Elements[handle.elementIdx];
            return item.activityView.id;
        }
        
        global::Da.Shared.ActivitiesListLineItems activitiesItems = lineItems as global::Da.Shared.ActivitiesListLineItems;
        if ((object)activitiesItems != null) {
            global::Da.Shared.ActivitiesListLineItems ali = activitiesItems;
            // Section 0 is read unconditionally; handle.sectionIdx has no effect for this kind.
            global::Da.Annotations.TimelineNodeDetailsModule.ActivityLineItem activityItem = (global::Da.Annotations.TimelineNodeDetailsModule.ActivityLineItem) ali.activitiesListSource.Sections[0].Elements[handle.elementIdx];
            return activityItem.activityView.id;
        }
        
        global::Da.Shared.ActivityDelayListLineItems delayItems = lineItems as global::Da.Shared.ActivityDelayListLineItems;
        if ((object)delayItems != null) {
            global::Da.Shared.ActivityDelayListLineItems adli = delayItems;
            // Same single-section lookup as the activities case, but the element must be an
            // ActivityOrDelayLineItem.
            global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrDelayLineItem delayItem = (global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrDelayLineItem) adli.activitiyDelaysListSource.Sections[0].Elements[handle.elementIdx];
            return delayItem.activityView.id;
        }
        
        global::Da.Shared.RelationshipsListLineItems relationshipsItems = lineItems as global::Da.Shared.RelationshipsListLineItems;
        if ((object)relationshipsItems != null) {
            global::Da.Shared.RelationshipsListLineItems rli = relationshipsItems;
            // The relationships kind stores the same element type as the structure-changes kind,
            // yet only its first section is consulted.
            global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrRelationshipLineItem relationshipItem = (global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrRelationshipLineItem) rli.relationshipsListSource.Sections[0].Elements[handle.elementIdx];
            return relationshipItem.activityView.id;
        }
        
        // Reached for any line-item kind not matched above, so such a kind reports no activity
        // until it gets its own branch.
        return global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
      }
      
      /// <summary>
      /// Immutable pair of a category string and a number. Equality needs both fields equal, with
      /// the category compared ordinally and case-sensitively. Ordering compares the category first
      /// with String.CompareOrdinal, then the number. For example, ("B", 1) sorts after ("A", 9)
      /// because the categories already differ, while ("A", 2) sorts before ("A", 10) on the
      /// number.
      /// </summary>
      [global::System.Serializable()]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
      public sealed class SectionCategoryHeader : global::System.IEquatable<global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader>, global::System.IComparable, global::System.Collections.IStructuralComparable {
        
        /// <summary>
        /// Backing field for category. It may be null, and Equals, CompareTo and the hash all
        /// accept a null value.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal string categoryValue;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal int numberValue;
        
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
        public string category {
          get {
            return this.categoryValue;
          }
        }
        
        [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
        public int number {
          get {
            return this.numberValue;
          }
        }
        
        /// <summary>
        /// Stores both values as given; a null category is not rejected.
        /// </summary>
        public SectionCategoryHeader(string category, int number) {
          this.categoryValue = category;
          this.numberValue = number;
        }
        
        /// <summary>
        /// Formats the record with the F# %+A structured printer, which renders the record with its
        /// field values.
        /// </summary>
        public override string ToString() {
          return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader>("%+A")).Invoke(this);
        }
        
        /// <summary>
        /// Returns a negative, zero or positive value. The category result is passed on unchanged,
        /// so its magnitude can exceed 1, while the number comparison only ever yields -1, 0 or 1.
        /// </summary>
        public int CompareTo(global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader obj) {
          if (this == null) {
              return ((object)obj) == null ? 0 : -1;
          } else {if ((object)obj != null) {
                // CompareOrdinal compares UTF-16 code units, so uppercase sorts before lowercase
                // ("Z" before "a"), and a null category sorts before any non-null one.
                int categoryOrder = String.CompareOrdinal(this.categoryValue, obj.categoryValue);
                if (categoryOrder < 0) {
                    return categoryOrder;
                } else {if (categoryOrder > 0) {
                      return categoryOrder;
                  } else {int x = this.numberValue;
                      int y = obj.numberValue;
                      if (x < y) {
                          return -1;
                    } else {
                          return x > y ? 1 : 0;
                      }}}} else {
               // Any instance ranks after a null argument, so nulls sort first.
               return 1;
           }}
        }
        
        /// <summary>
        /// The cast lets null through, which gives 1, but an object of any other type throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj) {
          return this.CompareTo((global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader)obj);
        }
        
        /// <summary>
        /// Same ordering as the typed overload after the same cast, so a non-header object throws
        /// InvalidCastException here too.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp) {
          global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader objTemp = (global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader)obj;
          if (this == null) {
              return ((object)objTemp) == null ? 0 : -1;
          } else {if ((object)objTemp != null) {
                int categoryOrder = String.CompareOrdinal(this.categoryValue, objTemp.categoryValue);
                if (categoryOrder < 0) {
                    return categoryOrder;
                } else {if (categoryOrder > 0) {
                      return categoryOrder;
                  } else {int x = this.numberValue;
                      int y = objTemp.numberValue;
                      if (x < y) {
                          return -1;
                    } else {
                          return x > y ? 1 : 0;
                      }}}} else {
               return 1;
           }}
        }
        
        /// <summary>
        /// Mixes in the number first, then the category's hash. Each step adds the value and two
        /// shifted copies of the running hash to the constant -1640531527. With number 3 the first
        /// step gives -1640531527 + (3 + 0 + 0) = -1640531524. Both fields that Equals compares
        /// feed in, and equal strings hash equally, so equal headers get equal hashes.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
          if (this == null) {
              return 0;
          } else {
              int hash = 0;
              hash = -1640531527 + (this.numberValue + ((hash << 6) + (hash >> 2)));
              string text = this.categoryValue;
              // A null category contributes 0 instead of throwing.
              int textHash = text == null ? 0 : ((object)text).GetHashCode();
              hash = -1640531527 + (textHash + ((hash << 6) + (hash >> 2)));
              return hash;
          }
        }
        
        /// <summary>
        /// Routes through the comparer overload, so both GetHashCode forms return the same value.
        /// </summary>
        public sealed override int GetHashCode() {
          return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        
        /// <summary>
        /// Anything that is not a SectionCategoryHeader, null included, compares unequal; otherwise
        /// both fields must match.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
          if (this == null) {
              return ((object)obj) == null;
          } else {global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader y;
              global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader other = obj as global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader;
              if ((object)other != null) {
                  y = other ;
                  return (global::System.String.Equals(this.categoryValue, y.categoryValue))&&(this.numberValue == y.numberValue);
            } else {
                  return false;
              }}
        }
        
        public bool Equals(global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader obj) {
          if (this == null) {
              return ((object)obj) == null;
          } else {if ((object)obj != null) {
                return (global::System.String.Equals(this.categoryValue, obj.categoryValue))&&(this.numberValue == obj.numberValue);
            } else {
                return false;
            }}
        }
        
        /// <summary>
        /// The as-cast turns null and other types into false before the typed overload runs.
        /// </summary>
        public sealed override bool Equals(object obj) {
          global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader y;
          global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader other = obj as global::Da.Annotations.TimelineNodeDetailsModule.SectionCategoryHeader;
          if ((object)other != null) {
              y = other ;
              return this.Equals(y);
          } else {
              return false;
          }
        }
      }
      
      /// <summary>
      /// ITimelineNodeDetails with no fields whose CalloutData is always ValueNone, so code reading
      /// its callout always finds none. Because it carries no state, any instance behaves the same
      /// as any other.
      /// </summary>
      [global::System.Serializable()]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
      [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
      internal sealed class EmptyTimelineNodeDetails : global::Da.Shared.ITimelineNodeDetails {
        
        global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.Shared.GeometryCalloutData> global::Da.Shared.ITimelineNodeDetails.CalloutData {
          get {
            return global::Microsoft.FSharp.Core.FSharpValueOption<global::Da.Shared.GeometryCalloutData>.ValueNone;
          }
        }
      }
      
      [global::System.Serializable()]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
      [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
      internal sealed partial class SingleListSection<T> : global::Da.Shared.IListSection {
        
        /// <summary>
        /// Array exposed as Elements without copying. Writes through the IList land in this array,
        /// and Add or Remove throw NotSupportedException because an array has a fixed length.
        /// </summary>
        public T[] elements;
        
        /// <summary>
        /// No section item is supplied, so anything reading SectionItem from this section must
        /// accept null.
        /// </summary>
        object global::Da.Shared.IListSection.SectionItem {
          get {
            return null;
          }
        }
        
        global::System.Collections.IList global::Da.Shared.IListSection.Elements {
          get {
            return this.elements;
          }
        }
      }
      
      [global::System.Serializable()]
      [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
      [global::System.Runtime.CompilerServices.SpecialNameAttribute()]
      [global::System.Runtime.InteropServices.StructLayoutAttribute(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet=global::System.Runtime.InteropServices.CharSet.Auto)]
      internal sealed class SingleSectionListSource<T> : global::Da.Shared.IListSource {
        
        public global::System.Guid id;
        
        /// <summary>
        /// The one array shown as the single section; every read of Sections wraps this same array.
        /// </summary>
        public T[] elements;
        
        internal SingleSectionListSource(global::System.Guid id, T[] elements) {
          this.id = id;
          this.elements = elements;
        }
        
        global::System.Guid global::Da.Shared.IListSource.Id {
          get {
            return this.id;
          }
        }
        
        /// <summary>
        /// Builds a fresh one-element list on every read, wrapping the same elements array in a new
        /// SingleListSection, and returns it as an array. Sections therefore always has Count 1,
        /// and Sections[0] is always a valid index. With four elements, Sections[0].Elements.Count
        /// is 4. Repeated reads allocate new wrappers but see the same elements.
        /// </summary>
        global::System.Collections.Generic.IReadOnlyList<global::Da.Shared.IListSection> global::Da.Shared.IListSource.Sections {
          get {
            List<global::Da.Shared.IListSection> sections = new List<global::Da.Shared.IListSection>(1);
            
            global::Da.Shared.IListSection sectionElem = null;
            
            global::Da.Annotations.TimelineNodeDetailsModule.SingleListSection<T> section = new global::Da.Annotations.TimelineNodeDetailsModule.SingleListSection<T>(this.elements);
            
            sectionElem = ((global::Da.Shared.IListSection) (section));
            
            sections.Add(sectionElem);
            return sections.ToArray();
          }
        }
      }
      
      /// <summary>
      /// Fold step that adds one sub-event's push and pull to the running total. For a total of
      /// 2.0, push 1.5 and pull 0.5 it returns 4.0. It holds no state, so the single Instance is
      /// shared.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SubEventTotalFolder : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<double, global::Da.TimelineSubEvent, double> {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SubEventTotalFolder() {
        }
        
        public override double Invoke(double total, global::Da.TimelineSubEvent subEvent) {
          return total + subEvent.pushPull.push + subEvent.pushPull.pull;
        }
        
        internal static readonly global::Da.Annotations.TimelineNodeDetailsModule.SubEventTotalFolder Instance = new global::Da.Annotations.TimelineNodeDetailsModule.SubEventTotalFolder();
      }
      
      /// <summary>
      /// Builds the sort key for one activity and its sub-events: the negated push-plus-pull total,
      /// the negated vertex Y, the vertex X, then the geometry's order. Sorted ascending, a total
      /// of 5 (key -5) comes before a total of 3 (key -3). Among equal totals, a larger Y comes
      /// first, then a smaller X, then a smaller order. An activity without geometry gets
      /// Double.MinValue in both position slots and -1 for order, so it ranks at or ahead of
      /// positioned activities with the same total.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class ActivitySortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.IReadOnlyCollection<global::Da.TimelineSubEvent>>, global::System.ValueTuple<double, double, double, int>> {
        
        /// <summary>
        /// Supplies vertex centres through VertexData, indexed by an activity geometry's
        /// vertexIndex.
        /// </summary>
        public global::Da.Shared.NetworkRenderInputs rendering;
        
        /// <summary>
        /// Maps an activity id to its geometry; an id missing here takes the fallback key.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<int, global::Trees.ActivityGeometry> activityGeometryLookup;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal ActivitySortKey(global::Da.Shared.NetworkRenderInputs rendering, global::System.Collections.Generic.Dictionary<int, global::Trees.ActivityGeometry> activityGeometryLookup) {
          this.rendering = rendering;
          this.activityGeometryLookup = activityGeometryLookup;
        }
        
        public override global::System.ValueTuple<double, double, double, int> Invoke(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.IReadOnlyCollection<global::Da.TimelineSubEvent>> kvp) {
          double total;
          {global::System.Collections.Generic.IReadOnlyCollection<global::Da.TimelineSubEvent> subEvents;
              // The fold starts from 0.0, so an activity with no sub-events has total 0 and first
              // key component -0.0, which compares equal to 0.0.
              subEvents = kvp.Value;
              {total = global::Microsoft.FSharp.Collections.SeqModule.Fold<global::Da.TimelineSubEvent, double>(((global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpFunc<global::Da.TimelineSubEvent, double>>)(global::Da.Annotations.TimelineNodeDetailsModule.SubEventTotalFolder.Instance)), 0.0, ((global::System.Collections.Generic.IEnumerable<global::Da.TimelineSubEvent>)(subEvents)));}}
          global::Trees.ActivityGeometry geometry;
          // An id absent from the lookup skips the position read and returns the fallback key.
          if (!this.activityGeometryLookup.TryGetValue(kvp.Key, out geometry)) {
              return new global::System.ValueTuple<double, double, double, int>(-total, global::System.Double.MinValue, global::System.Double.MinValue, -1);
          }
          // The geometry's vertexIndex is used as a direct index into VertexData.
          global::System.Windows.Point pos = this.rendering.VertexData[geometry.vertexIndex].center;
          return new global::System.ValueTuple<double, double, double, int>(-total, -pos.Y, pos.X, geometry.order);
        }
      }
      
      /// <summary>
      /// Ranks sub-event types in a fixed order: Postponement 0, EarlyStart 1, Stall 2, EarlyFinish
      /// 3. Any other TimelineSubEventType value throws, so a new enum member needs a case here
      /// before it can reach this function.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SubEventTypeOrder : global::Microsoft.FSharp.Core.FSharpFunc<global::Da.TimelineSubEvent, int> {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SubEventTypeOrder() {
        }
        
        public override int Invoke(global::Da.TimelineSubEvent subEvent) {
          switch (subEvent.eventType) {
              case global::Da.TimelineSubEventType.Postponement:
                  return 0;
              case global::Da.TimelineSubEventType.EarlyStart:
                  return 1;
              case global::Da.TimelineSubEventType.Stall:
                  return 2;
              case global::Da.TimelineSubEventType.EarlyFinish:
                  return 3;
              default:
                  throw new Exception("impossible");
          }
        }
        
        internal static readonly global::Da.Annotations.TimelineNodeDetailsModule.SubEventTypeOrder Instance = new global::Da.Annotations.TimelineNodeDetailsModule.SubEventTypeOrder();
      }
      
      /// <summary>
      /// Sort key for a relationship group keyed by a geometry type and an optional index. If the
      /// type's union tag is 1 and an index is present, the index picks an edge in EdgeStaticData
      /// and getEdgePosition gives the point. With any other tag, a present index picks a vertex
      /// centre. With no index, the point is (Double.MinValue, Double.MinValue). The key is (-Y,
      /// X), so ascending order puts larger Y first, then smaller X.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class RelationshipGroupSortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.KeyValuePair<System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<UnifiedRel, int, bool>>>, global::System.ValueTuple<double, double>> {
        
        public global::Da.Shared.NetworkRenderInputs rendering;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal RelationshipGroupSortKey(global::Da.Shared.NetworkRenderInputs rendering) {
          this.rendering = rendering;
        }
        
        public override global::System.ValueTuple<double, double> Invoke(global::System.Collections.Generic.KeyValuePair<System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<UnifiedRel, int, bool>>> kvp) {
          global::System.Windows.Point pos;
          {global::System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>> get;
              get = kvp.Key;
              {if (((get.Item1).Tag == 1)&&((get.Item2).Tag == 1)) {
                      int edgeGeomIdx = get.Item2.Item;
                      {pos = global::Da.Annotations.TimelineNodeDetailsModule.getEdgePosition(this.rendering.EdgeStaticData[edgeGeomIdx]);
                      }} else if ((get.Item2).Tag == 1) {
                      int vertexIdx = get.Item2.Item;
                      {pos = this.rendering.VertexData[vertexIdx].center;
                      }} else {
                      // With no index, -Y becomes -Double.MinValue, which is Double.MaxValue.
                      // Index-less groups therefore sort no earlier than any positioned group.
                      pos = new System.Windows.Point(global::System.Double.MinValue, global::System.Double.MinValue);
              }}}
          // Example: a group at Y 80, X 0 gets (-80, 0) and one at Y 40, X 10 gets (-40, 10), so
          // the first sorts ahead.
          return new global::System.ValueTuple<double, double>(-pos.Y, pos.X);
        }
      }
      
      /// <summary>
      /// Uses the integer middle element of each relationship tuple as its rank within a group.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class RelationshipOrder : global::Microsoft.FSharp.Core.FSharpFunc<System.ValueTuple<UnifiedRel, int, bool>, int> {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal RelationshipOrder() {
        }
        
        public override int Invoke(System.ValueTuple<UnifiedRel, int, bool> _arg1) {
          return _arg1.Item2;
        }
        
        internal static readonly global::Da.Annotations.TimelineNodeDetailsModule.RelationshipOrder Instance = new global::Da.Annotations.TimelineNodeDetailsModule.RelationshipOrder();
      }
      
      /// <summary>
      /// Last link of a curried three-string function: it applies the final argument to the
      /// function the earlier links produced.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class FormatStep3 : global::Microsoft.FSharp.Core.FSharpFunc<string, string> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal FormatStep3(global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3) {
          this.clo3 = clo3;
        }
        
        public override string Invoke(string arg30) {
          return this.clo3.Invoke(arg30);
        }
      }
      
      /// <summary>
      /// Middle link: applies the second string, then wraps the resulting one-argument function in
      /// FormatStep3.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class FormatStep2 : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal FormatStep2(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2) {
          this.clo2 = clo2;
        }
        
        public override global::Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg20) {
          global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3 = this.clo2.Invoke(arg20);
          return new global::Da.Annotations.TimelineNodeDetailsModule.FormatStep3(clo3);
        }
      }
      
      /// <summary>
      /// First link: applies the first string to clo1 and wraps the partial result in FormatStep2.
      /// Calling Invoke(a).Invoke(b).Invoke(c) therefore yields clo1(a)(b)(c), allocating one
      /// wrapper after each of the first two arguments.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class FormatStep1 : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> clo1;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal FormatStep1(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> clo1) {
          this.clo1 = clo1;
        }
        
        public override global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg10) {
          global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2 = this.clo1.Invoke(arg10);
          return new global::Da.Annotations.TimelineNodeDetailsModule.FormatStep2(clo2);
        }
      }
      
      /// <summary>
      /// Adds one activity id to actGrouper under the vertex its geometry sits on, paired with that
      /// geometry's order. An id with no geometry goes under ValueNone with order -1. For instance,
      /// ids 7 and 9 on vertex 3 with orders 0 and 1 end up together under ValueSome 3, while an id
      /// 12 without geometry lands under ValueNone as (12, -1). The null return value is the F#
      /// unit value.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class ActivityGrouper : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit> {
        
        public global::System.Collections.Generic.Dictionary<int, global::Trees.ActivityGeometry> activityGeometryLookup;
        
        /// <summary>
        /// Every Invoke adds to this dictionary, so its groups are complete only after every id has
        /// passed through.
        /// </summary>
        public global::Microsoft.Collections.Extensions.MultiValueDictionary<global::Microsoft.FSharp.Core.FSharpValueOption<int>, System.ValueTuple<int, int>> actGrouper;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal ActivityGrouper(global::System.Collections.Generic.Dictionary<int, global::Trees.ActivityGeometry> activityGeometryLookup, global::Microsoft.Collections.Extensions.MultiValueDictionary<global::Microsoft.FSharp.Core.FSharpValueOption<int>, System.ValueTuple<int, int>> actGrouper) {
          this.activityGeometryLookup = activityGeometryLookup;
          this.actGrouper = actGrouper;
        }
        
        public override global::Microsoft.FSharp.Core.Unit Invoke(int actId) {
          global::Microsoft.FSharp.Core.FSharpValueOption<global::Trees.ActivityGeometry> patternInput = global::UtilFs.General.tryGetValue<int, global::Trees.ActivityGeometry>(((global::System.Collections.Generic.IDictionary<int, global::Trees.ActivityGeometry>)(this.activityGeometryLookup)), actId);
          // Tag 0 is ValueNone, meaning the id has no geometry entry.
          if (patternInput.Tag == 0) {
              this.actGrouper.Add(global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone, new System.ValueTuple<int, int>(actId, -1));
              return null;
          } else {
              global::Trees.ActivityGeometry actGeom = patternInput.Item;
              this.actGrouper.Add(global::Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(actGeom.vertexIndex), new System.ValueTuple<int, int>(actId, actGeom.order));
              return null;
          }
        }
      }
      
      /// <summary>
      /// Sort key for an activity group: the vertex centre as (-Y, X), so ascending order lists
      /// groups with larger Y first, then smaller X. The ValueNone group gets a point at
      /// Double.MinValue, which turns -Y into Double.MaxValue. Activities without geometry
      /// therefore come after every vertex group whose Y is above Double.MinValue.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class ActivityGroupSortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.KeyValuePair<global::Microsoft.FSharp.Core.FSharpValueOption<int>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<int, int>>>, global::System.ValueTuple<double, double>> {
        
        public global::Da.Shared.NetworkRenderInputs rendering;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal ActivityGroupSortKey(global::Da.Shared.NetworkRenderInputs rendering) {
          this.rendering = rendering;
        }
        
        public override global::System.ValueTuple<double, double> Invoke(global::System.Collections.Generic.KeyValuePair<global::Microsoft.FSharp.Core.FSharpValueOption<int>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<int, int>>> kvp) {
          global::Microsoft.FSharp.Core.FSharpValueOption<int> vertexGeomIndex = kvp.Key;
          global::System.Windows.Point pos;
          if (vertexGeomIndex.Tag == 0) {
              pos = new System.Windows.Point(global::System.Double.MinValue, global::System.Double.MinValue);
          } else {
              pos = this.rendering.VertexData[vertexGeomIndex.Item].center;
          }
          return new global::System.ValueTuple<double, double>(-pos.Y, pos.X);
        }
      }
      
      /// <summary>
      /// Ranks activities inside a group by the order ActivityGrouper stored. The -1 it uses for
      /// missing geometry only occurs in the ValueNone group, where all entries tie.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class ActivityOrder : global::Microsoft.FSharp.Core.FSharpFunc<System.ValueTuple<int, int>, int> {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal ActivityOrder() {
        }
        
        public override int Invoke(System.ValueTuple<int, int> a) {
          return a.Item2;
        }
        
        internal static readonly global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrder Instance = new global::Da.Annotations.TimelineNodeDetailsModule.ActivityOrder();
      }
      
      /// <summary>
      /// Computes the same key as RelationshipGroupSortKey from the same edge, vertex and
      /// missing-index cases, so groups ranked by either class come out in the same order.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SecondRelationshipGroupSortKey : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Collections.Generic.KeyValuePair<System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<UnifiedRel, int, bool>>>, global::System.ValueTuple<double, double>> {
        
        public global::Da.Shared.NetworkRenderInputs rendering;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SecondRelationshipGroupSortKey(global::Da.Shared.NetworkRenderInputs rendering) {
          this.rendering = rendering;
        }
        
        public override global::System.ValueTuple<double, double> Invoke(global::System.Collections.Generic.KeyValuePair<System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>>, global::System.Collections.Generic.IReadOnlyCollection<System.ValueTuple<UnifiedRel, int, bool>>> kvp) {
          global::System.Windows.Point pos;
          {global::System.ValueTuple<global::Da.Shared.GeometryType, global::Microsoft.FSharp.Core.FSharpValueOption<int>> get;
              get = kvp.Key;
              {if (((get.Item1).Tag == 1)&&((get.Item2).Tag == 1)) {
                      int edgeGeomIdx = get.Item2.Item;
                      {pos = global::Da.Annotations.TimelineNodeDetailsModule.getEdgePosition(this.rendering.EdgeStaticData[edgeGeomIdx]);
                      }} else if ((get.Item2).Tag == 1) {
                      int vertexIdx = get.Item2.Item;
                      {pos = this.rendering.VertexData[vertexIdx].center;
                      }} else {
                      pos = new System.Windows.Point(global::System.Double.MinValue, global::System.Double.MinValue);
              }}}
          return new global::System.ValueTuple<double, double>(-pos.Y, pos.X);
        }
      }
      
      /// <summary>
      /// Same rank as RelationshipOrder: the tuple's integer middle element.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SecondRelationshipOrder : global::Microsoft.FSharp.Core.FSharpFunc<System.ValueTuple<UnifiedRel, int, bool>, int> {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SecondRelationshipOrder() {
        }
        
        public override int Invoke(System.ValueTuple<UnifiedRel, int, bool> _arg2) {
          return _arg2.Item2;
        }
        
        internal static readonly global::Da.Annotations.TimelineNodeDetailsModule.SecondRelationshipOrder Instance = new global::Da.Annotations.TimelineNodeDetailsModule.SecondRelationshipOrder();
      }
      
      /// <summary>
      /// Same forwarding as FormatStep3, ending the second three-string chain.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SecondFormatStep3 : global::Microsoft.FSharp.Core.FSharpFunc<string, string> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SecondFormatStep3(global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3) {
          this.clo3 = clo3;
        }
        
        public override string Invoke(string arg30) {
          return this.clo3.Invoke(arg30);
        }
      }
      
      /// <summary>
      /// Same as FormatStep2, but wraps the partial result in SecondFormatStep3.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SecondFormatStep2 : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SecondFormatStep2(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2) {
          this.clo2 = clo2;
        }
        
        public override global::Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string arg20) {
          global::Microsoft.FSharp.Core.FSharpFunc<string, string> clo3 = this.clo2.Invoke(arg20);
          return new global::Da.Annotations.TimelineNodeDetailsModule.SecondFormatStep3(clo3);
        }
      }
      
      /// <summary>
      /// Entry of a second curried three-string chain, built like FormatStep1 but handing off to
      /// the Second link classes.
      /// </summary>
      [global::System.Serializable()]
      internal sealed class SecondFormatStep1 : global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> {
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        public global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> clo1;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal SecondFormatStep1(global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>>> clo1) {
          this.clo1 = clo1;
        }
        
        public override global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string arg10) {
          global::Microsoft.FSharp.Core.FSharpFunc<string, global::Microsoft.FSharp.Core.FSharpFunc<string, string>> clo2 = this.clo1.Invoke(arg10);
          return new global::Da.Annotations.TimelineNodeDetailsModule.SecondFormatStep2(clo2);
        }
      }
    }
  }
}
