/*
 * Marks a region's beast buff as discovered when the avatar enters or sees this crystal,
 * refreshing buff listeners and stamping a message the first time.
 */
using BeastBreaker.Expedition;
using RSG;

namespace BeastBreaker.RegionObjects
{
    public class Crystal : RegionObject
    {
        public int crystalIndex { get; set; }
        
        public override IPromise OnAvatarEnter(Region region)
        {
            var beastBuff = region.stats.beastBuffs[crystalIndex];
            // The flag guard makes later visits no-ops, so the stamp and update fire once per
            // buff.
            if (!beastBuff.wasDiscovered)
            {
                beastBuff.wasDiscovered = true;
                region.stats.onUpdateBuffs?.Invoke();
                VoSingleton<RegionViewController>.I.Stamp("Learned Bonus!", coords);
            }
            return Promise.Resolved();
        }
        
        /// <summary>
        /// Seeing the crystal has the same effect as entering it.
        /// </summary>
        public override IPromise OnBecomeVisible(Region region)
        {
            return OnAvatarEnter(region);
        }
    }
}
