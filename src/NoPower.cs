/*
 * Power-cut obstacle drawn and sized like Fog. After OnCollision restarts its timer, Update keeps
 * Globals.NoPower true while the timer runs. Once the timer passes noPowerDuration, it sets
 * NoPower false and clears Collided.
 */
using SFML.Graphics;
using SFML.System;

public class NoPower : Obstacle
{
    public Sprite sprite = new Sprite();
    /// <summary>
    /// Equal to noPowerDuration at start, so while Collided is false neither branch of Update
    /// touches Globals.NoPower.
    /// </summary>
    public float noPowerTime = 5f;
    public float noPowerDuration = 5f;
    public bool hasUpdated;

    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.OBSTACLES_NO_POWER);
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
        CollisionRect = (IntRect)sprite.GetGlobalBounds();
        // On the first frame after a hit, Globals.NoPower is still false, so the else branch below
        // switches it on. From the next frame, this branch counts the timer up past
        // noPowerDuration.
        if (Collided && Globals.NoPower)
        {
            if (noPowerTime <= noPowerDuration)
            {
                noPowerTime += deltaTime;
                if (noPowerTime > 0)
                {
                    Globals.NoPower = true;
                }
            }
            else
            {
                Globals.NoPower = false;
                Collided = false;
            }
        }
        else if (noPowerTime < noPowerDuration)
        {
            Globals.NoPower = true;
        }

    }
    public override void OnCollision()
    {
        noPowerTime = 0;
        // A hit restarts the timer at zero and raises the duration from 5 to 8. The else branch of
        // Update then sees 0 < 8 and turns the power cut on.
        noPowerDuration = 8f;
    }
}
