// The host's part: starts the game as Unity would, runs its frames and reads the player's commands (see README.md).

/// <summary>
/// Player entry point
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
