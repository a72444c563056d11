using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using Xunit;

// The tests share the stand-in world and the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainTests : IDisposable
{
    /// <summary>
    /// Both the player's and the person's takedown animations come from this one dictionary.
    /// </summary>
    const string Dictionary = "melee@unarmed@streamed_variations";
    readonly string cwd = Environment.CurrentDirectory;
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Every ped made through Make goes here so Dispose can remove it before the next test's world
    /// is built.
    /// </summary>
    readonly List<Ped> made = new List<Ped>();
    readonly Ped player;
    /// <summary>
    /// This is not readonly, because the random test swaps in a fresh person before each press.
    /// </summary>
    Ped person;

    public MainTests()
    {
        Directory.CreateDirectory(Path.Combine(dir, "scripts"));
        // Main is made with the working directory set here, and the constructor order puts the
        // directory in place before any Main is created.
        Environment.CurrentDirectory = dir;
        // The clock times asserted below assume scale 1, whatever an earlier test left behind.
        Game.TimeScale = 1f;
        player = Make(10f, 20f, 5f);
        player.Heading = 90f;
        Game.Player.Character = player;
        person = Make(10f, 23f, 5f);
    }

    public void Dispose()
    {
        made.ForEach(World.Delete);
        Environment.CurrentDirectory = cwd;
        Directory.Delete(dir, true);
    }

    Ped Make(float x, float y, float z)
    {
        Ped ped = World.CreatePed(new Vector3(x, y, z));
        made.Add(ped);
        return ped;
    }

    // Makes a Main as the host does, after writing its settings file (none when ini is null).
    Main Start(string ini)
    {
        if (ini != null)
        {
            File.WriteAllText(Path.Combine(dir, "scripts", "BitchSlap.ini"), ini);
        }
        return new Main();
    }

    // Delivers a key press and gives how long the game clock moved.
    static int Press(Main main, Keys key)
    {
        int start = Game.GameTime;
        main.PressKey(key);
        // Wait adds ms times TimeScale, rounded. For example, 1250 ms at scale 1 gives 1250, and
        // 3000 ms at 0.15 gives 450.
        return Game.GameTime - start;
    }

    void AssertTakedown(string playerAnimation, int expectedMs, int tookMs)
    {
        Assert.Equal(Dictionary, player.Task.AnimationDictionary);
        Assert.Equal(playerAnimation, player.Task.AnimationName);
        Assert.Equal(Dictionary, person.Task.AnimationDictionary);
        Assert.Equal("victim_takedown_front_slap", person.Task.AnimationName);
        // 1.35 in front of a player facing -X, 1 lower, turned to face the player.
        Assert.Equal(8.65, person.Position.X, 4);
        Assert.Equal(20.0, person.Position.Y, 4);
        Assert.Equal(4.0, person.Position.Z, 4);
        Assert.Equal(-90f, person.Heading);
        Assert.Equal(999999, person.Task.StandStillDuration);
        Assert.True(person.AlwaysKeepTask);
        // The person ends dead and released: not persistent and marked no longer needed, which the
        // example host answers by deleting and replacing it.
        Assert.False(person.IsAlive);
        Assert.False(person.IsPersistent);
        Assert.True(person.IsNoLongerNeeded);
        Assert.Equal(expectedMs, tookMs);
        // The time scale is back to 1 even after a slow-motion press.
        Assert.Equal(1f, Game.TimeScale);
    }

    void AssertUntouched(Ped ped, bool alive, int tookMs)
    {
        Assert.Null(player.Task.AnimationName);
        Assert.Null(ped.Task.AnimationName);
        Assert.Equal(0, ped.Task.StandStillDuration);
        Assert.False(ped.AlwaysKeepTask);
        // A heading still at 0 shows the person was never turned toward the player.
        Assert.Equal(0f, ped.Heading);
        Assert.Equal(alive, ped.IsAlive);
        Assert.False(ped.IsPersistent);
        Assert.False(ped.IsNoLongerNeeded);
        // Zero means no Wait ran, so slow motion never began either.
        Assert.Equal(0, tookMs);
        Assert.Equal(1f, Game.TimeScale);
    }

    [Fact]
    public void SettingsFileSetsKeyAndSlowMotionAndMissingKeysKeepDefaults()
    {
        Main main = Start("[Settings]\nIsSlowMotion=true\n\n[Controls]\nBitchSlap=K\n");

        // J, the default key, was replaced by K in the file, so it does nothing.
        AssertUntouched(person, true, Press(main, Keys.J));
        Assert.Equal(new Vector3(10f, 23f, 5f), person.Position);

        // 1700 rather than 1250 shows slow motion came from the file, while the missing Slap kept
        // the plain slap.
        AssertTakedown("plyr_takedown_front_slap", 1700, Press(main, Keys.K));
    }

    [Fact]
    public void WithoutSettingsFileTheDefaultKeyPlaysTheSlapTakedown()
    {
        // With no file, Load gives empty data and every GetValue falls back to its default.
        Main main = Start(null);

        AssertTakedown("plyr_takedown_front_slap", 1250, Press(main, Keys.J));
    }

    [Fact]
    public void SlapTwoPlaysTheBackslapTakedown()
    {
        Main main = Start("[Settings]\nSlap=2\n");

        AssertTakedown("plyr_takedown_front_backslap", 1250, Press(main, Keys.J));
    }

    [Fact]
    public void SlowMotionWaitsThreeSecondsAtAFifthOfTheSpeedBeforeTheKill()
    {
        Main main = Start("[Settings]\nSlap=2\nIsSlowMotion=true\n");

        // 3000 ms at time scale 0.15, then 1250 ms at 1.
        AssertTakedown("plyr_takedown_front_backslap", 1700, Press(main, Keys.J));
    }

    [Fact]
    public void RandomPicksBothTakedownsWhateverSlapSaysAndKeepsSlowMotion()
    {
        Main main = Start("[Settings]\nSlap=2\nIsSlowMotion=true\nIsRandom=true\n");
        var seen = new HashSet<string>();

        // The loop stops once both animations appear, trying at most 60 presses.
        for (int i = 0; i < 60 && seen.Count < 2; i++)
        {
            // The previous press killed the person, so a living one is put back in the same place.
            World.Delete(person);
            person = Make(10f, 23f, 5f);
            int took = Press(main, Keys.J);
            seen.Add(player.Task.AnimationName);
            // Whichever animation was picked is accepted, so only the shared effects and the 1700
            // ms are checked.
            AssertTakedown(player.Task.AnimationName, 1700, took);
        }

        // The sorted set makes the comparison independent of which animation came first.
        Assert.Equal(new[] { "plyr_takedown_front_backslap", "plyr_takedown_front_slap" }, new SortedSet<string>(seen));
    }

    [Theory]
    [InlineData("other key", "")]
    [InlineData("nobody near", "")]
    [InlineData("in vehicle", "")]
    [InlineData("dead", "[Settings]\nIsSlowMotion=true\n")]
    [InlineData("sprinting", "[Settings]\nIsRandom=true\n")]
    public void PressesThatDoNothing(string scene, string ini)
    {
        // An empty string still writes a file, unlike null, but one with no values.
        Main main = Start(ini);
        Ped first = person;
        Ped second = null;
        if (scene == "nobody near")
        {
            // The person is put 7.5 from the player instead of 3.
            first.Position = new Vector3(10f, 27.5f, 5f);
        }
        if (scene == "in vehicle")
        {
            first.InVehicle = true;
            // This second ped is also close to the player.
            second = Make(11f, 21f, 5f);
        }
        if (scene == "dead")
        {
            // Slow motion is on, yet the zero clock advance shows nothing waited for a dead
            // person.
            first.Kill();
        }
        if (scene == "sprinting")
        {
            player.IsSprinting = true;
        }
        Vector3 at = first.Position;

        int took = Press(main, scene == "other key" ? Keys.K : Keys.J);

        AssertUntouched(first, scene != "dead", took);
        Assert.Equal(at, first.Position);
        if (second != null)
        {
            // Only the first person found is taken, even when another one could be.
            AssertUntouched(second, true, 0);
        }
    }
}
