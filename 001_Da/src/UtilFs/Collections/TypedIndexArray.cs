// Minimal TypedIndexArray so the Primavera schedule model compiles on its own branch (xer).
// The foundations branch (UtilFs, issue 4) holds the full type: when both meet, keep that one
// and delete this file.
using System;

namespace UtilFs.Collections
{
    /// <summary>An array indexed by a typed id (activity, relationship, calendar ...).</summary>
    [Serializable]
    public sealed class TypedIndexArray<T>
    {
        public readonly T[] rawArrayUnsafe;

        public TypedIndexArray(T[] rawArrayUnsafe)
        {
            this.rawArrayUnsafe = rawArrayUnsafe;
        }

        public static TypedIndexArray<T> Empty { get; } = new TypedIndexArray<T>(System.Array.Empty<T>());

        public T this[int index] => rawArrayUnsafe[index];
    }
}
