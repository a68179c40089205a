/*
 * Animates the player's train and tracks its position: an engine, coupling and carriage sprite
 * that stay at a fixed screen height, plus the passengers riding in it. Each frame, Update ties
 * the engine sound to Globals.Speed, applies any smooth speed change and calls
 * UpdateTrackProgress. That method detects a new Globals.CurrentTrack and then either slides the
 * sprites sideways through a switch, measures how far the train has run into a station, or snaps
 * everything to its lane. Progress values grow by distance travelled divided by a fraction of
 * window height, so they do not depend on resolution.
 */
using SFML.Graphics;
using SFML.System;
using System.Collections.Generic;

public class Train : GameObject, ICollidable
{
    private Sprite train = new Sprite();
    private Sprite carriage = new Sprite();
    private Sprite coupling = new Sprite();
    private Vector2f initialTrainPosition, finishTrainPosition;
    private Vector2f? initialCarriagePosition, finishCarriagePosition;
    private Vector2f? initialCouplingPosition, finishCouplingPosition;
    private float couplingDrawOffset;
    private float carriageDrawOffset;
    private float maxAngle;
    /// <summary>
    /// Fraction of the way through the current switch. It starts at SWITCH_OFFSET, so the sprites
    /// hold still for a short distance, and then the engine, coupling and carriage move in turn
    /// over [0,1], (0.2,1.2) and (0.5,1.5).
    /// </summary>
    private float switchProgress = 0;
    /// <summary>
    /// Fraction of the way through a station, measured against 80% of window height; 0.75 to 1.25
    /// is the stopping zone.
    /// </summary>
    private float stationProgress = 0;
    private static readonly float CARRIAGE_LERP_OFFSET = 0.5f;
    private static readonly float COUPLING_LERP_OFFSET = 0.2f;
    private static readonly float SWITCH_OFFSET = -0.35f;
    private static readonly float MIN_STATION_PROGRESS = 0.75f;
    private static readonly float MAX_STATION_PROGRESS = 1.25f;
    /// <summary>
    /// Stop grades by stationProgress, best around 1.0. Bounds are exclusive and the ranges don't
    /// overlap, so enumeration order doesn't matter. A value exactly on a bound or outside
    /// 0.75–1.20 matches no range. For example, a stop at 1.00 is Perfect and a stop at 0.85 is
    /// Mediocre.
    /// </summary>
    private readonly static Dictionary<(float, float), StopAccuracy> ACCURACY_THRESHOLDS = new()
    {
        { (0.75f, 0.82f), StopAccuracy.Bad },
        { (0.82f, 0.88f), StopAccuracy.Mediocre },
        { (0.88f, 0.94f), StopAccuracy.Good },
        { (0.94f, 1.09f), StopAccuracy.Perfect },
        { (1.09f, 1.12f), StopAccuracy.Good },
        { (1.12f, 1.15f), StopAccuracy.Mediocre },
        { (1.15f, 1.20f), StopAccuracy.Bad },
    };

    /// <summary>
    /// A rectangle one third of the engine's width, centered on the engine; during a switch it
    /// already uses the destination lane.
    /// </summary>
    public IntRect CollisionRect { get; set; }
    

    /// <summary>
    /// Passengers are updated with the train, drawn beneath it, and sent each wood collision.
    /// </summary>
    public List<Person> people = new();

    private float speedTime = 0;
    private float speedDuration = 0;
    private float speedFactor = 0;

    private Track prevTrack = new();

    

    public override void Draw(RenderWindow window)
    {
        foreach (Person p in people)
        {
            p.Draw(window);
        }
        window.Draw(coupling);
        window.Draw(train);
        window.Draw(carriage);
    }

