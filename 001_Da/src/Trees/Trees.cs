/*
 * The network of one structure as a forest: every activity hangs under one of its predecessors
 * (the tree edge a measure picks among its predecessor relationships), the other relationships
 * are non-tree edges. Chains follow an activity's first child down to a leaf.
 */
using System;
using System.Collections.Generic;
using Da;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

public static partial class Trees
{
    /// <summary>One step of a chain: the activity and the tree edge (relationship id) it hangs on, -1 for a root.</summary>
    [Serializable]
    public sealed class ChainLink
    {
        public int ActivityId { get; }
        public int Edge { get; }

        public ChainLink(int activityId, int edge)
        {
            ActivityId = activityId;
            Edge = edge;
        }
    }

    [Serializable]
    public sealed class TreeifiedSchedule
    {
        /// <summary>Per activity, the relationship to its tree parent; -1 for roots and absent activities.</summary>
        public TypedIndexArray<int> parentRelIds { get; }
        /// <summary>Per activity, its tree children in topological order.</summary>
        public TypedIndexArray<List<int>> children { get; }
        /// <summary>The root activities in topological order.</summary>
        public int[] roots { get; }
        /// <summary>The chains: from each root and from each child other than the first, down the first children.</summary>
        public ChainLink[][] chains { get; }

        public TreeifiedSchedule(TypedIndexArray<int> parentRelIds, TypedIndexArray<List<int>> children, int[] roots, ChainLink[][] chains)
        {
            this.parentRelIds = parentRelIds;
            this.children = children;
            this.roots = roots;
            this.chains = chains;
        }
    }

    /// <summary>
    /// Builds the forest of the existing activities (tasks) and relationships (links), visiting the
    /// activities in the topological order given: each activity's parent is the predecessor
    /// relationship the measure picks (an index into the activity's existing predecessor
    /// relationships, negative for none). Summary activities stay out of the tree.
    /// </summary>
    public static TreeifiedSchedule treeifySchedule(FSharpFunc<IReadOnlyList<Types.UnifiedRel>, int> pickParent, int[] topologicalOrder, TypedIndexArray<bool> tasks, TypedIndexArray<bool> links, TypedIndexArray<Primavera.ActivityType> activityTypes, Types.UnifiedNetwork network)
    {
        var n = tasks.rawArrayUnsafe.Length;
        var parentRelIds = new int[n];
        System.Array.Fill(parentRelIds, -1);
        var children = new List<int>[n];
        var roots = new List<int>();
        var preds = new List<Types.UnifiedRel>();
        foreach (var act in topologicalOrder)
        {
            if (!tasks.rawArrayUnsafe[act] || activityTypes.rawArrayUnsafe[act] == Primavera.ActivityType.SummaryWBS) continue;
            children[act] = new List<int>();
            preds.Clear();
            var handle = network.cwm.rawArrayUnsafe[act];
            for (var i = 0; i < handle.count; i++)
            {
                var rel = network.cwj.rawArrayUnsafe[handle.offset + i];
                if (links.rawArrayUnsafe[rel.id] && children[rel.predActId] != null) preds.Add(rel);
            }
            var picked = preds.Count == 0 ? -1 : pickParent.Invoke(preds);
            if (picked < 0)
            {
                roots.Add(act);
            }
            else
            {
                parentRelIds[act] = preds[picked].id;
                children[preds[picked].predActId].Add(act);
            }
        }

        var chains = new List<ChainLink[]>();
        var heads = new Stack<int>();
        for (var i = roots.Count - 1; i >= 0; i--) heads.Push(roots[i]);
        while (heads.Count > 0)
        {
            var chain = new List<ChainLink>();
            var act = heads.Pop();
            while (true)
            {
                chain.Add(new ChainLink(act, parentRelIds[act]));
                var kids = children[act];
                for (var i = kids.Count - 1; i >= 1; i--) heads.Push(kids[i]);
                if (kids.Count == 0) break;
                act = kids[0];
            }
            chains.Add(chain.ToArray());
        }
        return new TreeifiedSchedule(new TypedIndexArray<int>(parentRelIds), new TypedIndexArray<List<int>>(children), roots.ToArray(), chains.ToArray());
    }
}
