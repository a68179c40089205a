/*
 * Base piece of the scrolling track, owning one sprite whose position and rotation the properties
 * expose. Initialize and Resize scale the sprite uniformly to YPercentToPixel(PercentSize) in
 * height and centre its origin. Because of that, a subclass sets its texture and PercentSize
 * before calling base.Initialize. TrackManager moves the pieces and sets OutOfScreen once one has
 * passed.
 */
using SFML.Graphics;
using SFML.System;

public class Track : GameObject
{
    public int PercentSize = 20;
    public Sprite sprite = new Sprite();
    public Vector2f Position
    {
        get { return sprite.Position; }
        set { sprite.Position = value; }
    }
    public float Rotation
    {
        get { return sprite.Rotation; }
        set { sprite.Rotation = value; }
    }
    public bool OutOfScreen;

    public override void Initialize()
    {
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(PercentSize) / sprite.TextureRect.Height, Utils.YPercentToPixel(PercentSize) / sprite.TextureRect.Height);
        sprite.Origin = new Vector2f(sprite.GetLocalBounds().Width / 2, sprite.GetLocalBounds().Height / 2);
    }

    /// <summary>
    /// Empty, because TrackManager moves the pieces by changing Position.
    /// </summary>
    public override void Update(float deltaTime)
    {

    }

    public override void Draw(RenderWindow window)
    {
        window.Draw(sprite);
        DebugDraw.DrawDebugRect(sprite.GetGlobalBounds(), window, Color.Red);
    }

    public override void Resize(RenderWindow window)
    {
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(PercentSize) / sprite.TextureRect.Height, Utils.YPercentToPixel(PercentSize) / sprite.TextureRect.Height);
        sprite.Origin = new Vector2f(sprite.GetLocalBounds().Width / 2, sprite.GetLocalBounds().Height / 2);
    }
}
