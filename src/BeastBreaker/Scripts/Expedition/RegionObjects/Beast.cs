/*
 * Beast region object that, after each avatar move, walks toward the nearest Crystal or Lure by
 * queuing single steps on the reaction tree, or toward the nearest Settlement when none is left.
 * Landing on a crystal eats it, adds one crystal to the region stats, applies that crystal's buff
 * and ends the turn, while reaching a settlement ends the region. Fights and a destroyed
 * settlement are signalled by rejecting with a RegionCompleteException.
 */
using BeastBreaker.Expedition;
using RSG;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.RegionObjects
{
    public class Beast : RegionObject
    {
        [Header("Beast")]
        public int strengthPerCrystal = 5;
        public RegionObject tracksPrefab;
        public ShakeDefinition crystalShake;
        public ShakeDefinition stepShake;

        /// <summary>
        /// Steps per turn; the Speed buff raises it for later turns.
        /// </summary>
        public int speed { get; set; } = 1;
        /// <summary>
        /// Steps left this turn, reset from speed in PostAvatarMove and counted down by each step.
        /// </summary>
        private int speedLeftThisTurn;

        public override IPromise OnAvatarEnter(Region region)
        {
            base.OnAvatarEnter(region);
            
            // true marks the avatar as the one that moved, which rules out the beast charging.
            return PromptFight(region, true);
        }

        public IPromise PostAvatarMove(Region region)
        {
            // Example: with speed 2, the first step leaves 1 and queues another Move; the second
            // leaves 0 and no more are queued.
            speedLeftThisTurn = speed;
            return Move(region);
        }

        private IPromise Move(Region region)
        {
            // Captured now, before the queued step moves the beast, so the tracks land in the cell
            // it leaves.
            Vector3 startCoords = coords;
            
            var closestCrystal = region.GetClosestObject(coords, typeof(Crystal), typeof(Lure));
            if (closestCrystal)
            {
                // nextCell is taken as path[1], the entry after the start cell. This route passes
                // typeof(Settlement) as an extra argument, and the settlement route below does
                // not.
                List<RegionCell> path = region.GetPath(region.GetCell(coords), region.GetCell(closestCrystal.coords), typeof(Settlement));
                RegionCell nextCell = path[1];
                
                // The fight prompt is added to the reaction tree ahead of the step onto the
                // avatar's cell.
                if (nextCell.coords == VoSingleton<RegionViewController>.I.avatarCoords)
                {
                    VoSingleton<RegionViewController>.I.reactionTree.Add(() => PromptFight(region, false), $"{nameof(Beast)}: Stepping on Avatar");
                }

                // The step runs later from the reaction tree, so nextCell's contents are read
                // then, not at queuing time.
                VoSingleton<RegionViewController>.I.reactionTree.Add(() =>
                {
                    RegionObject nextObject = nextCell.regionObject;
                    if (nextCell.regionObject != null)
                    {
                        region.DestroyObject(nextCell.regionObject);
                        // The reference is kept in nextObject before DestroyObject, so the
                        // crystal's index can still be read afterward.
                        if (nextObject is Crystal crystal)
                        {
                            VoSingleton<WorldCamera>.I.shaker.Shake(crystalShake);
                            region.stats.crystals.Gain(1);
                            GetBuffed(region, crystal.crystalIndex);
                            // Zero followed by the decrement below gives -1, so no further step is
                            // queued this turn.
                            speedLeftThisTurn = 0;
                        }
                    }
                    region.MoveObject(this, nextCell.coords);
                    region.SpawnObject(tracksPrefab, startCoords);
                    if (region.GetCell(coords).isVisible) VoSingleton<WorldCamera>.I.shaker.Shake(stepShake);
                    
                    speedLeftThisTurn--;
                    if (speedLeftThisTurn > 0) VoSingleton<RegionViewController>.I.reactionTree.Add(() => Move(region), 0.2f, $"{nameof(Beast)}: Move to crystal");
                    return Promise.Resolved();
                }, $"{nameof(Beast)}: Move to crystal");
            }
            else
            {
                // No crystal or lure is left, so the beast heads for the closest settlement.
                var settlement = region.GetClosestObject(coords, typeof(Settlement));
                List<RegionCell> path = region.GetPath(region.GetCell(coords), region.GetCell(settlement.coords));
                RegionCell nextCell = path[1];
                
                if (nextCell.coords == VoSingleton<RegionViewController>.I.avatarCoords)
                {
                    VoSingleton<RegionViewController>.I.reactionTree.Add(() => PromptFight(region, false), $"{nameof(Beast)}: Stepping on Avatar");
                }
                
                VoSingleton<RegionViewController>.I.reactionTree.Add(() =>
                {
                    RegionObject nextObject = nextCell.regionObject;
                    if (nextCell.regionObject != null)
                    {
                        region.DestroyObject(nextCell.regionObject);
                        // On a settlement the beast neither moves in nor leaves tracks; the
                        // rejection ends the region with SettlementDestroyed.
                        if (nextObject is Settlement)
                        {
                            VoSingleton<WorldCamera>.I.shaker.Shake(crystalShake);
                            
                            speedLeftThisTurn = 0;
                            return Promise.Rejected(new RegionCompleteException(RegionEndCondition.SettlementDestroyed));
                        }
                    }
                    region.MoveObject(this, nextCell.coords);
                    region.SpawnObject(tracksPrefab, startCoords);
                    if (region.GetCell(coords).isVisible) VoSingleton<WorldCamera>.I.shaker.Shake(stepShake);
                    
                    speedLeftThisTurn--;
                    if (speedLeftThisTurn > 0) VoSingleton<RegionViewController>.I.reactionTree.Add(() => Move(region), 0.2f, $"{nameof(Beast)}: Move to settlement");
                    return Promise.Resolved();
                }, $"{nameof(Beast)}: Move to settlement");
            }

            // Steps are only queued here, so this resolves at once and the movement happens when
            // the reaction tree runs them.
            return Promise.Resolved();
        }

        private IPromise PromptFight(Region region, bool wasAvatarMove)
        {
            // Example: a crystal percent of 0.3 gives about a 30% chance to charge when the beast
            // steps onto the avatar.
            float attackChance = region.stats.crystals.percent;
            // When the avatar entered the beast's cell this is always false, so the player gets
            // the sneak-up prompt.
            if (UnityEngine.Random.value < attackChance && !wasAvatarMove)
            {
                region.stats.attackType = RegionStats.AttackType.BeastCharging;
                
                var choice = new RegionChoice("The Beast sees you! It charges!");
                // Charging offers only Fight, and its rejection ends the region with the beast as
                // the initiator.
                choice.AddOption("Fight", () => Promise.Rejected(new RegionCompleteException(RegionEndCondition.FightInitiatedByBeast)));

                return VoSingleton<RegionViewController>.I.choice.ResolveChoice(choice);
            }
            else
            {
                string prompt = wasAvatarMove ? "You sneak up on the beast." : "The Beast is distracted and does not see you.";
                region.stats.attackType = wasAvatarMove ? RegionStats.AttackType.BeastSurprised : RegionStats.AttackType.BeastUnaware;
            
                var choice = new RegionChoice(prompt);
                choice.AddOption("Fight", () => Promise.Rejected(new RegionCompleteException(RegionEndCondition.FightInitiatedByPlayer)));
                choice.AddOption("Avoid", () => Promise.Resolved());

                return VoSingleton<RegionViewController>.I.choice.ResolveChoice(choice);
            }
        }

        private void GetBuffed(Region region, int crystalIndex)
        {
            var stats = VoSingleton<RegionViewController>.I.beastStats;
            RegionStats.BeastBuff buff = region.stats.beastBuffs[crystalIndex];
            switch (buff.type)
            {
                case RegionStats.BeastBuffType.Strength:
                    stats.strength.Gain(2);
                    break;
                case RegionStats.BeastBuffType.Defense:
                    stats.defense.Gain(3);
                    break;
                case RegionStats.BeastBuffType.Level:
                    stats.level.Gain(1);
                    break;
                case RegionStats.BeastBuffType.DebuffRampage:
                    // Aggro drops only when it is at least 1; otherwise a warning is logged and
                    // nothing changes.
                    if (stats.aggro >= 1)
                    {
                        stats.aggro.Lose(1);
                    }
                    else
                    {
                        Debug.LogWarning("Can't debuff rampage... it's too low.");
                    }
                    break;
                case RegionStats.BeastBuffType.Speed:
                    speed += 1;
                    break;
            }

            buff.wasActivated = true;
            region.stats.onUpdateBuffs?.Invoke();
        }
    }
}
