/*
 * Base for collidable obstacles: it holds a position and a collision rectangle, and runs the
 * subclass's OnCollision hook whenever Collided is set to true.
 */
using SFML.Graphics;
using SFML.System;

public abstract class Obstacle: GameObject, ICollidable
{
    public Vector2f Position { get; set; }
    public IntRect CollisionRect { get; set; }
    private bool _collided = false;
    public bool Collided {
        get { return _collided; }
        set
        {
            if (value)
            {
                OnCollision();
            }

            _collided = value;
        }
    }

    public abstract void OnCollision();
}
