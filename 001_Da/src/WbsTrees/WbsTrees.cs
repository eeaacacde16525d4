/*
 * Queries on the unified WBS tree.
 */
using Da;

public static partial class WbsTrees
{
    /// <summary>The deepest node that is an ancestor of (or equal to) both nodes.</summary>
    public static Types.UnifiedWbsNode getDeepestCommonAncestor(Types.UnifiedWbsNode a, Types.UnifiedWbsNode b)
    {
        while (a.depth > b.depth) a = a.parent.Value;
        while (b.depth > a.depth) b = b.parent.Value;
        while (a.id != b.id)
        {
            a = a.parent.Value;
            b = b.parent.Value;
        }
        return a;
    }
}
