// Stand-in for SFML.Net over Debian's CSFML 2.5 (libcsfml-audio.so.2.5).
using System;

namespace SFML.Audio;

public class SoundBuffer
{
    internal readonly IntPtr CPointer;

    public SoundBuffer(string filename)
    {
        CPointer = Native.sfSoundBuffer_createFromFile(filename);
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to load sound buffer from " + filename);
    }
}

public class Sound
{
    internal readonly IntPtr CPointer;
    private readonly SoundBuffer buffer;

    public Sound(SoundBuffer buffer)
    {
        this.buffer = buffer;
        CPointer = Native.sfSound_create();
        Native.sfSound_setBuffer(CPointer, buffer.CPointer);
    }

    public bool Loop
    {
        get => Native.sfSound_getLoop(CPointer) != 0;
        set => Native.sfSound_setLoop(CPointer, value ? 1 : 0);
    }

    public float Volume
    {
        get => Native.sfSound_getVolume(CPointer);
        set => Native.sfSound_setVolume(CPointer, value);
    }

    public float Pitch
    {
        get => Native.sfSound_getPitch(CPointer);
        set => Native.sfSound_setPitch(CPointer, value);
    }

    public void Play() => Native.sfSound_play(CPointer);
}

public class Music
{
    internal readonly IntPtr CPointer;

    public Music(string filename)
    {
        CPointer = Native.sfMusic_createFromFile(filename);
        // Fails with a plain Exception here and in SoundBuffer's constructor, whereas SFML.Net
        // throws its LoadingFailedException.
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to load music from " + filename);
    }

    public bool Loop
    {
        get => Native.sfMusic_getLoop(CPointer) != 0;
        set => Native.sfMusic_setLoop(CPointer, value ? 1 : 0);
    }

    public void Play() => Native.sfMusic_play(CPointer);
}
