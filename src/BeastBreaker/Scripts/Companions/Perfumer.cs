/*
 * Places a lure object at a clicked point in the region. Hidden cells are refused with an error,
 * and cells holding one of the protected object types are ignored.
 */
using System;
using System.Collections.Generic;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using UnityEngine;

namespace BeastBreaker.Companions
{
    public class Perfumer : Companion
    {
        public RegionObject lurePrefab; // What gets spawned
        private HashSet<Type> indestructableTypes;

        private void Awake()
        {
            indestructableTypes = new HashSet<Type>
            {
                typeof(Settlement), typeof(Tower), typeof(Obstacle), typeof(Beast), typeof(Crystal)
            };
        }

        public override void OnClickCoords(Region region, Vector3 coords)
        {
            RegionCell hitCell = region.GetCell(coords);
            if (!hitCell.isVisible)
            {
                ShowError("Perfumer must be sent to a visible location!");
                return;
            }

            // Only the object's exact runtime type is matched, so a subclass of a listed type is
            // not protected. A protected cell is ignored silently, with no error, and the Perfumer
            // stays selected.
            if (hitCell.regionObject != null && indestructableTypes.Contains(hitCell.regionObject.GetType()))
            {
                return;
            }

            // Deselect(true) runs only after a spawn.
            region.SpawnObject(lurePrefab, coords);
            Deselect(true);
        }
    }
}
