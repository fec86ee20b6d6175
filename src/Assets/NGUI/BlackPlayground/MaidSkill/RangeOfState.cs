/// <summary>
/// State of the maid's state machine: the maid's rage attack (RageAttack), once, then back to waiting.
/// </summary>
public class RangeOfState : MaidFSMState
{
    private bool attacking;
    private bool attacked;

    public RangeOfState(Maid maid)
    {
        ID = MaidStateID.RageAttack;
    }

    public override void Reason(Maid maid)
    {
        if (attacked)
        {
            attacking = attacked = false;
            maid.GetComponent<MaidAIController>().SetTransition(MaidTransition.Clover);
        }
    }

    /// <summary>
    /// Plays her attack once.
    /// </summary>
    public override void Act(Maid maid)
    {
        if (!attacking)
        {
            attacking = true;
            maid.ClearAnimation(0);
            maid.PlayAnimation(0, "attack", false, (state, trackIndex, loopCount) => attacked = true);
        }
    }
}
