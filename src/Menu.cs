/*
 * Shows either the title screen or, when Globals.IsGameOver is set, the game-over screen. The
 * title screen has a looping lever and throttle demo, tutorial text, the highscore and an imprint;
 * the game-over screen has the distance reached plus restart and menu prompts. Initialize loads
 * textures and fonts and builds every text once, and Resize needs those to exist before it sets
 * sizes and positions. Update runs only while Globals.IsPaused is set: it keeps the score text
 * current and steps the lever and throttle textures together every half unit of deltaTime.
 */
using SFML.Graphics;
using SFML.System;

public class Menu : GameObject
{
    private Sprite logo = new Sprite();
    private Sprite arrows = new Sprite();
    private Sprite lever = new Sprite();
    private Sprite throttle = new Sprite();
    private Text directionInfoText = new Text();
    private Text speedInfoText = new Text();
    private Text gameOverText = new Text();
    private Text scoreText = new Text();
    private Text highscoreText = new Text();
    private Text restartText = new Text();
    private Text menuText = new Text();
    private Text imprintText = new Text();

    /// <summary>
    /// Time accumulated since the last lever and throttle texture step; it is reset to 0 on each
    /// step.
    /// </summary>
    public float leverDeltaTime = 0;
    /// <summary>
    /// Indices into LEVER_POSITIONS and THROTTLE_POSITIONS; they advance on the same tick and wrap
    /// to 0 after the last entry.
    /// </summary>
    private int leverTextureIndex = 0;
    private int throttleTextureIndex = 0;

