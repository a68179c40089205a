/*
 * Fog obstacle. A sprite YPercentToPixel(7) tall follows Position and gives CollisionRect its
 * bounds every frame. On a hit, it asks ShaderManager to show fog for collisionDuration. Update
 * then clears Collided once the timer has run that long.
 */
using SFML.Graphics;
using SFML.System;

public class Fog : Obstacle
{
    public Sprite sprite = new Sprite();
    public float collisionDuration = 8f;
    /// <summary>
    /// Starts equal to collisionDuration, so the timer reads as finished and Update keeps clearing
    /// Collided until OnCollision resets it to zero.
    /// </summary>
    public float collisionTime = 8f;
    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.OBSTACLES_FOG);
        // Both axes use the same factor, which keeps the aspect ratio. The origin (h/2, h/2) is
        // the centre only when the texture is square.
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(7) / sprite.TextureRect.Height, Utils.YPercentToPixel(7) / sprite.TextureRect.Height);
        sprite.Origin = new Vector2f(sprite.TextureRect.Height / 2, sprite.TextureRect.Height / 2);
    }

    public override void Draw(RenderWindow window)
    {
        window.Draw(sprite);
        DebugDraw.DrawDebugRect(sprite.GetGlobalBounds(), window, Color.Red);
    }

    public override void Resize(RenderWindow window)
    {
        sprite.Scale = new Vector2f(Utils.YPercentToPixel(7) / sprite.TextureRect.Height, Utils.YPercentToPixel(7) / sprite.TextureRect.Height);
        sprite.Origin = new Vector2f(sprite.TextureRect.Height / 2, sprite.TextureRect.Height / 2);
    }

    public override void Update(float deltaTime)
    {
        sprite.Position = Position;
        // The rectangle is rebuilt after the sprite has moved this frame, and the IntRect cast
        // truncates it to whole pixels.
        CollisionRect = (IntRect)sprite.GetGlobalBounds();
        if (collisionTime < collisionDuration)
            collisionTime += deltaTime;
        else
            Collided = false;

    }
    public override void OnCollision()
    {
        collisionTime = 0;
        ShaderManager.Instance.ShowFog(collisionDuration);
    }
}
