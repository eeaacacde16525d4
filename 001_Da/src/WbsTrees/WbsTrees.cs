/*
 * Queries on the unified WBS tree.
 */
using Da;

public static partial class WbsTrees
{
    /// <summary>The deepest node that is an ancestor of (or equal to) both nodes.</summary>
    public static Types.UnifiedWbsNode getDeepestCommonAncestor(Types.UnifiedWbsNode a, Types.UnifiedWbsNode b)
    {
        while (a.cvu > b.cvu) a = a.cvv.Value;
        while (b.cvu > a.cvu) b = b.cvv.Value;
        while (a.cvr != b.cvr)
        {
            a = a.cvv.Value;
            b = b.cvv.Value;
        }
        return a;
    }
}
