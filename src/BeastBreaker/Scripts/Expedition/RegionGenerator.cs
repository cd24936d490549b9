/*
 * Builds a new Region and scatters the configured objects on randomly chosen valid cells. Each
 * entry places between minCount and maxCount objects and stops early when no valid cell is left.
 * If any open cell cannot be reached from the settlement nearest the centre, the whole region is
 * thrown away and generated again.
 */
using System.Collections.Generic;
using UnityEngine;
using BeastBreaker.Utilities;
using Vo;

namespace BeastBreaker.Expedition
{
	public class RegionGenerator : MonoBehaviour
	{
		[System.Serializable]
		public class GenerateObject
		{
			public RegionObject objectPrefab;
			public int minCount = 1;
			public int maxCount = 1;
		}

		public int gridSize = 5;
		public List<GenerateObject> objects;

		public Region Generate()
		{
			Region region = new Region(gridSize);

			foreach (GenerateObject genObj in objects)
			{
				// Random.Range's integer upper bound is exclusive, so +1 makes maxCount possible.
				// With min 1 and max 3, the count is 1, 2 or 3.
				int count = Random.Range(genObj.minCount, genObj.maxCount + 1);
				for (int i=0; i < count; i++)
				{
					RegionCell cell = VoHelp.PickRandom(region.allCells, c => genObj.objectPrefab.IsValidCell(c, region));
					if (cell == null)
					{
						Debug.LogWarning("Couldn't spawn " + genObj.objectPrefab.name + "!");
						break;
					}

					region.SpawnObject(genObj.objectPrefab, cell.coords);
				}
			}

			if (!CanSettlementReachAllCells(region))
			{
				Debug.LogWarning("Regenerating!");
				// Calls itself again, so a new layout is rolled until the reachability check
				// passes.
				return Generate();
			}

			return region;
		}

		/// <summary>
		/// Cells holding path-blocking objects are skipped as destinations. Every other cell needs
		/// a path that GetPath can find from the settlement's cell. With no settlement the check
		/// passes.
		/// </summary>
		bool CanSettlementReachAllCells(Region region)
		{
			RegionObject settlementObj = region.GetClosestObject(Vector3.zero, typeof(RegionObjects.Settlement));
			if (settlementObj == null)
			{
				Debug.LogWarning("No settlement!");
				return true;
			}
			RegionCell settlementCell = region.GetCell(settlementObj.coords);

			foreach (RegionCell cell in region.allCells)
			{
				if (cell == settlementCell)
					continue;
				if (cell.regionObject != null && cell.regionObject.blocksPath)
					continue;

				List<RegionCell> path = region.GetPath(settlementCell, cell);
				if (path == null)
					return false;
			}
			return true;
		}
	}
}
