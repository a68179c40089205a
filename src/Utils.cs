/*
 * Static helpers for vector math, window-percentage conversions and random numbers, several of
 * them extension methods on Vector2f and float. The conversions read Globals.WindowSize on each
 * call, so they follow window resizes.
 */
using SFML.Graphics;
using SFML.System;
using System;
using System.Reflection.Metadata;
using System.Transactions;

public static class Utils
{
    public static float SqrMagnitude(this Vector2f input)
    {
        return input.X * input.X + input.Y * input.Y;
    }

    public static float ToDegrees(this float angle)
    {
        return angle * 180 / MathF.PI;
    }

    public static float ToRadians(this float angle)
    {
        return angle * MathF.PI / 180;
    }

    /// <summary>
    /// A zero vector divides by zero length and gives NaN components.
    /// </summary>
    public static Vector2f Normalize(this Vector2f source)
    {
        float length = MathF.Sqrt(source.SqrMagnitude());
        return new Vector2f(source.X / length, source.Y / length);
    }

    /// <summary>
    /// Returns (x cos a − y sin a, x sin a + y cos a) for an angle a in radians.
    /// </summary>
    public static Vector2f RotateVector(Vector2f v, float angle)
    {
        float ca = MathF.Sin(angle);
        float sa = MathF.Cos(angle);
        float x = v.X;
        float y = v.Y;
        return new Vector2f(sa * x - ca * y, ca * x + sa * y);
    }

    /// <summary>
    /// Gives the direction of the line from v1 to v2, in radians within (−π, π].
    /// </summary>
    public static float AngleBetween(Vector2f v1, Vector2f v2)
    {
        return MathF.Atan2(v2.Y - v1.Y, v2.X - v1.X);
    }

    public static float Distance(Vector2f a, Vector2f b)
    {
        return MathF.Sqrt((a - b).SqrMagnitude());
    }

    /// <summary>
    /// t is not clamped; t = 0.25 between (0,0) and (8,4) gives (2,1).
    /// </summary>
    public static Vector2f Lerp(Vector2f firstVector, Vector2f secondVector, float t)
    {
        return firstVector + (secondVector - firstVector) * t;
    }

    public static float Dot(Vector2f lhs, Vector2f rhs)
    {
        return lhs.X * rhs.X + lhs.Y * rhs.Y;
    }

    public static float XPercentToPixel(float percent)
    {
        return Globals.WindowSize.X / 100f * percent;
    }

    public static float YPercentToPixel(float percent)
    {
        return Globals.WindowSize.Y / 100f * percent;
    }

    public static float GetSpeedOffset(float deltaTime)
    {
        return Globals.Speed * YPercentToPixel(0.5f) * deltaTime;
    }

    /// <summary>
    /// Treats fontSize as a percent of window height divided by 8; 40 at 1080 px gives 432 / 8 =
    /// 54.
    /// </summary>
    public static uint GetResponsiveFontSize(uint fontSize)
    {
        return (uint)(YPercentToPixel(fontSize) / 8f);
    }

    public static Random random = new Random();
    /// <summary>
    /// max is exclusive as in Random.Next, so the default range never returns Int32.MaxValue, and a
    /// min greater than max throws.
    /// </summary>
    public static int GetRandomInt(int min = Int32.MinValue, int max = Int32.MaxValue)
    {
        return random.Next(min, max);
    }
}
