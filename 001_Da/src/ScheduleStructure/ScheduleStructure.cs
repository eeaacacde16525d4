/*
 * The structure of the unified network: the activities and relationships a span of snapshots
 * holds, in one topological order (AnalyzedStructure), and the structure changes between two snapshots grouped
 * into batches of connected changes (StructureChangeBatch), each made of fragnets (groups of
 * activities added or deleted together, with their relationships) and single relationships.
 */
using System;
using System.Collections.Generic;
using Da;
using UtilFs.Collections;

public static partial class ScheduleStructure
{
    /// <summary>
    /// The structure the snapshots from cnf on share: the tree the network view draws (cng), the
    /// topological order of its activities (cni) and each activity's rank in it (cnj).
    /// </summary>
    [Serializable]
    public sealed class AnalyzedStructure
    {
        public int cnf { get; }
        public Trees.TreeifiedSchedule cng { get; }
        public int[] cni { get; }
        public TypedIndexArray<int> cnj { get; }

        public AnalyzedStructure(int firstSnapshot, Trees.TreeifiedSchedule tree, int[] topologicalOrder, TypedIndexArray<int> topologicalRank)
        {
            cnf = firstSnapshot;
            cng = tree;
            cni = topologicalOrder;
            cnj = topologicalRank;
        }
    }

    /// <summary>Activities added or deleted together (cmp) and the relationships attached to them (cmq).</summary>
    [Serializable]
    public sealed class Fragnet
    {
        public int[] cmp { get; }
        public int[] cmq { get; }

        public Fragnet(int[] activities, int[] relationships)
        {
            cmp = activities;
            cmq = relationships;
        }
    }

    /// <summary>
    /// Connected structure changes: added fragnets (cmu), removed fragnets (cmv) and the added and
    /// removed relationships between activities that exist on both sides.
    /// </summary>
    [Serializable]
    public sealed class StructureChangeBatch
    {
        public Fragnet[] cmu { get; }
        public Fragnet[] cmv { get; }
        public int[] addedRelationships { get; }
        public int[] removedRelationships { get; }

        public StructureChangeBatch(Fragnet[] addedFragnets, Fragnet[] removedFragnets, int[] addedRelationships, int[] removedRelationships)
        {
            cmu = addedFragnets;
            cmv = removedFragnets;
            this.addedRelationships = addedRelationships;
            this.removedRelationships = removedRelationships;
        }

        public IEnumerable<int> IterateAllAddedActivities()
        {
            foreach (var f in cmu) foreach (var a in f.cmp) yield return a;
        }

        public IEnumerable<int> IterateAllRemovedActivities()
        {
            foreach (var f in cmv) foreach (var a in f.cmp) yield return a;
        }

        public IEnumerable<int> IterateAllAddedFragnetRelationships()
        {
            foreach (var f in cmu) foreach (var r in f.cmq) yield return r;
        }

        public IEnumerable<int> IterateAllRemovedFragnetRelationships()
        {
            foreach (var f in cmv) foreach (var r in f.cmq) yield return r;
        }

        /// <summary>The relationships added between existing activities and those of the added fragnets, each once.</summary>
        public IEnumerable<int> IterateAllAddedRelationships() => System.Linq.Enumerable.Union(addedRelationships, IterateAllAddedFragnetRelationships());

        /// <summary>The relationships removed between remaining activities and those of the removed fragnets, each once.</summary>
        public IEnumerable<int> IterateAllRemovedRelationships() => System.Linq.Enumerable.Union(removedRelationships, IterateAllRemovedFragnetRelationships());
    }

