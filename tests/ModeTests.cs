/*
 * Plays the tutorial, training and hardcore modes through the Game driver and checks what each
 * shows. These include the step messages and progress slider, the speed setting and release delay,
 * bombs and their warnings, scoring, losing, retrying and the stored best score. Several waits
 * watch every screen they read, through a predicate with side effects, so the test can count flies
 * that came and went. Play simulates a player who chases the lowest non-toxic fly and can jump
 * over bombs. The hardcore tests use it to advance a run until a condition holds.
 */
using Xunit;

namespace Tests;

public class TutorialTests
{
    /// <summary>
    /// Messages for tutorial steps 0 and 1, used to check that the step buttons land on the right
    /// step.
    /// </summary>
    const string Step0 = "Hi! Let me show you how to play.";
    const string Step1 = "Tap the screen where you want my tongue to go.";

    [Fact]
    public void RunsItsStepsWithMessagesDemoAndExerciseAndTheStepButtons()
    {
        using var game = new Game();
        var start = game.StartMode("uiBtnTutorial");
        Assert.Equal(Step0, start.Label("uiBtnTrainingMessagePanel"));
        // The progress slider reads (step, last step): the tutorial runs from step 0 to step 11.
        Assert.Equal((0d, 11d), start.Slider("uiProgressionSlider"));
        Assert.Equal("tutorial-icon", start.Image("uiBarModeIconImage"));
        // Clicking the message panel moves on to the next message within the same step.
        game.Click("uiBtnTrainingMessagePanel");
        game.WaitForMessage("The rule is simple: the flies shall not pass!", 0.1);

        game.Click("uiBtnTrainingNextStep");
        var step1 = game.Show();
        Assert.Equal(Step1, step1.Label("uiBtnTrainingMessagePanel"));
        Assert.Equal((1d, 11d), step1.Slider("uiProgressionSlider"));
        // Going back from step 1 shows step 0's first message again; going forward returns to step
        // 1.
        game.Click("uiBtnTrainingPreviousStep");
        Assert.Equal(Step0, game.Show().Label("uiBtnTrainingMessagePanel"));
        game.Click("uiBtnTrainingNextStep");

        // Step 1 shows its text, then a demo in which the game's own finger stretches the tongue.
        // After that the tongue is gone and the player's tap is expected.
        game.Dismiss(Step1);
        game.Dismiss("Look what happens when I put my finger here.");
        var demo = game.WaitFor(s => s.Sprite("fingerTouch") != null, 0.2, "the demo finger");
        Assert.NotNull(demo.Sprite("langue"));
        var turn = game.WaitForMessage("Your turn: tap the screen to stretch my tongue.", 2);
        Assert.Null(turn.Sprite("langue"));
        // One tap at (100, 600) completes step 1 and moves the slider to step 2.
        game.Tap(100, 600);
        var step2 = game.WaitForMessage("Keep touching and my tongue follows your finger.", 2);
        Assert.Equal((2d, 11d), step2.Slider("uiProgressionSlider"));

        // Reload restarts the tutorial from step 0.
        game.Click("uiBtnReloadTraining");
        var reloaded = game.Show();
        Assert.Equal(Step0, reloaded.Label("uiBtnTrainingMessagePanel"));
        Assert.Equal((0d, 11d), reloaded.Slider("uiProgressionSlider"));

        // Twelve clicks from step 0 go one past step 11. The slider still reads (11, 11), so the
        // next button stops at the last step.
        for (int i = 0; i < 12; i++) game.Click("uiBtnTrainingNextStep");
        var last = game.Show();
        Assert.Equal("That's it, you know everything!", last.Label("uiBtnTrainingMessagePanel"));
        Assert.Equal((11d, 11d), last.Slider("uiProgressionSlider"));
        game.Click("uiBtnTrainingMessagePanel");
        game.Dismiss("Do not hesitate to practice in training mode.");
        game.WaitForMessage("You can now quit or redo the tutorial with the buttons.", 0.1);
        // After ten more seconds the closing message has not moved on or gone away.
        game.Send("wait 10");
        var kept = game.Show();
        Assert.Equal("You can now quit or redo the tutorial with the buttons.", kept.Label("uiBtnTrainingMessagePanel"));

        game.Click("uiBtnStopTraining");
        var menu = game.Show();
        Assert.Equal("New game", menu.Label("uiBtnNouvellePartie"));
        Assert.False(menu.HasButton("uiBtnTrainingMessagePanel"));
        Assert.False(menu.HasButton("uiBtnPause"));
        game.Close();
    }
}

