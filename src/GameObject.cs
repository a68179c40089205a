using SFML.Graphics;

/// <summary>
/// Base of everything the game places in its window. Initialize runs once after creation, Update
/// and Draw every frame, and Resize whenever the window's size changes.
/// </summary>
public abstract class GameObject
{
    public abstract void Initialize();

    public abstract void Update(float deltaTime);

    public abstract void Draw(RenderWindow window);

    public abstract void Resize(RenderWindow window);
}
