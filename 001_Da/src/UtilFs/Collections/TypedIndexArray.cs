using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace UtilFs.Collections
{
    /// <summary>
    /// An array indexed by a typed id (activity, relationship, calendar, snapshot ...). The wrapped
    /// array is shared, not copied; equality and hashing are structural over its items.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public sealed class TypedIndexArray<T> : IEquatable<TypedIndexArray<T>>, IStructuralEquatable
    {
        public readonly T[] rawArrayUnsafe;

        public TypedIndexArray(T[] rawArrayUnsafe)
        {
            this.rawArrayUnsafe = rawArrayUnsafe;
        }

        public static TypedIndexArray<T> Empty { get; } = new TypedIndexArray<T>(System.Array.Empty<T>());

        public ref T this[int index] => ref rawArrayUnsafe[index];

        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is TypedIndexArray<T> other && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, rawArrayUnsafe, other.rawArrayUnsafe);

        public int GetHashCode(IEqualityComparer comp) =>
            LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, rawArrayUnsafe);

        public bool Equals(TypedIndexArray<T> other) =>
            other is not null && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(rawArrayUnsafe, other.rawArrayUnsafe);

        public override bool Equals(object obj) => obj is TypedIndexArray<T> other && Equals(other);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public override string ToString() => $"TypedIndexArray({rawArrayUnsafe.Length})";
    }
}
