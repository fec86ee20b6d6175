/// <summary>
/// The monster's state machine.
/// </summary>
public class FSMSystem
{
    public FSMState CurrentState { get; private set; }

    /// <summary>
    /// Adds a state; the first one added is the state the machine starts in.
    /// </summary>
    public void AddState(FSMState s)
    {
        if (CurrentState == null)
        {
            CurrentState = s;
        }
    }

    public void PerformTransition(Transition trans)
    {
    }
}
