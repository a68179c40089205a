/*
 * End-to-end tests that drive the one shared game through Play: each starts from Play.Fresh, steps
 * frames at a fixed frame time, sends real X key events to the window, then checks Globals, the
 * singletons, the highscore file, private Text fields read by reflection, or pixels captured from
 * the screen. One test instead starts the built program as a second process and finds its window
 * by title with xdotool. Tests share statics and the window, so each sets up the state it needs at
 * its start, and the resize test restores the size in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using SFML.Graphics;
using SFML.System;
using SFML.Window;
using Xunit;

public class GameTests
{
    /// <summary>
    /// A relative path, so it resolves against the working directory, which the program started in
    /// the title-screen test inherits.
    /// </summary>
    private static readonly string HIGHSCORE = "Assets/highscore.txt";

    [Fact]
    public void StartsPausedOnTheTitleScreenWithTheHighscore()
    {
        Game game = Play.Fresh();
        // Deleted after Fresh and before Initialize, so the check below shows that the menu's
        // initialization writes a zero highscore when no file exists.
        File.Delete(HIGHSCORE);
        game.menu.Initialize();

        Assert.True(game.window.IsOpen);
        Assert.True(Globals.IsPaused);
        Assert.Equal("0", File.ReadAllText(HIGHSCORE));
        Assert.Equal($"{Strings.UI.HIGHSCORE} 0 {Strings.UI.METER_ABBREVIATION}", Play.TextOf(game.menu, "highscoreText"));
        Assert.True(AssetManager.Instance.GetMusic(Strings.Asset.Music.GAME).Loop);
        // The lever and throttle pictures step every 0.5 s.
        game.menu.leverDeltaTime = 0;
        Play.Seconds(0.55f);
        // About 0.55 s of frames passes one 0.5 s step, so a value under 0.1 shows the timer
        // wrapped back instead of growing to about 0.55.
        Assert.True(game.menu.leverDeltaTime < 0.1f);
    }

    [Fact]
    public void TheProgramOpensOnTheTitleScreenAndSpaceStartsTheRun()
    {
        // Deleted before start so the later check proves the started program creates the file with
        // 0.
        File.Delete(HIGHSCORE);
        // Play's own game window already has this title, so only a window missing from this list
        // belongs to the new process.
        string[] before = GameWindows();
        using Process program = Process.Start("dotnet", "TrainGame.dll");
        try
        {
            string? window = null;
            // Polls up to 100 times, 200 ms apart, giving the program about 20 s to open its
            // window.
            for (int i = 0; i < 100 && window == null; i++)
            {
                Thread.Sleep(200);
                window = GameWindows().Except(before).FirstOrDefault();
            }
            Assert.NotNull(window);
            // At the screen's corner, window coordinates equal screen coordinates for the pixel
            // reads.
            Play.Command("xdotool", "windowmove", window, "0", "0");
            Thread.Sleep(500);
            Assert.Equal("0", File.ReadAllText(HIGHSCORE));
            // The logo's placeholder colour, on the title screen only.
            Assert.Contains("#F0C020", Play.Pixel(960, 200, window));
            Play.Command("xdotool", "key", "--window", window, "space");
            Thread.Sleep(1000);
            Assert.DoesNotContain("#F0C020", Play.Pixel(960, 200, window));
            // The program must still be running after the run starts; the finally block kills it
            // whether or not an assertion failed.
            Assert.False(program.HasExited);
        }
        finally
        {
            program.Kill();
            program.WaitForExit();
        }
    }

    private static string[] GameWindows()
    {
        // The anchors make the title match exactly; xdotool prints one window id per line, and
        // RemoveEmptyEntries drops the trailing empty line, so no match gives an empty array.
        return Play.Command("xdotool", "search", "--name", "^" + Strings.UI.GAME_NAME + "$").Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void EveryAssetKeyLoads()
    {
        Play.Fresh();
        // Keys collects every public static string of the nested class, so a constant added there
        // is covered without changing the test.
        foreach (string key in Keys(typeof(Strings.Asset.Texture)))
            Assert.NotNull(AssetManager.Instance.GetTexture(key));
        foreach (string key in Keys(typeof(Strings.Asset.Sound)))
            Assert.NotNull(AssetManager.Instance.GetSound(key));
        Assert.NotNull(AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER));
        Assert.Equal(64u, AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_DOUBLE_SWITCH).Size.Y);
        // Train changes its looping sound every frame, so every call hands out the same one.
        Assert.Same(AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN), AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN));
    }

    [Fact]
    public void SpaceStartsTheRun()
    {
        Game game = Play.Fresh();
        // While paused after Fresh the last track piece must not move over half a second.
        Track last = game.trackManager.tracks.Last();
        float y = last.Position.Y;
        Play.Seconds(0.5f);
        Assert.Equal(y, last.Position.Y);

        Play.Key("space");
        Assert.False(Globals.IsPaused);
        Play.Seconds(1);
        Assert.Equal(50, Globals.Speed);
        // At the start speed of 50, one second moves the track about a quarter of the window
        // height; the 10 pixel margin absorbs the rounded-up frame count.
        Assert.InRange(last.Position.Y - y, Utils.YPercentToPixel(25) - 10, Utils.YPercentToPixel(25) + 10);
        // Distance is shown truncated to an int with the abbreviation attached and no space.
        Assert.Equal($"{(int)Globals.Distance}{Strings.UI.METER_ABBREVIATION}", Play.TextOf(game.hud, "distanceText"));
        Assert.True(Globals.Distance > 0);
        // Started at 60, the countdown has lost about one second plus the frames Key stepped.
        Assert.InRange(Globals.Countdown, 58.5f, 59.5f);
        // Drawing a running frame must not throw.
        game.Draw();
    }

    [Fact]
    public void ThrottleRaisesLowersStopsAndStartsAgain()
    {
        Play.Fresh();
        // D bound to the throttle too, then unbound and given back to the lever, leaves W working.
        InputManager.Instance.BindKey(Keyboard.Key.D, KeyboardAction.Accelerate);
        InputManager.Instance.UnbindKey(Keyboard.Key.D);
        InputManager.Instance.BindKey(Keyboard.Key.D, KeyboardAction.Right);
        Play.Key("space");
        Play.KeyDown("w");
        Play.Seconds(1);
        Play.KeyUp("w");
        // Held for about one second, W takes the speed above 55 from the start speed of 50.
        Assert.True(Globals.Speed > 55);

        Play.KeyDown("s");
        Assert.True(Play.Until(() => Globals.Speed == 0, 10));
        Play.KeyUp("s");
        Play.Seconds(0.5f);
        // Once stopped, the train stays at 0 without throttle.
        Assert.Equal(0, Globals.Speed);

        Play.KeyDown("w");
        Play.Seconds(0.5f);
        Play.KeyUp("w");
        // The throttle must also start a standing train.
        Assert.True(Globals.Speed > 0);
    }

    [Fact]
    public void LeverStepsAndTheTrainTakesItsLaneAtTheSwitch()
    {
        Play.Fresh();
        Play.Key("space");
        Play.Key("a");
        Assert.Equal(LeverDirection.Left, Globals.LeverDirection);
        Play.Key("a");
        // Two steps left leave the lever at Left; the second press has no further position to go.
        Assert.Equal(LeverDirection.Left, Globals.LeverDirection);
        // A key event in the very next frame does not repeat D's step.
        Play.Key("d", 1);
        Play.Key("w");
        // From Left one D step gives Straight, and the W event after it does not move the lever.
        Assert.Equal(LeverDirection.Straight, Globals.LeverDirection);
        Play.Key("d");
        Play.Key("d");
        Play.Key("d");
        // Three steps from Straight stop at the Right end.
        Assert.Equal(LeverDirection.Right, Globals.LeverDirection);

        Assert.True(Play.Until(() => Globals.CurrentTrainAllignment != TrainAllignment.Center));
        // Which right alignment is expected depends on whether the switch reached is a triple or a
        // double one.
        TrainAllignment right = Globals.CurrentTrack is TripleSwitch ? TrainAllignment.TripleRight : TrainAllignment.DoubleRight;
        Assert.Equal(right, Globals.CurrentTrainAllignment);
        // The closing switch brings the train back to the centre.
        Assert.True(Play.Until(() => Globals.CurrentTrainAllignment == TrainAllignment.Center));
    }

    [Fact]
    public void ObstaclesShakeFogAndCutThePower()
    {
        Game game = Play.Fresh();
        Play.Key("space");
        // Thirty riders give the collision people to throw out of the train.
        for (int i = 0; i < 30; i++)
        {
            Person person = new Person();
            person.Initialize();
            person.InTrain = true;
            game.train.people.Add(person);
        }
        Wood wood = Place(game, new Wood());
        Play.Frames(5);
        Assert.True(wood.Collided);
        // Hit once: a second hit would restart the shake's timer.
        Assert.True(wood.collisionTime > 3 * Play.FRAME);
        Assert.True(ShaderManager.Instance.showShakeShader);
        Assert.Contains(game.train.people, p => !p.InTrain);
        game.Draw();

        Fog fog = Place(game, new Fog());
        Play.Seconds(1);
        Assert.True(fog.Collided);
        game.Draw();
        // Only the leading hex digit of the red channel is checked.
        Assert.Contains("#D", Play.Pixel(100, 100));
        Assert.True(Play.Until(() => !fog.Collided, 8.5f));

        NoPower cut = Place(game, new NoPower());
        Play.Frames(3);
        Assert.True(Globals.NoPower);
        Assert.Equal(Strings.UI.NO_POWER, Play.TextOf(game.hud, "infoText"));
        Play.KeyDown("w");
        Play.Seconds(1);
        Play.KeyUp("w");
        // The throttle is ignored during the power cut, so speed stays at 50.
        Assert.Equal(50, Globals.Speed);
        Assert.True(Play.Until(() => !Globals.NoPower, 8.5f));
    }

    [Fact]
    public void APowerCutEndsWhenTheTrainStopsAtAStationDuringIt()
    {
        Game game = Play.Fresh();
        Play.Key("space");
        Station station = (Station)game.trackManager.tracks.First(t => t is Station);
        // Waits until the first station is within 60 % of the window height above the screen's
        // top, so the cut can come before reaching it.
        Assert.True(Play.Until(() => station.Position.Y > -Utils.YPercentToPixel(60), 60));
        Place(game, new NoPower());
        Play.Frames(3);
        float hit = Globals.Time;
        Play.StopAtNextStation();
        // The stop's cleanup comes while the power is still cut.
        Assert.Equal(StationStatus.Arrived, Globals.StationStatus);
        Assert.True(Globals.NoPower);

        // Runs until 9 s after the cut began; the cut must be over by then although the stop came
        // during it.
        Play.Seconds(9 - (Globals.Time - hit));
        Assert.False(Globals.NoPower);
        Assert.True(Play.Until(() => Globals.StationStatus == StationStatus.Departed, 7));
        Play.KeyDown("w");
        Play.Seconds(1);
        Play.KeyUp("w");
        // The station restarts the train at about 10, so a speed above 11 shows the throttle works
        // again.
        Assert.True(Globals.Speed > 11);
    }

    [Fact]
    public void CountdownEndsTheRunAndKeepsTheBestDistance()
    {
        Game game = Play.Fresh();
        // A stored 1 is beaten by any run that goes further, so the file must end up holding this
        // run's distance.
        File.WriteAllText(HIGHSCORE, "1");
        Play.Key("space");
        Globals.Countdown = 10.5f;
        Play.Seconds(0.6f);
        // From 10.5 s, 0.6 s of frames leave about 9.9 s, where the running-out warning shows.
        Assert.Equal(Strings.UI.TIME_RUNNING_OUT, Play.TextOf(game.hud, "infoText"));

        Assert.True(Play.Until(() => Globals.IsGameOver, 11));
        Assert.True(Globals.IsPaused);
        // The countdown ends at exactly 0, not below.
        Assert.Equal(0, Globals.Countdown);
        int distance = (int)Globals.Distance;
        Assert.Equal(distance.ToString(), File.ReadAllText(HIGHSCORE));
        Play.Seconds(0.5f);
        // Distance no longer grows while the game is over.
        Assert.Equal(distance, (int)Globals.Distance);
        Assert.Equal($"{distance}{Strings.UI.METERS_TRAVELLED}", Play.TextOf(game.menu, "scoreText"));
        game.Draw();
    }

    [Fact]
    public void SpaceRestartsAndEscapeShowsTheNewHighscore()
    {
        Game game = Play.Fresh();
        File.WriteAllText(HIGHSCORE, "0");
        Play.Key("space");
        Play.Seconds(3);
        // So small a countdown ends the run within a frame or two.
        Globals.Countdown = 0.01f;
        Assert.True(Play.Until(() => Globals.IsGameOver, 1));
        int best = (int)Globals.Distance;
        // A shake started just before the restart must be cleared by it.
        ShaderManager.Instance.ShowShake(5);

        Play.Key("space");
        Assert.False(Globals.IsGameOver || Globals.IsPaused);
        Assert.Equal(1, Globals.Level);
        Assert.Equal(50, Globals.Speed);
        // The countdown is back to 60 less the two frames Key stepped.
        Assert.InRange(Globals.Countdown, 59.9f, 60);
        Assert.InRange(Globals.Distance, 0, 2);
        Assert.Empty(game.train.people);
        Assert.False(ShaderManager.Instance.showShakeShader);

        Globals.Countdown = 0.01f;
        Assert.True(Play.Until(() => Globals.IsGameOver, 1));
        // The second run lasts only a few frames, so the stored best from the first run stays.
        Assert.Equal(best.ToString(), File.ReadAllText(HIGHSCORE));
        Play.Key("Escape");
        Assert.False(Globals.IsGameOver);
        // Escape leaves the game-over screen for the paused title screen, whose highscore text
        // shows the stored best.
        Assert.True(Globals.IsPaused);
        Assert.Equal($"{Strings.UI.HIGHSCORE} {best} {Strings.UI.METER_ABBREVIATION}", Play.TextOf(game.menu, "highscoreText"));
    }

    [Fact]
    public void ResizingLaysEverythingOutAnew()
    {
        Game game = Play.Fresh();
        try
        {
            Play.Resize(1280, 720);
            Assert.Equal(new Vector2i(1280, 720), Globals.WindowSize);
            Track track = game.trackManager.tracks[0];
            // Each piece is scaled so its texture height fills PercentSize of the new window
            // height, compared to three decimals.
            Assert.Equal(Utils.YPercentToPixel(track.PercentSize) / track.sprite.TextureRect.Height, track.sprite.Scale.Y, 3);
            Assert.Equal(new Vector2u(1280, 720), ShaderManager.Instance.shakeTexture.Size);
            game.Draw();
        }
        finally
        {
            // Restored even on failure, since later tests use pixel positions for 1920 by 1080.
            Play.Resize(1920, 1080);
        }
    }

    [Fact]
    public void DebugDrawDrawsNothingWhileDebugModeIsOff()
    {
        Game game = Play.Fresh();
        game.window.Clear();
        RectangleShape marker = new RectangleShape(new Vector2f(10, 10));
        marker.Position = new Vector2f(-500, -300);
        marker.FillColor = Color.Red;
        game.window.Draw(marker);
        DebugDraw.DrawDebugRect(new FloatRect(-100, -100, 200, 200), game.window, Color.Red);
        DebugDraw.DrawDebugRect(new IntRect(-200, -200, 400, 400), game.window, Color.Green);
        game.window.Display();

        // With the view centred on the origin, world point (-500, -300) lands at pixel (460, 240),
        // so (465, 245) lies inside the marker and proves the frame reached the screen.
        Assert.Contains("#FF0000", Play.Pixel(465, 245));
        // Pixel (860, 440) is world (-100, -100), the first rectangle's corner, and (760, 340) is
        // world (-200, -200), the second's; both stay black because nothing was drawn.
        Assert.Contains("#000000", Play.Pixel(860, 440));
        Assert.Contains("#000000", Play.Pixel(760, 340));
    }

    /// <summary>
    /// Puts the obstacle at the centre of the train's collision rectangle, with integer halves of
    /// its size; Initialize then Update(0) set it up at that place before it joins the list that
    /// Fresh cleared.
    /// </summary>
    private static T Place<T>(Game game, T obstacle) where T : Obstacle
    {
        IntRect train = game.train.CollisionRect;
        obstacle.Position = new Vector2f(train.Left + train.Width / 2, train.Top + train.Height / 2);
        obstacle.Initialize();
        obstacle.Update(0);
        game.trackManager.obstacles.Add(obstacle);
        return obstacle;
    }

    private static string[] Keys(Type strings)
    {
        // Constants are static literal fields, so they are found here too; GetValue(null) reads
        // them with no instance.
        return strings.GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(string))
            .Select(f => (string)f.GetValue(null)!)
            .ToArray();
    }
}
