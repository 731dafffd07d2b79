/*
 * Covers the player's own input during tutorial steps and training. The tongue follows a held
 * finger, tough flies wear down by taps, holding or moving in and out, toxic flies make the frog
 * sick and speed up the scroll, a double tap makes the frog jump, pause freezes the game and
 * escape closes things. StartTutorialStep jumps into a tutorial step, and Dismiss taps each
 * message away so the step's exercise can run. Helpers read sprite positions and the background
 * scroll from successive screens.
 */
using Xunit;

namespace Tests;

public class CatchingTests
{
    [Fact]
    public void TongueFollowsTheFingerAndOneTapEatsASmallFly()
    {
        using var game = new Game();
        game.StartTutorialStep(4);
        game.Dismiss("Here comes a fly! Watch how I catch it.");
        game.Dismiss("Another fly! Your turn, catch it.");
        var fly = game.WaitFor(s => s.Flies.Count == 1, 0.2, "the player's fly").Flies[0];
        Assert.StartsWith("Mouche_001", fly.Name);

        // Picks a press point on the side away from the fly, so the first press does not catch it.
        // For example, a fly at X 100 gives x = 450.
        int x = fly.X < 270 ? 450 : 90;
        game.Send($"press {x} 300");
        // The tongue sprite sits halfway between the mouth (270, 144) and the finger. Pressing at
        // (450, 300) puts it at (360, 222).
        Assert.Equal(((270 + x) / 2, 222), Middle(game.Show()));
        game.Send($"move {540 - x} 400");
        // Moving to (540 − x, 400) shifts the middle to ((270 + 540 − x) / 2, 272). With x = 450
        // that is (180, 272).
        Assert.Equal(((270 + 540 - x) / 2, 272), Middle(game.Show()));
        game.Send("release");
        game.WaitFor(s => s.Sprite("langue") == null, 0.1, "the tongue coming back", 1);
        // A press on the frog itself stretches no tongue.
        game.Send($"press {Game.FrogX} {Game.FrogY}");
        Assert.Null(game.Show().Sprite("langue"));
        game.Send("release");

        // One tap on the small fly eats it.
        game.Tap(game.Show().Flies.Single());
        Assert.Empty(game.Show().Flies);
        game.WaitForMessage("Great! You know how to catch the little ones.", 1);
        game.Close();
    }

    /// <summary>Where the tongue's middle is, halfway from the mouth (270, 144) to its tip.</summary>
    static (int, int) Middle(Screen screen) => (screen.Sprite("langue").X, screen.Sprite("langue").Y);

    [Fact]
    public void TapsHoldAndInAndOutEachWearAToughFlyDownByItsResistance()
    {
        using var game = new Game();
        game.StartTutorialStep(8);

        // Each of the three ways starts from a fresh tough fly, which has resistance 5.
        var fly = ToughFly(game);
        int taps = 0;
        // Taps the fly ten frames apart until it is gone; the 20 cap stops a fly that is never
        // eaten. Five taps are needed.
        for (; fly != null && taps < 20; taps++)
        {
            game.Tap(fly);
            game.Frames(10);
            fly = game.Show().Flies.SingleOrDefault();
        }
        Assert.Equal(5, taps);

        // Goes back to step 8 for a new tough fly.
        fly = ToughFly(game, again: true);
        game.Send($"press {fly.X} {fly.Y}");
        // Counts the press as the first frame. Each further round moves the finger onto the fly;
        // 58 to 64 rounds of holding eat it.
        int held = 1;
        for (; (fly = game.Show().Flies.SingleOrDefault()) != null && held < 120; held++) game.Send($"move {fly.X} {fly.Y}");
        game.Send("release");
        Assert.InRange(held, 58, 64);

        // Third way: the finger leaves the fly 120 pixels toward the middle and comes back, and
        // each return counts as one entry.
        fly = ToughFly(game, again: true);
        game.Send($"press {fly.X} {fly.Y}");
        int entries = 1;
        for (; (fly = game.Show().Flies.SingleOrDefault()) != null && entries < 20; entries++)
        {
            game.Send($"move {fly.X + (fly.X < 270 ? 120 : -120)} {fly.Y}");
            fly = game.Show().Flies.Single();
            game.Send($"move {fly.X} {fly.Y}");
        }
        game.Send("release");
        // Five entries eat the fly, one per point of resistance.
        Assert.Equal(5, entries);
        game.Close();
    }

