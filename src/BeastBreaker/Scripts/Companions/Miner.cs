/*
 * Miner companion: it can target only a cell last seen holding a Crystal. It reveals that cell,
 * and if the crystal is still there it marks the matching beast buff as Destroyed and discovered
 * and removes the crystal. Otherwise it stamps "Too late!". The saved coords let OnAvatarLeaveCell
 * hide the cell again.
 */
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;

namespace BeastBreaker.Companions
{
    public class Miner : Companion
    {
        public override void OnClickCoords(Region region, UnityEngine.Vector3 coords)
        {
            this.coords = coords;

            RegionCell tappedCell = region.GetCell(coords);
            // This test uses what the player last saw (lastVisibleObj), not the cell's current
            // contents, so a remembered crystal is still a valid target.
            if (tappedCell.lastVisibleObj != null && tappedCell.lastVisibleObj is Crystal)
            {
                tappedCell.SetVisible(true);
                // After the reveal, the live regionObject decides the outcome. If the crystal has
                // gone, the companion is still used up.
                if (tappedCell.regionObject is Crystal)
                {
                    Crystal crystal = tappedCell.regionObject as Crystal;
                    // crystalIndex was assigned during generation as the crystal's slot in
                    // beastBuffs, so this edits that crystal's own buff.
                    region.stats.beastBuffs[crystal.crystalIndex].type = RegionStats.BeastBuffType.Destroyed;
                    region.stats.beastBuffs[crystal.crystalIndex].wasDiscovered = true;
                    region.stats.onUpdateBuffs?.Invoke();
                    region.DestroyObject(tappedCell.regionObject);

                    VoSingleton<RegionViewController>.I.Stamp($"Crystal destroyed!", coords);
                }
                else
                {
                    VoSingleton<RegionViewController>.I.Stamp($"Too late!", coords);
                }

                Deselect(true);
            }
            else
            {
                ShowError("Miner must be sent to a known crystal location!");
            }
        }

        public override void OnAvatarLeaveCell(Region region)
        {
            // Only the single tapped cell is hidden, matching the one cell this companion
            // revealed.
            region.GetCell(coords).SetVisible(false);
        }
    }
}
