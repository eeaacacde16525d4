namespace Da.Shared
{
    /// <summary>A part of a schedule snapshot that a customization can replace (DelayCalculation.selectCustomizedBuffer).</summary>
    public enum SnapshotFacet
    {
    }
}
