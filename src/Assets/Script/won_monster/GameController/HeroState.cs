/// <summary>
/// State of the hero (GlobalManager.currentHeroState).
/// </summary>
public enum HeroState
{
    /// <summary>
    /// The first member, so it is 0 and the default of an unset field.
    /// </summary>
    Idle,
    Run,
    Atk,
    Win,
    Lose
}
