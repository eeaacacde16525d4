/*
 * Answers positional questions about a built timeline: how many events a node covers, which
 * progress-interval and schedule-revision nodes touch an instant, which visible selectable rows
 * come before or after a node, and which engine event and simulation a position maps to. Instant
 * lookups first find the period root that contains the instant, then search that period's
 * per-period node arrays, and look into the adjacent period when the instant sits on a shared
 * boundary. Progress-interval results are collected in a shared static buffer that the public
 * entry point clears before searching and copies out at the end. Row navigation filters the
 * enumerables built by the forward and backward frontier traversals.
 */
namespace Da
{
    using Controls;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using static Da.Simulation;
    using System;
    using System.Collections.Generic;
    using UtilFs.Collections;

    public static partial class TimelineModule
    {
        /// <summary>
        /// Returns the minutes the node spans, finish instant minus start instant, so a partition
        /// from 240 to 540 gives 300. Tag 1 nodes always count as 0. Tag 5 and 6 nodes have no range of
        /// their own and report their nearest ancestor's length. The loop climbs parents instead of
        /// recursing, and it throws if such a node has no parent.
        /// </summary>
        public static int getLength(TimelineNode node)
        {
            while (true)
            {
                TimelineNodeType type = node.nodeType;
                SimulationEventPartition evtPart;
                switch (type.Tag)
                {
                    case 1:
                        return 0;

                    case 2:
                        ProgressIntervalProps props = ((TimelineNodeType.ProgressInterval)type).Item;
                        evtPart = props.partition;
                        return evtPart.finishInstant - evtPart.startInstant;

                    case 3:
                        ScheduleRevisedEventProps dateProps = ((TimelineNodeType.ScheduleRevisedEvent)type).Item;
                        evtPart = dateProps.partition;
                        return evtPart.finishInstant - evtPart.startInstant;

                    case 4:
                        EngineEventProps engProps = ((TimelineNodeType.EngineEvent)type).Item;
                        evtPart = engProps.partition;
                        return evtPart.finishInstant - evtPart.startInstant;

                    case 5:
                    case 6:
                        FSharpValueOption<TimelineNode> parent = node.parent;
                        if (parent.Tag == 0)
                        {
                            throw new Exception("impossible");
                        }
                        node = parent.Item;
                        continue;

                    default:
                        TimelinePeriodProps item = ((TimelineNodeType.TimelinePeriod)type).Item;
                        evtPart = item.partition;
                        return evtPart.finishInstant - evtPart.startInstant;
                }
            }
        }

        /// <summary>
        /// Shared scratch list owned by TimelineStartup; the binary search below only appends to
        /// it, so whoever starts a lookup must clear it first.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static List<TimelineNode> progressEventNodesBuf
        {
            get
            {
                return TimelineStartup.progressEventNodesBuf;
            }
        }

        /// <summary>
        /// Requires firstPeriodNodes to be ordered by start instant. When a node containing the
        /// instant is found at mid, it adds every node from mid-2 through mid+2, mid included, that
        /// also contains the instant. For mid 3, indices 1 to 5 are checked. Indices outside the
        /// array are handed to tryItemv rather than clamped here. It throws "not found" once the
        /// range empties without a hit.
        /// </summary>
        internal static void binarySearchToFindProgressIntervalNodesIntersectingInstant(int instant, TimelineNode[] firstPeriodNodes, int low, int high)
        {
            while (true)
            {
                if (low > high)
                {
                    throw new Exception("not found");
                }
                int mid = (low + high) / 2;
                TimelineNode nd = firstPeriodNodes[mid];
                if (containsInstantInclusive(instant, nd))
                {
                    int i = mid - 2;
                    int j = mid + 2;
                    if (j >= i)
                    {
                        do
                        {
                            FSharpValueOption<TimelineNode> candidate = ValueOption.Filter<TimelineNode>(FSharpFunc<TimelineNode, bool>.FromConverter(n => containsInstantInclusive(instant, n)), UtilFsCandidates.Array.tryItemv<TimelineNode>(i, firstPeriodNodes));
                            if (candidate.Tag != 0)
                            {
                                progressEventNodesBuf.Add(candidate.Item);
                            }
                            i++;
                        }
                        while (i != (j + 1));
                    }
                    return;
                }
                // Instants before the mid node's start search the left half, and all others search
                // the right half.
                if (instant < getStartInstant(nd))
                {
                    high = mid - 1;
                }
                else
                {
                    low = mid + 1;
                }
            }
        }

