/*
 * Station track piece, YPercentToPixel(80) tall, that seats fifteen Person objects and runs the
 * stop sequence. Each status broadcast through Globals.StationStatusAction queues the next status
 * in nextStatus. Update waits STATUS_DURATION and then writes the queued status to
 * Globals.StationStatus. The order is Arrived, PeopleOff, PeopleOn, Departed. PeopleOff adds
 * countdown time for riders, PeopleOn sounds the horn while Update ramps Speed back up, and
 * Departed ends the station's part by unsubscribing.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;

public class Station : Track
{
    public List<Person> people = new List<Person>();
    private StationStatus nextStatus = StationStatus.None;
    private readonly int STATUS_DURATION = 2;
    private float statusTime = 0;
    public override void Initialize()
    {
        PercentSize = 80;
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_STATION);

        // People alternate 5 percent left and right of centre, and i / 2 sets rows 5 percent
        // apart. For example, i = 3 sits right, at YPercentToPixel(-40 + 5) plus
        // YPercentToPixel(6).
        for (int i = 0; i < 15; i++)
        {
            Person person = new Person();
            Vector2f pos = Position;
            if (i % 2 == 0)
            {
                pos.X += Utils.XPercentToPixel(-5);
            }
            else
            {
                pos.X += Utils.XPercentToPixel(5);
            }
            pos.Y += Utils.YPercentToPixel(-PercentSize / 2 + (i / 2) * 5) + Utils.YPercentToPixel(6);
            person.Position = pos;
            // Position goes in before Initialize because Person adds its random offset to it.
            person.Initialize();
            people.Add(person);
        }
        Globals.StationStatusAction += OnStationStatusChanged;

        base.Initialize();
    }

    public override void Update(float deltaTime)
    {
        // The station updates its people, and TrackManager draws them after every track.
        foreach (var person in people)
        {
            person.Update(deltaTime);
        }
        // The timer runs only while the station is no more than YPercentToPixel(100) above, a
        // status is queued, and the stop is in progress (neither Departed nor None).
        if (Position.Y > -Utils.YPercentToPixel(100) && nextStatus != StationStatus.None && Globals.StationStatus != StationStatus.Departed && Globals.StationStatus != StationStatus.None)
        {
            if (statusTime < STATUS_DURATION)
            {
                statusTime += deltaTime;
                if (Globals.StationStatus == StationStatus.PeopleOn)
                {
                    // Speed ramps linearly from 0 to 10 across the wait. For example, statusTime 1
                    // of 2 gives Speed 5.
                    Globals.Speed = Utils.Lerp(new Vector2f(0f, 0f), new Vector2f(10f, 0), statusTime / STATUS_DURATION).X;
                }
            }
            else
            {
                // The queued status is written on every frame until OnStationStatusChanged resets
                // statusTime or sets nextStatus to None.
                Globals.StationStatus = nextStatus;
            }
        }
        base.Update(deltaTime);
    }

    public override void Draw(RenderWindow window)
    {

        base.Draw(window);
    }

    public void OnStationStatusChanged(StationStatus status)
    {
        // A station farther than YPercentToPixel(50) plus its own size from the origin, above or
        // below, ignores the broadcast, so only the nearby stop reacts.
        if (Position.Y < -(Utils.YPercentToPixel(50) + Utils.YPercentToPixel(PercentSize)) || Position.Y > Utils.YPercentToPixel(50) + Utils.YPercentToPixel(PercentSize))
            return;
        statusTime = 0;
        switch (status)
        {
            case StationStatus.Arrived:
                Globals.IsFirstStation = false;
                nextStatus = StationStatus.PeopleOff;
                break;
            case StationStatus.PeopleOff:
                nextStatus = StationStatus.PeopleOn;
                // The reward is riders × accuracy factor × 0.98^(Level - 1). For example, 10
                // riders at Good on level 3 give 10 × 2.25 × 0.9604 ≈ 21.6.
                if (Globals.PeopleOnTrain > 0)
                {
                    // The factor stays 1 for any accuracy value not listed below.
                    float stopAccuracyMod = 1f;
                    switch (Globals.StopAccuracy)
                    {
                        case StopAccuracy.Perfect:
                            stopAccuracyMod = 2.5f;
                            break;
                        case StopAccuracy.Good:
                            stopAccuracyMod = 2.25f;
                            break;
                        case StopAccuracy.Mediocre:
                            stopAccuracyMod = 2f;
                            break;
                        case StopAccuracy.Bad:
                            stopAccuracyMod = 1.75f;
                            break;
                    }
                    var timeDecayMod = MathF.Pow(0.98f, Globals.Level - 1);
                    Globals.AddTimeToCountdown(Globals.PeopleOnTrain * stopAccuracyMod * timeDecayMod); //We can add time before the horn
                }
                break;
            case StationStatus.PeopleOn:
                AssetManager.Instance.GetSound(Strings.Asset.Sound.HORN).Play();
                nextStatus = StationStatus.Departed;
                break;
            case StationStatus.Departed:
                // The stop is over: this station no longer moves the status forward.
                nextStatus = StationStatus.None;
                RemoveListener();
                break;
            case StationStatus.Missed:
                // Missed only resets statusTime above and leaves nextStatus as it was.
                break;
        }
    }

    /// <summary>
    /// Removes the OnStationStatusChange listener. Useful when all objects need to be removed eg. Restart
    /// </summary>
    public void RemoveListener()
    {
        Globals.StationStatusAction -= OnStationStatusChanged;
    }
}