public class TrainingTests
{
    [Fact]
    public void ReleasesFliesWarnsDropsABombChangesSpeedReloadsStopsAndNeverEnds()
    {
        using var game = new Game();
        var start = game.StartMode("uiBtnTraining");
        Assert.Equal("Speed 1", start.Text("uiTextNiveau"));
        Assert.Equal("training-icon", start.Image("uiBarModeIconImage"));
        Assert.Single(start.Flies);
        Assert.Contains("sf_mouche_01", start.Sounds);
        // The step buttons change the speed here. Starting from Speed 1, one next and one previous
        // return to 1, and four nexts reach 5.
        game.Click("uiBtnTrainingNextStep");
        Assert.Equal("Speed 2", game.Show().Text("uiTextNiveau"));
        game.Click("uiBtnTrainingPreviousStep");
        Assert.Equal("Speed 1", game.Show().Text("uiTextNiveau"));
        for (int i = 0; i < 4; i++) game.Click("uiBtnTrainingNextStep");
        Assert.Equal("Speed 5", game.Show().Text("uiTextNiveau"));

        var released = new HashSet<string>();
        // Adds the names of every fly on each screen read by the waits below, then passes the
        // wait's condition through. By the end, released holds every fly seen during those waits.
        bool Watch(Screen s, bool condition)
        {
            released.UnionWith(s.Flies.Select(f => f.Name));
            return condition;
        }
        var warning = game.WaitFor(s => Watch(s, s.Sprite("doitClignoter") != null), 20, "the bomb warning", 1);
        Assert.Equal("A bomb is approaching!", warning.Text("bulleBDTxt"));
        Assert.Contains("sf-alarmradar", warning.Sounds);
        // The warning sprite blinks: it goes off and comes back within 0.3 each way.
        game.WaitFor(s => s.Sprite("doitClignoter") == null, 0.3, "the warning blinking off", 1);
        game.WaitFor(s => s.Sprite("doitClignoter") != null, 0.3, "the warning blinking on", 1);
        // When the bomb sprite appears, the warning is gone and the bubble text changes.
        var bomb = game.WaitFor(s => Watch(s, s.Sprite("bombe(Clone)") != null), 3, "the bomb", 1);
        Assert.Equal("Bomb incoming!", bomb.Text("bulleBDTxt"));
        Assert.Null(bomb.Sprite("doitClignoter"));
        var hit = game.WaitFor(s => s.Sprite("expl") != null, 1, "the explosion", 1);
        Assert.Contains("sfb-explosion2", hit.Sounds);
        // The bubble after a hit is one of two lines, so either is accepted.
        Assert.Contains(hit.Text("bulleBDTxt"), new[] { "Oh nooo!", "Ouch, it hurts!" });
        // The explosion sprite also blinks off and on.
        game.WaitFor(s => s.Sprite("expl") == null, 0.1, "the explosion blinking off", 1);
        game.WaitFor(s => s.Sprite("expl") != null, 0.1, "the explosion blinking on", 1);

        // Keeps the game running until more than 36 distinct flies have been seen. That is past
        // the first round of 34, and there is still no lose message and still Speed 5, so training
        // does not end.
        var later = game.WaitFor(s => Watch(s, released.Count > 36), 30, "flies beyond the first round of 34", 3);
        Assert.Null(later.Text("uiTxtMessage"));
        Assert.Equal("Speed 5", later.Text("uiTextNiveau"));

        game.Click("uiBtnReloadTraining");
        var reloaded = game.Show();
        // After reload there is a single fly whose name was not seen before, so the flies are
        // created anew rather than brought back.
        Assert.Single(reloaded.Flies);
        Assert.DoesNotContain(reloaded.Flies[0].Name, released);
        Assert.StartsWith("Speed ", reloaded.Text("uiTextNiveau"));

        game.Click("uiBtnStopTraining");
        var menu = game.Show();
        Assert.Equal("New game", menu.Label("uiBtnNouvellePartie"));
        Assert.Empty(menu.Flies);
        Assert.False(menu.HasButton("uiBtnPause"));
        game.Close();
    }

    [Fact]
    public void SpeedStepStaysBetweenOneAndFiveAndSetsTheReleaseDelay()
    {
        using var game = new Game();
        game.StartMode("uiBtnTraining");
        // Previous at Speed 1 stays at Speed 1. At that speed the next fly comes about 5 s after
        // the first.
        game.Click("uiBtnTrainingPreviousStep");
        Assert.Equal("Speed 1", game.Show().Text("uiTextNiveau"));
        Assert.Equal(5, ReleaseDelay(game), 0.05);

        // Five nexts from Speed 1 stop at Speed 5, where the delay is about 1 s.
        for (int i = 0; i < 5; i++) game.Click("uiBtnTrainingNextStep");
        Assert.Equal("Speed 5", game.Show().Text("uiTextNiveau"));
        Assert.Equal(1, ReleaseDelay(game), 0.05);
        game.Close();
    }

