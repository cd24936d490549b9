/*
 * Draws one region cell and keeps its overlays and object view in step with the cell's events. The
 * "unexplored" overlay covers cells never seen, unless their object is always visible. The fog
 * overlay covers explored cells that are not visible now. Listeners are tied to OnEnable/OnDisable
 * and moved when SetCell changes the cell.
 */
using UnityEngine;

namespace BeastBreaker.Expedition
{
	public class RegionCellView : MonoBehaviour
	{
		public RegionCell cell { get; private set; }
		public RegionView regionView { get; private set; }
		public GameObject fogOfWar;
		public GameObject unexplored;
		public RegionObjectView objectView;

		void OnEnable()
		{
			StartListeners();
		}

		void OnDisable()
		{
			StopListeners();
		}

		public void SetCell(RegionCell cell, RegionView regionView)
		{
			// Unsubscribes from the old cell first, so a reused view does not react to two cells.
			if (this.cell != null)
				StopListeners();

			this.cell = cell;
			this.regionView = regionView;
			transform.localPosition = regionView.CoordsToWorld(cell.coords);
			name = cell.coords.ToString();

			bool alwaysVisible = cell.regionObject != null && cell.regionObject.alwaysVisible;
			unexplored.SetActive(!cell.wasVisible && !alwaysVisible);
			// Fog is shown only when the unexplored overlay is off, so the two never stack.
			fogOfWar.SetActive(!cell.isVisible && !unexplored.activeSelf);

			objectView.SetObject(cell.isVisible ? cell.regionObject : null);
			if (cell.regionObject != null)
				cell.regionObject.SetIsInFog(false);

			StartListeners();
		}

		void StartListeners()
		{
			// Pooled views may be enabled before SetCell; the guard skips subscribing with no
			// cell.
			if (cell == null)
				return;
			cell.onChangeVisibility += OnChangeVisibility;
			cell.onChangeObject += OnChangeObject;
		}

		void StopListeners()
		{
			if (cell == null)
				return;
			cell.onChangeVisibility -= OnChangeVisibility;
			cell.onChangeObject -= OnChangeObject;
		}

		void OnChangeVisibility()
		{
			bool alwaysVisible = cell.regionObject != null && cell.regionObject.alwaysVisible;
			unexplored.SetActive(!cell.wasVisible && !alwaysVisible);
			fogOfWar.SetActive(!cell.isVisible && !unexplored.activeSelf);
			if (cell.isVisible)
			{
				objectView.SetObject(cell.regionObject);
				if (cell.regionObject != null)
					cell.regionObject.SetIsInFog(false);
			}
			else if (cell.wasVisible)
			{
				if (cell.regionObject != null)
					cell.regionObject.SetIsInFog(true);
			}
		}

		void OnChangeObject()
		{
			if (cell.isVisible)
				objectView.SetObject(cell.regionObject);
		}
	}
}
