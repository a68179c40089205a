// Stand-in for SFML.Net over Debian's CSFML 2.5 (libcsfml-system.so.2.5).
using System;
using System.Runtime.InteropServices;

namespace SFML.System;

[StructLayout(LayoutKind.Sequential)]
public struct Vector2f
{
    public float X;
    public float Y;

    public Vector2f(float x, float y)
    {
        X = x;
        Y = y;
    }

    public static Vector2f operator +(Vector2f a, Vector2f b) => new Vector2f(a.X + b.X, a.Y + b.Y);
    public static Vector2f operator -(Vector2f a, Vector2f b) => new Vector2f(a.X - b.X, a.Y - b.Y);
    public static Vector2f operator *(Vector2f v, float s) => new Vector2f(v.X * s, v.Y * s);
}

[StructLayout(LayoutKind.Sequential)]
public struct Vector2i
{
    public int X;
    public int Y;

    public Vector2i(int x, int y)
    {
        X = x;
        Y = y;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct Vector2u
{
    public uint X;
    public uint Y;

    public Vector2u(uint x, uint y)
    {
        X = x;
        Y = y;
    }
}

// Layout of sfTime: { sfInt64 microseconds; }
[StructLayout(LayoutKind.Sequential)]
public struct Time
{
    private readonly long microseconds;

    internal Time(long microseconds)
    {
        this.microseconds = microseconds;
    }

    public float AsSeconds() => Native.sfTime_asSeconds(this);
}

/// <summary>
/// Unlike SFML.Net's Clock, this stub is not disposable and has only Restart, so its native clock
/// is never destroyed.
/// </summary>
public class Clock
{
    internal readonly IntPtr CPointer;

    public Clock()
    {
        CPointer = Native.sfClock_create();
    }

    public Time Restart() => Native.sfClock_restart(CPointer);
}
