/// <summary>
/// Kind of reincarnation (GlobalManager.currentReincarnState); Normal is the start value.
/// </summary>
public enum ReincarnState
{
    /// <summary>
    /// Both values are written out, so reordering the members keeps their numbers.
    /// </summary>
    Normal = 0,
    Advanced = 1,
}
