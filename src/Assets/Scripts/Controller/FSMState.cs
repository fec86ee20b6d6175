/// <summary>
/// A state of the monster's state machine, with the transitions that leave it.
/// </summary>
public abstract class FSMState
{
    /// <summary>
    /// On the transition, the machine goes to the state id.
    /// </summary>
    public void AddTransition(Transition trans, StateID id)
    {
    }

    /// <summary>
    /// Decides whether the monster leaves the state.
    /// </summary>
    public abstract void Reason(MonsterController npc);

    /// <summary>
    /// What the monster does in the state.
    /// </summary>
    public abstract void Act(MonsterController npc);
}
