/*
 * Counts expedition stats for the battle scene: companions used, beast traits discovered and
 * materials collected. RegionViewController reads them through allStats when it builds
 * TrackingData. The listeners are attached only on onStarted, because the companion list and
 * region stats exist only once generation has finished. The onStarted handler removes itself, and
 * OnDestroy removes the rest.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using BeastBreaker.Shared.StatTracking;
using UnityEngine;
using Vo;

#nullable enable
namespace BeastBreaker.Expedition
{
    public class TrackingStatTracker : MonoBehaviour
    {
        private readonly StatTracker<TrackingStatId> tracker = new StatTracker<TrackingStatId>();

        public IEnumerable<StatData> allStats => tracker.allStats;

        private void Start()
        {
            // The stats are registered here, before any event they count can fire, because
            // onStarted comes only after generation.
            VoSingleton<RegionViewController>.I.onStarted += OnStarted;
            tracker.RegisterStat(TrackingStatId.CompanionsUsed, "Companions Used", 0.03f, true);
            tracker.RegisterStat(TrackingStatId.BeastTraitsDiscovered, "Beast Traits Discovered", 0.05f, true);
            tracker.RegisterStat(TrackingStatId.ResourcesCollected, "Resources Collected", 0.01f, true);
        }
        private void OnDestroy()
        {
            // Skips cleanup when the controller singleton is already gone, for example during
            // scene teardown.
            if (VoSingleton<RegionViewController>.I == null) return;

            VoSingleton<RegionViewController>.I.stats.materials.onGain -= OnMaterialsGained;
            VoSingleton<RegionViewController>.I.onBeastTraitRevealed -= OnBeastTraitRevealed;
            foreach (var companion in VoSingleton<RegionViewController>.I.chosenCompanions)
            {
                companion.onUsed -= OnCompanionUsed;
            }
        }
        private void OnStarted()
        {
            // Removing itself keeps the other handlers from being attached twice if onStarted
            // fires again.
            VoSingleton<RegionViewController>.I.onStarted -= OnStarted;

            VoSingleton<RegionViewController>.I.stats.materials.onGain += OnMaterialsGained;
            VoSingleton<RegionViewController>.I.onBeastTraitRevealed += OnBeastTraitRevealed;
            foreach (var companion in VoSingleton<RegionViewController>.I.chosenCompanions)
            {
                companion.onUsed += OnCompanionUsed;
            }
        }

        private void OnBeastTraitRevealed(RegionViewController.RevealDetail revealDetail)
        {
            // Only real traits count, so each reveal of Element or a modifier adds exactly 1.
            if (revealDetail == RegionViewController.RevealDetail.None) return;
            tracker.ModifyStat(TrackingStatId.BeastTraitsDiscovered, 1);
        }
        private void OnMaterialsGained(ResourceChangeRecord record)
        {
            // Adds the size of the change, so a Forager gathering 3 materials adds 3.
            tracker.ModifyStat(TrackingStatId.ResourcesCollected, record.changeAmount);
        }
        private void OnCompanionUsed()
        {
            tracker.ModifyStat(TrackingStatId.CompanionsUsed, 1);
        }
    }
}