    /// <summary>The tough fly of tutorial step 8 (Mouche_005, resistance 5), once its message is tapped away.</summary>
    static Sprite ToughFly(Game game, bool again = false)
    {
        // After a tough fly is eaten, the game moves on to step 9's toxic message. Previous goes
        // back to step 8 for another tough fly.
        if (again)
        {
            game.WaitForMessage("Beware, this fly is toxic!", 1);
            game.Click("uiBtnTrainingPreviousStep");
        }
        game.Dismiss("Your turn: catch this tough fly.");
        var fly = game.WaitFor(s => s.Flies.Count == 1, 0.2, "the tough fly").Flies[0];
        Assert.StartsWith("Mouche_005", fly.Name);
        return fly;
    }

    [Fact]
    public void AToxicFlyMakesTheFrogSickAndTimeRunsFasterForFiveSeconds()
    {
        using var game = new Game();
        // Step 9 brings the toxic fly.
        game.StartTutorialStep(9);
        game.Dismiss("Beware, this fly is toxic!");
        game.Dismiss("In a game, better let toxic flies pass.");
        game.Dismiss("Your turn: catch this one once, to see what it does.");
        var fly = game.WaitFor(s => s.Flies.Count == 1, 0.2, "the toxic fly").Flies[0];
        Assert.StartsWith("Mouche_004", fly.Name);
        // Scale 1 means the frog is well; being sick sets it to 1.5.
        Assert.Equal(1, game.Show().Scale);

        game.Send($"press {fly.X} {fly.Y}");
        Screen sick;
        // Holds the finger on the toxic fly until it is eaten, capped at 120 rounds.
        for (int i = 0; (sick = game.Show()).Flies.Count > 0 && i < 120; i++) game.Send($"move {sick.Flies[0].X} {sick.Flies[0].Y}");
        game.Send("release");
        Assert.Equal(1.5, sick.Scale);
        // While the frog is sick, the background moves 140 to 150 pixels a second, against 90 to
        // 100 once it is well.
        Assert.InRange(Scroll(game), 140, 150);

        var well = game.WaitFor(s => s.Scale == 1, 6, "the frog getting well", 1);
        // The sickness lasts 5 s, within 0.05.
        Assert.Equal(5, well.Time - sick.Time, 0.05);
        Assert.InRange(Scroll(game), 90, 100);
        game.WaitForMessage("See? A toxic fly makes me sick and speeds up the game for a while.", 3);
        game.Close();
    }

    /// <summary>Pixels the background scrolls down in one second of real time.</summary>
    static int Scroll(Game game)
    {
        // Compares the two tiles' Y before and after one second. It keeps only tiles present both
        // times that moved down by less than 500 pixels, which drops a tile that wrapped back to
        // the top, and returns the larger move.
        var before = game.Show();
        game.Send("wait 1");
        var after = game.Show();
        return new[] { "fond1", "fond2" }
            .Where(tile => before.Sprite(tile) != null && after.Sprite(tile) != null)
            .Select(tile => before.Sprite(tile).Y - after.Sprite(tile).Y)
            .Where(down => down > 0 && down < 500)
            .Max();
    }
}

public class JumpTests
{
    [Fact]
    public void DoubleTapOnTheFrogMakesItJumpAndLand()
    {
        using var game = new Game();
        var start = game.StartMode("uiBtnTraining");
        // detecteur is 123 in size while the frog is on the ground and grows during a jump.
        Assert.Equal(123, start.Sprite("detecteur").Size);

        // Two single taps 40 frames apart are not a double tap, so the size never changes.
        for (int tap = 0; tap < 2; tap++)
        {
            game.Tap(Game.FrogX, Game.FrogY);
            for (int frame = 0; frame < 40; frame++)
            {
                Assert.Equal(123, game.Show().Sprite("detecteur").Size);
                game.Frames(1);
            }
        }

        game.DoubleTapFrog();
        var up = game.WaitFor(s => s.Sprite("detecteur").Size > 123, 0.1, "the jump", 1);
        // The size peaks at 240 or more, and the frog lands 0.5 to 1 s after leaving the ground.
        game.WaitFor(s => s.Sprite("detecteur").Size >= 240, 0.3, "the top of the jump", 1);
        var down = game.WaitFor(s => s.Sprite("detecteur").Size == 123, 1, "the landing", 1);
        Assert.InRange(down.Time - up.Time, 0.5, 1);

        // A double tap on the way down starts a whole new jump.
        game.DoubleTapFrog();
        // The second double tap comes 0.55 s into the jump, on its way down. The landing is then
        // timed from that tap.
        game.Send("wait 0.55");
        game.DoubleTapFrog();
        var again = game.Show();
        down = game.WaitFor(s => s.Sprite("detecteur").Size == 123, 1, "the second landing", 1);
        Assert.InRange(down.Time - again.Time, 0.5, 1);
        // Taps on the frog never stretched the tongue.
        Assert.DoesNotContain(game.Log, l => l.StartsWith("sprite langue"));
        game.Close();
    }

