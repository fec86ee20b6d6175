/// <summary>
/// State of the maid's state machine: the maid's rage attack (RageAttack).
/// </summary>
public class RangeOfState : MaidFSMState
{
    public RangeOfState(Maid maid)
    {
    }

    public override void Reason(Maid maid)
    {
    }

    public override void Act(Maid maid)
    {
    }
}
