/*
 * Track piece placed after a station, YPercentToPixel(40) tall.
 */
using SFML.Graphics;

public class Rating : Track
{
    public override void Initialize()
    {
        PercentSize = 40;
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_RATING);
        base.Initialize();
    }
}
