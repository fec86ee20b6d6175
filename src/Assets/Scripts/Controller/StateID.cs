/// <summary>
/// States of the monster FSM.
/// </summary>
public enum StateID
{
    Run,
    Idle,
    BeAttacked,
    Dead,
}
