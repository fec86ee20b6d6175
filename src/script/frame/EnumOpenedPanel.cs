/// <summary>
/// The panel that is open over the main screen (Game.CurrentOpenedPanel).
/// </summary>
public enum EnumOpenedPanel
{
    None,
    Castle,
    GardTranscript,
    Hook,
    Maid,
    PlayerInfo,
    Reincarn
}
