/*
 * Models a hexagonal region on cube coordinates, in which every valid cell has x+y+z = 0 and no
 * axis goes beyond size. The constructor creates every cell and links each one to its existing
 * neighbours. Range, distance and object queries all work from those coordinates. Objects live on
 * cells: spawning, moving and destroying go through RegionCell.SetObject, which also writes the
 * object's coords. GetPath runs a best-first search over the neighbour directions and steps around
 * blocking or avoided objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeastBreaker.Expedition
{
	public class Region
	{
		public int size { get; private set; }
		public RegionStats stats { get; private set; }

		/// <summary>
		/// Keyed by exact cube coordinates. Lookups only match whole-number vectors built from the
		/// same integer steps.
		/// </summary>
		Dictionary<Vector3, RegionCell> map;

		public List<RegionCell> allCells
		{
			// Builds a new list on every access, so callers may change it without touching the
			// map.
			get => map.Values.ToList();
		}

		public Region(int size)
		{
			this.size = size;
			stats = new RegionStats();
			map = new Dictionary<Vector3, RegionCell>();

			// For size 5 this gives 3·5·6+1 = 91 cells.
			List<Vector3> allCoords = GetCoordsInRange(Vector3.zero, size);
			foreach (Vector3 coords in allCoords)
			{
				RegionCell cell = new RegionCell(this, coords);
				map[coords] = cell;
			}

			// Neighbours are linked only after every cell exists; linking inside the first loop
			// would miss cells not yet created.
			foreach (RegionCell cell in allCells)
			{
				foreach (Vector3 dir in neighborDirs)
				{
					RegionCell neighbor = GetCell(cell.coords + dir);
					if (neighbor != null)
						cell.neighbors.Add(neighbor);
				}
			}
		}

		public RegionCell GetCell(Vector3 coords)
		{
			if (!map.ContainsKey(coords))
				return null;
			return map[coords];
		}

		public int GetObjectCount<T>() where T : RegionObject
		{
			return GetAllObjectsOfType<T>().Count;
		}

		/// <summary>
		/// Matches with `is T`, so subclasses of T count as well.
		/// </summary>
		public List<RegionObject> GetAllObjectsOfType<T>() where T : RegionObject
		{
			List<RegionCell> cellsWithType = allCells.Where(c => c.regionObject != null && c.regionObject is T).ToList();
			List<RegionObject> objs = new List<RegionObject>();
			foreach (RegionCell c in cellsWithType)
				objs.Add(c.regionObject);
			return objs;
		}

		/// <summary>
		/// Compares types exactly, so subclasses do not match, unlike GetAllObjectsOfType.
		/// </summary>
		public bool IsObjectInRange(Vector3 center, int distance, Type objectType)
		{
			List<RegionCell> cells = GetCellsInRange(center, distance);
			return cells.Any(c => c.regionObject != null && c.regionObject.GetType() == objectType);
		}

		public bool IsObjectInRange<T>(Vector3 center, int distance) where T : RegionObject => IsObjectInRange(center, distance, typeof(T));

		public RegionObject GetClosestObject(Vector3 center, params Type[] types)
		{
			List<RegionCell> cells = allCells.Where(c => c.regionObject != null && types.Contains(c.regionObject.GetType())).ToList();
			int closestDistance = int.MaxValue;
			RegionObject closestObject = null;

			foreach (RegionCell cell in cells)
			{
				int distance = GetDistance(cell.coords, center);
				// The comparison is strict, so among objects at equal distance the first one found
				// wins. Null is returned when no object matches.
				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestObject = cell.regionObject;
				}
			}

			return closestObject;
		}

		/// <summary>
		/// The coordinates are already checked for validity, so no null cell is added.
		/// </summary>
		public List<RegionCell> GetCellsInRange(Vector3 center, int distance)
		{
			List<RegionCell> cells = new List<RegionCell>();
			List<Vector3> coords = GetCoordsInRange(center, distance);
			foreach (Vector3 coord in coords)
				cells.Add(GetCell(coord));
			return cells;
		}

		/// <summary>
		/// Walks the cube around center and keeps only offsets on the x+y+z = 0 plane that are
		/// inside the region. At distance 1 from an interior cell this gives the cell itself plus
		/// its 6 neighbours; a negative distance gives an empty list.
		/// </summary>
		public List<Vector3> GetCoordsInRange(Vector3 center, int distance)
		{
			List<Vector3> coords = new List<Vector3>();
			for (int i=-distance; i <= distance; i++) {
				for (int j=-distance; j <= distance; j++) {
					for (int k=-distance; k <= distance; k++)
					{
						if (i+j+k == 0)
						{
							Vector3 coord = center + new Vector3(i, j, k);
							if (IsValidCoords(coord))
								coords.Add(coord);
						}
					}
				}
			}
			return coords;
		}

		/// <summary>
		/// Hex distance on cube coordinates. For example, from (0,0,0) to (2,-1,-1) the result is
		/// max(2,1,1) = 2.
		/// </summary>
		public int GetDistance(Vector3 coords1, Vector3 coords2)
		{
			return (int)Mathf.Max(
				Mathf.Abs(coords1.x - coords2.x),
				Mathf.Abs(coords1.y - coords2.y),
				Mathf.Abs(coords1.z - coords2.z)
			);
		}

		public bool IsValidCoords(Vector3 coords)
		{
			if (coords.x + coords.y + coords.z != 0)
				return false;
			if (coords.x < -size || coords.x > size)
				return false;
			if (coords.y < -size || coords.y > size)
				return false;
			if (coords.z < -size || coords.z > size)
				return false;
			return true;
		}

		/// <summary>
		/// The new instance starts inactive. RegionObjectView activates it when its cell is shown.
		/// </summary>
		public void SpawnObject(RegionObject prefab, Vector3 coords)
		{
			RegionObject obj = UnityEngine.Object.Instantiate(prefab);
			obj.gameObject.SetActive(false);
			RegionCell cell = GetCell(coords);
			cell.SetObject(obj);
		}

		/// <summary>
		/// The old cell is looked up through obj.coords before the new SetObject overwrites those
		/// coords. Reversing the two calls would clear the wrong cell.
		/// </summary>
		public void MoveObject(RegionObject obj, Vector3 coords)
		{
			GetCell(obj.coords).SetObject(null);
			GetCell(coords).SetObject(obj);
		}

		/// <summary>
		/// The cell is cleared before OnDestroyed runs, so that handler already sees the object
		/// gone from the map.
		/// </summary>
		public void DestroyObject(RegionObject obj)
		{
			GetCell(obj.coords).SetObject(null);
			obj.OnDestroyed(this);
		}

		/// <summary>
		/// Every step costs 1, and the estimate is the pixel distance between cells. The search
		/// does not stop on reaching end; it keeps going until the open set is empty. Returns null
		/// when end was never reached. Because start has no cameFrom entry, start equal to end also
		/// returns null. Otherwise the list runs from start to end, inclusive.
		/// </summary>
		public List<RegionCell> GetPath(RegionCell start, RegionCell end, params Type[] avoidTypes)
		{
			HashSet<RegionCell> visited = new HashSet<RegionCell>();
			HashSet<RegionCell> toVisit = new HashSet<RegionCell>();
			Dictionary<RegionCell, RegionCell> cameFrom = new Dictionary<RegionCell, RegionCell>();
			Dictionary<RegionCell, float> costSoFar = new Dictionary<RegionCell, float>();
			Dictionary<RegionCell, float> cost = new Dictionary<RegionCell, float>();

			toVisit.Add(start);
			costSoFar[start] = 0;
			cost[start] = GetHeuristicEstimate(start, end);

			while (toVisit.Count > 0)
			{
				// Chooses the open cell with the lowest estimated total cost by a linear scan.
				float min = float.MaxValue;
				RegionCell current = null;
				foreach (RegionCell candidate in toVisit)
				{
					if (cost[candidate] < min)
					{
						min = cost[candidate];
						current = candidate;
					}
				}

				toVisit.Remove(current);
				visited.Add(current);

				// Unroll neighbors
				foreach (Vector3 dir in neighborDirs)
				{
					RegionCell neighbor = GetCell(current.coords + dir);
					if (neighbor == null)
						continue;
					if (neighbor.regionObject != null)
					{
						if (neighbor.regionObject.blocksPath)
							continue;
						if (avoidTypes.Contains(neighbor.regionObject.GetType()))
							continue;
					}
					if (visited.Contains(neighbor))
						continue;
					
					// An open neighbour is only updated when the new cost is strictly lower.
					float newCost = costSoFar[current] + 1;
					if (!toVisit.Contains(neighbor))
						toVisit.Add(neighbor);
					else if (newCost >= costSoFar[neighbor])
						continue;

					cameFrom[neighbor] = current;
					costSoFar[neighbor] = newCost;
					cost[neighbor] = newCost + GetHeuristicEstimate(neighbor, end);
				}
			}

			if (!cameFrom.ContainsKey(end))
				return null;

			List<RegionCell> path = new List<RegionCell>();
			RegionCell node = end;
			while (node != null)
			{
				path.Add(node);
				if (cameFrom.ContainsKey(node))
					node = cameFrom[node];
				else
					node = null;
			}
			path.Reverse();
			return path;
		}

		/// <summary>
		/// Straight-line distance between the cells' pixel positions.
		/// </summary>
		float GetHeuristicEstimate(RegionCell a, RegionCell b)
		{
			return (a.GetPixelPosition() - b.GetPixelPosition()).magnitude;
		}

		/// <summary>
		/// The six unit steps in cube coordinates. Each sums to zero, so it stays on the valid
		/// plane.
		/// </summary>
		public static Vector3[] neighborDirs = {
			new Vector3(0, -1, 1),
			new Vector3(1, -1, 0),
			new Vector3(1, 0, -1),
			new Vector3(0, 1, -1),
			new Vector3(-1, 1, 0),
			new Vector3(-1, 0, 1),
		};
	}
}
