/*
 * Expedition state for a region: materials and turns that start at 0, crystals and recon resources
 * that other code must create, the essence collected and its strength, three consumable slots, the
 * beast buffs, and how the fight begins. onUpdateBuffs and onUpdateItems are callbacks invoked
 * elsewhere.
 */
using System;
using BeastBreaker.Data;
using BeastBreaker.Resources;
using BeastBreaker.Shared;

namespace BeastBreaker.Expedition
{
    public class RegionStats
    {
        public class BeastBuff
        {
            public BeastBuffType type;
            public bool wasDiscovered;
            public bool wasActivated;
        }

        public enum BeastBuffType
        {
            None, Strength, Defense, Level, DebuffRampage, Speed, Destroyed, Rampage,
            AttackBoost, HealthBoost, ArmorBreak, Weaken, EnergyDrain
        }

        public enum AttackType { BeastCharging, BeastSurprised, BeastUnaware }

        public Resource materials = new Resource(0, int.MaxValue);
        public Resource turns = new Resource(0, int.MaxValue);
        public Resource crystals;
        public Resource recon;

        public EssenceType essence;
        public int essenceStrength;
        /// <summary>
        /// Three fixed slots; an empty slot is null.
        /// </summary>
        public ConsumableData[] consumables = new ConsumableData[3];
        public BeastBuff[] beastBuffs = new BeastBuff[0];
        public AttackType attackType;

        public Action onUpdateBuffs;
        public Action onUpdateItems;
    }
}
