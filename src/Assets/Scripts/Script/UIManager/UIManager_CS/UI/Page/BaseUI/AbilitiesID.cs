/// <summary>
/// Shop ids of the props on the aux-skill bar (ShopModule.ReleaseSkill and GetAbilitiesCount use the same ids).
/// </summary>
public enum AbilitiesID
{
    /// <summary>
    /// Resets the skills' cool-down.
    /// </summary>
    RESTORATION = 8,

    /// <summary>
    /// Lengthens the boss fight; only at a boss point.
    /// </summary>
    ACEKEY = 10
}
