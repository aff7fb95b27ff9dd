// The example host: Unity's part, in one short program. It builds the Title and Game scenes in code
// from the classes in src/, plays keys and clicks typed on standard input, runs frames on the
// stand-in in stubs/ and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    // Each tetromino: its cells about the spawn cell, the block above it first, and its rotaionPoint.
    static readonly (string name, int[] cells, float pivot)[] Shapes =
    {
        ("I", new[] { 0, 1, -1, 1, 1, 1, 2, 1 }, 0.5f),
        ("O", new[] { 0, 1, 0, 0, 1, 0, 1, 1 }, 0.5f),
        ("T", new[] { 0, 1, -1, 0, 0, 0, 1, 0 }, 0),
        ("S", new[] { 0, 1, -1, 0, 0, 0, 1, 1 }, 0),
        ("Z", new[] { 0, 1, -1, 1, 0, 0, 1, 0 }, 0),
        ("J", new[] { -1, 1, -1, 0, 0, 0, 1, 0 }, 0),
        ("L", new[] { 1, 1, -1, 0, 0, 0, 1, 0 }, 0),
    };
    /// <summary>
    /// Show labels a monster with the first of these names whose Animator bool is set, or with
    /// "monster" if none is.
    /// </summary>
    static readonly string[] Looks = { "Dog", "Bunny", "Chameleon" };

    /// <summary>
    /// Set by each builder; Show prints it and shows the board only when it is "Game".
    /// </summary>
    static string scene;
    /// <summary>
    /// Rebuilt by each scene's builder; every action captures components of the scene that made it.
    /// </summary>
    static readonly List<(string label, GameObject button, Action click)> buttons = new List<(string, GameObject, Action)>();
    /// <summary>
    /// Set only by BuildGame and read only by Show while the scene is Game.
    /// </summary>
    static Tetris_Window window;
    static Gage gage;
    static Shutter shutter;
    static Timer timer;
    static TimerText times;
    static Player_Attack player;

    public static void Main()
    {
        Start();
        Console.Write(Show());
        // Ends when the application quits or standard input runs out.
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;)
            Console.Write(Run(line));
    }

    public static void Start()
    {
        // The builders must be registered before LoadScene, which only marks the scene as pending.
        SceneManager.builders["Title"] = BuildTitle;
        SceneManager.builders["Game"] = BuildGame;
        SceneManager.LoadScene("Title");
        // The first frame builds Title at its end and the second runs its Start and Update, so the
        // first screen shows what they set, such as the window size.
        Frames(2);
    }

    // One command; returns the screen, or a line saying why nothing was done.
    public static string Run(string line)
    {
        // Runs of spaces give no empty words, so "wait  1" is still two words.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 1 && Key(word[0], out KeyCode key))
        {
            // The key is down for one frame and up for the next, so GetKeyDown and then GetKeyUp
            // each fire once.
            Input.SetKey(key, true);
            Frames(1);
            Input.SetKey(key, false);
            Frames(1);
        }
        else if (word.Length == 2 && (word[0] == "hold" || word[0] == "release") && Key(word[1], out key))
        {
            // The key keeps this state through later commands until the matching hold or release,
            // so "hold DownArrow" followed by "wait" keeps it pressed.
            Input.SetKey(key, word[0] == "hold");
            Frames(1);
        }
        else if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            Frames((int)Math.Round(seconds / Engine.frame));
        else if (word.Length == 2 && word[0] == "click")
        {
            // When no button matches, FirstOrDefault gives a default tuple with a null click,
            // which is checked next; buttons on an inactive panel do not match.
            var button = buttons.FirstOrDefault(b => b.label == word[1] && b.button.activeInHierarchy);
            if (button.click == null) return $"No button {word[1]} to click here.\n";
            button.click();
            // If the click loads a scene, the first frame builds it and the second starts its
            // objects.
            Frames(2);
        }
        else return $"Unknown command: {line}\n";
        return Show();
    }

    /// <summary>
    /// IsDefined rejects a number that parses but names no member, such as "99".
    /// </summary>
    static bool Key(string name, out KeyCode key) => Enum.TryParse(name, out key) && Enum.IsDefined(key);

    static void Frames(int count)
    {
        // Stops early if a frame quits the application.
        for (int i = 0; i < count && !Application.hasQuit; i++) Engine.Frame();
    }

    static void BuildTitle()
    {
        scene = "Title";
        buttons.Clear();
        var title = Make("Title");
        title.AddComponent<Screan>();
        var controller = title.AddComponent<SceneController>();
        Button("Start", title, () => controller.Clicked("Game"));
        Button("End", title, controller.End);
    }

    static void BuildGame()
    {
        scene = "Game";
        buttons.Clear();
        // One prefab piece per shape, in the order of Shapes.
        Make("Spawn").AddComponent<Spawn>().Tetris = Shapes.Select(Piece).ToArray();
        window = Make("Tetris_Window").AddComponent<Tetris_Window>();
        // Four preview slots, each with one child per shape.
        window.window_Image = Enumerable.Range(0, 4).Select(i => Preview(window.gameObject)).ToArray();
        gage = Make("Gage").AddComponent<Gage>();
        // The gauge starts empty.
        gage.gage = Bar(gage.gameObject, 0);

        // Built inactive, so its texts and buttons stay hidden, and cannot be clicked, until
        // something activates the panel.
        var end = Make("End panel", active: false);
        var finished = end.AddComponent<Finished>();
        times = end.AddComponent<TimerText>();
        times.timer = Make("Time", end).AddComponent<Text>();
        times.bestText = Make("Best time", end).AddComponent<Text>();
        times.Best = Make("Best", end, active: false);
        Button("Retry", end, () => finished.Clicked("Game"));
        Button("Title", end, () => finished.Clicked("Title"));
        Button("End", end, finished.Finish);
        shutter = Make("Shutter").AddComponent<Shutter>();
        // The shutter starts at 0; Show prints it only once it is above 0.
        shutter.shutter = Bar(shutter.gameObject, 0);
        shutter.Finished = end;
        timer = Make("Timer").AddComponent<Timer>();
        timer.timer_text = timer.gameObject.AddComponent<Text>();

        // Built inactive like the end panel; only its Title and End buttons live on it.
        var pause = Make("Pause panel", active: false);
        var controller = pause.AddComponent<SceneController>();
        Button("Title", pause, () => controller.Clicked("Title"));
        Button("End", pause, controller.End);

        // Bullet and Monster are templates: as prefabs they never run and are copied with
        // Instantiate; they are squares of size 1 and 2.
        var bullet = Body("Bullet", -20, 30.9f, 1, "Untagged", true);
        bullet.AddComponent<Bullet>().speed = 20;
        var monster = Body("Monster", 37, 31.25f, 2, "Monster", true);
        var controls = monster.AddComponent<Monster_Controller>();
        controls.Speed = 4;
        // The HP bar is a child of the template, so each copy gets its own bar.
        controls.HP_Image = Bar(Make("HP bar", monster), 1);
        monster.AddComponent<Animator>();
        Make("Monster_Spawn").AddComponent<Monster_Spawn>().Monster = monster;

        // The player is a live object at x -24, not a template.
        var body = Body("Player", -24, 31, 2, "Player", false);
        body.AddComponent<Animator>();
        player = body.AddComponent<Player_Attack>();
        player.bullet = bullet;
        player.Setting = pause;
        player.Finished = end;
        // Three hearts, as children of the player.
        player.HPs = Enumerable.Range(0, 3).Select(i => Make("Heart", body).AddComponent<Image>()).ToArray();
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var made = new GameObject(name);
        // A null parent leaves the object at the root.
        made.transform.parent = parent?.transform;
        made.transform.position = new Vector3(x, y, 0);
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// The button object is a child of the panel, so it is active only while the panel is.
    /// </summary>
    static void Button(string label, GameObject panel, Action click) => buttons.Add((label, Make(label, panel), click));

    static Image Bar(GameObject owner, float fill)
    {
        var image = owner.AddComponent<Image>();
        // Image clamps fill to the range 0 to 1.
        image.fillAmount = fill;
        return image;
    }

    static GameObject Body(string name, float x, float y, float size, string tag, bool prefab)
    {
        var body = Make(name, x: x, y: y);
        body.tag = tag;
        body.isPrefab = prefab;
        // The collider is a square, size by size, around the position.
        body.AddComponent<Collider2D>().size = new Vector2(size, size);
        return body;
    }

    static GameObject Piece((string name, int[] cells, float pivot) shape)
    {
        var piece = Make(shape.name);
        piece.isPrefab = true;
        piece.AddComponent<TetrisBlock>().rotaionPoint = new Vector3(shape.pivot, shape.pivot, 0);
        piece.AddComponent<Destroy_Tetris>();
        // The piece sits at the origin, so each block's position equals its offset: T gives (0,1),
        // (-1,0), (0,0), (1,0).
        for (int i = 0; i < shape.cells.Length; i += 2) Make("Block", piece, shape.cells[i], shape.cells[i + 1]);
        return piece;
    }

    static GameObject Preview(GameObject parent)
    {
        var slot = Make("window_Image", parent);
        // Show names a slot after its active children, so one active child gives one name.
        slot.AddComponent<Tetris_Window_Image>().Tetris = Shapes.Select(s => Make(s.name, slot)).ToArray();
        return slot;
    }

    public static string Show()
    {
        var screen = new StringBuilder($"== {scene} ==  window {Screen.width}x{Screen.height}\n");
        if (scene == "Game")
        {
            // Cells of the enabled piece, rounded to whole numbers, are drawn as '@'; filled grid
            // cells are drawn as '#'.
            var falling = Object.FindObjectsOfType<TetrisBlock>().Where(b => b.enabled)
                .SelectMany(b => b.transform.Cast<Transform>())
                .Select(t => (Mathf.RoundToInt(t.position.x), Mathf.RoundToInt(t.position.y))).ToList();
            var next = window.window_Image.Select(slot => string.Concat(
                slot.GetComponent<Tetris_Window_Image>().Tetris.Where(t => t.activeSelf).Select(t => t.name))).ToArray();
            screen.AppendLine($"{timer.timer_text.text}  gauge {gage.gage.fillAmount:0.00}  hearts "
                + string.Join(" ", player.HPs.Select(h => h.color.r > 0 ? "white" : "black")));
            // Rows run from top to bottom; the top four also show the preview, so row height-1
            // shows next 1, from next[0], and row height-4 shows next 4, from next[3].
            for (int y = TetrisBlock.height - 1; y >= 0; y--)
            {
                screen.Append('|');
                for (int x = 0; x < TetrisBlock.width; x++)
                    screen.Append(falling.Contains((x, y)) ? '@' : TetrisBlock.grid[x, y] != null ? '#' : '.');
                screen.AppendLine(y >= TetrisBlock.height - 4 ? $"|  next {TetrisBlock.height - y}: {next[TetrisBlock.height - 1 - y]}" : "|");
            }
            screen.AppendLine("+----------+");

            // The player, monsters and bullets are listed in order of x.
            var lane = new List<(float x, string what)>
                { (player.transform.position.x, $"player (attacks {player.GetComponent<Animator>().TriggerCount("Attack")})") };
            lane.AddRange(Object.FindObjectsOfType<Monster_Controller>().Select(m => (m.transform.position.x,
                $"{Looks.FirstOrDefault(m.GetComponent<Animator>().GetBool) ?? "monster"} HP {m.HP_Image.fillAmount:0.00}")));
            lane.AddRange(Object.FindObjectsOfType<Bullet>().Select(b => (b.transform.position.x, "bullet")));
            screen.AppendLine("lane: " + string.Join(" | ", lane.OrderBy(l => l.x).Select(l => $"{l.what} x={l.x:0.0}")));
            if (shutter.shutter.fillAmount > 0) screen.AppendLine($"shutter {shutter.shutter.fillAmount:0.00}");
            if (player.Setting.activeSelf) screen.AppendLine("pause panel");
            if (player.Finished.activeSelf)
                screen.AppendLine($"end panel:{times.timer.text}|{times.bestText.text}" + (times.Best.activeSelf ? "| Best!" : ""));
        }
        // Only buttons that can be clicked right now are listed.
        return screen.AppendLine("buttons: " + string.Concat(buttons.Where(b => b.button.activeInHierarchy).Select(b => $"[{b.label}] "))).ToString();
    }
}
