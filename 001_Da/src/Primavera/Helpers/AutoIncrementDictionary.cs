using System;
using System.Collections.Generic;

namespace Primavera.Helpers
{
    /// <summary>Numbers distinct keys 0, 1, 2 … in the order they are first seen.</summary>
    [Serializable]
    public sealed class AutoIncrementDictionary<T>
    {
        private readonly Dictionary<T, int> ids = new Dictionary<T, int>();

        /// <summary>The key's number, giving it the next one if it is new.</summary>
        public int GetOrIncrement(T key)
        {
            if (!ids.TryGetValue(key, out int id))
            {
                id = ids.Count;
                ids.Add(key, id);
            }
            return id;
        }
    }
}
