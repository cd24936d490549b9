/*
 * Drives each companion through ExpeditionGame's text commands: a "click" picks a companion or
 * prompt button, a "tap" picks a target cell, and the test then reads the Screen() text or the
 * shared region that Play exposes. Every test starts a fresh game with the default seed, so picks
 * such as Next() or the first empty cell at a given distance are repeatable. Play's Put, Clear and
 * Move edit the region between commands to lay out targets. An unused companion shows as "[Name]"
 * and a used one as "[-Name-]".
 */
using System.Linq;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using Expedition;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Job 10: each companion, sent from its button.</summary>
public class CompanionTests
{
    [Theory]
    [InlineData("Researcher", "Researcher must be sent to something to research!")]
    [InlineData("Perfumer", "Perfumer must be sent to a visible location!")]
    [InlineData("Climber", "Climber must be sent to a high up location!")]
    [InlineData("Courier", "Courier must be sent to the settlement!")]
    [InlineData("Miner", "Miner must be sent to a known crystal location!")]
    public void AWrongTargetGetsTheCompanionsOwnErrorAndLeavesItUnused(string companion, string error)
    {
        ExpeditionGame game = Start();
        game.Do("click " + companion);
        // At distance 3 the cell lies outside the starting radius-1 sight, and being empty it
        // holds nothing to research, climb or mine and is not the settlement, so each companion in
        // the theory rejects it.
        Vector3 target = region.allCells.First(c => region.GetDistance(c.coords, avatar) == 3 && c.regionObject == null).coords;
        game.Tap(target);
        Assert.Contains($"Choice: {error} | [OK]", game.Screen());
        game.Do("click OK");
        // Dismissing the error must leave the companion unused, still shown without dashes.
        Assert.Contains($"[{companion}]", game.Screen());
    }

    [Fact]
    public void ScoutRevealsACellAndItsNeighboursUntilTheAvatarMoves()
    {
        ExpeditionGame game = Start();
        game.Do("click Scout");
        // Cancelling leaves no reveal pending, so the following tap is a plain move, and
        // afterwards no cell around the origin has ever been shown.
        game.Do("click Cancel");
        game.Tap(Next());
        Assert.All(region.GetCellsInRange(Vector3.zero, 1), c => Assert.False(c.wasVisible));
        game.Do("click Scout");
        Assert.Contains("Companions: Scout | Tap a cell: it and its neighbours show until you move. | [Cancel]", game.Screen());
        // Distance 4 is beyond the avatar's sight, so any visible cell there comes from the Scout.
        Vector3 far = region.allCells.First(c => region.GetDistance(c.coords, avatar) == 4 && c.regionObject == null).coords;
        game.Tap(far);
        Assert.All(region.GetCellsInRange(far, 1), c => Assert.True(c.isVisible));
        Assert.Contains("[-Scout-]", game.Screen());
        game.Do("click Scout");
        // A used Scout opens no prompt when clicked again.
        Assert.DoesNotContain("[Cancel]", game.Screen());
        game.Tap(Next());
        Assert.All(region.GetCellsInRange(far, 1), c => Assert.False(c.isVisible));
    }

    [Fact]
    public void ResearcherReconsTracksAndLearnsCrystals()
    {
        ExpeditionGame game = Start();
        // Tracks on neighbour 0 give the Researcher something to study; the stamp names one of
        // three facts and the strength value is then shown.
        Put<Tracks>(Next(0));
        game.Do("click Researcher");
        game.Tap(Next(0));
        Assert.Matches("Stamp: Learned (Element|Strength|Weakness)!", game.Screen());
        Assert.Contains("Beast: Gorehorn | Strength 12 |", game.Screen());
        Assert.Contains("[-Researcher-]", game.Screen());
    }

    [Fact]
    public void PerfumerLaysALureThatTheBeastGoesFor()
    {
        ExpeditionGame game = Start();
        int d = LongLine(4);
        // Removing every crystal leaves the one placed below as the only crystal the beast could
        // head for.
        NoCrystals();
        for (int i = 1; i <= 4; i++) Clear(Near(d, i));
        // The line holds the lure one step out, the beast two steps out and the crystal four steps
        // out, with the cells between cleared.
        Move(rvc.beast, Near(d, 2));
        Put<Crystal>(Near(d, 4));
        Vector3 lure = Near(d);
        game.Do("click Perfumer");
        game.Tap(lure);
        Assert.IsType<Lure>(Cell(lure).regionObject);
        Assert.Contains("[-Perfumer-]", game.Screen());
        // Stepping to the neighbour opposite the line ends a turn without walking toward the
        // beast, which then lands on the lure's cell.
        game.Tap(avatar - Region.neighborDirs[d]);
        Assert.Equal(lure, rvc.beast.coords);
    }