    public override void Initialize()
    {
        logo.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.LOGO);
        arrows.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.ARROWS);
        // Index 0 is read here, so both position arrays need at least one entry.
        lever.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.LEVER_POSITIONS[leverTextureIndex]);
        throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_POSITIONS[throttleTextureIndex]);

        speedInfoText = new Text(Strings.UI.TUTORIAL_PART_ONE, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(24));
        speedInfoText.OutlineColor = Colors.BlackTransparent;
        speedInfoText.LineSpacing = 1.33f;

        directionInfoText = new Text(Strings.UI.TUTORIAL_PART_TWO, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(24));
        directionInfoText.OutlineColor = Colors.BlackTransparent;
        directionInfoText.LineSpacing = 1.33f;

        // The highscore is read only here and Update never rebuilds this text, so a new highscore
        // appears only after Initialize runs again.
        highscoreText = new Text($"{Strings.UI.HIGHSCORE} {HighscoreParser.ParseHighscore()} {Strings.UI.METER_ABBREVIATION}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(28));
        highscoreText.OutlineColor = Colors.BlackTransparent;

        imprintText = new Text(Strings.UI.IMPRINT, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(18));
        imprintText.OutlineColor = Colors.BlackTransparent;
        imprintText.LineSpacing = 1.33f;

        // Gameover
        gameOverText = new Text(Strings.UI.GAME_OVER, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(56));
        gameOverText.OutlineColor = Colors.Red;

        // Once the game is over, Update replaces this string with the distance truncated to an
        // int.
        scoreText = new Text($"{Globals.Distance.ToString()}{Strings.UI.METERS_TRAVELLED}", AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(32));
        scoreText.OutlineColor = Colors.BlackTransparent;

        restartText = new Text(Strings.UI.RESTART_TEXT, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(28));
        restartText.OutlineColor = Colors.BlackTransparent;

        menuText = new Text(Strings.UI.MENU_TEXT, AssetManager.Instance.GetFont(Strings.Asset.Font.FONT_8BIT_WONDER), Utils.GetResponsiveFontSize(28));
        menuText.OutlineColor = Colors.BlackTransparent;
    }


    public override void Update(float deltaTime)
    {
        // Nothing here animates or refreshes during play; the menu changes only while the game is
        // paused.
        if (!Globals.IsPaused)
        {
            return;
        }

        if (Globals.IsGameOver)
        {
            scoreText.DisplayedString = $"{(int)Globals.Distance}{Strings.UI.METERS_TRAVELLED}";
        }

        // Re-centred every frame because a change in the number of digits changes the text's
        // width.
        scoreText.Origin = new Vector2f(scoreText.GetLocalBounds().Width / 2, scoreText.GetLocalBounds().Height / 2);

        leverDeltaTime += deltaTime;
        // A step happens once the sum passes 0.5, and the sum is then reset to 0 rather than
        // reduced, so leftover time is dropped; with frames of 0.3 the sum reaches 0.6 on the
        // second frame, giving one step every 0.6.
        if (leverDeltaTime > 0.5f)
        {
            // With three positions, for example, the index runs 0, 1, 2, 0.
            if (leverTextureIndex < Strings.Asset.Texture.LEVER_POSITIONS.Length - 1)
            {
                leverTextureIndex++;
            }
            else
            {
                leverTextureIndex = 0;
            }

            lever.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.LEVER_POSITIONS[leverTextureIndex]);


            // The throttle advances on the same tick as the lever, each wrapping by its own array
            // length.
            if (throttleTextureIndex < Strings.Asset.Texture.THROTTLE_POSITIONS.Length - 1)
            {
                throttleTextureIndex++;
            }
            else
            {
                throttleTextureIndex = 0;
            }
            throttle.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.THROTTLE_POSITIONS[throttleTextureIndex]);

            leverDeltaTime = 0;
        }
    }


    public override void Draw(global::SFML.Graphics.RenderWindow window)
    {
        // The game-over screen replaces the title screen entirely, and the early return skips
        // every title element.
        if (Globals.IsGameOver)
        {
            window.Draw(gameOverText);
            window.Draw(scoreText);
            window.Draw(restartText);
            window.Draw(menuText);
            return;
        }

        window.Draw(logo);
        window.Draw(arrows);
        window.Draw(lever);
        window.Draw(throttle);
        window.Draw(directionInfoText);
        window.Draw(speedInfoText);
        window.Draw(highscoreText);
        window.Draw(imprintText);
    }


    public override void Resize(RenderWindow window)
    {
        // Title
        logo.Scale = new Vector2f(Utils.YPercentToPixel(60) / logo.Texture.Size.X, Utils.YPercentToPixel(60) / logo.Texture.Size.Y);
        logo.Position = new Vector2f(0, -Utils.YPercentToPixel(30));
        logo.Origin = new Vector2f(logo.Texture.Size.X / 2, logo.Texture.Size.Y / 2);

        // Arrows
        arrows.Scale = new Vector2f(Utils.YPercentToPixel(10) / arrows.Texture.Size.X * 2, Utils.YPercentToPixel(10) / arrows.Texture.Size.Y);
        arrows.Position = new Vector2f(Utils.XPercentToPixel(10), Utils.YPercentToPixel(10));
        arrows.Origin = new Vector2f(arrows.Texture.Size.X / 2, arrows.Texture.Size.Y / 2);

        // Lever
        lever.Scale = new Vector2f(Utils.YPercentToPixel(15)/ lever.Texture.Size.X, Utils.YPercentToPixel(15) / lever.Texture.Size.Y);
        lever.Position = new Vector2f(Utils.XPercentToPixel(10), Utils.YPercentToPixel(50));
        // Origins are in texture coordinates, so setting them after the scale gives the same
        // result; a bottom-centre origin anchors the lever's base at its Position.
        lever.Origin = new Vector2f(lever.Texture.Size.X / 2, lever.Texture.Size.Y);

        // Throttle
        throttle.Scale = new Vector2f(Utils.YPercentToPixel(20) / throttle.Texture.Size.X, Utils.YPercentToPixel(20) / throttle.Texture.Size.Y);
        throttle.Position = new Vector2f(Utils.XPercentToPixel(-12), Utils.YPercentToPixel(50) + Utils.YPercentToPixel(4));
        throttle.Origin = new Vector2f(throttle.Texture.Size.X / 2, throttle.Texture.Size.Y);

        // Direction control info text
        directionInfoText.CharacterSize = Utils.GetResponsiveFontSize(24);
        // With a top-left origin the text runs right and down from its Position, unlike
        // speedInfoText, which is centred.
        directionInfoText.Origin = new Vector2f(0, 0);
        directionInfoText.Position = new Vector2f(Utils.XPercentToPixel(6), Utils.YPercentToPixel(15));
        directionInfoText.OutlineThickness = Utils.GetResponsiveFontSize(3);

        // Speed control info text
        speedInfoText.CharacterSize = Utils.GetResponsiveFontSize(24);
        speedInfoText.Origin = new Vector2f(speedInfoText.GetLocalBounds().Width / 2, speedInfoText.GetLocalBounds().Height / 2);
        speedInfoText.Position = new Vector2f(-Utils.XPercentToPixel(15), Utils.YPercentToPixel(25));
        speedInfoText.OutlineThickness = Utils.GetResponsiveFontSize(3);

        // Highscore text
        highscoreText.CharacterSize = Utils.GetResponsiveFontSize(28);
        // The origin lies 2% of height beyond the bottom-right corner, so that corner sits that
        // margin in from the point (50%, 50%).
        highscoreText.Origin = new Vector2f(highscoreText.GetLocalBounds().Width + Utils.YPercentToPixel(2), highscoreText.GetLocalBounds().Height + Utils.YPercentToPixel(2));
        highscoreText.Position = new Vector2f(Utils.XPercentToPixel(50), Utils.YPercentToPixel(50));
        highscoreText.OutlineThickness = Utils.GetResponsiveFontSize(3);

        // Imprint text
        imprintText.CharacterSize = Utils.GetResponsiveFontSize(18);
        // The negative origin moves the text right and down by 2% of height from (-50%, -50%),
        // matching the highscore margin on the opposite corner.
        imprintText.Origin = new Vector2f(-Utils.YPercentToPixel(2), -Utils.YPercentToPixel(2));
        imprintText.Position = new Vector2f(Utils.XPercentToPixel(-50), Utils.YPercentToPixel(-50));
        imprintText.OutlineThickness = Utils.GetResponsiveFontSize(3);

        // Game over text
        gameOverText.CharacterSize = Utils.GetResponsiveFontSize(56);
        gameOverText.Origin = new Vector2f(gameOverText.GetLocalBounds().Width / 2, gameOverText.GetLocalBounds().Height / 2);
        gameOverText.Position = new Vector2f(0, -Utils.YPercentToPixel(30));
        gameOverText.OutlineThickness = Utils.GetResponsiveFontSize(8);

        scoreText.CharacterSize = Utils.GetResponsiveFontSize(32);
        // Centred on the current string; Update re-centres it as the score changes.
        scoreText.Origin = new Vector2f(scoreText.GetLocalBounds().Width / 2, scoreText.GetLocalBounds().Height / 2);
        scoreText.Position = new Vector2f(0, -Utils.YPercentToPixel(20));
        scoreText.OutlineThickness = Utils.GetResponsiveFontSize(4);

        restartText.CharacterSize = Utils.GetResponsiveFontSize(28);
        restartText.Origin = new Vector2f(restartText.GetLocalBounds().Width / 2, restartText.GetLocalBounds().Height / 2);
        restartText.Position = new Vector2f(0, Utils.YPercentToPixel(25));
        restartText.OutlineThickness = Utils.GetResponsiveFontSize(3);

        menuText.CharacterSize = Utils.GetResponsiveFontSize(28);
        menuText.Origin = new Vector2f(menuText.GetLocalBounds().Width / 2, menuText.GetLocalBounds().Height / 2);
        menuText.Position = new Vector2f(0, Utils.YPercentToPixel(32));
        menuText.OutlineThickness = Utils.GetResponsiveFontSize(3);
    }
}
