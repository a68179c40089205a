/*
 * Plain single track piece at the default PercentSize of 20.
 */
using System;
using SFML.Graphics;

public class Single : Track
{
    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_SINGLE);
        base.Initialize();
    }
}
