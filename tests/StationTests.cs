/*
 * Station tests: runs reach stations through Play.StopAtNextStation or pass them, then check the
 * stop rating, boarding and alighting riders, the time earned for delivered riders, missed
 * stations, level changes and the removal of passed track pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class StationTests
{
    /// <summary>
    /// Seconds earned per delivered rider for each stop rating, used to recompute the countdown
    /// gain.
    /// </summary>
    private static readonly Dictionary<StopAccuracy, float> BONUS = new()
    {
        { StopAccuracy.Perfect, 2.5f },
        { StopAccuracy.Good, 2.25f },
        { StopAccuracy.Mediocre, 2f },
        { StopAccuracy.Bad, 1.75f },
    };

    [Fact]
    public void StopRatesBoardsRidesAndDeliversForTime()
    {
        Game game = Play.Fresh();
        Play.Key("space");
        Station station = Play.StopAtNextStation();
        Assert.Equal(StationStatus.Arrived, Globals.StationStatus);
        // StopAtNextStation aims at the middle of the zone, which rates Perfect.
        Assert.Equal(StopAccuracy.Perfect, Globals.StopAccuracy);
        Assert.Equal(StopAccuracy.Perfect.ToString(), Play.TextOf(game.hud, "infoText"));
        // The station starts the train itself; W does not during the stop.
        Play.KeyDown("w");
        Play.Seconds(0.5f);
        Play.KeyUp("w");
        Assert.Equal(0, Globals.Speed);

        Assert.True(Play.Until(() => Globals.StationStatus == StationStatus.Departed, 7));
        Play.Frames(1);
        // One frame after departure the station has set the speed to about 10.
        Assert.InRange(Globals.Speed, 9.5f, 10.5f);
        Assert.NotEmpty(game.train.people);
        Assert.All(game.train.people, p => Assert.True(p.InTrain));
        Assert.DoesNotContain(station.people, p => p.InTrain);
        Assert.Equal(game.train.people.Count, Globals.PeopleOnTrain);

        // A large countdown keeps the run from ending before the next station.
        Globals.Countdown = 200;
        Play.KeyDown("w");
        Assert.True(Play.Until(() => Globals.Speed >= 50, 10));
        Play.KeyUp("w");
        Station next = Play.StopAtNextStation();
        float before = 0;
        int riders = 0;
        // Each frame before PeopleOff records the countdown and rider count, so they hold the
        // values from the frame before the riders got off.
        Assert.True(Play.Until(() =>
        {
            if (Globals.StationStatus == StationStatus.PeopleOff)
                return true;
            before = Globals.Countdown;
            riders = Globals.PeopleOnTrain;
            return false;
        }, 3));
        // Gain is riders × bonus × 0.98^(level − 1); for example 10 riders, Perfect, level 2 give
        // 10 × 2.5 × 0.98 = 24.5 s.
        float gained = riders * BONUS[Globals.StopAccuracy] * MathF.Pow(0.98f, Globals.Level - 1);
        Assert.True(riders > 0);
        // The countdown lost one frame and gained the bonus in the step where riders got off.
        Assert.Equal(before - Play.FRAME + gained, Globals.Countdown, 3);
        // The info text shows the gain truncated, so 24.5 s reads as +24.
        Assert.Equal($"+{(int)gained} {Strings.UI.SECOND_ABBREVIATION}", Play.TextOf(game.hud, "infoText"));
        Assert.True(Play.Until(() => Globals.StationStatus == StationStatus.Departed, 5));
        Assert.DoesNotContain(game.train.people, p => !p.InTrain);
        Assert.True(next.people.Count > 15 - riders);
    }

    [Fact]
    public void MissedStationDepartsAndTheNextOneIsRated()
    {
        Game game = Play.Fresh();
        Play.Key("space");
        // Without braking the train runs past the first station, which is rated Miss.
        Assert.True(Play.Until(() => Globals.StopAccuracy == StopAccuracy.Miss, 60));
        Assert.Equal(StationStatus.Departed, Globals.StationStatus);
        Assert.Equal(StopAccuracy.Miss.ToString(), Play.TextOf(game.hud, "infoText"));

        Globals.Countdown = 200;
        Play.StopAtNextStation();
        Assert.Equal(StationStatus.Arrived, Globals.StationStatus);
        Assert.NotEqual(StopAccuracy.Miss, Globals.StopAccuracy);
    }

    [Fact]
    public void LevelsFollowOneAnotherAndAStopCleansUpPassedPieces()
    {
        Game game = Play.Fresh();
        Play.Key("space");
        int pieces = game.trackManager.tracks.Count;
        Assert.True(Play.Until(() => Globals.StationWarning, 60));
        Assert.Equal(Strings.UI.STATION_INCOMING, Play.TextOf(game.hud, "infoText"));
        Assert.True(Play.Until(() => Globals.Level == 2, 60));
        Assert.True(game.trackManager.tracks.Count > pieces);

        Play.StopAtNextStation();
        // A stop removes every off-screen piece except stations.
        Assert.DoesNotContain(game.trackManager.tracks, t => t.OutOfScreen && t is not Station);
    }
}
