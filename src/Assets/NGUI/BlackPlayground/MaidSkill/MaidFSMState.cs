/// <summary>
/// A state of the maid's state machine, with the transitions that leave it.
/// </summary>
public abstract class MaidFSMState
{
    /// <summary>
    /// On the transition, the machine goes to the state id.
    /// </summary>
    public void AddTransition(MaidTransition trans, MaidStateID id)
    {
    }

    /// <summary>
    /// Decides whether the maid leaves the state.
    /// </summary>
    public abstract void Reason(Maid maid);

    /// <summary>
    /// What the maid does in the state.
    /// </summary>
    public abstract void Act(Maid maid);
}
