using System;
using Da;

public static partial class Trees
{
    /// <summary>The drawing of the network at the start of a period (the structure and relationships before it).</summary>
    public static NetworkGeometry layoutPeriod(Guid renderingId, DelayCalculation.PartitionedDataset partitioned, int periodId)
    {
        var diff = partitioned.customized.diffs.rawArrayUnsafe[periodId];
        return layoutNetwork(renderingId, partitioned.unified.schedule.cwu, diff.beforeStructure.cng, diff.before.relationshipExists);
    }
}
