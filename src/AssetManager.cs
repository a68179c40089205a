using SFML.Audio;
using SFML.Graphics;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Lazy singleton that loads every asset once, on first use, and hands them out by key. A file's
/// key is its path below its kind's folder without the extension, with folders joined by a colon:
/// Assets/Textures/tracks/double-switch.png is "tracks:double-switch".
/// </summary>
public class AssetManager
{
    public static AssetManager Instance
    {
        get
        {
            if (instance == null) instance = new AssetManager();
            return instance;
        }
    }

    private static AssetManager? instance;

    private static readonly string ASSET_FOLDER = "Assets";

    private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    private Dictionary<string, Font> fonts = new Dictionary<string, Font>();
    private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
    private Dictionary<string, Music> music = new Dictionary<string, Music>();

    private AssetManager()
    {
        foreach (var (key, file) in FindFiles("Textures", "*.png"))
            textures[key] = new Texture(file);
        foreach (var (key, file) in FindFiles("Fonts", "*.ttf"))
            fonts[key] = new Font(file);
        // One Sound per key, so every caller changes and plays the same sound.
        foreach (var (key, file) in FindFiles("Sounds", "*.wav"))
            sounds[key] = new Sound(new SoundBuffer(file));
        foreach (var (key, file) in FindFiles("Music", "*.wav"))
            music[key] = new Music(file);
    }

    private static IEnumerable<(string, string)> FindFiles(string kind, string pattern)
    {
        string folder = Path.Combine(ASSET_FOLDER, kind);
        foreach (string file in Directory.EnumerateFiles(folder, pattern, SearchOption.AllDirectories))
        {
            string name = Path.ChangeExtension(Path.GetRelativePath(folder, file), null);
            yield return (name.Replace(Path.DirectorySeparatorChar, ':'), file);
        }
    }

    public Texture GetTexture(string key)
    {
        return textures[key];
    }

    public Font GetFont(string key)
    {
        return fonts[key];
    }

    public Sound GetSound(string key)
    {
        return sounds[key];
    }

    public Music GetMusic(string key)
    {
        return music[key];
    }
}
