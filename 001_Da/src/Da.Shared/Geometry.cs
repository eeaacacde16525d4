using System;
using System.Collections;
using System.Windows;
using Microsoft.FSharp.Core;

// The callouts the network view draws over its vertices and edges for the selected timeline node:
// each annotation points at a vertex or an edge and lists sub-annotations (an activity or a
// relationship with an icon) with their measurements (a contribution or a push/pull).
namespace Da.Shared
{
    /// <summary>What a callout points at: a vertex (Node) or an edge.</summary>
    [Serializable]
    public sealed class GeometryType : NullaryUnion, IEquatable<GeometryType>
    {
        public static class Tags
        {
            public const int Node = 0;
            public const int Edge = 1;
        }

        private readonly int _tag;

        private GeometryType(int tag) { _tag = tag; }

        public override int Tag => _tag;

        public static GeometryType Node { get; } = new GeometryType(0);
        public static GeometryType Edge { get; } = new GeometryType(1);

        public bool IsNode => _tag == 0;
        public bool IsEdge => _tag == 1;

        public bool Equals(GeometryType obj) => obj != null && obj._tag == _tag;

        public override string ToString() => _tag == 0 ? "Node" : "Edge";
    }

    public enum GeometrySubannotationIcon
    {
        Calendar,
        Activity,
        Removed,
        Added
    }

    /// <summary>A measurement beside a sub-annotation: a contribution (minutes) or a push/pull summary.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class GeometrySubannotationMeasurement
    {
        public static class Tags
        {
            public const int Contribution = 0;
            public const int PushPull = 1;
        }

        public abstract int Tag { get; }

        public static GeometrySubannotationMeasurement NewContribution(int item) => new Contribution(item);

        public static GeometrySubannotationMeasurement NewPushPull(PushPullSummary item) => new PushPull(item);

        [Serializable]
        public sealed class Contribution : GeometrySubannotationMeasurement
        {
            internal readonly int item;

            internal Contribution(int item) { this.item = item; }

            public override int Tag => 0;

            public int Item => item;
        }

        [Serializable]
        public sealed class PushPull : GeometrySubannotationMeasurement
        {
            internal readonly PushPullSummary item;

            internal PushPull(PushPullSummary item) { this.item = item; }

            public override int Tag => 1;

            public PushPullSummary Item => item;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GeometrySubannotationItem
    {
        internal string _label;
        internal GeometrySubannotationMeasurement _measurement;

        public string label => _label;
        public GeometrySubannotationMeasurement measurement => _measurement;

        public GeometrySubannotationItem(string label, GeometrySubannotationMeasurement measurement)
        {
            _label = label;
            _measurement = measurement;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GeometrySubannotation
    {
        internal string _label;
        internal string _toolTip;
        internal GeometrySubannotationIcon _icon;
        internal GeometrySubannotationItem[] _items;

        public string label => _label;
        public string toolTip => _toolTip;
        public GeometrySubannotationIcon icon => _icon;
        public GeometrySubannotationItem[] items => _items;

        public GeometrySubannotation(string label, string toolTip, GeometrySubannotationIcon icon, GeometrySubannotationItem[] items)
        {
            _label = label;
            _toolTip = toolTip;
            _icon = icon;
            _items = items;
        }
    }

    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GeometryAnnotation
    {
        internal int _id;
        internal GeometryType _geometryType;
        internal double _x;
        internal double _y;
        internal GeometrySubannotation[] _subannotations;

        public int id => _id;
        public GeometryType geometryType => _geometryType;
        public Point position => new Point(_x, _y);
        public GeometrySubannotation[] subannotations => _subannotations;

        public GeometryAnnotation(int id, GeometryType geometryType, Point position, GeometrySubannotation[] subannotations)
        {
            _id = id;
            _geometryType = geometryType;
            _x = position.X;
            _y = position.Y;
            _subannotations = subannotations;
        }
    }

    /// <summary>
    /// The callouts of one timeline node on one rendering: the rendering's id, the annotation set,
    /// the callout id (the node's), the scale of the push/pull bars, and the annotations.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class GeometryCalloutData : IEquatable<GeometryCalloutData>, IStructuralEquatable
    {
        internal Guid _id;
        internal Guid _annotationSetId;
        internal int _calloutId;
        internal double _barScalar;
        internal GeometryAnnotation[] _annotations;

        public Guid id => _id;
        public Guid annotationSetId => _annotationSetId;
        public int calloutId => _calloutId;
        public double barScalar => _barScalar;
        public GeometryAnnotation[] annotations => _annotations;

        public GeometryCalloutData(Guid id, Guid annotationSetId, int calloutId, double barScalar, GeometryAnnotation[] annotations)
        {
            _id = id;
            _annotationSetId = annotationSetId;
            _calloutId = calloutId;
            _barScalar = barScalar;
            _annotations = annotations;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _annotations) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_barScalar.GetHashCode() + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_calloutId + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_annotationSetId.GetHashCode() + ((num << 6) + (num >> 2)));
            return -1640531527 + (_id.GetHashCode() + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is GeometryCalloutData other && _id == other._id && _annotationSetId == other._annotationSetId
            && _calloutId == other._calloutId && _barScalar == other._barScalar
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _annotations, other._annotations);

        public bool Equals(GeometryCalloutData obj) =>
            obj != null && _id == obj._id && _annotationSetId == obj._annotationSetId
            && _calloutId == obj._calloutId && _barScalar.Equals(obj._barScalar)
            && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_annotations, obj._annotations);

        public override bool Equals(object obj) => Equals(obj as GeometryCalloutData);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class GeometryCalloutDataModule
    {
        public static GeometryCalloutData empty { get; } = new GeometryCalloutData(Guid.Empty, Guid.Empty, -1, 1.0, new GeometryAnnotation[0]);
    }
}
