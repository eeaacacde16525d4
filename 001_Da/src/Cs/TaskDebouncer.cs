using System;
using System.Threading;
using System.Threading.Tasks;

namespace Da.Cs
{
    /// <summary>
    /// Runs one job at a time in the sense that each new job cancels the token of the previous one; a
    /// job's result is fresh only if no later job was started (and Cancel was not called) meanwhile.
    /// </summary>
    public sealed class TaskDebouncer<T>
    {
        public sealed class Result
        {
            public Result(bool isFresh, T value)
            {
                IsFresh = isFresh;
                Value = value;
            }

            public bool IsFresh { get; }
            public T Value { get; }
        }

        private readonly object gate = new object();
        private CancellationTokenSource cts;
        private int generation;

        public Task<Result> TryExecute(Func<CancellationToken, Task<T>> job)
        {
            CancellationTokenSource mine;
            int gen;
            lock (gate)
            {
                cts?.Cancel();
                cts = new CancellationTokenSource();
                mine = cts;
                gen = ++generation;
            }
            return Run(job, mine.Token, gen);
        }

        private bool IsCurrent(int gen, CancellationToken token)
        {
            lock (gate)
            {
                return gen == generation && !token.IsCancellationRequested;
            }
        }

        private async Task<Result> Run(Func<CancellationToken, Task<T>> job, CancellationToken token, int gen)
        {
            T value;
            try
            {
                value = await job(token);
            }
            catch (Exception) when (!IsCurrent(gen, token))
            {
                return new Result(false, default);
            }
            return new Result(IsCurrent(gen, token), value);
        }

        public void Cancel()
        {
            lock (gate)
            {
                cts?.Cancel();
                cts = null;
                generation++;
            }
        }
    }
}
