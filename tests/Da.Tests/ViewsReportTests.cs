using System;
using System.IO;
using System.Linq;
using System.Threading;
using Da;
using Microsoft.FSharp.Core;
using Primavera;
using Xunit;
using static Da.DelayCalculation;

// The network view's drawing of an analysed structure (the pipeline's test project in two updates;
// Inspect → Build is added in the second).
public class ViewsReportTests
{
    static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Data", "Pipeline", name);

    static SnapshotToLoad snapshot(string name, int nodeId) =>
        new SnapshotToLoad(nodeId, nodeId + 100, XerParser.ParseProjectInfos(file(name)).ResultValue.Single());

    static StructureAnalyzedDataset Analyzed()
    {
        var loaded = loadDataset(CancellationToken.None, new[] { snapshot("update1.xer", 1), snapshot("update2.xer", 2) }).ResultValue;
        var unified = unifyDataset(CancellationToken.None, FuncConvert.FromAction<int>(_ => { }), loaded);
        return analyzeStructureOfDataset(CancellationToken.None, FuncConvert.FromAction<int>(_ => { }), diffDataset(CancellationToken.None, unified));
    }

    static Trees.NetworkGeometry Layout(StructureAnalyzedDataset analyzed, int snapshotIdx)
    {
        var structures = analyzed.structures.rawArrayUnsafe;
        var structure = structures.Last(s => s.cnf <= snapshotIdx);
        var links = analyzed.unified.snapshots.rawArrayUnsafe[snapshotIdx].relationshipExists;
        return Trees.layoutNetwork(Guid.Empty, analyzed.unified.schedule.cwu, structure.cng, links);
    }

    [Fact]
    public void Every_existing_relationship_between_drawn_activities_is_an_edge_from_its_predecessor_to_its_successor()
    {
        var analyzed = Analyzed();
        var network = analyzed.unified.schedule.cwu;
        for (int snapshotIdx = 0; snapshotIdx < 2; snapshotIdx++)
        {
            var geometry = Layout(analyzed, snapshotIdx);
            var links = analyzed.unified.snapshots.rawArrayUnsafe[snapshotIdx].relationshipExists.rawArrayUnsafe;
            Assert.Equal(geometry.vertexActivities.Length, geometry.vertexActivities.Distinct().Count());
            foreach (var rel in network.cwi.rawArrayUnsafe)
            {
                bool drawn = links[rel.id] && geometry.activities.ContainsKey(rel.predActId) && geometry.activities.ContainsKey(rel.succActId);
                Assert.Equal(drawn, geometry.relationships.ContainsKey(rel.id));
                if (!drawn)
                    continue;
                var edgeId = geometry.relationships[rel.id] switch
                {
                    Trees.RelationshipGeometry.TreeEdge e => e._treeEdgeId,
                    Trees.RelationshipGeometry.NonTreeEdge e => e._nonTreeEdgeId,
                    _ => -1
                };
                var edge = geometry.rendering.EdgeStaticData[edgeId];
                var pred = geometry.rendering.VertexData[geometry.activities[rel.predActId].vertexIndex];
                var succ = geometry.rendering.VertexData[geometry.activities[rel.succActId].vertexIndex];
                Assert.Equal((pred.x, pred.y, succ.x, succ.y), (edge.x1, edge.y1, edge.x2, edge.y2));
            }
        }
    }

    [Fact]
    public void A_relationship_added_in_an_update_is_drawn_only_from_that_update_on()
    {
        var analyzed = Analyzed();
        var network = analyzed.unified.schedule.cwu;
        int inspect = network.cwp["A1030"], build = network.cwp["A1020"];
        int added = network.cwi.rawArrayUnsafe.Single(r => r.predActId == inspect && r.succActId == build).id;

        Assert.False(Layout(analyzed, 0).relationships.ContainsKey(added));
        Assert.True(Layout(analyzed, 1).relationships.ContainsKey(added));
    }
}