    [Fact]
    public void ClimberSeesFromHighGroundUntilTheAvatarMoves()
    {
        ExpeditionGame game = Start();
        int d = LongLine(4);
        for (int i = 1; i <= 4; i++) Clear(Near(d, i));
        // The obstacle two steps out is the high ground; cells three and four steps out must
        // become visible from it.
        Put<Obstacle>(Near(d, 2));
        game.Do("click Climber");
        game.Tap(Near(d, 2));
        Assert.True(Cell(Near(d, 3)).isVisible);
        Assert.True(Cell(Near(d, 4)).isVisible);
        Assert.Contains("[-Climber-]", game.Screen());
        game.Tap(avatar - Region.neighborDirs[d]);
        Assert.False(Cell(Near(d, 3)).isVisible);
    }

    [Fact]
    public void CourierOpensTheShopFromAfar()
    {
        ExpeditionGame game = Start();
        Vector3 settlement = avatar;
        // The avatar leaves the settlement first, so the later tap on it would be a move if the
        // Courier were not selected.
        game.Tap(Next());
        game.Do("click Courier");
        game.Tap(settlement);
        Assert.Contains("Choice: Settlement | [Craft Essence] | [Craft Items] | [Close]", game.Screen());
        Assert.Contains("[-Courier-]", game.Screen());
    }

    [Fact]
    public void ForagerGathersTheMaterialsOfACellAndItsNeighbours()
    {
        ExpeditionGame game = Start();
        Vector3 target = Next();
        // Emptying the target's other neighbours leaves exactly two material piles in reach: the
        // target and one neighbour.
        foreach (RegionCell c in Cell(target).neighbors.Where(c => c.coords != avatar)) Clear(c.coords);
        Put<Material>(target);
        Vector3 beside = Cell(target).neighbors.First(c => c.coords != avatar).coords;
        Put<Material>(beside);
        game.Do("click Forager");
        game.Tap(target);
        // Two piles at 3 materials each give 2 × 3 = 6, counted from zero.
        Assert.Contains("Materials: 6", game.Screen());
        Assert.Contains("Stamp: +6 materials!", game.Screen());
        Assert.Null(Cell(beside).regionObject);
    }

    [Fact]
    public void MinerDestroysAKnownCrystalOrIsTooLate()
    {
        ExpeditionGame game = Start();
        // BackQuote opens the debug panel and Reveal Map makes every crystal visible, so the Miner
        // has known targets.
        game.Do("key BackQuote");
        game.Do("click Reveal Map");
        Crystal[] crystals = region.GetAllObjectsOfType<Crystal>().Cast<Crystal>().ToArray();
        game.Do("click Miner");
        game.Tap(crystals[0].coords);
        Assert.Contains("Crystal destroyed!", game.Screen());
        Assert.Contains("1: Destroyed!", game.Screen());
        Assert.Null(Cell(crystals[0].coords).regionObject);

        // Fogging the cell before destroying the crystal keeps its place known while the crystal
        // itself is gone.
        Cell(crystals[1].coords).SetVisible(false);
        region.DestroyObject(crystals[1]);
        game.Do("click Reactivate Companion");
        // The first click on the used Miner after Reactivate Companion restores it; the second
        // selects it.
        game.Do("click Miner");
        game.Do("click Miner");
        game.Tap(crystals[1].coords);
        Assert.Contains("Too late!", game.Screen());
    }

    [Fact]
    public void MailCarrierOffersOnlyCancelAndStaysUnused()
    {
        ExpeditionGame game = Start();
        game.Do("click Mail Carrier");
        // The Mail Carrier's prompt offers no action but Cancel.
        Assert.Contains("Choice: Replace base equipment | [Cancel]", game.Screen());
        game.Do("click Cancel");
        Assert.Contains("[Mail Carrier]", game.Screen());
        Assert.DoesNotContain("Choice:", game.Screen());
    }
}
