using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace UtilFs.Collections
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Array
    {
        public static b[] choosev<a, b>(FSharpFunc<a, FSharpValueOption<b>> chooser, a[] array) =>
            System.Linq.Enumerable.ToArray(Da.UtilFsCandidates.Seq.choosev(chooser, array));

        public static FSharpValueOption<T> tryFindv<T>(FSharpFunc<T, bool> predicate, T[] array)
        {
            for (var i = 0; i < array.Length; i++)
                if (predicate.Invoke(array[i])) return FSharpValueOption<T>.NewValueSome(array[i]);
            return FSharpValueOption<T>.ValueNone;
        }

        /// <summary>Splits the array into runs of neighbours for which sameChunk(previous, next) holds.</summary>
        public static T[][] chunk<T>(FSharpFunc<T, FSharpFunc<T, bool>> sameChunk, T[] array)
        {
            var chunks = new List<T[]>();
            var current = new List<T>();
            for (var i = 0; i < array.Length; i++)
            {
                if (current.Count > 0 && !FSharpFunc<T, T>.InvokeFast(sameChunk, current[current.Count - 1], array[i]))
                {
                    chunks.Add(current.ToArray());
                    current.Clear();
                }
                current.Add(array[i]);
            }
            if (current.Count > 0) chunks.Add(current.ToArray());
            return chunks.ToArray();
        }

        /// <summary>The Ok values in order, and the Errors each with the index of its item.</summary>
        public static Tuple<b[], Tuple<int, c>[]> partitionResulti<a, b, c>(FSharpFunc<a, FSharpResult<b, c>> f, a[] array)
        {
            var oks = new List<b>(array.Length);
            var errors = new List<Tuple<int, c>>();
            for (var i = 0; i < array.Length; i++)
            {
                var result = f.Invoke(array[i]);
                if (result.IsOk) oks.Add(result.ResultValue);
                else errors.Add(Tuple.Create(i, result.ErrorValue));
            }
            return Tuple.Create(oks.ToArray(), errors.ToArray());
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ResizeArray
    {
        /// <summary>Stable in-place sort by key.</summary>
        public static void sortBy<T, K>(FSharpFunc<T, K> projection, List<T> list)
        {
            var sorted = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(list, x => projection.Invoke(x), LanguagePrimitives.FastGenericComparer<K>()));
            list.Clear();
            list.AddRange(sorted);
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Seq
    {
        public static FSharpValueOption<T> tryHeadv<T>(IEnumerable<T> source)
        {
            foreach (var x in source) return FSharpValueOption<T>.NewValueSome(x);
            return FSharpValueOption<T>.ValueNone;
        }

        public static FSharpValueOption<b> tryPickv<a, b>(FSharpFunc<a, FSharpValueOption<b>> chooser, IEnumerable<a> source)
        {
            foreach (var x in source)
            {
                var r = chooser.Invoke(x);
                if (r.IsSome) return r;
            }
            return FSharpValueOption<b>.ValueNone;
        }
    }
}
