/*
 * Holds one hex cell: its coordinates, neighbours, the object on it and its visibility state.
 * Visibility changes and object changes raise separate events that RegionCellView listens to. The
 * first time a cell with an object becomes visible, the object's OnBecomeVisible is queued on the
 * region view's reaction tree.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Vo;

namespace BeastBreaker.Expedition
{
	public class RegionCell
	{
		public Region region { get; private set; }
		public Vector3 coords { get; private set; }
		public List<RegionCell> neighbors { get; private set; }

		public RegionObject regionObject { get; private set; }

		/// <summary> Controlled by game logic</summary>
		public bool canSee { get; private set; }
		/// <summary> Can actually see the cell, or know it is always visible</summary>
		public bool isVisible { get => canSee || (regionObject != null && regionObject.alwaysVisible); }

		/// <summary>
		/// Set once the cell has been visible and never cleared.
		/// </summary>
		public bool wasVisible { get; private set; }

		/// <summary>
		/// The object last seen here while the cell was visible; it may differ from the current
		/// object.
		/// </summary>
		public RegionObject lastVisibleObj { get; private set; }

		public Action onChangeVisibility;
		public Action onChangeObject;

		public RegionCell(Region region, Vector3 coords)
		{
			this.region = region;
			this.coords = coords;
			neighbors = new List<RegionCell>();
		}

		public void SetVisible(bool flag)
		{
			canSee = flag;
			
			// wasVisible is checked before it is set below, so the reaction is queued only on the
			// first reveal. An object that is alwaysVisible counts as revealed as soon as
			// SetVisible is called.
			if (isVisible && !wasVisible && regionObject != null)
				VoSingleton<RegionViewController>.I.reactionTree.Add(() => regionObject.OnBecomeVisible(region), "RegionCell: Object Visible", null);

			if (isVisible)
			{
				lastVisibleObj = regionObject;
				wasVisible = true;
			}
			onChangeVisibility?.Invoke();
		}

		public void SetObject(RegionObject regionObject)
		{
			this.regionObject = regionObject;
			if (regionObject != null)
			{
				// The object's coords follow the cell, which Region.MoveObject relies on to find
				// the old cell.
				this.regionObject.coords = coords;
			}
			if (isVisible)
				lastVisibleObj = regionObject;
			onChangeObject?.Invoke();
			// Both events fire because a new object can change isVisible through alwaysVisible.
			onChangeVisibility?.Invoke();
		}

		public Vector2 GetPixelPosition()
		{
			Vector2 pos = new Vector2();
			pos += VoHelp2D.GetVector(120, coords.x);
			pos += VoHelp2D.GetVector(60, coords.y);
			// Don't think we need to add z because x,y is on an x=-y plane
			return pos;
		}
	}
}
