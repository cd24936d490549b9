/*
 * Gives the region's materials pool materialValue when the avatar enters, stamps the gain at this
 * object's coords, then asks the region to destroy this object.
 */
using BeastBreaker.Expedition;
using RSG;
using UnityEngine;

namespace BeastBreaker.RegionObjects
{
    public class Material : RegionObject
    {
        [Header("Material")]
        public int materialValue;

        public override IPromise OnAvatarEnter(Region region)
        {
            base.OnAvatarEnter(region);
            
            // The stamp is shown before the gain is applied.
            VoSingleton<RegionViewController>.I.Stamp($"+{materialValue} materials!", coords);
            region.stats.materials.Gain(materialValue);
            
            region.DestroyObject(this);

            return Promise.Resolved();
        }
    }
}
