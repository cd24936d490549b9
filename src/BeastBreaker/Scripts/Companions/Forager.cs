/*
 * Forager companion: tapping any cell without a path-blocking object collects every Material
 * object on that cell and its neighbours. It adds their summed materialValue to the region's
 * materials, stamps the total and deselects.
 */
using System.Collections.Generic;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using UnityEngine;

namespace BeastBreaker.Companions
{
    public class Forager : Companion
    {
        public override void OnClickCoords(Region region, Vector3 coords)
        {
            RegionCell tappedCell = region.GetCell(coords);
            // A tap on a blocking object does nothing at all: no error is shown and the companion
            // stays selected.
            if (tappedCell.regionObject == null || !tappedCell.regionObject.blocksPath)
            {
                List<RegionCell> cells = new List<RegionCell>();
                cells.Add(tappedCell);
                // The search area is the tapped cell plus its neighbors list, so a cell at the map
                // edge checks fewer cells.
                cells.AddRange(tappedCell.neighbors);

                int materials = 0;
                foreach (RegionCell cell in cells)
                {
                    if (cell.regionObject == null) continue;
                    if (cell.regionObject is RegionObjects.Material)
                    {
                        RegionObjects.Material regionMat = cell.regionObject as RegionObjects.Material;
                        materials += regionMat.materialValue;

                        // Each collected object is removed from the region, so the same material
                        // cannot be foraged twice.
                        region.DestroyObject(cell.regionObject);
                    }
                }

                // The stamp appears even when nothing was found, for example "+0 materials!" on an
                // empty area.
                VoSingleton<RegionViewController>.I.Stamp($"+{materials} materials!", coords);
                region.stats.materials.Gain(materials);

                Deselect(true);
            }
        }
    }
}
