// Stand-in for SFML.Net: P/Invoke declarations over Debian's CSFML 2.5 C libraries.
using System;
using System.Runtime.InteropServices;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

namespace SFML;

// Buffer for the sfEvent union (24 bytes in CSFML 2.5; padded to 32).
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal struct EventBuffer
{
    /// <summary>
    /// Only these fields are read, so the alt, control, shift and system flags that follow a key
    /// event's code stay unread, whereas SFML.Net reports them in its KeyEventArgs.
    /// </summary>
    [FieldOffset(0)] public int Type;        // sfEventType
    [FieldOffset(4)] public int KeyCode;     // key.code (sfKeyCode)
    [FieldOffset(4)] public uint Width;      // size.width
    [FieldOffset(8)] public uint Height;     // size.height
}

internal static class Native
{
    private const string SystemLib = "libcsfml-system.so.2.5";
    private const string GraphicsLib = "libcsfml-graphics.so.2.5";
    private const string AudioLib = "libcsfml-audio.so.2.5";

    // sfEventType values (Event.h)
    internal const int EvtClosed = 0;
    internal const int EvtResized = 1;
    internal const int EvtKeyPressed = 5;
    internal const int EvtKeyReleased = 6;

    // sfDefaultStyle = sfTitlebar | sfResize | sfClose (Window.h)
    internal const uint DefaultStyle = 1 | 2 | 4;

    // ---- System ----
    [DllImport(SystemLib)] internal static extern IntPtr sfClock_create();
    [DllImport(SystemLib)] internal static extern Time sfClock_restart(IntPtr clock);
    [DllImport(SystemLib)] internal static extern float sfTime_asSeconds(Time time);

