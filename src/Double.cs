/*
 * Double-track piece that sets its texture, then lets Track scale it.
 */
using System;
using SFML.Graphics;

public class Double : Track
{
    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_DOUBLE);
        base.Initialize();
    }
}
