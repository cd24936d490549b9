/*
 * Reveals cells along straight lines from the tower while the avatar stands on it and hides them
 * when the avatar leaves. GetVisibleCells walks outward along each of Region.neighborDirs until a
 * cell lookup returns null or a path-blocking object is reached. Both handlers call it with the
 * same arguments, so exit hides the cells enter revealed only if the region has not changed
 * between them.
 */
using BeastBreaker.Expedition;
using RSG;
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.RegionObjects
{
    public class Tower : RegionObject
    {
        public override IPromise OnAvatarEnter(Region region)
        {
            base.OnAvatarEnter(region);
            
            // Passing false leaves adjacent cells out, so only cells two or more steps away are
            // toggled.
            List<RegionCell> visibleCells = GetVisibleCells(region, coords, false);
            foreach (RegionCell cell in visibleCells)
            {
                cell.SetVisible(true);
            }
            
            return Promise.Resolved();
        }
        
        public override IPromise OnAvatarExit(Region region)
        {
            base.OnAvatarExit(region);
            
            List<RegionCell> visibleCells = GetVisibleCells(region, coords, false);
            foreach (RegionCell cell in visibleCells)
            {
                cell.SetVisible(false);
            }
            
            return Promise.Resolved();
        }
        
        public static List<RegionCell> GetVisibleCells(Region region, Vector3 coords, bool includeFirstNeighbor)
        {
            var cells = new List<RegionCell>();
            
            foreach (Vector3 direction in Region.neighborDirs)
            {
                bool isFirstNeighbor = true;
                
                Vector3 checkCoords = coords + direction;
                RegionCell checkCell = region.GetCell(checkCoords);
                // A null cell ends the ray for this direction.
                while (checkCell != null)
                {
                    // With includeFirstNeighbor false and direction (1,0,0), cells at +2, +3 and
                    // so on are added, but not +1.
                    if (!isFirstNeighbor || includeFirstNeighbor) cells.Add(checkCell);
                    
                    // The blocking cell is added before the check, so it is included. A blocker in
                    // the first step still ends the ray, so nothing is added in that direction
                    // when includeFirstNeighbor is false.
                    if (checkCell.regionObject != null && checkCell.regionObject.blocksPath)
                    {
                        break;
                    }
                    
                    checkCoords += direction;
                    checkCell = region.GetCell(checkCoords);
                    
                    isFirstNeighbor = false;
                }
            }
            
            return cells;
        }
    }
}
