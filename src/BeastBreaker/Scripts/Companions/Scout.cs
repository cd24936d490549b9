/*
 * Reveals a clicked cell and its neighbors when the cell holds no path-blocking object. It
 * conceals that area again when the avatar leaves its cell, using the coords field shared between
 * the two calls.
 */
using System.Collections.Generic;
using BeastBreaker.Expedition;
using UnityEngine;

namespace BeastBreaker.Companions
{
    public class Scout : Companion
    {
        public override void OnClickCoords(Region region, Vector3 coords)
        {
            // Stored before the check, so even a rejected click moves the area that
            // OnAvatarLeaveCell conceals.
            this.coords = coords;
            RegionCell hitCell = region.GetCell(coords);
            // A blocking object makes the click do nothing: no error is shown and the Scout stays
            // selected.
            if (hitCell.regionObject == null || !hitCell.regionObject.blocksPath)
            {
                List<RegionCell> cellsToReveal = new List<RegionCell>();
                cellsToReveal.Add(hitCell);
                cellsToReveal.AddRange(hitCell.neighbors);
                foreach (RegionCell cell in cellsToReveal)
                {
                    cell.SetVisible(true); // Set the cell as visible
                }

                Deselect(true);
            }
        }

        public override void OnAvatarLeaveCell(Region region)
        {
            // Rebuilds the same cell-plus-neighbors set as the reveal step, so both must stay in
            // step.
            RegionCell cell = region.GetCell(coords);
            List<RegionCell> cellsToConceal = new List<RegionCell>();
            cellsToConceal.Add(cell);
            cellsToConceal.AddRange(cell.neighbors);
            foreach (RegionCell area in cellsToConceal)
            {
                area.SetVisible(false);
            }
        }
    }
}
