/*
 * Draws the in-game heads-up display from shared Globals state: speed, distance, countdown and
 * passenger count, the lever and throttle icons, a blinking station warning and no-power icon, and
 * a short-lived info message. Initialize loads textures and fonts, and it must run before Resize
 * and Update, which read texture sizes and text bounds. Resize sets sizes and positions relative
 * to the window. Update rewrites the strings, picks textures from the lever direction and the
 * pressed keys, re-centres text whose width changed, and animates the message. Draw renders all of
 * it, some parts only while their Globals flag is set, and ShowInfoText starts a new message.
 */
using SFML.Graphics;
using SFML.System;
using System;

public class Hud: GameObject
{
    private Text speedText = new Text();
    private Text distanceText = new Text();
    private Text countdownText = new Text();
    private Text personText = new Text();
    private Sprite person = new Sprite();
    private Sprite speedometer = new Sprite();
    private Sprite timer = new Sprite();
    private Sprite lever = new Sprite();
    private Sprite throttle = new Sprite();
    private Sprite noPowerIcon = new Sprite();
    private Sprite stationWarning = new Sprite();
    private Text stationWarningText = new Text();

    /// <summary>
    /// The message is shown while infoTextTime is below infoTextDuration; both start at zero, so
    /// nothing shows until ShowInfoText sets a duration.
    /// </summary>
    private Text infoText = new Text();
    private float infoTextTime;
    private float infoTextDuration;
    /// <summary>
    /// Length of both the fade-in at the start and the fade-out at the end of each message, in the
    /// same units as deltaTime.
    /// </summary>
    private static float INFO_TEXT_FADE_DURATION = 0.2f;

    public override void Initialize()
    {
        // Lever
        lever.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.LEVER_STRAIGHT);
        // A bottom-centre origin makes Position set where the lever's base sits, so the texture
        // extends upward from it; the throttle below is anchored the same way.
        lever.Origin = new Vector2f(lever.Texture.Size.X / 2, lever.Texture.Size.Y);

