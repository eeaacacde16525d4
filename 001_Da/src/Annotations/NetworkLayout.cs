using System;
using System.Collections.Generic;
using Da;
using Da.Shared;
using Microsoft.FSharp.Core;
using UtilFs.Collections;

// Where the network view draws a structure's tree: each chain a row, each activity a vertex one
// column right of its tree parent; an existing tree relationship joins parent and child, the other existing
// relationships between drawn activities are non-tree edges. The geometries say which vertex an
// activity is and which edge a relationship is, for the callouts and the hover data.
public static partial class Trees
{
    [Serializable]
    public sealed class ActivityGeometry
    {
        public readonly int vertexIndex;
        public readonly int order;

        public ActivityGeometry(int vertexIndex, int order)
        {
            this.vertexIndex = vertexIndex;
            this.order = order;
        }
    }

    /// <summary>How a relationship is drawn: as a tree edge, a non-tree edge, or inside a collapsed vertex.</summary>
    [Serializable]
    public abstract class RelationshipGeometry
    {
        public sealed class TreeEdge : RelationshipGeometry
        {
            public readonly int _treeEdgeId;

            public TreeEdge(int treeEdgeId) { _treeEdgeId = treeEdgeId; }
        }

        public sealed class NonTreeEdge : RelationshipGeometry
        {
            public readonly int _nonTreeEdgeId;

            public NonTreeEdge(int nonTreeEdgeId) { _nonTreeEdgeId = nonTreeEdgeId; }
        }

        public sealed class Collapsed : RelationshipGeometry
        {
            public readonly int _nodeId;
            public readonly int _order;

            public Collapsed(int nodeId, int order)
            {
                _nodeId = nodeId;
                _order = order;
            }
        }
    }

    [Serializable]
    public sealed class NetworkGeometry
    {
        public readonly NetworkRenderInputs rendering;
        public readonly Dictionary<int, ActivityGeometry> activities;
        public readonly Dictionary<int, RelationshipGeometry> relationships;
        public readonly int[] vertexActivities;
        public readonly int nodeCount;
        public readonly int edgeCount;

        public NetworkGeometry(NetworkRenderInputs rendering, Dictionary<int, ActivityGeometry> activities, Dictionary<int, RelationshipGeometry> relationships, int[] vertexActivities)
        {
            this.rendering = rendering;
            this.activities = activities;
            this.relationships = relationships;
            this.vertexActivities = vertexActivities;
            this.nodeCount = vertexActivities.Length;
            this.edgeCount = rendering.EdgeStaticData.Length;
        }
    }

    // Positions in grid cells (a column a step along a chain, a row a chain); the renderer scales them,
    // and the main program's size limit for the Network screen (isSmallStructure) counts cells.
    internal const double columnWidth = 1.0;
    internal const double rowHeight = 1.0;

    /// <summary>The drawing of a structure's tree with the relationships that exist (links).</summary>
    public static NetworkGeometry layoutNetwork(Guid renderingId, Types.UnifiedNetwork network, TreeifiedSchedule tree, TypedIndexArray<bool> links)
    {
        var activities = new Dictionary<int, ActivityGeometry>();
        var columns = new Dictionary<int, int>();
        var vertexData = new List<VertexData>();
        var vertexActivities = new List<int>();
        for (int row = 0; row < tree.chains.Length; row++)
        {
            var chain = tree.chains[row];
            for (int k = 0; k < chain.Length; k++)
            {
                int act = chain[k].ActivityId;
                int column = 0;
                if (k > 0)
                    column = columns[chain[k - 1].ActivityId] + 1;
                else if (chain[k].Edge >= 0)
                    column = columns[network.cwi.rawArrayUnsafe[chain[k].Edge].predActId] + 1;
                columns[act] = column;
                activities[act] = new ActivityGeometry(vertexData.Count, k);
                vertexData.Add(new VertexData(column * columnWidth, row * rowHeight, VertexStyle.Normal));
                vertexActivities.Add(act);
            }
        }
        var relationships = new Dictionary<int, RelationshipGeometry>();
        var edges = new List<EdgeStaticData>();
        EdgeStaticData edgeBetween(int pred, int succ)
        {
            var from = vertexData[activities[pred].vertexIndex];
            var to = vertexData[activities[succ].vertexIndex];
            return new EdgeStaticData(from.x, from.y, to.x, to.y, from.x, to.y, from.y != to.y);
        }
        for (int act = 0; act < tree.parentRelIds.rawArrayUnsafe.Length; act++)
        {
            int relId = tree.parentRelIds.rawArrayUnsafe[act];
            if (relId >= 0 && links.rawArrayUnsafe[relId] && activities.ContainsKey(act))
            {
                relationships[relId] = new RelationshipGeometry.TreeEdge(edges.Count);
                edges.Add(edgeBetween(network.cwi.rawArrayUnsafe[relId].predActId, act));
            }
        }
        for (int relId = 0; relId < network.cwi.rawArrayUnsafe.Length; relId++)
        {
            var rel = network.cwi.rawArrayUnsafe[relId];
            if (links.rawArrayUnsafe[relId] && !relationships.ContainsKey(relId) && activities.ContainsKey(rel.predActId) && activities.ContainsKey(rel.succActId))
            {
                relationships[relId] = new RelationshipGeometry.NonTreeEdge(edges.Count);
                edges.Add(edgeBetween(rel.predActId, rel.succActId));
            }
        }
        var rendering = new NetworkRenderInputs(renderingId, vertexData.ToArray(), edges.ToArray());
        return new NetworkGeometry(rendering, activities, relationships, vertexActivities.ToArray());
    }
}
