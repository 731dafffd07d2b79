// The start: runs the game's frames when asked, on commands read from standard input, one a line.
// Screen positions are in pixels of the 540 x 960 portrait screen, from its bottom-left corner.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main reads one command a line, Run turns each into input state and frames, and Show prints what
/// is visible; every command that moves time on does it through Frames.
/// </summary>
static class Program
{
    static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        // The invariant culture makes float.Parse read "0.5" and Show's formats write a dot on any
        // machine; it is set as the default for threads started later as well as for this one.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.Build();

        string line;
        // quitRequested is tested before ReadLine, so after a quit no further line is read; the
        // end of input also stops the loop.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Only a missing word (IndexOutOfRangeException) or a bad number (FormatException) is
            // caught and reported; any other exception leaves Main.
            try
            {
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"bad arguments: {line}");
            }
        }
        // The quit message and the closing "quit" line come only after a quit request, not when
        // input simply runs out.
        if (Engine.quitRequested)
        {
            Engine.SendToAll("OnApplicationQuit");
            Console.WriteLine("quit");
        }
    }

    static void Run(string[] words)
    {
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                // Seconds become whole frames, rounded to nearest with midpoints to even: if
                // frameSeconds were 0.25, "wait 1" would run 4 frames.
                Frames((int)Math.Round(float.Parse(words[1]) / Engine.frameSeconds));
                break;
            case "frames":
                Frames(int.Parse(words[1]));
                break;
            case "show":
                Show();
                break;
            case "click":
                Click(words[1]);
                break;
            case "press":
                Input.mousePosition = Position(words);
                // press sets both the held state and the just-pressed flag; release clears only
                // the held state and keeps the last position.
                Input.button = Input.buttonDown = true;
                Frames(1);
                break;
            case "move":
                Input.mousePosition = Position(words);
                Frames(1);
                break;
            case "release":
                Input.button = false;
                Frames(1);
                break;
            case "tap":
                // tap is a press then a release at the same point: two frames, with the button
                // held during the first.
                Run(new[] { "press", words[1], words[2] });
                Run(new[] { "release" });
                break;
            // Only "key escape" and "focus lost" pass their guards; other keys or arguments reach
            // the unknown-command branch.
            case "key" when words.Length == 2 && words[1] == "escape":
                Input.keysDown.Add(KeyCode.Escape);
                Frames(1);
                break;
            case "focus" when words.Length == 2 && words[1] == "lost":
                Engine.SendToAll("OnApplicationPause", true);
                Frames(1);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine($"unknown command: {string.Join(' ', words)}");
                break;
        }
    }

    /// <summary>
    /// Pixel coordinates come from words 1 and 2, with z 0; a missing word throws
    /// IndexOutOfRangeException, which Main reports.
    /// </summary>
    static Vector3 Position(string[] words) => new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);

    static void Frames(int count)
    {
        // Stops early once a quit is requested during these frames.
        for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.Frame();
    }

    static void Click(string name)
    {
        var button = Engine.components.OfType<Button>().FirstOrDefault(b => !b.isDestroyed && b.name == name);
        // The checks run in this order, so a button that is both hidden and disabled reports as
        // hidden; onClick runs only when all three pass.
        if (button == null)
            Console.WriteLine($"no button {name}");
        else if (!button.gameObject.activeInHierarchy)
            Console.WriteLine($"{name} is hidden");
        else if (!button.interactable || !button.enabled)
            Console.WriteLine($"{name} is not interactable");
        else
        {
            // A listener's exception is logged instead of escaping, so the following frame still
            // runs.
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Frames(1);
        }
    }

    /// <summary>
    /// What a player would see: the state of time and sound, then the active texts, buttons,
    /// sliders and images of the UI and the sprites in view, in the scene's order, and the
    /// sounds playing.
    /// </summary>
    static void Show()
    {
        var sb = new StringBuilder();
        sb.Append($"time {Time.realtimeSinceStartup:0.00} scale {Time.timeScale:0.##} volume {AudioListener.volume:0.##}");
        if (Time.timeScale == 0) sb.Append(" paused");
        sb.AppendLine();
        // The roots are copied first, and each is walked depth first, parents before children, in
        // sibling order.
        foreach (var go in Engine.objects.Where(o => o.transform.parent == null).ToArray()) Show(go, sb);
        var sounds = Engine.components.OfType<AudioSource>().Where(s => !s.isDestroyed && s.gameObject.activeInHierarchy && s.isPlaying).Select(s => s.clip.name).Distinct();
        sb.AppendLine($"sounds {string.Join(' ', sounds)}");
        sb.Append("--");
        Console.WriteLine(sb);
    }

    static void Show(GameObject go, StringBuilder sb)
    {
        // An inactive object is skipped with all its children, since none of them is active in the
        // hierarchy.
        if (!go.activeInHierarchy) return;
        var button = go.GetComponent<Button>();
        if (button != null)
        {
            // The first Text on the button or below it serves as its label; Texts below a button
            // are left out of the text lines.
            var label = go.GetComponentInChildren<Text>();
            sb.Append($"button {go.name}");
            if (label != null && label.text.Length > 0) sb.Append($" \"{label.text}\"");
            if (!button.interactable) sb.Append(" (disabled)");
            sb.AppendLine();
        }
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0 && !InButton(go)) sb.AppendLine($"text {go.name}: {text.text}");
        var tmp = go.GetComponent<TMP_Text>();
        if (tmp != null && tmp.text.Length > 0) sb.AppendLine($"text {go.name}: {tmp.text}");
        var slider = go.GetComponent<Slider>();
        if (slider != null) sb.AppendLine($"slider {go.name} {slider.value:0.##}/{slider.maxValue:0.##}");
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            var size = go.GetComponent<RectTransform>().sizeDelta;
            sb.Append($"image {go.name} {image.sprite.name}");
            // A zero size is left out, while the info panel prints "image uiInfoTextPanel panel
            // 480x40".
            sb.AppendLine(size.Equals(Vector2.zero) ? string.Empty : $" {size.x:0}x{size.y:0}");
        }
        var sprite = go.GetComponent<SpriteRenderer>();
        if (sprite != null && sprite.enabled && sprite.sprite != null)
        {
            var bounds = sprite.bounds;
            var cam = Camera.main;
            Vector3 min = cam.WorldToScreenPoint(bounds.min), max = cam.WorldToScreenPoint(bounds.max);
            // A sprite is listed only when its screen rectangle overlaps the screen, so one
            // spanning x -30 to 10 still counts; its transform's screen position and its pixel
            // size are printed.
            if (max.x > 0 && min.x < Screen.width && max.y > 0 && min.y < Screen.height)
            {
                Vector3 at = cam.WorldToScreenPoint(go.transform.position);
                sb.AppendLine($"sprite {go.name} {at.x:0} {at.y:0} {max.x - min.x:0}x{max.y - min.y:0}");
            }
        }
        for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, sb);
    }

    static bool InButton(GameObject go)
    {
        // Every ancestor is checked, not just the parent, so a Text two levels below a button is
        // left out too.
        for (var t = go.transform.parent; t != null; t = t.parent)
        {
            if (t.GetComponent<Button>() != null) return true;
        }
        return false;
    }
}