        // Throttle
        throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_IDLE);
        throttle.Origin = new Vector2f(throttle.Texture.Size.X / 2, throttle.Texture.Size.Y);

        // No power icon
        noPowerIcon.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.OBSTACLES_NO_POWER);
        // A centred origin places the icon's middle at its Position.
        noPowerIcon.Origin = new Vector2f(noPowerIcon.Texture.Size.X / 2, noPowerIcon.Texture.Size.Y / 2);

        // Station warning
        stationWarning.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.STATION_WARNING);
        stationWarningText = new Text(Strings.UI.WARNING_BRAKE, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(24));

        // Info text
        infoText = new Text(Globals.StopAccuracy.ToString(), AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(48));
        infoText.OutlineColor = new Color(0, 0, 0, 255);
        infoText.OutlineThickness = Utils.GetResponsiveFontSize(8);

        distanceText = new Text($"{(int)Globals.Distance}{Strings.UI.METER_ABBREVIATION}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(24));
        distanceText.FillColor = new Color(255, 255, 255, 192);

        speedText = new Text($"{(int)Globals.Speed}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(48));

        countdownText = new Text($"{(int)Globals.Countdown}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(48));

        personText = new Text($"{Globals.PeopleOnTrain}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(48));

        // Person
        person.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.PERSON);
        person.Origin = new Vector2f(0, 0);

        // Speedometer
        speedometer.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.SPEEDOMETER);
        // A bottom-right origin anchors the speedometer's lower-right corner to its Position; the
        // timer below uses its lower-left corner instead.
        speedometer.Origin = new Vector2f(speedometer.Texture.Size.X, speedometer.Texture.Size.Y);

        // Timer
        timer.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TIMER);
        timer.Origin = new Vector2f(0, timer.Texture.Size.Y);
    }


    public override void Update(float deltaTime)
    {
        // The int cast truncates, so a speed of 12.9 shows as 12.
        speedText.DisplayedString = $"{(int)Globals.Speed}";

        distanceText.DisplayedString = $"{(int)Globals.Distance}{Strings.UI.METER_ABBREVIATION}";

        countdownText.DisplayedString = $"{(int)Globals.Countdown}";

        personText.DisplayedString = $"{Globals.PeopleOnTrain}";

        // This default covers any lever direction the switch does not list.
        string leverTexture = Strings.Asset.Texture.LEVER_STRAIGHT;
        switch (Globals.LeverDirection)
        {
            case LeverDirection.Straight:
                leverTexture = Strings.Asset.Texture.LEVER_STRAIGHT;
                break;
            case LeverDirection.Left:
                leverTexture = Strings.Asset.Texture.LEVER_LEFT;
                break;
            case LeverDirection.Right:
                leverTexture = Strings.Asset.Texture.LEVER_RIGHT;
                break;
        }

        InputManager inputManager = InputManager.Instance;
        // Accelerate or decelerate is shown only when exactly one of the two keys is held; holding
        // both or neither shows idle.
        if (inputManager.GetKeyPressed(KeyboardAction.Accelerate) && !inputManager.GetKeyPressed(KeyboardAction.Decelerate))
        {
            throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_ACCELERATE);
        }
        else if (inputManager.GetKeyPressed(KeyboardAction.Decelerate) && !inputManager.GetKeyPressed(KeyboardAction.Accelerate))
        {
            throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_DECELERATE);
        }
        else
        {
            throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_IDLE);
        }

        lever.Texture = AssetManager.Instance.GetTexture(leverTexture);

        // Pulse factor from 0 to 1 that completes one cycle every 2π/8 ≈ 0.79 units of
        // Globals.Time; at Time 0 it is 0.5, giving a byte alpha of 127. The station warning and
        // the no-power icon share it, so they blink in step.
        float alpha = 0.5f + 0.5f * (float)Math.Sin(Globals.Time * 8);

        // Station warning
        stationWarning.Color = new Color(255, 255, 255, (byte)(255 * alpha));
        stationWarningText.FillColor = new Color(Colors.LightRed.R, Colors.LightRed.G, Colors.LightRed.B, (byte)(255 * alpha));
        // Recomputed every frame because the origin comes from the text's bounds.
        stationWarningText.Origin = new Vector2f(stationWarningText.GetLocalBounds().Width / 2, stationWarningText.GetLocalBounds().Height / 2);

        // No power Icon
        noPowerIcon.Color = new Color(255, 255, 255, (byte)(255 * alpha));

        // Text position
        speedText.Origin = new Vector2f(speedText.GetLocalBounds().Width, speedText.GetLocalBounds().Height / 2);
        // Speed and distance use their width as origin x, so they stay right-aligned at the x set
        // in Resize as the number of digits changes; countdown and person text keep origin x at 0
        // and stay left-aligned.
        distanceText.Origin = new Vector2f(distanceText.GetLocalBounds().Width, distanceText.GetLocalBounds().Height / 2);
        countdownText.Origin = new Vector2f(0, countdownText.GetLocalBounds().Height / 2);
        personText.Origin = new Vector2f(0, personText.GetLocalBounds().Height / 2);

        // Info text
        if (infoTextTime < infoTextDuration)
        {
            // Time advances only while a message is active. It can pass the duration on the last
            // frame, after which Draw stops showing the message.
            infoTextTime += deltaTime;

            // Fade in
            if (infoTextTime < INFO_TEXT_FADE_DURATION)
            {
                // Example with the default duration of 2: at time 0.1 the fraction is 0.1 / 0.2 =
                // 0.5, so the text sits halfway between -18% and -20% of window height and both
                // colours get alpha 127.
                infoText.Position = Utils.Lerp(new Vector2f(0, -Utils.YPercentToPixel(18)), new Vector2f(0, -Utils.YPercentToPixel(20)), infoTextTime / INFO_TEXT_FADE_DURATION);
                // Keeps the outline RGB chosen in ShowInfoText and changes only its alpha.
                infoText.OutlineColor = new Color(infoText.OutlineColor.R, infoText.OutlineColor.G, infoText.OutlineColor.B, (byte)(255 * (infoTextTime / INFO_TEXT_FADE_DURATION)));
                infoText.FillColor = new Color(255, 255, 255, (byte)(255 * (infoTextTime / INFO_TEXT_FADE_DURATION)));
            }
            // Fade out
            else if (infoTextTime > infoTextDuration - INFO_TEXT_FADE_DURATION)
            {
                // The fraction runs from 1 down to 0 over the last fade period, so the text moves
                // from -20% toward -22% and fades out; at time 1.9 of 2 the fraction is 0.5 and
                // alpha is 127. Between the two fades neither branch runs, so position and colour
                // keep the last values the fade-in set. If the duration is shorter than twice the
                // fade length, the fade-in branch takes priority until its time is up.
                infoText.Position = Utils.Lerp(new Vector2f(0, -Utils.YPercentToPixel(22)), new Vector2f(0, -Utils.YPercentToPixel(20)), (infoTextDuration - infoTextTime) / INFO_TEXT_FADE_DURATION);
                infoText.OutlineColor = new Color(infoText.OutlineColor.R, infoText.OutlineColor.G, infoText.OutlineColor.B, (byte)(255 * ((infoTextDuration - infoTextTime) / INFO_TEXT_FADE_DURATION)));
                infoText.FillColor = new Color(255, 255, 255, (byte)(255 * ((infoTextDuration - infoTextTime) / INFO_TEXT_FADE_DURATION)));
            }
        }
    }


    public override void Draw(global::SFML.Graphics.RenderWindow window)
    {
        // Later draw calls render on top, so the no-power icon is drawn over everything else here.
        window.Draw(speedText);
        window.Draw(distanceText);
        window.Draw(countdownText);

        // The passenger count and its icon are hidden when nobody is on the train.
        if (Globals.PeopleOnTrain > 0)
        {
            window.Draw(personText);
            window.Draw(person);
        }

        window.Draw(speedometer);
        window.Draw(timer);

        window.Draw(lever);
        window.Draw(throttle);

        if (Globals.StationWarning)
        {
            window.Draw(stationWarning);
            window.Draw(stationWarningText);
        }

        // This uses the same test as Update, so the message disappears once its time reaches the
        // duration.
        if (infoTextTime < infoTextDuration)
        {
            window.Draw(infoText);
        }

        if (Globals.NoPower)
        {
            window.Draw(noPowerIcon);
        }
    }


    /// <summary>
    /// Character sizes are set before text bounds are read, because the bounds depend on them. This
    /// method reads the textures and fonts loaded in Initialize.
    /// </summary>
    public override void Resize(RenderWindow window)
    {
        // Text
        speedText.CharacterSize = Utils.GetResponsiveFontSize(48);
        distanceText.CharacterSize = Utils.GetResponsiveFontSize(24);
        speedText.Origin = new Vector2f(speedText.GetLocalBounds().Width, speedText.GetLocalBounds().Height / 2);
        // Sits above the distance line, so distanceText gets its size first for this height to be
        // right.
        speedText.Position = new Vector2f(Utils.XPercentToPixel(30), Globals.WindowSize.Y / 2 - speedText.GetLocalBounds().Height - distanceText.GetGlobalBounds().Height);
        speedText.OutlineColor = Colors.BlackTransparent;
        speedText.OutlineThickness = Utils.GetResponsiveFontSize(4);

        distanceText.Origin = new Vector2f(distanceText.GetLocalBounds().Width, distanceText.GetLocalBounds().Height / 2);
        distanceText.Position = new Vector2f(Utils.XPercentToPixel(30), Globals.WindowSize.Y / 2 - distanceText.GetLocalBounds().Height);

        countdownText.CharacterSize = Utils.GetResponsiveFontSize(48);
        countdownText.Origin = new Vector2f(0, countdownText.GetLocalBounds().Height / 2);
        countdownText.Position = new Vector2f(
            Utils.XPercentToPixel(-30),
            Globals.WindowSize.Y / 2 - countdownText.GetLocalBounds().Height / 2 - Utils.YPercentToPixel(2)
        );
        countdownText.OutlineColor = Colors.BlackTransparent;
        countdownText.OutlineThickness = Utils.GetResponsiveFontSize(4);

        personText.CharacterSize = Utils.GetResponsiveFontSize(48);
        personText.Origin = new Vector2f(0, personText.GetLocalBounds().Height / 2);
        personText.Position = new Vector2f(
            Utils.XPercentToPixel(-30),
            -(Globals.WindowSize.Y / 2) + personText.GetLocalBounds().Height / 2 + Utils.YPercentToPixel(2)
        );
        personText.OutlineColor = Colors.BlackTransparent;
        personText.OutlineThickness = Utils.GetResponsiveFontSize(4);

        // Person
        person.Scale = new Vector2f(Utils.YPercentToPixel(8) / person.Texture.Size.X, Utils.YPercentToPixel(8) / person.Texture.Size.Y);
        person.Position = new Vector2f(Utils.XPercentToPixel(-35), -(Globals.WindowSize.Y / 2) + Utils.YPercentToPixel(1.25f));

        // Speedometer
        speedometer.Scale = new Vector2f(Utils.YPercentToPixel(8) / speedometer.Texture.Size.X, Utils.YPercentToPixel(8) / speedometer.Texture.Size.Y);
        speedometer.Position = new Vector2f(Utils.XPercentToPixel(35), Globals.WindowSize.Y / 2 - Utils.YPercentToPixel(1.25f));

        // Timer
        timer.Scale = new Vector2f(Utils.YPercentToPixel(8) / timer.Texture.Size.X, Utils.YPercentToPixel(8) / timer.Texture.Size.Y);
        timer.Position = new Vector2f(Utils.XPercentToPixel(-35), Globals.WindowSize.Y / 2 - Utils.YPercentToPixel(0.25f));

        // Lever
        lever.Scale = new Vector2f(Utils.YPercentToPixel(15) / lever.Texture.Size.X, Utils.YPercentToPixel(15) / lever.Texture.Size.Y);
        lever.Position = new Vector2f(Utils.XPercentToPixel(12), Utils.YPercentToPixel(50));

        // Throttle
        throttle.Scale = new Vector2f(Utils.YPercentToPixel(20) / throttle.Texture.Size.X, Utils.YPercentToPixel(20) / throttle.Texture.Size.Y);
        throttle.Position = new Vector2f(Utils.XPercentToPixel(-12), Utils.YPercentToPixel(50) + Utils.YPercentToPixel(4));

        // No power icon
        noPowerIcon.Scale = new Vector2f(Utils.YPercentToPixel(10) / noPowerIcon.Texture.Size.X, Utils.YPercentToPixel(10) / noPowerIcon.Texture.Size.Y);
        noPowerIcon.Position = new Vector2f(Utils.XPercentToPixel(-12), Utils.YPercentToPixel(30));

        // Station warning
        stationWarning.Scale = new Vector2f(Utils.YPercentToPixel(40) / stationWarning.Texture.Size.X, Utils.YPercentToPixel(40) / stationWarning.Texture.Size.Y);
        stationWarning.Position = new Vector2f(0, -Utils.YPercentToPixel(30));
        // A sprite's local bounds are its texture rectangle, so this origin centres the warning on
        // its Position.
        stationWarning.Origin = new Vector2f(stationWarning.GetLocalBounds().Width / 2, stationWarning.GetLocalBounds().Height / 2);

        stationWarningText.CharacterSize = Utils.GetResponsiveFontSize(24);
        stationWarningText.Origin = new Vector2f(stationWarningText.GetLocalBounds().Width / 2, stationWarningText.GetLocalBounds().Height / 2);
        // Adding half the height to the -50% line, together with the centred origin, puts the top
        // of the text on that line.
        stationWarningText.Position = new Vector2f(0, -Utils.YPercentToPixel(50) + stationWarningText.GetLocalBounds().Height / 2);

        // Info text
        infoText.Position = new Vector2f(0, -Utils.YPercentToPixel(20));
        infoText.CharacterSize = Utils.GetResponsiveFontSize(48);
    }


    /// <summary>
    /// Sets the string and outline colour with zero alpha so the message starts invisible, resets
    /// the timer, and centres the origin on the new string; Update then fades it in and out over
    /// the duration. Calling it while a message is showing restarts the animation with the new
    /// text.
    /// </summary>
    public void ShowInfoText(string text, Color outlineColor, float duration = 2f)
    {
        infoText.DisplayedString = text;
        infoText.OutlineColor = outlineColor;
        infoText.OutlineColor = new Color(outlineColor.R, outlineColor.G, outlineColor.B, 0);
        infoText.FillColor = new Color(255, 255, 255, 0);

        infoTextTime = 0;
        infoTextDuration = duration;

        // The bounds must be read after the string is set, because they depend on it.
        infoText.Origin = new Vector2f(infoText.GetLocalBounds().Width / 2, infoText.GetLocalBounds().Height / 2);
    }
}
