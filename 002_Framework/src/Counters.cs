/*
 * Keeps process-wide named counts in a concurrent dictionary that the session-end event reads, and
 * exposes incrementing as an ILogger extension.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace Framework {
	internal static class Counters {
		private static readonly ConcurrentDictionary<string, int> map = new ConcurrentDictionary<string, int>();
		
		internal static int Increment(string counterName)
			=> map.AddOrUpdate(counterName, 1, (_, n) => n + 1);

		internal static List<(string, int)> GetCounters()
			=> map.Select(kvp => (kvp.Key, kvp.Value)).ToList();
	}

	public static class Extensions {
		public static void IncrementCounter(this ILogger logger, string counterName) {
			// The logger itself is unused, so every logger shares one set of counters.
			if (string.IsNullOrEmpty(counterName)) return;
			Counters.Increment(counterName);
		}
	}
}