    /// <summary>
    /// Groups the given activities into fragnets: sets connected by relationships of the snapshot
    /// whose both ends are in the group. Each fragnet carries every relationship of the snapshot
    /// attached to its activities.
    /// </summary>
    public static Fragnet[] getFragnets(List<int> tasks, Types.UnifiedNetwork network, Types.ScheduleSnapshot snapshot)
    {
        if (tasks.Count == 0) return new Fragnet[0];
        var inSet = new HashSet<int>(tasks);
        var relExists = snapshot.relationshipExists.rawArrayUnsafe;
        var seen = new HashSet<int>();
        var stack = new Stack<int>();
        var fragnets = new List<Fragnet>();
        foreach (var start in tasks)
        {
            if (!seen.Add(start)) continue;
            var acts = new List<int>();
            var rels = new List<int>();
            stack.Push(start);
            while (stack.Count > 0)
            {
                var act = stack.Pop();
                acts.Add(act);
                foreach (var rel in relsOf(network, act))
                {
                    if (!relExists[rel.id]) continue;
                    var other = rel.predActId == act ? rel.succActId : rel.predActId;
                    // A relationship inside the fragnet is met from both ends: keep it once.
                    if (!inSet.Contains(other) || rel.succActId == act) rels.Add(rel.id);
                    if (inSet.Contains(other) && seen.Add(other)) stack.Push(other);
                }
            }
            acts.Sort();
            rels.Sort();
            fragnets.Add(new Fragnet(acts.ToArray(), rels.ToArray()));
        }
        return fragnets.ToArray();
    }

    /// <summary>
    /// Batches the structure changes of one diff: fragnets and single relationships that touch a
    /// common activity go into one batch. Relationships carried by a fragnet are not repeated as
    /// single relationships.
    /// </summary>
    public static StructureChangeBatch[] batchStructureChanges(Types.UnifiedNetwork network, Fragnet[] createdFragnets, Fragnet[] deletedFragnets, List<int> addedLinks, List<int> deletedLinks)
    {
        var rels = network.cwi.rawArrayUnsafe;
        var parent = new Dictionary<int, int>();
        int find(int a)
        {
            if (!parent.TryGetValue(a, out var p)) { parent[a] = a; return a; }
            if (p == a) return a;
            var root = find(p);
            parent[a] = root;
            return root;
        }
        void union(int a, int b) { var ra = find(a); var rb = find(b); if (ra != rb) parent[ra] = rb; }
        void unionFragnet(Fragnet f)
        {
            foreach (var a in f.cmp) union(a, f.cmp[0]);
            foreach (var r in f.cmq) { union(rels[r].predActId, f.cmp[0]); union(rels[r].succActId, f.cmp[0]); }
        }

        var fragnetRels = new HashSet<int>();
        foreach (var f in createdFragnets) { unionFragnet(f); fragnetRels.UnionWith(f.cmq); }
        foreach (var f in deletedFragnets) { unionFragnet(f); fragnetRels.UnionWith(f.cmq); }
        var added = addedLinks.FindAll(r => !fragnetRels.Contains(r));
        var removed = deletedLinks.FindAll(r => !fragnetRels.Contains(r));
        foreach (var r in added) union(rels[r].predActId, rels[r].succActId);
        foreach (var r in removed) union(rels[r].predActId, rels[r].succActId);

        var batchOfRoot = new Dictionary<int, int>();
        var parts = new List<(List<Fragnet> addedF, List<Fragnet> removedF, List<int> addedR, List<int> removedR)>();
        int batchOf(int act)
        {
            var root = find(act);
            if (!batchOfRoot.TryGetValue(root, out var b))
            {
                b = parts.Count;
                batchOfRoot[root] = b;
                parts.Add((new List<Fragnet>(), new List<Fragnet>(), new List<int>(), new List<int>()));
            }
            return b;
        }
        foreach (var f in createdFragnets) parts[batchOf(f.cmp[0])].addedF.Add(f);
        foreach (var f in deletedFragnets) parts[batchOf(f.cmp[0])].removedF.Add(f);
        foreach (var r in added) parts[batchOf(rels[r].predActId)].addedR.Add(r);
        foreach (var r in removed) parts[batchOf(rels[r].predActId)].removedR.Add(r);

        return parts.ConvertAll(p => new StructureChangeBatch(p.addedF.ToArray(), p.removedF.ToArray(), p.addedR.ToArray(), p.removedR.ToArray())).ToArray();
    }

