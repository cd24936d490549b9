/*
 * Courier companion: tapping a settlement queues that settlement's own enter behaviour on the
 * shared reaction tree, and tapping anything else shows an error.
 */
using BeastBreaker.Expedition;
using RSG;

namespace BeastBreaker.Companions
{
    public class Courier : Companion
    {
        public override void OnClickCoords(Region region, UnityEngine.Vector3 coords)
        {
            RegionCell cell = region.GetCell(coords);
            if (cell.regionObject != null && cell.regionObject is RegionObjects.Settlement)
            {
                // Only queued here, because Update resolves the tree right after the click handler
                // returns. Deselect then runs before the settlement's OnAvatarEnter, whose promise
                // the step returns.
                RegionViewController.I.reactionTree.Add(() =>
                {
                    Deselect(true);
                    return cell.regionObject.OnAvatarEnter(region);
                }, "Courier: Open shop");
            }
            else
            {
                ShowError("Courier must be sent to the settlement!");
            }
        }
    }
}
