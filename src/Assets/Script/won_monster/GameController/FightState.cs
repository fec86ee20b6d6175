/// <summary>
/// State of the fight (GlobalManager.currentFightState).
/// </summary>
public enum FightState
{
    /// <summary>
    /// The first member, so it is 0 and the default of an unset field.
    /// </summary>
    None,
    Idle,
    StartBoss,
    FightingBoss,
    BeatBossWin,
    BeatBossLose,

    /// <summary>
    /// After losing to a boss: the round never ends and monsters come again.
    /// </summary>
    EndlessPoint
}
