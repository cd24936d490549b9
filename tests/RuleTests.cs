/*
 * Checks the rules underneath the jobs: Region paths, the generator, the cell view's visibility
 * states, the beast's route, Resource limits, VoDeck draws and ReactionTree ordering. Some tests
 * build objects bare, with new Region(2) and New<T>, and touch no game; others start a full game
 * through Play.Start and reach its region through the shared view controller. Seeds passed to
 * Start or to UnityEngine.Random.InitState make generated regions repeatable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using BeastBreaker.Resources;
using Expedition;
using RSG;
using UnityEngine;
using Vo;
using Xunit;
using static Play;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Builds a bare object on a new GameObject rather than from a prefab, so blocksPath is the
    /// only setting that matters.
    /// </summary>
    static T New<T>(bool blocksPath = false) where T : RegionObject, new()
    {
        T obj = new GameObject(typeof(T).Name).AddComponent<T>();
        obj.blocksPath = blocksPath;
        return obj;
    }

    [Fact]
    public void GetPathStepsAroundBlockingAndAvoidedCellsAndFailsWhenWalledOff()
    {
        Region r = new Region(2);
        RegionCell from = r.GetCell(new Vector3(0, -2, 2)), to = r.GetCell(new Vector3(0, 2, -2)), center = r.GetCell(Vector3.zero);
        // From (0,-2,2) to (0,2,-2) is 4 steps, and the path lists both ends, so it has 5 cells.
        Assert.Equal(5, r.GetPath(from, to).Count);

        center.SetObject(New<Settlement>());
        Assert.Contains(center, r.GetPath(from, to));
        // A non-blocking Settlement stays on the straight path unless its type is passed as one to
        // avoid; the detour must still be a chain of neighbours from start to end.
        List<RegionCell> around = r.GetPath(from, to, typeof(Settlement));
        Assert.DoesNotContain(center, around);
        Assert.Equal(from, around[0]);
        Assert.Equal(to, around[^1]);
        for (int i = 1; i < around.Count; i++)
            Assert.Equal(1, r.GetDistance(around[i - 1].coords, around[i].coords));

        center.SetObject(New<Obstacle>(true));
        Assert.DoesNotContain(center, r.GetPath(from, to));
        foreach (RegionCell wall in to.neighbors)
            wall.SetObject(New<Obstacle>(true));
        // Once every neighbour of the goal blocks, no path exists and GetPath gives null.
        Assert.Null(r.GetPath(from, to));

        r = new Region(2);
        r.GetCell(new Vector3(1, 0, -1)).SetObject(New<Obstacle>(true));
        r.GetCell(new Vector3(2, -1, -1)).SetObject(New<Obstacle>(true));
        // From (0,-2,2) to (2,0,-2) is 4 steps, or 5 cells; the two obstacles force one extra
        // step, giving 6.
        Assert.Equal(6, r.GetPath(r.GetCell(new Vector3(0, -2, 2)), r.GetCell(new Vector3(2, 0, -2))).Count);
    }

    [Fact]
    public void TheGeneratorRemakesARegionUntilTheSettlementReachesEveryOpenCell()
    {
        Start();
        RegionGenerator generator = rvc.generator;
        RegionObject[] prefabs = generator.objects.Select(o => o.objectPrefab).ToArray();
        // A small grid with only a settlement and 7 or 8 obstacles makes walled-off cells likely,
        // so each of the 20 seeds checks that every empty cell is reachable from the settlement.
        generator.gridSize = 2;
        generator.objects = new List<RegionGenerator.GenerateObject>
        {
            new RegionGenerator.GenerateObject { objectPrefab = prefabs.OfType<Settlement>().First() },
            new RegionGenerator.GenerateObject { objectPrefab = prefabs.OfType<Obstacle>().First(), minCount = 7, maxCount = 8 },
        };
        HashSet<int> counts = new HashSet<int>();
        for (int seed = 0; seed < 20; seed++)
        {
            UnityEngine.Random.InitState(seed);
            Region r = generator.Generate();
            RegionCell settlement = r.GetCell(r.GetClosestObject(Vector3.zero, typeof(Settlement)).coords);
            counts.Add(r.GetObjectCount<Obstacle>());
            Assert.All(r.allCells.Where(c => c != settlement && c.regionObject == null), c => Assert.NotNull(r.GetPath(settlement, c)));
        }
        // Both ends of the 7–8 range must occur across the seeds.
        Assert.Equal(new HashSet<int> { 7, 8 }, counts);
    }

    [Fact]
    public void GeneratedRegionsKeepTheirSpawnRelationships()
    {
        for (int seed = 1; seed <= 5; seed++)
        {
            Start(seed);
            // For each placed object and each of its spawn rules, every other object of the rule's
            // type must lie at least minDist away, on five seeds.
            foreach (RegionObject obj in region.allCells.Select(c => c.regionObject).Where(o => o != null))
                foreach (RegionObject.SpawnRelationship rule in obj.relationships)
                    foreach (RegionObject other in region.allCells.Select(c => c.regionObject).Where(o => o != null && o != obj && o.GetType() == rule.otherObject.GetType()))
                        Assert.True(region.GetDistance(obj.coords, other.coords) >= rule.minDist, $"{obj.name} at {obj.coords} near {other.name}");
        }
    }

    [Fact]
    public void ACellViewShowsUnexploredThenTheObjectThenFog()
    {
        Start();
        Vector3 far = region.allCells.First(c => region.GetDistance(c.coords, avatar) == 3).coords;
        Material material = Put<Material>(far);
        RegionCellView view = UnityEngine.Object.FindObjectsOfType<RegionCellView>().First(v => v.cell.coords == far);
        // A cell never seen shows the unexplored overlay and hides its object; fogging it keeps
        // that state and records no last visible object.
        Assert.True(view.unexplored.activeSelf);
        Assert.False(material.gameObject.activeSelf);
        Cell(far).SetVisible(false);
        Assert.True(view.unexplored.activeSelf);
        Assert.Null(Cell(far).lastVisibleObj);

        Cell(far).SetVisible(true);
        Assert.False(view.unexplored.activeSelf || view.fogOfWar.activeSelf);
        Assert.True(material.gameObject.activeInHierarchy && material.visibleSprite.gameObject.activeSelf);

        // After being seen, a hidden cell shows fog and the object's fog sprite instead of its
        // visible sprite.
        Cell(far).SetVisible(false);
        Assert.True(view.fogOfWar.activeSelf && material.fogSprite.gameObject.activeSelf);
        Assert.False(material.visibleSprite.gameObject.activeSelf);

        // Setting an always-visible object onto the cell again clears the fog.
        material.alwaysVisible = true;
        Cell(far).SetObject(material);
        Assert.False(view.fogOfWar.activeSelf);

        // Once moved away, the object is no longer parented under this cell's object view, even
        // when the old cell is shown again.
        Move(material, Next());
        Cell(far).SetVisible(true);
        Assert.True(material.gameObject.activeInHierarchy);
        Assert.NotSame(view.objectView.transform, material.transform.parent);
    }

    [Fact]
    public void TheBeastGoesAroundTheSettlement()
    {
        ExpeditionGame game = Start();
        Vector3 settlement = avatar;
        // Picks a direction d whose neighbour, opposite neighbour and d+2 neighbour all exist, so
        // the beast at d and the crystal at d+3 sit on opposite sides of the settlement.
        int d = Enumerable.Range(0, 6).First(i => Cell(Near(i)) != null && Cell(Near((i + 3) % 6)) != null && Cell(Near((i + 2) % 6)) != null);
        NoCrystals();
        Move(rvc.beast, Near(d));
        Put<Crystal>(Near((d + 3) % 6));
        game.Tap(Near((d + 2) % 6));
        Assert.IsType<Settlement>(Cell(settlement).regionObject);
        Assert.NotEqual(settlement, rvc.beast.coords);
        // The beast must take one step away from its start without entering the settlement.
        Assert.Equal(1, region.GetDistance(settlement + Region.neighborDirs[d], rvc.beast.coords));
    }

    [Fact]
    public async Task ResourcesStayWithinZeroAndMaxAndCountOnlyGains()
    {
        // Amount 5 of max 10: Gain(7) clamps at 10, counts only the 5 actually gained and returns
        // true; Gain(1) at max returns false.
        Resource resource = new Resource(5, 10);
        int gained = 0;
        resource.onGain += record => gained += record.changeAmount;
        Assert.True(await resource.Gain(7));
        Assert.False(await resource.Gain(1));
        Assert.Equal((10, 5, 1f), (resource.amount, gained, resource.percent));
        // Losing 20 from 10 clamps at 0.
        resource.Lose(20);
        Assert.Equal(0, resource.amount);
        // SetAmount fires no gain, so gained stays 5, and percent is 4 / 10 = 0.4.
        resource.SetAmount(4);
        Assert.Equal((4, 5, 0.4f), (resource.amount, gained, resource.percent));
    }

    [Fact]
    public void ADeckReshufflesItsDiscardsUnlessDrawsAreRemoved()
    {
        VoDeck<int> deck = new VoDeck<int>();
        deck.Add(1);
        // Adds 2 twice, so each pass of three draws must be some order of 1, 2, 2, and the second
        // pass shows the discards were reshuffled.
        deck.Add(2, 2);
        int[] draws = Enumerable.Range(0, 6).Select(_ => deck.Draw()).ToArray();
        Assert.Equal(new[] { 1, 2, 2 }, draws.Take(3).OrderBy(x => x));
        Assert.Equal(new[] { 1, 2, 2 }, draws.Skip(3).OrderBy(x => x));
        Assert.Equal(3, deck.count);

        // With removeDraws the drawn card leaves the deck, and an empty deck then draws null.
        VoDeck<string> removing = new VoDeck<string> { removeDraws = true };
        removing.Add("a");
        Assert.Equal("a", removing.Draw());
        Assert.Equal(0, removing.count);
        Assert.Null(removing.Draw());
    }

    [Fact]
    public void TheReactionTreeRunsChildrenFirstWaitsDelaysAndHandsOnRejections()
    {
        ReactionTree tree = new ReactionTree();
        List<string> log = new List<string>();
        IPromise Log(string entry)
        {
            log.Add(entry);
            return Promise.Resolved();
        }
        tree.Add(() =>
        {
            // A reaction added while its parent runs must run straight after the parent, before
            // the reactions added earlier at top level.
            tree.Add(() => Log("child"), "child");
            return Log("parent");
        }, "parent");
        tree.Add(() => Log("delayed"), 0.25f, "delayed");
        tree.Add(() => Promise.Rejected(new Exception("rejected")), "rejected");
        tree.Add(async () => log.Add("task"), "task");
        // The rejection handler logs the message, so "rejected" shows in order; only parent and
        // child finish in the first frame, the rest over the next three.
        PlayerLoop.Frame(events: () => tree.ResolveAsPromise(e => Task.FromResult(Log(e.Message))));
        Assert.Equal(new[] { "parent", "child" }, log);
        Assert.True(tree.isResolving);
        for (int i = 0; i < 3; i++)
            PlayerLoop.Frame();
        Assert.Equal(new[] { "parent", "child", "delayed", "rejected", "task" }, log);
        Assert.False(tree.isResolving);

        tree.Add(() => Promise.Rejected(new Exception("end")), "end");
        tree.Add(() => Log("after the end"), "after the end");
        // A handler that clears the tree on a rejection drops the reaction queued after it, so
        // "cleared" is the last entry.
        PlayerLoop.Frame(events: () => tree.ResolveAsPromise(async e => { await tree.Clear(); log.Add("cleared"); }));
        Assert.Equal("cleared", log.Last());
        Assert.False(tree.isResolving);
    }
}
