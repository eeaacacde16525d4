using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

// The view-state values the network, Gantt and list views share with the model: a list element's
// handle, the network's colour and label modes, an annotation page, and the list-source interfaces
// the searchable lists read.
namespace Da.Shared
{
    /// <summary>An element of a sectioned list: its section and its index in that section.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public struct ElementHandle : IEquatable<ElementHandle>, IStructuralEquatable, IComparable<ElementHandle>, IComparable, IStructuralComparable
    {
        internal int _sectionIdx;
        internal int _elementIdx;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int sectionIdx => _sectionIdx;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int elementIdx => _elementIdx;

        public ElementHandle(int sectionIdx, int elementIdx)
        {
            _sectionIdx = sectionIdx;
            _elementIdx = elementIdx;
        }

        public override string ToString() => $"{{ sectionIdx = {_sectionIdx}; elementIdx = {_elementIdx} }}";

        public int CompareTo(ElementHandle obj)
        {
            int num = _sectionIdx.CompareTo(obj._sectionIdx);
            return num != 0 ? num : _elementIdx.CompareTo(obj._elementIdx);
        }

        public int CompareTo(object obj) => CompareTo((ElementHandle)obj);

        public int CompareTo(object obj, IComparer comp) => CompareTo((ElementHandle)obj);

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (_elementIdx + ((num << 6) + (num >> 2)));
            return -1640531527 + (_sectionIdx + ((num << 6) + (num >> 2)));
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is ElementHandle other && Equals(other);

        public bool Equals(ElementHandle obj) => _sectionIdx == obj._sectionIdx && _elementIdx == obj._elementIdx;

        public override bool Equals(object obj) => obj is ElementHandle other && Equals(other);
    }

    /// <summary>
    /// F# union of nullary cases, compiled as a class: one shared instance per case, compared by Tag.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class NullaryUnion : IStructuralEquatable, IComparable, IStructuralComparable
    {
        public abstract int Tag { get; }

        public int CompareTo(object obj) => obj is NullaryUnion u ? Tag.CompareTo(u.Tag) : 1;

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj);

        public int GetHashCode(IEqualityComparer comp) => Tag;

        public override int GetHashCode() => Tag;

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public override bool Equals(object obj) => obj != null && obj.GetType() == GetType() && ((NullaryUnion)obj).Tag == Tag;
    }

    /// <summary>What colours the network's vertices (and the legend beside it).</summary>
    [Serializable]
    public sealed class ColorsMode : NullaryUnion, IEquatable<ColorsMode>, IComparable<ColorsMode>
    {
        public static class Tags
        {
            public const int NoColors = 0;
            public const int WbsColors = 1;
            public const int CalendarColors = 2;
            public const int ConstraintColors = 3;
            public const int StartDateColors = 4;
            public const int FinishDateColors = 5;
        }

        private readonly int _tag;

        private ColorsMode(int tag) { _tag = tag; }

        public override int Tag => _tag;

        public static ColorsMode NoColors { get; } = new ColorsMode(0);
        public static ColorsMode WbsColors { get; } = new ColorsMode(1);
        public static ColorsMode CalendarColors { get; } = new ColorsMode(2);
        public static ColorsMode ConstraintColors { get; } = new ColorsMode(3);
        public static ColorsMode StartDateColors { get; } = new ColorsMode(4);
        public static ColorsMode FinishDateColors { get; } = new ColorsMode(5);

        public bool IsNoColors => _tag == 0;
        public bool IsWbsColors => _tag == 1;
        public bool IsCalendarColors => _tag == 2;
        public bool IsConstraintColors => _tag == 3;
        public bool IsStartDateColors => _tag == 4;
        public bool IsFinishDateColors => _tag == 5;

        public bool Equals(ColorsMode obj) => obj != null && obj._tag == _tag;

        public int CompareTo(ColorsMode obj) => CompareTo((object)obj);

        public override string ToString() =>
            new[] { "NoColors", "WbsColors", "CalendarColors", "ConstraintColors", "StartDateColors", "FinishDateColors" }[_tag];
    }

    /// <summary>What the network's vertices are labelled with.</summary>
    [Serializable]
    public sealed class LabelsMode : NullaryUnion, IEquatable<LabelsMode>, IComparable<LabelsMode>
    {
        public static class Tags
        {
            public const int NoLabel = 0;
            public const int ActCodeOnly = 1;
            public const int ActCodeAndName = 2;
        }

        private readonly int _tag;

        private LabelsMode(int tag) { _tag = tag; }

        public override int Tag => _tag;

        public static LabelsMode NoLabel { get; } = new LabelsMode(0);
        public static LabelsMode ActCodeOnly { get; } = new LabelsMode(1);
        public static LabelsMode ActCodeAndName { get; } = new LabelsMode(2);

        public bool IsNoLabel => _tag == 0;
        public bool IsActCodeOnly => _tag == 1;
        public bool IsActCodeAndName => _tag == 2;

        public bool Equals(LabelsMode obj) => obj != null && obj._tag == _tag;

        public int CompareTo(LabelsMode obj) => CompareTo((object)obj);

        public override string ToString() => new[] { "NoLabel", "ActCodeOnly", "ActCodeAndName" }[_tag];
    }

    /// <summary>One page of delay annotations: the ids of the callouts shown together.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AnnotationPage : IEquatable<AnnotationPage>, IStructuralEquatable
    {
        internal int[] _calloutIds;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int[] calloutIds => _calloutIds;

        public AnnotationPage(int[] calloutIds)
        {
            _calloutIds = calloutIds;
        }

        public int GetHashCode(IEqualityComparer comp) =>
            -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _calloutIds);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is AnnotationPage other && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, _calloutIds, other._calloutIds);

        public bool Equals(AnnotationPage obj) =>
            obj != null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(_calloutIds, obj._calloutIds);

        public override bool Equals(object obj) => Equals(obj as AnnotationPage);
    }

    /// <summary>A section of a list: its header item and its elements.</summary>
    public interface IListSection
    {
        object SectionItem { get; }

        IList Elements { get; }
    }

    /// <summary>A list shown by a list view: an id and its sections.</summary>
    public interface IListSource
    {
        Guid Id { get; }

        IReadOnlyList<IListSection> Sections { get; }
    }

    /// <summary>What a search leaves visible of one section.</summary>
    public interface IListVisibleSection
    {
        int SectionIdx { get; }

        bool IsFirstElementPhantom { get; }

        IReadOnlyList<int> SortedVisibleElementIdxs { get; }
    }

    /// <summary>A sectioned list that a search text filters.</summary>
    public interface ISearchableListSource
    {
        IReadOnlyList<IListSection> Sections { get; }

        IReadOnlyList<IListVisibleSection> Query(string searchText);
    }
}