    [Fact]
    public void BombHitsTheFrogThatStaysButNotTheFrogJumpingOverIt()
    {
        using var game = new Game();
        game.StartTutorialStep(10);
        game.Dismiss("Your turn: double tap on me to jump.", 60);
        game.WaitFor(s => s.Sprite("bombe(Clone)") != null, 3, "the bomb", 1);
        var hit = game.WaitFor(s => s.Sprite("expl") != null, 1, "the explosion", 1);
        Assert.Contains("sfb-explosion2", hit.Sounds);
        // The first bomb hits while the frog is on the ground.
        Assert.Equal(123, hit.Sprite("detecteur").Size);

        game.Dismiss("Try again: double tap quickly on me.");
        game.WaitFor(s => s.Sprite("bombe(Clone)")?.Y < 600, 3, "the next bomb halfway down", 1);
        // Remembers the log length so that only lines after the jump are checked for an explosion.
        int jumpedAt = game.Log.Count;
        game.DoubleTapFrog();
        var dodged = game.WaitFor(s => s.Text("bulleBDTxt") == "Nice dodge!", 1, "the dodge", 1);
        Assert.Contains("sf-crowd8", dodged.Sounds);
        Assert.True(dodged.Sprite("detecteur").Size > 123);
        game.WaitForMessage("Nice dodge!", 3);
        // The jump dodged the bomb, so no explosion sprite was logged after it.
        Assert.DoesNotContain(game.Log.Skip(jumpedAt), l => l.StartsWith("sprite expl"));
        game.Close();
    }
}

public class PauseTests
{
    [Fact]
    public void PauseFreezesTheGameResumeGoesOnAndLosingFocusPauses()
    {
        using var game = new Game();
        game.StartMode("uiBtnTraining");
        // Lets a fly move for half a second before pausing.
        game.Send("wait 0.5");
        game.Click("uiBtnPause");
        var paused = game.Show();
        Assert.True(paused.Paused);
        Assert.Equal("Resume", paused.Label("uiBtnReprendre"));
        Assert.Equal("training-icon", paused.Image("uiBtnReprendreIcone"));
        Assert.False(paused.HasButton("uiBtnPause"));
        var fly = Assert.Single(paused.Flies);

        // Two seconds while paused change neither the fly nor the background tile.
        game.Send("wait 2");
        var still = game.Show();
        Assert.Equal(paused.Flies, still.Flies);
        Assert.Equal(paused.Sprite("fond1"), still.Sprite("fond1"));

        game.Click("uiBtnReprendre");
        game.Send("wait 0.5");
        var resumed = game.Show();
        Assert.False(resumed.Paused);
        Assert.True(resumed.HasButton("uiBtnPause"));
        // After resuming, the same fly has a lower Y, so it moved on.
        Assert.True(resumed.Flies.Single(f => f.Name == fly.Name).Y < fly.Y);

        // Losing focus pauses the game just as the pause button does.
        game.Send("focus lost");
        var unfocused = game.Show();
        Assert.True(unfocused.Paused);
        Assert.True(unfocused.HasButton("uiBtnReprendre"));
        game.Click("uiBtnReprendre");
        Assert.False(game.Show().Paused);
        game.Close();
    }

    [Fact]
    public void EscapeClosesPanelsInTheCodesOrderThenResumesThenQuits()
    {
        using var game = new Game();
        game.StartMode("uiBtnTraining");
        game.Click("uiBtnPause");
        // Opens four panels while paused.
        foreach (var opener in new[] { "uiBtnSpendStarsPanel", "uiBtnCurrentWorldTour", "uiBtnNouvellePartie", "uiBtnInfo" }) game.Click(opener);
        string[] closers = ["uiBtnCloseInfoPanel", "uiBtnCloseGameModesPanel", "uiBtnCloseSelectLevelPanel", "uiBtnCloseSpendStarsPanel"];
        // Runs one round more than there are closers. Each round checks that the closers still
        // showing are exactly the tail closers[i..], then presses escape. So the panels close in
        // the listed order, and the last round's escape resumes the game.
        for (int i = 0; i <= closers.Length; i++)
        {
            var screen = game.Show();
            Assert.Equal(closers[i..], closers.Where(screen.HasButton));
            Assert.True(screen.Paused);
            game.Send("key escape");
        }
        var resumed = game.Show();
        Assert.False(resumed.Paused);
        Assert.True(resumed.HasButton("uiBtnPause"));
        // With no panel open and the game running, escape quits.
        game.Send("key escape");
        Assert.Equal(["quit"], game.Close());
    }
}
