/// <summary>
/// The role's game state (HookModule.CurrentGameState) as the background sees it. Start is normal play,
/// the same value as EnumClientGameState.Main.
/// </summary>
public enum GameStatePlaying
{
    Start = 0
}
