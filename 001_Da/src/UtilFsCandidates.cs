/*
 * Small generic helpers over value tuples, sequences, F# value options, arrays, typed-index arrays
 * and maps, grouped into nested static module classes. Each helper stands alone: none keeps state
 * or calls another. Lookups return FSharpValueOption, so a miss gives ValueNone instead of
 * throwing. The array helpers build new arrays and leave their inputs unchanged.
 */
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;

namespace Da

{

	[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

	public static class UtilFsCandidates

	{

		/// <summary>
		/// Returns Count - offset - 1 and ignores dimension. With Count 5, offset 0 gives 4, the
		/// last index, and offset 1 gives 3. Offset is not range-checked, so an offset of Count or
		/// more yields a negative index.
		/// </summary>
		public static global::System.Int32

		GetReverseIndex<T>(global::System.Collections.Generic.IReadOnlyList<T> @this, global::System.Int32 dimension, global::System.Int32 offset) => @this.Count - offset - 1;

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class VTuple4

		{

			/// <summary>
			/// Adds two 4-tuples slot by slot with AdditionDynamic, which picks the + operator at
			/// runtime for each pair of types, so each result slot may have its own type. For
			/// example, (1,2,3,4) plus (10,20,30,40) gives (11,22,33,44).
			/// </summary>
			public static global::System.ValueTuple<c, f, i, l>

			add<a, b, c, d, e, f, g, h, i, j, k, l>(global::System.ValueTuple<a, d, g, j> left, global::System.ValueTuple<b, e, h, k> right)

			{

				j m = left.Item4;

				g n = left.Item3;

				d r = left.Item2;

				a s = left.Item1;

				k t = right.Item4;

				h v = right.Item3;

				e x = right.Item2;

				b y = right.Item1; return new global::System.ValueTuple<c, f, i, l>(global::Microsoft.FSharp.Core.LanguagePrimitives.AdditionDynamic<a, b, c>(s, y), global::Microsoft.FSharp.Core.LanguagePrimitives.AdditionDynamic<d, e, f>(r, x), global::Microsoft.FSharp.Core.LanguagePrimitives.AdditionDynamic<g, h, i>(n, v), global::Microsoft.FSharp.Core.LanguagePrimitives.AdditionDynamic<j, k, l>(m, t));

			}

			/// <summary>
			/// Works like add, but the caller supplies one curried function per slot. Each function
			/// is invoked with the left item first and then the right item, which allows custom or
			/// non-numeric combinations.
			/// </summary>
			public static global::System.ValueTuple<c, f, i, l>

			addWith<a, b, c, d, e, f, g, h, i, j, k, l>(global::Microsoft.FSharp.Core.FSharpFunc<a, global::Microsoft.FSharp.Core.FSharpFunc<b, c>> op_Addition, global::Microsoft.FSharp.Core.FSharpFunc<d, global::Microsoft.FSharp.Core.FSharpFunc<e, f>> op_Addition1, global::Microsoft.FSharp.Core.FSharpFunc<g, global::Microsoft.FSharp.Core.FSharpFunc<h, i>> op_Addition2, global::Microsoft.FSharp.Core.FSharpFunc<j, global::Microsoft.FSharp.Core.FSharpFunc<k, l>> op_Addition3, global::System.ValueTuple<a, d, g, j> left, global::System.ValueTuple<b, e, h, k> right)

			{

				j m = left.Item4;

				g n = left.Item3;

				d r = left.Item2;

				a s = left.Item1;

				k t = right.Item4;

				h v = right.Item3;

				e x = right.Item2;

				b y = right.Item1; return new global::System.ValueTuple<c, f, i, l>(global::Microsoft.FSharp.Core.FSharpFunc<a, b>.InvokeFast<c>(op_Addition, s, y), global::Microsoft.FSharp.Core.FSharpFunc<d, e>.InvokeFast<f>(op_Addition1, r, x), global::Microsoft.FSharp.Core.FSharpFunc<g, h>.InvokeFast<i>(op_Addition2, n, v), global::Microsoft.FSharp.Core.FSharpFunc<j, k>.InvokeFast<l>(op_Addition3, m, t));

			}

		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class Seq

		{

			/// <summary>
			/// Lazily yields the unwrapped value for each item that f maps to ValueSome and skips
			/// items that map to ValueNone. Because this is an iterator, f runs only during
			/// enumeration, and again on every new enumeration.
			/// </summary>
			public static global::System.Collections.Generic.IEnumerable<b>

			choosev<a, b>(global::Microsoft.FSharp.Core.FSharpFunc<a, global::Microsoft.FSharp.Core.FSharpValueOption<b>> f, global::System.Collections.Generic.IEnumerable<a> s)

			{

				foreach (a item in s)

				{

					global::Microsoft.FSharp.Core.FSharpValueOption<b> g = f.Invoke(item);

					if (g.IsNone) { continue; }

					yield return g.Item;

				}

			}

		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class VOption

		{

			/// <summary>
			/// Short-circuiting &amp;&amp; means f is never called on ValueNone, which then gives
			/// false.
			/// </summary>
			public static global::System.Boolean

			isSomeWith<a>(global::Microsoft.FSharp.Core.FSharpFunc<a, global::System.Boolean> f, global::Microsoft.FSharp.Core.FSharpValueOption<a> vopt) => !vopt.IsNone && f.Invoke(vopt.Item);

		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class Array

		{

			/// <summary>
			/// Returns ValueNone for a negative index or one at or past Length, where indexing
			/// would throw.
			/// </summary>
			public static global::Microsoft.FSharp.Core.FSharpValueOption<a>

			tryItemv<a>(global::System.Int32 idx, a[] arr) { if (idx < 0 || idx >= arr.Length) { return global::Microsoft.FSharp.Core.FSharpValueOption<a>.ValueNone; } return global::Microsoft.FSharp.Core.FSharpValueOption<a>.NewValueSome(arr[idx]); }

			public static global::Microsoft.FSharp.Core.FSharpValueOption<T>

			tryFindBackv<T>(global::Microsoft.FSharp.Core.FSharpFunc<T, global::System.Boolean> predicate, T[] array)

			{

				// Scans from the last index downwards and stops once match is set, so it returns
				// the last element that satisfies the predicate. For [1;4;6;3] with an even test,
				// it checks 3, then 6, and returns 6. An empty array starts at n = -1, skips the
				// loop and returns None.
				global::Microsoft.FSharp.Core.FSharpValueOption<T> match = global::Microsoft.FSharp.Core.FSharpValueOption<T>.None; global::System.Int32 n = array.Length - 1; while (n >= 0 && match.IsNone) { T x = array[n]; if (predicate.Invoke(x)) { match = global::Microsoft.FSharp.Core.FSharpValueOption<T>.NewValueSome(x); } n = n - 1; }	return match;

			}

			/// <summary>
			/// Allocates a new array of length N+1, copies arr into it and writes value to the
			/// final slot, so [1;2] becomes [1;2;3].
			/// </summary>
			public static a[]

			add<a, b>(a value, b[] arr) { global::System.Int32 N = arr.Length; a[] newArr = global::Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<a>(N + 1); global::System.Array.Copy(arr, newArr, N); newArr[newArr.Length - 0 - 1] = value; return newArr; }

			/// <summary>
			/// Allocates a new array of length N+2 and writes value1 to index Length-2 and value2
			/// to index Length-1, so [1] becomes [1;value1;value2].
			/// </summary>
			public static a[]

			add2<a, b>(a value1, a value2, b[] arr) { global::System.Int32 N = arr.Length; a[] newArr = global::Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<a>(N + 2); global::System.Array.Copy(arr, newArr, N); newArr[newArr.Length - 1 - 1] = value1; newArr[newArr.Length - 0 - 1] = value2; return newArr; }

		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class TIArray

		{

			/// <summary>
			/// Bounds-checks against the wrapped raw array and returns ValueNone instead of
			/// throwing.
			/// </summary>
			public static global::Microsoft.FSharp.Core.FSharpValueOption<a>

			tryItemv<a>(global::System.Int32 idx, global::UtilFs.Collections.TypedIndexArray<a> arr) { if (idx < 0 || idx >= arr.rawArrayUnsafe.Length) { return global::Microsoft.FSharp.Core.FSharpValueOption<a>.ValueNone; } return global::Microsoft.FSharp.Core.FSharpValueOption<a>.NewValueSome(arr.rawArrayUnsafe[idx]); }

			/// <summary>
			/// Throws ArgumentNullException, naming the parameter "array", when the wrapped array
			/// is null. Otherwise it calls f on each element in index order.
			/// </summary>
			public static void

			iter<a>(global::Microsoft.FSharp.Core.FSharpFunc<a, global::Microsoft.FSharp.Core.Unit> f, global::UtilFs.Collections.TypedIndexArray<a> arr) { a[] items = arr.rawArrayUnsafe; if (items == null) { throw new global::System.ArgumentNullException("array"); } { global::System.Int32 i = 0; while (i < items.Length) { f.Invoke(items[i]); i = i + 1; } } }

			/// <summary>
			/// Maps the raw array with each element's index and wraps the resulting new array in a
			/// new TypedIndexArray.
			/// </summary>
			public static global::UtilFs.Collections.TypedIndexArray<b>

			mapi<a, b>(global::Microsoft.FSharp.Core.FSharpFunc<global::System.Int32, global::Microsoft.FSharp.Core.FSharpFunc<a, b> > f, global::UtilFs.Collections.TypedIndexArray<a> tia) => new global::UtilFs.Collections.TypedIndexArray<b>(global::Microsoft.FSharp.Collections.ArrayModule.MapIndexed<a, b>(f, tia.rawArrayUnsafe));

		}

		[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]

		public static class Map

		{

			/// <summary>
			/// Turns a TryGetValue lookup into a value option, returning ValueNone for a missing
			/// key.
			/// </summary>
			public static global::Microsoft.FSharp.Core.FSharpValueOption<b>

			tryGetv<a, b>(a key, global::Microsoft.FSharp.Collections.FSharpMap<a, b> map) { if (map.TryGetValue(key, out b v)) { return global::Microsoft.FSharp.Core.FSharpValueOption<b>.NewValueSome(v); } return global::Microsoft.FSharp.Core.FSharpValueOption<b>.ValueNone; }

		}

	}

}
