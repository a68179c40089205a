/// <summary>
/// Names six keyboard actions covering steering, speed changes, starting and the menu.
/// </summary>
public enum KeyboardAction
{
    Left,
    Right,
    Accelerate,
    Decelerate,
    Start,
    Menu
}
