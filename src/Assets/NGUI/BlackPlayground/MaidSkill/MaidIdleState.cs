/// <summary>
/// State of the maid's state machine: the maid waits.
/// </summary>
public class MaidIdleState : MaidFSMState
{
    public MaidIdleState(Maid maid)
    {
    }

    public override void Reason(Maid maid)
    {
    }

    public override void Act(Maid maid)
    {
    }
}
