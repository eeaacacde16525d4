// Stand-in for the FSharp.Collections.ParallelSeq library (no package registry here serves it).
// Only the PSeq functions 001_Da calls (DelayCalculation/DelayCalculation.Snapshots.cs, DelayCalculation/DelayCalculation.VisitState.cs), written from
// those call sites; the work is handed to PLINQ. As in F#, the function comes first, the source last.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;

namespace FSharp.Collections.ParallelSeq
{
    public static class PSeqModule
    {
        static ParallelQuery<T> toParallel<T>(IEnumerable<T> source) =>
            source as ParallelQuery<T> ?? source.AsParallel();

        /// <summary>Keeps the order of the source in the results.</summary>
        public static ParallelQuery<T> ordered<T>(IEnumerable<T> source) =>
            toParallel(source).AsOrdered();

        /// <summary>Stops the query with OperationCanceledException once the token is cancelled.</summary>
        public static ParallelQuery<T> withCancellation<T>(CancellationToken token, IEnumerable<T> source) =>
            toParallel(source).WithCancellation(token);

        public static ParallelQuery<U> map<T, U>(FSharpFunc<T, U> mapping, IEnumerable<T> source) =>
            toParallel(source).Select(mapping.Invoke);

        /// <summary>The mapping gets the index of the element in the source, then the element.</summary>
        public static ParallelQuery<U> mapi<T, U>(FSharpFunc<int, FSharpFunc<T, U>> mapping, IEnumerable<T> source) =>
            toParallel(source).Select((x, i) => FSharpFunc<int, T>.InvokeFast(mapping, i, x));
    }
}
