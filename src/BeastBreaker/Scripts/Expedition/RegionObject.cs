/*
 * Base for objects placed on region cells. It switches between visible and fog sprites, tracks
 * whether the avatar occupies it, and offers overridable hooks that return promises. IsValidCell
 * applies generation rules: the cell must be empty and far enough from related object types.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;

namespace BeastBreaker.Expedition
{
	public class RegionObject : MonoBehaviour
	{
		[System.Serializable]
		public class SpawnRelationship
		{
			public int minDist;
			public RegionObject otherObject;
		}

		public string displayName;
		public SpriteRenderer visibleSprite;
		public SpriteRenderer fogSprite;
		public Vector3 coords { get; set; }
		public bool isOccupied { get; private set; }
		[Header("Game Rules")]
		public bool blocksPath;
		public bool alwaysVisible;
		[Header("Generation Rules")]
		public List<SpawnRelationship> relationships;

		public void SetIsInFog(bool inFog)
		{
			visibleSprite.gameObject.SetActive(!inFog);
			fogSprite.gameObject.SetActive(inFog);
		}

		public virtual IPromise OnAvatarEnter(Region region)
		{
			// isOccupied is read by OnDestroyed to decide whether to run exit logic.
			isOccupied = true;
			return Promise.Resolved();
		}

		public virtual IPromise OnAvatarExit(Region region)
		{
			isOccupied = false;
			return Promise.Resolved();
		}

		public virtual IPromise OnBecomeVisible(Region region)
		{
			return Promise.Resolved();
		}

		public virtual IPromise OnDestroyed(Region region)
		{
			// Destroying an occupied object runs its exit hook first, so overrides of OnAvatarExit
			// also run.
			if (isOccupied)	
				return OnAvatarExit(region);
			return Promise.Resolved();	
		}

		public bool IsValidCell(RegionCell cell, Region region)
		{
			Vector3 coords = cell.coords;
			if (cell.regionObject != null)
				return false;
			foreach (SpawnRelationship r in relationships)
			{
				// The range check is minDist-1, so with minDist 3 any match within 2 cells rejects
				// the cell and the other object must be at least 3 away. Types are compared
				// exactly.
				if (region.IsObjectInRange(coords, r.minDist-1, r.otherObject.GetType()))
					return false;
			}
			return true;
		}
	}
}
