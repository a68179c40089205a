/*
 * Holds the game's shared mutable state as static members that code across the game reads and
 * writes: window size, speed, distance, countdown, level, lever, track and station progress, plus
 * the pause and game-over flags. Two properties and one method raise optional callbacks so that
 * listeners learn of changes. StationWarning fires only when its value actually changes,
 * StationStatus fires on every assignment, and AddTimeToCountdown fires on every call.
 */
using System;
using SFML.System;

public static class Globals
{
    public static Action<bool>? StationWarningAction;
    public static Action<StationStatus>? StationStatusAction;
    public static Action<float>? CountdownUpdateAction;

    public static bool StationWarning
    {
        get
        {
            return _StationWarning;
        }
        set
        {
            if (_StationWarning != value)
            {
                _StationWarning = value;
                StationWarningAction?.Invoke(value);
            }
        }
    }

    public static readonly bool DebugMode = false;
    public static Vector2i WindowSize { get; set; } = new Vector2i(1920, 1080);

    public static float Time { get; set; } = 0;
    public static float Countdown { get; set; } = 60;
    public static float Speed = 50;
    public static float Distance = 0;
    public static int Level = 0;
    public static int PeopleOnTrain = 0;
    public static LeverDirection LeverDirection = LeverDirection.Straight;
    public static Track CurrentTrack = new();
    public static TrainAllignment CurrentTrainAllignment = TrainAllignment.Center;
    public static StopAccuracy StopAccuracy = StopAccuracy.Perfect;

    public static bool IsPaused = true;
    public static bool IsGameOver = false;

    private static bool _StationWarning = false;
    public static bool IsFirstStation = true;
    public static readonly int TimeWarning = 10;
    public static bool TimeWarningShown = false;

    public static bool NoPower = false;

    private static StationStatus _StationStatus = StationStatus.Departed;
    public static StationStatus StationStatus
    {
        get
        {
            return _StationStatus;
        }
        set
        {
            _StationStatus = value;
            StationStatusAction?.Invoke(value);
        }
    }


    /// <summary>
    /// Adds the given seconds and re-arms the warning once the total is above TimeWarning. For
    /// example, 8 + 5 = 13 clears TimeWarningShown, while 3 + 5 = 8 leaves it set. Listeners
    /// receive the amount added, not the new total.
    /// </summary>
    public static void AddTimeToCountdown(float time)
    {
        Countdown += time;
        if (Countdown > TimeWarning) TimeWarningShown = false;
        CountdownUpdateAction?.Invoke(time);
    }
}
