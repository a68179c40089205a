/*
 * Switch piece at either end of a double section, YPercentToPixel(40) tall. Passing true turns it
 * 180 degrees for a section's closing end.
 */
using SFML.Graphics;

public class DoubleSwitch : Track
{
    public static readonly int SwitchAngle = 8;
    public DoubleSwitch(bool reverse = false) : base()
    {
        if(reverse)
            Rotation = 180;
    }
    public override void Initialize()
    {
        PercentSize = 40;
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_DOUBLE_SWITCH);
        base.Initialize();
    }
}
