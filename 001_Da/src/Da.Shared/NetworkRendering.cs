using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.FSharp.Core;

// The data the network and Gantt renderers read (the renderers themselves are view controls): the
// vertices and edges of the laid-out network with their colour sets and labels, the Gantt bars, and
// what the network shows when the mouse is over a vertex.
namespace Da.Shared
{
    public enum VertexStyle
    {
        Normal,
        Aggregating
    }

    /// <summary>
    /// A vertex of the laid-out network: its centre (kept as two numbers, so that code which only
    /// lays out or reads the layout touches no WPF type), style, label and colour set.
    /// </summary>
    [Serializable]
    public sealed class VertexData
    {
        public readonly double x;
        public readonly double y;
        public VertexStyle style;
        public string label { get; set; }
        public int colorSetId;

        public VertexData(double x, double y, VertexStyle style)
        {
            this.x = x;
            this.y = y;
            this.style = style;
            this.label = "";
            this.colorSetId = 0;
        }

        public Point center => new Point(x, y);
    }

    /// <summary>An edge of the laid-out network: its two end centres, and the point it bends at if useMidpoint.</summary>
    [Serializable]
    public sealed class EdgeStaticData
    {
        public readonly double x1;
        public readonly double y1;
        public readonly double x2;
        public readonly double y2;
        public readonly double midX;
        public readonly double midY;
        public readonly bool useMidpoint;

        public EdgeStaticData(double x1, double y1, double x2, double y2, double midX, double midY, bool useMidpoint)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
            this.midX = midX;
            this.midY = midY;
            this.useMidpoint = useMidpoint;
        }

