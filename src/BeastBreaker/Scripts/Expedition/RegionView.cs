/*
 * Draws a region as pooled cell views and converts between hex coordinates and positions:
 * CoordsToWorld places things on the grid, and GetCellAtPoint maps a tap back to the nearest cell.
 */
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Expedition
{
    public class RegionView : MonoBehaviour
    {
        #region Inspector
        public float cellWidth = 50f;
        /// <summary>
        /// Equals 50 × 2/√3, the point-to-point height of a hex that is 50 wide.
        /// </summary>
        public float cellHeight = 57.735027f;

        public PrefabPool cellPool;

        public StampInfo stampInfo;
        #endregion

        private List<RegionCellView> allCellViews;



        /// <summary>
        /// Returns every pooled view first, so showing a new region replaces the old grid instead
        /// of adding to it.
        /// </summary>
        public void ShowRegion(Region region)
        {
            allCellViews = new List<RegionCellView>();

            cellPool.DespawnAll();
            foreach (RegionCell cell in region.allCells)
            {
                RegionCellView cellView = cellPool.Spawn<RegionCellView>();
                cellView.SetCell(cell, this);
                allCellViews.Add(cellView);
            }
        }
        /// <summary>
        /// Sums two vectors from VoHelp2D.GetVector at angles 120 and 60, with lengths coords.x and
        /// coords.y times cellWidth. The z of the input is ignored, and the Vector2 result comes
        /// back with z 0.
        /// </summary>
        public Vector3 CoordsToWorld(Vector3 coords)
        {
            Vector2 result = new Vector2();
            result += VoHelp2D.GetVector(120, coords.x * cellWidth);
            result += VoHelp2D.GetVector(60, coords.y * cellWidth);
            return result;
        }
        public RegionCell GetCellAtPoint(Vector3 worldPos)
        {
            // Squared distances avoid square roots. The start value, (cellWidth/2)² = 625 for a
            // width of 50, means a point more than 25 units from every cell centre returns null.
            float bestDist = Mathf.Pow(cellWidth * 0.5f, 2);
            RegionCell bestCell = null;
            foreach (RegionCellView cellView in allCellViews)
            {
                float dist = (cellView.transform.position - worldPos).sqrMagnitude;
                // The comparison is strict, so on an exact tie the view found earlier wins.
                if (dist < bestDist)
                {
                    bestDist = dist;
                    bestCell = cellView.cell;
                }
            }
            return bestCell;
        }
    }
}
