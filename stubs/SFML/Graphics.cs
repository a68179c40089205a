// Stand-in for SFML.Net over Debian's CSFML 2.5 (libcsfml-graphics.so.2.5).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using SFML.System;
using SFML.Window;

namespace SFML.Graphics;

// Layout of sfColor: { sfUint8 r, g, b, a; }
[StructLayout(LayoutKind.Sequential)]
public struct Color
{
    public byte R;
    public byte G;
    public byte B;
    public byte A;

    public Color(byte r, byte g, byte b, byte a)
    {
        R = r;
        G = g;
        B = b;
        A = a;
    }

    /// <summary>
    /// Only three named colours exist in this stub; SFML.Net also defines Black, White, Blue,
    /// Yellow, Magenta and Cyan.
    /// </summary>
    public static readonly Color Red = new Color(255, 0, 0, 255);
    public static readonly Color Green = new Color(0, 255, 0, 255);
    public static readonly Color Transparent = new Color(0, 0, 0, 0);
}

// Layout of sfFloatRect: { float left, top, width, height; }
[StructLayout(LayoutKind.Sequential)]
public struct FloatRect
{
    public float Left;
    public float Top;
    public float Width;
    public float Height;

    public FloatRect(float left, float top, float width, float height)
    {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }
}

// Layout of sfIntRect: { int left, top, width, height; }
[StructLayout(LayoutKind.Sequential)]
public struct IntRect
{
    public int Left;
    public int Top;
    public int Width;
    public int Height;

    public IntRect(int left, int top, int width, int height)
    {
        Left = left;
        Top = top;
        Width = width;
        Height = height;
    }

    public bool Intersects(IntRect other)
    {
        IntRect self = this;
        return Native.sfIntRect_intersects(ref self, ref other, IntPtr.Zero) != 0;
    }

    public static explicit operator IntRect(FloatRect r) =>
        new IntRect((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height);
}

public class Texture
{
    /// <summary>
    /// No class in this file ever destroys its CSFML object, whereas SFML.Net's wrappers destroy
    /// theirs on Dispose or finalization.
    /// </summary>
    internal readonly IntPtr CPointer;

    public Texture(uint width, uint height)
    {
        CPointer = Native.sfTexture_create(width, height);
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to create texture of size " + width + "x" + height);
    }

    public Texture(string filename)
    {
        CPointer = Native.sfTexture_createFromFile(filename, IntPtr.Zero);
        // Load failures here and in the Font and Shader constructors throw a plain Exception,
        // where SFML.Net throws LoadingFailedException, so a catch for that type never fires.
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to load texture from " + filename);
    }

    public Vector2u Size => Native.sfTexture_getSize(CPointer);

    // Copies the window's current frame into the texture at (0, 0).
    public void Update(RenderWindow window) => Native.sfTexture_updateFromRenderWindow(CPointer, window.CPointer, 0, 0);
}

public class Font
{
    internal readonly IntPtr CPointer;

    public Font(string filename)
    {
        CPointer = Native.sfFont_createFromFile(filename);
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to load font from " + filename);
    }
}

public class Sprite
{
    internal readonly IntPtr CPointer;
    private Texture? texture;

    public Sprite()
    {
        CPointer = Native.sfSprite_create();
    }

    public Sprite(Texture texture) : this()
    {
        this.texture = texture;
        Native.sfSprite_setTexture(CPointer, texture.CPointer, 1);
    }

    public Texture? Texture
    {
        get => texture;
        set
        {
            texture = value;
            Native.sfSprite_setTexture(CPointer, value?.CPointer ?? IntPtr.Zero, 0);
        }
    }

    public IntRect TextureRect
    {
        get => Native.sfSprite_getTextureRect(CPointer);
        set => Native.sfSprite_setTextureRect(CPointer, value);
    }

    public Vector2f Position
    {
        get => Native.sfSprite_getPosition(CPointer);
        set => Native.sfSprite_setPosition(CPointer, value);
    }

    public Vector2f Scale
    {
        get => Native.sfSprite_getScale(CPointer);
        set => Native.sfSprite_setScale(CPointer, value);
    }

    public Vector2f Origin
    {
        get => Native.sfSprite_getOrigin(CPointer);
        set => Native.sfSprite_setOrigin(CPointer, value);
    }

    public float Rotation
    {
        get => Native.sfSprite_getRotation(CPointer);
        set => Native.sfSprite_setRotation(CPointer, value);
    }

    public Color Color
    {
        get => Native.sfSprite_getColor(CPointer);
        set => Native.sfSprite_setColor(CPointer, value);
    }

    public FloatRect GetLocalBounds() => Native.sfSprite_getLocalBounds(CPointer);

