/*
 * Declares an interface for objects exposing a readable and writable integer collision rectangle.
 */
using SFML.Graphics;

public interface ICollidable
{
    public IntRect CollisionRect { get; set; }
}
