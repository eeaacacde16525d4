using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace UtilFs
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class General
    {
        /// <summary>Dictionary look-up as a value option.</summary>
        public static FSharpValueOption<V> tryGetValue<K, V>(IDictionary<K, V> dict, K key) =>
            dict.TryGetValue(key, out var value) ? FSharpValueOption<V>.NewValueSome(value) : FSharpValueOption<V>.ValueNone;

        public static FSharpValueOption<V> __na0737b51f2201b12c048cd47<K, V>(IDictionary<K, V> dict, K key) => tryGetValue(dict, key);

        public static FSharpValueOption<V> tryFindValue<K, V>(IDictionary<K, V> dict, K key) => tryGetValue(dict, key);

        public static FSharpValueOption<V> tryGetv<K, V>(IDictionary<K, V> dict, K key) => tryGetValue(dict, key);

        /// <summary>Reference equality as a curried function.</summary>
        public static FSharpFunc<T, FSharpFunc<T, bool>> isSameObject<T>() => IsSameObject<T>.Instance;

        public static FSharpFunc<string, FSharpOption<Guid>> tryParseGuid => TryParseGuid.Instance;

        public static int min9(int a, int b, int c, int d, int e, int f, int g, int h, int i) =>
            Math.Min(Math.Min(Math.Min(Math.Min(a, b), Math.Min(c, d)), Math.Min(Math.Min(e, f), Math.Min(g, h))), i);

        [Serializable]
        internal sealed class IsSameObject<T> : OptimizedClosures.FSharpFunc<T, T, bool>
        {
            internal static readonly IsSameObject<T> Instance = new IsSameObject<T>();

            public override bool Invoke(T a, T b) => ReferenceEquals(a, b);
        }

        [Serializable]
        internal sealed class TryParseGuid : FSharpFunc<string, FSharpOption<Guid>>
        {
            internal static readonly TryParseGuid Instance = new TryParseGuid();

            public override FSharpOption<Guid> Invoke(string s) => Guid.TryParse(s, out var g) ? FSharpOption<Guid>.Some(g) : null;
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Option
    {
        public static T getOrElse<T>(T defaultValue, FSharpOption<T> option) => option == null ? defaultValue : option.Value;

        public static FSharpOption<T> orElse<T>(FSharpOption<T> ifNone, FSharpOption<T> option) => option ?? ifNone;

        public static FSharpValueOption<T> toValueOption<T>(FSharpOption<T> option) =>
            option == null ? FSharpValueOption<T>.ValueNone : FSharpValueOption<T>.NewValueSome(option.Value);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ValueOption
    {
        public static T getOrElse<T>(T defaultValue, FSharpValueOption<T> voption) => voption.IsSome ? voption.Item : defaultValue;
    }
}
