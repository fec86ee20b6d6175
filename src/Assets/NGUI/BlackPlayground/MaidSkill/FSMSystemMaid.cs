/// <summary>
/// The maid's state machine.
/// </summary>
public class FSMSystemMaid
{
    public MaidFSMState CurrentState { get; private set; }

    public void AddState(MaidFSMState s)
    {
    }

    public void PerformTransition(MaidTransition trans)
    {
    }
}
