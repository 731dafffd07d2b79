/*
 * Runs the game host as a player would, for xUnit tests: each Game starts Host.dll under dotnet
 * with PLAYER_PREFS and LANG set, then writes text commands to its standard input. A background
 * thread queues every output line, and Next takes them one at a time with a 60-second limit,
 * copying each into Log. Show sends "show" and collects the lines up to "--" into a Screen, which
 * reads the header, buttons, texts, images, sprites and sliders from them. WaitFor alternates Show
 * and frame steps until a condition holds. Close ends a run and checks that no line began with
 * "exception:"; Dispose then kills a host still running and deletes a prefs file the Game made
 * itself.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Xunit;

namespace Tests;

/// <summary>The host run as a player runs it: commands on its standard input, its output read back.</summary>
sealed class Game : IDisposable
{
    public const int FrogX = 270, FrogY = 144;

    readonly Process process;
    readonly BlockingCollection<string> output = new();
    /// <summary>
    /// True only when the constructor chose the prefs path, so Dispose deletes that file but leaves
    /// a path passed in, which another Game may go on to use.
    /// </summary>
    readonly bool ownsPrefs;

    public readonly List<string> Log = new();
    public readonly string Prefs;

    public Game(string prefs = null, string lang = "en_US.UTF-8", string hostDir = null)
    {
        ownsPrefs = prefs == null;
        Prefs = prefs ?? NewPrefs();
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(Path.Combine(hostDir ?? AppContext.BaseDirectory, "Host.dll"));
        info.Environment["PLAYER_PREFS"] = Prefs;
        info.Environment["LANG"] = lang;
        process = Process.Start(info);
        // Reading on its own thread keeps the host from stalling on a full output pipe, and
        // CompleteAdding at end of stream lets Next tell a host that has ended from one that is
        // slow.
        new Thread(() =>
        {
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null) output.Add(line);
            output.CompleteAdding();
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The "N" format gives 32 hex digits with no dashes, so each Game gets its own file in the
    /// temp folder.
    /// </summary>
    public static string NewPrefs() => Path.Combine(Path.GetTempPath(), $"frog-prefs-{Guid.NewGuid():N}.json");

    public void Send(string command) => process.StandardInput.WriteLine(command);

    public void Frames(int count) => Send($"frames {count}");

    public void Click(string button) => Send($"click {button}");

    public void Tap(int x, int y) => Send($"tap {x} {y}");

    public void Tap(Sprite sprite) => Tap(sprite.X, sprite.Y);

    public void DoubleTapFrog()
    {
        Tap(FrogX, FrogY);
        Tap(FrogX, FrogY);
    }

    public Screen Show()
    {
        Send("show");
        var lines = new List<string>();
        for (var line = Next(); line != "--"; line = Next())
        {
            Assert.True(line != null, "the host ended during show");
            // Lines printed before the header, such as log lines from earlier commands, are
            // dropped here so that the header is Lines[0], where Screen reads it; they still reach
            // Log through Next.
            if (line.StartsWith("time ")) lines.Clear();
            lines.Add(line);
        }
        return new Screen(lines);
    }

    /// <summary>Shows every few frames until the condition holds; fails past the given game seconds.</summary>
    public Screen WaitFor(Func<Screen, bool> condition, double seconds, string what, int frames = 2)
    {
        Screen screen = null;
        // Counts 60 frames to a game second: with 5 seconds and 2 frames a step, i runs from 0 to
        // 150, so the screen is checked after 0, 2, …, 300 frames.
        for (int i = 0; i <= seconds * 60 / frames; i++)
        {
            screen = Show();
            if (condition(screen)) return screen;
            Frames(frames);
        }
        // Assert.Fail throws, so the return after it is never reached; the message adds every
        // exception line seen so far.
        Assert.Fail($"not within {seconds} s: {what}; last seen:\n{screen}\n{string.Join('\n', Log.Where(l => l.StartsWith("exception:")))}");
        return null;
    }

    /// <summary>
    /// The menu counts as ready once the new-game button shows a label and the loading slider is
    /// gone.
    /// </summary>
    public Screen WaitForMenu() =>
        WaitFor(s => s.Label("uiBtnNouvellePartie") != null && !s.Has("slider loadingSlider"), 5, "the menu");

    public Screen StartMode(string modeButton)
    {
        WaitForMenu();
        Click("uiBtnNouvellePartie");
        Click(modeButton);
        return Show();
    }

    /// <summary>Starts the tutorial at the given step, as the step buttons do.</summary>
    public Screen StartTutorialStep(int step)
    {
        StartMode("uiBtnTutorial");
        // Step 0 stays on the first step; each click moves one step on.
        for (int i = 0; i < step; i++) Click("uiBtnTrainingNextStep");
        return Show();
    }

    public Screen WaitForMessage(string text, double seconds = 30) =>
        WaitFor(s => s.Label("uiBtnTrainingMessagePanel") == text, seconds, $"the message \"{text}\"");

    /// <summary>Waits for a tutorial message and taps it away.</summary>
    public void Dismiss(string text, double seconds = 30)
    {
        // The click is sent only once the panel's button no longer shows as disabled.
        WaitFor(s => s.Label("uiBtnTrainingMessagePanel") == text && !s.Disabled("uiBtnTrainingMessagePanel"), seconds, $"the message \"{text}\"");
        Click("uiBtnTrainingMessagePanel");
    }

    /// <summary>Ends the input, reads the rest of the output and checks that nothing threw.</summary>
    public List<string> Close()
    {
        try
        {
            // Closing flushes the input, which can throw IOException if the host has already
            // exited and closed its end of the pipe.
            process.StandardInput.Close();
        }
        catch (IOException)
        {
        }
        var rest = new List<string>();
        // Next returns null only after the reader thread has completed, so this drains everything
        // the host printed.
        for (var line = Next(); line != null; line = Next()) rest.Add(line);
        Assert.True(process.WaitForExit(60_000), "the host did not end");
        Assert.DoesNotContain(Log, l => l.StartsWith("exception:"));
        return rest;
    }

    string Next()
    {
        // TryTake fails either on timeout or once the queue is completed and empty; the assert
        // turns only the first case into a failure.
        if (output.TryTake(out var line, TimeSpan.FromSeconds(60)))
        {
            Log.Add(line);
            return line;
        }
        Assert.True(output.IsCompleted, "the host stopped answering");
        return null;
    }

    public void Dispose()
    {
        // Kill(true) also ends any child processes of the host.
        if (!process.HasExited) process.Kill(true);
        process.Dispose();
        if (ownsPrefs) File.Delete(Prefs);
    }
}

record Sprite(string Name, int X, int Y, int Size)
{
    public bool Toxic => Name.StartsWith("Mouche_004") || Name.StartsWith("Mouche_007");
}

/// <summary>One `show`: what the player sees.</summary>
sealed class Screen
{
    public readonly List<string> Lines;

    public Screen(List<string> lines) => Lines = lines;

    public override string ToString() => string.Join('\n', Lines);

    /// <summary>
    /// Time, Scale and Volume read the second, fourth and sixth words of the header;
    /// InvariantCulture makes "1.5" parse with a dot on any machine.
    /// </summary>
    string[] Header => Lines[0].Split(' ');

    public double Time => double.Parse(Header[1], CultureInfo.InvariantCulture);

    public double Scale => double.Parse(Header[3], CultureInfo.InvariantCulture);

    public string Volume => Header[5];

    public bool Paused => Lines[0].EndsWith(" paused");

    /// <summary>
    /// The last line before "--".
    /// </summary>
    public string Sounds => Lines[^1];

    public bool Has(string prefix) => Lines.Any(l => l.StartsWith(prefix));

    public string Text(string name) =>
        Lines.FirstOrDefault(l => l.StartsWith($"text {name}: "))?[$"text {name}: ".Length..];

    /// <summary>
    /// Matching the exact name, or the name followed by a space, keeps "uiBtnA" from matching a
    /// line for "uiBtnAB".
    /// </summary>
    public bool HasButton(string name) => Lines.Any(l => l == $"button {name}" || l.StartsWith($"button {name} "));

    /// <summary>The label of a visible button, or null.</summary>
    public string Label(string name)
    {
        var line = Lines.FirstOrDefault(l => l.StartsWith($"button {name} \""));
        // For `button uiBtnPlay "New game" (disabled)` this yields New game; taking the last quote
        // keeps any quotes inside the label.
        return line?[(line.IndexOf('"') + 1)..line.LastIndexOf('"')];
    }

    public bool Disabled(string name) => Lines.Any(l => l.StartsWith($"button {name} ") && l.EndsWith(" (disabled)"));

    public string Image(string name) =>
        Lines.FirstOrDefault(l => l.StartsWith($"image {name} "))?.Split(' ')[2];

    /// <summary>
    /// A line such as "sprite Mouche_004 120 300 48x48" gives the name Mouche_004, X 120, Y 300 and
    /// Size 48, the number before the x; the prefix match is how Flies gathers every fly.
    /// </summary>
    public List<Sprite> Sprites(string prefix) => Lines
        .Where(l => l.StartsWith($"sprite {prefix}"))
        .Select(l => l.Split(' '))
        .Select(w => new Sprite(w[1], int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4].Split('x')[0])))
        .ToList();

    public Sprite Sprite(string name) => Sprites(name).FirstOrDefault(s => s.Name == name);

    public List<Sprite> Flies => Sprites("Mouche_");

    public (double Value, double Max)? Slider(string name)
    {
        // "slider loadingSlider 0.5/1" gives (0.5, 1); a missing slider gives null.
        var words = Lines.FirstOrDefault(l => l.StartsWith($"slider {name} "))?.Split(' ')[2].Split('/');
        return words == null ? null : (double.Parse(words[0], CultureInfo.InvariantCulture), double.Parse(words[1], CultureInfo.InvariantCulture));
    }
}
