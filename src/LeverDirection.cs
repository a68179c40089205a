/// <summary>
/// Three lever positions, declared in the order Left, Straight, Right.
/// </summary>
public enum LeverDirection
{
    Left,
    Straight,
    Right
}
