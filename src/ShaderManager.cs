/*
 * Runs two timed full-screen shader effects, a fog overlay and a screen shake, each with its own
 * elapsed time and duration, and an effect is idle once its elapsed time reaches its duration.
 * ShowFog and ShowShake start an effect, Update advances it and sets the uniforms that fade it,
 * and Draw renders whichever is active. Resize must run before drawing, because the quads start at
 * zero size and the fog resolution uniform is only set there.
 */
using SFML.Graphics;
using SFML.System;

public class ShaderManager
{
    public bool showShakeShader = false;

    public Texture shakeTexture;

    public static ShaderManager Instance
    {
        get
        {
            if (instance == null) instance = new ShaderManager();
            return instance;
        }
    }

    private static float FOG_FADE_DURATION = 0.5f;
    private static float SHAKE_FADE_DURATION = 0.5f;
    private static float SHAKE_MAGNITUDE = 0.003f;

    private static ShaderManager instance;

    private float fogDuration = 5;
    private float fogTime = 5;
    private RectangleShape fogQuad = new RectangleShape();
    private Shader fogShader = new Shader(null, null, "Shaders/fog.frag");

    private RectangleShape shakeQuad = new RectangleShape();
    private Shader shakeShader = new Shader(null, null, "Shaders/shake.frag");

    private float shakeDuration = 5;
    private float shakeTime = 5;

    private ShaderManager()
    {
        shakeShader.SetUniform("magnitude", SHAKE_MAGNITUDE);
        shakeTexture = new Texture((uint)Globals.WindowSize.X, (uint)Globals.WindowSize.Y);
    }

    /// <summary>
    /// If fog is still showing, elapsed time restarts at the end of the fade-in, so the overlay
    /// stays fully opaque instead of fading in again; otherwise it restarts from zero.
    /// </summary>
    public void ShowFog(float duration)
    {
        if (fogTime < fogDuration)
        {
            fogTime = FOG_FADE_DURATION;
        }
        else
        {
            fogTime = 0;
        }
        fogDuration = duration;
    }

    public void Reset()
    {
        fogTime = fogDuration;
        shakeTime = shakeDuration;
        showShakeShader = false;
    }

    public void ShowShake(float duration)
    {
        shakeTime = 0;
        shakeDuration = duration;
        showShakeShader = true;
    }


    public void Update(float deltaTime)
    {
        if (fogTime < fogDuration)
        {
            fogTime += deltaTime;

            // Opacity climbs over the first half second, holds at 1, then falls over the last half
            // second. With a 5 s duration, 0.25 s gives 0.5, and 4.75 s gives (5 − 4.75) / 0.5 =
            // 0.5.
            if (fogTime < FOG_FADE_DURATION)
            {
                fogShader.SetUniform("opacity", fogTime / FOG_FADE_DURATION);
            }
            else if (fogTime > fogDuration - FOG_FADE_DURATION)
            {
                fogShader.SetUniform("opacity", (fogDuration - fogTime) / FOG_FADE_DURATION);
            }
            else
            {
                fogShader.SetUniform("opacity", 1);
            }
        }

        if (shakeTime < shakeDuration)
        {
            shakeShader.SetUniform("time", Globals.Time);
            shakeTime += deltaTime;

            // Magnitude stays full until the last half second and then scales down linearly; 0.25
            // s before the end it is 0.5 × 0.003 = 0.0015.
            if (shakeTime > shakeDuration - SHAKE_FADE_DURATION)
            {
                shakeShader.SetUniform("magnitude", ((shakeDuration - shakeTime) / SHAKE_FADE_DURATION) * SHAKE_MAGNITUDE);
            }
            else
            {
                shakeShader.SetUniform("magnitude", SHAKE_MAGNITUDE);
            }
        }
        else
        {
            showShakeShader = false;
        }
    }

    public void Draw(RenderWindow window)
    {
        if (showShakeShader)
        {
            shakeQuad.Texture = shakeTexture;

            shakeShader.SetUniform("texture", shakeTexture);
            window.Draw(shakeQuad, new RenderStates(shakeShader));
        }

        if (fogTime < fogDuration)
        {
            window.Draw(fogQuad, new RenderStates(fogShader));
        }
    }

    public void Resize(RenderWindow window)
    {
        // The quad spans the window and is placed at minus half its size, so it covers an area
        // centered on (0,0).
        fogQuad = new RectangleShape(new Vector2f(Globals.WindowSize.X, Globals.WindowSize.Y));
        fogQuad.Position = new Vector2f(-Globals.WindowSize.X / 2, -Globals.WindowSize.Y / 2);
        fogShader.SetUniform("resolution", new Vector2f(Globals.WindowSize.X, Globals.WindowSize.Y));

        shakeQuad = new RectangleShape(new Vector2f(Globals.WindowSize.X, Globals.WindowSize.Y));
        shakeQuad.Position = new Vector2f(-Globals.WindowSize.X / 2, -Globals.WindowSize.Y / 2);

        // The texture is recreated at the new size, and Draw reads the field each time, so the new
        // texture is used from the next draw.
        shakeTexture = new Texture((uint)Globals.WindowSize.X, (uint)Globals.WindowSize.Y);
    }
}
