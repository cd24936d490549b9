/*
 * Runs one expedition region. When scene data arrives it generates a map, rolls the beast's hidden
 * modifiers and crystal buffs, loads companions and puts the avatar on the settlement. Moves and
 * companion actions are queued as steps on reactionTree and run by ResolveReactionTree, and Update
 * ignores taps while a resolution is running or before setup finishes. A tap moves the avatar, or
 * goes to a companion if one has subscribed to onClickCoords. A RegionCompleteException during
 * resolution clears the tree and ends the region with a battle or the game-over view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.RegionObjects;
using BeastBreaker.Resources;
using BeastBreaker.Shared.StatTracking;
using RSG;
using UnityAsync;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Serialization;
using Vo;

#nullable enable
namespace BeastBreaker.Expedition
{
    public class RegionViewController : VoSingleton<RegionViewController>, ISceneDataReceiver
    {
        /// <summary>
        /// Shared with companions, which queue their own steps here so they run in order with the
        /// controller's. It is created in Awake, before any step is added.
        /// </summary>
        public ReactionTree reactionTree { get; private set; }



        #region Inspector
        public TrackingStatTracker statTracker;
        public RegionView view;
        public RegionStatsView statsView;
        public RegionGenerator generator;
        public BeastStatsView beastStatsView;
        public CrystalBonusView bonusView;
        public RegionChoiceViewController choice;
        public CompanionViewController companions;
        public GameOverViewController gameOverView;
        public Camera regionCamera;
        public Transform avatar;
        #endregion

        public Vector3 avatarCoords { get; private set; }
        public Region region { get; private set; }
        public RegionStats stats => region.stats;
        public Beast beast { get; private set; }
        public BeastIdentity beastIdentity { get; private set; }
        public BeastStats beastStats { get; private set; }
        public List<Companion> chosenCompanions { get; private set; }
        public ExpeditionData expeditionData { get; private set; }
        public event Action<Region, Vector3>? onClickCoords;
        public event Action? onAvatarLeaveCell;
        public event Action? onStarted;

        /// <summary>
        /// Set in Generate with removeDraws on, so each trait is revealed at most once. Its
        /// starting count also sets the recon maximum.
        /// </summary>
        private VoDeck<RevealDetail> revealDeck;
        /// <summary>
        /// True until the first PerformRecon, which shows the stats panel once.
        /// </summary>
        private bool firstReveal;
        /// <summary>
        /// Stays false until Generate has finished, including the awaited companion loads, so taps
        /// before that are ignored.
        /// </summary>
        private bool hasStarted = false;

        /// <summary>
        /// None is never put into revealDeck, and TrackingStatTracker ignores it if it is received.
        /// </summary>
        public enum RevealDetail
        {
            None,
            Element,
            Modifier1,
            Modifier2
        }
        public event Action<RevealDetail>? onBeastTraitRevealed;

        public override void Awake()
        {
            base.Awake();
            reactionTree = new ReactionTree();
        }

        private void Update()
        {
            // Skipping taps while the tree resolves keeps a second move or action from being
            // queued in the middle of one.
            if (reactionTree.isResolving || !hasStarted) return;
            Tap? tap = SingletonManager<VoInput>.I.GetTap();
            if (tap != null)
            {
                Vector3 worldPos = VoInput.WorldPos(tap.pos, -transform.forward, Vector3.zero, regionCamera);
                RegionCell? selectedCell = view.GetCellAtPoint(worldPos);
                if (selectedCell != null)
                {
                    // With no companion waiting for a target, a tap is a move. A tap on a
                    // path-blocking object is dropped.
                    if (onClickCoords == null)
                    {
                        if (selectedCell.regionObject == null || !selectedCell.regionObject.blocksPath)
                        {
                            GotoCoords(selectedCell.coords);
                        }
                    }
                    else
                    {
                        // The handler may queue steps, and resolving right after runs them. The
                        // companion is expected to unsubscribe through Deselect.
                        onClickCoords.Invoke(region, selectedCell.coords);
                        ResolveReactionTree();
                    }
                }
            }
        }

        private async void Generate()
        {
            region = generator.Generate();
            // Both searches start from the origin, so the closest settlement and the closest beast
            // to it are used.
            RegionObject? settlement = region.GetClosestObject(Vector3.zero, typeof(Settlement));
            beast = region.GetClosestObject(Vector3.zero, typeof(Beast)) as Beast;
            if (settlement == null || beast == null)
            {
                Debug.Log("Map generation failed. Retrying...");
                // Regenerates by calling itself until both objects exist. The return stops this
                // run from continuing with nulls.
                Generate();
                return;
            }

            // Needs expeditionData, so OnReceivedData must set it before Generate runs.
            beastIdentity = expeditionData.beast.identity;
            beastStats = new BeastStats(expeditionData.beast.identity, expeditionData.beast.level);
            
            //Assign beast modifiers
            VoDeck<BeastConditionType> conditionDeck = new VoDeck<BeastConditionType>();
            conditionDeck.Add(BeastConditionType.Corruption);
            conditionDeck.Add(BeastConditionType.Enemy);
            conditionDeck.Add(BeastConditionType.Glutton);
            conditionDeck.Add(BeastConditionType.Scared);
            conditionDeck.Add(BeastConditionType.Tantrum);
            conditionDeck.Shuffle();
            for (int i = 0; i < 2; i++)
            {
                BeastModifier modifier = new BeastModifier()
                {
                    type = UnityEngine.Random.value < 0.5f ? BeastModifier.Type.Buff : BeastModifier.Type.Debuff,
                    conditionType = conditionDeck.Draw()
                };
                beastStats.modifiers.Add(modifier);
            }

            //Assign Beast Buffs         
            VoDeck<RegionStats.BeastBuffType> buffDeck = new VoDeck<RegionStats.BeastBuffType>();
            buffDeck.Add(RegionStats.BeastBuffType.AttackBoost, 2);
            buffDeck.Add(RegionStats.BeastBuffType.HealthBoost, 2);
            buffDeck.Add(RegionStats.BeastBuffType.ArmorBreak, 2);
            buffDeck.Add(RegionStats.BeastBuffType.Weaken);
            buffDeck.Add(RegionStats.BeastBuffType.EnergyDrain);
            buffDeck.Shuffle();

            List<RegionObject> crystalObjs = region.GetAllObjectsOfType<Crystal>();
            int numBuffs = crystalObjs.Count;
            region.stats.beastBuffs = new RegionStats.BeastBuff[numBuffs];
            for (int i = 0; i < numBuffs; i++)
            {
                Crystal crystal = crystalObjs[i] as Crystal;
                // Storing the list position ties each crystal to its beastBuffs slot. Miner relies
                // on this to destroy the right buff.
                crystal.crystalIndex = i;
                region.stats.beastBuffs[i] = new RegionStats.BeastBuff();
                region.stats.beastBuffs[i].type = buffDeck.Draw();
            }

            //Assign Reveals
            revealDeck = new VoDeck<RevealDetail>();
            // Removing drawn cards is what lets count reach zero and stops PerformRecon in
            // GotoCoords.
            revealDeck.removeDraws = true;
            revealDeck.Add(RevealDetail.Element);
            revealDeck.Add(RevealDetail.Modifier1);
            revealDeck.Add(RevealDetail.Modifier2);
            revealDeck.Shuffle();
            firstReveal = true;

            //Stats
            region.stats.crystals = new Resource(0, region.GetObjectCount<Crystal>());
            // Read before any draw, so the recon maximum is 3, one per revealable trait.
            region.stats.recon = new Resource(0, revealDeck.count);

            view.ShowRegion(region);
            statsView.SetRegion(region);
            bonusView.SetRegion(region);

            beastStatsView.SetBeastStats(beastIdentity.displayName, beastStats, beastIdentity.element);

            chosenCompanions = new List<Companion>();
            // The empty list is shown first and shown again once every prefab has loaded. Each
            // InstantiateAsync is awaited in turn.
            companions.SetCompanions(chosenCompanions);
            foreach (var companionData in GlobalGameData.I.avatarData.selectedCompanions)
            {
                // Entries with no valid addressable key are skipped rather than failing the whole
                // load.
                if (!companionData.trackingPrefab.RuntimeKeyIsValid())
                {
                    Debug.Log($"Skipping {companionData.displayName} because it has no prefab set");
                    continue;
                }
                
                var companionObj = await companionData.trackingPrefab.InstantiateAsync().Task;
                var companion = companionObj.GetComponent<Companion>();
                chosenCompanions.Add(companion);
            }
            companions.SetCompanions(chosenCompanions);

            // firstTime skips the leave steps, object activation and the beast's move, but still
            // counts a turn and runs the recon check.
            GotoCoords(settlement.coords, true);

            hasStarted = true;
            // Raised only after chosenCompanions is filled, so listeners such as
            // TrackingStatTracker can subscribe to every companion.
            onStarted?.Invoke();
        }
        /// <summary>
        /// Adds a turn at once, then queues the move as ordered steps: leave callbacks, hide and
        /// exit the old cell, enter and reveal the new one, recon near the beast, activate the new
        /// cell's object, move the beast. Then it resolves.
        /// </summary>
        private void GotoCoords(Vector3 coords, bool firstTime = false)
        {
            stats.turns.Gain(1);

            if (!firstTime)
            {
                // Companions hide what they revealed before the avatar's own sight range is
                // hidden.
                reactionTree.Add(() => PromiseHelpers.Invoke(onAvatarLeaveCell), "GotoCoords: Trigger OnAvatarLeaveCell");
                reactionTree.Add(() =>
                {
                    // avatarCoords still holds the old cell here, because the enter step updates
                    // it only after this step runs.
                    foreach (var cell in region.GetCellsInRange(avatarCoords, 1)) cell.SetVisible(false);
                    RegionObject? leftObj = region.GetCell(avatarCoords).regionObject;
                    if (leftObj != null) return leftObj.OnAvatarExit(region);
                    return Promise.Resolved();
                }, "GotoCoords: Leave Hex");
            }

            reactionTree.Add(() =>
            {
                avatar.localPosition = view.CoordsToWorld(coords);
                avatarCoords = coords;
                // Sight is every cell within range 1 of the new position.
                foreach (var cell in region.GetCellsInRange(coords, 1)) cell.SetVisible(true);
                return Promise.Resolved();
            }, "GotoCoords: Enter Hex");

            reactionTree.Add(async () =>
            {
                // Recon happens only when the beast is within one cell of the avatar after the
                // move.
                if (region.IsObjectInRange<Beast>(avatarCoords, 1))
                {
                    if (revealDeck.count > 0)
                    {
                        // PerformRecon is guarded by count, because it draws from revealDeck and
                        // each trait can be drawn only once.
                        PerformRecon(avatarCoords);
                    }

                    foreach (var buff in region.stats.beastBuffs)
                    {
                        // Being next to the beast exposes buffs that are already active but still
                        // hidden. onUpdateBuffs fires once for each buff newly exposed.
                        if (buff.wasActivated && !buff.wasDiscovered)
                        {
                            buff.wasDiscovered = true;
                            region.stats.onUpdateBuffs?.Invoke();
                        }
                    }
                    
                    // When Gain returns true, the step waits 0.2 seconds before the tree moves on.
                    bool shouldStamp = await region.stats.recon.Gain(1);
                    if (shouldStamp)
                    {
                        await Await.Seconds(0.2f).ConfigureAwait(this);
                    }
                }
            }, "GotoCoords: Gain Recon");
            if (!firstTime)
            {
                reactionTree.Add(() =>
                {
                    RegionObject? regionObj = region.GetCell(avatarCoords).regionObject;
                    if (regionObj != null) return regionObj.OnAvatarEnter(region);
                    return Promise.Resolved();
                }, 0.2f, "GotoCoords: Activate Object");
            }
            if (!firstTime)
            {
                reactionTree.Add(() =>
                {

                    // The beast moves last, after the object on the new cell has reacted.
                    return beast.PostAvatarMove(region);
                }, "GotoCoords: Move Beast");
            }

            ResolveReactionTree();
        }

        private void CompleteRegion(RegionEndCondition endCondition)
        {
            // Each end condition leads either to game over or to the battle scene. Any other value
            // is only logged, and the region stays as it is.
            switch (endCondition)
            {
                case RegionEndCondition.SettlementDestroyed:
                    {
                        gameOverView.Show();
                        break;
                    }
                case RegionEndCondition.FightInitiatedByPlayer:
                case RegionEndCondition.FightInitiatedByBeast:
                    {
                        TrackingData trackingData = new TrackingData()
                        {
                            beastIdentity = beastIdentity,
                            beastStats = beastStats,
                            essenceType = stats.essence,
                            essenceStrength = stats.essenceStrength,
                            consumables = (ConsumableData[])region.stats.consumables.Clone(),
                            didPlayerStartFight = endCondition == RegionEndCondition.FightInitiatedByPlayer,
                            stats = statTracker.allStats.ToArray(),
                        };
                        SceneTransitioner.I.TransitionToScene(SceneTransitioner.SceneID.Battle, expeditionData, trackingData);
                        break;
                    }
                default:
                    {
                        Debug.LogError($"Unhandled end condition {endCondition}");
                        break;
                    }
            }
        }
        /// <summary>
        /// Clearing the tree first stops any queued step from running after the region has ended.
        /// Other exceptions are left to the tree's own handler.
        /// </summary>
        private async Task HandleException(Exception exception)
        {
            if (exception is RegionCompleteException completeException)
            {
                await reactionTree.Clear();
                CompleteRegion(completeException.endCondition);
            }
            else
            {
                await reactionTree.HandleException(exception);
            }
        }
        public void Stamp(string text, Vector3 coords)
        {
            // Moves the stamp 10 units toward negative z from the cell's local position, then
            // TransformPoint turns it into world space for the stamp manager.
            Vector3 stampPos = view.CoordsToWorld(coords) - Vector3.forward * 10;
            SingletonManager<VoStampManager>.I.Stamp(text, Color.yellow, transform.TransformPoint(stampPos), view.stampInfo);
        }

        /// <summary>
        /// Callers must make sure revealDeck still has cards, since each call draws one.
        /// </summary>
        public void PerformRecon(Vector3 coords)
        {
            if (firstReveal)
            {
                beastStatsView.RevealStats();
                firstReveal = false;
            }

            RevealDetail revealDetail = revealDeck.Draw();
            switch (revealDetail)
            {
                case RevealDetail.Element:
                    {
                        Stamp("Learned Element!", coords);
                        beastStatsView.RevealElement();
                        break;
                    }
                case RevealDetail.Modifier1:
                case RevealDetail.Modifier2:
                    {
                        // Modifier1 maps to index 0 and Modifier2 to index 1, the two modifiers
                        // added in Generate.
                        int index = revealDetail == RevealDetail.Modifier1 ? 0 : 1;
                        BeastModifier modifier = beastStats.modifiers[index];
                        if (modifier.type == BeastModifier.Type.Buff) Stamp("Learned Strength!", coords);
                        else if (modifier.type == BeastModifier.Type.Debuff) Stamp("Learned Weakness!", coords);
                        beastStatsView.RevealModifier(index);
                        break;
                    }
            }

            // Fires on every call, including the first one that also showed the panel.
            onBeastTraitRevealed?.Invoke(revealDetail);
        }

        public void ResolveReactionTree()
        {
            // Every failure in a step goes through HandleException, which is how a completed
            // region leaves the scene.
            reactionTree.ResolveAsPromise((ex) => HandleException(ex));
        }

        #region ISceneDataReceiver
        public void OnReceivedData(SceneData data)
        {
            expeditionData = data.GetData<ExpeditionData>();
            // Debug.Assert only logs when it fails, so Generate still runs without data.
            Debug.Assert(expeditionData != null, $"{nameof(RegionViewController)} requires {nameof(ExpeditionData)}!");
            Generate();
        }
        #endregion
    }
}
