/*
 * Fixed RGBA colours that other classes read, such as Game's rating texts; all are opaque except
 * BlackTransparent, which is black at alpha 160 of 255.
 */
using SFML.Graphics;

/// <summary>
/// The game's palette for texts and their outlines.
/// </summary>
public static class Colors
{
    public static readonly Color Red = new Color(220, 40, 40, 255);
    public static readonly Color LightRed = new Color(255, 110, 110, 255);
    public static readonly Color Orange = new Color(255, 150, 40, 255);
    public static readonly Color Yellow = new Color(240, 210, 40, 255);
    public static readonly Color Green = new Color(50, 190, 70, 255);
    public static readonly Color BlackTransparent = new Color(0, 0, 0, 160);
}
