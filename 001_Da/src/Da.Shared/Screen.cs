using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    /// <summary>
    /// The main window's screen beside the timeline (F# union Network | Gantt | Report, compiled as
    /// a class: one shared instance per case, compared by Tag).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class Screen : IEquatable<Screen>, IStructuralEquatable, IComparable<Screen>, IComparable, IStructuralComparable
    {
        private readonly int _tag;

        private Screen(int tag) { _tag = tag; }

        public int Tag => _tag;

        public static Screen Network { get; } = new Screen(0);
        public static Screen Gantt { get; } = new Screen(1);
        public static Screen Report { get; } = new Screen(2);

        public bool IsNetwork => _tag == 0;
        public bool IsGantt => _tag == 1;
        public bool IsReport => _tag == 2;

        public bool Equals(Screen obj) => obj != null && obj._tag == _tag;

        public override bool Equals(object obj) => obj is Screen s && Equals(s);

        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);

        public override int GetHashCode() => _tag;

        public int GetHashCode(IEqualityComparer comp) => _tag;

        public int CompareTo(Screen obj) => obj == null ? 1 : _tag.CompareTo(obj._tag);

        public int CompareTo(object obj) => CompareTo(obj as Screen);

        public int CompareTo(object obj, IComparer comp) => CompareTo(obj as Screen);

        public override string ToString() => new[] { "Network", "Gantt", "Report" }[_tag];
    }
}
