using System.Linq;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using Expedition;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the Expedition as the start does, with a fixed seed.</summary>
static class Play
{
    /// <summary>
    /// One shared singleton holds the game, so tests run one at a time; each property is read again
    /// on use and so follows a rebuilt region.
    /// </summary>
    public static RegionViewController rvc => VoSingleton<RegionViewController>.I;
    public static Region region => rvc.region;
    public static Vector3 avatar => rvc.avatarCoords;

    /// <summary>
    /// Seed 1 fixes the layout many expectations depend on.
    /// </summary>
    public static ExpeditionGame Start(int seed = 1)
    {
        ExpeditionGame game = new ExpeditionGame(seed);
        game.Do("gui Test Setup");
        return game;
    }

    public static void Tap(this ExpeditionGame game, Vector3 c) => game.Do($"tap {c.x} {c.y} {c.z}");

    public static RegionCell Cell(Vector3 c) => region.GetCell(c);

    /// <summary>Puts a new object from the generator's prefab of that type at the cell.</summary>
    public static T Put<T>(Vector3 c) where T : RegionObject
    {
        Clear(c);
        // Tracks come from the beast's prefab rather than the generator's list. First throws when
        // no prefab of type T exists.
        region.SpawnObject(rvc.generator.objects.Select(o => o.objectPrefab).Append(rvc.beast.tracksPrefab).OfType<T>().First(), c);
        // A cell holds one object, so the cell is cleared first.
        return (T)Cell(c).regionObject;
    }

    public static void Clear(Vector3 c)
    {
        if (Cell(c).regionObject != null)
            region.DestroyObject(Cell(c).regionObject);
    }

    public static void Move(RegionObject obj, Vector3 c)
    {
        // Clears the target so the move never lands on another object.
        Clear(c);
        region.MoveObject(obj, c);
    }

    public static void NoCrystals()
    {
        foreach (RegionObject crystal in region.GetAllObjectsOfType<Crystal>())
            region.DestroyObject(crystal);
    }

    /// <summary>The avatar's i-th neighbour in the region.</summary>
    public static Vector3 Next(int i = 0) => Cell(avatar).neighbors[i].coords;

    /// <summary>The avatar's neighbour in that direction (the settlement's neighbours start empty).</summary>
    public static Vector3 Near(int direction, int steps = 1) => avatar + Region.neighborDirs[direction] * steps;

    /// <summary>A direction from the avatar with that many cells in the region.</summary>
    public static int LongLine(int steps) => Enumerable.Range(0, 6).First(d => Cell(Near(d, steps)) != null);
}
