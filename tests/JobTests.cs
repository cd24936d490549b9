/*
 * Plays one job per test through ExpeditionGame's click, tap, type and key commands, then checks
 * the Screen() text and the region, beast and view-controller state that Play exposes. Each game
 * starts with the default seed, yet generator output is checked against ranges rather than exact
 * counts. Setup is done with Play helpers that edit the region directly (Put, Clear, Move,
 * NoCrystals), and Near, LongLine and Next pick cells relative to the avatar's current cell. Some
 * jobs end by loading another scene, which the tests read through the SceneReport object or the
 * "== Scene" line on the screen.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BeastBreaker;
using BeastBreaker.Beasts;
using BeastBreaker.Data;
using BeastBreaker.Expedition;
using BeastBreaker.RegionObjects;
using Expedition;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test a job of ../shared/JOBS.md, played as the start plays it.</summary>
public class JobTests
{
    [Fact]
    public void StartAnExpedition()
    {
        ExpeditionGame game = Start();
        string screen = game.Screen();
        int crystals = region.GetObjectCount<Crystal>();
        Assert.Contains("Stats: Materials: 0 | Turn: 1 | Hunting Spear | Essence: None | Item 1: None | Item 2: None | Item 3: None", screen);
        // One "i: ???" entry per crystal, then a newline, so with four crystals the line must read
        // "Bonuses: 1: ??? | 2: ??? | 3: ??? | 4: ???" and nothing more.
        Assert.Contains("Bonuses: " + string.Join(" | ", Enumerable.Range(1, crystals).Select(i => $"{i}: ???")) + "\n", screen);
        Assert.Contains("Beast: Gorehorn | Strength ??? | Defense ??? | Level ??? | Rampage ??? | Element: ??? | Trait 1: ??? | Trait 2: ???", screen);
        Assert.Contains("Companions: [Scout] | [Researcher] | [Perfumer] | [Climber] | [Courier] | [Forager] | [Miner] | [Mail Carrier]", screen);
        Assert.IsType<Settlement>(Cell(avatar).regionObject);
        Assert.All(region.GetCellsInRange(avatar, 1), c => Assert.True(c.isVisible));
        // Seven is the settlement cell plus its six neighbours, so nothing beyond radius 1 starts
        // visible.
        Assert.Equal(7, region.allCells.Count(c => c.isVisible));
        Assert.Equal(1, region.GetObjectCount<Beast>());
        Assert.InRange(crystals, 3, 5);
        Assert.InRange(region.GetObjectCount<Material>(), 6, 10);
        Assert.InRange(region.GetObjectCount<Obstacle>(), 8, 12);

        Region first = region;
        // Receiving scene data with a level-3 beast builds a new Region instance, takes the level
        // from the data and again puts the avatar on a settlement.
        rvc.OnReceivedData(new SceneData(new ExpeditionData { beast = new BeastData(rvc.beastIdentity, 3) }));
        Assert.NotSame(first, region);
        Assert.Equal(3, rvc.beastStats.level.amount);
        Assert.IsType<Settlement>(Cell(avatar).regionObject);
    }

    [Fact]
    public void MoveFogsTheOldNeighboursAndTheBeastSteps()
    {
        ExpeditionGame game = Start();
        // LongLine(2) picks a direction with a cell two steps out, so Near(d) is a move that still
        // has a cell beyond it.
        int d = LongLine(2);
        Vector3 from = avatar, to = Near(d), beastFrom = rvc.beast.coords;
        int left = 0;
        rvc.onAvatarLeaveCell += () => left++;
        game.Tap(to);
        Assert.Equal(1, left);
        Assert.Equal(2, region.stats.turns.amount);
        Assert.Equal(to, avatar);
        Assert.All(region.GetCellsInRange(to, 1), c => Assert.True(c.isVisible));
        // The neighbour of the old cell opposite the move is two steps from the new cell, so it
        // must drop from visible to fog.
        RegionCell fogged = Cell(from - Region.neighborDirs[d]);
        Assert.True(fogged.wasVisible && !fogged.isVisible);
        Assert.Equal(1, region.GetDistance(beastFrom, rvc.beast.coords));
        // The beast moved one cell and left Tracks where it stood.
        Assert.IsType<Tracks>(Cell(beastFrom).regionObject);

        // The blocked cell is a neighbour of the new position other than the old one; tapping an
        // obstacle neither moves the avatar nor advances the turn.
        Vector3 blocked = Cell(to).neighbors.First(c => c.coords != from && c.regionObject == null).coords;
        Put<Obstacle>(blocked);
        game.Tap(blocked);
        Assert.Equal(to, avatar);
        Assert.Equal(2, region.stats.turns.amount);

        game.Do("key BackQuote");
        game.Do("click Reveal Map");
        // Near(d) is now measured from the moved avatar, so this is the next cell along the same
        // line.
        Clear(Near(d));
        game.Tap(Near(d));
        Assert.Contains("(the camera shakes)", game.Screen());
    }

    [Fact]
    public void SteppingOnMaterialsGathersThem()
    {
        ExpeditionGame game = Start();
        // Near(2) is the neighbour in direction 2; stepping on one pile gives 3 materials and
        // removes the pile.
        Put<Material>(Near(2));
        game.Tap(Near(2));
        Assert.Contains("Stamp: +3 materials!", game.Screen());
        Assert.Contains("Materials: 3", game.Screen());
        Assert.Null(Cell(avatar).regionObject);
    }

    [Fact]
    public void TheSettlementCraftsEssenceAndItems()
    {
        ExpeditionGame game = Start();
        Vector3 settlement = avatar;
        game.Tap(Near(0));
        // Stepping off and back onto the settlement opens its menu; these two moves bring the turn
        // counter to 3.
        game.Tap(settlement);
        Assert.Contains("Choice: Settlement | [Craft Essence] | [Craft Items] | [Close]", game.Screen());
        game.Do("click Craft Essence");
        game.Do("click Strong Speed (5 materials)");
        // With 0 materials a 5-material essence is refused.
        Assert.Contains("Choice: You can't afford to craft that! | [OK]", game.Screen());
        game.Do("click OK");
        // 14 = 5 (Strong Speed) + 3 (Defense) + 3 × 2 (potions), so every purchase succeeds and
        // materials end at exactly 0.
        region.stats.materials.SetAmount(14);
        game.Do("click Craft Essence");
        game.Do("click Strong Speed (5 materials)");
        Assert.Contains("Essence: Speed+", game.Screen());
        game.Do("click Craft Essence");
        // A second essence replaces the first, so the stats line shows Defense instead of Speed+.
        game.Do("click Defense (3 materials)");
        for (int i = 0; i < 3; i++)
        {
            game.Do("click Craft Items");
            game.Do("click Healing Potion (2 materials)");
        }
        string screen = game.Screen();
        Assert.Contains("Materials: 0 | Turn: 3 | Hunting Spear | Essence: Defense | Item 1: Healing Potion (3) | Item 2: Healing Potion (3) | Item 3: Healing Potion (3)", screen);
        game.Do("click Craft Items");
        // With all three item slots filled, Craft Items only offers Back.
        Assert.Contains("Choice: You cannot carry more items! | [Back]", game.Screen());
        game.Do("click Back");
        game.Do("click Close");
        Assert.DoesNotContain("Choice:", game.Screen());
        // Closing the menu must leave the reaction tree idle, or later moves would wait on it.
        Assert.False(rvc.reactionTree.isResolving);
    }

    [Fact]
    public void ATowerShowsItsLinesOfSightWhileTheAvatarIsOnIt()
    {
        ExpeditionGame game = Start();
        // The tower is one step out and an obstacle four steps out on a line of at least five
        // cells; from the tower the cells three and four steps from home are visible, the fifth,
        // behind the obstacle, is not.
        int d = LongLine(5);
        Vector3 home = avatar;
        for (int i = 1; i <= 5; i++) Clear(Near(d, i));
        Put<Tower>(Near(d));
        Put<Obstacle>(Near(d, 4));
        game.Tap(Near(d));
        Assert.True(Cell(home + Region.neighborDirs[d] * 3).isVisible);
        Assert.True(Cell(home + Region.neighborDirs[d] * 4).isVisible);
        Assert.False(Cell(home + Region.neighborDirs[d] * 5).isVisible);
        game.Tap(home);
        // Leaving the tower drops its extra sight.
        Assert.False(Cell(home + Region.neighborDirs[d] * 3).isVisible);
    }

    [Fact]
    public void CrystalsAreLearnedBySightAndEatenByTheBeast()
    {
        ExpeditionGame game = Start();
        game.Do("key BackQuote");
        game.Do("click Reveal Map");
        // With the map revealed, a single move stamps "Learned Bonus!" and no bonus entry stays
        // unknown.
        game.Tap(Near(0));
        Assert.Contains("Stamp: Learned Bonus!", game.Screen());
        Assert.DoesNotContain("???", game.Screen().Split('\n').First(l => l.StartsWith("Bonuses:")));

        Crystal crystal = (Crystal)region.GetClosestObject(rvc.beast.coords, typeof(Crystal));
        // Forcing this crystal's buff to Strength makes the eaten crystal's effect predictable.
        region.stats.beastBuffs[crystal.crystalIndex].type = RegionStats.BeastBuffType.Strength;
        // The beast is put beside its closest crystal on an empty cell that is not the avatar's.
        Move(rvc.beast, Cell(crystal.coords).neighbors.First(c => c.regionObject == null && c.coords != avatar).coords);
        game.Tap(avatar);
        Assert.Equal(1, region.stats.crystals.amount);
        // After the tap on the avatar's own cell the beast has eaten the crystal: one crystal
        // counted and strength up from 12 to 14.
        Assert.Equal(14, rvc.beastStats.strength.amount);
        Assert.Contains($"{crystal.crystalIndex + 1}: Increased Strength*", game.Screen());
    }

    [Fact]
    public void SteppingOnTheBeastOffersTheFightThatEndsTheRegion()
    {
        ExpeditionGame game = Start();
        // Near(3) is the neighbour in direction 3; stepping onto the beast there offers the sneak
        // choice.
        Move(rvc.beast, Near(3));
        game.Tap(Near(3));
        Assert.Contains("Choice: You sneak up on the beast. | [Fight] | [Avoid]", game.Screen());
        game.Do("click Fight");
        // Fight loads the Battle scene, whose SceneReport carries the tracking data and the
        // expedition data.
        SceneReport battle = Object.FindObjectOfType<SceneReport>();
        Assert.Equal("Battle", battle.name);
        Assert.True(battle.trackingData.didPlayerStartFight);
        Assert.Equal("Gorehorn", battle.trackingData.beastIdentity.displayName);
        Assert.NotNull(battle.expeditionData);
        Assert.Contains("== Scene Battle", game.Screen());
    }

    [Theory]
    [InlineData(1, "The Beast sees you! It charges! | [Fight]")]
    [InlineData(0, "The Beast is distracted and does not see you. | [Fight] | [Avoid]")]
    public void TheBeastSteppingOnTheAvatarChargesByTheShareOfCrystalsEaten(int eaten, string prompt)
    {
        ExpeditionGame game = Start();
        // eaten 1 sets the crystal count to its max, eaten 0 to none; removing the crystals leaves
        // the beast nothing to walk toward but the avatar.
        region.stats.crystals.SetAmount(eaten * region.stats.crystals.max);
        NoCrystals();
        int d = LongLine(2);
        // With the beast two steps out and the avatar one step toward it, the beast's step lands
        // on the avatar.
        Move(rvc.beast, Near(d, 2));
        game.Tap(Near(d));
        Assert.Contains("Choice: " + prompt, game.Screen());
        game.Do("click Fight");
        // Only a distracted beast gives the player the start of the fight; a charge counts as the
        // beast's.
        Assert.Equal(eaten == 0, Object.FindObjectOfType<SceneReport>().trackingData.didPlayerStartFight);
    }

    [Fact]
    public void EndingATurnNextToTheBeastRevealsATrait()
    {
        ExpeditionGame game = Start();
        int d = LongLine(2);
        Move(rvc.beast, Near(d, 2));
        game.Tap(Near(d));
        Assert.Equal(1, region.stats.recon.amount);
        string screen = game.Screen();
        Assert.Matches("Stamp: Learned (Element|Strength|Weakness)!", screen);
        Assert.Contains("Beast: Gorehorn | Strength 12 | Defense 8 | Level 1 | Rampage 1 | ", screen);
        // Of the three Element and Trait entries exactly two remain unknown, so one was revealed.
        Assert.Equal(2, Regex.Matches(screen, "(Element|Trait .): \\?\\?\\?").Count);

        rvc.beastStatsView.SetBeastStats("Gorehorn", new BeastStats(rvc.beastIdentity, 1), "Fire");
        // Setting the stats directly with an element must not uncover entries not yet learned.
        Assert.Contains("Element: ??? | Trait 1: ??? | Trait 2: ???", game.Screen());
    }

    [Fact]
    public void TheBeastReachingTheSettlementEndsTheGame()
    {
        ExpeditionGame game = Start();
        NoCrystals();
        // Near(4) and Near(1) are neighbours of the settlement in directions 4 and 1, so the beast
        // stands beside the settlement as the avatar steps away.
        Move(rvc.beast, Near(4));
        game.Tap(Near(1));
        Assert.Contains("GameOver: The beast destroyed the settlement! | [Return Home]", game.Screen());
        game.Do("click Return Home");
        // Returning home loads the HomeBase scene with the expedition's beast and level.
        Assert.Contains("== Scene HomeBase\nExpeditionData: beast Gorehorn, level 1", game.Screen());
    }

    [Fact]
    public void DebugToolsSetMaterialsRevealTheMapAndSwitchOrReactivateCompanions()
    {
        ExpeditionGame game = Start();
        game.Do("key BackQuote");
        Assert.Contains("DebugTools: [Set Materials] | [Reveal Map] | [Switch Companion] | [Reactivate Companion]", game.Screen());
        game.Do("click Set Materials");
        game.Do("type 7");
        game.Do("click OK");
        Assert.Contains("Materials: 7", game.Screen());
        game.Do("click Reveal Map");
        Assert.All(region.allCells, c => Assert.True(c.isVisible));

        game.Do("click Switch Companion");
        // Switching replaces the Mail Carrier with the Perfumer, which then ends the companions
        // line after the Miner.
        game.Do("click Mail Carrier");
        game.Do("click Perfumer");
        Assert.EndsWith("[Miner] | [Perfumer]", game.Screen().Split('\n').First(l => l.StartsWith("Companions:")));
        game.Do("click Perfumer");
        // Console output is captured around the tap so the test can check that no error was
        // logged.
        System.IO.TextWriter stdout = System.Console.Out, log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        // The avatar's own cell is an invalid lure target, so the tap opens a prompt and logs no
        // error.
        game.Tap(avatar);
        System.Console.SetOut(stdout);
        Assert.DoesNotContain("[Error]", log.ToString());
        game.Do("click Cancel");
        Assert.Contains("[Miner] | [Perfumer]", game.Screen());

        game.Do("click Forager");
        game.Tap(Next());
        Assert.Contains("[-Forager-]", game.Screen());
        // Reactivate Companion followed by a click on a used companion makes it usable again.
        game.Do("click Reactivate Companion");
        game.Do("click Forager");
        Assert.Contains("[Forager]", game.Screen());
        // BackQuote hides the debug panel again.
        game.Do("key BackQuote");
        Assert.DoesNotContain("DebugTools:", game.Screen());
    }

    [Fact]
    public void TrackingStatsGoWithTheFight()
    {
        ExpeditionGame game = Start();
        // Clearing the target's other neighbours means the Forager gathers only the one pile, 3
        // materials.
        foreach (RegionCell c in Cell(Next()).neighbors.Where(c => c.coords != avatar)) Clear(c.coords);
        Put<Material>(Next());
        game.Do("click Forager");
        game.Tap(Next());
        Move(rvc.beast, Next());
        game.Tap(Next());
        game.Do("click Fight");
        // The fight's tracking line counts the one companion used and the 3 materials gathered.
        Assert.Contains("started the fight; Companions Used 1, Beast Traits Discovered 1, Resources Collected 3", game.Screen());
    }

    [Fact]
    public void TheScreenTakesTheHighestResolutionAndCellsGetRandomGround()
    {
        Start();
        // The start sets 1920×1080 full screen with vSyncCount 0.
        Assert.Equal((1920, 1080, true, 0), (UnityEngine.Screen.width, UnityEngine.Screen.height, UnityEngine.Screen.fullScreen, QualitySettings.vSyncCount));
        SpriteRenderer[] grounds = Object.FindObjectsOfType<RandomSprite>().Select(r => r.GetComponent<SpriteRenderer>()).ToArray();
        Assert.Equal(region.allCells.Count, grounds.Length);
        // Each cell has one RandomSprite; across them some get no sprite, both flips occur and
        // exactly three distinct sprites are used.
        Assert.Contains(grounds, g => g.sprite == null);
        Assert.Contains(grounds, g => g.flipX);
        Assert.Contains(grounds, g => !g.flipX);
        Assert.Equal(3, grounds.Select(g => g.sprite).Where(s => s != null).Distinct().Count());
    }
}
