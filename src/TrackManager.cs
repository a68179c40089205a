/*
 * Builds and scrolls an endless track. GenerateLevel appends one level: singles, switch sections
 * with obstacles, a random run of singles, then a station, a rating and more singles, which
 * PositionTracks stacks upward from initialOffset. Update moves pieces and obstacles down by the
 * speed offset and raises trackIndex once per passed piece. UpdateCurrentTrackType uses trackIndex
 * to raise the station warning, publish the current piece and generate the next level. On Arrived,
 * CleanupTracks drops passed pieces and shifts all indices back by the same count.
 */
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;
using SFML.System;

public class TrackManager : GameObject
{
    public List<Track> tracks = new List<Track>();
    public List<Obstacle> obstacles = new List<Obstacle>();

    /// <summary>
    /// Indices into tracks around the run of singles before the station. Reaching the start turns
    /// the warning on; reaching the end generates the next level.
    /// </summary>
    private int warningStartIndex;
    private int warningEndIndex;

    /// <summary>
    /// Index of the piece at the train. It rises once for each piece whose OutOfScreen flag flips.
    /// </summary>
    private int trackIndex;

    private static readonly int MAX_TRACKS_BETWEEN_SWITCHES = 4;
    private static readonly int MAX_TRACKS_IN_SWITCHES = 9;
    private static readonly int MAX_TRACKS_BEFORE_STATION = 24;
    private static readonly int TRACKS_AFTER_STATION = 5;
    private static readonly int SWITCH_SEGMENTS = 4;

    public override void Initialize()
    {
        GenerateLevel();
        Globals.StationStatusAction += OnStationStatusChanged;
    }

    public override void Update(float deltaTime)
    {
        var offset = Utils.GetSpeedOffset(deltaTime);
        foreach (var track in tracks.ToArray())
        {
            if (!Globals.IsPaused)
            {
                track.Position = new Vector2f(track.Position.X, track.Position.Y + offset);
            }
            // A piece has passed once its centre is more than YPercentToPixel(20) plus half its
            // size below the origin. For example, a 40 percent switch passes at 20 + 20 percent.
            if (!track.OutOfScreen && track.Position.Y > Utils.YPercentToPixel(20) + Utils.YPercentToPixel(track.PercentSize / 2))
            {
                track.OutOfScreen = true;
                trackIndex++;
            }

            track.Update(deltaTime);
        }
        // This runs after the loop, so it sees this frame's trackIndex. Any level it appends is
        // not in the array being iterated above.
        UpdateCurrentTrackType();

        foreach (var obstacle in obstacles)
        {
            // While paused, obstacles are neither moved nor updated, whereas tracks still get
            // Update.
            if (!Globals.IsPaused)
            {
                obstacle.Position = new Vector2f(obstacle.Position.X, obstacle.Position.Y + offset);
                obstacle.Update(deltaTime);
            }
        }
    }

    public override void Draw(RenderWindow window)
    {
        foreach (var track in tracks)
        {
            track.Draw(window);
        }
        // A second pass draws station people after every track, so no later piece covers them.
        foreach (var track in tracks)
        {
            if (track is Station station)
            {
                station.people.ForEach((Person p) =>{
                    p.Draw(window);
                });
            }
        }
        foreach (var obstacle in obstacles)
        {
            obstacle.Draw(window);
        }
    }

    private void GenerateLevel(float initialOffset = 0)
    {
        // Level rises first, and Station reads it for the time-decay factor.
        Globals.Level++;
        List<Track> newTracks = new List<Track>();
        int intermediateAmount = 0;

        // Each level opens with two singles. Then comes one switch section if initialOffset is 0,
        // as when called from Initialize, and SWITCH_SEGMENTS sections for any other offset.
        newTracks.Add(new Single());
        newTracks.Add(new Single());

        // Switch off section
        for (int i = 0; i < (initialOffset == 0 ? 1 : SWITCH_SEGMENTS); i++)
        {
            newTracks.AddRange(GenerateSwitchSection());
        }

        // Indices are absolute in tracks, hence + tracks.Count, since existing pieces come before
        // newTracks after AddRange. This one marks the last switch-section piece.
        warningStartIndex = newTracks.Count - 1 + tracks.Count;
        // Between 12 and 24 singles, from GetRandomInt(12, 24), lead up to the station.
        intermediateAmount = Utils.GetRandomInt(MAX_TRACKS_BEFORE_STATION / 2, MAX_TRACKS_BEFORE_STATION);
        // Random setup to reach the station
        for (int i = 0; i < intermediateAmount; i++)
        {
            newTracks.Add(new Single());
        }
        // The last single before the Station. Generating the next level moves both indices into
        // that level, so it runs once per level.
        warningEndIndex = newTracks.Count - 1 + tracks.Count;

        newTracks.Add(new Station());
        newTracks.Add(new Single());
        newTracks.Add(new Rating());
        // Setup after station
        for (int i = 0; i < TRACKS_AFTER_STATION; i++)
        {
            newTracks.Add(new Single());
        }

        // Pieces are placed before they join tracks, so only initialOffset fixes where they go.
        PositionTracks(newTracks, initialOffset);
        tracks.AddRange(newTracks);
    }