    public FloatRect GetGlobalBounds() => Native.sfSprite_getGlobalBounds(CPointer);
}

public class Text
{
    internal readonly IntPtr CPointer;
    private string displayedString = "";
    private Font? font;
    // CSFML 2.5 exports sfText_setLineSpacing but no getter, so the set value is kept here
    // (starts at CSFML's documented default factor of 1).
    private float lineSpacing = 1f;

    public Text()
    {
        CPointer = Native.sfText_create();
    }

    public Text(string str, Font font, uint characterSize) : this()
    {
        Font = font;
        CharacterSize = characterSize;
        DisplayedString = str;
    }

    public string DisplayedString
    {
        get => displayedString;
        set
        {
            displayedString = value;
            // NUL-terminated UTF-32 for sfText_setUnicodeString.
            List<uint> utf32 = new List<uint>(value.Length + 1);
            foreach (Rune rune in value.EnumerateRunes())
                utf32.Add((uint)rune.Value);
            utf32.Add(0);
            Native.sfText_setUnicodeString(CPointer, utf32.ToArray());
        }
    }

    public Font? Font
    {
        get => font;
        set
        {
            font = value;
            Native.sfText_setFont(CPointer, value?.CPointer ?? IntPtr.Zero);
        }
    }

    public uint CharacterSize
    {
        get => Native.sfText_getCharacterSize(CPointer);
        set => Native.sfText_setCharacterSize(CPointer, value);
    }

    public Vector2f Position
    {
        get => Native.sfText_getPosition(CPointer);
        set => Native.sfText_setPosition(CPointer, value);
    }

    public Vector2f Origin
    {
        get => Native.sfText_getOrigin(CPointer);
        set => Native.sfText_setOrigin(CPointer, value);
    }

    public Color FillColor
    {
        get => Native.sfText_getFillColor(CPointer);
        set => Native.sfText_setFillColor(CPointer, value);
    }

    public Color OutlineColor
    {
        get => Native.sfText_getOutlineColor(CPointer);
        set => Native.sfText_setOutlineColor(CPointer, value);
    }

    public float OutlineThickness
    {
        get => Native.sfText_getOutlineThickness(CPointer);
        set => Native.sfText_setOutlineThickness(CPointer, value);
    }

    public float LineSpacing
    {
        get => lineSpacing;
        set
        {
            lineSpacing = value;
            Native.sfText_setLineSpacing(CPointer, value);
        }
    }

    public FloatRect GetLocalBounds() => Native.sfText_getLocalBounds(CPointer);

    public FloatRect GetGlobalBounds() => Native.sfText_getGlobalBounds(CPointer);
}

public class RectangleShape
{
    internal readonly IntPtr CPointer;
    private Texture? texture;

    public RectangleShape()
    {
        CPointer = Native.sfRectangleShape_create();
    }

    public RectangleShape(Vector2f size) : this()
    {
        Size = size;
    }

    public Vector2f Size
    {
        get => Native.sfRectangleShape_getSize(CPointer);
        set => Native.sfRectangleShape_setSize(CPointer, value);
    }

    public Vector2f Position
    {
        get => Native.sfRectangleShape_getPosition(CPointer);
        set => Native.sfRectangleShape_setPosition(CPointer, value);
    }

    // resetRect = true so the whole texture maps onto the rectangle.
    public Texture? Texture
    {
        get => texture;
        set
        {
            texture = value;
            Native.sfRectangleShape_setTexture(CPointer, value?.CPointer ?? IntPtr.Zero, 1);
        }
    }

    public Color FillColor
    {
        get => Native.sfRectangleShape_getFillColor(CPointer);
        set => Native.sfRectangleShape_setFillColor(CPointer, value);
    }

    public Color OutlineColor
    {
        get => Native.sfRectangleShape_getOutlineColor(CPointer);
        set => Native.sfRectangleShape_setOutlineColor(CPointer, value);
    }

    public float OutlineThickness
    {
        get => Native.sfRectangleShape_getOutlineThickness(CPointer);
        set => Native.sfRectangleShape_setOutlineThickness(CPointer, value);
    }
}

public class Shader
{
    internal readonly IntPtr CPointer;
    // Keeps textures bound as uniforms reachable from managed code.
    private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

    public Shader(string? vertexShaderFilename, string? geometryShaderFilename, string? fragmentShaderFilename)
    {
        CPointer = Native.sfShader_createFromFile(vertexShaderFilename, geometryShaderFilename, fragmentShaderFilename);
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to load shader from " + (fragmentShaderFilename ?? vertexShaderFilename ?? geometryShaderFilename)
                + " (vertex: " + vertexShaderFilename + ", geometry: " + geometryShaderFilename + ", fragment: " + fragmentShaderFilename + ")");
    }

