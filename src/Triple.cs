/*
 * Triple track piece at default size, with its texture set before Track scales it.
 */
using SFML.Graphics;

public class Triple : Track
{
    public override void Initialize()
    {
        sprite.Texture = AssetManager.Instance.GetTexture(Strings.Asset.Texture.TRACKS_TRIPLE);
        base.Initialize();
    }
}
