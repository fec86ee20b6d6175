/// <summary>
/// States of the maid's state machine.
/// </summary>
public enum MaidStateID
{
    Idle1,
    RageAttack
}