    // ---- Graphics: RenderWindow ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfRenderWindow_create(VideoMode mode, [MarshalAs(UnmanagedType.LPUTF8Str)] string title, uint style, IntPtr settings);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_close(IntPtr window);
    [DllImport(GraphicsLib)] internal static extern int sfRenderWindow_isOpen(IntPtr window);
    [DllImport(GraphicsLib)] internal static extern int sfRenderWindow_pollEvent(IntPtr window, out EventBuffer evt);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_setFramerateLimit(IntPtr window, uint limit);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_display(IntPtr window);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_clear(IntPtr window, Color color);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_setView(IntPtr window, IntPtr view);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_drawSprite(IntPtr window, IntPtr sprite, IntPtr states);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, IntPtr states);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_drawRectangleShape(IntPtr window, IntPtr shape, IntPtr states);
    [DllImport(GraphicsLib)] internal static extern void sfRenderWindow_drawRectangleShape(IntPtr window, IntPtr shape, ref RenderStates states);

    // ---- Graphics: Rect ----
    [DllImport(GraphicsLib)] internal static extern int sfIntRect_intersects(ref IntRect rect1, ref IntRect rect2, IntPtr intersection);

    // ---- Graphics: Texture / Font ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfTexture_create(uint width, uint height);
    [DllImport(GraphicsLib)] internal static extern IntPtr sfTexture_createFromFile([MarshalAs(UnmanagedType.LPUTF8Str)] string filename, IntPtr area);
    [DllImport(GraphicsLib)] internal static extern Vector2u sfTexture_getSize(IntPtr texture);
    [DllImport(GraphicsLib)] internal static extern void sfTexture_updateFromRenderWindow(IntPtr texture, IntPtr window, uint x, uint y);
    [DllImport(GraphicsLib)] internal static extern IntPtr sfFont_createFromFile([MarshalAs(UnmanagedType.LPUTF8Str)] string filename);

    // ---- Graphics: Sprite ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfSprite_create();
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setTexture(IntPtr sprite, IntPtr texture, int resetRect);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setTextureRect(IntPtr sprite, IntRect rect);
    [DllImport(GraphicsLib)] internal static extern IntRect sfSprite_getTextureRect(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setPosition(IntPtr sprite, Vector2f position);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfSprite_getPosition(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setScale(IntPtr sprite, Vector2f scale);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfSprite_getScale(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setOrigin(IntPtr sprite, Vector2f origin);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfSprite_getOrigin(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setRotation(IntPtr sprite, float angle);
    [DllImport(GraphicsLib)] internal static extern float sfSprite_getRotation(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern void sfSprite_setColor(IntPtr sprite, Color color);
    [DllImport(GraphicsLib)] internal static extern Color sfSprite_getColor(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern FloatRect sfSprite_getLocalBounds(IntPtr sprite);
    [DllImport(GraphicsLib)] internal static extern FloatRect sfSprite_getGlobalBounds(IntPtr sprite);

    // ---- Graphics: Text ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfText_create();
    [DllImport(GraphicsLib)] internal static extern void sfText_setUnicodeString(IntPtr text, uint[] utf32);
    [DllImport(GraphicsLib)] internal static extern void sfText_setFont(IntPtr text, IntPtr font);
    [DllImport(GraphicsLib)] internal static extern void sfText_setCharacterSize(IntPtr text, uint size);
    [DllImport(GraphicsLib)] internal static extern uint sfText_getCharacterSize(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern void sfText_setLineSpacing(IntPtr text, float spacingFactor);
    [DllImport(GraphicsLib)] internal static extern void sfText_setPosition(IntPtr text, Vector2f position);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfText_getPosition(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern void sfText_setOrigin(IntPtr text, Vector2f origin);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfText_getOrigin(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern void sfText_setFillColor(IntPtr text, Color color);
    [DllImport(GraphicsLib)] internal static extern Color sfText_getFillColor(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern void sfText_setOutlineColor(IntPtr text, Color color);
    [DllImport(GraphicsLib)] internal static extern Color sfText_getOutlineColor(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern void sfText_setOutlineThickness(IntPtr text, float thickness);
    [DllImport(GraphicsLib)] internal static extern float sfText_getOutlineThickness(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern FloatRect sfText_getLocalBounds(IntPtr text);
    [DllImport(GraphicsLib)] internal static extern FloatRect sfText_getGlobalBounds(IntPtr text);

    // ---- Graphics: RectangleShape ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfRectangleShape_create();
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setSize(IntPtr shape, Vector2f size);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfRectangleShape_getSize(IntPtr shape);
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setPosition(IntPtr shape, Vector2f position);
    [DllImport(GraphicsLib)] internal static extern Vector2f sfRectangleShape_getPosition(IntPtr shape);
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setTexture(IntPtr shape, IntPtr texture, int resetRect);
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setFillColor(IntPtr shape, Color color);
    [DllImport(GraphicsLib)] internal static extern Color sfRectangleShape_getFillColor(IntPtr shape);
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setOutlineColor(IntPtr shape, Color color);
    [DllImport(GraphicsLib)] internal static extern Color sfRectangleShape_getOutlineColor(IntPtr shape);
    [DllImport(GraphicsLib)] internal static extern void sfRectangleShape_setOutlineThickness(IntPtr shape, float thickness);
    [DllImport(GraphicsLib)] internal static extern float sfRectangleShape_getOutlineThickness(IntPtr shape);

    // ---- Graphics: Shader / View ----
    [DllImport(GraphicsLib)] internal static extern IntPtr sfShader_createFromFile([MarshalAs(UnmanagedType.LPUTF8Str)] string? vertexShaderFilename, [MarshalAs(UnmanagedType.LPUTF8Str)] string? geometryShaderFilename, [MarshalAs(UnmanagedType.LPUTF8Str)] string? fragmentShaderFilename);
    [DllImport(GraphicsLib)] internal static extern void sfShader_setFloatUniform(IntPtr shader, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, float x);
    [DllImport(GraphicsLib)] internal static extern void sfShader_setVec2Uniform(IntPtr shader, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, Vector2f vector);
    [DllImport(GraphicsLib)] internal static extern void sfShader_setTextureUniform(IntPtr shader, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, IntPtr texture);
    [DllImport(GraphicsLib)] internal static extern IntPtr sfView_create();
    [DllImport(GraphicsLib)] internal static extern void sfView_setCenter(IntPtr view, Vector2f center);
    [DllImport(GraphicsLib)] internal static extern void sfView_setSize(IntPtr view, Vector2f size);

    // ---- Audio ----
    [DllImport(AudioLib)] internal static extern IntPtr sfSoundBuffer_createFromFile([MarshalAs(UnmanagedType.LPUTF8Str)] string filename);
    [DllImport(AudioLib)] internal static extern IntPtr sfSound_create();
    [DllImport(AudioLib)] internal static extern void sfSound_setBuffer(IntPtr sound, IntPtr buffer);
    [DllImport(AudioLib)] internal static extern void sfSound_setLoop(IntPtr sound, int loop);
    [DllImport(AudioLib)] internal static extern int sfSound_getLoop(IntPtr sound);
    [DllImport(AudioLib)] internal static extern void sfSound_setVolume(IntPtr sound, float volume);
    [DllImport(AudioLib)] internal static extern float sfSound_getVolume(IntPtr sound);
    [DllImport(AudioLib)] internal static extern void sfSound_setPitch(IntPtr sound, float pitch);
    [DllImport(AudioLib)] internal static extern float sfSound_getPitch(IntPtr sound);
    [DllImport(AudioLib)] internal static extern void sfSound_play(IntPtr sound);
    [DllImport(AudioLib)] internal static extern IntPtr sfMusic_createFromFile([MarshalAs(UnmanagedType.LPUTF8Str)] string filename);
    [DllImport(AudioLib)] internal static extern void sfMusic_setLoop(IntPtr music, int loop);
    [DllImport(AudioLib)] internal static extern int sfMusic_getLoop(IntPtr music);
    [DllImport(AudioLib)] internal static extern void sfMusic_play(IntPtr music);
}
