/// <summary>
/// The monster's state machine.
/// </summary>
public class FSMSystem
{
    public FSMState CurrentState { get; private set; }

    public void AddState(FSMState s)
    {
    }

    public void PerformTransition(Transition trans)
    {
    }
}
