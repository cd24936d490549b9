/*
 * An integer amount kept within 0..max, with events for change and gain. SetAmount does the
 * clamping and raises onChange only when the stored amount actually moves. Gain and Lose both go
 * through it, and Gain also raises onGain with the real increase.
 */
using System;
using System.Threading.Tasks;

namespace BeastBreaker.Resources
{
    public struct ResourceChangeRecord
    {
        public int changeAmount;
    }

    /// <summary>An amount that stays within 0 and its max.</summary>
    public class Resource
    {
        public int amount { get; private set; }
        public int max { get; private set; }
        /// <summary>
        /// A max of 0 or less gives 0 rather than dividing by it.
        /// </summary>
        public float percent => max > 0 ? (float)amount / max : 0;

        public event Action<ResourceChangeRecord> onChange;
        public event Action<ResourceChangeRecord> onGain;

        public Resource(int amount, int max)
        {
            this.max = max;
            // The starting clamp raises no event.
            this.amount = Math.Clamp(amount, 0, max);
        }

        public static implicit operator int(Resource resource) => resource.amount;

        /// <summary>True when the amount went up.</summary>
        public Task<bool> Gain(int amount)
        {
            int before = this.amount;
            // At amount 8 and max 10, Gain(5) stores 10, raises onChange and onGain with 2, and
            // returns true. Gain(0) or a gain at the max raises nothing and returns false.
            SetAmount(before + amount);
            if (this.amount > before)
                onGain?.Invoke(new ResourceChangeRecord { changeAmount = this.amount - before });
            return Task.FromResult(this.amount > before);
        }

        public void Lose(int amount)
        {
            SetAmount(this.amount - amount);
        }

        public void SetAmount(int amount)
        {
            int before = this.amount;
            this.amount = Math.Clamp(amount, 0, max);
            if (this.amount != before)
                onChange?.Invoke(new ResourceChangeRecord { changeAmount = this.amount - before });
        }
    }
}
