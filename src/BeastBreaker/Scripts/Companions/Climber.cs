/*
 * Climber companion: a tap on a cell whose object blocks the path reveals the cells that
 * Tower.GetVisibleCells returns for that spot, then deselects. Any other tap only shows an error.
 * The saved coords let the same cells be hidden again when the avatar leaves its cell.
 */
using System.Collections.Generic;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using RSG;

namespace BeastBreaker.Companions
{
    public class Climber : Companion
    {
        public override void OnClickCoords(Region region, UnityEngine.Vector3 coords)
        {
            // Stored before the check, so even a rejected tap replaces the spot that
            // OnAvatarLeaveCell will later recompute.
            this.coords = coords;

            RegionCell tappedCell = region.GetCell(coords);
            if (tappedCell.regionObject != null && tappedCell.regionObject.blocksPath)
            {
                List<RegionCell> visibleCells = Tower.GetVisibleCells(region, coords, true);
                foreach (var cell in visibleCells) cell.SetVisible(true);

                Deselect(true);
            }
            else
            {
                ShowError("Climber must be sent to a high up location!");
            }
        }

        public override void OnAvatarLeaveCell(Region region)
        {
            // Recomputes the set from the stored coords rather than keeping the list, so it hides
            // whatever that spot sees now.
            List<RegionCell> visibleCells = Tower.GetVisibleCells(region, coords, true);
            foreach (var cell in visibleCells) cell.SetVisible(false);
        }
    }
}
