/*
 * Switch piece at either end of a triple section, YPercentToPixel(40) tall. Passing true turns it
 * 180 degrees for a section's closing end.
 */
using SFML.Graphics;

public class TripleSwitch : Track
{
    public static readonly int SwitchAngle = 12;
    public TripleSwitch(bool reverse = false) : base()
    {
        if (reverse)
            Rotation = 180;
    }
    public override void Initialize()
    {
        PercentSize = 40;
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_TRIPLE_SWITCH);
        base.Initialize();
    }
}