        public Point center1 => new Point(x1, y1);
        public Point center2 => new Point(x2, y2);
        public Point midpoint => new Point(midX, midY);
    }

    /// <summary>
    /// What the network renderer draws: vertices, edges (each with its style and whether it shows), and
    /// the colour sets the vertices refer to (one colour, or the colours of a chain's first, middle and
    /// last activities).
    /// </summary>
    [Serializable]
    public sealed class NetworkRenderInputs : INotifyPropertyChanged
    {
        public Guid Id { get; }
        public VertexData[] VertexData { get; }
        public EdgeStaticData[] EdgeStaticData { get; }
        public EdgeStyle[] EdgeStyles { get; }
        public bool[] EdgeVisibility { get; }
        public List<Color[]> ColorSets { get; } = new List<Color[]>();

        public NetworkRenderInputs(Guid id, VertexData[] vertexData, EdgeStaticData[] edgeStaticData)
        {
            Id = id;
            VertexData = vertexData;
            EdgeStaticData = edgeStaticData;
            EdgeStyles = new EdgeStyle[edgeStaticData.Length];
            EdgeVisibility = new bool[edgeStaticData.Length];
            Array.Fill(EdgeVisibility, true);
        }

        public void ClearRegisteredColors() => ColorSets.Clear();

        /// <summary>The vertex the view highlights (the activity found), and the one it brings into view.</summary>
        public FSharpValueOption<int> HighlightedVertex { get; private set; }
        public FSharpValueOption<int> FocusedVertex { get; private set; }

        public void SetHighlightedVertex(FSharpValueOption<int> vertexId, bool bringIntoView)
        {
            HighlightedVertex = vertexId;
            if (bringIntoView)
                FocusedVertex = vertexId;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HighlightedRow)));
        }

        /// <summary>The highlighted vertex as a list of the vertices shows it selected (-1: none).</summary>
        public int HighlightedRow => HighlightedVertex.IsSome ? HighlightedVertex.Item : -1;

        /// <summary>Raised when the highlight changes in inputs already shown.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void FocusOnVertex(int vertexId) => FocusedVertex = FSharpValueOption<int>.NewValueSome(vertexId);

        public int RegisterColor(Color color) => RegisterColorSet(new[] { color });

        public int RegisterColorSet(Color first, Color last) => RegisterColorSet(new[] { first, last });

        public int RegisterColorSet(Color first, Color middle, Color last) => RegisterColorSet(new[] { first, middle, last });

        private int RegisterColorSet(Color[] colors)
        {
            for (int i = 0; i < ColorSets.Count; i++)
            {
                if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(ColorSets[i], colors))
                    return i;
            }
            ColorSets.Add(colors);
            return ColorSets.Count - 1;
        }
    }

    /// <summary>What the Gantt renderer draws: one bar a row, the activity of each row, and its start and finish (minutes from baseDate).</summary>
    [Serializable]
    public sealed class GanttRenderInputs : INotifyPropertyChanged
    {
        public Guid Id { get; }
        public DateTime BaseDate { get; }
        public int[] ActivityIds { get; }
        public int[] Starts { get; }
        public int[] Finishes { get; }
        /// <summary>Each row's activity, "code name".</summary>
        public string[] Labels { get; }

        public GanttRenderInputs(Guid id, DateTime baseDate, int[] activityIds, int[] starts, int[] finishes, string[] labels)
        {
            Id = id;
            BaseDate = baseDate;
            ActivityIds = activityIds;
            Starts = starts;
            Finishes = finishes;
            Labels = labels;
        }

        /// <summary>The bars as plain text rows: the activity, its start and its finish.</summary>
        public string[] Rows => Enumerable.Range(0, ActivityIds.Length)
            .Select(row => $"{Labels[row]}: {BaseDate.AddMinutes(Starts[row]):g} – {BaseDate.AddMinutes(Finishes[row]):g}").ToArray();

        /// <summary>The bar the view highlights (the activity found), and the one it brings into view.</summary>
        public FSharpValueOption<int> HighlightedBar { get; private set; }
        public FSharpValueOption<int> FocusedBar { get; private set; }

        public void SetHighlightedBar(FSharpValueOption<int> barId, bool bringIntoView)
        {
            HighlightedBar = barId;
            if (bringIntoView)
                FocusedBar = barId;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HighlightedRow)));
        }

        /// <summary>The highlighted bar as a list of the bars shows it selected (-1: none).</summary>
        public int HighlightedRow => HighlightedBar.IsSome ? HighlightedBar.Item : -1;

        /// <summary>Raised when the highlight changes in inputs already shown.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void FocusOnBar(int barId) => FocusedBar = FSharpValueOption<int>.NewValueSome(barId);
    }

    public enum OverlayNodeGlowStyle
    {
        NoGlow,
        ShowBiasedMinimum,
        ShowCriticalTotalGlow
    }

    public enum OverlayEdgeStyle
    {
        NoOverlay,
        Overlay,
        OverlayMaxSizeTotalFloat,
        BiasedMinimumOverlay,
        RedOverlay,
        RedOverlayMaxSizeTotalFloat
    }

    /// <summary>A neighbour shown with a hovered vertex: the neighbour vertex and the edge to it (none for a chain's own next link).</summary>
    [Serializable]
    public sealed class VertexEdgeIdPair
    {
        public readonly int vertexId;
        public readonly int? edgeId;

        public VertexEdgeIdPair(int vertexId, int? edgeId)
        {
            this.vertexId = vertexId;
            this.edgeId = edgeId;
        }
    }

    /// <summary>What the hover card of an activity shows.</summary>
    [Serializable]
    public sealed class ActivityViewModel
    {
        public readonly FSharpValueOption<int> id;
        public readonly string code;
        public readonly string wbsCode;
        public readonly Color color;
        public readonly string colorLabel;
        public readonly string colorToolTip;
        public readonly string calendarLabel;
        public readonly string dateLabel;
        public readonly DateTime start;
        public readonly DateTime finish;
        public readonly bool isActualStart;
        public readonly bool isActualFinish;
        public readonly int totalFloat;
        public readonly int remainingDuration;
        public readonly OverlayNodeGlowStyle glowStyle;
        public readonly OverlayEdgeStyle predecessorEdgeStyle;
        public readonly bool isHighlighted;

        public ActivityViewModel(FSharpValueOption<int> id, string code, string wbsCode, Color color, string colorLabel, string colorToolTip,
            string calendarLabel, string dateLabel, DateTime start, DateTime finish, bool isActualStart, bool isActualFinish,
            int totalFloat, int remainingDuration, OverlayNodeGlowStyle glowStyle, OverlayEdgeStyle predecessorEdgeStyle, bool isHighlighted)
        {
            this.id = id;
            this.code = code;
            this.wbsCode = wbsCode;
            this.color = color;
            this.colorLabel = colorLabel;
            this.colorToolTip = colorToolTip;
            this.calendarLabel = calendarLabel;
            this.dateLabel = dateLabel;
            this.start = start;
            this.finish = finish;
            this.isActualStart = isActualStart;
            this.isActualFinish = isActualFinish;
            this.totalFloat = totalFloat;
            this.remainingDuration = remainingDuration;
            this.glowStyle = glowStyle;
            this.predecessorEdgeStyle = predecessorEdgeStyle;
            this.isHighlighted = isHighlighted;
        }
    }

    /// <summary>The hovered vertex: an activity (the only kind the network hovers).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class VertexViewModel
    {
        public abstract int Tag { get; }

        public static VertexViewModel NewActivityViewModel(Shared.ActivityViewModel item) => new ActivityViewModel(item);

        [Serializable]
        public sealed class ActivityViewModel : VertexViewModel
        {
            internal readonly Shared.ActivityViewModel item;

            internal ActivityViewModel(Shared.ActivityViewModel item) { this.item = item; }

            public override int Tag => 0;

            public Shared.ActivityViewModel Item => item;
        }
    }

    /// <summary>What the network shows over a hovered vertex: the vertex, and its predecessors and successors.</summary>
    [Serializable]
    public sealed class VertexHoverData
    {
        public readonly VertexViewModel vertex;
        public readonly List<VertexEdgeIdPair> predecessors;
        public readonly List<VertexEdgeIdPair> successors;

        public VertexHoverData(VertexViewModel vertex, List<VertexEdgeIdPair> predecessors, List<VertexEdgeIdPair> successors)
        {
            this.vertex = vertex;
            this.predecessors = predecessors;
            this.successors = successors;
        }
    }

    public interface IVertexHoverDataLookup
    {
        VertexHoverData Query(int vertexId);
    }
}
