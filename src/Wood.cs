/*
 * Log-pile obstacle. Initialize creates a random number of log sprites. Each frame, Update stacks
 * them upward from Position and keeps an 8 by 4 percent collision box centred on Position. A hit
 * starts a screen shake sized to the log count, then Update plays one crack per log at an interval
 * set by Speed. Collided is cleared once the collision timer runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SFML.Graphics;
using SFML.System;

public class Wood : Obstacle
{
    public List<Sprite> sprites = new List<Sprite>();
    public float crackSoundInterval = 0.2f;
    public float crackSoundTime = 0.2f;
    public int crackSoundAmount = 0;
    /// <summary>
    /// The timer starts finished, so Update keeps Collided false until OnCollision restarts it.
    /// </summary>
    public float collisionTime = 5f;
    public float collisionDuration = 5f;

    public override void Initialize()
    {
        // Gives 2 to 7 logs; the upper bound is exclusive.
        int number = Utils.GetRandomInt(2, 8);
        for (int i = 0; i < number; i++)
        {
            Sprite newSprite = new Sprite();
            newSprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.OBSTACLES_WOOD);
            newSprite.Scale = new Vector2f(Utils.YPercentToPixel(16) / newSprite.TextureRect.Height, Utils.YPercentToPixel(16) / newSprite.TextureRect.Height);
            newSprite.Origin = new Vector2f(newSprite.TextureRect.Height / 2, newSprite.TextureRect.Height / 2);
            // This placement is temporary, because Update repositions every log from Position and
            // its index.
            newSprite.Position = Position - new Vector2f(0, Utils.YPercentToPixel(number * 4));
            newSprite.Rotation = Utils.GetRandomInt(-4, 4);
            sprites.Add(newSprite);
        }
        // All cracks count as already played, so none sound until OnCollision resets the count.
        crackSoundAmount = sprites.Count;
    }

    public override void Draw(RenderWindow window)
    {
        foreach(var sprite in sprites)
        {
            window.Draw(sprite);
            DebugDraw.DrawDebugRect(sprite.GetGlobalBounds(), window, Color.Red);
        }
        DebugDraw.DrawDebugRect(CollisionRect, window, Color.Green);
    }

    public override void Resize(RenderWindow window)
    {
        foreach (var sprite in sprites)
        {
            sprite.Scale = new Vector2f(Utils.YPercentToPixel(16) / sprite.TextureRect.Height, Utils.YPercentToPixel(16) / sprite.TextureRect.Height);
            sprite.Origin = new Vector2f(sprite.TextureRect.Height / 2, sprite.TextureRect.Height / 2);
        }
    }

    public override void Update(float deltaTime)
    {
        foreach (var sprite in sprites)
        {
            // Each log sits its index times YPercentToPixel(3) above Position. For example, the
            // third log (index 2) is YPercentToPixel(6) up.
            sprite.Position = Position - new Vector2f(0, Utils.YPercentToPixel(sprites.IndexOf(sprite) * 3));
        }
        CollisionRect = new IntRect((int)Position.X - (int)Utils.YPercentToPixel(4), (int)Position.Y - (int)Utils.YPercentToPixel(2), (int)Utils.YPercentToPixel(8), (int)Utils.YPercentToPixel(4));
        // After a hit, the count climbs from 0 back to sprites.Count, one crack each time
        // crackSoundTime passes crackSoundInterval.
        if (crackSoundAmount < sprites.Count)
        {
            crackSoundTime += deltaTime;
            if (crackSoundTime > crackSoundInterval)
            {
                crackSoundTime = 0;
                crackSoundAmount++;
                AssetManager.Instance.GetSound(Strings.Asset.Sound.WOOD).Play();
            }
        }
        if (collisionTime < collisionDuration)
            collisionTime += deltaTime;
        else
            Collided = false;

    }

    public override void OnCollision()
    {
        // The duration is 0.2 per log but never less than 1. For example, 3 logs give 1, and 7
        // logs give 1.4.
        collisionDuration = sprites.Count * 0.2f > 1 ? sprites.Count * 0.2f : 1f;
        ShaderManager.Instance.ShowShake(collisionDuration);
        collisionTime = 0;
        crackSoundAmount = 0;
        // Faster trains crack sooner: Speed 10 gives an interval of 2, and Speed 20 gives 1.
        crackSoundInterval = 20 / Globals.Speed;
        // Starting at the interval makes the first crack play on the next Update that adds any
        // time.
        crackSoundTime = crackSoundInterval;
    }
}
