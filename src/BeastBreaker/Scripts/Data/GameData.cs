/*
 * Data shapes that carry game state across scenes: asset definitions for consumables, companions,
 * beast identities and equipment, a beast with its level, the Expedition and Battle payloads, and
 * the avatar's companions and equipment. GlobalGameData is one static instance whose avatar data
 * exists only after NewGame.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Beasts;
using BeastBreaker.Shared;
using BeastBreaker.Shared.StatTracking;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class ConsumableData : ScriptableObject
    {
        public string displayName;
        public int craftCost;
        public int uses;
    }

    public class CompanionData : ScriptableObject
    {
        public string displayName;
        public string abilityDescription;
        public AssetReferenceGameObject trackingPrefab;
    }

    public class BeastIdentity : ScriptableObject
    {
        public string displayName;
        public string element;
        public int strength;
        public int defense;
        public int aggro;
    }

    public class BeastData
    {
        public BeastIdentity identity;
        public int level;

        public BeastData(BeastIdentity identity, int level)
        {
            this.identity = identity;
            this.level = level;
        }
    }

    public class ExpeditionData
    {
        public BeastData beast;
    }

    /// <summary>What the Expedition hands to the Battle scene.</summary>
    public class TrackingData
    {
        public BeastIdentity beastIdentity;
        public BeastStats beastStats;
        public EssenceType essenceType;
        public int essenceStrength;
        public ConsumableData[] consumables;
        public bool didPlayerStartFight;
        public StatData[] stats;
    }

    public class GlobalGameData
    {
        public static GlobalGameData I { get; } = new GlobalGameData();

        /// <summary>
        /// Null until NewGame runs. Each call replaces it with an avatar that has no companions and
        /// no equipment.
        /// </summary>
        public AvatarData avatarData { get; private set; }

        public void NewGame()
        {
            avatarData = new AvatarData();
        }
    }

    public class AvatarData
    {
        public List<CompanionData> selectedCompanions = new List<CompanionData>();
        public AvatarEquipment equipment = new AvatarEquipment();
    }

    /// <summary>The avatar's equipment, a slot each item.</summary>
    public class AvatarEquipment
    {
        /// <summary>
        /// Items fill slots in the order they are equipped, so the slot index is the equip order.
        /// </summary>
        readonly List<Equipment.Equipment> slots = new List<Equipment.Equipment>();

        /// <summary>The slot of the weapon that the avatar has selected.</summary>
        public int selectedWeapon;

        public void Equip(Equipment.Equipment item)
        {
            slots.Add(item);
        }

        public IEnumerable<Equipment.Equipment> GetEquipped(int slot)
        {
            // Yields the one item in that slot, or nothing when the slot is past the end. A
            // negative slot skips nothing and yields slot 0.
            return slots.Skip(slot).Take(1);
        }
    }
}

namespace BeastBreaker.Data.Equipment
{
    public class Equipment : ScriptableObject
    {
        public string displayName;
    }
}
