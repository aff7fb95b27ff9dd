// Stand-in for the Unity engine (not Unity): physics triggers, animation, UI, saved preferences,
// screen, application and scene loading, with only the members that src/ calls and the few that
// the example host needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // A box of the given size around the object's position; overlaps call OnTriggerEnter2D.
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
    }

    // Records its parameters so the host can show the look and the attacks.
    public class Animator : Behaviour
    {
        Dictionary<string, int> values;  // made on first use: a prefab never runs, so no copy shares it
        Dictionary<string, int> Values => values ??= new Dictionary<string, int>();

        public void SetBool(string name, bool value) => Values[name] = value ? 1 : 0;
        public void SetTrigger(string name) => Values[name] = Values.GetValueOrDefault(name) + 1;
        public bool GetBool(string name) => Values.GetValueOrDefault(name) > 0;
        public int TriggerCount(string name) => Values.GetValueOrDefault(name);
    }

    // Kept in a file, PLAYERPREFS if set, so values survive a restart of the program.
    public static class PlayerPrefs
    {
        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PlayerPrefs.txt");

        static Dictionary<string, float> Read() => !File.Exists(Path) ? new Dictionary<string, float>()
            : File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

        static Dictionary<string, float> prefs;  // as last read from or written to the file

        public static float GetFloat(string key) => (prefs = Read()).GetValueOrDefault(key);

        public static void SetFloat(string key, float value)
        {
            prefs ??= Read();
            if (prefs.TryGetValue(key, out float old) && old == value) return;
            prefs[key] = value;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }
    }

    public static class Screen
    {
        public static int width, height;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static bool hasQuit;  // the host's loop ends when set
        public static void Quit() => hasQuit = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();  // registered by the host
        internal static string pending;

        // Done at the end of the frame: the scene's objects go and the named scene is built.
        public static void LoadScene(string name) => pending = name;
    }
}
