// Stand-in for SFML.Net over Debian's CSFML 2.5 (window types; events are polled in Graphics.RenderWindow).
using System;
using System.Runtime.InteropServices;

namespace SFML.Window;

public static class Keyboard
{
    // Values of CSFML's sfKeyCode (Keyboard.h).
    public enum Key
    {
        A = 0,
        D = 3,
        S = 18,
        W = 22,
        Escape = 36,
        Space = 57,
    }
}

public class KeyEventArgs : EventArgs
{
    public Keyboard.Key Code;

    public KeyEventArgs(Keyboard.Key code)
    {
        Code = code;
    }
}

public class SizeEventArgs : EventArgs
{
    public uint Width;
    public uint Height;

    public SizeEventArgs(uint width, uint height)
    {
        Width = width;
        Height = height;
    }
}

// Layout of sfVideoMode: { unsigned int width, height, bitsPerPixel; }
[StructLayout(LayoutKind.Sequential)]
public struct VideoMode
{
    public uint Width;
    public uint Height;
    public uint BitsPerPixel;

    public VideoMode(uint width, uint height)
    {
        Width = width;
        Height = height;
        BitsPerPixel = 32;
    }
}