    /// <summary>Marks the batch's added activities and relationships as existing.</summary>
    public static void applyBatchAdditions(StructureChangeBatch batch, TypedIndexArray<bool> tasks, TypedIndexArray<bool> links)
    {
        foreach (var a in batch.IterateAllAddedActivities()) tasks.rawArrayUnsafe[a] = true;
        foreach (var r in batch.IterateAllAddedFragnetRelationships()) links.rawArrayUnsafe[r] = true;
        foreach (var r in batch.addedRelationships) links.rawArrayUnsafe[r] = true;
    }

    /// <summary>
    /// The least float, before the batch is applied, of what the batch touches: the activities it
    /// removes and the existing ends of the relationships it adds or removes (a predecessor by its
    /// finish float, a successor by its start float). int.MaxValue when nothing is touched.
    /// </summary>
    public static int getBatchMinBeforeActivityFloat(Types.UnifiedNetwork network, TypedIndexArray<int> startFloat, TypedIndexArray<int> finishFloat, StructureChangeBatch batch) =>
        minFloat(network, startFloat, finishFloat, batch.IterateAllRemovedActivities(), batch.IterateAllAddedActivities(),
            concat(batch.IterateAllRemovedFragnetRelationships(), batch.removedRelationships, batch.IterateAllAddedFragnetRelationships(), batch.addedRelationships));

    /// <summary>The same as getBatchMinBeforeActivityFloat after the batch is applied: added activities and the ends of the relationships.</summary>
    public static int getBatchMinAfterActivityFloat(Types.UnifiedNetwork network, TypedIndexArray<int> startFloat, TypedIndexArray<int> finishFloat, StructureChangeBatch batch) =>
        minFloat(network, startFloat, finishFloat, batch.IterateAllAddedActivities(), batch.IterateAllRemovedActivities(),
            concat(batch.IterateAllAddedFragnetRelationships(), batch.addedRelationships, batch.IterateAllRemovedFragnetRelationships(), batch.removedRelationships));

    private static int minFloat(Types.UnifiedNetwork network, TypedIndexArray<int> startFloat, TypedIndexArray<int> finishFloat, IEnumerable<int> present, IEnumerable<int> absent, IEnumerable<int> rels)
    {
        var min = int.MaxValue;
        var absentSet = new HashSet<int>(absent);
        foreach (var a in present) min = Math.Min(min, Math.Min(startFloat.rawArrayUnsafe[a], finishFloat.rawArrayUnsafe[a]));
        foreach (var r in rels)
        {
            var rel = network.cwi.rawArrayUnsafe[r];
            if (!absentSet.Contains(rel.predActId)) min = Math.Min(min, finishFloat.rawArrayUnsafe[rel.predActId]);
            if (!absentSet.Contains(rel.succActId)) min = Math.Min(min, startFloat.rawArrayUnsafe[rel.succActId]);
        }
        return min;
    }

    private static IEnumerable<int> concat(params IEnumerable<int>[] parts)
    {
        foreach (var p in parts) foreach (var x in p) yield return x;
    }

    /// <summary>The predecessor and successor relationships of an activity in the unified network.</summary>
    internal static IEnumerable<Types.UnifiedRel> relsOf(Types.UnifiedNetwork network, int act)
    {
        var preds = network.cwm.rawArrayUnsafe[act];
        for (var i = 0; i < preds.count; i++) yield return network.cwj.rawArrayUnsafe[preds.offset + i];
        var succs = network.cwn.rawArrayUnsafe[act];
        for (var i = 0; i < succs.count; i++) yield return network.cwk[succs.offset + i];
    }
}