    public void SetUniform(string name, float x) => Native.sfShader_setFloatUniform(CPointer, name, x);

    public void SetUniform(string name, Vector2f v) => Native.sfShader_setVec2Uniform(CPointer, name, v);

    public void SetUniform(string name, Texture texture)
    {
        textures[name] = texture;
        Native.sfShader_setTextureUniform(CPointer, name, texture.CPointer);
    }
}

// Layout of sfRenderStates (80 bytes): sfBlendMode (6 enums), sfTransform (float[9]),
// const sfTexture* texture, const sfShader* shader.
[StructLayout(LayoutKind.Sequential)]
public struct RenderStates
{
    private readonly int colorSrcFactor;
    private readonly int colorDstFactor;
    private readonly int colorEquation;
    private readonly int alphaSrcFactor;
    private readonly int alphaDstFactor;
    private readonly int alphaEquation;
    private readonly float m00, m01, m02, m10, m11, m12, m20, m21, m22;
    private readonly IntPtr texture;
    private readonly IntPtr shader;

    public RenderStates(Shader shader)
    {
        // sfBlendAlpha: (SrcAlpha, OneMinusSrcAlpha, Add), (One, OneMinusSrcAlpha, Add)
        colorSrcFactor = 6;
        colorDstFactor = 7;
        colorEquation = 0;
        alphaSrcFactor = 1;
        alphaDstFactor = 7;
        alphaEquation = 0;
        // Identity transform.
        m00 = 1; m01 = 0; m02 = 0;
        m10 = 0; m11 = 1; m12 = 0;
        m20 = 0; m21 = 0; m22 = 1;
        texture = IntPtr.Zero;
        this.shader = shader.CPointer;
    }
}

public class View
{
    internal readonly IntPtr CPointer;

    public View(Vector2f center, Vector2f size)
    {
        CPointer = Native.sfView_create();
        Native.sfView_setCenter(CPointer, center);
        Native.sfView_setSize(CPointer, size);
    }
}

public class RenderWindow
{
    internal readonly IntPtr CPointer;

    public event EventHandler? Closed;
    public event EventHandler<SizeEventArgs>? Resized;
    public event EventHandler<KeyEventArgs>? KeyPressed;
    public event EventHandler<KeyEventArgs>? KeyReleased;

    public RenderWindow(VideoMode mode, string title)
    {
        CPointer = Native.sfRenderWindow_create(mode, title, Native.DefaultStyle, IntPtr.Zero);
        if (CPointer == IntPtr.Zero)
            throw new Exception("Failed to create window \"" + title + "\"");
    }

    public bool IsOpen => Native.sfRenderWindow_isOpen(CPointer) != 0;

    public void Close() => Native.sfRenderWindow_close(CPointer);

    public void Display() => Native.sfRenderWindow_display(CPointer);

    public void Clear() => Native.sfRenderWindow_clear(CPointer, new Color(0, 0, 0, 255));

    public void Clear(Color color) => Native.sfRenderWindow_clear(CPointer, color);

    public void SetView(View view) => Native.sfRenderWindow_setView(CPointer, view.CPointer);

    public void SetFramerateLimit(uint limit) => Native.sfRenderWindow_setFramerateLimit(CPointer, limit);

    public void Draw(Sprite sprite) => Native.sfRenderWindow_drawSprite(CPointer, sprite.CPointer, IntPtr.Zero);

    public void Draw(Text text) => Native.sfRenderWindow_drawText(CPointer, text.CPointer, IntPtr.Zero);

    public void Draw(RectangleShape shape) => Native.sfRenderWindow_drawRectangleShape(CPointer, shape.CPointer, IntPtr.Zero);

    public void Draw(RectangleShape shape, RenderStates states) => Native.sfRenderWindow_drawRectangleShape(CPointer, shape.CPointer, ref states);

    /// <summary>
    /// Only closed, resized, key-pressed and key-released events reach handlers; every other event
    /// is taken off the queue and dropped, whereas SFML.Net raises an event for each kind.
    /// </summary>
    public void DispatchEvents()
    {
        while (Native.sfRenderWindow_pollEvent(CPointer, out EventBuffer e) != 0)
        {
            switch (e.Type)
            {
                case Native.EvtClosed:
                    Closed?.Invoke(this, EventArgs.Empty);
                    break;
                case Native.EvtResized:
                    Resized?.Invoke(this, new SizeEventArgs(e.Width, e.Height));
                    break;
                case Native.EvtKeyPressed:
                    KeyPressed?.Invoke(this, new KeyEventArgs((Keyboard.Key)e.KeyCode));
                    break;
                case Native.EvtKeyReleased:
                    KeyReleased?.Invoke(this, new KeyEventArgs((Keyboard.Key)e.KeyCode));
                    break;
            }
        }
    }
}
