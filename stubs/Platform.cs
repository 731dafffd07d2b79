// Stand-in for the Unity engine's platform side: time, input (set by the host), the screen of a
// portrait phone, the application, the log and the player preferences kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool buttonDown;
        internal static bool button;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// In this stub only button 0 ever reads as pressed, while Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;

        public static bool GetMouseButton(int button) => button == 0 && Input.button;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            buttonDown = false;
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 540 by 960 in this stub, with the whole screen as safe area, where Unity
        /// reports the real device screen.
        /// </summary>
        public static int width => 540;
        public static int height => 960;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public enum SystemLanguage { English, French }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Taken from the LANG variable in this stub and limited to French or English, where Unity
        /// asks the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).StartsWith("fr", StringComparison.OrdinalIgnoreCase) ? SystemLanguage.French : SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine($"open url {url}");

        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.WriteLine($"error: {message}");

        public static void LogException(Exception exception) => Console.WriteLine($"exception: {exception}");
    }

    /// <summary>Kept as JSON in the file PLAYER_PREFS names, by default beside the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json");

        static Dictionary<string, string> Values =>
            values ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    /// <summary>A sign-in service: the local user is never signed in.</summary>
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; } = new SocialPlatforms.LocalPlatform();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal sealed class LocalPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;
    }
}
