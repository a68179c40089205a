/// <summary>
/// Program entry point: creates a Game and hands control to its Run method.
/// </summary>
public static class Program
{
    private static void Main()
    {
        Game game = new Game();
        game.Run();
    }
}
