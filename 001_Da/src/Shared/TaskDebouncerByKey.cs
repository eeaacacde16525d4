using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Da.Shared
{
    /// <summary>
    /// Runs jobs one after another per key; a job still waiting when a newer one arrives for its key is
    /// skipped, so only the latest waiting job of a key runs.
    /// </summary>
    public sealed class TaskDebouncerByKey<T, K>
    {
        private readonly object gate = new object();
        private readonly Dictionary<K, Task<T>> running = new Dictionary<K, Task<T>>();
        private readonly Dictionary<K, int> generations = new Dictionary<K, int>();

        public Task<T> TryExecute(Func<CancellationToken, Task<T>> job, K key)
        {
            lock (gate)
            {
                Task previous = running.TryGetValue(key, out var task) ? task : Task.CompletedTask;
                int gen = generations.TryGetValue(key, out var g) ? g + 1 : 1;
                generations[key] = gen;
                Task<T> next = RunAfter(previous, job, key, gen);
                running[key] = next;
                return next;
            }
        }

        private async Task<T> RunAfter(Task previous, Func<CancellationToken, Task<T>> job, K key, int gen)
        {
            try
            {
                await previous;
            }
            catch (Exception)
            {
                // the previous job's failure was reported to its own caller
            }
            lock (gate)
            {
                if (generations[key] != gen)
                {
                    return default;
                }
            }
            return await job(CancellationToken.None);
        }

        public Task Processing
        {
            get
            {
                lock (gate)
                {
                    return Task.WhenAll(running.Values.ToArray<Task>());
                }
            }
        }

        public Task ProcessingForKey(K key)
        {
            lock (gate)
            {
                return running.TryGetValue(key, out var task) ? task : Task.CompletedTask;
            }
        }

        public void ClearIdle()
        {
            lock (gate)
            {
                foreach (var key in running.Where(kv => kv.Value.IsCompleted).Select(kv => kv.Key).ToList())
                {
                    running.Remove(key);
                }
            }
        }
    }
}
