using System;

namespace Da.Shared
{
    /// <summary>Which kind of section the report shows: a period's, or another (the overview).</summary>
    public enum ReportSectionType { Period, NotPeriod }

    /// <summary>How an edge of the network is drawn after the structure changes of a batch.</summary>
    public enum EdgeStyle { Normal, Added, Removed }

    /// <summary>A click on a network vertex: the vertex, and the kind of click (tag 0 plain, tag 1 the second kind).</summary>
    [Serializable]
    public sealed class NodeClickParameters
    {
        public readonly int nodeId;
        public readonly NodeClickType clickType;

        public NodeClickParameters(int nodeId, NodeClickType clickType)
        {
            this.nodeId = nodeId;
            this.clickType = clickType;
        }
    }

    [Serializable]
    public sealed class NodeClickType
    {
        private NodeClickType(int tag) { Tag = tag; }

        public int Tag { get; }

        public static NodeClickType Select { get; } = new NodeClickType(0);
        public static NodeClickType GoToGantt { get; } = new NodeClickType(1);
    }
}

namespace Da.Shared
{
    /// <summary>A request to move the current instant (from the timeline's chart): the instant, and whether it stays inside the selected node.</summary>
    [System.Serializable]
    public sealed class SetCurrentInstantParameter
    {
        public readonly int instant;
        public readonly bool restrictedToCurrentInterval;

        public SetCurrentInstantParameter(int instant, bool restrictedToCurrentInterval)
        {
            this.instant = instant;
            this.restrictedToCurrentInterval = restrictedToCurrentInterval;
        }
    }
}
