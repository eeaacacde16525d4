using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Da.Shared
{
    /// <summary>An RGB colour of the views (calendars, constraints, WBS, float ...).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class Color : IEquatable<Color>, IStructuralEquatable, IComparable<Color>, IComparable, IStructuralComparable
    {
        internal readonly byte _r;
        internal readonly byte _g;
        internal readonly byte _b;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public byte r => _r;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public byte g => _g;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public byte b => _b;

        public Color(byte r, byte g, byte b)
        {
            _r = r;
            _g = g;
            _b = b;
        }

        private int Packed => (_r << 16) | (_g << 8) | _b;

        public int CompareTo(Color obj) => obj is null ? 1 : Packed.CompareTo(obj.Packed);
        public int CompareTo(object obj) => CompareTo((Color)obj);
        public int CompareTo(object obj, IComparer comp) => CompareTo((Color)obj);
        public bool Equals(Color obj) => obj is not null && Packed == obj.Packed;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public bool Equals(object obj, IEqualityComparer comp) => Equals(obj);
        public override int GetHashCode() => Packed;
        public int GetHashCode(IEqualityComparer comp) => Packed;
        public override string ToString() => $"#{_r:X2}{_g:X2}{_b:X2}";
    }
}
