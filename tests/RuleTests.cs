/*
 * Checks that planting, spells and resource collection do nothing until their conditions are met,
 * by driving scripted inputs through Play, reading the returned screen text, and sometimes setting
 * GameManager.actualResources directly.
 */
using Xunit;
using static JobTests;

/// <summary>The rules and error paths the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void PlantingNeedsTheFullHoldAndEnoughResources()
    {
        // A half-second hold must plant nothing, even though the hologram already reports the spot
        // as plantable.
        var screen = Play("level", "mouse 10 10", "hold Mouse1 0.5", "wait 0.1");
        Assert.Contains("Livello 1 | 20 | x2", screen);
        Assert.Contains("hologram at (10, 0, 10): can plant", screen);
        Assert.DoesNotContain("tree Tree", screen);
        // After three clicks the resources read 5, so a later 1.5-second hold on the spot reported
        // as unplantable must not plant.
        screen = Play("wait 1", "key Mouse0", "wait 1", "key Mouse0", "wait 1", "key Mouse0", "mouse -10 10");
        Assert.Contains("Livello 1 | 5 |", screen);
        Assert.Contains("hologram at (-10, 0, 10): can't plant", screen);
        Assert.DoesNotContain("tree Tree", Play("hold Mouse1 1.5"));
    }

    [Fact]
    public void SpellsAndArmageddonNeedTheirPrice()
    {
        var screen = Play("level", "wait 5.4", "mouse 0 44", "key Space");
        Assert.Contains("Livello 1 | 20 | x2", screen);
        Assert.Empty(All<ReversePathFollowing>());
        // With resources set to 4, the next click must spawn no goblin and leave the count at 4.
        All<GameManager>()[0].actualResources = 4;
        screen = Play("key Mouse0");
        Assert.DoesNotContain("Goblin(Clone): hp 10", screen);
        Assert.Equal(4, All<GameManager>()[0].actualResources);
    }

    [Fact]
    public void CollectingNeedsAShownResourceAndStopsAtTheMaximum()
    {
        var screen = Play("level", "mouse 0 0", "key Mouse1");
        Assert.Contains("Livello 1 | 20 | x2", screen);
        // Starting from 95, the +10 collect is expected to stop at 100.
        All<GameManager>()[0].actualResources = 95;
        screen = Play("wait 5.1", "key Mouse1");
        Assert.Contains("Livello 1 | 100 | +10", screen);
    }
}
