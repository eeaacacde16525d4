/*
 * Partitioning a period's simulation into timeline rows, the frontier walks forward through the
 * rows, the small predicates the lookups use, and the revision groups' sort keys, header records
 * and collapse state. The builder that puts them together is TimelineModule.Build.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Controls;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class TimelineModule
    {
        /// <summary>
        /// Cuts the period's events into runs that do not cross a local midnight; each event that
        /// is not progress (a revision or an engine event) is a partition of its own.
        /// </summary>
        internal static SimulationEventPartition[] partitionSimulationDaily(DateTime baseDate, Simulation.DiffSimulation simulation)
        {
            Simulation.SimulationEvent[] events = simulation.events.rawArrayUnsafe;
            var partitions = new List<SimulationEventPartition>();
            int first = 0;
            while (first < events.Length)
            {
                int last = first;
                if (events[first].IsProgressRelated)
                {
                    DateTime day = baseDate.AddMinutes(events[first].start).Date;
                    while (last + 1 < events.Length && events[last + 1].IsProgressRelated
                        && baseDate.AddMinutes(events[last + 1].start).Date == day
                        && (events[last + 1].finish == events[last + 1].start || baseDate.AddMinutes(events[last + 1].finish) <= day.AddDays(1.0)))
                    {
                        last++;
                    }
                }
                partitions.Add(new SimulationEventPartition(events[first].start, events[last].finish, first, last));
                first = last + 1;
            }
            return partitions.ToArray();
        }

        /// <summary>One partition per run of consecutive progress events; each other event alone.</summary>
        internal static SimulationEventPartition[] partitionSimulationCompressed(Simulation.DiffSimulation simulation)
        {
            Simulation.SimulationEvent[] events = simulation.events.rawArrayUnsafe;
            var partitions = new List<SimulationEventPartition>();
            int first = 0;
            while (first < events.Length)
            {
                int last = first;
                if (events[first].IsProgressRelated)
                {
                    while (last + 1 < events.Length && events[last + 1].IsProgressRelated)
                    {
                        last++;
                    }
                }
                partitions.Add(new SimulationEventPartition(events[first].start, events[last].finish, first, last));
                first = last + 1;
            }
            return partitions.ToArray();
        }

        /// <summary>The visible leaves of a node's subtree, first to last.</summary>
        internal sealed class ExpandedFrontierForwardInListBox : IEnumerable<TimelineNode>
        {
            public SuperListBoxController listBox;
            public TimelineNode node;

            public ExpandedFrontierForwardInListBox(SuperListBoxController listBox, TimelineNode node, IEnumerator<int> indexEnum, IEnumerator<TimelineNode> childEnum, int pc, TimelineNode current)
            {
                this.listBox = listBox;
                this.node = node;
            }

            public IEnumerator<TimelineNode> GetEnumerator()
            {
                if (node.children.Count == 0 || listBox.GetIsCollapsed(node.key))
                {
                    yield return node;
                    yield break;
                }
                for (int i = 0; i < node.children.Count; i++)
                {
                    foreach (TimelineNode n in subtreeExpandedFrontierForward(listBox, node.children[i]))
                        yield return n;
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>The visible leaves after a node (and its own, if includeSelf), through the rest of the timeline.</summary>
        internal sealed class ExpandedFrontierForwardInTimeline : IEnumerable<TimelineNode>
        {
            public Timeline timeline;
            public SuperListBoxController listBox;
            public bool includeSelf;
            public TimelineNode node;

            public ExpandedFrontierForwardInTimeline(Timeline timeline, SuperListBoxController listBox, bool includeSelf, TimelineNode node, TimelineNode parent, IEnumerator<int> indexEnum, IEnumerator<TimelineNode> childEnum, IEnumerator<int> rootIndexEnum, IEnumerator<TimelineNode> rootEnum, int pc, TimelineNode current)
            {
                this.timeline = timeline;
                this.listBox = listBox;
                this.includeSelf = includeSelf;
                this.node = node;
            }

            public IEnumerator<TimelineNode> GetEnumerator()
            {
                if (includeSelf)
                {
                    foreach (TimelineNode n in subtreeExpandedFrontierForward(listBox, node))
                        yield return n;
                }
                if (node.parent.IsNone)
                {
                    TimelineNode[] roots = timeline.periodRoots.rawArrayUnsafe;
                    for (int i = node.index + 1; i < roots.Length; i++)
                    {
                        foreach (TimelineNode n in subtreeExpandedFrontierForward(listBox, roots[i]))
                            yield return n;
                    }
                    yield break;
                }
                TimelineNode parent = node.parent.Item;
                if (!listBox.HasCollapsedAncestor(node.key))
                {
                    for (int i = node.index + 1; i < parent.children.Count; i++)
                    {
                        foreach (TimelineNode n in subtreeExpandedFrontierForward(listBox, parent.children[i]))
                            yield return n;
                    }
                }
                foreach (TimelineNode n in expandedFrontierForwardFrom(timeline, listBox, false, parent))
                    yield return n;
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        internal sealed class ProgressNodeAtPeriodEnd : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal ProgressNodeAtPeriodEnd(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => containsInstantInclusive(instant, node);
        }

        internal sealed class ProgressNodeAtPeriodStart : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal ProgressNodeAtPeriodStart(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => containsInstantInclusive(instant, node);
        }

        internal static bool isRevisedEventAtInstant(int instant, TimelineNode node) =>
            node.nodeType.Tag == TimelineNodeType.Tags.ScheduleRevisedEvent && containsInstantInclusive(instant, node);

        internal sealed class FirstRevisedEventInPeriod : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal FirstRevisedEventInPeriod(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => isRevisedEventAtInstant(instant, node);
        }

        internal sealed class FirstRevisedEventInNextPeriod : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal FirstRevisedEventInNextPeriod(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => isRevisedEventAtInstant(instant, node);
        }

        internal sealed class LastRevisedEventInPeriod : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal LastRevisedEventInPeriod(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => isRevisedEventAtInstant(instant, node);
        }

        internal sealed class LastRevisedEventInPrevPeriod : FSharpFunc<TimelineNode, bool>
        {
            public int instant;
            internal LastRevisedEventInPrevPeriod(int instant) { this.instant = instant; }
            public override bool Invoke(TimelineNode node) => isRevisedEventAtInstant(instant, node);
        }

        internal sealed class IsRevisionGroupOfKind : FSharpFunc<TimelineNode, bool>
        {
            public SyntheticEventKind kind;
            internal IsRevisionGroupOfKind(SyntheticEventKind kind) { this.kind = kind; }
            public override bool Invoke(TimelineNode node) =>
                node.nodeType is TimelineNodeType.ScheduleRevisionGroup group && group.item.revKind.Equals(kind);
        }

        internal static bool containsSyntheticBatchId(int batchId, TimelineNode node) =>
            node.nodeType is TimelineNodeType.ScheduleRevisedEvent revisedEvent && revisedEvent.item.batchId == batchId;

        internal sealed partial class ExpandedFrontierBackwardFromNode
        {
            public Timeline timeline;
            public TimelineNode current;
            public SuperListBoxController listBox;
            public bool currentIsLeaf;
            public int pc;
            public TimelineNode current0;

            public ExpandedFrontierBackwardFromNode(Timeline timeline, TimelineNode current, SuperListBoxController listBox, bool currentIsLeaf, int pc, TimelineNode current0)
            {
                this.timeline = timeline;
                this.current = current;
                this.listBox = listBox;
                this.currentIsLeaf = currentIsLeaf;
                this.pc = pc;
                this.current0 = current0;
            }
        }

        internal sealed partial class RevisionGroupsOfPeriod
        {
            public override IEnumerable<(TimelineNode, ScheduleRevisionGroupProps)> Invoke(PeriodTimelineEventNodes timelineEventNodes) =>
                timelineEventNodes.revisedEventNodes.SelectMany(node => RevisionGroupsOfRevisedEvent.instance.Invoke(node));
        }

        // ---- Revision sort keys: the 26 slots in declaration order ----

        internal static (RevisionKey, RevisionKeyDirection)[] revisionSortKeySlots(RevisionSortKeys k) => new[]
        {
            k.networkRevised1, k.networkRevised2, k.networkRevised3, k.calendarDefinitionRevised1,
            k.calendarAssignmentRevised1, k.calendarAssignmentRevised2, k.activityTypeRevised1, k.activityTypeRevised2,
            k.constraintRevised1, k.constraintRevised2, k.actualStartRevised1, k.actualStartRevised2,
            k.actualFinishRevised1, k.actualFinishRevised2, k.remainingDurationRevised1, k.remainingDurationRevised2,
            k.remainingDurationRevised3, k.suspedResumeRevised1, k.suspedResumeRevised2, k.wbsAssignmentRevised1,
            k.wbsAssignmentRevised2, k.activityRenamed1, k.activityRenamed2, k.lagRevised1, k.lagRevised2, k.lagRevised3
        };

        internal static RevisionSortKeys ofRevisionSortKeySlots((RevisionKey, RevisionKeyDirection)[] s) =>
            new RevisionSortKeys(s[0], s[1], s[2], s[3], s[4], s[5], s[6], s[7], s[8], s[9], s[10], s[11], s[12],
                s[13], s[14], s[15], s[16], s[17], s[18], s[19], s[20], s[21], s[22], s[23], s[24], s[25]);

        /// <summary>The first slot and the number of slots of a kind's sort keys.</summary>
        internal static (int, int) revisionSortKeySlotRange(SyntheticEventKind kind)
        {
            switch (kind.Tag)
            {
                case SyntheticEventKind.Tags.StructureChangedKind:
                case SyntheticEventKind.Tags.StructureInvertedKind: return (0, 3);
                case SyntheticEventKind.Tags.CalendarEditedKind: return (3, 1);
                case SyntheticEventKind.Tags.CalendarReassignedKind: return (4, 2);
                case SyntheticEventKind.Tags.ActivityTypeChangedKind: return (6, 2);
                case SyntheticEventKind.Tags.ConstraintChangedKind: return (8, 2);
                case SyntheticEventKind.Tags.ActualStartImproperlyChangedKind: return (10, 2);
                case SyntheticEventKind.Tags.ActualFinishImproperlyChangedKind: return (12, 2);
                case SyntheticEventKind.Tags.ForecastDurationChangedKind: return (14, 3);
                case SyntheticEventKind.Tags.SuspendResumeChangedKind: return (17, 2);
                case SyntheticEventKind.Tags.ActivityWbsNodeChangedKind: return (19, 2);
                case SyntheticEventKind.Tags.ActivityNameChangedKind: return (21, 2);
                case SyntheticEventKind.Tags.LagChangedKind: return (23, 3);
                default: return (26, 0);
            }
        }

        /// <summary>The keys a kind's revisions are sorted by, first key first.</summary>
        internal static List<(RevisionKey, RevisionKeyDirection)> getKeyArray(SyntheticEventKind kind, RevisionSortKeys sortKeys)
        {
            var (first, count) = revisionSortKeySlotRange(kind);
            return new List<(RevisionKey, RevisionKeyDirection)>(revisionSortKeySlots(sortKeys).Skip(first).Take(count));
        }

        /// <summary>
        /// Slot keyNum (from 1) of the kind gets the key, keeping its direction; another slot of
        /// the kind that held the key gets this slot's old key.
        /// </summary>
        public static RevisionSortKeys updateRevisionKey(SyntheticEventKind kind, int keyNum, RevisionKey key, RevisionSortKeys sortKeys)
        {
            var slots = revisionSortKeySlots(sortKeys);
            var (first, count) = revisionSortKeySlotRange(kind);
            int slot = first + keyNum - 1;
            var old = slots[slot];
            var matches = new MatchesRevisionKey(key);
            for (int i = first; i < first + count; i++)
            {
                if (i != slot && matches.Invoke(slots[i]))
                {
                    slots[i] = (old.Item1, slots[i].Item2);
                }
            }
            slots[slot] = (key, old.Item2);
            return ofRevisionSortKeySlots(slots);
        }

        /// <summary>Slot keyNum (from 1) of the kind keeps its key and takes the direction.</summary>
        public static RevisionSortKeys updateRevisionKeyDirection(SyntheticEventKind kind, int keyNum, RevisionKeyDirection keyDir, RevisionSortKeys sortKeys)
        {
            var slots = revisionSortKeySlots(sortKeys);
            int slot = revisionSortKeySlotRange(kind).Item1 + keyNum - 1;
            slots[slot] = (slots[slot].Item1, new KeepDirection(keyDir).Invoke(slots[slot].Item2));
            return ofRevisionSortKeySlots(slots);
        }

        /// <summary>The value a revision row is sorted by for a key (its float, counts or delta).</summary>
        internal static int getRevisionKeyValue(RevisionKey key, ScheduleRevisionProps props)
        {
            bool isStructure = props.revision.Tag == AnnotatedSyntheticEvent.Tags.AnnotatedStructureChanged
                || props.revision.Tag == AnnotatedSyntheticEvent.Tags.AnnotatedStructureInverted;
            switch (key.Tag)
            {
                case RevisionKey.Tags.FloatBefore: return isStructure ? props.Column4 : props.Column0;
                case RevisionKey.Tags.FloatAfter: return isStructure ? props.Column5 : props.Column1;
                case RevisionKey.Tags.NumAddedActivities: return props.Column0;
                case RevisionKey.Tags.NumRemovedActivities: return props.Column1;
                case RevisionKey.Tags.NumAddedRelationships: return props.Column2;
                case RevisionKey.Tags.NumRemovedRelationships: return props.Column3;
                case RevisionKey.Tags.NumActivitiesOnCalendarAfter: return props.Column0;
                case RevisionKey.Tags.Delta: return props.Column2;
                default: return Math.Abs(props.Column2);
            }
        }

        /// <summary>Compares two revision rows by keys[i..]; on a full tie by their original order.</summary>
        internal static int compareByKey<a, b>(List<(RevisionKey, RevisionKeyDirection)> keys, int i, (int, ScheduleRevisionProps) x, (int, ScheduleRevisionProps) y)
        {
            while (i < keys.Count)
            {
                var (key, dir) = keys[i];
                int c = getRevisionKeyValue(key, x.Item2).CompareTo(getRevisionKeyValue(key, y.Item2));
                if (c != 0)
                {
                    return dir == RevisionKeyDirection.Descending ? -c : c;
                }
                i++;
            }
            return RevisionOrder.Instance.Invoke(x).CompareTo(RevisionOrder.Instance.Invoke(y));
        }

        /// <summary>
        /// Sorts the revisions of every group of the kind by the kind's keys, and shows the new
        /// order in the timeline's list box (collapse state and template ids kept).
        /// </summary>
        public static void sortRevisionKind(bool isLarge, SyntheticEventKind kind, RevisionSortKeys sortKeys, DelayCalculation.PartitionedDataset partitioned)
        {
            Timeline timeline = partitioned.timeline;
            var sortKeyArraysByKind = new Dictionary<SyntheticEventKind, List<(RevisionKey, RevisionKeyDirection)>>();
            var compare = new CompareByKeyArray(getOrAddKeyArray(sortKeys, sortKeyArraysByKind, kind));
            var groups = timeline.timelineEventNodesByPeriod.rawArrayUnsafe.SelectMany(p => new CollectEventsForRevision(kind).Invoke(p)).ToArray();
            var sortedGroups = new HashSet<int>();
            foreach (TimelineNode group in groups)
            {
                var rows = group.childList.Select(n => (n.key, ((TimelineNodeType.ScheduleRevision)n.nodeType).item)).ToList();
                rows.Sort((x, y) => compare.Invoke(x, y));
                var byKey = group.childList.ToDictionary(n => n.key);
                group.childList.Clear();
                foreach (var (key, _) in rows)
                {
                    TimelineNode child = byKey[key];
                    child.index = group.childList.Count;
                    group.childList.Add(child);
                }
                sortedGroups.Add(group.key);
            }
            SuperListBoxController listBox = timeline.listBox;
            List<SuperListBoxItem> buf = addToListBoxBuf;
            buf.Clear();
            var items = listBox.Items;
            int idx = 0;
            while (idx < items.Count)
            {
                SuperListBoxItem item = items[idx];
                buf.Add(keepState(listBox, item));
                idx++;
                if (sortedGroups.Contains(item.id))
                {
                    // The group's header row, then its revision rows in the new order.
                    while (idx < items.Count && items[idx].parentId == item.id && !(items[idx].data is ScheduleRevisionProps))
                    {
                        buf.Add(keepState(listBox, items[idx]));
                        idx++;
                    }
                    var rowsById = new Dictionary<int, SuperListBoxItem>();
                    while (idx < items.Count && items[idx].parentId == item.id)
                    {
                        rowsById.Add(items[idx].id, items[idx]);
                        idx++;
                    }
                    foreach (TimelineNode child in timeline.nodesLookup.rawArrayUnsafe[item.id].children)
                    {
                        buf.Add(keepState(listBox, rowsById[child.key]));
                    }
                }
            }
            listBox.SetItems(buf);
            buf.Clear();
        }

        static SuperListBoxItem keepState(SuperListBoxController listBox, SuperListBoxItem item) =>
            new SuperListBoxItem(item.id, item.data, item.parentId, listBox.GetTemplateId(item.id), item.isSelectable,
                item.isFilteredOut, item.isHighlighted, listBox.GetIsCollapsed(item.id), item.isDisabled);

        internal static int compareRevisionSortKeysFromSecond(RevisionSortKeys @this, RevisionSortKeys obj, Unit unitVar) =>
            compareRevisionSortKeysFromSecondWithComparer(LanguagePrimitives.GenericComparer, @this, obj, null);

        internal static int compareRevisionSortKeysFromSecondWithComparer(IComparer comp, RevisionSortKeys @this, RevisionSortKeys obj, Unit unitVar)
        {
            var x = revisionSortKeySlots(@this);
            var y = revisionSortKeySlots(obj);
            for (int i = 1; i < x.Length; i++)
            {
                int c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x[i], y[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        internal static int hashRevisionSortKeys(IEqualityComparer comp, RevisionSortKeys @this, Unit unitVar)
        {
            var x = revisionSortKeySlots(@this);
            int h = 0;
            for (int i = x.Length - 1; i >= 0; i--)
            {
                h = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, x[i]) + ((h << 6) + (h >> 2)));
            }
            return h;
        }

        internal static bool equalsRevisionSortKeysWithComparer(RevisionSortKeys @this, RevisionSortKeys obj, IEqualityComparer comp, Unit unitVar)
        {
            var x = revisionSortKeySlots(@this);
            var y = revisionSortKeySlots(obj);
            for (int i = 2; i < x.Length; i++)
            {
                if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, x[i], y[i])) return false;
            }
            return true;
        }

        internal static bool equalsRevisionSortKeys(RevisionSortKeys @this, RevisionSortKeys obj, Unit unitVar) =>
            equalsRevisionSortKeysWithComparer(@this, obj, LanguagePrimitives.GenericEqualityERComparer, null);

        // ---- Column headers of the revision groups ----

        internal static int compareOrdinalFrom(string[] x, string[] y, int first)
        {
            for (int i = first; i < x.Length; i++)
            {
                int c = string.CompareOrdinal(x[i], y[i]);
                if (c != 0) return c;
            }
            return 0;
        }

        internal static string[] fields3(RevisionGroup3ColumnHeaders h) =>
            new[] { h.column0Label, h.column0ToolTip, h.column1Label, h.column1ToolTip, h.column2Label, h.column2ToolTip };

        internal static int revisionGroup3HeadersCompareFromSecond(RevisionGroup3ColumnHeaders @this, RevisionGroup3ColumnHeaders obj, Unit unitVar) =>
            compareOrdinalFrom(fields3(@this), fields3(obj), 1);

        internal static int revisionGroup3HeadersCompareFromSecondStructural(RevisionGroup3ColumnHeaders @this, RevisionGroup3ColumnHeaders obj, Unit unitVar) =>
            revisionGroup3HeadersCompareFromSecond(@this, obj, null);

        internal static int revisionGroup3HeadersHashCode(RevisionGroup3ColumnHeaders @this, Unit unitVar)
        {
            string[] x = fields3(@this);
            int h = 0;
            for (int i = x.Length - 1; i >= 0; i--)
            {
                h = -1640531527 + ((x[i] == null ? 0 : x[i].GetHashCode()) + ((h << 6) + (h >> 2)));
            }
            return h;
        }

        internal static string[] fields6(RevisionGroup6ColumnHeaders h) =>
            new[] { h.column0Label, h.column0ToolTip, h.column1Label, h.column1ToolTip, h.column2Label, h.column2ToolTip,
                h.column3Label, h.column3ToolTip, h.column4Label, h.column4ToolTip, h.column5Label, h.column5ToolTip };

        internal static int revisionGroup6HeadersCompareFromFourthIfTied(RevisionGroup6ColumnHeaders @this, RevisionGroup6ColumnHeaders obj, int column1LabelOrder, Unit unitVar) =>
            column1LabelOrder > 0 ? column1LabelOrder : compareOrdinalFrom(fields6(@this), fields6(obj), 3);

        internal static int revisionGroup6HeadersCompareFromFourthIfTiedStructural(RevisionGroup6ColumnHeaders @this, RevisionGroup6ColumnHeaders obj, int column1LabelOrder, Unit unitVar) =>
            revisionGroup6HeadersCompareFromFourthIfTied(@this, obj, column1LabelOrder, null);

        // ---- Collapse state ----

        /// <summary>
        /// Adds the list-box rows of a node's subtree to addToListBoxBuf, in display order, each
        /// collapsed as the choice says (the node itself also when forcedCollapsed).
        /// </summary>
        internal static void addSubtreeListBoxItems(IsCollapsedChoice choice, bool forcedCollapsed, TimelineNode node)
        {
            TimelineNodeType nodeType = node.nodeType;
            bool isCollapsed = forcedCollapsed;
            switch (choice)
            {
                case IsCollapsedChoice.NodesInSetsAreCollapsed sets:
                    if (nodeType is TimelineNodeType.ScheduleRevisedEvent revisedEvent)
                        isCollapsed |= sets.item.collapsedRevisedEvents.Contains(revisedEvent.item.batchId);
                    else if (nodeType is TimelineNodeType.ScheduleRevisionGroup group)
                        isCollapsed |= sets.item.collapsedRevisionGroups.Contains((tryGetBatchId(node).Item, group.item.revKind));
                    break;
                default:
                    if (choice.IsEveryRevisionNodeIsCollapsed)
                        isCollapsed |= nodeType.Tag == TimelineNodeType.Tags.ScheduleRevisedEvent || nodeType.Tag == TimelineNodeType.Tags.ScheduleRevisionGroup;
                    break;
            }
            int parentKey = node.parent.IsSome ? node.parent.Item.key : -1;
            if (nodeType.Tag == TimelineNodeType.Tags.ScheduleRevision)
            {
                var (data, templateId, isSelectable) = scheduleRevisionItemWidth(nodeType, null);
                addToListBoxBuf.Add(new SuperListBoxItem(node.key, data, parentKey, templateId, isSelectable, false, false, isCollapsed, false));
            }
            else
            {
                addToListBoxBuf.Add(new SuperListBoxItem(node.key, node, parentKey, nodeType.Tag, true, false, false, isCollapsed, false));
                if (nodeType.Tag == TimelineNodeType.Tags.ScheduleRevisionGroup)
                {
                    addRevisionGroupItem(node, nodeType, null);
                }
            }
            foreach (TimelineNode child in node.children)
            {
                addSubtreeListBoxItems(choice, false, child);
            }
        }
    }
}
