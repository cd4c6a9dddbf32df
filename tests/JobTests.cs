/*
 * Drives the game through text commands and checks what it prints and the screen text it returns.
 * Play is the single entry: it hands each command string to Game.Run in order, captures console
 * output for the call, and returns that output together with the last screen. Scenes and found
 * objects live in static engine state. So each test opens with a "level" or "menu" call, which
 * clears what earlier tests left, and then makes further Play calls that act on the same scene.
 * Running tests in parallel would mix their objects and the process-wide Console.Out, and the
 * assembly attribute turns that off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, played through the example's scenes and commands.</summary>
public class JobTests
{
    // Runs the commands; returns what was printed and the last screen. Good input prints no exception.
    // A scene load first clears what earlier tests left.
    public static string Play(params string[] commands)
    {
        // Collects everything printed while the commands run; both the exception check and the
        // returned text read from it.
        var printed = new StringWriter();
        var console = Console.Out;
        // Output from unloading the previous scene goes nowhere, so teardown lines are neither
        // counted by a test nor caught by the exception check.
        Console.SetOut(TextWriter.Null);
        // Only a call whose first command loads a scene clears state; any other call continues in
        // the scene the last call left. A call with no commands throws here, because commands[0]
        // does not exist.
        if (commands[0] == "level" || commands[0] == "menu")
            Engine.UnloadScene();
        Console.SetOut(printed);
        string screen = "";
        try
        {
            foreach (var command in commands)
                screen = Game.Run(command);
        }
        finally
        {
            // Restored in finally, so a command that throws still leaves the real console in place
            // for later tests.
            Console.SetOut(console);
        }
        // Looks for the word anywhere in the printed lines, not in the screen; any printed text
        // containing "Exception" fails the test.
        Assert.DoesNotContain("Exception", printed.ToString());
        // The printed lines come first, then only the last command's screen, joined with no
        // separator.
        return printed + screen;
    }

    /// <summary>
    /// Regex.Escape makes characters such as "(" and "|" in the part match literally. Matches do
    /// not overlap, so Count("enemy Goblin\nenemy Goblin", "enemy Goblin") is 2.
    /// </summary>
    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    /// <summary>
    /// Keeps only the lines that begin with "enemy", taken from the printed text as well as the
    /// screen. This lets two snapshots be compared without the other lines.
    /// </summary>
    static string Enemies(string screen) => string.Join("\n", screen.Split('\n').Where(l => l.StartsWith("enemy")));

    /// <summary>
    /// Goes through the stub's FindObjectsOfType, so it sees components only on objects active in
    /// the hierarchy, in the order their objects were created.
    /// </summary>
    public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    [Fact]
    public void LevelStartShowsTheHud()
    {
        var screen = Play("level");
        Assert.Contains("Livello 1 | 20 | x2 | Ondata 1 di 2", screen);
        Assert.Contains("Ondata 1 in arrivo", screen);
        Assert.Contains("icon Thorns: on", screen);
        Assert.Contains("icon Armageddon: off", screen);
    }

    [Fact]
    public void WavesSpawnTheirGroupsAndTheNextStartsWhenAllHaveSpawned()
    {
        var screen = Play("level", "wait 2.5");
        Assert.DoesNotContain("in arrivo", screen);
        Assert.Equal(2, Count(screen, "enemy Goblin"));
        // There is no scene command here, so Play keeps the level from the previous call and waits
        // on from where it stopped.
        screen = Play("wait 2.5");
        Assert.Contains("Ondata 2 di 2 | Esc: pausa | Ondata 2 in arrivo", screen);
        Assert.Single(All<Spawner>());
        // The last wave lasts until North has spawned its group: no enemy is taken off the count yet.
        Assert.Equal(3, All<GameManager>()[0].EnemiesCounter);
        screen = Play("wait 3");
        Assert.Equal(4, Count(screen, "enemy Goblin"));
        Assert.Equal(3, All<GameManager>()[0].EnemiesCounter);
    }

    [Fact]
    public void EnemiesWalkTheirPathTurnHaltBehindAnotherAndClimbWalls()
    {
        var screen = Play("level", "wait 3.1");
        Assert.Contains("enemy Goblin(Clone): hp 20 at (0, 0, 63.4)", screen);
        // A box 40 wide centred at x 70 spans x 50 to 90, y -5 to 5 and z -20 to 20. As a trigger,
        // it only sends messages, and the stub's physics stops nothing.
        var wall = new GameObject("Wall") { tag = "ClimbableWall" };
        wall.transform.position = new Vector3(70, 0, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 10, 40);
        wall.GetComponent<BoxCollider>().isTrigger = true;
        var east = All<EnemyBehaviour>().Single(e => e.transform.position.x > 0).GetComponent<Rigidbody>();
        east.useGravity = true;
        Play("wait 2");
        // Under Rigidbody.Step, gravity alone would bring velocity.y to about -19.6 after 2
        // seconds. Staying above -0.5 shows the fall is being countered while the wall is in
        // place.
        Assert.True(east.velocity.y > -0.5f);
        screen = Play("wait 8");
        // These are the enemies exactly on x 0; the find order makes north[0] the one created
        // first.
        var north = All<EnemyPathFollowning>().Where(e => e.transform.position.x == 0).ToArray();
        Assert.Equal(180, north[0].transform.rotation.eulerAngles.y, 0.5f);
        Assert.Contains("enemy Goblin(Clone): hp 20 at (0, 0, 6.9)", screen);
        Assert.False(north[1].enabled);
    }

    [Fact]
    public void AnEnemyHitsATreeUntilItDiesThenWalksOn()
    {
        var screen = Play("level", "wait 13");
        Assert.Contains("tree Cherry: hp 80 at (0, 0, 0), hearts 4/4", screen);
        Assert.Contains("sound: tree-hit", screen);
        Assert.True(All<CherryBehaviour>()[0].spotlight.activeSelf);
        screen = Play("wait 3.5");
        Assert.Contains("hearts 1/4", screen);
        Play("wait 1");
        // The stub's Instantiate appends "(Clone)" to the copy's name, so this finds a copy of an
        // object named TreeDeath.
        Assert.Contains(All<ParticleSystem>(), p => p.gameObject.name == "TreeDeath(Clone)");
        screen = Play("wait 2");
        Assert.DoesNotContain("tree Cherry", screen);
        Assert.Contains("enemy Goblin(Clone): hp 20 at (0, 0, 0)", screen);
    }

    [Fact]
    public void HoldingOnAFreeSpotPlantsATree()
    {
        var screen = Play("level", "mouse 10 10");
        Assert.Contains("hologram at (10, 0, 10): can plant", screen);
        screen = Play("hold Mouse1 1.5");
        // The 20 at the start, less the 10 spent on planting, gives 10.
        Assert.Contains("Livello 1 | 10 | -10 | x1", screen);
        Assert.Contains("tree Tree(Clone): hp 40 at (10, 0, 10)", screen);
        Assert.DoesNotContain("hologram", screen);
    }

    [Fact]
    public void ClickingATreeWithItsResourceShownCollectsIt()
    {
        var screen = Play("level", "wait 5.1");
        Assert.Contains("tree Cherry: hp 100 at (0, 0, 0), resource ready", screen);
        screen = Play("mouse 0 0", "key Mouse1");
        // Collecting adds 10 to the starting 20.
        Assert.Contains("Livello 1 | 30 | +10 | x3", screen);
        Assert.Contains("sound: resource-picked-up", screen);
        Assert.DoesNotContain("resource ready", screen);
    }

    [Fact]
    public void CastingThornsDamagesAndKillsEnemiesInRange()
    {
        var screen = Play("level", "wait 5.4", "mouse 0 44", "key Mouse0");
        // The cast spent 5 of the starting 20, and the enemy it hit dropped from 20 to 10 hp.
        Assert.Contains("Livello 1 | 15 | -5 | x1", screen);
        Assert.Contains("enemy Goblin(Clone): hp 10", screen);
        Assert.Contains("icon Thorns: on, cooldown 0.98", screen);
        var hit = All<EnemyBehaviour>().Single(e => e.Hp == 10).transform.GetChild(0).GetComponent<Renderer>();
        // Reading material gives the renderer its own copy, but that copy keeps the same texture
        // object, so the texture's name gets no "(Clone)".
        Assert.Equal("goblin-hit", hit.material.mainTexture.name);
        screen = Play("wait 1", "mouse 0 36", "key Mouse0");
        Assert.Contains("sound: goblin-death", screen);
        Assert.Equal(3, Count(screen, "enemy Goblin"));
        Assert.Equal(0, All<PlayerController>()[0].actualAbilityIndex);
    }

    [Fact]
    public void ArmageddonRunsBackAlongThePathsAndKillsWhatItTouches()
    {
        var screen = Play("level", "wait 5.2", "mouse 0 0", "key Mouse1", "wait 5.1", "key Mouse1");
        Assert.Contains("icon Armageddon: on", screen);
        Assert.Contains("| 0 | -40 | x0", Play("key Space"));
        screen = Play("wait 0.5");
        Assert.Equal(2, Count(screen, "sound: goblin-death"));
        Assert.Contains(All<RootParticle>(), r => r.gameObject.name == "Root(Clone)");
        Assert.Equal(2, Count(screen, "enemy Goblin"));
        // A goblin at the cherry tree is touched by both at once and dies once; Space again at once casts
        // nothing; each runs on to its path's first point.
        Play("level", "wait 5.2", "mouse 0 0", "key Mouse1", "wait 5.1", "key Mouse1", "wait 3", "key Space", "key Space", "wait 3.7");
        // All follows creation order, so the expected positions are listed in the order the
        // ReversePathFollowing objects were made.
        Assert.Equal(new[] { "(0, 0, 70)", "(70, 0, 0)" }, All<ReversePathFollowing>().Select(r => r.transform.position.ToString()));
    }

    [Fact]
    public void TheCameraTurnsBetweenItsStopsAndZooms()
    {
        var screen = Play("level", "wait 12", "key A", "wait 2");
        Assert.Contains("camera: yaw 90, fov 60", screen);
        Assert.Equal(90, All<LifeBar>()[0].transform.rotation.eulerAngles.y, 0.5f);
        screen = Play("key D", "key D", "wait 3", "scroll 0.1", "wait 1");
        Assert.Contains("camera: yaw 270, fov 57.5", screen);
    }

    [Fact]
    public void EscapePausesAndResumesEverything()
    {
        var screen = Play("level", "wait 4.5", "key Escape");
        Assert.Contains("panels: pause, blur", screen);
        Assert.DoesNotContain("icon", screen);
        // This snapshot is taken while paused; equal lines after waiting show that no enemy moved.
        var enemies = Enemies(screen);
        screen = Play("wait 2");
        Assert.Equal(enemies, Enemies(screen));
        screen = Play("key Escape");
        Assert.Contains("panels: none", screen);
        Assert.Contains("icon Thorns", screen);
        Assert.DoesNotContain("Esc: pausa", screen);
        // After resuming, one second is enough for at least one enemy line to change.
        Assert.NotEqual(enemies, Enemies(Play("wait 1")));
        // With the HUD gone, a pause touches none of its objects and still stops the enemies.
        Object.Destroy(All<UIManager>()[0].gameObject);
        enemies = Enemies(Play("wait 0.1", "key Escape"));
        Assert.Equal(enemies, Enemies(Play("wait 1")));
    }

    [Fact]
    public void KillingEveryEnemyAfterTheLastWaveWins()
    {
        var screen = Play("level", "wait 13", "mouse 0 0", "key Mouse0", "wait 1", "key Mouse0", "mouse 0 8", "wait 1", "key Mouse0");
        Assert.Contains("panels: none", screen);
        screen = Play("wait 1", "key Mouse0", "wait 1");
        Assert.Contains("panels: blur, victory", screen);
        Assert.DoesNotContain("icon", screen);
    }

    [Fact]
    public void LosingTheCherryTreeEndsTheMatch()
    {
        var screen = Play("level", "wait 30");
        Assert.Contains("panels: blur, game over", screen);
        Assert.False(All<InputController>()[0].enabled);
    }

    [Fact]
    public void TheMenuStartsItsMusicOnceAndKeepsItAcrossScenes()
    {
        var screen = Play("menu", "click Play", "level", "menu", "level");
        // Count looks at the printed text of all five commands, so a single match means neither
        // the second menu load nor either level sounded the theme again.
        Assert.Equal(1, Count(screen, "sound: menu-theme"));
        Assert.Contains("sound: click", screen);
        Assert.Contains("sounds: menu-theme", screen);
        Assert.Single(All<AudioBackgroundKeeper>());
    }
}