        /// <summary>
        /// Takes the first period whose inclusive range holds the instant. Since boundaries are
        /// inclusive, an instant equal to that period's finish also touches the start of the next
        /// period, so that case checks the last two nodes here and the first two nodes of the next
        /// period instead of bisecting. The result is copied out of the shared buffer, so later
        /// lookups do not change an array already returned.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TimelineNode[] getProgressIntervalNodesIntersectingInstant(int instant, Timeline timeline)
        {
            FSharpOption<int> periodIndex = ArrayModule.TryFindIndex<TimelineNode>(FSharpFunc<TimelineNode, bool>.FromConverter(p => containsInstantInclusive(instant, p)), timeline.periodRoots.rawArrayUnsafe);
            if (periodIndex == null)
            {
                throw new Exception("instant does not appear in timeline");
            }
            int periodId = periodIndex.Value;
            // Must run before any candidate is added, or results from the previous call would leak
            // into this one.
            progressEventNodesBuf.Clear();
            TimelineNode periodNode = timeline.periodRoots.rawArrayUnsafe[periodId];
            TimelineNode[] firstPeriodNodes = timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId].progressIntervalNodes;
            if (instant == getFinishInstant(periodNode))
            {
                // With fewer than two nodes the loop starts at index -1 or 0, and tryItemv is
                // given that index as is.
                for (int _j = firstPeriodNodes.Length - 2; _j < firstPeriodNodes.Length; _j++)
                {
                    FSharpValueOption<TimelineNode> candidate = ValueOption.Filter<TimelineNode>(new ProgressNodeAtPeriodEnd(instant), UtilFsCandidates.Array.tryItemv<TimelineNode>(_j, firstPeriodNodes));
                    if (candidate.Tag != 0)
                    {
                        progressEventNodesBuf.Add(candidate.Item);
                    }
                }
                // The last period has no successor, so only its own trailing nodes are considered.
                if (periodId < (timeline.periodRoots.rawArrayUnsafe.Length - 1))
                {
                    TimelineNode[] nextPeriodNodes = timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId + 1].progressIntervalNodes;
                    for (int i = 0; i < 2; i++)
                    {
                        FSharpValueOption<TimelineNode> candidate = ValueOption.Filter<TimelineNode>(new ProgressNodeAtPeriodStart(instant), UtilFsCandidates.Array.tryItemv<TimelineNode>(i, nextPeriodNodes));
                        if (candidate.Tag != 0)
                        {
                            progressEventNodesBuf.Add(candidate.Item);
                        }
                    }
                }
            }
            else
            {
                binarySearchToFindProgressIntervalNodesIntersectingInstant(instant, firstPeriodNodes, 0, firstPeriodNodes.Length - 1);
            }
            return progressEventNodesBuf.ToArray();
        }

        /// <summary>
        /// Scans only this period's revised-event nodes and returns the first whose synthetic batch
        /// id matches, or ValueNone. periodId is used directly as an array index, so an
        /// out-of-range id throws.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
        public static FSharpValueOption<TimelineNode> getScheduleRevisedEventNodeWithSyntheticBatchId(int periodId, int batchId, Timeline timeline) => 
            UtilFs.Collections.Array.tryFindv<TimelineNode>(FSharpFunc<TimelineNode, bool>.FromConverter(timelineNode => containsSyntheticBatchId(batchId, timelineNode)), timeline.timelineEventNodesByPeriod.rawArrayUnsafe[periodId].revisedEventNodes);

        /// <summary>
        /// With periods 0–10 and 10–20 and instant 10, the forward index search settles on the
        /// earlier period, so a revision at the start of the later period is looked for as well.
        /// The two candidates are merged with UtilFs.Option.orElse, and nextOption stays null
        /// (None) when there is no later period.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<TimelineNode> getFirstScheduleRevisedEventNodeAtInstant(int instant, Timeline timeline)
        {
            FSharpOption<int> periodIndex = ArrayModule.TryFindIndex<TimelineNode>(FSharpFunc<TimelineNode, bool>.FromConverter(p => containsInstantInclusive(instant, p)), timeline.periodRoots.rawArrayUnsafe);
            if (periodIndex == null)
            {
                throw new Exception("instant does not appear in timeline");
            }
            int periodId = periodIndex.Value;
            FSharpOption<TimelineNode> option = SeqModule.TryFind<TimelineNode>(new FirstRevisedEventInPeriod(instant), timeline.periodRoots.rawArrayUnsafe[periodId].children);
            FSharpOption<TimelineNode> nextOption = null;
            if ((periodId + 1) < timeline.periodRoots.rawArrayUnsafe.Length)
            {
                nextOption = SeqModule.TryFind<TimelineNode>(new FirstRevisedEventInNextPeriod(instant), timeline.periodRoots.rawArrayUnsafe[periodId + 1].children);
            }
            return UtilFs.Option.toValueOption<TimelineNode>(UtilFs.Option.orElse<TimelineNode>(nextOption, option));
        }

        /// <summary>
        /// Mirrors the method above. The backward index search picks the later of two periods
        /// sharing the boundary, searches its children from the end, and also searches the earlier
        /// period from the end.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<TimelineNode> getLastScheduleRevisedEventNodeAtInstant(int instant, Timeline timeline)
        {
            FSharpOption<int> periodIndex = ArrayModule.TryFindIndexBack<TimelineNode>(FSharpFunc<TimelineNode, bool>.FromConverter(p => containsInstantInclusive(instant, p)), timeline.periodRoots.rawArrayUnsafe);
            if (periodIndex == null)
            {
                throw new Exception("instant does not appear in timeline");
            }
            int periodId = periodIndex.Value;
            FSharpOption<TimelineNode> option = SeqModule.TryFindBack<TimelineNode>(new LastRevisedEventInPeriod(instant), timeline.periodRoots.rawArrayUnsafe[periodId].children);
            FSharpOption<TimelineNode> prevOption = null;
            if ((periodId - 1) >= 0)
            {
                prevOption = SeqModule.TryFindBack<TimelineNode>(new LastRevisedEventInPrevPeriod(instant), timeline.periodRoots.rawArrayUnsafe[periodId - 1].children);
            }
            return UtilFs.Option.toValueOption<TimelineNode>(UtilFs.Option.orElse<TimelineNode>(prevOption, option));
        }

        /// <summary>
        /// Depth-first search in child order. A tag 6 node is decided by haveSameKindAndTarget
        /// alone and its children are never searched. Any other node delegates to its children
        /// until the first match.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<TimelineNode> getScheduleRevisionNodeWithKindAndTarget(AnnotatedSyntheticEvent revision, TimelineNode node)
        {
            TimelineNodeType nodeType = node.nodeType;
            if (nodeType.Tag == 6)
            {
                ScheduleRevisionProps props = ((TimelineNodeType.ScheduleRevision) nodeType).Item;
                if (AnnotatedSyntheticEventModule.haveSameKindAndTarget(props.revision, revision))
                {
                    return FSharpValueOption<TimelineNode>.NewValueSome(node);
                }
                return FSharpValueOption<TimelineNode>.ValueNone;
            }
            IReadOnlyList<TimelineNode> children = node.children;
            return UtilFs.Collections.Seq.tryPickv<TimelineNode, TimelineNode>(FSharpFunc<TimelineNode, FSharpValueOption<TimelineNode>>.FromConverter(child => getScheduleRevisionNodeWithKindAndTarget(revision, child)), children);
        }

        /// <summary>
        /// Looks only at the direct children of revisionRootNode, not deeper, and returns the first
        /// group that the IsRevisionGroupOfKind filter accepts.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpValueOption<TimelineNode> getScheduleRevisionGroupNodeOfKind(SyntheticEventKind kind, TimelineNode revisionRootNode)
        {
            IReadOnlyList<TimelineNode> children = revisionRootNode.children;
            return UtilFs.Option.toValueOption<TimelineNode>(SeqModule.TryFind<TimelineNode>(new IsRevisionGroupOfKind(kind), children));
        }

        /// <summary>
        /// Climbs parents while the list box reports a collapsed ancestor for the current key. It
        /// stops at the first ancestor with no collapsed ancestor above it, which is the outermost
        /// collapsed node on the path. A node that is already visible is returned unchanged.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TimelineNode bubbleUpCollapsed(Timeline timeline, TimelineNode node)
        {
            TimelineNode node2 = node;
            while (timeline.listBox.HasCollapsedAncestor(node2.key))
            {
                node2 = node2.parent.Value;
            }
            return node2;
        }

        internal static IEnumerable<TimelineNode> subtreeExpandedFrontierForward(SuperListBoxController listBox, TimelineNode node)
        {
            return new ExpandedFrontierForwardInListBox(listBox, node, null, null, 0, null);
        }

        /// <summary>
        /// The remaining constructor arguments are passed as null or 0 and only timeline, listBox,
        /// includeSelf and current carry input.
        /// </summary>
        internal static IEnumerable<TimelineNode> expandedFrontierForwardFrom(Timeline timeline, SuperListBoxController listBox, bool includeSelf, TimelineNode current)
        {
            return new ExpandedFrontierForwardInTimeline(timeline, listBox, includeSelf, current, null, null, null, null, null, 0, null);
        }

        /// <summary>
        /// Passes includeSelf true, so the starting node itself can be the first element yielded.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static IEnumerable<TimelineNode> traverseExpandedFrontierForward(Timeline timeline, TimelineNode current)
        {
            SuperListBoxController listBox = timeline.listBox;
            return expandedFrontierForwardFrom(timeline, listBox, true, current);
        }

        internal static IEnumerable<TimelineNode> subtreeExpandedFrontierBackward(SuperListBoxController listBox, TimelineNode node)
        {
            return new ExpandedFrontierBackwardInListBox(listBox, node, null, null, 0, null);
        }

        internal static IEnumerable<TimelineNode> expandedFrontierBackwardBefore(Timeline timeline, SuperListBoxController listBox, TimelineNode node)
        {
            return new ExpandedFrontierBackwardInTimeline(timeline, listBox, node, null, null, null, null, null, 0, null);
        }

        /// <summary>
        /// Builds its enumerable directly from the timeline, the node and the list box rather than
        /// through expandedFrontierBackwardBefore.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static IEnumerable<TimelineNode> traverseExpandedFrontierBackward(Timeline timeline, TimelineNode current)
        {
            SuperListBoxController listBox = timeline.listBox;
            return new ExpandedFrontierBackwardFromNode(timeline, current, listBox, false, 0, null);
        }

        /// <summary>
        /// Starts the forward walk at the first period root and keeps the first node the filter
        /// accepts. An empty periodRoots array makes the index 0 access throw.
        /// </summary>
        public static FSharpValueOption<TimelineNode> tryGetFirstVisibleSelectableNode(Timeline timeline)
        {
            TypedIndexArray<TimelineNode> timelineNodes = timeline.periodRoots;
            return UtilFs.Collections.Seq.tryHeadv<TimelineNode>(SeqModule.Filter<TimelineNode>(new FirstVisibleSelectableNode(timeline), traverseExpandedFrontierForward(timeline, timelineNodes.rawArrayUnsafe[0])));
        }

        /// <summary>
        /// SeqModule.Truncate stops pulling after n accepted nodes, so the result holds at most n
        /// nodes. It may hold fewer near the start of the timeline, and n of 0 gives an empty
        /// array.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TimelineNode[] tryGetPrevVisibleSelectableNodes(int n, TimelineNodePtr current)
        {
            TimelineNode startNd = current.Node;
            return SeqModule.ToArray<TimelineNode>(SeqModule.Truncate<TimelineNode>(n, SeqModule.Filter<TimelineNode>(new PrevVisibleSelectableNode(current, startNd), traverseExpandedFrontierBackward(current.timeline, startNd))));
        }

        /// <summary>
        /// Same as the backward variant, but walks forward from the start node.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TimelineNode[] tryGetNextVisibleSelectableNodes(int n, TimelineNodePtr current)
        {
            TimelineNode startNd = current.Node;
            return SeqModule.ToArray<TimelineNode>(SeqModule.Truncate<TimelineNode>(n, SeqModule.Filter<TimelineNode>(new NextVisibleSelectableNode(current, startNd), traverseExpandedFrontierForward(current.timeline, startNd))));
        }

        /// <summary>
        /// Returns the index of the engine event node containing the instant, or ValueNone. It
        /// needs low &lt;= high on entry and events ordered by time.
        /// </summary>
        internal static FSharpValueOption<int> binarySearchToFindEngineEventNodeAtInstant(TypedIndexArray<TimelineNode> timelineEventNodes, int instant, int low, int high)
        {
            while (true)
            {
                if (low == high)
                {
                    if (containsInstantInclusive(instant, timelineEventNodes.rawArrayUnsafe[low]))
                    {
                        return FSharpValueOption<int>.NewValueSome(low);
                    }
                    return FSharpValueOption<int>.ValueNone;
                }
                // Rounding mid up guarantees progress when the else branch sets low = mid. With
                // low 2 and high 3, mid is 3. Rounding down would give mid 2 and the loop would
                // never end.
                int mid = ((low + high) + 1) / 2;
                TimelineNode midItem = timelineEventNodes.rawArrayUnsafe[mid];
                // For events starting at 0, 5 and 10 with low 0 and high 2, instant 7 gives mid 1,
                // where 7 <= 5 fails and low becomes 1. It then gives mid 2, where 7 <= 10 holds
                // and high becomes 1, and the loop ends on index 1. Instant 5 instead moves left
                // at mid 1, so on a shared boundary the earlier event wins.
                if ((instant <= getStartInstant(midItem)) && (instant < getFinishInstant(midItem)))
                {
                    high = mid - 1;
                }
                else
                {
                    low = mid;
                }
            }
        }

        /// <summary>
        /// A period node has no single event, so the engine event at the pointer's instant is
        /// located by binary search within that period. It falls back to event index 0 when none
        /// contains the instant. Any other node supplies its own period id and last event index.
        /// </summary>
        public static TimelineEventPtr convertToEventPtr(TimelineNodePtr nodePtr)
        {
            TimelineNode node = nodePtr.Node;
            TimelineNodeType nodeType = node.nodeType;
            if (nodeType.Tag == 0)
            {
                TimelinePeriodProps props = ((TimelineNodeType.TimelinePeriod) nodeType).Item;
                Timeline timeline = nodePtr.timeline;
                TypedIndexArray<TimelineNode> engEvents = timeline.timelineEventNodesByPeriod.rawArrayUnsafe[props.periodId].eventNodes;
                int instant = nodePtr.instant;
                FSharpValueOption<int> option = binarySearchToFindEngineEventNodeAtInstant(engEvents, instant, 0, (engEvents.rawArrayUnsafe.Length - 1) * 1);

                return new TimelineEventPtr(timeline, props.periodId, UtilFs.ValueOption.getOrElse<int>(0, option), instant);
            }
            return new TimelineEventPtr(nodePtr.timeline, getPeriodId(node), getLastEventIdx(node), nodePtr.instant);
        }

        /// <summary>
        /// Simulations are indexed by period id, in parallel with timelineEventNodesByPeriod. A tag
        /// 1 node forwards its optional event index unchanged, so it may produce ValueNone. Tags 2
        /// to 4 use the first simulation event of their range, and any other tag throws.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static SimulationPtr convertToSimPtr(TypedIndexArray<DiffSimulation> simulations, TimelineEventPtr evtPtr)
        {
            DiffSimulation sim = simulations.rawArrayUnsafe[evtPtr.periodId];
            TimelineNodeType nodeType = evtPtr.timeline.timelineEventNodesByPeriod.rawArrayUnsafe[evtPtr.periodId].eventNodes.rawArrayUnsafe[evtPtr.eventIdx].nodeType;
            FSharpValueOption<int> eventIdx;
            switch (nodeType.Tag)
            {
                case 1:
                    eventIdx = ((TimelineNodeType.TimelineInstant) nodeType).Item.eventIdx;
                    break;

                case 2:
                    ProgressIntervalProps props = ((TimelineNodeType.ProgressInterval) nodeType).Item;
                    eventIdx = FSharpValueOption<int>.NewValueSome(props.partition.firstEventIndex);
                    break;

                case 3:
                    ScheduleRevisedEventProps props2 = ((TimelineNodeType.ScheduleRevisedEvent) nodeType).Item;
                    eventIdx = FSharpValueOption<int>.NewValueSome(props2.partition.firstEventIndex);
                    break;

                case 4:
                    EngineEventProps props3 = ((TimelineNodeType.EngineEvent) nodeType).Item;
                    eventIdx = FSharpValueOption<int>.NewValueSome(props3.partition.firstEventIndex);
                    break;

                default:
                    throw new Exception("impossible");
            }
            return new SimulationPtr(sim, eventIdx, evtPtr.instant);
        }

        /// <summary>
        /// Exposes the fixed ordering of revision kinds that TimelineStartup builds.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static SyntheticEventKind[] revisionKindOrder
        {
            get
            {
                return TimelineStartup.revisionKindOrder;
            }
        }
    }
}
