using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

namespace Da
{
    public static partial class DelayCalculation
    {
        /// <summary>Whether the existing tasks and links hold a cycle (depth-first over predecessors).</summary>
        internal static bool containsCycle(Types.UnifiedNetwork network, Stack<int> stack, TypedIndexArray<VisitState> visited, TypedIndexArray<bool> tasks, TypedIndexArray<bool> links) =>
            topologicalOrder(network, stack, visited, tasks, links, null);

        /// <summary>The existing tasks in a topological order of the existing links (predecessors first).</summary>
        internal static int[] sortTopologically(Types.UnifiedNetwork network, Stack<int> stack, TypedIndexArray<VisitState> visited, TypedIndexArray<bool> tasks, TypedIndexArray<bool> links)
        {
            var order = new List<int>();
            topologicalOrder(network, stack, visited, tasks, links, order);
            return order.ToArray();
        }

        /// <summary>Depth-first post-order over the predecessors; true when a cycle is met.</summary>
        private static bool topologicalOrder(Types.UnifiedNetwork network, Stack<int> stack, TypedIndexArray<VisitState> visited, TypedIndexArray<bool> tasks, TypedIndexArray<bool> links, List<int> order)
        {
            var states = visited.rawArrayUnsafe;
            System.Array.Fill(states, VisitState.NotVisited);
            stack.Clear();
            var hasCycle = false;
            for (var root = 0; root < network.cwg; root++)
            {
                if (!tasks.rawArrayUnsafe[root] || !states[root].IsNotVisited) continue;
                stack.Push(root);
                while (stack.Count > 0)
                {
                    var act = stack.Peek();
                    switch (states[act].Tag)
                    {
                        case VisitState.Tags.NotVisited:
                            states[act] = VisitState.Visiting;
                            var handle = network.cwm.rawArrayUnsafe[act];
                            for (var i = handle.count - 1; i >= 0; i--)
                            {
                                var rel = network.cwj.rawArrayUnsafe[handle.offset + i];
                                if (!links.rawArrayUnsafe[rel.id] || !tasks.rawArrayUnsafe[rel.predActId]) continue;
                                if (states[rel.predActId].IsNotVisited) stack.Push(rel.predActId);
                                else if (states[rel.predActId].IsVisiting) hasCycle = true;
                            }
                            break;
                        case VisitState.Tags.Visiting:
                            stack.Pop();
                            states[act] = VisitState.Visited;
                            order?.Add(act);
                            break;
                        default:
                            stack.Pop();
                            break;
                    }
                }
            }
            return hasCycle;
        }

        /// <summary>
        /// Analyses one tree of analyzeStructureOfDataset into the structure of the snapshots from
        /// its first one on: the topological order and every activity's rank in it.
        /// </summary>
        [Serializable]
        internal sealed class TreeStructureAnalyzer : OptimizedClosures.FSharpFunc<int, Tuple<int, int[], Trees.TreeifiedSchedule>, ScheduleStructure.AnalyzedStructure>
        {
            public FSharpFunc<int, Unit> reportPercent;
            public DiffedDataset dataset;
            public Types.UnifiedNetwork network;
            public TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes;
            public Dictionary<int, double> percentCompleteByStructure;

            internal TreeStructureAnalyzer(FSharpFunc<int, Unit> reportPercent, DiffedDataset dataset, Types.UnifiedNetwork network, TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, Dictionary<int, double> percentCompleteByStructure)
            {
                this.reportPercent = reportPercent;
                this.dataset = dataset;
                this.network = network;
                this.globalWbsNodes = globalWbsNodes;
                this.percentCompleteByStructure = percentCompleteByStructure;
            }

            public override ScheduleStructure.AnalyzedStructure Invoke(int structureId, Tuple<int, int[], Trees.TreeifiedSchedule> tree)
            {
                var order = tree.Item2;
                var rank = new int[network.cwg];
                System.Array.Fill(rank, int.MaxValue);
                for (var i = 0; i < order.Length; i++) rank[order[i]] = i;
                lock (percentCompleteByStructure)
                {
                    percentCompleteByStructure[structureId] = 1.0;
                    reportStructureAnalysisProgress(reportPercent, percentCompleteByStructure, null);
                }
                return new ScheduleStructure.AnalyzedStructure(tree.Item1, tree.Item3, order, new TypedIndexArray<int>(rank));
            }
        }

        /// <summary>
        /// Picks, among an activity's predecessor relationships, the most inward one: the one whose
        /// two activities share the deepest WBS node (the first such). -1 for none.
        /// </summary>
        [Serializable]
        internal sealed class MostInwardPredecessorPicker : FSharpFunc<IEnumerable<Types.UnifiedRel>, int>
        {
            public TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes;
            public TypedIndexArray<int> actWbsNodes;

            internal MostInwardPredecessorPicker(TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, TypedIndexArray<int> actWbsNodes)
            {
                this.globalWbsNodes = globalWbsNodes;
                this.actWbsNodes = actWbsNodes;
            }

            public override int Invoke(IEnumerable<Types.UnifiedRel> rels)
            {
                int best = -1, bestDepth = -1, i = 0;
                foreach (var rel in rels)
                {
                    var depth = sharedWbsDepth(globalWbsNodes, actWbsNodes, rel);
                    if (depth > bestDepth) { best = i; bestDepth = depth; }
                    i++;
                }
                return best;
            }
        }

        /// <summary>The full code of an activity's WBS node.</summary>
        [Serializable]
        internal sealed class ActivityWbsCode : FSharpFunc<int, string>
        {
            public TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes;
            public TypedIndexArray<int> actWbsNodes;

            internal ActivityWbsCode(TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, TypedIndexArray<int> actWbsNodes)
            {
                this.globalWbsNodes = globalWbsNodes;
                this.actWbsNodes = actWbsNodes;
            }

            public override string Invoke(int actId) => globalWbsNodes.rawArrayUnsafe[actWbsNodes.rawArrayUnsafe[actId]].fullCode;
        }

        /// <summary>The full code of the deepest WBS node common to a chain's activities.</summary>
        [Serializable]
        internal sealed class ChainCommonWbsCode : FSharpFunc<Trees.ChainLink[], string>
        {
            public TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes;
            public TypedIndexArray<int> actWbsNodes;

            internal ChainCommonWbsCode(TypedIndexArray<Types.UnifiedWbsNode> globalWbsNodes, TypedIndexArray<int> actWbsNodes)
            {
                this.globalWbsNodes = globalWbsNodes;
                this.actWbsNodes = actWbsNodes;
            }

            public override string Invoke(Trees.ChainLink[] chain)
            {
                if (chain.Length == 0) return "";
                var common = globalWbsNodes.rawArrayUnsafe[actWbsNodes.rawArrayUnsafe[chain[0].ActivityId]];
                foreach (var link in chain)
                    common = WbsTrees.getDeepestCommonAncestor(common, globalWbsNodes.rawArrayUnsafe[actWbsNodes.rawArrayUnsafe[link.ActivityId]]);
                return common.fullCode;
            }
        }

        internal sealed partial class StructureProgressUpdater
        {
            public override Unit Invoke(int structureId, Tuple<int, int[], Trees.TreeifiedSchedule> tree)
            {
                percentCompleteByStructure[structureId] = 0.0;
                return null;
            }
        }
    }
}
