/*
 * Flattens a period's revised event nodes into timeline-node and revision-group pairs, and exposes
 * the zero simulation event partition.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static UtilCs.ImmutableSortedDictionaryC;

namespace Da {
public static partial class TimelineModule {
  /// <summary>
  /// SelectMany concatenates every pair that each revised node yields, in node order.
  /// </summary>
  public static IEnumerable<(TimelineNode tlNode, ScheduleRevisionGroupProps)> scheduleRevisionTimelineEventNodes(
    this PeriodTimelineEventNodes timelineEventNodes
  ) => timelineEventNodes
      .revisedEventNodes.SelectMany(_ => RevisionGroupsOfRevisedEvent.instance.Invoke(_));
}

public static partial class SimulationEventPartitionModule {
  /// <summary>
  /// Re-reads TimelineStartup.zero on each access.
  /// </summary>
  public static SimulationEventPartition zero => TimelineStartup.zero;
}

}