    private List<Track> GenerateSwitchSection()
    {
        List<Track> tracks = new List<Track>();
        // Skip random amount of tracks in-between switches
        int midSingleAmount = Utils.GetRandomInt(MAX_TRACKS_BETWEEN_SWITCHES / 2, MAX_TRACKS_BETWEEN_SWITCHES);
        // GetRandomInt(2, 4) singles lead into each switch.
        for (int i = 0; i < midSingleAmount; i++)
        {
            tracks.Add(new Single());
        }

        //Generate a random switch section
        int midAmount = Utils.GetRandomInt(MAX_TRACKS_IN_SWITCHES / 3, MAX_TRACKS_IN_SWITCHES);
        // When isTriple is true, the section is built from Double pieces; otherwise it uses Triple
        // pieces. GetRandomInt(3, 9) body pieces sit between the opening switch and its reversed
        // 180-degree twin.
        var isTriple = Utils.GetRandomInt(0, 2) == 0 ? true : false;
        tracks.Add(!isTriple ? new TripleSwitch() : new DoubleSwitch());
        for (int i = 0; i < midAmount; i++)
        {
            tracks.Add(!isTriple ? new Triple() : new Double());
        }
        tracks.Add(!isTriple ? new TripleSwitch(true) : new DoubleSwitch(true));

        return tracks;
    }

    private void PositionTracks(List<Track> newTracks, float initialOffset)
    {
        // gridSize counts in units of YPercentToPixel(20), starting at 2 and falling one unit per
        // piece. A 40 percent switch also subtracts 0.5 before and after placement, and the 80
        // percent station 1.5, so neighbouring pieces meet edge to edge.
        float gridSize = 2;
        foreach (var track in newTracks)
        {
            float passAmount = 0;
            if (track is Station)
            {
                // A Rating adds 1.5 before placement, then loses 0.5 and 1 after it, for a net of
                // 0. It is drawn 1.5 units back over earlier pieces and takes no slot, so the next
                // piece lands where the Rating would have gone.
                passAmount = 1.5f;
            }
            else if (track is TripleSwitch or DoubleSwitch)
            {
                passAmount = 0.5f;
            }
            gridSize -= passAmount;
            if (track is Rating)
            {
				gridSize += 1.5f;
			}
			// Position is set before Initialize because Station places its people from it.
			track.Position = new Vector2f(0, Utils.YPercentToPixel(20) * gridSize + initialOffset);
            if (track is Rating)
            {
                gridSize -= 0.5f;
            }
            gridSize -= passAmount;
            track.Initialize();
            gridSize -= 1;
            // Only the opening switch (rotation 0) gets obstacles, placed above it, further along
            // the scroll.
            if (track is DoubleSwitch or TripleSwitch)
            {
                if (track.Rotation == 0)
                {
                    AddObstacles(track.Position, track is TripleSwitch);
                }
            }
        }
    }

    private void UpdateCurrentTrackType()
    {
        if (trackIndex >= warningEndIndex)
        {
            // The offset passed is the top edge of the current last piece, and PositionTracks
            // counts its grid from it.
            GenerateLevel(tracks.Last().Position.Y - Utils.YPercentToPixel(tracks.Last().PercentSize / 2));
            Globals.StationWarning = false;
        }
        else if (trackIndex >= warningStartIndex)
        {
            Globals.StationWarning = true;
        }

        // Globals.CurrentTrack changes only when the kind of piece changes, for example from
        // Single to DoubleSwitch.
        var track = tracks[trackIndex];
        if (track.GetType() != Globals.CurrentTrack.GetType())
        {
            Globals.CurrentTrack = track;
            // Entering a Single recentres the train's alignment.
            if (Globals.CurrentTrack is Single)
            {
                Globals.CurrentTrainAllignment = TrainAllignment.Center;
            }
        }
    }

