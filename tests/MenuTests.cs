/*
 * Drives the game through a Game object, which reads the screen as a Screen and sends input such
 * as clicks. The tests cover startup, the menu and its panels, the spend-stars and world-tour
 * lists and the moving scenery. Each test starts its own game and closes it at the end. Two games
 * can share a prefs file made by Game.NewPrefs. This checks that a sound choice made in the first
 * game is still set in the second; the test deletes the file afterwards.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Tests;

public class StartTests
{
    [Fact]
    public void LoadsThenShowsTheEnglishMenuAndSaysItIsHungry()
    {
        using var game = new Game();
        // Waits until the loading slider shows a value above 10, before the menu appears.
        game.WaitFor(s => s.Slider("loadingSlider")?.Value > 10, 1, "the loading bar filling", 1);

        var menu = game.WaitForMenu();
        Assert.Equal("New game", menu.Label("uiBtnNouvellePartie"));
        Assert.Equal("Quit", menu.Label("uiBtnQuitter"));
        Assert.Equal("soundon", menu.Image("soundIcon"));
        Assert.Equal("0", menu.Text("uiTextHardcoreBestScore"));
        // On first start the menu has none of these three buttons. The pause and resume buttons
        // only show up once a mode is running.
        Assert.False(menu.HasButton("uiBtnPlayGames"));
        Assert.False(menu.HasButton("uiBtnReprendre"));
        Assert.False(menu.HasButton("uiBtnPause"));
        game.WaitFor(s => s.Text("bulleBDTxt") == "I am hungry!", 1, "the hungry bubble");
        game.Close();
    }

    [Fact]
    public void FrenchSystemLanguageGivesFrenchTexts()
    {
        // The lang argument sets the system language the game starts with. A French setting makes
        // every label checked below French.
        using var game = new Game(lang: "fr_FR.UTF-8");
        var menu = game.WaitForMenu();
        Assert.Equal("Nouvelle partie", menu.Label("uiBtnNouvellePartie"));
        Assert.Equal("Quitter", menu.Label("uiBtnQuitter"));
        game.WaitFor(s => s.Text("bulleBDTxt") == "J'ai faim !", 1, "the French hungry bubble");

        game.Click("uiBtnNouvellePartie");
        var modes = game.Show();
        Assert.Equal("Entraînement", modes.Label("uiBtnTraining"));
        Assert.Equal("Tutoriel", modes.Label("uiBtnTutorial"));

        // Entering training from the modes panel shows the French speed text, so the language
        // choice carries into the game HUD.
        game.Click("uiBtnTraining");
        Assert.Equal("Vitesse 1", game.Show().Text("uiTextNiveau"));
        game.Close();
    }

    [Fact]
    public void KeyMissingFromTheLanguageFileShowsNotFound()
    {
        // Builds a throwaway host folder so that the game's language file can be edited without
        // touching the build output.
        var dir = Directory.CreateTempSubdirectory("frog-host-").FullName;
        try
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory))
            {
                var name = Path.GetFileName(file);
                // Copies only the host and engine assemblies, picked by file-name prefix, next to
                // the edited assets.
                if (name.StartsWith("Host") || name.StartsWith("Assembly-CSharp") || name.StartsWith("UnityEngine"))
                    File.Copy(file, Path.Combine(dir, name));
            }
            CopyFolder(Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Path.Combine(dir, "StreamingAssets"));
            var en = Path.Combine(dir, "StreamingAssets", "languagesbundle", "en.json");
            var json = JsonNode.Parse(File.ReadAllText(en));
            var items = json["items"].AsArray();
            // Removes the one item with this key; Single throws if the key is absent or appears
            // twice. The game must then fall back to the not-found text.
            items.Remove(items.Single(i => (string)i["key"] == "BULLE_BD_I_AM_HUNGRY"));
            File.WriteAllText(en, json.ToJsonString());

            // hostDir makes the game run from the temporary copy. Because game is declared inside
            // the try block, it is disposed before the finally block deletes the folder.
            using var game = new Game(hostDir: dir);
            Assert.Equal("New game", game.WaitForMenu().Label("uiBtnNouvellePartie"));
            game.WaitFor(s => s.Text("bulleBDTxt") == "Localized text not found", 1, "the not-found text in the bubble");
            game.Close();
        }
        finally
        {
            // Deletes recursively, including the copied assemblies and assets.
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Copies a folder tree by recursion: first the files at this level, then each subfolder into a
    /// folder of the same name under to.
    /// </summary>
    static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (var sub in Directory.GetDirectories(from)) CopyFolder(sub, Path.Combine(to, Path.GetFileName(sub)));
    }
}

public class MenuTests
{
    [Fact]
    public void OpensPanelsAndAddressesKeepsTheSoundChoiceAndQuits()
    {
        // The same prefs file is handed to both games below, so the muted state written by the
        // first is read back by the second.
        string prefs = Game.NewPrefs();
        using (var game = new Game(prefs))
        {
            game.WaitForMenu();
            game.Click("uiBtnNouvellePartie");
            var modes = game.Show();
            Assert.Equal("Hardcore", modes.Label("uiHardcoreModeBtn"));
            Assert.Equal("Training", modes.Label("uiBtnTraining"));
            Assert.Equal("Tutorial", modes.Label("uiBtnTutorial"));
            game.Click("uiBtnCloseGameModesPanel");
            Assert.False(game.Show().HasButton("uiHardcoreModeBtn"));

            game.Click("uiBtnInfo");
            Assert.StartsWith("This is a demo.", game.Show().Text("uiTxtInfo"));
            game.Click("uiBtnReadManual");
            game.Click("uiBtnCloseInfoPanel");
            Assert.Null(game.Show().Text("uiTxtInfo"));
            game.Click("uiBtnPelmeNix");
            game.Click("uiBtnMenuBuyFullVersion");
            game.Show();
            // The three buttons clicked above (read manual, uiBtnPelmeNix, buy full version) each
            // log one open-url line, in click order. So index 0 is the manual and index 2 is the
            // store link.
            var urls = game.Log.Where(l => l.StartsWith("open url ")).ToList();
            Assert.Equal(3, urls.Count);
            Assert.Contains("manual", urls[0]);
            Assert.Contains("play.google.com", urls[2]);

            game.Click("uiBtnSound");
            var muted = game.Show();
            Assert.Equal("soundoff", muted.Image("soundIcon"));
            // Volume is the game's audio volume as text. Muting sets it to 0, and unmuting in the
            // second game sets it back to 1.
            Assert.Equal("0", muted.Volume);
            game.Close();
        }
        using (var game = new Game(prefs))
        {
            var menu = game.WaitForMenu();
            Assert.Equal("soundoff", menu.Image("soundIcon"));
            Assert.Equal("0", menu.Volume);
            game.Click("uiBtnSound");
            var sound = game.Show();
            Assert.Equal("soundon", sound.Image("soundIcon"));
            Assert.Equal("1", sound.Volume);

            game.Click("uiBtnQuitter");
            // Close returns the lines the host reports on exit; after the quit button the only one
            // is quit.
            Assert.Equal(["quit"], game.Close());
        }
        File.Delete(prefs);
    }
}

public class SpendStarsTests
{
    [Fact]
    public void ListsLockedAccessoriesAndLevelsWithTheirCosts()
    {
        using var game = new Game();
        game.WaitForMenu();
        game.Click("uiBtnSpendStarsPanel");
        // Waits until the panel has at least one accessory image line, since the rows appear a
        // little after the click.
        var panel = game.WaitFor(s => s.Has("image uiBuyAccessory-"), 0.2, "the accessory rows");

        var accessories = new Dictionary<string, string>
        {
            ["golden_frog"] = "400", ["rainbow_cloud"] = "250", ["round_glasses"] = "50", ["red_cap"] = "75",
            ["heart_tattoo"] = "100", ["butterfly_wings"] = "350", ["boxing_gloves"] = "150", ["striped_shorts"] = "120",
        };
        // For each accessory: an image row, a price label, a disabled buy button and a locked
        // padlock image.
        foreach (var (key, cost) in accessories)
        {
            Assert.True(panel.Has($"image uiBuyAccessory-{key} "), key);
            Assert.Equal(cost, panel.Label($"uiBtnBuyAccessory-{key}"));
            Assert.True(panel.Disabled($"uiBtnBuyAccessory-{key}"), key);
            Assert.Equal("lock-locked", panel.Image($"uiImgAccessoryLockedUnlocked-{key}"));
        }
        // Checks that no buy button exists beyond the eight listed.
        Assert.Equal(accessories.Count, panel.Lines.Count(l => l.StartsWith("button uiBtnBuyAccessory-")));

        // Level prices start at 100 for Level02 and go up 50 per level, so Level08 costs 100 + 6 ×
        // 50 = 400. The format {level:00} gives names such as Level02.
        for (int level = 2, cost = 100; level <= 8; level++, cost += 50)
        {
            var name = $"Level{level:00}";
            Assert.Equal(cost.ToString(), panel.Label($"uiBtnBuyLevel-{name}"));
            Assert.True(panel.Disabled($"uiBtnBuyLevel-{name}"), name);
            Assert.Equal("lock-locked", panel.Image($"uiImgLevelLockedUnlocked-{name}"));
        }
        Assert.Equal(7, panel.Lines.Count(l => l.StartsWith("button uiBtnBuyLevel-")));

        game.Click("uiBtnBuyAccessory-red_cap");
        game.Click("uiBtnSpendStarsBuyFullVersion");
        game.Click("uiBtnCloseSpendStarsPanel");
        Assert.False(game.Show().HasButton("uiBtnBuyLevel-Level02"));
        // Clicking a disabled button does not act; the host logs that it is not interactable.
        Assert.Contains("uiBtnBuyAccessory-red_cap is not interactable", game.Log);
        Assert.Contains(game.Log, l => l.StartsWith("open url ") && l.Contains("play.google.com"));
        game.Close();
    }
}

public class WorldTourTests
{
    [Fact]
    public void ShowsTheLockedLevelsWithTheirCosts()
    {
        using var game = new Game();
        game.WaitForMenu();
        game.Click("uiBtnCurrentWorldTour");
        var panel = game.Show();
        // Level 1 is listed at 0 and levels 2 to 8 at 100 to 400, yet every select button is
        // disabled.
        string[] costs = ["0", "100", "150", "200", "250", "300", "350", "400"];
        for (int level = 1; level <= 8; level++)
        {
            Assert.Equal(costs[level - 1], panel.Label($"uiBtnSelectLevel{level:00}"));
            Assert.True(panel.Disabled($"uiBtnSelectLevel{level:00}"));
        }

        game.Click("uiBtnSelectLevel01");
        game.Click("uiBtnSelectLevelBuyFullVersion");
        game.Click("uiBtnCloseSelectLevelPanel");
        Assert.False(game.Show().HasButton("uiBtnSelectLevel01"));
        Assert.Contains("uiBtnSelectLevel01 is not interactable", game.Log);
        Assert.Contains(game.Log, l => l.StartsWith("open url ") && l.Contains("play.google.com"));
        game.Close();
    }
}

public class SceneryTests
{
    [Fact]
    public void BackgroundScrollsAndWrapsBubbleComesAndGoesInfoTextPanelHasTwoSizes()
    {
        using var game = new Game();
        // Measures the bubble's timing. It is shown for about 2 s, then hidden for about 1 s, and
        // then the second line appears.
        var start = game.WaitFor(s => s.Text("bulleBDTxt") == "I am hungry!", 2, "the first bubble", 1);
        var gone = game.WaitFor(s => s.Text("bulleBDTxt") == null, 3, "the first bubble going", 1);
        Assert.InRange(gone.Time - start.Time, 1.95, 2.05);
        var next = game.WaitFor(s => s.Text("bulleBDTxt") == "I wanna eat almost all the flies!", 2, "the second bubble", 1);
        Assert.InRange(next.Time - gone.Time, 0.95, 1.05);

        var before = game.Show();
        game.Send("wait 1");
        var after = game.Show();
        foreach (var tile in new[] { "fond1", "fond2" })
            Assert.InRange(before.Sprite(tile).Y - after.Sprite(tile).Y, 90, 102);
        Assert.True(after.Sprite("fond1").Y < after.Sprite("fond2").Y);
        // The tiles scroll downwards until the lower one jumps back above the other. When they are
        // about to swap, the two tiles are 1080 pixels apart, give or take 2.
        var wrapped = game.WaitFor(s => s.Sprite("fond1")?.Y > s.Sprite("fond2")?.Y, 15, "the lower tile going back on top", 6);
        Assert.Equal(1080, Math.Abs(wrapped.Sprite("fond1").Y - wrapped.Sprite("fond2").Y), 2.0);

        game.Click("uiBtnInfo");
        // The info text panel starts collapsed at 480x40.
        Assert.Equal("image uiInfoTextPanel panel 480x40", game.Show().Lines.Single(l => l.StartsWith("image uiInfoTextPanel ")));
        game.Click("uiBtnInfoSize");
        game.Frames(1);
        var large = game.Show();
        Assert.Equal("caret-top", large.Image("caret"));
        // Takes the text after the last x in the line as the panel height. For example, 480x300
        // gives 300.
        var height = int.Parse(large.Lines.Single(l => l.StartsWith("image uiInfoTextPanel ")).Split('x')[^1]);
        Assert.True(height > 40, $"expanded height {height}");
        game.Click("uiBtnInfoSize");
        var small = game.Show();
        Assert.Equal("caret-bottom", small.Image("caret"));
        // A second click on the size button restores the 40-pixel height and flips the caret back.
        Assert.Equal("image uiInfoTextPanel panel 480x40", small.Lines.Single(l => l.StartsWith("image uiInfoTextPanel ")));
        game.Close();
    }
}
