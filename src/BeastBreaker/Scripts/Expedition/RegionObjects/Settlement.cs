/*
 * Settlement region object that opens a crafting menu when the avatar enters. Each menu is a
 * RegionChoice whose options return the promise of the next menu, so purchases, errors and Back
 * all lead back to the base shop, and only Close resolves the chain. Purchases spend region
 * materials and either set the region's essence or fill the first free consumable slot.
 */
using BeastBreaker.Data;
using BeastBreaker.Expedition;
using BeastBreaker.Shared;
using RSG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.RegionObjects
{
    public class Settlement : RegionObject
    {
        /// <summary>
        /// Consumables offered by the item shop, each with its own craft cost.
        /// </summary>
        [SerializeField] private ConsumableData[] consumables;
        
        public override IPromise OnAvatarEnter(Region region)
        {
            base.OnAvatarEnter(region);
            
            return ShowBaseShop(region);
        }

        private IPromise ShowBaseShop(Region region)
        {
            var root = new RegionChoice("Settlement");
            root.AddOption("Craft Essence", () => ShowEssenceShop(region));
            root.AddOption("Craft Items", () => ShowItemShop(region));
            root.AddOption("Close", () => Promise.Resolved());

            return VoSingleton<RegionViewController>.I.choice.ResolveChoice(root);
        }

        private IPromise ShowEssenceShop(Region region)
        {
            // Seven options follow: the three essence types at strength 1 for 3 materials, then
            // the same types at strength 2 for 5, then Back.
            var choice = new RegionChoice("Craft Essence");

            var essenceTypes = new List<EssenceType>
            {
                EssenceType.Strength,
                EssenceType.Defense,
                EssenceType.Speed
            };
            
            foreach (var essenceType in essenceTypes)
            {
                const int cost = 3;
                // The foreach variable is fresh on each iteration, so each option's lambda
                // captures its own essence type.
                choice.AddOption($"{essenceType} ({cost} materials)", () =>
                {
                    if (region.stats.materials >= cost)
                    {
                        region.stats.materials.Lose(cost);
                        // Buying replaces any essence already held, including a stronger one.
                        region.stats.essence = essenceType;
                        region.stats.essenceStrength = 1;
                        region.stats.onUpdateItems?.Invoke();

                        // After a purchase the player is sent back to the base menu rather than
                        // staying in this one.
                        return ShowBaseShop(region);
                    }
                    else
                    {
                        return ShowCostError(region);
                    }
                });
            }
            
            foreach (var essenceType in essenceTypes)
            {
                const int cost = 5;
                choice.AddOption($"Strong {essenceType} ({cost} materials)", () =>
                {
                    if (region.stats.materials >= cost)
                    {
                        region.stats.materials.Lose(cost);
                        region.stats.essence = essenceType;
                        region.stats.essenceStrength = 2;
                        region.stats.onUpdateItems?.Invoke();

                        return ShowBaseShop(region);
                    }
                    else
                    {
                        return ShowCostError(region);
                    }
                });
            }

            choice.AddOption("Back", () => ShowBaseShop(region));
                    
            return VoSingleton<RegionViewController>.I.choice.ResolveChoice(choice);
        }

        private IPromise ShowItemShop(Region region)
        {
            int nextItemSlot = -1;
            // Scans the three slots for the first empty one. For example, slots [item, null, null]
            // give 1, and three filled slots leave -1.
            for(int i = 0; i < 3; i++)
            {
                if (region.stats.consumables[i] == null)
                {
                    nextItemSlot = i;
                    break;
                }
            }

            if (nextItemSlot != -1)
            {
                var choice = new RegionChoice("Craft Items");
                
                foreach (var consumable in consumables)
                {
                    // nextItemSlot is captured when the menu is built, so the purchase fills the
                    // slot found at that time.
                    choice.AddOption($"{consumable.displayName} ({consumable.craftCost} materials)", () =>
                    {
                        // Affordability is checked when the option is picked, against the
                        // materials held at that moment.
                        if (region.stats.materials >= consumable.craftCost)
                        {
                            region.stats.materials.Lose(consumable.craftCost);
                            region.stats.consumables[nextItemSlot] = consumable;
                            region.stats.onUpdateItems?.Invoke();

                            return ShowBaseShop(region);
                        }
                        else
                        {
                            return ShowCostError(region);
                        }
                    });
                }

                choice.AddOption("Back", () => ShowBaseShop(region));

                return VoSingleton<RegionViewController>.I.choice.ResolveChoice(choice);
            }

            // All three slots are full, so only a message with Back is shown.
            var itemsFull = new RegionChoice("You cannot carry more items!");
            itemsFull.AddOption("Back", () => ShowBaseShop(region));
            return VoSingleton<RegionViewController>.I.choice.ResolveChoice(itemsFull);
        }
        
        private IPromise ShowCostError(Region region)
        {
            var error = new RegionChoice("You can't afford to craft that!");
            // OK returns to the base menu, not to the shop the player came from.
            error.AddOption("OK", () => ShowBaseShop(region));
            return VoSingleton<RegionViewController>.I.choice.ResolveChoice(error);
        }
    }
}
