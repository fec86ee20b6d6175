/// <summary>
/// The role's game state (HookModule.CurrentGameState). Main is normal play, the same value as
/// GameState.SingleGame and GameStatePlaying.Start.
/// </summary>
public enum EnumClientGameState
{
    Main = 0,
    Hook = 1
}
