using System;

public static partial class Trees
{
    /// <summary>What a vertex of the drawn network stands for: an activity, a chain of activities, or the source or sink.</summary>
    [Serializable]
    public abstract class NodeType
    {
        public sealed class Activity : NodeType
        {
            public readonly int item;
            public Activity(int item) { this.item = item; }
        }

        public sealed class SimpleChain : NodeType
        {
            public readonly ChainLink[] item;
            public SimpleChain(ChainLink[] item) { this.item = item; }
        }

        public sealed class SourceVertex : NodeType { }

        public sealed class SinkVertex : NodeType { }

        public bool IsSourceVertex => this is SourceVertex;
    }

    /// <summary>A vertex of the drawn network and what it stands for.</summary>
    [Serializable]
    public sealed class TreeNode
    {
        public readonly NodeType com;
        public TreeNode(NodeType com) { this.com = com; }
    }

    /// <summary>The vertices of a laid-out network, each the activity it draws.</summary>
    public static UtilFs.Collections.TypedIndexArray<TreeNode> treeNodesOf(NetworkGeometry geometry) =>
        new UtilFs.Collections.TypedIndexArray<TreeNode>(Array.ConvertAll(geometry.vertexActivities, act => new TreeNode(new NodeType.Activity(act))));
}
