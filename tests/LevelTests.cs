/*
 * Tests level streaming, the hazards that blocks contain and the BlockBuild editor scene. Blocks
 * are found by the LevelContainer tag. Climb forces an altitude and, optionally, a random seed,
 * and lifts the player one unit a frame until a new block is drawn. It returns the generator's
 * debug string, which names the block and its difficulty. Hazard tests spawn a prefab near a
 * settled player through Piece and deliver trigger events with Host.Trigger. Editor tests first
 * copy the shipped Resources into the test's temp folder, so saves and recounts write only to that
 * copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level streaming, hazards and the level editor.
/// </summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// The level loader sits on the main camera. Both its prefab fields and its XML load and save
    /// methods are reached through it.
    /// </summary>
    static LevelToXML Level { get { return Camera.main.GetComponent<LevelToXML>(); } }

    static Rigidbody2D Body { get { return Player.GetComponent<Rigidbody2D>(); } }

    /// <summary>
    /// Starts a run and waits 30 frames so the player has settled before the piece is spawned at
    /// the offset from it.
    /// </summary>
    static T Piece<T>(Func<LevelToXML, GameObject> prefab, Vector3 offset) where T : Component
    {
        StartRun();
        Frames(30);
        return Spawn<T>(prefab, offset);
    }

    static GameObject[] Blocks() { return GameObject.FindGameObjectsWithTag("LevelContainer"); }

    // Raises the player a unit a frame, at the given altitude, until the next block is drawn.
    static string Climb(int altitude, int seed = -1)
    {
        // The loop ends once the last block differs from the one seen first, meaning exactly one
        // new block was drawn.
        GameObject top = Blocks().Last();
        while (Blocks().Last() == top)
        {
            // Re-seeding every frame fixes the roll on whichever frame draws the block, since that
            // frame isn't known ahead.
            if (seed >= 0)
                UnityEngine.Random.InitState(seed);
            // Rewritten each frame so the game's own altitude tracking can't replace the forced
            // value that picks the difficulty.
            Game.altitudeValue = altitude;
            Player.transform.position += Vector3.up;
            // Zeroing velocity keeps the body from flying or falling between steps, so only the
            // one-unit lifts move it.
            Body.velocity = Vector2.zero;
            Frames(1);
        }
        return LevelGenerator.debugString;
    }

    static Transform Child(GameObject block, string name)
    {
        Transform parent = block.transform;
        // Matches by prefix, so a child named with a suffix such as (Clone) still matches. Returns
        // null when none does.
        return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).FirstOrDefault(t => t.name.StartsWith(name));
    }

    // The pieces SaveToXML writes and clears, by tag.
    static int Pieces()
    {
        string[] tags = { "BoulderTrigger", "ClosingWalls", "CoinPickUp", "NormalFloor", "Hazard", "JumpPad", "WallsGroup",
            "Enemy" };
        return tags.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);
    }

    // A block file's attribute lines, such as Flip="True".
    static ISet<string> Lines(string folder, string file)
    {
        // Trimmed lines that contain = are collected into a set, so comparisons ignore
        // indentation, element-only lines and order.
        return File.ReadLines(Path.Combine(folder, file)).Select(l => l.Trim()).Where(l => l.Contains('=')).ToHashSet();
    }

    // Points the game at a copy of the shipped Resources in the test's own temp folder.
    static string CopyResources()
    {
        // dataPath is repointed under persistentDataPath first, so the game reads and writes the
        // copy, and Dispose deletes it with the rest. All files, metas included, keep their
        // relative paths.
        string from = Path.Combine(AppContext.BaseDirectory, "Resources");
        Application.dataPath = Path.Combine(Application.persistentDataPath, "data");
        string to = Path.Combine(Application.dataPath, "Resources");
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return to;
    }

    [Fact]
    public void StartingBlockThenOneBlockPerClimbKeepingThree()
    {
        StartRun();
        GameObject first = Blocks().Single();
        // A run starts with exactly one block, Block-0, which holds the starting floor.
        Assert.Equal("Block-0", first.name);
        Assert.NotNull(Child(first, "StartingFloor"));

        for (int i = 0; i < 4; i++)
        {
            // Four near-vertical slings, alternating slightly left and right, each followed by a
            // second of play.
            Sling(new Vector3(i % 2 == 0 ? 0.6f : -0.6f, -4.5f, 0f));
            Seconds(1f);
        }

        GameObject[] blocks = Blocks();
        // The first block has been destroyed. Three blocks remain, 12.9 apart, so the third sits
        // 25.8 above the first.
        Assert.False(first);
        Assert.Equal(3, blocks.Length);
        Assert.Equal(blocks[0].transform.position.y + 2 * 12.9f, blocks[2].transform.position.y, 0.01f);
        Assert.EndsWith(" - VeryEasy", LevelGenerator.debugString);
    }

    [Fact]
    public void DifficultyFollowsTheAltitudeIntervals()
    {
        StartRun();
        // 99 still gives VeryEasy while 100 gives Easy, so that bound is inclusive. The other
        // bounds are checked only at their own values.
        Assert.EndsWith(" - VeryEasy", Climb(99));
        Assert.EndsWith(" - Easy", Climb(100));
        Assert.EndsWith(" - Normal", Climb(250));
        Assert.EndsWith(" - Hard", Climb(500));
        Assert.EndsWith(" - VeryHard", Climb(1000));
    }

    [Fact]
    public void ARollUnderTwoPercentDrawsTheBonusBlockOfTheDifficulty()
    {
        StartRun();
        // Seed 35 at altitude 100 makes the roll that draws Easy's bonus block, and that block
        // holds a jump pad.
        Assert.Equal("Block-1 - Easy_Bonus", Climb(100, 35));
        Assert.NotNull(Child(Blocks().Last(), "JumpPad"));
    }

    [Fact]
    public void VeryEasyDrawsBlockOneTwiceAsOftenNeverZeroOrTheTop()
    {
        StartRun();
        // Ninety climbs at altitude 0, keeping only VeryEasy draws. Every one must be Block-1 or
        // Block-2, with ones to twos between 1.6 and 2.5 around the expected 2.
        var draws = Enumerable.Range(0, 90).Select(i => Climb(0)).Where(d => d.EndsWith(" - VeryEasy")).ToList();
        int ones = draws.Count(d => d.StartsWith("Block-1 ")), twos = draws.Count(d => d.StartsWith("Block-2 "));

        Assert.Equal(draws.Count, ones + twos);
        Assert.InRange(ones / (double)twos, 1.6, 2.5);
    }

    [Fact]
    public void PastEachMultipleOf75TheThemeChangesWithItsDivider()
    {
        StartRun();
        // The first divider must appear in the block that spans 75, so its base lies between 75
        // and 75 + 12.9.
        while (!Child(Blocks().Last(), "Divider"))
            Climb(0);
        Assert.InRange(Blocks().Last().transform.position.y, 75f, 75f + 12.9f);
        // The divider name's character at index 7 is a digit that picks the theme: 0 Forest, 1
        // Village, 2 Sky. The next block must hold a child with that theme's name.
        string theme = new[] { "Forest", "Village", "Sky" }[Child(Blocks().Last(), "Divider").name[7] - '0'];

        Climb(0);
        Assert.NotNull(Child(Blocks().Last(), theme));
    }

    [Fact]
    public void AMissingBlockFailsWhenItsTextIsRead()
    {
        Load();
        // A block number with no file surfaces as a NullReferenceException when its text is read.
        Assert.Throws<NullReferenceException>(() => Level.LoadXML("Block-9", BlockDiff.Easy, true));
    }

    [Fact]
    public void EditorSavesTheBlockToAFileClearingItAndLoadsItBackTheSame()
    {
        // Saves work on the copied Hard folder, so the shipped blocks stay unchanged.
        string hard = Path.Combine(CopyResources(), "Hard");
        Load("BlockBuild");
        Level.LoadXML("Block-2", BlockDiff.Hard);
        Assert.Equal("Block-2", Blocks().Single().name);

        // Saving clears the scene of every tagged piece and the block itself. Block-3's attribute
        // lines must include all of Block-2's.
        Level.SaveToXML("Block-3", "2", BlockDiff.Hard);
        Assert.Equal(0, Pieces() + Blocks().Length);
        Assert.Subset(Lines(hard, "Block-3.xml"), Lines(hard, "Block-2.xml"));

        // LoadXML hands back, as its first item, the value saved as the second argument ("2").
        // Loading and saving again as Block-4 must give an identical file, so a load-save round
        // trip is stable.
        Assert.Equal("2", Level.LoadXML("Block-3", BlockDiff.Hard).Item1);
        Level.SaveToXML("Block-4", "2", BlockDiff.Hard);
        Assert.Equal(File.ReadAllText(Path.Combine(hard, "Block-3.xml")), File.ReadAllText(Path.Combine(hard, "Block-4.xml")));
    }

    [Fact]
    public void SaveBlockQuantityRecountsTheBlockFolders()
    {
        string resources = CopyResources();
        // With one Hard block and its meta deleted, the recount must come from the folder
        // contents. The attribute values are compared in file order.
        File.Delete(Path.Combine(resources, "Hard", "Block-2.xml"));
        File.Delete(Path.Combine(resources, "Hard", "Block-2.xml.meta"));
        Load("BlockBuild");

        Level.SaveBlockQuantity();
        var counts = XElement.Load(Path.Combine(resources, "BlockQuantity.xml")).Attributes().Select(a => a.Value);
        Assert.Equal("3 2 2 1 2 1 1 1 1 1", string.Join(" ", counts));
    }

    [Fact]
    public void DyingInBlockBuildReloadsIt()
    {
        Load("BlockBuild");
        GameManager before = Game;
        // Putting the player one unit under the lava reloads BlockBuild: a new GameManager
        // instance and a player above the lava.
        Player.transform.position = MoveLava.Instance.transform.position + Vector3.down;
        Frames(1);
        Assert.NotSame(before, Game);
        Assert.Equal("BlockBuild", Host.ActiveScene);
        Assert.True(Player.transform.position.y > MoveLava.Instance.transform.position.y);
    }

    [Fact]
    public void HazardHitKnocksThePlayerDownAndResetsTheCombo()
    {
        // A hazard hit sets the vertical velocity to -7, clears the combo that AddCombo just built
        // and fires the GetHitted trigger.
        GameObject hazard = Piece<HazardMovement>(l => l.hazard, Vector3.right).gameObject;
        Game.AddCombo();
        Host.Trigger(Player, hazard);

        Assert.Equal(-7f, Body.velocity.y, 0.001f);
        Assert.Equal(0, Game.comboCounter);
        Assert.Contains("GetHitted", Player.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void AShieldTakesThreeHazardPassesThenBreaks()
    {
        Save(s => s.shieldQuantity = 1);
        GameObject hazard = Piece<HazardMovement>(l => l.hazard, Vector3.right).gameObject;
        // With one shield saved, activating it shows the player's child 1.
        Game.ActivateShield();
        Transform shield = Player.transform.GetChild(1);
        Assert.True(shield.gameObject.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            // The shield scale starts at 1.3 and shrinks by 0.2 per pass (1.3, 1.1, 0.9). Each
            // entry is absorbed with zero vertical velocity, and the Exit ends the pass.
            Assert.Equal(1.3f - 0.2f * i, shield.localScale.x, 0.001f);
            Host.Trigger(Player, hazard);
            Assert.Equal(0f, Body.velocity.y);
            Host.Trigger(Player, hazard, "Exit");
        }

        // After the third pass the break animation plays and the stock is 0, so the next hit
        // knocks the player down at -7 again.
        Assert.Equal("ShieldBreak", shield.GetComponent<Animator>().playedState);
        Assert.Equal(0, PlayerData.Instance.passiveQuantity[PassiveSkills.Shield]);
        Host.Trigger(Player, hazard);
        Assert.Equal(-7f, Body.velocity.y, 0.001f);
    }

    [Fact]
    public void BoulderTriggerFlashesItsLaneThenDropsABoulderOnIt()
    {
        // The lower trigger is set to the right lane and the upper keeps its prefab lane. Both
        // must vanish once entered, and Sign2 must be more than half opaque.
        var right = Piece<BoulderTriggerSide>(l => l.boulderTrigger, Vector3.up * 3f);
        right.lane = BoulderLane.Right;
        var left = Spawn<BoulderTriggerSide>(l => l.boulderTrigger, Vector3.up * 5f);
        SpriteRenderer sign = GameObject.Find("Sign2").GetComponent<SpriteRenderer>();
        Host.Trigger(Player, right.gameObject);
        Frames(10);
        Host.Trigger(Player, left.gameObject);
        Frames(1);
        Assert.False(right || left);
        Assert.True(sign.color.a > 0.5f);

        // Two triggers still give a single hazard: one boulder at x 1.6, more than 7 above the
        // sign, destroyed within three more seconds.
        Seconds(2.5f);
        GameObject boulder = GameObject.Find("Boulder(Clone)");
        Assert.Equal(1.6f, boulder.transform.position.x);
        Assert.True(boulder.transform.position.y > sign.transform.position.y + 7f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Hazard"));

        Seconds(3f);
        Assert.False(boulder);
    }

    [Fact]
    public void ClosingArmsCrushOnlyWhenBothTouchThePlayerAtOnce()
    {
        var walls = Piece<ClosingWallsController>(l => l.closingWalls, Vector3.up);
        // Child 0 is the right arm and child 1 the left. A Stay marks an arm as touching until its
        // Exit.
        GameObject right = walls.transform.GetChild(0).gameObject, left = walls.transform.GetChild(1).gameObject;
        Host.Trigger(Player, right, "Stay");
        Host.Trigger(Player, right, "Exit");
        Host.Trigger(Player, left, "Stay");
        // Touching right, then left after right's Exit, never overlaps, so nothing happens.
        Assert.Equal(0f, Body.velocity.y);

        // With left still touching, a right Stay crushes: vertical velocity -30 and the player's
        // child 0 hidden.
        Host.Trigger(Player, right, "Stay");
        Assert.Equal(-30f, Body.velocity.y, 0.001f);
        Assert.False(Player.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void HazardBouncesBetweenItsLimits()
    {
        var hazard = Piece<HazardMovement>(l => l.hazard, Vector3.up * 4f);
        hazard.speedX = 5f;
        hazard.speedY = 3f;
        // Limits of ±0.5 on both axes. Over 100 frames each axis must come near both limits,
        // overshooting by at most 0.02 on the low side.
        hazard.positiveX = hazard.positiveY = 0.5f;
        hazard.negativeX = hazard.negativeY = -0.5f;
        Vector3 start = hazard.transform.position;
        var path = new List<Vector3>();
        for (int i = 0; i < 100; i++)
        {
            Frames(1);
            path.Add(hazard.transform.position - start);
        }

        Assert.Equal(0f, start.x);
        Assert.InRange(path.Min(p => p.x), -0.52f, -0.4f);
        Assert.InRange(path.Max(p => p.x), 0.4f, 0.5f);
        Assert.InRange(path.Min(p => p.y), -0.52f, -0.4f);
        Assert.InRange(path.Max(p => p.y), 0.4f, 0.5f);

        // A slow, spinning hazard still runs along the world axes and turns back at the low limits.
        hazard.rotate = true;
        // Speeds of -0.3 for 2.5 seconds cover 0.75. Going 0.5 down to the low limit and 0.25 back
        // gives an offset near -0.25 on both axes, so rotation doesn't bend the path.
        hazard.speedX = hazard.speedY = -0.3f;
        hazard.transform.position = start;
        Seconds(2.5f);
        Vector3 offset = hazard.transform.position - start;
        Assert.InRange(offset.x, -0.3f, -0.2f);
        Assert.InRange(offset.y, -0.3f, -0.2f);
    }

    [Fact]
    public void JumpPadLaunchesAndSpinsThePlayerUntilItFalls()
    {
        var pad = Piece<JumpPadController>(l => l.jumpPad, Vector3.right);
        // Force 800 gives an upward velocity of 16 and puts the player one unit above the pad,
        // with the flag set and the spin sound playing.
        pad.force = 800f;
        AudioSource spin = Player.GetComponent<AudioSource>();
        Host.Trigger(Player, pad.gameObject);
        Assert.Equal(pad.transform.position + Vector3.up, Player.transform.position);
        Assert.Equal(16f, Body.velocity.y, 0.001f);
        Assert.True(Game.OnJumpPadJump && spin.isPlaying);
        Frames(5);
        // Five frames in, the player's z rotation reads 300 degrees.
        Assert.Equal(300f, Player.transform.rotation.eulerAngles.z, 0.01f);
        while (Body.velocity.y >= 0f)
            Frames(1);
        // One frame after the player starts falling, the flag clears, the sound stops and the
        // rotation returns to 0.
        Frames(1);
        Assert.False(Game.OnJumpPadJump || spin.isPlaying);
        Assert.Equal(0f, Player.transform.rotation.eulerAngles.z);
    }
}