    /// <summary>Seconds from the fly released by a step change to the next one.</summary>
    static double ReleaseDelay(Game game)
    {
        // Reads one screen holding exactly one fly, then waits for a screen with a fly of any
        // other name. The gap between the two screen times is the release delay.
        var first = game.Show();
        var name = Assert.Single(first.Flies).Name;
        var second = game.WaitFor(s => s.Flies.Any(f => f.Name != name), 6, "the second fly", 1);
        return second.Time - first.Time;
    }
}

public class HardcoreTests
{
    const string Lost = "Too many flies got away!";

    [Fact]
    public void ReleasesScoresClearsTheLevelLosesCountsUpAndRetries()
    {
        using var game = new Game();
        var start = game.StartMode("uiHardcoreModeBtn");
        Assert.Equal("Level 1", start.Text("uiTextNiveau"));
        Assert.Equal("Score 0", start.Text("uiTextHardcoreScore"));
        Assert.Equal("hardcore_icon", start.Image("uiBarModeIconImage"));
        // Hardcore's progress slider has a maximum of 51.
        Assert.Equal(51, start.Slider("uiProgressionSlider")?.Max);

        // Keeps the screen time at which each fly name was first seen, so the release times can be
        // compared.
        var released = new Dictionary<string, double>();
        var level2 = Play(game, s =>
        {
            foreach (var fly in s.Flies) released.TryAdd(fly.Name, s.Time);
            return s.Text("uiTextNiveau") == "Level 2";
        }, 80);
        // The first six releases come 0.8 s apart, within 0.05.
        var times = released.Values.Order().Take(6).ToList();
        for (int i = 1; i < times.Count; i++) Assert.Equal(0.8, times[i] - times[i - 1], 0.05);
        // Clearing level 1 leaves the score at 50.
        Assert.Equal("Score 50", level2.Text("uiTextHardcoreScore"));

        game.Click("uiBtnPause");
        // The pause screen already shows 50 as the best score.
        Assert.Equal("50", game.Show().Text("uiTextHardcoreBestScore"));
        game.Click("uiBtnReprendre");
        // Without Play, nobody catches flies, so one soon gets away and the run is lost.
        var lost = game.WaitFor(s => s.Text("uiTxtMessage") != null, 10, "a fly getting away", 1);
        Assert.Equal(Lost, lost.Text("uiTxtMessage"));
        // 50 beats the earlier best of 0, so the bubble reports a record and the victory sound
        // plays.
        Assert.Equal("New record!", lost.Text("bulleBDTxt"));
        Assert.Contains("victory", lost.Sounds);
        // The score slider starts below 50 and counts up to it, with the text behind it showing
        // 50.
        Assert.True(lost.Slider("uiScoreSlider")?.Value < 50);
        var counted = game.WaitFor(s => s.Slider("uiScoreSlider")?.Value == 50, 2, "the score counted up to 50", 1);
        Assert.Equal("50", counted.Text("uiTextHardcoreScoreBehindSlider"));

        game.Click("uiBtnPause");
        game.Click("uiBtnReprendre");
        Assert.Equal("Retry", game.Show().Label("uiBtnNextOrReload"));
        // Retry restarts at level 1 with score 0 and no message; one frame is let pass before
        // reading.
        game.Click("uiBtnNextOrReload");
        game.Frames(1);
        var retried = game.Show();
        Assert.Equal("Level 1", retried.Text("uiTextNiveau"));
        Assert.Equal("Score 0", retried.Text("uiTextHardcoreScore"));
        Assert.Null(retried.Text("uiTxtMessage"));

        bool exploded = false;
        // exploded latches to true once an explosion is seen, so the run must include a bomb hit
        // before the lose message. jump is false so the player does not dodge. Losing by bomb
        // plays a different sound and no victory sound.
        var bombed = Play(game, s => (exploded |= s.Sprite("expl") != null) && s.Text("uiTxtMessage") != null, 40, jump: false);
        Assert.Equal(Lost, bombed.Text("uiTxtMessage"));
        Assert.Contains("reveil-mecanique", bombed.Sounds);
        Assert.DoesNotContain("victory", bombed.Sounds);
        game.Close();
    }

