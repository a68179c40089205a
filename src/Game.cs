/*
 * Run calls Initialize once and then loops: Update receives the seconds since the previous frame,
 * and Draw renders the frame unless the window was closed during that update. Update polls window
 * events and input. It applies throttle, lever, collisions, distance and countdown only while the
 * game is unpaused, but updates the game objects, shaders and passenger count on every frame,
 * paused or not. State is shared through the static Globals: Game writes the run's values there
 * and reacts to station, countdown and warning notifications raised through its action fields,
 * mostly by showing HUD texts. Initialize must come before everything else, because window holds
 * no window until it runs.
 */
using System.Collections.Generic;
using System.Linq;
using SFML.Audio;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

/// <summary>
/// Opens the window, creates the game's objects and runs the frame loop with the rules of a run:
/// throttle, lever, obstacles, stations, countdown, game over and restart.
/// </summary>
public class Game
{
    public RenderWindow window = null!;
    public TrackManager trackManager = new TrackManager();
    public Train train = new Train();
    public Hud hud = new Hud();
    public Menu menu = new Menu();
    /// <summary>
    /// Its texture is assigned in Initialize before the first Resize, which divides by the
    /// texture's size.
    /// </summary>
    private Sprite grass = new Sprite();
    /// <summary>
    /// The station the train last came to; by the time it departs, the train may already stand on
    /// the piece after it.
    /// </summary>
    private Station? station;

    /// <summary>
    /// Factors for Train.SetSpeedSmooth while a throttle key is held; each call lasts a little
    /// longer than a frame, so the change eases out after the key is let go.
    /// </summary>
    private static readonly float ACCELERATION_FACTOR = 10f;
    private static readonly float BRAKE_FACTOR = -50f;
    private static readonly float SPEED_CHANGE_DURATION = 0.1f;
    /// <summary>
    /// A braking train below this speed stands still, and a standing train starts from it.
    /// </summary>
    private static readonly float MIN_SPEED = 2f;
    /// <summary>
    /// SetFramerateLimit caps the loop near this rate, so deltaTime is usually about 1/60, or 0.017
    /// seconds.
    /// </summary>
    private static readonly int FRAME_RATE = 60;

    /// <summary>
    /// Read with the indexer when a stop is rated, so a StopAccuracy value without an entry here
    /// throws KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<StopAccuracy, Color> RATING_COLORS = new()
    {
        { StopAccuracy.Perfect, Colors.Green },
        { StopAccuracy.Good, Colors.Yellow },
        { StopAccuracy.Mediocre, Colors.Orange },
        { StopAccuracy.Bad, Colors.LightRed },
        { StopAccuracy.Miss, Colors.Red },
    };

    /// <summary>
    /// A new array on each access, so the loops see the TrackManager and Train that Restart swapped
    /// in; its order is also the update and resize order.
    /// </summary>
    private IEnumerable<GameObject> Objects => new GameObject[] { trackManager, train, hud, menu };

    public void Run()
    {
        Initialize();
        Clock clock = new Clock();
        while (window.IsOpen)
        {
            Update(clock.Restart().AsSeconds());
            // The Closed handler can close the window during the event dispatch inside Update, and
            // then nothing is drawn.
            if (window.IsOpen)
                Draw();
        }
    }

    public void Initialize()
    {
        window = new RenderWindow(new VideoMode((uint)Globals.WindowSize.X, (uint)Globals.WindowSize.Y), Strings.UI.GAME_NAME);
        window.SetFramerateLimit((uint)FRAME_RATE);
        // A view of the window's size centred on (0, 0) puts the world's origin in the window's
        // middle, at one unit per pixel.
        window.SetView(new View(new Vector2f(0, 0), new Vector2f(Globals.WindowSize.X, Globals.WindowSize.Y)));
        window.Closed += (sender, e) => window.Close();
        // Both handlers run only inside DispatchEvents, which Update calls once per frame.
        window.Resized += OnResized;

        InputManager input = InputManager.Instance;
        input.BindKey(Keyboard.Key.W, KeyboardAction.Accelerate);
        input.BindKey(Keyboard.Key.S, KeyboardAction.Decelerate);
        input.BindKey(Keyboard.Key.A, KeyboardAction.Left);
        input.BindKey(Keyboard.Key.D, KeyboardAction.Right);
        input.BindKey(Keyboard.Key.Space, KeyboardAction.Start);
        input.BindKey(Keyboard.Key.Escape, KeyboardAction.Menu);
        input.Initialize(window);

        grass.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.GRASS);
        hud.Initialize();
        menu.Initialize();
        // Restart needs the window, and Resize needs the grass texture and the objects Restart
        // creates, so these calls come in this order.
        Restart();
        Resize();

        // Subscribed once here rather than in Restart, so a restart adds no second handler.
        Globals.StationWarningAction += OnStationWarning;
        Globals.CountdownUpdateAction += OnCountdownUpdate;
        Globals.StationStatusAction += OnStationStatusChanged;

