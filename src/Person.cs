/*
 * Passenger on a station platform, drawn from a random 3x3 cell of the people texture with a
 * random offset and a turn of a multiple of 90 degrees. Globals.StationStatusAction drives what it
 * does: on PeopleOff, platform people move into the train; on Arrived, riders step out sideways;
 * on Departed, people left on the platform unsubscribe. Every move shares one animation in which
 * animationTime counts up from a negative delay to animationDuration while position and rotation
 * are lerped. OnTrainWoodCollision can throw a rider off with a spin and a delayed scream.
 */
using SFML.Graphics;
using SFML.System;

public class Person : GameObject
{
    SFML.Graphics.Sprite sprite = new Sprite();
    public bool InTrain;

    /// <summary>
    /// The offset from the center of the track
    /// </summary>
    public Vector2f Offset { get; set; }

    /// <summary>
    /// The position of the center of the sprite
    /// </summary>
    public Vector2f Position
    {
        get { return sprite.Position; }
        set { sprite.Position = value; }
    }

    /// <summary>
    /// soundTime starts equal to soundTimeout, so no scream is pending until OnTrainWoodCollision
    /// sets soundTime to zero.
    /// </summary>
    private float soundTime = 1f;
    private float soundTimeout = 1f;

    private Vector2f startPosition;
    private Vector2f targetPosition;
    private float startRotation;
    private float targetRotation;
    private float animationDuration;
    private float animationTime;

    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.PEOPLE);
        // The cell sits at row 3*n, with n from GetRandomInt(0, 9).
        sprite.TextureRect = new IntRect(0, 3 * Utils.GetRandomInt(0, 9), 3, 3);
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(2) / sprite.TextureRect.Height, Utils.YPercentToPixel(2) / sprite.TextureRect.Height);
        // The offset is added to the position Station assigned before calling Initialize, so
        // Position has to be set first.
        Offset = new Vector2f(Utils.GetRandomInt(-5, 5), Utils.GetRandomInt(-5, 5));
        sprite.Position = new Vector2f(sprite.Position.X + Offset.X, sprite.Position.Y + Offset.Y);
        sprite.Rotation = Utils.GetRandomInt(0, 4) * 90;
        // Centring the origin makes the 90-degree turns rotate the figure in place.
        sprite.Origin = new Vector2f(sprite.GetLocalBounds().Width / 2, sprite.GetLocalBounds().Height / 2);
        // The handler unsubscribes itself only in the Departed case, and only for people still on
        // the platform.
        Globals.StationStatusAction += OnStationStatusChanged;
    }

    public override void Update(float deltaTime)
    {
        if (Globals.IsPaused)
            return;
        // Platform people scroll by the same per-frame offset TrackManager applies to tracks.
        // Riders do not scroll.
        if(!InTrain)
        Position = new Vector2f(Position.X, Position.Y + Utils.GetSpeedOffset(deltaTime));
        // While an animation runs, the lerp overwrites Position, so the scroll above is undone.
        // The target is scrolled at the end of this block instead.
        if (animationTime < animationDuration)
        {
            animationTime += deltaTime;
            // animationTime can start as low as -0.5, which holds the person still until the clock
            // reaches zero.
            if (animationTime > 0)
            {
                Position = Utils.Lerp(startPosition, targetPosition, (animationTime) / animationDuration);
                // Rotation is lerped as the X component of two vectors, reusing the vector Lerp
                // for a scalar.
                sprite.Rotation = Utils.Lerp(new Vector2f(startRotation, 0f), new Vector2f(targetRotation, 0), (animationTime) / animationDuration).X;
            }
            // The scream waits until soundTime passes soundTimeout, the negated start delay. For
            // example, a start of -0.3 gives a 0.3 delay. With a delay of zero, soundTime is never
            // below soundTimeout, so no scream plays.
            if (soundTime < soundTimeout)
            {
                soundTime += deltaTime;
                if(soundTime > soundTimeout)
                {
                    AssetManager.Instance.GetSound(Strings.Asset.Sound.SCREAMS[Utils.GetRandomInt(0, 5)]).Play();
                }
            }
            // Moving the target with the track makes the person land where the scenery has moved
            // to.
            targetPosition.Y += Utils.GetSpeedOffset(deltaTime);
        }
        else if (InTrain && Globals.StationStatus == StationStatus.Arrived)
        {
            // Once the sideways exit has ended while the train is still Arrived, a rider starts a
            // new leg. It keeps its X and heads for YPercentToPixel(50) plus one sprite height.
            animationTime = 0;
            startPosition = Position;
            targetPosition = new Vector2f(Position.X, Utils.YPercentToPixel(50) + sprite.GetGlobalBounds().Height);
        }
    }

    public override void Draw(RenderWindow window)
    {
        if(InTrain && Globals.StationStatus == StationStatus.Departed)
        {
            return;
        }
        window.Draw(sprite);
        DebugDraw.DrawDebugRect(sprite.GetGlobalBounds(), window, Color.Red);
    }

    public override void Resize(RenderWindow window)
    {
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(2) / sprite.TextureRect.Height, Utils.YPercentToPixel(2) / sprite.TextureRect.Height);
        sprite.Origin = new Vector2f(sprite.GetLocalBounds().Width / 2, sprite.GetLocalBounds().Height / 2);
    }
    private void OnStationStatusChanged(StationStatus status)
    {
        if (status == StationStatus.Arrived)
        {
            if (InTrain)
            {
                var mod = Utils.GetRandomInt(0, 2) == 0 ? -1 : 1;
                // Integer division leaves whole percents. For example, 57 / 10 = 5, so the rider
                // steps 5 percent of the width to the side chosen by mod.
                targetPosition = new Vector2f(Position.X + Utils.XPercentToPixel(Utils.GetRandomInt(40, 70) / 10 * mod), Position.Y);
                animationTime = Utils.GetRandomInt(-50, 0) / 100f;
                animationDuration = 1f;
                startPosition = Position;
            }
        }
        if (status == StationStatus.PeopleOff)
        {
            // People on the platform, no more than one window height above, board the train. Those
            // below YPercentToPixel(40) get a target row between 44 and 50 percent, the rest one
            // between 25 and 38, and X = 0 is the track's centre line. Riders and people too far
            // up are set to InTrain false, which ends the ride for those who stepped out at
            // Arrived.
            if (!InTrain && Position.Y > -Globals.WindowSize.Y)
            {
                if (Position.Y > Utils.YPercentToPixel(40))
                {
                    targetPosition = new Vector2f(0, Utils.GetRandomInt((int)Utils.YPercentToPixel(44), (int)Utils.YPercentToPixel(50)));
                }
                else
                {
                    targetPosition = new Vector2f(0, Utils.GetRandomInt((int)Utils.YPercentToPixel(25), (int)Utils.YPercentToPixel(38)));
                }
                animationTime = Utils.GetRandomInt(-50, 0) / 100f;
                animationDuration = 1f;
                startPosition = Position;
                InTrain = true;
            }else
                InTrain = false;
        }
        if(status == StationStatus.Departed)
        {
            // Only platform people in range stop listening. Riders keep their handler for the next
            // stop.
            if(Position.Y > -Globals.WindowSize.Y && !InTrain)
            {
                Globals.StationStatusAction -= OnStationStatusChanged;
            }
        }
    }

    public void OnTrainWoodCollision(int amount)
    {
        // The chance rises with amount. With amount 5, the roll gets +10 and must beat 90, so
        // rolls above 80 throw the rider off.
        if(Utils.GetRandomInt(0, 100) + (amount * 2) > 90)
        {
            InTrain = false;
            var mod = Utils.GetRandomInt(0, 2) == 0 ? -1 : 1;
            // The rider flies 55 percent of the width to a random side and up by Speed / 1.5
            // percent of the height.
            targetPosition = new Vector2f(Position.X + Utils.XPercentToPixel(55) * mod, Position.Y - Utils.YPercentToPixel(Globals.Speed / 1.5f));
            animationTime = Utils.GetRandomInt(-50, 0) / 100f;
            animationDuration = 1.5f;
            // The start X comes from Globals.CurrentTrainAllignment cast to int, times
            // YPercentToPixel(20) / 32, not from the person's own X.
            startPosition = new Vector2f((int)Globals.CurrentTrainAllignment * Utils.YPercentToPixel(20) / 32, Position.Y);
            startRotation = sprite.Rotation;
            // The spin is two full turns in the direction of the flight, over 1.5 of animation
            // time.
            targetRotation = 720 * mod;

            // The scream waits out the same negative start delay as the flight.
            soundTimeout = animationTime * -1;
            soundTime = 0f;
        }
    }
}
