using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using SFML.Graphics;
using Xunit;

// The game keeps its state in statics (Globals and the singletons), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives one game for all tests: its window opens once under the X display the tests run in,
/// frames are stepped with a fixed frame time, and keys reach the window as real X key events
/// sent by xdotool.
/// </summary>
public static class Play
{
    public const float FRAME = 1 / 60f;
    private static Game? game;
    private static string? windowId;

    public static Game Game
    {
        get
        {
            if (game == null)
            {
                game = new Game();
                game.Initialize();
                windowId = Xdotool("search", "--name", "^" + Strings.UI.GAME_NAME + "$").Trim().Split('\n')[^1];
                // Moved into the screen so that a screenshot holds the whole window.
                Xdotool("windowmove", windowId, "0", "0");
            }
            return game;
        }
    }

    /// <summary>
    /// A fresh run on the title screen, with no key held.
    /// </summary>
    public static Game Fresh()
    {
        Game g = Game;
        foreach (string key in new[] { "w", "s", "a", "d" })
            KeyUp(key);
        // A fixed seed lays the same track every time; obstacles come only where a test puts them.
        Utils.random = new Random(7);
        g.Restart();
        g.trackManager.obstacles.Clear();
        Frames(2);
        return g;
    }

    /// <summary>
    /// Runs to the next station and brakes with S so that the train stops near the middle of the
    /// station's zone; the train needs about (speed - 2) × 0.5 % of the window height to stop.
    /// </summary>
    public static Station StopAtNextStation()
    {
        Track previous = Globals.CurrentTrack;
        Assert.True(Until(() => Globals.CurrentTrack is Station && Globals.CurrentTrack != previous, 120));
        Station station = (Station)Globals.CurrentTrack;
        float start = station.Position.Y;
        Assert.True(Until(() => start + Utils.YPercentToPixel(80) * 0.98f - station.Position.Y <= (Globals.Speed - 2) * Utils.YPercentToPixel(0.5f), 60));
        KeyDown("s");
        Assert.True(Until(() => Globals.Speed == 0, 10));
        KeyUp("s");
        return station;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Game.Update(FRAME);
    }

    public static void Seconds(float seconds)
    {
        Frames((int)MathF.Ceiling(seconds / FRAME));
    }

    /// <summary>
    /// Steps frames until the condition holds; false if it did not within the time.
    /// </summary>
    public static bool Until(Func<bool> condition, float maxSeconds = 60)
    {
        for (float t = 0; t < maxSeconds; t += FRAME)
        {
            if (condition())
                return true;
            Game.Update(FRAME);
        }
        return condition();
    }

    /// <summary>
    /// Presses and releases a key. The frame after it sees the key's down edge, and by default a
    /// second frame without key events clears InputManager's edges before the next key.
    /// </summary>
    public static void Key(string key, int frames = 2)
    {
        Xdotool("key", "--window", windowId!, key);
        Frames(frames);
    }

    public static void KeyDown(string key)
    {
        Xdotool("keydown", "--window", windowId!, key);
        Frames(2);
    }

    public static void KeyUp(string key)
    {
        Xdotool("keyup", "--window", windowId!, key);
        Frames(2);
    }

    public static void Resize(int width, int height)
    {
        Xdotool("windowsize", windowId!, width.ToString(), height.ToString());
        Until(() => Globals.WindowSize.X == width, 2);
    }

    /// <summary>
    /// The colour of one pixel of the window as shown on the screen.
    /// </summary>
    public static string Pixel(int x, int y, string? window = null)
    {
        return Command("import", "-window", window ?? windowId!, "-crop", $"1x1+{x}+{y}", "-depth", "8", "txt:-");
    }

    /// <summary>
    /// The string of a private Text field of a HUD or menu, such as the HUD's info text.
    /// </summary>
    public static string TextOf(object owner, string field)
    {
        FieldInfo info = owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!;
        return ((Text)info.GetValue(owner)!).DisplayedString;
    }

    private static string Xdotool(params string[] args)
    {
        string output = Command("xdotool", args);
        // Gives the X server time to deliver the events before the next frame polls them.
        Thread.Sleep(40);
        return output;
    }

    public static string Command(string file, params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo(file) { RedirectStandardOutput = true };
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        using Process process = Process.Start(start)!;
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
