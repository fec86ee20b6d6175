/// <summary>
/// Transitions of the maid's state machine.
/// </summary>
public enum MaidTransition
{
    Rage,
    Clover
}