    public override void Resize(RenderWindow window)
    {
        foreach(var track in tracks)
        {
            track.Resize(window);
        }
        foreach(var obstacle in obstacles)
        {
            obstacle.Resize(window);
        }
    }

    private void OnStationStatusChanged(StationStatus status)
    {
        if (status == StationStatus.Arrived)
        {
            CleanupTracks();
        }
    }

    /// <summary>
    /// Remove objects from the list that are off-screen or collided, but for a running power cut
    /// </summary>
    /// <param name="all">Set to true to remove all Tracks</param>
    public void CleanupTracks(bool all = false)
    {
        if (!all)
        {
            int oldTrackAmount = tracks.Count;
            // A passed Station stays until its Y reaches YPercentToPixel(PercentSize) plus
            // YPercentToPixel(100); every other passed piece goes.
            tracks = tracks.FindAll(t => !t.OutOfScreen || (t is Station && t.Position.Y < Utils.YPercentToPixel(t.PercentSize) + Utils.YPercentToPixel(100)));
            int amount = oldTrackAmount - tracks.Count;

            // A power cut that is still running stays, so that its Update can end it.
            obstacles = obstacles.FindAll(o => o is NoPower { Collided: true } || !o.Collided && o.Position.Y < Utils.YPercentToPixel(100));

            // Each removed piece had OutOfScreen set, which raised trackIndex once when it passed,
            // so all three indices move back by the removed count. For example, removing 12 takes
            // trackIndex from 30 to 18.
            trackIndex -= amount;
            warningEndIndex -= amount;
            warningStartIndex -= amount;
        }
        else
        {
            // A full clean-up first unsubscribes every Station so that discarded stations stop
            // reacting to status broadcasts.
            tracks.ForEach(t =>
            {
                if (t is Station station)
                {
                    station.RemoveListener();
                }
            });
            tracks = new List<Track>();
            obstacles = new List<Obstacle>();
        }
    }

    private void AddObstacles(Vector2f position, bool isTriple = false)
    {
        if (isTriple)
        {
            // A lane is skipped when GetRandomInt(0, 4) returns 0.
            for (int i = 0; i < 3; i++)
            {
                if (Utils.GetRandomInt(0, 4) == 0)
                    continue;
                int direction = 0;
                switch (i)
                {
                    case 0: direction = -12; break;
                    case 1: direction = 0; break;
                    case 2: direction = 12; break;
                }
                // Lane X is XPercentToPixel(12) × direction / 32 from the switch, with -12, 0 and
                // 12 for three lanes. The obstacle sits YPercentToPixel(20 to 30) above the
                // switch.
                obstacles.Add(CreateRandomObstacle(new Vector2f(position.X + Utils.XPercentToPixel(12) * direction / 32, position.Y - Utils.YPercentToPixel(Utils.GetRandomInt(20, 30)))));
            }
        }
        else
        {
            // Double sections use lanes at -7 and 7 and a distance of 25 to 30 percent.
            for (int i = 0; i < 2; i++)
            {
                if (Utils.GetRandomInt(0, 4) == 0)
                    continue;
                int direction = 0;
                switch (i)
                {
                    case 0: direction = -7; break;
                    case 1: direction = 7; break;
                }
                obstacles.Add(CreateRandomObstacle(new Vector2f(position.X + Utils.XPercentToPixel(12) * direction / 32, position.Y - Utils.YPercentToPixel(Utils.GetRandomInt(25, 30)))));
            }
        }
    }

    private Obstacle CreateRandomObstacle(Vector2f position)
    {
        // Values 0 and 1 give Wood, 2 NoPower and 3 Fog. The Wood default covers any other value.
        var rand = Utils.GetRandomInt(0, 4);
        Obstacle obstacle = new Wood();
        switch (rand)
        {
            case 0:
            case 1:
                obstacle = new Wood();
                break;
            case 2:
                obstacle = new NoPower();
                break;
            case 3:
                obstacle = new Fog();
                break;
        }
        // Initialize runs before Position is assigned. Update(0) then moves the sprites into place
        // and sets CollisionRect while adding no time to any timer.
        obstacle.Initialize();
        obstacle.Position = new Vector2f(position.X, position.Y);
        obstacle.Update(0);

        return obstacle;
    }
}
