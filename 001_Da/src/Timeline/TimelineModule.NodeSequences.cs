/*
 * Produces lazy sequences of timeline nodes and text fragments, plus small function objects used
 * when laying out a timeline. The three frontier sequences walk the node tree backwards and yield
 * only "frontier" nodes, meaning nodes that are leaves or collapsed in the list box and are not
 * hidden under a collapsed ancestor. They chain into each other through
 * subtreeExpandedFrontierBackward and expandedFrontierBackwardBefore. Each sequence is a state
 * machine: pc records where to resume, and GenerateNext returns 0 to stop, 1 after setting the
 * current item, or 2 after placing a sequence in next that supplies the remaining items. The
 * remaining classes cover three jobs: selection predicates, folding target-finish statistics
 * across simulation partitions, and sizing period nodes.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using BindingFlags=System.Reflection.BindingFlags;
using OptimizedClosures=Microsoft.FSharp.Core.OptimizedClosures;
using Operators=Microsoft.FSharp.Core.Operators;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Controls;
using Da.Shared;
using Serilog;
using UtilFs;

namespace Da {
    using DiffSim = Simulation.DiffSimulation;

    public static partial class TimelineModule {

        internal sealed partial class ExpandedFrontierBackwardFromNode : GeneratedSequenceBase<TimelineNode> {

          /// <summary>
          /// Decides once, in the default state, whether the start node is itself a frontier node.
          /// If it is, the node is yielded first. Either way, the rest of the output is handed to
          /// expandedFrontierBackwardBefore for the same node.
          /// </summary>
          public override int GenerateNext(ref IEnumerable<TimelineNode> next) {
            switch (pc) {
              case 1:
              case 2:
                break;
              case 3:
                currentIsLeaf = false;
                pc = 4;
                current0 = null;
                return 0;
              case 4:
                current0 = null;
                return 0;
              default:
                // A node with an empty children collection counts as a leaf; leaves are always
                // frontier candidates.
                currentIsLeaf = ((IReadOnlyCollection<TimelineNode>) current.children).Count == 0;
                FSharpValueOption<TimelineNode> fsharpValueOption = current.parent;
                // A root has no ancestors, so the collapsed-ancestor test is skipped and the node
                // only needs to be a leaf or collapsed itself.
                if (fsharpValueOption.IsNone)
                {
                    if (currentIsLeaf || listBox.GetIsCollapsed(current.key))
                    {
                        pc = 2;
                        current0 = current;
                        return 1;
                    }
                }
                else if (!listBox.HasCollapsedAncestor(current.key) && (currentIsLeaf || listBox.GetIsCollapsed(current.key)))
                {
                    // States 1 and 2 both resume at the break below, so after yielding this node
                    // the walk continues backward from it.
                    pc = 1;
                    current0 = current;
                    return 1;
                }
                break;
            }
            // Also reached for an expanded interior node, which is not yielded; its earlier nodes
            // still follow.
            pc = 3;
            next = TimelineModule.expandedFrontierBackwardBefore(timeline, listBox, current);
            return 2;
          }

          /// <summary>
          /// Only moves to the final state, because this sequence holds no nested enumerator that
          /// would need disposing.
          /// </summary>
          public override void Close() {
            pc = 4;
          }

          /// <summary>
          /// Returns false because no state here owns a resource that Close must release.
          /// </summary>
          public override bool CheckClose {
            get {
              return false;
            }
          }

          [DebuggerNonUserCode]
          public override TimelineNode LastGenerated {
            get {
              return current0;
            }
          }

          /// <summary>
          /// Starts a new enumeration from the same timeline, node and list box, with the progress
          /// arguments reset to their initial values.
          /// </summary>
          [DebuggerNonUserCode]
          public override IEnumerator<TimelineNode> GetFreshEnumerator() {
            return (IEnumerator<TimelineNode>) new TimelineModule.ExpandedFrontierBackwardFromNode(timeline, current, listBox, false, 0, (TimelineNode) null);
          }
        }

        /// <summary>
        /// Yields the frontier of one subtree in reverse display order. If the root of the subtree
        /// is a leaf or collapsed, only that root is produced. Otherwise each child's subtree
        /// frontier is produced, from the last child to the first.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class ExpandedFrontierBackwardInListBox : GeneratedSequenceBase<TimelineNode>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SuperListBoxController listBox;
            public TimelineNode node;
            /// <summary>
            /// Walks the child indices from the last down to 0; it is set only once the node turns
            /// out to be expanded with children.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<int> indexEnum;
            /// <summary>
            /// Enumerator over the current child's subtree frontier; it is replaced for each child
            /// and disposed as soon as it runs out.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<TimelineNode> childEnum;
            /// <summary>
            /// State 0 is initial, 1 means the node itself was yielded, 2 to 4 are the child loop,
            /// and 5 is finished.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;
            /// <summary>
            /// Last yielded node, exposed through LastGenerated and cleared when the sequence ends.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TimelineNode current;

            public ExpandedFrontierBackwardInListBox(
              SuperListBoxController listBox,
              TimelineNode node,
              IEnumerator<int> indexEnum,
              IEnumerator<TimelineNode> childEnum,
              int pc,
              TimelineNode current)
            {
                this.listBox = listBox;
                this.node = node;
                this.indexEnum = indexEnum;
                this.childEnum = childEnum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// Resumes the machine at pc. States 3 and 4 both re-enter the child loop: state 3
            /// first drops the child enumerator it had just opened, and state 4 keeps reading from
            /// the active child.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<TimelineNode> next) {
                switch (pc) {
                    // The node was yielded on its own, so there are no children to visit and the
                    // sequence ends.
                    case 1:
                        pc = 5;
                        current = (TimelineNode) null;
                        return 0;
                    case 2:
                        return FinishChildren();
                    case 3:
                        pc = 2;
                        childEnum.Dispose();
                        childEnum = (IEnumerator<TimelineNode>) null;
                        return NextChild(false);
                    case 4:
                        return NextChild(true);
                    case 5:
                        current = (TimelineNode) null;
                        return 0;
                    default:
                        // A collapsed node hides its children, so it stands for its whole subtree
                        // even when it has children.
                        if (((IReadOnlyCollection<TimelineNode>) node.children).Count == 0 || listBox.GetIsCollapsed(node.key)) {
                            pc = 1;
                            current = node;
                            return 1;
                        }
                        // The range is built from start, step and stop. With three children it
                        // gives 2, 1, 0, which produces the subtrees in backward order.
                        indexEnum = Operators.OperatorIntrinsics.RangeInt32(((IReadOnlyCollection<TimelineNode>) node.children).Count - 1, -1, 0).GetEnumerator();
                        pc = 2;
                        return NextChild(false);
                }
            }

            /// <summary>
            /// Drains the active child enumerator one item per call. When that enumerator is empty,
            /// it is disposed and the next index is opened; the loop repeats until an item is found
            /// or the indices are used up.
            /// </summary>
            private int NextChild(bool childActive) {
                while (true) {
                    if (childActive) {
                        if (childEnum.MoveNext()) {
                            TimelineNode timelineNode = childEnum.Current;
                            pc = 4;
                            current = timelineNode;
                            return 1;
                        }
                        pc = 2;
                        childEnum.Dispose();
                        childEnum = (IEnumerator<TimelineNode>) null;
                    }
                    if (!indexEnum.MoveNext())
                        return FinishChildren();
                    // The recursion goes through subtreeExpandedFrontierBackward, so deeper levels
                    // follow the same leaf-or-collapsed rule.
                    childEnum = TimelineModule.subtreeExpandedFrontierBackward(listBox, node.children[indexEnum.Current]).GetEnumerator();
                    pc = 3;
                    childActive = true;
                }
            }

            /// <summary>
            /// Disposes the index enumerator and clears current, so a finished sequence holds no
            /// reference to the last node.
            /// </summary>
            private int FinishChildren() {
                pc = 5;
                indexEnum.Dispose();
                indexEnum = (IEnumerator<int>) null;
                current = (TimelineNode) null;
                return 0;
            }

            /// <summary>
            /// Releases any open enumerators, innermost first, and loops until the final state is
            /// reached. pc is moved past each step before calling Dispose, so a throwing Dispose is
            /// not retried. The last exception caught is rethrown after cleanup, with
            /// RuntimeWrappedException unwrapped to its inner object.
            /// </summary>
            public override void Close() {
                Exception exception = null;
                while (pc != 5) {
                    try {
                        // States 3 and 4 mean a child enumerator is open; that enumerator is
                        // disposed before the index enumerator it came from.
                        if (pc == 3 || pc == 4) {
                            pc = 2;
                            childEnum.Dispose();
                        }
                        if (pc == 2) {
                            pc = 5;
                            indexEnum.Dispose();
                        }
                        pc = 5;
                        current = (TimelineNode) null;
                    } catch (Exception ex) {
                        exception = !(ex is RuntimeWrappedException) ? ex : (Exception) ((RuntimeWrappedException) (object) ex).WrappedException;
                    }
                }

                if (exception != null)
                    throw exception;
            }

            /// <summary>
            /// Reports true exactly while the index enumerator or a child enumerator may be open
            /// and Close has work to do.
            /// </summary>
            public override bool CheckClose {
                get {
                    switch (pc) {
                        case 2:
                        case 3:
                        case 4:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            [DebuggerNonUserCode]
            public override TimelineNode LastGenerated {
              get {
                return current;
              }
            }

            /// <summary>
            /// A fresh enumeration needs only the list box and node; every other field starts empty
            /// with pc at 0.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<TimelineNode> GetFreshEnumerator() {
              return (IEnumerator<TimelineNode>) new TimelineModule.ExpandedFrontierBackwardInListBox(listBox, node, (IEnumerator<int>) null, (IEnumerator<TimelineNode>) null, 0, (TimelineNode) null);
            }
        }

        /// <summary>
        /// Yields the frontier nodes that come before a given node, nearest first. For a root, it
        /// yields the subtree frontiers of the earlier period roots and then stops. For any other
        /// node, it yields the subtree frontiers of the earlier siblings and then continues with
        /// expandedFrontierBackwardBefore for the parent.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class ExpandedFrontierBackwardInTimeline : GeneratedSequenceBase<TimelineNode> {
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public Timeline timeline;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public SuperListBoxController listBox;
          /// <summary>
          /// The node the walk starts from; it is not itself yielded here.
          /// </summary>
          public TimelineNode node;
          /// <summary>
          /// Set from node.parent in the default state; it is used both for sibling lookup and as
          /// the point where the upward continuation starts.
          /// </summary>
          public TimelineNode parent;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public IEnumerator<int> indexEnum;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public IEnumerator<TimelineNode> childEnum;
          /// <summary>
          /// Indices of earlier period roots, counting down; used only when the start node is a
          /// root.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public IEnumerator<int> rootIndexEnum;
          /// <summary>
          /// Enumerator over one earlier root's subtree frontier.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public IEnumerator<TimelineNode> rootEnum;
          /// <summary>
          /// 1 to 3 cover the sibling loop, 4 follows the handover to the parent, 5 to 7 cover the
          /// root loop, and 8 is finished.
          /// </summary>
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public int pc;
          [DebuggerBrowsable(DebuggerBrowsableState.Never)]
          public TimelineNode current;

          public ExpandedFrontierBackwardInTimeline(
              Timeline                   timeline, 
              SuperListBoxController     listBox, 
              TimelineNode               node, 
              TimelineNode               parent, 
              IEnumerator<int>           indexEnum, 
              IEnumerator<TimelineNode>  childEnum, 
              IEnumerator<int>           rootIndexEnum, 
              IEnumerator<TimelineNode>  rootEnum, 
              int                        pc, 
              TimelineNode               current) {
              this.timeline = timeline;
              this.listBox = listBox;
              this.node = node;
              this.parent = parent;
              this.indexEnum = indexEnum;
              this.childEnum = childEnum;
              this.rootIndexEnum = rootIndexEnum;
              this.rootEnum = rootEnum;
              this.pc = pc;
              this.current = current;
          }

          /// <summary>
          /// States 2 and 3 re-enter the sibling loop and states 6 and 7 re-enter the root loop,
          /// each either discarding or continuing its nested enumerator. State 1 jumps straight to
          /// the parent handover.
          /// </summary>
          public override int GenerateNext(ref IEnumerable<TimelineNode> next) {
            switch (pc) {
              // Reached when the siblings are exhausted; the index enumerator is released before
              // moving up to the parent.
              case 1:
                pc = 8;
                indexEnum.Dispose();
                indexEnum = (IEnumerator<int>) null;
                return YieldParentSequence(ref next);
              case 2:
                pc = 1;
                childEnum.Dispose();
                childEnum = (IEnumerator<TimelineNode>) null;
                return NextSibling(false, ref next);
              case 3:
                return NextSibling(true, ref next);
              // After the handover to the parent's sequence, the parent reference is dropped and
              // the sequence ends.
              case 4:
                parent = (TimelineNode) null;
                pc = 8;
                current = (TimelineNode) null;
                return 0;
              case 5:
                return FinishRoots();
              case 6:
                pc = 5;
                rootEnum.Dispose();
                rootEnum = (IEnumerator<TimelineNode>) null;
                return NextRoot(false);
              case 7:
                return NextRoot(true);
              case 8:
                current = (TimelineNode) null;
                return 0;
              default:
                FSharpValueOption<TimelineNode> fsharpValueOption = node.parent;
                // Roots have no earlier siblings inside a parent, so the earlier period roots of
                // the timeline play that part.
                if (fsharpValueOption.IsNone)
                {
                    // For a root at index 2 this visits roots 1 and then 0. A root at index 0
                    // gives an empty range and yields nothing.
                    rootIndexEnum = Operators.OperatorIntrinsics.RangeInt32(node.index - 1, -1, 0).GetEnumerator();
                    pc = 5;
                    return NextRoot(false);
                }
                parent = fsharpValueOption.Value;
                // Siblings under a collapsed ancestor are not visible, so they are skipped and the
                // walk goes straight up to the parent.
                if (listBox.HasCollapsedAncestor(node.key))
                    return YieldParentSequence(ref next);
                // Visits only earlier siblings: for a node at index 0 the range is empty and
                // control passes directly to the parent.
                indexEnum = Operators.OperatorIntrinsics.RangeInt32(node.index - 1, -1, 0).GetEnumerator();
                pc = 1;
                return NextSibling(false, ref next);
            }
          }

          /// <summary>
          /// Yields every item of the current root's subtree frontier before opening the next
          /// earlier root. When the root indices run out the sequence stops, because there is
          /// nothing before the first root.
          /// </summary>
          private int NextRoot(bool rootActive) {
            while (true) {
              if (rootActive) {
                if (rootEnum.MoveNext()) {
                  TimelineNode timelineNode = rootEnum.Current;
                  pc = 7;
                  current = timelineNode;
                  return 1;
                }
                pc = 5;
                rootEnum.Dispose();
                rootEnum = (IEnumerator<TimelineNode>) null;
              }
              if (!rootIndexEnum.MoveNext())
                return FinishRoots();
              // Roots are read directly from the period roots' backing array by index.
              rootEnum = TimelineModule.subtreeExpandedFrontierBackward(listBox, timeline.periodRoots.rawArrayUnsafe[rootIndexEnum.Current]).GetEnumerator();
              pc = 6;
              rootActive = true;
            }
          }

          private int FinishRoots() {
            pc = 8;
            rootIndexEnum.Dispose();
            rootIndexEnum = (IEnumerator<int>) null;
            current = (TimelineNode) null;
            return 0;
          }

          /// <summary>
          /// Works like the root loop but over parent.children. The difference is what happens when
          /// the indices run out: instead of stopping, it hands the rest of the walk to the
          /// parent's backward sequence.
          /// </summary>
          private int NextSibling(bool childActive, ref IEnumerable<TimelineNode> next) {
            while (true) {
              if (childActive) {
                if (childEnum.MoveNext()) {
                  TimelineNode timelineNode = childEnum.Current;
                  pc = 3;
                  current = timelineNode;
                  return 1;
                }
                pc = 1;
                childEnum.Dispose();
                childEnum = (IEnumerator<TimelineNode>) null;
              }
              // All earlier siblings are done, so the index enumerator is disposed before moving
              // upward.
              if (!indexEnum.MoveNext()) {
                pc = 8;
                indexEnum.Dispose();
                indexEnum = (IEnumerator<int>) null;
                return YieldParentSequence(ref next);
              }
              childEnum = TimelineModule.subtreeExpandedFrontierBackward(listBox, parent.children[indexEnum.Current]).GetEnumerator();
              pc = 2;
              childActive = true;
            }
          }

          /// <summary>
          /// The parent itself is not yielded here, since it is expanded; the sequence placed in
          /// next continues from the parent and returns 2 so it supplies all remaining items.
          /// </summary>
          private int YieldParentSequence(ref IEnumerable<TimelineNode> next) {
            pc = 4;
            next = TimelineModule.expandedFrontierBackwardBefore(timeline, listBox, parent);
            return 2;
          }

          /// <summary>
          /// Disposes whichever of the sibling or root enumerator pairs is open, each inner one
          /// before its outer one. The rules match the other Close: pc advances before each
          /// Dispose, and the last captured exception is rethrown once the final state is reached.
          /// </summary>
          public override void Close() {
            Exception exception = null;
            while (pc != 8) {
              try {
                if (pc == 2 || pc == 3) {
                  pc = 1;
                  childEnum.Dispose();
                }
                if (pc == 1) {
                  pc = 8;
                  indexEnum.Dispose();
                }
                if (pc == 6 || pc == 7) {
                  pc = 5;
                  rootEnum.Dispose();
                }
                if (pc == 5) {
                  pc = 8;
                  rootIndexEnum.Dispose();
                }
                pc = 8;
                current = (TimelineNode) null;
              } catch (Exception ex) {
                exception = !(ex is RuntimeWrappedException) ? ex : (Exception) ((RuntimeWrappedException) (object) ex).WrappedException;
              }
            }

            if (exception != null)
              throw exception;
          }

          /// <summary>
          /// True in the states where a sibling or root enumerator may still be open; false before
          /// starting, after the handover, and at the end.
          /// </summary>
          public override bool CheckClose {
            get {
              switch (pc) {
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                case 7:
                  return true;
                default:
                  return false;
              }
            }
          }

          [DebuggerNonUserCode]
          public override TimelineNode LastGenerated {
            get {
              return current;
            }
          }

          [DebuggerNonUserCode]
          public override IEnumerator<TimelineNode> GetFreshEnumerator()
            {
                return (IEnumerator<TimelineNode>) new TimelineModule.ExpandedFrontierBackwardInTimeline(timeline, listBox, node,
                    (TimelineNode) null, (IEnumerator<int>) null, (IEnumerator<TimelineNode>) null,
                    (IEnumerator<int>) null, (IEnumerator<TimelineNode>) null, 0, (TimelineNode) null);
            }
        }

        /// <summary>
        /// Selection predicate that accepts any node the list box has not filtered out.
        /// </summary>
        [Serializable]
        internal sealed class FirstVisibleSelectableNode : FSharpFunc<TimelineNode, bool>
        {
          public Timeline timeline;

          [DebuggerNonUserCode]
          internal FirstVisibleSelectableNode(Timeline timeline)
        {
          this.timeline = timeline;
        }

          public override bool Invoke(TimelineNode node) {
            return !timeline.listBox.GetIsFilteredOut(node.key);
          }
        }

        /// <summary>
        /// Accepts nodes that are not filtered out and whose key differs from the current node's
        /// key. This keeps a search from landing back on the node it started from.
        /// </summary>
        [Serializable]
        internal sealed class PrevVisibleSelectableNode : FSharpFunc<TimelineNode, bool>
        {
          public TimelineNodePtr current;
          public TimelineNode currentNode;

          [DebuggerNonUserCode]
          internal PrevVisibleSelectableNode(TimelineNodePtr current, TimelineNode currentNode)
          {
            this.current = current;
            this.currentNode = currentNode;
          }

          /// <summary>
          /// The comparison is by key, so another node object with the same key is also rejected.
          /// </summary>
          public override bool Invoke(TimelineNode node) {
            return node.key != currentNode.key && !current.timeline.listBox.GetIsFilteredOut(node.key);
          }
        }

        /// <summary>
        /// Uses the same test as the previous-node predicate, and excludes the current key for the
        /// same reason.
        /// </summary>
        [Serializable]
        internal sealed class NextVisibleSelectableNode : FSharpFunc<TimelineNode, bool>
        {
          public TimelineNodePtr current;
          public TimelineNode currentNode;

          [DebuggerNonUserCode]
          internal NextVisibleSelectableNode(TimelineNodePtr current, TimelineNode currentNode)
        {
          this.current = current;
          this.currentNode = currentNode;
        }

          public override bool Invoke(TimelineNode node) {
            return node.key != currentNode.key && !current.timeline.listBox.GetIsFilteredOut(node.key);
          }
        }

        /// <summary>
        /// Folder for a map-fold over partitions. The state is the running target-finish value, and
        /// each step returns that partition's stats together with the updated running value.
        /// </summary>
        [Serializable]
        internal sealed class PartitionTargetFinishStatsFolder : OptimizedClosures.FSharpFunc<int, SimulationEventPartition, Tuple<TargetFinishStats, int>> {
          public DiffSim sim;

          /// <summary>
          /// The same dictionary instance is passed to compileTargetFinishStats for every partition
          /// within one fold.
          /// </summary>
          public Dictionary<(int, TimelineSubEventType), (int, int)> subEventCounters;

          [DebuggerNonUserCode]
          internal PartitionTargetFinishStatsFolder(
            DiffSim sim,
            Dictionary<(int, TimelineSubEventType), (int, int)> subEventCounters)
          {
            this.sim = sim;
            this.subEventCounters = subEventCounters;
          }

          /// <summary>
          /// The next partition starts where this one left off. For example, starting at 100 with a
          /// netImpact of -3, the following partition receives 97.
          /// </summary>
          public override Tuple<TargetFinishStats, int> Invoke(
            int targetFinish,
            SimulationEventPartition evt)
          {
            TargetFinishStats stats = TimelineModule.compileTargetFinishStats(
              this.subEventCounters, this.sim, targetFinish, evt);
            return new Tuple<TargetFinishStats, int>(stats, targetFinish + stats.netImpact);
          }
        }

        /// <summary>
        /// Splits a simulation into event partitions according to the stored scheme, then computes
        /// target-finish stats for each partition in order. It returns the partitions, the stats
        /// and the input simulation together.
        /// </summary>
        [Serializable]
        internal sealed class SimulationPartitioner : FSharpFunc<DiffSim, (SimulationEventPartition[], TargetFinishStats[], DiffSim)> {
          public TimelinePartitionScheme partitionScheme;

          public DateTime baseDate;

          [DebuggerNonUserCode]
          internal SimulationPartitioner(TimelinePartitionScheme partitionScheme, DateTime baseDate)
          {
            this.partitionScheme = partitionScheme;
            this.baseDate = baseDate;
          }

          public override (SimulationEventPartition[], TargetFinishStats[], DiffSim) Invoke(DiffSim sim)
          {
            SimulationEventPartition[] arrEventPartitions;
            // Tag 1 selects daily and tag 2 selects weekly partitioning, both anchored at
            // baseDate; any other tag uses the compressed partitioning, which takes no date.
            switch (partitionScheme.Tag) {
              case 1:
                arrEventPartitions = TimelineModule.partitionSimulationDaily(baseDate, sim);
                break;
              case 2:
                arrEventPartitions = TimelineModule.partitionSimulationWeekly(baseDate, sim);
                break;
              default:
                arrEventPartitions = TimelineModule.partitionSimulationCompressed(sim);
                break;
            }

            // A new dictionary is created on every call, so counters never carry over between
            // simulations.
            Dictionary<(int, TimelineSubEventType), (int, int)> subEventCounters =
                new Dictionary<(int, TimelineSubEventType), (int, int)>();
            // Seeded with the simulation's initial target finish. Item1 keeps the stats array,
            // which has one entry per partition; the final running value is discarded.
            TargetFinishStats[] arrTargetFinishStats = ArrayModule.MapFold<SimulationEventPartition, int, TargetFinishStats>(
                new TimelineModule.PartitionTargetFinishStatsFolder(sim, subEventCounters), sim.initialTargetFinish, arrEventPartitions).Item1;
            return (arrEventPartitions, arrTargetFinishStats, sim);
          }
        }

        /// <summary>
        /// Yields a "Data Period: " label, then the start date's fragments, then an arrow
        /// separator, and finally hands over to the finish date's fragments. State 0 is initial, 1
        /// opens the start-date enumerator, 2 and 3 iterate it, 4 follows the arrow, 5 follows the
        /// handover, and 6 is done.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        internal sealed class DataPeriodTextFragments : GeneratedSequenceBase<TextFragment>
        {
            public DateTime periodStartDate;
            public DateTime periodFinishDate;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<TextFragment> fragmentEnum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TextFragment current;

            public DataPeriodTextFragments(
              DateTime periodStartDate,
              DateTime periodFinishDate,
              IEnumerator<TextFragment> fragmentEnum,
              int pc,
              TextFragment current)
          {
            this.periodStartDate = periodStartDate;
            this.periodFinishDate = periodFinishDate;
            this.fragmentEnum = fragmentEnum;
            this.pc = pc;
            this.current = current;
          }

          /// <summary>
          /// Each case resumes right after the last item produced; states 3 and 2 continue or
          /// finish the start-date fragments.
          /// </summary>
          public override int GenerateNext(ref IEnumerable<TextFragment> next) {
            switch (pc) {
              // The start-date fragments are read one at a time so each can be yielded
              // individually.
              case 1:
                fragmentEnum = ((IEnumerable<TextFragment>) Da.Shared.Helpers.getNiceDateTimeFragmentsWithYear(periodStartDate)).GetEnumerator();
                pc = 2;
                return NextStartFragment();
              case 2:
                return FinishStartFragments();
              case 3:
                return NextStartFragment();
              // The finish-date fragments are not copied; they are placed in next and supply the
              // rest of the output.
              case 4:
                pc = 5;
                next = Da.Shared.Helpers.getNiceDateTimeFragmentsWithYear(periodFinishDate);
                return 2;
              case 5:
                pc = 6;
                current = default(TextFragment);
                return 0;
              case 6:
                current = default(TextFragment);
                return 0;
              // The label is always the first fragment, before any date text.
              default:
                pc = 1;
                current = new TextFragment("Data Period: ", TextFragmentEmphasis.Accent);
                return 1;
            }
          }

          private int NextStartFragment() {
            if (fragmentEnum.MoveNext())
            {
                TextFragment fragment = fragmentEnum.Current;
                pc = 3;
                current = fragment;
                return 1;
            }
            return FinishStartFragments();
          }

          /// <summary>
          /// pc is set to the done state before Dispose runs, so a throwing Dispose leaves the
          /// machine finished rather than stuck in the loop. Only after Dispose does pc move to 4
          /// and the arrow become current.
          /// </summary>
          private int FinishStartFragments() {
            pc = 6;
            fragmentEnum.Dispose();
            fragmentEnum = (IEnumerator<TextFragment>) null;
            pc = 4;
            current = new TextFragment(" → ", TextFragmentEmphasis.Accent);
            return 1;
          }

          /// <summary>
          /// Only the start-date enumerator can be open, in states 2 and 3, so that is the only
          /// thing disposed; the last exception caught is rethrown after the loop.
          /// </summary>
          public override void Close() {
            Exception exception = (Exception) null;
            while (pc != 6)
            {
              try
              {
                if (pc == 2 || pc == 3)
                {
                  pc = 6;
                  fragmentEnum.Dispose();
                }
                pc = 6;
                current = default(TextFragment);
              }
              catch (Exception ex)
              {
                exception = !(ex is RuntimeWrappedException) ? ex : (Exception) ((RuntimeWrappedException) (object) ex).WrappedException;
              }
            }
            if (exception != null)
              throw exception;
          }

          /// <summary>
          /// True only while the start-date enumerator may be open.
          /// </summary>
          public override bool CheckClose
          {
            get
            {
              switch (pc)
              {
                case 2:
                case 3:
                  return true;
                default:
                  return false;
              }
            }
          }

          [DebuggerNonUserCode]
          public override TextFragment LastGenerated
          {
            get
            {
              return current;
            }
          }

          [DebuggerNonUserCode]
          public override IEnumerator<TextFragment> GetFreshEnumerator()
          {
            TextFragment textFragment = default(TextFragment);
            return (IEnumerator<TextFragment>) new TimelineModule.DataPeriodTextFragments(periodStartDate, periodFinishDate, (IEnumerator<TextFragment>) null, 0, textFragment);
          }
        }

        /// <summary>
        /// Measures a period node as the larger of its total delay and its total recovery. Any node
        /// that is not a period throws.
        /// </summary>
        [Serializable]
        internal sealed class PeriodMaxPushPullSize : FSharpFunc<TimelineNode, int>
        {
            /// <summary>
            /// The function keeps no state, so one shared instance is reused.
            /// </summary>
            internal static readonly PeriodMaxPushPullSize cek = new PeriodMaxPushPullSize();

            [DebuggerNonUserCode]
            internal PeriodMaxPushPullSize()
            {
            }

            public override int Invoke(TimelineNode node)
            {
                // For delay 4 with other delay 1, and recovery 2 with other recovery 2, the sums
                // are 5 and 4, so the result is 5.
                return node.nodeType is TimelineNodeType.TimelinePeriod item1
                  ? Math.Max(
                    item1.item.targetFinishStats.delayAmount + item1.item.targetFinishStats.otherDelayAmount,
                    item1.item.targetFinishStats.recoveryAmount + item1.item.targetFinishStats.otherRecoveryAmount)
                  : throw new Exception("impossible");
            }
        }

        [Serializable]
        internal sealed partial class IntervalNormalizer : FSharpFunc<
            (CoordinateInterval, PushPullType),
            (CoordinateInterval, PushPullType)>
        {
          /// <summary>
          /// Stored together with invEventLength when the function is created; both values are
          /// fixed for the lifetime of the instance.
          /// </summary>
          public double eventStart;

          public double invEventLength;

          [DebuggerNonUserCode]
          internal IntervalNormalizer(double eventStart, double invEventLength)
          {
            this.eventStart = eventStart;
            this.invEventLength = invEventLength;
          }
        }
    }
}
