/// <summary>
/// How a hook ends, the complete_state of complete_hook.
/// </summary>
public enum EnumClientCommand
{
    /// <summary>
    /// Stopped by hand.
    /// </summary>
    Hand = 0,

    /// <summary>
    /// Ran to its end.
    /// </summary>
    Abort = 1,

    /// <summary>
    /// Finished at once for diamonds.
    /// </summary>
    Immediately = 2
}