    [Fact]
    public void LostToxicFlyDoesNotEndTheRunButALostOtherFlyDoes()
    {
        using var game = new Game();
        game.StartMode("uiHardcoreModeBtn");
        // Maps each toxic fly's name to its latest Y and the level text when it was first seen.
        var toxic = new Dictionary<string, (int Y, string Level)>();
        bool LostToxicFly(Screen s)
        {
            var level = s.Text("uiTextNiveau");
            foreach (var fly in s.Flies.Where(f => f.Toxic))
                toxic[fly.Name] = (fly.Y, toxic.TryGetValue(fly.Name, out var seen) ? seen.Level : level);
            // True when the frog is not sick (Scale 1) and a toxic fly from the current level was
            // last seen below Y 60, but is no longer on screen. Flies move to lower Y as they
            // fall, so it got away at the bottom rather than being eaten.
            return s.Scale == 1 && toxic.Any(t => t.Value.Y < 60 && t.Value.Level == level && s.Flies.All(f => f.Name != t.Key));
        }
        // Stops at whichever comes first: a toxic fly getting away, or a lose message. The null
        // check then shows that the toxic fly did not end the run.
        var afterToxic = Play(game, s => LostToxicFly(s) || s.Text("uiTxtMessage") != null, 200);
        Assert.Null(afterToxic.Text("uiTxtMessage"));
        // Plays on for one more second to make sure the loss does not arrive late.
        var stillOn = Play(game, s => s.Time > afterToxic.Time + 1 || s.Text("uiTxtMessage") != null, 2);
        Assert.Null(stillOn.Text("uiTxtMessage"));

        // Once the player stops, a normal fly gets away and the run is lost.
        var lost = game.WaitFor(s => s.Text("uiTxtMessage") != null, 10, "a fly getting away", 1);
        Assert.Equal(Lost, lost.Text("uiTxtMessage"));
        game.Close();
    }

    [Fact]
    public void BestScoreIsKeptForTheNextStart()
    {
        var prefs = Game.NewPrefs();
        using (var game = new Game(prefs))
        {
            game.StartMode("uiHardcoreModeBtn");
            // Scores 3, then lets a fly get away so the run ends with 3 as the best.
            Play(game, s => s.Text("uiTextHardcoreScore") == "Score 3", 20);
            game.WaitFor(s => s.Text("uiTxtMessage") != null, 10, "a fly getting away", 1);
            game.Close();
        }
        using (var game = new Game(prefs))
        {
            // The second game reads the same prefs file and shows 3 on the menu.
            Assert.Equal("3", game.WaitForMenu().Text("uiTextHardcoreBestScore"));
            game.Close();
        }
        File.Delete(prefs);
    }

    /// <summary>
    /// A player who keeps a finger on the lowest fly that is not toxic, lifts it when there is
    /// none and, when asked to, double taps the frog as a bomb comes, until the condition holds.
    /// </summary>
    static Screen Play(Game game, Func<Screen, bool> until, double seconds, bool jump = true)
    {
        // down tracks whether a press is held. jumped keeps the same bomb from triggering a second
        // jump.
        bool down = false, jumped = false;
        Screen screen = null;
        // Runs up to seconds × 60 rounds, each reading one screen. For example, 80 allows 4800
        // rounds.
        for (int i = 0; i < seconds * 60; i++)
        {
            screen = game.Show();
            var bomb = screen.Sprite("bombe(Clone)");
            var fly = screen.Flies.Where(f => !f.Toxic).MinBy(f => f.Y);
            // Clears jumped once the bomb sprite has gone, so the next bomb can trigger a jump
            // again.
            jumped &= bomb != null;
            // Jumps only when asked to, not already jumped for this bomb, and the bomb is below Y
            // 650. If there is no bomb, the comparison is false.
            bool jumpNow = jump && !jumped && bomb?.Y < 650;
            bool done = until(screen);
            // Lifts the finger before returning, before jumping, or when no fly is left to follow.
            if (down && (done || jumpNow || fly == null))
            {
                game.Send("release");
                down = false;
            }
            if (done) return screen;
            // The jump takes priority over chasing a fly in the same round.
            if (jumpNow)
            {
                game.DoubleTapFrog();
                jumped = true;
            }
            else if (fly != null)
            {
                // Presses on the first round and moves on later rounds, so the tongue follows the
                // fly. When there is nothing to send, one frame is let pass so game time still
                // moves.
                game.Send($"{(down ? "move" : "press")} {fly.X} {fly.Y}");
                down = true;
            }
            else if (!down) game.Frames(1);
        }
        // If the condition never held, the test fails and shows the last screen it read.
        Assert.Fail($"the player played {seconds} s without the expected end; last seen:\n{screen}");
        return null;
    }
}
