/*
 * Tests that drive the Game scene the way a user would: each constructor points PlayerPrefs at a
 * new temporary file, starts the host and clicks Start, and each test then mixes Host.Run commands
 * with single Engine.Frame calls. Helpers read the live state through FindObjectsOfType and place
 * blocks straight into the static TetrisBlock.grid. Until runs frames until a condition holds, or
 * fails the test. Because Input, Time, the object list and the grid are all static, one test's
 * leftovers stay visible to the next until a scene load clears the objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/JOBS.md, each through the Game scene as the example host builds it.
public class JobTests
{
    /// <summary>
    /// A new prefs file per test keeps a best time saved by one test out of the others; Start shows
    /// Title, and click Start loads Game.
    /// </summary>
    public JobTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Host.Start();
        Host.Run("click Start");
    }

    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// The falling piece is the only enabled TetrisBlock; SingleOrDefault throws if two were
    /// enabled at once.
    /// </summary>
    static TetrisBlock Falling() => Object.FindObjectsOfType<TetrisBlock>().SingleOrDefault(b => b.enabled);
    /// <summary>
    /// Cells are rounded and sorted, so comparisons ignore the order of the children and small
    /// float errors.
    /// </summary>
    static (int x, int y)[] Cells(Component piece) => piece.transform.Cast<Transform>()
        .Select(t => (Mathf.RoundToInt(t.position.x), Mathf.RoundToInt(t.position.y))).OrderBy(c => c).ToArray();
    static Image Gauge => Find<Gage>().gage;

    // Runs frames until the condition holds; returns how many it took.
    static int Until(Func<bool> condition, int most = 4000)
    {
        // Gives 0 without running a frame when the condition already holds.
        int frames = 0;
        for (; !condition(); frames++)
        {
            Assert.True(frames < most, "condition never met");
            Engine.Frame();
        }
        return frames;
    }

    /// <summary>
    /// Registers a bare block in the grid without any piece, to build walls and floors for a test.
    /// </summary>
    static GameObject Block(int x, int y)
    {
        var block = new GameObject("Block");
        block.transform.position = new Vector3(x, y, 0);
        TetrisBlock.grid[x, y] = block.transform;
        return block;
    }

    /// <summary>
    /// Copies the Monster_Spawn template at x on the monster lane, y 31.25.
    /// </summary>
    static Monster_Controller Monster(float x) =>
        Object.Instantiate(Find<Monster_Spawn>().Monster, new Vector2(x, 31.25f), Quaternion.identity).GetComponent<Monster_Controller>();

    /// <summary>
    /// Space stays held until the piece disables itself on locking, and is then released so the
    /// next piece is not sped up.
    /// </summary>
    static void Drop(TetrisBlock piece)
    {
        Host.Run("hold Space");
        Until(() => !piece.enabled);
        Host.Run("release Space");
    }

    [Fact]
    public void Pieces_come_from_the_queue_that_the_four_preview_slots_show()
    {
        var window = Find<Tetris_Window>();
        string[] Preview() => window.window_Image
            .Select(w => w.GetComponent<Tetris_Window_Image>().Tetris.Where(t => t.activeSelf).Single().name).ToArray();
        // Half a second is 30 frames; the queue is read before any piece has appeared.
        Host.Run("wait 0.5");
        var queue = Preview();
        Assert.InRange(Until(() => Falling() != null), 28, 30);
        var piece = Falling();
        // The piece appears at (5, 17), is the head of the queue, and the other three previews
        // move up one slot.
        Assert.Equal((5f, 17f), (piece.transform.position.x, piece.transform.position.y));
        Assert.Equal(queue[0], piece.gameObject.name);
        Assert.Equal(queue.Skip(1), Preview().Take(3));
        var next = Preview()[0];
        Drop(piece);
        Assert.Equal(next, Falling().gameObject.name);
    }

    [Fact]
    public void Arrows_move_C_turns_Down_and_Space_speed_the_fall_and_blocked_moves_are_undone()
    {
        Until(() => Falling() != null);
        var piece = Falling();
        Engine.Frame();
        var start = Cells(piece);
        Host.Run("LeftArrow");
        Assert.Equal(start.Select(c => (c.x - 1, c.y)), Cells(piece));
        Host.Run("RightArrow");
        // The world-space pivot is read before the turn, for the +90 degree check that follows: a
        // pivot of (5, 16) sends the cell (6, 16) to (5+16-16, 16-5+6) = (5, 17).
        var pivot = piece.transform.TransformPoint(piece.rotaionPoint);
        Host.Run("C");
        Assert.Equal(start.Select(c => (Mathf.RoundToInt(pivot.x + pivot.y - c.y), Mathf.RoundToInt(pivot.y - pivot.x + c.x)))
            .OrderBy(c => c), Cells(piece));
        float y = piece.transform.position.y;
        Host.Run("hold DownArrow");
        // Holding DownArrow for 24 frames must drop the piece between 5 and 8 rows.
        Host.Run("wait 0.4");
        Host.Run("release DownArrow");
        Assert.InRange(y - piece.transform.position.y, 5, 8);
        y = piece.transform.position.y;
        Host.Run("hold Space");
        // Space held for 3 frames drops 4 rows, and fallTime is 0.5 again after release.
        Host.Run("wait 0.05");
        Host.Run("release Space");
        Assert.Equal(4f, y - piece.transform.position.y);
        Assert.Equal(0.5f, piece.fallTime);

        // Six presses push the piece against the left wall at x 0; the presses that would go
        // further are blocked.
        for (int i = 0; i < 6; i++) Host.Run("LeftArrow");
        var cells = Cells(piece);
        Assert.Equal(0, cells.Min(c => c.x));
        // Fills every cell the piece does not hold, from row 0 to two rows above its top, so any
        // move or turn overlaps a block and must be undone.
        for (int x = 0; x < TetrisBlock.width; x++)
            for (int row = 0; row <= cells.Max(c => c.y) + 2; row++)
                if (!cells.Contains((x, row))) Block(x, row);
        Host.Run("RightArrow");
        Host.Run("C");
        Assert.Equal(cells, Cells(piece));
    }

    [Fact]
    public void A_locked_piece_clears_full_rows_drops_the_rows_above_and_charges_the_gauge()
    {
        Until(() => Falling() != null);
        var piece = Falling();
        // Rows 0 and 1 are full before the drop, so the locked piece clears them.
        var full = Enumerable.Range(0, TetrisBlock.width).SelectMany(x => new[] { Block(x, 0), Block(x, 1) }).ToList();
        var shape = Cells(piece);
        Drop(piece);
        Engine.Frame();
        // With both rows cleared, the piece ends with its lowest cell on row 0: cells on rows 15
        // and 16 become rows 0 and 1.
        var expected = shape.Select(c => (c.x, c.y - shape.Min(s => s.y))).OrderBy(c => c);
        var occupied = from x in Enumerable.Range(0, TetrisBlock.width) from y in Enumerable.Range(0, TetrisBlock.height)
                       where TetrisBlock.grid[x, y] != null select (x, y);
        Assert.Equal(expected, occupied.OrderBy(c => c));
        // Removed blocks compare equal to null under Unity's equality.
        Assert.All(full, block => Assert.True(block == null));
        // Clearing two rows charges the gauge to 0.4.
        Assert.Equal(0.4f, Gauge.fillAmount, 3);
        Assert.NotNull(Falling());
    }

    [Fact]
    public void A_clash_at_the_spawn_cell_ends_the_game()
    {
        // The monster is there so the test can check that the game-over clears it.
        var monster = Monster(30);
        // A block on the spawn cell makes the next piece clash as it appears.
        Block(5, 17);
        Host.Run("hold DownArrow");
        Until(() => Find<Shutter>().Fail);
        Host.Run("release DownArrow");
        int pieces = Object.FindObjectsOfType<TetrisBlock>().Length;
        Host.Run("wait 1");
        // Once the game has failed, no further pieces appear.
        Assert.Equal(pieces, Object.FindObjectsOfType<TetrisBlock>().Length);
        Assert.Equal(1f, Find<Shutter>().shutter.fillAmount);
        Assert.True(Find<Player_Attack>().Finished.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(monster == null);
    }

    [Fact]
    public void A_piece_that_spawns_on_placed_blocks_ends_the_game()
    {
        // Two blocks under the spawn area make the first piece fail within 70 frames.
        var block = Block(6, 17);
        Block(6, 18);
        Until(() => Find<Shutter>().Fail, 70);
        Host.Run("wait 1");
        Assert.Single(Object.FindObjectsOfType<TetrisBlock>());
        // The grid still holds the test's own block at (6, 17).
        Assert.Same(block.transform, TetrisBlock.grid[6, 17]);
        Assert.True(Find<Player_Attack>().Finished.activeSelf);
    }

    [Fact]
    public void A_piece_is_removed_sixty_seconds_after_it_appears_and_its_cells_are_empty_again()
    {
        // With Monster_Spawn disabled, no monster appears during the 60 seconds.
        Find<Monster_Spawn>().enabled = false;
        Until(() => Falling() != null);
        var piece = Falling();
        float appeared = Time.time;
        Drop(piece);
        var cells = Cells(piece);
        Object.Destroy(Falling().gameObject);
        Until(() => piece == null);
        // Measured from the moment the piece appeared, with a tolerance of 0.1 s, about six
        // frames.
        Assert.InRange(Time.time - appeared, 59.9f, 60.1f);
        Assert.All(cells, c => Assert.True(TetrisBlock.grid[c.x, c.y] == null));
    }

    [Fact]
    public void Monsters_come_at_fifteen_seconds_then_every_five_with_a_look_and_an_HP_bar()
    {
        string[] looks = { "Dog", "Bunny", "Chameleon" };
        Until(() => Find<Monster_Controller>() != null);
        var first = Find<Monster_Controller>();
        // The first monster comes when the timer reads 15 seconds.
        Assert.Equal(15f, Find<Timer>().timer, 1);
        Assert.Equal((37f, 31.25f), (first.transform.position.x, first.transform.position.y));
        Engine.Frame();
        // A monster moves left Speed * frame on each frame.
        Assert.Equal(37f - first.Speed * Engine.frame, first.transform.position.x, 3);
        // Exactly one of the three look bools is set.
        Assert.Single(looks, first.GetComponent<Animator>().GetBool);
        // The second monster follows about 300 frames, five seconds, later.
        Assert.InRange(Until(() => Object.FindObjectsOfType<Monster_Controller>().Length == 2), 298, 301);
        first.HP = 40;
        Engine.Frame();
        // Setting HP to 40 shows 0.4 on that monster's bar only; each copy has a bar of its own.
        Assert.Equal(new[] { 0.4f, 1f }, Object.FindObjectsOfType<Monster_Controller>().Select(m => m.HP_Image.fillAmount));
    }

    [Fact]
    public void A_fires_at_most_once_a_second_and_a_hit_deals_the_gauge_fill_times_100()
    {
        var monster = Monster(10);
        Gauge.fillAmount = 0.5f;
        // The wait of one second lets any earlier shot's delay pass before firing.
        Host.Run("wait 1");
        Host.Run("A");
        Host.Run("A");
        // The second A, pressed within the same second, fires nothing.
        var bullet = Assert.Single(Object.FindObjectsOfType<Bullet>());
        Assert.Equal(1, Find<Player_Attack>().GetComponent<Animator>().TriggerCount("Attack"));
        // When read, the bullet has moved on three frames from x -20.
        Assert.Equal(-20f + 3 * bullet.speed * Engine.frame, bullet.transform.position.x, 3);
        Assert.Equal(30.9f, bullet.transform.position.y);
        Until(() => bullet == null, 120);
        // A gauge fill of 0.5 deals 50, so HP goes from 100 to 50.
        Assert.Equal(50f, monster.HP);
        // The gauge may drop by 0, 0.05, 0.1 or 0.15 during the flight.
        Assert.Contains(Math.Round(0.5f - Gauge.fillAmount, 3), new[] { 0, 0.05, 0.1, 0.15 });
        Gauge.fillAmount = 1;
        Host.Run("wait 1");
        Host.Run("A");
        Until(() => monster == null, 120);
        Host.Run("wait 1");
        Host.Run("A");
        // A shot that hits nothing disappears after about five seconds, 295 to 302 frames.
        Assert.InRange(Until(() => Find<Bullet>() == null), 295, 302);
    }

    [Fact]
    public void A_monster_that_reaches_the_player_costs_a_heart_and_the_last_heart_ends_the_game()
    {
        var player = Find<Player_Attack>();
        player.HP_Manager(1);
        // Placed at x -18, the monster reaches the player at x -24 within 1.5 seconds.
        var monster = Monster(-18);
        var screen = Host.Run("wait 1.5");
        Assert.True(monster == null);
        Assert.Equal(2, player.HP);
        Assert.Contains("hearts white white black", screen);
        // Three more monsters take the remaining hearts.
        for (int i = 0; i < 3; i++) Monster(-18 + i);
        screen = Host.Run("wait 2");
        Assert.Equal(0, player.HP);
        Assert.Contains("hearts black black black", screen);
        Assert.Contains("end panel", screen);
    }

    [Fact]
    public void Escape_pauses_and_resumes()
    {
        var timer = Find<Timer>();
        var screen = Host.Run("Escape");
        float paused = timer.timer;
        Assert.Contains("pause panel", screen);
        Host.Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
        // While the time scale is 0, the timer does not advance.
        Assert.Equal(paused, timer.timer);
        screen = Host.Run("Escape");
        Assert.DoesNotContain("pause panel", screen);
        Assert.True(timer.timer > paused);
    }

    static string EndAfter(int seconds)
    {
        Host.Run($"wait {seconds}");
        for (int i = 0; i < 3; i++) Find<Player_Attack>().HP_Manager(-1);
        var screen = Host.Run("wait 0.1").Split('\n');
        var panel = screen.Single(l => l.StartsWith("end panel:")).Substring(10);
        Assert.StartsWith(panel.Split('|')[0], screen[1]);
        return panel;
    }

    [Fact]
    public void The_end_panel_shows_the_time_and_the_best_time_kept_across_runs()
    {
        Assert.Matches(@"^ Timer : 0 : 02 \. 0\d \| Best : 0 : 02 \. 0\d \| Best!$", EndAfter(2));
        // Restarting from Title keeps the same prefs file, so the 2 s best from the first run
        // remains and a 1 s run is not a best.
        Host.Start();
        Host.Run("click Start");
        Assert.Matches(@"^ Timer : 0 : 01 \. 0\d \| Best : 0 : 02 \. 0\d $", EndAfter(1));
        Host.Run("click Retry");
        // Retry reloads Game; a longer time of 3 s replaces the best.
        Assert.Matches(@"^ Timer : 0 : 03 \. 0\d \| Best : 0 : 03 \. 0\d \| Best!$", EndAfter(3));
    }

    [Fact]
    public void Buttons_load_scenes_and_quit()
    {
        Host.Start();
        Assert.StartsWith("== Title ==  window 960x540", Host.Show());
        Assert.StartsWith("== Game ==", Host.Run("click Start"));
        Host.Run("Escape");
        Assert.StartsWith("== Title ==", Host.Run("click Title"));
        // Leaving the paused Game for Title sets the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
        // Retry exists only on the end panel, so Title has no such button.
        Assert.Contains("No button Retry", Host.Run("click Retry"));
        Host.Run("click End");
        Assert.True(Application.hasQuit);
        // hasQuit is static, so it is reset here; otherwise later tests would stop running frames.
        Application.hasQuit = false;
    }
}
