/*
 * Builds function values for timeline node details: a pair of coordinates from node geometry,
 * converters from minute offsets to DateTime values or display strings, a grouping step for
 * relationships, and a cast of list-section elements. Each factory captures its argument in a
 * closure, so the returned function reads that object whenever it runs. Minute offsets are added
 * to either the dataset's baseDate or the network's cwt.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Da.Shared;
using static Da.Shared.Helpers;

namespace Da
{
  public static partial class Annotations
  {

    public static partial class TimelineNodeDetailsModule
    {
      public static Func<KeyValuePair<FSharpValueOption<int>, IReadOnlyCollection<ValueTuple<int, int>>>, ValueTuple<double, double>>
        toPlot(NetworkRenderInputs rendering) {
        return (tup) => {
          var nodeId = tup.Key;
          // A pair with no node id maps to (Double.MinValue, Double.MinValue) instead of failing
          // on a missing vertex.
          if (nodeId.IsNone)
            return ValueTuple.Create(Double.MinValue, Double.MinValue);
          else {
            var geom = rendering.VertexData[nodeId.Value];
            // Swaps the axes and negates Y, so a center of (3, 5) yields (-5, 3).
            return ValueTuple.Create(-geom.center.Y, geom.center.X);
          }
        };
      }

      /// <summary>
      /// Picks the second element of a pair, for use as a lookup or grouping key.
      /// </summary>
      public static Func<(int, int), int> Item2AsKey = (it) => it.Item2;

      /// <summary>
      /// Offsets are whole minutes from the network's cwt, so 90 gives cwt plus 1.5 hours before
      /// formatting.
      /// </summary>
      public static Func<int, string> showCumNetMin(Types.UnifiedSchedule<Calendars.ProcessedCalendar> network) =>
        (x) => getNiceDateTimeString(network.cwt.AddMinutes(x));
      public static Func<int, string> showCumDataMin(DelayCalculation.LoadedDataset networkLoader) =>
        (x) => getNiceDateTimeString(networkLoader.baseDate.AddMinutes(x));

      public static Func<int, DateTime> cumDataMinToUtc(DelayCalculation.LoadedDataset networkLoader) =>
        (realTimeMin) =>
          networkLoader.baseDate.AddMinutes(realTimeMin);

      public static Func<int, DateTime> cumStatusMinToUtc(Types.UnifiedSchedule<Calendars.ProcessedCalendar> network) =>
        (realTimeMin) =>
          network.cwt.AddMinutes(realTimeMin);

      /// <summary>
      /// Computes the same value as cumDataMinToUtc; the two differ only in name.
      /// </summary>
      public static Func<int, DateTime> cumDataMinToDataLocal(DelayCalculation.LoadedDataset networkLoader) =>
        (realTimeMin) =>
          networkLoader.baseDate.AddMinutes(realTimeMin);

      public static Func<int, DateTime> cumStatusMinToStatusLocal(Types.UnifiedSchedule<Calendars.ProcessedCalendar> network) =>
        (realTimeMin) =>
          network.cwt.AddMinutes(realTimeMin);

      /// <summary>
      /// Files each relationship under a geometry key: ungrouped or plain edges get order -1,
      /// collapsed ones take the node id and their collapsed order.
      /// </summary>
      public static Func<int, Unit> addToGroupBox
      (
        Dictionary<int, Trees.RelationshipGeometry> relationshipGeometryLookup,
        Microsoft.Collections.Extensions.MultiValueDictionary<ValueTuple<GeometryType, FSharpValueOption<int>>, ValueTuple<Types.UnifiedRel, int, bool>> relGrouper,
        Types.UnifiedNetwork network,
        bool isFragnetEdge
      ) => (relId) =>
      {
        var rel = UtilFs.General.tryFindValue<int, Trees.RelationshipGeometry>(relationshipGeometryLookup, relId);
        // A relationship with no geometry entry goes under the shared (Edge, ValueNone) key.
        if (rel.IsNone) relGrouper.Add(
          ValueTuple.Create(GeometryType.Edge, FSharpValueOption<int>.ValueNone),
          (network.cwi.rawArrayUnsafe[relId], -1, isFragnetEdge));
        else if (rel.Value is Trees.RelationshipGeometry.TreeEdge treeEdge) relGrouper.Add(
          ValueTuple.Create(GeometryType.Edge, FSharpValueOption<int>.NewValueSome(treeEdge._treeEdgeId)),
          (network.cwi.rawArrayUnsafe[relId], -1, isFragnetEdge));
        else if (rel.Value is Trees.RelationshipGeometry.NonTreeEdge nonTreeEdge) relGrouper.Add(
          ValueTuple.Create(GeometryType.Edge, FSharpValueOption<int>.NewValueSome(nonTreeEdge._nonTreeEdgeId)),
          (network.cwi.rawArrayUnsafe[relId], -1, isFragnetEdge));
        else if (rel.Value is Trees.RelationshipGeometry.Collapsed collapsed) relGrouper.Add(
          ValueTuple.Create(GeometryType.Node, FSharpValueOption<int>.NewValueSome(collapsed._nodeId)),
          (network.cwi.rawArrayUnsafe[relId], collapsed._order, isFragnetEdge));
        else throw new Exception("Not possible!!");

        // Null is how F# unit is represented, so the function returns it for its side effect.
        return null;
      };

      public static Func<IListSection, IEnumerable<ActivityOrRelationshipLineItem>> derivativeElements =
        (section) =>
        {
          var elems = section.Elements;
          // Cast is deferred, so an element of another type throws only when the sequence is
          // enumerated.
          return elems.Cast<ActivityOrRelationshipLineItem>();
        };
    }
  }
}
