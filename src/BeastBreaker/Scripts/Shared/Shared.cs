/*
 * Holds the essence kinds and a per-id stat counter. StatTracker creates each StatData with
 * RegisterStat, adds to its value with ModifyStat, and exposes all stats through allStats.
 */
using System.Collections.Generic;

namespace BeastBreaker.Shared
{
    public enum EssenceType { None, Strength, Defense, Speed }
}

namespace BeastBreaker.Shared.StatTracking
{
    public class StatData
    {
        public string displayName;
        public float value;
        public float weight;
        public bool isPositive;
    }

    /// <summary>Stats counted under an id, registered before they are counted.</summary>
    public class StatTracker<TId>
    {
        readonly Dictionary<TId, StatData> stats = new Dictionary<TId, StatData>();

        public IEnumerable<StatData> allStats => stats.Values;

        public void RegisterStat(TId id, string displayName, float weight, bool isPositive)
        {
            // Registering an id again replaces its stat, so its value starts over at 0.
            stats[id] = new StatData { displayName = displayName, weight = weight, isPositive = isPositive };
        }

        public void ModifyStat(TId id, float amount)
        {
            // The id must be registered first; an unknown id throws KeyNotFoundException.
            stats[id].value += amount;
        }
    }
}
