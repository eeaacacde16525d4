using System;
using Da;

public static partial class Trees
{
    /// <summary>
    /// The drawing of the network at the start of a period (the structure before it). The relationships
    /// that its revisions add are laid out too, hidden until a structure change shows them.
    /// </summary>
    public static NetworkGeometry layoutPeriod(Guid renderingId, DelayCalculation.PartitionedDataset partitioned, int periodId)
    {
        var diff = partitioned.customized.diffs.rawArrayUnsafe[periodId];
        bool[] before = diff.before.relationshipExists.rawArrayUnsafe;
        bool[] after = diff.after.relationshipExists.rawArrayUnsafe;
        var links = new bool[before.Length];
        for (int relId = 0; relId < links.Length; relId++)
            links[relId] = before[relId] || after[relId];
        var geometry = layoutNetwork(renderingId, partitioned.unified.schedule.cwu, diff.beforeStructure.cng, new UtilFs.Collections.TypedIndexArray<bool>(links));
        foreach (var rel in geometry.relationships)
        {
            if (!before[rel.Key])
                geometry.rendering.EdgeVisibility[rel.Value is RelationshipGeometry.TreeEdge tree ? tree._treeEdgeId : ((RelationshipGeometry.NonTreeEdge)rel.Value)._nonTreeEdgeId] = false;
        }
        return geometry;
    }
}
