/// <summary>
/// Values of the role's game state (HookModule.CurrentGameState).
/// </summary>
public static class GameState
{
    /// <summary>
    /// Normal play, the same value as EnumClientGameState.Main.
    /// </summary>
    public const int SingleGame = 0;
}
