/*
 * Lets the companion study a cell whose last seen object was tracks or a crystal. It reveals the
 * cell and starts recon or the crystal's enter effect, then hides the cell again when the avatar
 * leaves.
 */
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using UnityEngine;

namespace BeastBreaker.Companions
{
    public class Researcher : Companion
    {
        public override void OnClickCoords(Region region, Vector3 coords)
        {
            // Stored so that OnAvatarLeaveCell hides this same cell later.
            this.coords = coords;
            RegionCell hitCell = region.GetCell(coords);
            if (hitCell.lastVisibleObj != null &&
                (hitCell.lastVisibleObj is Tracks || hitCell.lastVisibleObj is Crystal))
            {
                hitCell.SetVisible(true); // Set the cell as visible
                // This branch tests the current regionObject, which can differ from
                // lastVisibleObj; if that object has moved or gone, the player sees "Nothing
                // here!".
                if (hitCell.regionObject is Tracks)
                {
                    RegionViewController.I.PerformRecon(coords);
                }
                else if (hitCell.regionObject is Crystal)
                {
                    hitCell.regionObject.OnAvatarEnter(region);
                }
                else
                {
                    RegionViewController.I.Stamp("Nothing here!", coords);
                }

                Deselect(true);
                return;
            }

            ShowError("Researcher must be sent to something to research!");
        }

        public override void OnAvatarLeaveCell(Region region)
        {
            // Hides the cell again even if the click was rejected.
            region.GetCell(coords).SetVisible(false);
        }
    }
}