        // The music starts once here and keeps looping across restarts.
        Music music = AssetManager.Instance.GetMusic(Strings.Asset.Music.GAME);
        music.Loop = true;
        music.Play();
    }

    /// <summary>
    /// Sets Globals back to their first values and lays a fresh track from level 1 with a new
    /// train; the game stays paused until Start.
    /// </summary>
    public void Restart()
    {
        // A run begins with 60 seconds, which UpdateCountdown lowers by each frame's deltaTime.
        Globals.Countdown = 60;
        Globals.Speed = 50;
        Globals.Distance = 0;
        Globals.Level = 0;
        Globals.PeopleOnTrain = 0;
        Globals.LeverDirection = LeverDirection.Straight;
        Globals.CurrentTrack = new Track();
        Globals.CurrentTrainAllignment = TrainAllignment.Center;
        Globals.StopAccuracy = StopAccuracy.Perfect;
        Globals.IsPaused = true;
        Globals.IsGameOver = false;
        Globals.StationWarning = false;
        Globals.IsFirstStation = true;
        Globals.TimeWarningShown = false;
        Globals.NoPower = false;
        Globals.StationStatus = StationStatus.Departed;

        trackManager.CleanupTracks(true);
        trackManager = new TrackManager();
        trackManager.Initialize();
        train = new Train();
        train.Initialize();
        // The new track manager and train are sized here, because Resize itself runs only at
        // startup and when the window changes.
        trackManager.Resize(window);
        train.Resize(window);
        ShaderManager.Instance.Reset();
    }

    private void OnResized(object? sender, SizeEventArgs e)
    {
        Globals.WindowSize = new Vector2i((int)e.Width, (int)e.Height);
        // Without a new view, SFML would keep the old one and stretch the picture to the new size.
        window.SetView(new View(new Vector2f(0, 0), new Vector2f(e.Width, e.Height)));
        Resize();
    }

    private void Resize()
    {
        // The grass is stretched over the whole window, whose centre is (0, 0).
        grass.Scale = new Vector2f((float)Globals.WindowSize.X / grass.Texture!.Size.X, (float)Globals.WindowSize.Y / grass.Texture.Size.Y);
        // For a 1280 by 720 window the corner lands at (-640, -360), and a 640-pixel-wide texture
        // gets a horizontal scale of 2.
        grass.Position = new Vector2f(-Globals.WindowSize.X / 2, -Globals.WindowSize.Y / 2);
        foreach (GameObject gameObject in Objects)
        {
            gameObject.Resize(window);
        }
        ShaderManager.Instance.Resize(window);
    }

    public void Update(float deltaTime)
    {
        // Time keeps running while paused, but Countdown and Distance do not.
        Globals.Time += deltaTime;
        window.DispatchEvents();
        InputManager.Instance.Update(deltaTime);

        // Menu keys are handled before the pause check, so a Start press unpauses and the play
        // rules below run in the same frame.
        HandleMenuKeys();
        if (!Globals.IsPaused)
        {
            HandleThrottle();
            HandleLever();
            HandleCollisions();
            // Distance grows by speed times frame time: at speed 50 and 1/60 s, that is about 0.83
            // per frame.
            Globals.Distance += Globals.Speed * deltaTime;
            UpdateCountdown(deltaTime);
        }

        foreach (GameObject gameObject in Objects)
        {
            gameObject.Update(deltaTime);
        }
        ShaderManager.Instance.Update(deltaTime);
        // Recounted each frame from train.people rather than tracked as people board or leave.
        Globals.PeopleOnTrain = train.people.Count(p => p.InTrain);
    }

    public void Draw()
    {
        window.Clear();
        window.Draw(grass);
        trackManager.Draw(window);
        train.Draw(window);
        // The shake texture copies what has been drawn so far, that is the grass, track and train,
        // before the shader pass; the HUD and menu are drawn afterwards, so they stay out of the
        // copy and appear on top of it.
        if (ShaderManager.Instance.showShakeShader)
        {
            ShaderManager.Instance.shakeTexture.Update(window);
        }
        ShaderManager.Instance.Draw(window);
        hud.Draw(window);
        if (Globals.IsPaused)
        {
            menu.Draw(window);
        }
        window.Display();
    }

    private void HandleMenuKeys()
    {
        InputManager input = InputManager.Instance;
        if (!Globals.IsPaused)
            return;
        if (input.GetKeyDown(KeyboardAction.Start))
        {
            // Restart sets IsPaused back to true, so the unpause must follow it.
            if (Globals.IsGameOver)
                Restart();
            Globals.IsPaused = false;
        }
        else if (Globals.IsGameOver && input.GetKeyDown(KeyboardAction.Menu))
        {
            Restart();
            // Made anew so the title screen reads the new highscore.
            menu.Initialize();
            menu.Resize(window);
        }
    }

    private void HandleThrottle()
    {
        InputManager input = InputManager.Instance;
        bool accelerate = input.GetKeyPressed(KeyboardAction.Accelerate);
        bool decelerate = input.GetKeyPressed(KeyboardAction.Decelerate);
        // Holding both keys matches neither branch, and NoPower blocks only accelerating, never
        // braking.
        if (accelerate && !decelerate && !Globals.NoPower)
        {
            // During a stop's phases the station starts the train itself.
            bool stopping = Globals.StationStatus is StationStatus.Arrived or StationStatus.PeopleOff or StationStatus.PeopleOn;
            if (Globals.Speed == 0 && !stopping)
                Globals.Speed = MIN_SPEED;
            train.SetSpeedSmooth(ACCELERATION_FACTOR, SPEED_CHANGE_DURATION);
        }
        else if (decelerate && !accelerate)
        {
            // A braking train under MIN_SPEED stops at once; for example, 1.5 becomes 0 before the
            // brake factor is applied.
            if (Globals.Speed < MIN_SPEED)
                Globals.Speed = 0;
            train.SetSpeedSmooth(BRAKE_FACTOR, SPEED_CHANGE_DURATION);
        }
    }

    private void HandleLever()
    {
        InputManager input = InputManager.Instance;
        // Moves one step per press and stops at Left and Right; this relies on LeverDirection's
        // values running consecutively from Left to Right.
        if (input.GetKeyDown(KeyboardAction.Left) && Globals.LeverDirection > LeverDirection.Left)
            Globals.LeverDirection--;
        if (input.GetKeyDown(KeyboardAction.Right) && Globals.LeverDirection < LeverDirection.Right)
            Globals.LeverDirection++;
    }

    private void HandleCollisions()
    {
        foreach (Obstacle obstacle in trackManager.obstacles)
        {
            // Collided marks an obstacle as hit, so it counts once even while the two boxes
            // overlap for many frames.
            if (obstacle.Collided || !obstacle.CollisionRect.Intersects(train.CollisionRect))
                continue;
            obstacle.Collided = true;
            if (obstacle is Wood wood)
                train.OnWoodCollision(wood.sprites.Count);
            else if (obstacle is NoPower)
                hud.ShowInfoText(Strings.UI.NO_POWER, Colors.Yellow);
        }
    }

    private void UpdateCountdown(float deltaTime)
    {
        Globals.Countdown -= deltaTime;
        // TimeWarningShown limits the warning to once per run; Restart clears it.
        if (Globals.Countdown <= Globals.TimeWarning && !Globals.TimeWarningShown)
        {
            Globals.TimeWarningShown = true;
            hud.ShowInfoText(Strings.UI.TIME_RUNNING_OUT, Colors.Red);
        }
        if (Globals.Countdown <= 0)
        {
            // Clamped so that Countdown ends at 0 rather than below it.
            Globals.Countdown = 0;
            Globals.IsGameOver = true;
            Globals.IsPaused = true;
            // The cast truncates the distance, so 1234.9 is passed as 1234.
            HighscoreParser.UpdateHighscore((int)Globals.Distance);
        }
    }

    private void OnStationWarning(bool warning)
    {
        if (warning)
            hud.ShowInfoText(Strings.UI.STATION_INCOMING, Colors.LightRed);
    }

    private void OnCountdownUpdate(float time)
    {
        // The cast drops the fraction, so a time of 10.7 shows as +10 followed by the
        // abbreviation.
        hud.ShowInfoText($"+{(int)time} {Strings.UI.SECOND_ABBREVIATION}", Colors.Green);
    }

    private void OnStationStatusChanged(StationStatus status)
    {
        switch (status)
        {
            case StationStatus.Arriving:
                // The as cast gives null when the current piece is not a Station.
                station = Globals.CurrentTrack as Station;
                break;
            case StationStatus.Arrived:
                hud.ShowInfoText(Globals.StopAccuracy.ToString(), RATING_COLORS[Globals.StopAccuracy]);
                break;
            case StationStatus.Missed:
                hud.ShowInfoText(Globals.StopAccuracy.ToString(), RATING_COLORS[Globals.StopAccuracy]);
                // Only a departed train is armed for the next station.
                Globals.StationStatus = StationStatus.Departed;
                break;
            case StationStatus.Departed:
                // Without a captured station nothing is exchanged; clearing it afterwards keeps a
                // later Departed from exchanging again.
                if (station != null)
                    ExchangePassengers(station);
                station = null;
                break;
        }
    }

    /// <summary>
    /// People who boarded ride on in the train; passengers who got off stay with the station.
    /// </summary>
    private void ExchangePassengers(Station station)
    {
        // Both lists are copied with FindAll before RemoveAll runs, since the removal would
        // otherwise lose them. For example, if the station holds A (in the train) and B, and the
        // train holds C (in the train) and D, the station ends with B and D, and the train with C
        // and A.
        List<Person> boarded = station.people.FindAll(p => p.InTrain);
        List<Person> leaving = train.people.FindAll(p => !p.InTrain);
        station.people.RemoveAll(p => p.InTrain);
        train.people.RemoveAll(p => !p.InTrain);
        station.people.AddRange(leaving);
        train.people.AddRange(boarded);
    }
}
