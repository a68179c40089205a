using SFML.Graphics;
using SFML.System;

/// <summary>
/// Outlines rectangles such as sprite bounds and collision boxes, only while Globals.DebugMode is
/// true.
/// </summary>
public static class DebugDraw
{
    public static void DrawDebugRect(FloatRect rect, RenderWindow window, Color color)
    {
        if (!Globals.DebugMode)
            return;
        RectangleShape outline = new RectangleShape(new Vector2f(rect.Width, rect.Height));
        outline.Position = new Vector2f(rect.Left, rect.Top);
        outline.FillColor = Color.Transparent;
        outline.OutlineColor = color;
        outline.OutlineThickness = 1;
        window.Draw(outline);
    }

    public static void DrawDebugRect(IntRect rect, RenderWindow window, Color color)
    {
        DrawDebugRect(new FloatRect(rect.Left, rect.Top, rect.Width, rect.Height), window, color);
    }
}