    public override void Initialize()
    {
        // The engine sound loops from the start at volume 0, and Update raises the volume once the
        // game is unpaused.
        AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Loop = true;
        AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Volume = 0;
        AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Play();

        train = new Sprite(AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRAIN));
        carriage = new Sprite(AssetManager.Instance.GetTexture(Strings.Asset.Texture.CARRIAGE));
        coupling = new Sprite(AssetManager.Instance.GetTexture(Strings.Asset.Texture.COUPLING));
    }

    public override void Update(float deltaTime)
    {
        if (Globals.IsPaused)
        {
            AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Volume = 0;
            return;
        }

        // Pitch and volume grow linearly with speed: at speed 50 the pitch is 50 / 500 + 0.5 = 0.6
        // and the volume is 50 / 10 + 2 = 7.
        AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Pitch = (Globals.Speed / 500f) + .5f;
        AssetManager.Instance.GetSound(Strings.Asset.Sound.TRAIN).Volume = (Globals.Speed / 10) + 2;

        UpdateTrackProgress(deltaTime);

        if (speedTime < speedDuration)
        {
            speedTime += deltaTime;
            // Each frame scales speed by 1 + deltaTime × factor / 50, so the change is
            // proportional to the current speed; factor −50 over a 0.1 s frame multiplies it by
            // 0.9. A speed of 0 stays 0, and the clamp matters only when one frame's factor is
            // below −50 / deltaTime.
            Globals.Speed += deltaTime * speedFactor / 50f * Globals.Speed;

            if (Globals.Speed < 0) Globals.Speed = 0;
        }

        foreach (Person p in people)
        {
            p.Update(deltaTime);
        }
    }

    public void UpdateTrackProgress(float deltaTime)
    {
        // Reacting only to a change of track means entering a switch or station resets its
        // progress once, not every frame.
        if (prevTrack != Globals.CurrentTrack)
        {
            if (Globals.CurrentTrack is DoubleSwitch || Globals.CurrentTrack is TripleSwitch)
            {
                switchProgress = SWITCH_OFFSET;
            }
            if (Globals.CurrentTrack is Station)
            {
                stationProgress = 0;
            }

            prevTrack = Globals.CurrentTrack;
        }

        // This branch keeps running after the switch track is left, until the carriage finishes at
        // 1.5; SetDefaultPositionsAndRotations then puts switchProgress back to 0.
        if ((switchProgress < 1 + CARRIAGE_LERP_OFFSET && switchProgress != 0) || (Globals.CurrentTrack is DoubleSwitch || Globals.CurrentTrack is TripleSwitch))
        {
            // At 1080 px height, speed 50 and a 0.016 s frame, the offset is 50 × 5.4 × 0.016 =
            // 4.32 px, so progress grows by 4.32 / 432 = 0.01.
            switchProgress += Utils.GetSpeedOffset(deltaTime) / Utils.YPercentToPixel(40);

            // This runs on each frame while progress is at or below zero and the engine is
            // untilted, so the lever can still pick the lane until the sprites start moving.
            if (switchProgress <= 0 && train.Rotation == 0)
            {
                InitializePositionsAndRotations();
            }

            UpdateTrainPositionAndRotation();
            UpdateCarriagePositionAndRotation();
            UpdateCouplingPositionAndRotation();
        }
        else if ((stationProgress != 0 && stationProgress < MAX_STATION_PROGRESS) || Globals.CurrentTrack is Station)
        {
            HandleStationPosition(deltaTime);
        }
        else
        {
            SetDefaultPositionsAndRotations();
        }
    }


    public override void Resize(RenderWindow window)
    {
        // The engine and carriage are scaled to 20% of window height, and the coupling to 2.5% by
        // 3.75%.
        train.Scale = new Vector2f(Utils.YPercentToPixel(20) / train.TextureRect.Height, Utils.YPercentToPixel(20) / train.TextureRect.Height);
        carriage.Scale = new Vector2f(Utils.YPercentToPixel(20) / carriage.TextureRect.Height, Utils.YPercentToPixel(20) / carriage.TextureRect.Height);
        coupling.Scale = new Vector2f(Utils.YPercentToPixel(2.5f) / coupling.TextureRect.Width,
            Utils.YPercentToPixel(3.75f) / coupling.TextureRect.Height);

        // Bottom-center origins make each Position the sprite's bottom-middle point.
        train.Origin = new Vector2f(train.GetLocalBounds().Width / 2, train.GetLocalBounds().Height);
        carriage.Origin = new Vector2f(carriage.GetLocalBounds().Width / 2, carriage.GetLocalBounds().Height);
        coupling.Origin = new Vector2f(coupling.GetLocalBounds().Width / 2, coupling.GetLocalBounds().Height);

        // Each offset is a sprite's on-screen height minus a little over one scaled texel row of
        // the coupling. The coupling therefore sits under the engine and the carriage under the
        // coupling, each overlapping the piece above by that small amount.
        couplingDrawOffset = (coupling.GetGlobalBounds().Height - (coupling.GetGlobalBounds().Height / (coupling.TextureRect.Height - 1)));
        carriageDrawOffset = (carriage.GetGlobalBounds().Height - (coupling.GetGlobalBounds().Height / (coupling.TextureRect.Height - 1)));

        // X is the alignment's integer value times the engine's scale factor, so TrainAllignment
        // values act as lane offsets in engine texture pixels.
        train.Position = new Vector2f((int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height, Utils.YPercentToPixel(40));
        carriage.Position = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + carriageDrawOffset + couplingDrawOffset
        );
        coupling.Position = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + couplingDrawOffset
        );
    }

    /// <summary>
    /// Starts a speed change that Update applies for the given number of seconds, replacing any
    /// change already in progress.
    /// </summary>
    public void SetSpeedSmooth(float factor, float duration)
    {
        speedTime = 0;
        speedDuration = duration;
        speedFactor = factor;
    }

    private void InitializePositionsAndRotations()
    {
        // Only a switch with rotation 0 reads the lever; a switch rotated by 180 keeps the current
        // lane.
        if (Globals.CurrentTrack is TripleSwitch && Globals.CurrentTrack.Rotation == 0)
        {
            switch (Globals.LeverDirection)
            {
                case LeverDirection.Straight:
                    Globals.CurrentTrainAllignment = TrainAllignment.Center;
                    break;
                case LeverDirection.Left:
                    Globals.CurrentTrainAllignment = TrainAllignment.TripleLeft;
                    break;
                case LeverDirection.Right:
                    Globals.CurrentTrainAllignment = TrainAllignment.TripleRight;
                    break;
            }
        }
        else if (Globals.CurrentTrack is DoubleSwitch && Globals.CurrentTrack.Rotation == 0)
        {
            switch (Globals.LeverDirection)
            {
                case LeverDirection.Straight:
                    // GetRandomInt(0, 2) returns 0 or 1, so with the lever straight the train
                    // takes either side with equal odds.
                    if (Utils.GetRandomInt(0, 2) == 0) Globals.CurrentTrainAllignment = TrainAllignment.DoubleLeft;
                    else Globals.CurrentTrainAllignment = TrainAllignment.DoubleRight;
                    break;
                case LeverDirection.Left:
                    Globals.CurrentTrainAllignment = TrainAllignment.DoubleLeft;
                    break;
                case LeverDirection.Right:
                    Globals.CurrentTrainAllignment = TrainAllignment.DoubleRight;
                    break;
            }
        }

        if (Globals.CurrentTrack is DoubleSwitch) maxAngle = DoubleSwitch.SwitchAngle;
        else if (Globals.CurrentTrack is TripleSwitch) maxAngle = TripleSwitch.SwitchAngle;

        // The tilt leans toward the chosen side and is zero for the center lane.
        switch (Globals.CurrentTrainAllignment)
        {
            case TrainAllignment.TripleLeft:
            case TrainAllignment.DoubleLeft:
                maxAngle *= -1;
                break;
            case TrainAllignment.Center:
                maxAngle *= 0;
                break;
            case TrainAllignment.DoubleRight:
            case TrainAllignment.TripleRight:
                maxAngle *= 1;
                break;
        }

        // On a switch rotated by 180 the sign flips and the target X is 0. For example, from
        // DoubleLeft the angle becomes −SwitchAngle × −1 = +SwitchAngle while the engine slides
        // back toward the center.
        if (Globals.CurrentTrack.Rotation == 180)
        {
            maxAngle *= -1;
        }

        // Start points are the sprites' current positions, so the slide begins wherever they are.
        initialTrainPosition = train.Position;
        initialCarriagePosition = carriage.Position;
        initialCouplingPosition = coupling.Position;

        if (Globals.CurrentTrack.Rotation == 180)
        {
            finishTrainPosition = new Vector2f(0,
            Utils.YPercentToPixel(40));

            finishCarriagePosition = new Vector2f(
            0,
            Utils.YPercentToPixel(40) + carriageDrawOffset + couplingDrawOffset);

            finishCouplingPosition = new Vector2f(
            0,
            Utils.YPercentToPixel(40) + couplingDrawOffset);
        }
        else
        {
            finishTrainPosition = new Vector2f((int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height, Utils.YPercentToPixel(40));

            finishCarriagePosition = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + carriageDrawOffset + couplingDrawOffset);

            finishCouplingPosition = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + couplingDrawOffset);
        }

        // Built from the target position, so collision checks use the destination lane for the
        // whole slide.
        CollisionRect = new IntRect(
            (int)finishTrainPosition.X - (int)train.GetGlobalBounds().Width / 6,
            (int)finishTrainPosition.Y - (int)train.GetGlobalBounds().Height + ((int)coupling.GetGlobalBounds().Height / 2),
            (int)train.GetGlobalBounds().Width / 3,
            (int)train.GetGlobalBounds().Height);
    }

    private void SetDefaultPositionsAndRotations()
    {
        train.Position = new Vector2f((int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height, Utils.YPercentToPixel(40));
        carriage.Position = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + carriageDrawOffset + couplingDrawOffset);
        coupling.Position = new Vector2f(
            (int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / train.TextureRect.Height,
            Utils.YPercentToPixel(40) + couplingDrawOffset);

        CollisionRect = new IntRect(
            (int)train.Position.X - (int)train.GetGlobalBounds().Width / 6,
            (int)train.Position.Y - (int)train.GetGlobalBounds().Height + ((int)coupling.GetGlobalBounds().Height / 2),
            (int)train.GetGlobalBounds().Width / 3,
            (int)train.GetGlobalBounds().Height);

        train.Rotation = 0;
        carriage.Rotation = 0;
        coupling.Rotation = 0;

        switchProgress = 0;
    }

    private void HandleStationPosition(float deltaTime)
    {
        stationProgress += Utils.GetSpeedOffset(deltaTime) / Utils.YPercentToPixel(80);
        // Status moves from Departed to Arriving only within the first 75% of the station.
        if (stationProgress < MIN_STATION_PROGRESS && Globals.StationStatus == StationStatus.Departed) Globals.StationStatus = StationStatus.Arriving;

        // A stop counts only at zero speed inside the zone, and only once per arrival, because the
        // status then leaves Arriving.
        if (Globals.Speed == 0 && stationProgress > MIN_STATION_PROGRESS && Globals.StationStatus == StationStatus.Arriving)
        {
            foreach (KeyValuePair<(float, float), StopAccuracy> pair in ACCURACY_THRESHOLDS)
            {
                if (stationProgress > pair.Key.Item1 && stationProgress < pair.Key.Item2)
                {
                    Globals.StopAccuracy = pair.Value;
                    break;
                }
            }
            Globals.StationStatus = StationStatus.Arrived;
        }
        else if (stationProgress > MAX_STATION_PROGRESS - 0.05f && Globals.StationStatus == StationStatus.Arriving)
        {
            Globals.StopAccuracy = StopAccuracy.Miss;
            Globals.StationStatus = StationStatus.Missed;
        }
    }

    private void UpdateTrainPositionAndRotation()
    {
        if (switchProgress > 0 && switchProgress <= 1)
        {
            train.Position = Utils.Lerp(initialTrainPosition, finishTrainPosition, switchProgress);

            // Rotation rises linearly to maxAngle at the halfway point and returns to 0 at the
            // end; at progress 0.25 it is half of maxAngle.
            if (switchProgress < 0.5f)
            {
                train.Rotation = Utils.Lerp(new Vector2f(0, 0), new Vector2f(maxAngle, 0), switchProgress * 2).X;
            }
            else
            {
                train.Rotation = Utils.Lerp(new Vector2f(maxAngle, 0), new Vector2f(0, 0), (switchProgress - 0.5f) * 2).X;
            }
        }
    }

    private void UpdateCarriagePositionAndRotation()
    {
        // The carriage follows the same path shifted back by 0.5, so it starts turning as the
        // engine reaches the middle.
        float localProgress = switchProgress - CARRIAGE_LERP_OFFSET;
        if (localProgress > 0 && localProgress < 1)
        {
            carriage.Position = Utils.Lerp(initialCarriagePosition.GetValueOrDefault(), finishCarriagePosition.GetValueOrDefault(), localProgress);

            if (localProgress < 0.5f)
            {
                carriage.Rotation = Utils.Lerp(new Vector2f(0, 0), new Vector2f(maxAngle, 0), localProgress * 2).X;
            }
            else
            {
                carriage.Rotation = Utils.Lerp(new Vector2f(maxAngle, 0), new Vector2f(0, 0), (localProgress - 0.5f) * 2).X;
            }
        }
    }

    private void UpdateCouplingPositionAndRotation()
    {
        float localProgress = switchProgress - COUPLING_LERP_OFFSET;
        if (localProgress > 0 && localProgress < 1)
        {
            coupling.Position = Utils.Lerp(initialCouplingPosition.GetValueOrDefault(), finishCouplingPosition.GetValueOrDefault(), localProgress);

            if (localProgress < 0.5f)
            {
                coupling.Rotation = Utils.Lerp(new Vector2f(0, 0), new Vector2f(maxAngle, 0), localProgress * 2).X;
            }
            else
            {
                coupling.Rotation = Utils.Lerp(new Vector2f(maxAngle, 0), new Vector2f(0, 0), (localProgress - 0.5f) * 2).X;
            }
        }
    }

    public void OnWoodCollision(int amount)
    {
        foreach (Person p in people)
        {
            p.OnTrainWoodCollision(amount);
        }
    }
}
